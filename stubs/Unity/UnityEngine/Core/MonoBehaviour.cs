// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of the project's scripts. The player loop
// (UnityHost) calls Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by name; coroutines and Invoke run there.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return UnityHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = UnityHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            return routine == null ? null : UnityHost.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => UnityHost.StopCoroutines(this, c => c.root == routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) UnityHost.StopCoroutines(this, c => c == routine);
        }

        public void StopCoroutine(string methodName) => UnityHost.StopCoroutines(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => UnityHost.StopCoroutines(this, c => true);

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => UnityHost.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => UnityHost.AddInvoke(this, methodName, time, repeatRate > 0f ? repeatRate : -1f);

        public void CancelInvoke() => UnityHost.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => UnityHost.CancelInvoke(this, methodName);

        public bool IsInvoking() => UnityHost.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => UnityHost.IsInvoking(this, methodName);
    }
}
