// Stand-in for Unity's Android Java bridge (AndroidJavaClass/AndroidJavaObject): answers as a device with no other apps installed.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getPackageManager": return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                // No package but this game is installed: Android returns null for an unknown package.
                case "getLaunchIntentForPackage": return default(T);
            }
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }
}
