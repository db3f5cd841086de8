/*
 * Keys are turned into names with ToString, so enum keys match blend shapes by member name, and
 * names the mesh lacks are skipped. Weights are multiplied by 100, so 0.35 is set as 35.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanneVo
{
    internal static class BlendShapeWeights
    {
        /// <summary>Sets each named weight (0..1) on the mesh's blend shape of that name, when the mesh has one.</summary>
        public static void Apply<T>(SkinnedMeshRenderer mesh, Dictionary<T, float> weights)
        {
            if (mesh == null || mesh.sharedMesh == null || weights == null)
            {
                return;
            }
            foreach (var pair in weights)
            {
                int index = mesh.sharedMesh.GetBlendShapeIndex(pair.Key.ToString());
                if (index >= 0)
                {
                    mesh.SetBlendShapeWeight(index, pair.Value * 100f);
                }
            }
        }
    }
}
