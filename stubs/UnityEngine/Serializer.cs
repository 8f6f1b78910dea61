// Stand-in for Unity's serializer, as far as scripts see it: the fields Unity saves (public or
// [SerializeField], not static) get Unity's defaults when a component is added, and are what
// Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Saved(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool Saved(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Nested arrays and lists count as saved here, unlike Unity, which saves neither
            // arrays of arrays, multidimensional arrays nor lists of lists.
            if (t.IsArray) return Saved(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saved(t.GetGenericArguments()[0]);
            // Any non-generic struct passes here even without [Serializable], while Unity saves a
            // user-defined struct only when it carries that attribute.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || UserSerializable(t) || t.IsValueType && !t.IsGenericType;
        }

        static bool UserSerializable(Type t)
        {
            return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        /// <summary>null strings, arrays, lists and [Serializable] objects become empty ones.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (UserSerializable(t) && !t.IsValueType)
                {
                    object value = Activator.CreateInstance(t, true);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array a)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, a.Length);
                for (int i = 0; i < a.Length; ++i) copy.SetValue(CopyValue(a.GetValue(i), element, map, depth), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                Type element = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, element, map, depth));
                return copy;
            }
            if (UserSerializable(value.GetType()) && !value.GetType().IsValueType)
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                Copy(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
