// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: they reach the C# class of that full name in the "Plugins" assembly.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly object _obj;
        readonly Type _type;
        internal AndroidJavaObject(object obj, Type type) { _obj = obj; _type = type; }
        /// <summary>
        /// Empty here; Unity's Dispose releases the Java reference.
        /// </summary>
        public void Dispose() { }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags f = BindingFlags.Static | BindingFlags.Public;
            var field = _type.GetField(fieldName, f);
            return Wrap<T>(field != null ? field.GetValue(null) : _type.GetProperty(fieldName, f).GetValue(null));
        }
        public void CallStatic(string methodName, params object[] args) => Run(methodName, null, args);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Run(methodName, null, args));
        public void Call(string methodName, params object[] args) => Run(methodName, _obj, args);

        object Run(string name, object target, object[] args)
        {
            args = args.Select(a => a is AndroidJavaObject j ? j._obj : a).ToArray();
            // Takes the first method matching name and argument count; Unity matches the Java
            // signature from the argument types.
            var m = _type.GetMethods(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance))
                .First(i => i.Name == name && i.GetParameters().Length == args.Length);
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static T Wrap<T>(object value)
        {
            if (value == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value, value.GetType());
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, Assembly.Load("Plugins").GetType(className, true)) { }
    }
}
