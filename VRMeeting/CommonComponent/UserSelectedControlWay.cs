/*
 * User-chosen way of selecting objects: ray pointing or collider contact.
 */
namespace CommonComponent
{
    /// <summary>
    /// How the user reaches objects: by a pointer ray or by touching them with a hand.
    /// </summary>
    public enum UserSelectedControlWay
    {
        Raycast,
        ColliderTrigger,
    }
}
