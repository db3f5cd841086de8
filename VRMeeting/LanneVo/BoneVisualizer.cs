/*
 * Draws yellow debug lines from every transform under this object to its parent, showing the bone
 * hierarchy in the scene view.
 */
using UnityEngine;

namespace LanneVo
{
    public class BoneVisualizer : MonoBehaviour
    {
        Transform rootTransform;
        Transform[] avatarTransforms;

        Transform[] AvatarTransforms
        {
            get
            {
                if(rootTransform == null)
                {
                    rootTransform = this.GetComponent<Transform>();
                }

                // The list is fetched once and then reused, and it includes this transform itself.
                if (avatarTransforms == null || avatarTransforms.Length == 0)
                    avatarTransforms = rootTransform.GetComponentsInChildren<Transform>();

                return avatarTransforms;
            }
        }

        void OnDrawGizmos()
        {
            for(int i = 0; i < AvatarTransforms.Length; i++)
            {
                // The root is skipped because a line to its own parent would leave the hierarchy.
                if (AvatarTransforms[i] == this.transform)
                    continue;

                Transform parent = AvatarTransforms[i].parent;

                Debug.DrawLine(AvatarTransforms[i].position, parent.position, Color.yellow);
            }
        }
    }
}
