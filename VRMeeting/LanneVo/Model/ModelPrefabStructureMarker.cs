/*
 * Marker component with no logic: three inspector-assigned transforms name a part prefab's model,
 * renderer and bone roots for the code that assembles avatars.
 */
using UnityEngine;

namespace LanneVo.Model
{
    /// <summary>Marks the parts of an avatar part prefab: its model root, the root of its renderers (moved under the
    /// avatar's model root) and the root of its own bones (rebound to the avatar's skeleton).</summary>
    public class ModelPrefabStructureMarker : MonoBehaviour
    {
        public Transform modelRoot;
        public Transform rendererRoot;
        public Transform boneRoot;
    }
}
