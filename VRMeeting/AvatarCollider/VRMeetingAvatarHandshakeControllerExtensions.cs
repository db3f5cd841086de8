/*
 * An extension method that gives the handshake controller the avatar's left and right controllers
 * as parents for its dummies. Those controllers must exist when it runs, because the dummies are
 * parented only once.
 */
namespace VRMeeting.AvatarCollider
{
    /// <summary>
    /// Sets up an avatar's handshake controller once the avatar and its colliders are made.
    /// </summary>
    public static class VRMeetingAvatarHandshakeControllerExtensions
    {
        public static void Initialize(this VRMeetingAvatarHandshakeController handshakeController, VRMeetingAvatar avatar, AvatarColliderManager colliderManager)
        {
            handshakeController.SetHandshakeDummies(avatar.leftController, avatar.rightController);
        }
    }
}
