/*
 * Used as the keys of the collider manager's map, so each part holds one collider.
 */
namespace VRMeeting.AvatarCollider
{
    /// <summary>
    /// Part of an avatar whose collider touched another avatar.
    /// </summary>
    public enum AvatarColliderType
    {
        BodyCollider,
        LeftHandCollider,
        RightHandCollider
    }
}
