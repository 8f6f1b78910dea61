// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNIHelper,
// AndroidJNI, jvalue). There is no Java VM: a Java class name leads to the C# stand-in marked
// [JavaClass("that.name")] in stubs/Android, and calls reach its methods of the same name by
// reflection. Raw JNI handles are numbers standing for the same objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks the stand-in of a Java class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;

        public JavaClassAttribute(string name) { Name = name; }
    }

    public struct jvalue
    {
        /// <summary>
        /// Only the object field: Unity's jvalue also has one field per primitive type, and
        /// CreateJNIArgArray below puts every argument, numbers too, into l as a handle.
        /// </summary>
        public IntPtr l;
    }

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> classes;
        internal Type javaClass;
        internal object instance;

        internal AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = FindClass(className);
            object[] values = Unwrap(args);
            instance = Activator.CreateInstance(javaClass, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, values, null);
        }

        internal static Type FindClass(string className)
        {
            if (classes == null)
            {
                classes = typeof(AndroidJavaObject).Assembly.GetTypes()
                    .Where(t => t.IsDefined(typeof(JavaClassAttribute), false))
                    .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().Name);
            }
            Type found;
            // Unity raises AndroidJavaException for a missing class or method; this stub throws a
            // plain Exception carrying the Java error text.
            if (!classes.TryGetValue(className, out found)) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return found;
        }

        internal static AndroidJavaObject Wrap(object value)
        {
            return value == null ? null : new AndroidJavaObject { javaClass = value.GetType(), instance = value };
        }

        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
        }

        internal static object Invoke(Type type, object target, string methodName, object[] args)
        {
            object[] values = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            // Takes the first public method of that name whose parameters accept the values,
            // converting numbers; Unity instead matches a Java signature built from the argument
            // types.
            MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && Fits(m.GetParameters(), values));
            if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
            ParameterInfo[] ps = method.GetParameters();
            for (int i = 0; i < values.Length; ++i)
            {
                if (values[i] != null && !ps[i].ParameterType.IsInstanceOfType(values[i])) values[i] = Convert.ChangeType(values[i], ps[i].ParameterType);
            }
            try
            {
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static bool Fits(ParameterInfo[] ps, object[] values)
        {
            if (ps.Length != values.Length) return false;
            for (int i = 0; i < ps.Length; ++i)
            {
                Type t = ps[i].ParameterType;
                object v = values[i];
                if (v == null ? t.IsValueType : !t.IsInstanceOfType(v) && !(t.IsPrimitive && v is IConvertible)) return false;
            }
            return true;
        }

        static T As<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Wrap(result);
            return result == null ? default(T) : (T)result;
        }

        public void Call(string methodName, params object[] args) { Invoke(javaClass, instance, methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(javaClass, instance, methodName, args)); }

        public void CallStatic(string methodName, params object[] args) { Invoke(javaClass, null, methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(javaClass, null, methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public;
            FieldInfo field = javaClass.GetField(fieldName, flags);
            return As<T>(field != null ? field.GetValue(null) : javaClass.GetProperty(fieldName, flags).GetValue(null));
        }

        public IntPtr GetRawClass() { return JniHandles.Of(javaClass); }

        public IntPtr GetRawObject() { return JniHandles.Of(instance); }

        /// <summary>
        /// Empty in this stub, where Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            javaClass = FindClass(className);
        }
    }

    internal static class JniHandles
    {
        static readonly List<object> table = new List<object> { null };

        internal static IntPtr Of(object value)
        {
            if (value == null) return IntPtr.Zero;
            int index = table.FindIndex(o => ReferenceEquals(o, value));
            if (index < 0) { table.Add(value); index = table.Count - 1; }
            return new IntPtr(index);
        }

        internal static object Get(IntPtr handle) { return table[handle.ToInt32()]; }

        internal static void ResetStandIn() { table.RemoveRange(1, table.Count - 1); }
    }

    public static class AndroidJNIHelper
    {
        /// <summary>
        /// The signature is ignored: the method is picked at call time from the argument values,
        /// unlike Unity's lookup by JNI signature.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return JniHandles.Of(Tuple.Create((Type)JniHandles.Get(javaClass), methodName));
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return args.Select(a => new jvalue { l = JniHandles.Of(a is AndroidJavaObject o ? o.instance : a) }).ToArray();
        }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            var method = (Tuple<Type, string>)JniHandles.Get(methodID);
            object[] values = args.Select(a => JniHandles.Get(a.l)).ToArray();
            return JniHandles.Of(AndroidJavaObject.Invoke(method.Item1, JniHandles.Get(obj), method.Item2, values));
        }
    }
}
