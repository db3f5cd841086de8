// Stand-in for UnityEngine.Animator (Unity engine): holds parameters, the state asked for and the controller; no
// animation is evaluated. A humanoid bone is found as the descendant named like the bone (Unity maps bones through
// the model's Avatar, which the stand-in does not have).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; } = AnimatorCullingMode.AlwaysAnimate;
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Unity takes this from the Avatar; here any descendant named like Hips makes it true.
        /// </summary>
        public bool isHuman { get { return GetBoneTransform(HumanBodyBones.Hips) != null; } }

        /// <summary>Name of the state last given to Play/CrossFade.</summary>
        public string currentStateName { get; private set; } = "";

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            if (humanBoneId < 0 || humanBoneId >= HumanBodyBones.LastBone) throw new IndexOutOfRangeException("humanBoneId");
            if (transform == null) return null;
            string bone = humanBoneId.ToString();
            return FindBone(transform, bone);
        }

        private static Transform FindBone(Transform t, string bone)
        {
            foreach (Transform child in t)
            {
                string n = child.name;
                if (string.Equals(n, bone, StringComparison.OrdinalIgnoreCase)
                    || n.EndsWith("_" + bone, StringComparison.OrdinalIgnoreCase) || n.EndsWith(":" + bone, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
                Transform deeper = FindBone(child, bone);
                if (deeper != null) return deeper;
            }
            return null;
        }

        public void Play(string stateName) { currentStateName = stateName; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { currentStateName = stateName; }

        public void Rebind()
        {
            m_Floats = new Dictionary<string, float>();
            m_Ints = new Dictionary<string, int>();
            m_Bools = new Dictionary<string, bool>();
            currentStateName = "";
        }

        public void SetBool(string name, bool value) { m_Bools = new Dictionary<string, bool>(m_Bools) { [name] = value }; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { m_Ints = new Dictionary<string, int>(m_Ints) { [name] = value }; }
        public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
        public void SetFloat(string name, float value) { m_Floats = new Dictionary<string, float>(m_Floats) { [name] = value }; }
        /// <summary>
        /// Unity clears a trigger once a transition uses it; here it stays a true bool until
        /// changed.
        /// </summary>
        public void SetTrigger(string name) { SetBool(name, true); }
    }
}
