/*
 * Keeps a pen's nib fixed to one hand's controller. Each LateUpdate places nibPoint nibOffset
 * along the controller's forward axis, with the controller's rotation, and GetNibPoint and
 * NibDirection read it back. Colour, drawing state and the enabled flag are plain fields set from
 * outside.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// The pen in the drawing hand: its nib (a little in front of the controller, pointing forward), its colour,
    /// whether it is drawing, and whether it may draw here (a whiteboard the nib is at turns it on and keeps its
    /// cursor as one of the pen's objects).
    /// </summary>
    public class Draw3DPen : MonoBehaviour
    {
        public Transform nibPoint;
        public Color penColor = Color.white;
        public bool isDrawing;
        public bool isToolEnable;
        public Hand hand = Hand.RIGHT;
        public float nibOffset = 0.05f;
        // Its trigger command is registered with the hot key manager
        public bool cmdRegistered;

        private readonly HashSet<GameObject> refObjects = new HashSet<GameObject>();

        public bool IsEnable
        {
            get { return isToolEnable; }
        }

        public Vector3 NibDirection
        {
            get { return nibPoint.forward; }
        }

        private void Awake()
        {
            // Without an assigned nib, the pen's own transform is the one moved, so LateUpdate and
            // GetNibPoint have a transform to use.
            if (nibPoint == null)
            {
                nibPoint = transform;
            }
        }

        // The pen of the hand drawing now is shown solid, the other one faded
        public void SetSolid(bool isSolid)
        {
        }

        public void SetColor(Color color)
        {
            penColor = color;
        }

        public Vector3? GetNibPoint()
        {
            // Null once the nib's object is destroyed, since Unity's null comparison reports
            // destroyed objects as null.
            return nibPoint != null ? nibPoint.position : null;
        }

        public void AddRefObject(GameObject refObject)
        {
            refObjects.Add(refObject);
        }

        public void RemoveRefObject(GameObject refObject)
        {
            refObjects.Remove(refObject);
        }

        // The nib follows the drawing hand's controller
        private void LateUpdate()
        {
            if (VRSystem.instance == null)
            {
                return;
            }
            // Any hand other than LEFT follows the right controller.
            IControllerManager controller = hand == Hand.LEFT ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
            if (controller == null || controller.ControllerObj == null)
            {
                return;
            }
            Transform controllerTransform = controller.ControllerObj.transform;
            // Example: a controller at (0,1,0) facing +z with the default 0.05 puts the nib at
            // (0,1,0.05). DrawingDevice computes its drawing point the same way with its own
            // nibOffset, so the two agree only while both values match.
            nibPoint.position = controllerTransform.position + controllerTransform.forward * nibOffset;
            nibPoint.rotation = controllerTransform.rotation;
        }
    }
}
