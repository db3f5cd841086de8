// Stand-in for TriLib.TransformExtensions (TriLib model loader): the world bounds of every renderer under a transform.
using UnityEngine;

namespace TriLib
{
    public static class TransformExtensions
    {
        public static Bounds EncapsulateBounds(this Transform transform)
        {
            Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(transform.position, Vector3.zero);
            }
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            return bounds;
        }
    }
}
