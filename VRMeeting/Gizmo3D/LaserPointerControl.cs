/*
 * Each frame, shows the reticle only while an ObjectSelector on the same object has a selection,
 * and hides it when there is no selection or no selector. The ray renderer, hand and HandTransform
 * are kept for other code and are not changed here.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// On a hand's laser pointer: shows the reticle (and the ray) while the pointer is on a model.
    /// </summary>
    public class LaserPointerControl : MonoBehaviour
    {
        public Transform HandTransform { get; set; }

        [System.NonSerialized]
        public MeshRenderer laserPointerRenderer;
        [System.NonSerialized]
        public MeshRenderer reticleRenderer;
        [System.NonSerialized]
        public Hand hand;

        private void Update()
        {
            ObjectSelector selector = GetComponent<ObjectSelector>();
            bool onModel = null != selector && null != selector.Selected;
            if (null != reticleRenderer)
            {
                reticleRenderer.enabled = onModel;
            }
        }
    }
}
