/*
 * Puts a given texture on the screen renderer's material as its main texture, doing nothing if the
 * renderer or material is missing. OnDestroy is empty and virtual, for subclasses to override.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    // The view of a menu shown on a display screen: the screen's renderer shows the texture it is given (a PDF page,
    // a picture).
    public class DisplayScreenMenuView : MenuView
    {
        [SerializeField] private MeshRenderer screenRenderer;

        public void SetTexture(Texture inTexture)
        {
            if (null != screenRenderer && null != screenRenderer.material)
                screenRenderer.material.mainTexture = inTexture;
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
