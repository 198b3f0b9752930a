// Stands in for Android.Runtime (Mono.Android) and Java.Interop: the JNI handles, peer members and
// attributes that bound code (003) uses. Handles point into one table; the "Java" object behind a peer
// handle is a JavaInstance that remembers its constructor and method calls, keeps what its setX
// methods were given and answers getX/isX with it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }

        public string Signature { get; }

        public string Connector { get; }

        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// Nothing calls back from Java here, so the marshalling delegate is used as it is.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            // Returns the given delegate unchanged, whereas Xamarin.Android wraps it in a delegate
            // that catches exceptions thrown in managed code and passes them to the runtime's
            // unhandled-exception handling.
            return dlg ?? throw new ArgumentNullException(nameof(dlg));
        }
    }

    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    /// <summary>
    /// The Java side of a peer: its class name, the calls made on it and the values its setters kept.
    /// </summary>
    public sealed class JavaInstance
    {
        public JavaInstance(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }

        public Java.Lang.Object Peer { get; internal set; }

        public List<KeyValuePair<string, object[]>> Calls { get; } = new List<KeyValuePair<string, object[]>>();

        public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>();

        /// <summary>Finds the Java side of a peer (null for a peer with no handle).</summary>
        public static JavaInstance Of(IJavaObject peer)
        {
            return peer == null ? null : JNIEnv.Resolve(peer.Handle) as JavaInstance;
        }
    }

    public static class JNIEnv
    {
        private static readonly Dictionary<IntPtr, object> _refs = new Dictionary<IntPtr, object>();
        private static long _next;

        internal static IntPtr NewRef(object value)
        {
            if (value == null)
            {
                return IntPtr.Zero;
            }
            lock (_refs)
            {
                var handle = new IntPtr(++_next);
                _refs[handle] = value;
                return handle;
            }
        }

        internal static object Resolve(IntPtr handle)
        {
            lock (_refs)
            {
                return handle != IntPtr.Zero && _refs.TryGetValue(handle, out var value) ? value : null;
            }
        }

        private static object Take(IntPtr handle, JniHandleOwnership transfer)
        {
            var value = Resolve(handle);
            if (transfer != JniHandleOwnership.DoNotTransfer)
            {
                // Any ownership other than DoNotTransfer removes the entry from the one table.
                // This includes TransferGlobalRef. Xamarin.Android instead deletes a local
                // reference with DeleteLocalRef and a global one with DeleteGlobalRef.
                DeleteLocalRef(handle);
            }
            return value;
        }

        public static void DeleteLocalRef(IntPtr handle)
        {
            lock (_refs)
            {
                _refs.Remove(handle);
            }
        }

        public static IntPtr NewString(string text)
        {
            return NewRef(text);
        }

        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            return Take(handle, transfer) as string;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            return NewRef(JavaInstance.Of(value));
        }

        /// <summary>A Java Object[] holding the Java side of each element.</summary>
        public static IntPtr NewArray(Java.Lang.Object[] array)
        {
            return array == null ? IntPtr.Zero : NewRef(array.Select(e => (object)JavaInstance.Of(e)).ToArray());
        }

        public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType)
        {
            if (!(Take(handle, transfer) is object[] source))
            {
                return null;
            }
            var result = Array.CreateInstance(elementType, source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                result.SetValue(source[i] is JavaInstance instance ? instance.Peer : source[i], i);
            }
            return result;
        }

        public static void CopyArray(Java.Lang.Object[] source, IntPtr destination)
        {
            if (Resolve(destination) is object[] target && source != null)
            {
                for (int i = 0; i < Math.Min(source.Length, target.Length); i++)
                {
                    target[i] = JavaInstance.Of(source[i]);
                }
            }
        }

        public static void CopyArray(IntPtr source, Java.Lang.Object[] destination)
        {
            if (Resolve(source) is object[] from && destination != null)
            {
                for (int i = 0; i < Math.Min(from.Length, destination.Length); i++)
                {
                    destination[i] = (from[i] as JavaInstance)?.Peer;
                }
            }
        }
    }
}

