/*
 * Tracks one hand's eraser: whether it may erase, how far it reaches, and the line it touches now.
 * SelectLine finds the scene's lines helper once and caches it, then asks it for a line within
 * eraserRadius of this object's position. The result stays in SelectedLine until
 * ReleaseSelectedLine clears it or the next SelectLine replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// The eraser in the drawing hand: the line it touches, whether it may erase here (a whiteboard the nib is at turns it on and keeps
    /// its cursor as one of the eraser's objects).
    /// </summary>
    public class Draw3DEraser : MonoBehaviour
    {
        public bool isToolEnable;
        public float eraserRadius = 0.03f;
        // Its trigger command is registered with the hot key manager
        public bool cmdRegistered;

        private PDSDrawLinesHelper linesHelper;

        // The line the eraser touches (SelectLine), to be erased on the trigger
        public Draw3DLine SelectedLine { get; private set; }

        /// <summary>
        /// A set, so adding the same object twice keeps one entry, and removing one that is absent
        /// does nothing.
        /// </summary>
        private readonly HashSet<GameObject> refObjects = new HashSet<GameObject>();

        public bool IsEnable
        {
            get { return isToolEnable; }
        }

        // The eraser of the hand drawing now is shown solid, the other one faded
        public void SetSolid(bool isSolid)
        {
        }

        public void SelectLine()
        {
            // While no helper exists, every call searches the scene again and SelectedLine ends up
            // null.
            if (linesHelper == null)
            {
                linesHelper = FindObjectOfType<PDSDrawLinesHelper>();
            }
            SelectedLine = linesHelper != null ? linesHelper.GetLineNear(transform.position, eraserRadius) : null;
        }

        public void ReleaseSelectedLine()
        {
            SelectedLine = null;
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
