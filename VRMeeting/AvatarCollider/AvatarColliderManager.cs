/*
 * A plain class, not a component, that owns one trigger BoxCollider object for each
 * AvatarColliderType, each made as a child of the anchor it was given. Call Initialize first so
 * that errors can name the avatar's user. The create methods then add or replace colliders,
 * SetColliderEnabled shows or hides them, and Destroy removes them all.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.AvatarCollider
{
    /// <summary>
    /// The trigger colliders of an avatar: its body (following the headset) and its hands (following the hand bones),
    /// each on its own object, with the layer it is hit on; they can be switched off (sitting hands, hidden avatar).
    /// </summary>
    public class AvatarColliderManager
    {
        private VRMeetingAvatar avatar;
        private bool isLocal;
        private readonly Dictionary<AvatarColliderType, GameObject> colliders = new Dictionary<AvatarColliderType, GameObject>();

        public void Initialize(VRMeetingAvatar avatar, bool isLocal)
        {
            this.avatar = avatar;
            this.isLocal = isLocal;
        }

        public GameObject CreateBodyCollider(string name, string layerName, float radius, Transform anchor)
        {
            return CreateCollider(AvatarColliderType.BodyCollider, name, layerName, radius, anchor);
        }

        public GameObject CreateLeftHandCollider(string name, string layerName, float radius, Transform anchor)
        {
            return CreateCollider(AvatarColliderType.LeftHandCollider, name, layerName, radius, anchor);
        }

        public GameObject CreateRightHandCollider(string name, string layerName, float radius, Transform anchor)
        {
            return CreateCollider(AvatarColliderType.RightHandCollider, name, layerName, radius, anchor);
        }

        public void SetColliderEnabled(AvatarColliderType type, bool isEnabled)
        {
            GameObject colliderObj;
            // Unknown types and objects already destroyed are skipped. The collider object is only
            // deactivated, not removed.
            if (colliders.TryGetValue(type, out colliderObj) && colliderObj != null) {
                colliderObj.SetActive(isEnabled);
            }
        }

        public void Destroy()
        {
            foreach (GameObject colliderObj in colliders.Values) {
                if (colliderObj != null) {
                    Object.Destroy(colliderObj);
                }
            }
            // Emptied so that later creates start from nothing.
            colliders.Clear();
        }

        private GameObject CreateCollider(AvatarColliderType type, string name, string layerName, float radius, Transform anchor)
        {
            if (anchor == null) {
                // With a null anchor nothing is made, null is returned, and any earlier collider
                // of this type stays in place.
                Debug.LogError("[AvatarColliderManager] No anchor for " + name + " of user " + avatar.userId + (isLocal ? " (local)" : ""));
                return null;
            }
            // Keeps one collider per type: a second create for the same type destroys the earlier
            // object (at the end of the frame) before storing the new one.
            if (colliders.ContainsKey(type)) {
                Object.Destroy(colliders[type]);
            }
            GameObject colliderObj = new GameObject(name);
            // Passing false keeps the local pose at zero, so the box sits on the anchor's origin
            // and moves with it.
            colliderObj.transform.SetParent(anchor, false);
            colliderObj.layer = LayerMask.NameToLayer(layerName);
            BoxCollider box = colliderObj.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A cube whose half side is the radius; for example, radius 0.1 gives 0.2 on each
            // side.
            box.size = Vector3.one * radius * 2f;
            colliders[type] = colliderObj;
            return colliderObj;
        }
    }
}
