/*
 * Shows one object of the serialized array at a time and steps through the array on bus events
 * addressed to this instance. Listening only between OnEnable and OnDisable keeps inactive
 * instances deaf, and each enable shows the current choice again.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;

namespace VRMeeting
{
    /// <summary>
    /// Switches the room between its looks (each look a root object shown alone): ChangeRoomAppearanceEvent for
    /// this device goes to the next look (forward) or the previous one (backward).
    /// </summary>
    public class RoomAppearanceChangeDevice : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] appearances;

        /// <summary>
        /// Starts at 0, so the first array entry is shown first; the index is kept across disable
        /// and enable.
        /// </summary>
        private int currentIndex;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<ChangeRoomAppearanceEvent>(OnChangeRoomAppearance);
            ShowCurrent();
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<ChangeRoomAppearanceEvent>(OnChangeRoomAppearance);
        }

        private void OnChangeRoomAppearance(ChangeRoomAppearanceEvent theEvent)
        {
            if (theEvent.roomAppearanceChangeDevice != this || appearances == null || appearances.Length == 0)
            {
                return;
            }
            int step = theEvent.changeDirection == ChangeRoomAppearanceEvent.ChangeDirection.ForwardDirection ? 1 : -1;
            // Adding the length before the modulo keeps the index non-negative when stepping back:
            // with 3 looks, index 0 and step -1 give (0 - 1 + 3) % 3 = 2, and index 2 stepping
            // forward gives 0.
            currentIndex = (currentIndex + step + appearances.Length) % appearances.Length;
            ShowCurrent();
        }

        private void ShowCurrent()
        {
            if (appearances == null)
            {
                return;
            }
            for (int i = 0; i < appearances.Length; i++)
            {
                if (appearances[i] != null)
                {
                    appearances[i].SetActive(i == currentIndex);
                }
            }
        }
    }
}
