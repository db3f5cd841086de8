/*
 * Adds to a drawn line the whiteboard it belongs to and the id assigned to it. Its helpers act on
 * the line renderer: parenting it, scaling its width and setting its layer. Each helper does
 * nothing while lineRenderer is null. boardId is serialized with the line; assignedId and the
 * cached width are not.
 */
using System;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// A stroke drawn on a whiteboard: a drawn line like the 3D ones, with the board it was drawn on and the id the
    /// web service gave it once saved (InvalidId until then); its renderer hangs on the board's line anchor.
    /// </summary>
    [Serializable]
    public class WhiteboardLine : Draw3DLine
    {
        public const long InvalidId = -1;

        public long boardId = InvalidId;
        [NonSerialized] public long assignedId = InvalidId;

        [NonSerialized] private float lineWidth = -1f;

        public WhiteboardLine()
        {
            // Every whiteboard line reports the WhiteboardLine type from creation, and
            // SerializedData relies on that type to rebuild it as a WhiteboardLine.
            Type = LineType.WhiteboardLine;
        }

        // A line with an id, still shown (a stroke is put on its board before its first point)
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(lineId) && lineRenderer != null; }
        }

        public void SetBoardId(long inBoardId)
        {
            boardId = inBoardId;
        }

        public void SetAssignedId(long inAssignedId)
        {
            assignedId = inAssignedId;
        }

        public void SetAttachParent(Transform parent, bool worldPositionStays, bool setLocalPos)
        {
            if (lineRenderer == null)
            {
                return;
            }
            lineRenderer.transform.SetParent(parent, worldPositionStays);
            // With setLocalPos, the renderer sits exactly on the parent with zero offset, no
            // rotation and unit scale, whatever worldPositionStays kept.
            if (setLocalPos)
            {
                lineRenderer.transform.localPosition = Vector3.zero;
                lineRenderer.transform.localRotation = Quaternion.identity;
                lineRenderer.transform.localScale = Vector3.one;
            }
        }

        public void SetLineWidthScale(float scale)
        {
            if (lineRenderer == null)
            {
                return;
            }
            // The first width seen is cached as the base, so scales never compound: with a base of
            // 0.01, scale 2 then scale 3 gives 0.02 then 0.03, not 0.06.
            if (lineWidth < 0f)
            {
                lineWidth = lineRenderer.startWidth;
            }
            lineRenderer.startWidth = lineWidth * scale;
            lineRenderer.endWidth = lineWidth * scale;
        }

        /// <summary>
        /// Puts the line's renderer on a layer (the 2D viewer draws the board it looks at on its own layer).
        /// </summary>
        public void ChangeLineLayer(int layer)
        {
            if (lineRenderer != null)
            {
                lineRenderer.gameObject.layer = layer;
            }
        }
    }
}
