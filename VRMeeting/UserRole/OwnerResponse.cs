/*
 * Declares four end reasons; ReachMaxUsers is sent when the room is already full.
 */
namespace VRMeeting.UserRole
{
    /// <summary>
    /// Why a knock on a personal office ended without entering; a refusal carries its name as the response text.
    /// </summary>
    public enum OwnerResponse
    {
        UserRefused,
        ReachMaxUsers,
        OwnerIsLeft,
        Failure,
    }
}
