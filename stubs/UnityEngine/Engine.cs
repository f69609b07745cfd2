// Stand-in for the engine's (Unity's) player loop. Host-facing: the host example and tests run frames
// with Engine.RunFrame, build prefab assets with Engine.NewPrefab and clear the world with Engine.Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Raised at the start of each frame, after the clock moves and before Start, FixedUpdate and
        /// Update; the stand-ins of the libraries hook their own per-frame work here.
        /// </summary>
        internal static event Action FrameStarted;

        /// <summary>
        /// A GameObject that is a prefab asset: it and the objects parented under it take no part in
        /// frames and do not wake until copied with Instantiate. Parent children before adding components.
        /// </summary>
        public static GameObject NewPrefab(string name, Transform parent = null)
        {
            var go = new GameObject(name, register: false) { _isPrefab = parent is null };
            if (!(parent is null)) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Runs one frame: Start for new behaviours, one FixedUpdate step, Update, coroutines, LateUpdate,
        /// then the objects destroyed during the frame go.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            FrameStarted?.Invoke();

            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour._started || !behaviour.isActiveAndEnabled || behaviour._destroyed) continue;
                behaviour._started = true;
                SendMessage(behaviour, "Start");
            }
            foreach (var name in new[] { "FixedUpdate", "Update" })
            {
                foreach (var behaviour in LiveBehaviours())
                {
                    if (behaviour._started && behaviour.isActiveAndEnabled && !behaviour._destroyed)
                        SendMessage(behaviour, name);
                }
            }
            foreach (var routine in _coroutines.ToList())
            {
                if (!routine.Finished && routine.ReadyToResume()) routine.MoveNext();
            }
            _coroutines.RemoveAll(routine => routine.Finished);
            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour._started && behaviour.isActiveAndEnabled && !behaviour._destroyed)
                    SendMessage(behaviour, "LateUpdate");
            }
            ProcessDestroyQueue();
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++) RunFrame();
        }

        /// <summary>
        /// Runs frames until the condition holds or maxFrames have run; tells which.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (var i = 0; i < maxFrames && !condition(); i++) RunFrame();
            return condition();
        }

        /// <summary>
        /// Destroys every object, stops every coroutine and sets the clock back to zero.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToList())
            {
                if (go.transform.parent is null && !go._destroyed) go.MarkDestroyed();
            }
            _objects.Clear();
            _destroyQueue.Clear();
            _coroutines.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            SceneManagement.SceneManager.ResetScenes();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
            foreach (var child in go.transform.Children) Register(child.gameObject);
        }

        internal static IEnumerable<GameObject> LiveObjects() => _objects.Where(go => go.IsLive).ToList();

        private static List<MonoBehaviour> LiveBehaviours() =>
            LiveObjects().SelectMany(go => go.Components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Calls a life-cycle method by name, private ones and those of base classes too; an exception
        /// is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void SendMessage(Component target, string message)
        {
            var key = (target.GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _messages[key] = method;
            }
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour) StartCoroutine(behaviour, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Finished = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var routine in _coroutines.Where(r => r.Owner == (object)owner)) routine.Finished = true;
        }

        internal static void StopCoroutines(Component owner)
        {
            if (owner is MonoBehaviour behaviour) StopCoroutines(behaviour);
        }

        internal static void QueueDestroy(Object obj) => _destroyQueue.Add(obj);

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go when !go._destroyed:
                    go.MarkDestroyed();
                    go.transform.SetParent(null, false);
                    _objects.Remove(go);
                    break;
                case Transform _:
                    break;
                case Component component when !component._destroyed:
                    component.DestroyComponent();
                    component.gameObject.RemoveComponent(component);
                    break;
                case ScriptableObject so:
                    so._destroyed = true;
                    break;
            }
        }

        private static void ProcessDestroyQueue()
        {
            var queue = _destroyQueue.ToList();
            _destroyQueue.Clear();
            foreach (var obj in queue) DestroyNow(obj);
            _objects.RemoveAll(go => go._destroyed);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    /// <summary>
    /// A running coroutine; it resumes once a frame after Update, WaitForSeconds on game time.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private float _resumeAt;
        private Coroutine _waitingFor;

        internal MonoBehaviour Owner { get; }
        internal bool Finished { get; set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal bool ReadyToResume() =>
            Time.time + 1e-4f >= _resumeAt && (_waitingFor == null || _waitingFor.Finished);

        internal void MoveNext()
        {
            while (!Finished)
            {
                if (Owner._destroyed) { Finished = true; return; }
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finished = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Finished = true;
                    continue;
                }
                _waitingFor = null;
                _resumeAt = 0;
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        _resumeAt = Time.time + wait._seconds;
                        return;
                    case Coroutine other:
                        _waitingFor = other;
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }
}