namespace Java.Interop
{
    using Android.Runtime;

    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
    }

    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    /// <summary>One JNI argument; its type is read from the method signature.</summary>
    public readonly struct JniArgumentValue
    {
        private readonly long _value;

        public JniArgumentValue(IntPtr value)
        {
            _value = value.ToInt64();
        }

        public JniArgumentValue(long value)
        {
            _value = value;
        }

        public JniArgumentValue(int value)
        {
            _value = value;
        }

        public JniArgumentValue(bool value)
        {
            _value = value ? 1 : 0;
        }

        internal long Value => _value;
    }

    public sealed class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(JNIEnv.NewRef(new JavaInstance("java/lang/Class")));
        }

        public string Name { get; }

        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        private JniType _type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        public JniType JniPeerType => _type ??= new JniType(JniPeerTypeName);

        public JniInstanceMethods InstanceMethods { get; }

        /// <summary>
        /// Calls on the Java side of a peer: "name.(signature)ret". A call is recorded with its decoded
        /// arguments; setX(value) keeps value under X, and getX()/isX() answer with what was kept.
        /// </summary>
        public sealed class JniInstanceMethods
        {
            private readonly JniPeerMembers _members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                _members = members;
            }

            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                // No Java constructor runs here. The signature, declaring type and arguments are
                // ignored, and a new JavaInstance named after the peer's class gets a handle.
                // FinishCreateInstance then only records the constructor call with its arguments.
                return new JniObjectReference(JNIEnv.NewRef(new JavaInstance(_members.JniPeerTypeName)));
            }

            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
                Record("<init>." + constructorSignature, self, parameters);
            }

            public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                var (instance, name, args) = Record(encodedMember, self, parameters);
                // No Java method is invoked; the call is only recorded. A one-argument setX keeps
                // its value under X, so a later getX or isX answers with it. For example,
                // setName("a") followed by getName() gives "a".
                if (instance != null && name.StartsWith("set", StringComparison.Ordinal) && args.Length == 1)
                {
                    instance.Fields[name.Substring(3)] = args[0];
                }
            }

            public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                var (instance, name, _) = Record(encodedMember, self, parameters);
                // A getter whose value was never set answers with a null value, which NewRef turns
                // into IntPtr.Zero, so GetString on it gives null. A Java object would run its own
                // method instead.
                return new JniObjectReference(JNIEnv.NewRef(Kept(instance, name)));
            }

            public unsafe bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                var (instance, name, _) = Record(encodedMember, self, parameters);
                var value = Kept(instance, name);
                // The kept value decides the result: a bool as it is, a string that parses as
                // true, and anything else, including a getter never set, gives false.
                return value is bool b ? b : value is string s && bool.TryParse(s, out b) && b;
            }

            private static object Kept(JavaInstance instance, string getter)
            {
                string key = getter.StartsWith("get", StringComparison.Ordinal) ? getter.Substring(3)
                    : getter.StartsWith("is", StringComparison.Ordinal) ? getter.Substring(2) : getter;
                return instance != null && instance.Fields.TryGetValue(key, out var value) ? value : null;
            }

            private static unsafe (JavaInstance, string, object[]) Record(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
            {
                int dot = encodedMember.IndexOf('.');
                string name = dot < 0 ? encodedMember : encodedMember.Substring(0, dot);
                string signature = dot < 0 ? encodedMember : encodedMember.Substring(dot + 1);
                var kinds = ParameterKinds(signature);
                var args = new object[kinds.Count];
                for (int i = 0; i < args.Length && parameters != null; i++)
                {
                    long raw = parameters[i].Value;
                    args[i] = kinds[i] switch
                    {
                        'Z' => raw != 0,
                        'J' => raw,
                        'I' => (int)raw,
                        _ => JNIEnv.Resolve(new IntPtr(raw)),
                    };
                }
                var instance = self == null ? null : JNIEnv.Resolve(self.PeerReference.Handle) as JavaInstance;
                instance?.Calls.Add(new KeyValuePair<string, object[]>(name, args));
                return (instance, name, args);
            }

            /// <summary>One letter per parameter of a JNI signature: Z, J, I, ... or L for objects and arrays.</summary>
            private static List<char> ParameterKinds(string signature)
            {
                var kinds = new List<char>();
                int i = signature.IndexOf('(') + 1;
                while (i > 0 && i < signature.Length && signature[i] != ')')
                {
                    bool array = false;
                    while (signature[i] == '[')
                    {
                        array = true;
                        i++;
                    }
                    char kind = signature[i];
                    if (kind == 'L')
                    {
                        i = signature.IndexOf(';', i);
                    }
                    kinds.Add(array ? 'L' : kind);
                    i++;
                }
                return kinds;
            }
        }
    }
}
