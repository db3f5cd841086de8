/*
 * Serializable snapshot of one player's screen capture object, sent between players. It records
 * whether the object exists, which hand holds it, and the mesh's initial local position and Euler
 * rotation. The local device keeps one instance and mutates it in place before each send, and
 * receivers read it to build or remove the remote view.
 */
using System;
using UnityEngine;
using CommonComponent;

namespace VRMeeting.ScreenCapture.NetworkView
{
    [Serializable]
    public class ScreenCaptureStatus
    {
        private bool isSpawned;

        private Hand assignedHand;

        private Vector3 initPosition;

        /// <summary>
        /// Euler angles in degrees, which the view controller turns into a rotation with
        /// Quaternion.Euler.
        /// </summary>
        private Vector3 initRotation;

        public bool IsSpawned
        {
            get
            {
                return isSpawned;
            }
            set
            {
                isSpawned = value;
            }
        }

        public Hand AssgignedHand
        {
            get
            {
                return assignedHand;
            }
            set
            {
                assignedHand = value;
            }
        }

        public Vector3 InitPosition
        {
            get
            {
                return initPosition;
            }
            set
            {
                initPosition = value;
            }
        }

        public Vector3 InitRotation
        {
            get
            {
                return initRotation;
            }
            set
            {
                initRotation = value;
            }
        }
    }
}
