// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of the project's scripts. The player loop
// (UnityHost) calls Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by name; coroutines and Invoke run there.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return UnityHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => UnityHost.StopCoroutines(this, c => c.root == routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) UnityHost.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines() => UnityHost.StopCoroutines(this, c => true);

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => UnityHost.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => UnityHost.AddInvoke(this, methodName, time, repeatRate > 0f ? repeatRate : -1f);

        public void CancelInvoke(string methodName) => UnityHost.CancelInvoke(this, methodName);
    }
}
