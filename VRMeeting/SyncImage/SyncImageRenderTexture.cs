/*
 * Base component that owns the render texture the capture reads. Init and UnInit only flip the
 * isInited flag, which subclasses check before producing frames. The texture can also be assigned
 * from outside through the property.
 */
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Base of the render textures whose image is streamed to the room
    /// </summary>
    public class SyncImageRenderTexture : MonoBehaviour
    {
        protected RenderTexture _renderTex;
        protected bool isInited = false;

        public RenderTexture RenderTexture
        {
            get { return _renderTex; }
            set { _renderTex = value; }
        }

        /// <summary>
        /// Start producing the image
        /// </summary>
        public virtual void Init()
        {
            isInited = true;
        }

        /// <summary>
        /// Stop producing the image
        /// </summary>
        public virtual void UnInit()
        {
            isInited = false;
        }
    }
}
