/*
 * Keeps two renderer lists and toggles them as groups: renderers found directly on the given
 * transforms, and renderers anywhere under the cull transforms. RestoreCulling always hides the
 * culled list and shows the first list unless forced culling is on, while RenderAllMesh enables
 * both. The constructor only collects renderers, so nothing changes on screen until one of these
 * calls or the property setter runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// Hides the parts of the user's own avatar that would fill the headset view (head meshes and what the app adds),
    /// or every mesh when forced; RenderAllMesh shows everything (e.g. for a mirror) until RestoreCulling.
    /// </summary>
    public class AvatarMeshCullingController
    {
        private readonly List<Renderer> renderers = new List<Renderer>();
        private readonly List<Renderer> culledRenderers = new List<Renderer>();
        private bool isForceCullingAllMeshes;

        public AvatarMeshCullingController(LanneVoController avatarController, List<Transform> rendererTransforms, List<Transform> cullTransforms)
        {
            foreach (var t in rendererTransforms)
            {
                // GetComponents looks at the transform itself only, not at its children.
                renderers.AddRange(t.GetComponents<Renderer>());
            }
            AddCulled(cullTransforms);
        }

        public bool IsForceCullingAllMeshes
        {
            get => isForceCullingAllMeshes;
            set
            {
                isForceCullingAllMeshes = value;
                RestoreCulling();
            }
        }

        private void AddCulled(List<Transform> cullTransforms)
        {
            foreach (var t in cullTransforms)
            {
                // The true argument includes inactive children, so renderers on disabled objects
                // are collected and hidden too.
                culledRenderers.AddRange(t.GetComponentsInChildren<Renderer>(true));
            }
        }

        public void AddVfxRenderData(List<Transform> vfxTransforms)
        {
            AddCulled(vfxTransforms);
            RestoreCulling();
        }

        public void RenderAllMesh()
        {
            SetEnabled(renderers, true);
            SetEnabled(culledRenderers, true);
        }

        public void RestoreCulling()
        {
            SetEnabled(renderers, !isForceCullingAllMeshes);
            SetEnabled(culledRenderers, false);
        }

        public void Deinitialize()
        {
            RenderAllMesh();
        }

        private static void SetEnabled(List<Renderer> list, bool enabled)
        {
            foreach (var renderer in list)
            {
                // Destroyed renderers compare equal to null in Unity, so entries whose objects are
                // gone are skipped rather than throwing.
                if (renderer != null)
                {
                    renderer.enabled = enabled;
                }
            }
        }
    }
}
