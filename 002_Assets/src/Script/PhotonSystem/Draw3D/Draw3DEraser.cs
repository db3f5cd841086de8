using System.Collections.Generic;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// The eraser in the drawing hand: whether it may erase here (a whiteboard the nib is at turns it on and keeps
    /// its cursor as one of the eraser's objects).
    /// </summary>
    public class Draw3DEraser : MonoBehaviour
    {
        public bool isToolEnable;

        private readonly HashSet<GameObject> refObjects = new HashSet<GameObject>();

        public bool IsEnable
        {
            get { return isToolEnable; }
        }

        public void AddRefObject(GameObject refObject)
        {
            refObjects.Add(refObject);
        }

        public void RemoveRefObject(GameObject refObject)
        {
            refObjects.Remove(refObject);
        }
    }
}
