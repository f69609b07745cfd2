// Stand-in for the engine's (Unity's) object model, written from what the project calls: objects,
// the engine's null for destroyed objects, copies of prefabs and destruction at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        internal bool _destroyed;

        public string name
        {
            get => _name ?? GetType().Name;
            set => _name = value;
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a._destroyed;
            var bNull = b is null || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // The copy runs Awake and OnEnable before it is parented, while Unity sets the parent
            // first, so Awake there sees the new parent, and an inactive parent holds those calls
            // back.
            var copy = Instantiate(original);
            var go = copy as GameObject ?? (copy as Component)?.gameObject;
            go?.transform.SetParent(parent, false);
            return copy;
        }

        /// <summary>
        /// Copies a GameObject (or a component's GameObject) with its children and components, field by
        /// field; references to objects inside the original point at their copies. The copy then wakes.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var soCopy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                FieldSerializer.CopyFields(so, soCopy, new Dictionary<Object, Object>());
                soCopy.name = so.name + "(Clone)";
                return soCopy;
            }

            // Anything that is not a GameObject, Component or ScriptableObject fails this cast
            // with InvalidCastException, while Unity can instantiate other objects such as a
            // Material.
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copyGo = CloneHierarchy(sourceGo, map, null);
            copyGo.name = sourceGo.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component component)
                    FieldSerializer.CopyFields(component, pair.Value, map);
            }
            Engine.Register(copyGo);
            copyGo.Wake();
            return original is GameObject ? copyGo : map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(source.name, register: false);
            copy._activeSelf = source._activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocal(source.transform);
            if (!(parent is null)) copy.transform.SetParent(parent, false);
            foreach (var component in source.Components)
            {
                if (component is Transform) continue;
                map[component] = copy.AttachComponent(component.GetType(), initialise: false);
            }
            foreach (var child in source.transform.Children)
                CloneHierarchy(child.gameObject, map, copy.transform);
            return copy;
        }

        /// <summary>
        /// The object goes at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Engine.QueueDestroy(obj);
        }

        /// <summary>
        /// The delay t is ignored and the object goes at the end of the current frame, while Unity
        /// waits t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of any object is moved here, while Unity's DontDestroyOnLoad works only on
            // root GameObjects or components on them and warns otherwise.
            if (go != null) go.transform.root.gameObject._scene = SceneManagement.SceneManager.DontDestroyOnLoadScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var component in go.Components)
                    if (component is T t) found.Add(t);
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Field copying and defaults as the engine's serializer does them: public and [SerializeField]
    /// fields only.
    /// </summary>
    internal static class FieldSerializer
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized) continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) yield return field;
                }
            }
        }

        private static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) &&
            !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false) &&
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        /// <summary>
        /// Null serialized fields of a [Serializable] class get a new instance, arrays and lists an empty one.
        /// </summary>
        internal static void InitialiseDefaults(object target, int depth = 0)
        {
            // Nesting stops sooner here than Unity's serialization depth limit of ten.
            if (depth > 5) return;
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null) continue;
                var type = field.FieldType;
                object value = null;
                if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                else if (IsSerializableClass(type))
                {
                    value = Activator.CreateInstance(type, true);
                    InitialiseDefaults(value, depth + 1);
                }
                if (value != null) field.SetValue(target, value);
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out var copy) ? copy : unityObject;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (IsSerializableClass(type))
            {
                var instance = Activator.CreateInstance(type, true);
                CopyFields(value, instance, map);
                return instance;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            FieldSerializer.InitialiseDefaults(instance);
            instance.name = type.Name;
            return instance;
        }
    }
}
