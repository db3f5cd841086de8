/*
 * Each frame, casts a ray forward from handTransform, picks the nearest ModelControl whose gizmo
 * bounds it hits, and moves this hand's highlight from the old pick to the new one. Initialize
 * supplies the hand used for highlighting, and handTransform must be set from outside before
 * anything happens.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// On a hand's laser pointer: finds the model control the pointer points at (a ray from the hand) and highlights it.
    /// </summary>
    public class ObjectSelector : MonoBehaviour
    {
        [System.NonSerialized]
        public Transform handTransform;

        private Hand hand;
        private ModelControl selected;

        public ModelControl Selected
        {
            get { return selected; }
        }

        public void Initialize(Hand hand)
        {
            this.hand = hand;
            selected = null;
        }

        private void Update()
        {
            if (null == handTransform)
            {
                return;
            }
            // The nearest model whose gizmo box the hand's ray goes through.
            ModelControl hit = null;
            // Starting at float.MaxValue lets the first hit always win; because the test is
            // strict, a tie keeps the earlier model in modelControls order.
            float nearest = float.MaxValue;
            Ray ray = new Ray(handTransform.position, handTransform.forward);
            foreach (ModelControl mc in ModelControl.modelControls)
            {
                float dist;
                if (mc.IntersectRay(ray, ModelControl.BoundsType.Gizmo, out dist) && dist < nearest)
                {
                    nearest = dist;
                    hit = mc;
                }
            }
            // The highlight changes only when the pick changes: the old model is switched off
            // before the new one is switched on, and a frame with no hit just clears it.
            if (hit != selected)
            {
                if (null != selected)
                {
                    selected.setHighLightHand(hand, false);
                }
                selected = hit;
                if (null != selected)
                {
                    selected.setHighLightHand(hand, true);
                }
            }
        }
    }
}
