// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object. Holds the name and instance id,
// compares equal to null once destroyed (as Unity's == does; its gameObject/transform then throw
// MissingReferenceException, as Unity's native members do), and gives Instantiate/Destroy/Find* over the objects
// kept by the player loop (UnityHost).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private int instanceId = System.Threading.Interlocked.Decrement(ref nextInstanceId);
        private string objectName = "";

        /// <summary>True once the engine has destroyed the object; it then compares equal to null.</summary>
        internal bool destroyed;

        /// <summary>True once Destroy was asked for (the object goes at the end of the frame).</summary>
        internal bool destroyRequested;

        public virtual string name
        {
            get => objectName;
            set => objectName = value ?? "";
        }

        public int GetInstanceID() => instanceId;

        /// <summary>Unity's check on a native member: a destroyed object throws MissingReferenceException.</summary>
        internal void CheckAlive()
        {
            if (destroyed)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        /// <summary>A copy of an asset (not a scene object) with its own instance id.</summary>
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = System.Threading.Interlocked.Decrement(ref nextInstanceId);
            copy.destroyed = false;
            copy.destroyRequested = false;
            return copy;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) UnityHost.DestroyLater(obj, t);
            else UnityHost.RequestDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            // allowDestroyingAssets is ignored here, so an asset is destroyed like any other
            // object. Unity refuses to destroy an asset unless that argument is true.
            UnityHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoadSceneName;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return UnityHost.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return UnityHost.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return UnityHost.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return UnityHost.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return UnityHost.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        public static Object FindObjectOfType(Type type, bool includeInactive)
            => UnityHost.FindObjects(type, includeInactive).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => UnityHost.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
    }
}
