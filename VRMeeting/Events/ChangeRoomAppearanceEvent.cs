/*
 * Carries a request to change the room's appearance: which direction to step, which
 * RoomAppearanceChangeDevice it concerns, and whether the change is instant.
 */
namespace VRMeeting.Events
{
    public class ChangeRoomAppearanceEvent
    {
       public readonly ChangeDirection changeDirection;
       public readonly RoomAppearanceChangeDevice roomAppearanceChangeDevice;
       /// <summary>
       /// Left writable, unlike the other two fields; defaults to false.
       /// </summary>
       public bool changeInstantly;

       public ChangeRoomAppearanceEvent(ChangeDirection changeDirection, RoomAppearanceChangeDevice roomAppearanceChangeDevice, bool changeInstantly = false)
       {
           this.changeDirection = changeDirection;
           this.roomAppearanceChangeDevice = roomAppearanceChangeDevice;
           this.changeInstantly = changeInstantly;
       }

       public enum ChangeDirection
       {
           ForwardDirection = 0,
           BackwardDirection = 1
       }
    }
}
