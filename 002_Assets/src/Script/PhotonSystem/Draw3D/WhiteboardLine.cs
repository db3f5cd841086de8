using System;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// A stroke drawn on a whiteboard: a drawn line like the 3D ones, shown on the board it was drawn on.
    /// </summary>
    [Serializable]
    public class WhiteboardLine : Draw3DLine
    {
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
