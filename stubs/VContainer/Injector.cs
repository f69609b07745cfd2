// Stand-in for VContainer's reflection injector, written from the calls the project makes; not the real library.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace VContainer
{
    /// <summary>
    /// Builds objects through their constructor and fills their [Inject] fields, properties and
    /// methods (private ones too, base classes first). Named parameters win over the container.
    /// </summary>
    internal static class Injector
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly ConcurrentDictionary<Type, InjectTypeInfo> _typeInfos =
            new ConcurrentDictionary<Type, InjectTypeInfo>();

        private sealed class InjectTypeInfo
        {
            internal ConstructorInfo Constructor;
            internal readonly List<FieldInfo> Fields = new List<FieldInfo>();
            internal readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
            internal readonly List<MethodInfo> Methods = new List<MethodInfo>();

            internal bool HasMembers => Fields.Count + Properties.Count + Methods.Count > 0;
        }

        internal static object CreateInstance(Type type, ScopedContainer container,
                                              IReadOnlyList<KeyValuePair<string, object>> parameters)
        {
            if (typeof(UnityEngine.Component).IsAssignableFrom(type))
                throw new VContainerException(type,
                    $"VContainer: {type} is a component; register it with RegisterComponentInNewPrefab or RegisterComponentInHierarchy.");

            var info = GetTypeInfo(type);
            if (info.Constructor == null)
                throw new VContainerException(type, $"VContainer: {type} has no constructor the container can call.");

            var arguments = ResolveArguments(info.Constructor, container, parameters);
            object instance;
            try
            {
                instance = info.Constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }

            InjectMembers(instance, info, container, parameters);
            return instance;
        }

        internal static void Inject(object instance, ScopedContainer container,
                                    IReadOnlyList<KeyValuePair<string, object>> parameters)
        {
            var info = GetTypeInfo(instance.GetType());
            if (info.HasMembers)
                InjectMembers(instance, info, container, parameters);
        }

        private static void InjectMembers(object instance, InjectTypeInfo info, ScopedContainer container,
                                          IReadOnlyList<KeyValuePair<string, object>> parameters)
        {
            foreach (var field in info.Fields)
                field.SetValue(instance, ResolveValue(field.Name, field.FieldType, container, parameters, field.DeclaringType, null));

            foreach (var property in info.Properties)
            {
                var value = ResolveValue(property.Name, property.PropertyType, container, parameters, property.DeclaringType, null);
                property.GetSetMethod(true).Invoke(instance, new[] { value });
            }

            foreach (var method in info.Methods)
            {
                var arguments = ResolveArguments(method, container, parameters);
                try
                {
                    method.Invoke(instance, arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
        }

        private static object[] ResolveArguments(MethodBase method, ScopedContainer container,
                                                 IReadOnlyList<KeyValuePair<string, object>> parameters)
        {
            var parameterInfos = method.GetParameters();
            var arguments = new object[parameterInfos.Length];
            for (var i = 0; i < parameterInfos.Length; i++)
            {
                var p = parameterInfos[i];
                arguments[i] = ResolveValue(p.Name, p.ParameterType, container, parameters, method.DeclaringType, p);
            }
            return arguments;
        }

        private static object ResolveValue(string name, Type type, ScopedContainer container,
                                           IReadOnlyList<KeyValuePair<string, object>> parameters,
                                           Type owner, ParameterInfo parameter)
        {
            if (parameters != null)
            {
                foreach (var pair in parameters)
                {
                    if (pair.Key == name && (pair.Value == null ? !type.IsValueType : type.IsInstanceOfType(pair.Value)))
                        return pair.Value;
                }
            }

            if (container.TryResolve(type, out var instance))
                return instance;

            if (parameter != null && parameter.HasDefaultValue)
                return parameter.DefaultValue;

            throw new VContainerException(type,
                $"VContainer: cannot resolve '{name}' of type {type} for {owner}: no registration for type {type} and no parameter named '{name}'.");
        }

        private static InjectTypeInfo GetTypeInfo(Type type)
        {
            return _typeInfos.GetOrAdd(type, BuildTypeInfo);
        }

        private static InjectTypeInfo BuildTypeInfo(Type type)
        {
            var info = new InjectTypeInfo();

            if (!type.IsAbstract && !type.IsInterface)
            {
                var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                info.Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false))
                    ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                    ?? constructors.FirstOrDefault(c => c.GetParameters().Length == 0);
            }

            // Base classes first, so a derived class sees its base already injected.
            var hierarchy = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                hierarchy.Insert(0, t);

            // An [Inject] virtual method runs once, through its most derived override.
            var seenMethods = new HashSet<(Type, int)>();
            foreach (var t in hierarchy)
            {
                foreach (var field in t.GetFields(DeclaredInstance))
                {
                    if (field.IsDefined(typeof(InjectAttribute), false))
                        info.Fields.Add(field);
                }

                foreach (var property in t.GetProperties(DeclaredInstance))
                {
                    if (property.IsDefined(typeof(InjectAttribute), false))
                    {
                        if (property.GetSetMethod(true) == null)
                            throw new VContainerException(type, $"VContainer: [Inject] property {t}.{property.Name} has no setter.");
                        info.Properties.Add(property);
                    }
                }

                foreach (var method in t.GetMethods(DeclaredInstance))
                {
                    var baseDefinition = method.GetBaseDefinition();
                    var key = (baseDefinition.DeclaringType, baseDefinition.MetadataToken);
                    if (seenMethods.Contains(key))
                        continue;
                    if (method.IsDefined(typeof(InjectAttribute), false) && !method.IsGenericMethodDefinition)
                    {
                        seenMethods.Add(key);
                        info.Methods.Add(method);
                    }
                }
            }

            return info;
        }
    }
}
