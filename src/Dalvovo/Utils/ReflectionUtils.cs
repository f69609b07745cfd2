using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Dalvovo.Utils
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// The values of T held by the object's fields, public or private, including the elements of
        /// array and list fields; nulls are left out.
        /// </summary>
        public static List<T> GetAllFields<T>(object target) where T : class
        {
            var values = new List<T>();
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(target);
                    if (value is T single)
                    {
                        values.Add(single);
                    }
                    else if (value is IEnumerable items && !(value is string))
                    {
                        foreach (var item in items)
                        {
                            if (item is T element) values.Add(element);
                        }
                    }
                }
            }
            return values;
        }
    }
}
