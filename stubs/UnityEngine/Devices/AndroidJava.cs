// Stand-in for Unity: AndroidJavaObject, AndroidJavaClass and AndroidJavaRunnable, the bridge to Android's Java
// classes. There is no Java here: a plain stand-in of the device answers exactly the calls the scripts make
// (BrightnessHandlerAndroid), with its state in the host settings:
//   UnityPlayer.currentActivity; activity getContentResolver(), getWindow(), runOnUiThread(runnable) (runs at once);
//   Settings$System.getInt(resolver, "screen_brightness") = Host.SystemBrightness (0..255);
//   window getAttributes() / setAttributes(attributes): the attributes' screenBrightness = Host.WindowBrightness.
// Any other call throws, as a missing Java method would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        private const string Activity = "android.app.Activity";
        private const string ContentResolver = "android.content.ContentResolver";
        private const string Window = "android.view.Window";
        private const string LayoutParams = "android.view.WindowManager$LayoutParams";

        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
        private bool _disposed;

        /// <summary>
        /// Internal and argument-free in this stub, unlike Unity, where the public constructor
        /// creates a new Java object of the class from the given constructor arguments.
        /// </summary>
        internal AndroidJavaObject(string className)
        {
            ClassName = className;
        }

        internal string ClassName { get; }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public void Set<T>(string fieldName, T val)
        {
            CheckAlive();
            // Any field name is accepted and stored with no check against the class, unlike Unity,
            // where setting a field the Java class lacks throws.
            _fields[fieldName] = val;
        }

        public void Dispose()
        {
            _disposed = true;
        }

        protected void CheckAlive()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(ClassName);
            }
        }

        protected static Exception NoSuchMember(string className, string member)
        {
            return new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + member);
        }

        private object Invoke(string methodName, object[] args)
        {
            CheckAlive();
            switch (ClassName + "." + methodName)
            {
                case Activity + ".getContentResolver":
                    return new AndroidJavaObject(ContentResolver);
                case Activity + ".getWindow":
                    return new AndroidJavaObject(Window);
                case Activity + ".runOnUiThread":
                    ((AndroidJavaRunnable)args[0])();
                    return null;
                case Window + ".getAttributes":
                    AndroidJavaObject attributes = new AndroidJavaObject(LayoutParams);
                    attributes._fields["screenBrightness"] = Host.WindowBrightness;
                    return attributes;
                case Window + ".setAttributes":
                    AndroidJavaObject given = (AndroidJavaObject)args[0];
                    given.CheckAlive();
                    Host.WindowBrightness = (float)given._fields["screenBrightness"];
                    return null;
                default:
                    throw NoSuchMember(ClassName, methodName);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            CheckAlive();
            if (ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw NoSuchMember(ClassName, fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CheckAlive();
            if (ClassName == "android.provider.Settings$System" && methodName == "getInt" && args.Length == 2)
            {
                if ((string)args[1] != "screen_brightness")
                {
                    throw new InvalidOperationException("android.provider.Settings$SettingNotFoundException: " + args[1]);
                }
                return (T)(object)Host.SystemBrightness;
            }
            throw NoSuchMember(ClassName, methodName);
        }
    }
}
