// Stand-in for UnityEngine.Component (Unity engine): something attached to a GameObject; the lookups go to its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>Set by GameObject.AddComponent (or the copy made by Instantiate).</summary>
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public Component GetComponent(Type type) => owner.GetComponent(type);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public Component GetComponent(string type) => owner.GetComponent(type);

        public Component GetComponentInChildren(Type t) => owner.GetComponentInChildren(t);

        public Component GetComponentInChildren(Type t, bool includeInactive) => owner.GetComponentInChildren(t, includeInactive);

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInParent(Type t) => owner.GetComponentInParent(t);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public T GetComponentInParent<T>(bool includeInactive) => owner.GetComponentInParent<T>(includeInactive);

        public Component[] GetComponents(Type type) => owner.GetComponents(type);

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public void GetComponents<T>(List<T> results) => owner.GetComponents(results);

        public Component[] GetComponentsInChildren(Type t) => owner.GetComponentsInChildren(t);

        public Component[] GetComponentsInChildren(Type t, bool includeInactive) => owner.GetComponentsInChildren(t, includeInactive);

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

        public void GetComponentsInChildren<T>(List<T> results) => owner.GetComponentsInChildren(results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => owner.GetComponentsInChildren(includeInactive, result);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);

        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
    }
}
