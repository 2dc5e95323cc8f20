// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy):
// Java class names resolve to the C# device stand-ins in AndroidDevice.cs, whose members are
// called by name. An unknown class throws, as a missing Java class would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AndroidDevice;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            ["cn.valdavia.unityplugin.SystemTool"] = typeof(SystemTool),
            ["cn.valdavia.unityplugin.ChannelUtils"] = typeof(ChannelUtils),
            ["com.unity3d.player.UnityPlayer"] = typeof(UnityPlayer),
            ["android.util.Base64"] = typeof(Base64),
            ["android.graphics.BitmapFactory"] = typeof(BitmapFactory),
            ["android.graphics.Bitmap"] = typeof(Bitmap),
            ["android.graphics.Bitmap$CompressFormat"] = typeof(CompressFormat),
            ["java.io.ByteArrayOutputStream"] = typeof(ByteArrayOutputStream),
            ["android.provider.MediaStore$Images$Media"] = typeof(MediaStoreImagesMedia),
            ["android.net.Uri"] = typeof(UnityEngine.AndroidDevice.Uri),
            ["android.content.Intent"] = typeof(Intent),
            ["java.io.File"] = typeof(JavaFile),
            ["android.support.v4.content.FileProvider"] = typeof(FileProvider),
        };

        internal readonly Type type;
        internal readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = Resolve(className);
            instance = Activator.CreateInstance(type, Unwrap(args));
        }
        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        internal static Type Resolve(string className) =>
            classes.TryGetValue(className, out Type t) ? t : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);

        private static object[] Unwrap(object[] args) => args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();

        /// <summary>
        /// Unity picks the Java method by a JNI signature built from the argument types, but this
        /// stub invokes the first public C# method whose name and argument count match and whose
        /// parameters accept the unwrapped arguments, with a null fitting any reference type.
        /// </summary>
        private object Invoke(bool isStatic, string name, object[] args)
        {
            object[] plain = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != name || ps.Length != plain.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                    fits = plain[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(plain[i]);
                if (fits) return m.Invoke(isStatic ? null : instance, plain);
            }
            throw new AndroidJavaException($"java.lang.NoSuchMethodError: no method {name} with {plain.Length} arguments in {type.Name}");
        }

        private static T Wrap<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return result == null ? default : (T)(object)new AndroidJavaObject(result.GetType(), result);
            return (T)result;
        }

        public void Call(string methodName, params object[] args) => Invoke(false, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(false, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(true, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(true, methodName, args));
        public T GetStatic<T>(string fieldName)
        {
            // Unity reads only a Java static field; this stub also accepts a public static C#
            // property.
            FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return Wrap<T>(f.GetValue(null));
            PropertyInfo p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (p != null) return Wrap<T>(p.GetValue(null));
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Resolve(className), null) { }
    }

    /// <summary>A C# object handed to Java as an implementation of a Java interface.</summary>
    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored here, whereas Unity looks the Java interface up.
        /// </summary>
        public AndroidJavaProxy(string javaInterface) { }
    }
}
