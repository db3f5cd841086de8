// Stand-in for UnityEngine.AndroidJavaObject (Unity engine): a Java object on Android; the stand-in runs on no
// Android, so calls do nothing and return their type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        internal string ClassName { get; private set; }

        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Dispose() { }
    }
}
