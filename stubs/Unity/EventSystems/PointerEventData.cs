// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI): a pointer (mouse/touch/controller) event.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            hovered = new List<GameObject>();
        }

        public List<GameObject> hovered;
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }

        /// <summary>
        /// Lists four values only; Unity's version also prints click eligibility, the pressed and
        /// dragged objects and raycast results.
        /// </summary>
        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>button</b>: " + button + "\n<b>pointerId</b>: " + pointerId;
        }
    }
}
