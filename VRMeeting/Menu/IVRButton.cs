/*
 * Base for pointer-pressed buttons: hover and press calls come in per hand, the class counts the
 * hovering hands in a set, and subclasses turn each ButtonState into a look through
 * ChangeButtonAppearance. Text colour is set separately, on whichever label type is found among
 * the children; the label is looked up at Start, and looked up again later if none was found then.
 * The hover look changes only when the first hand enters and the last hand leaves, so two
 * overlapping pointers do not make it flicker.
 */
using System.Collections.Generic;
using CommonComponent;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A button the hands' pointers press: it follows which hands hover it, shows normal, hovered and pressed looks,
    /// colours its text, and raises its pressed event when a hand presses it.
    /// </summary>
    public abstract class IVRButton : MonoBehaviour
    {
        /// <summary>
        /// Which kind of text the button's label is.
        /// </summary>
        protected enum TextMeshType
        {
            None,
            TextMeshPro,
            TextMeshProUGUI,
            TextMesh,
        }

        [SerializeField]
        protected Color normalTextColor = Color.white;
        [SerializeField]
        protected Color pressedTextColor = Color.white;
        [SerializeField]
        protected bool isBackButton;
        [SerializeField]
        protected UnityEvent pressedEvent = new UnityEvent();

        protected Hand pressHand;
        protected TextMeshType textMeshType = TextMeshType.None;
        protected TextMeshPro buttonTextMeshPro;
        protected TextMeshProUGUI buttonTextMeshProUGUI;
        protected TextMesh buttonTextMesh;

        /// <summary>
        /// Each hand counts once: a repeated enter leaves the set as it is, and an exit for a hand
        /// not in the set removes nothing, so stray calls never flip the look.
        /// </summary>
        private readonly HashSet<Hand> hoveringHands = new HashSet<Hand>();

        public UnityEvent OnPressedEvent
        {
            get { return pressedEvent; }
        }

        // The hand that pressed the button last.
        public Hand PressHand
        {
            get { return pressHand; }
        }

        protected virtual void Start()
        {
            GetTextMeshComponent();
            // Gives the button the subclass's normal look from the first frame.
            ChangeButtonAppearance(ButtonState.Normal);
        }

        protected abstract void ChangeButtonAppearance(ButtonState buttonState);

        /// <summary>
        /// Finds the button's label among its children.
        /// </summary>
        protected void GetTextMeshComponent()
        {
            buttonTextMeshPro = GetComponentInChildren<TextMeshPro>(true);
            buttonTextMeshProUGUI = GetComponentInChildren<TextMeshProUGUI>(true);
            buttonTextMesh = GetComponentInChildren<TextMesh>(true);
            // If several label types are present, TextMeshPro wins, then TextMeshProUGUI, then
            // TextMesh; only the winner is coloured.
            if (buttonTextMeshPro != null)
            {
                textMeshType = TextMeshType.TextMeshPro;
            }
            else if (buttonTextMeshProUGUI != null)
            {
                textMeshType = TextMeshType.TextMeshProUGUI;
            }
            else if (buttonTextMesh != null)
            {
                textMeshType = TextMeshType.TextMesh;
            }
        }

        protected virtual void ChangeTextColor(Color newColor)
        {
            // A label that was missing at Start, or a call made before Start, triggers a lookup
            // here; if there is still no label, the switch matches no case and nothing changes.
            if (textMeshType == TextMeshType.None)
            {
                GetTextMeshComponent();
            }
            switch (textMeshType)
            {
                case TextMeshType.TextMeshPro:
                    buttonTextMeshPro.color = newColor;
                    break;
                case TextMeshType.TextMeshProUGUI:
                    buttonTextMeshProUGUI.color = newColor;
                    break;
                case TextMeshType.TextMesh:
                    buttonTextMesh.color = newColor;
                    break;
            }
        }

        /// <summary>
        /// A hand's pointer entered the button; the first hand in makes it look hovered.
        /// </summary>
        public virtual void OnEverySingleHandHoverEnter(Hand hand, InputInfo info)
        {
            // Example: right enters (count 1) and the button looks hovered; left enters (count 2)
            // and nothing changes; left exits (count 1) and nothing changes; right exits (count 0)
            // and the button looks normal.
            if (hoveringHands.Add(hand) && hoveringHands.Count == 1)
            {
                OnFirstHandHoverEnter(hand, info);
            }
        }

        /// <summary>
        /// A hand's pointer left the button; the last hand out makes it look normal again.
        /// </summary>
        public virtual void OnEverySingleHandHoverExit(Hand hand, InputInfo info)
        {
            if (hoveringHands.Remove(hand) && hoveringHands.Count == 0)
            {
                OnLastHandHoverExit(hand, info);
            }
        }

        public virtual void OnFirstHandHoverEnter(Hand hand, InputInfo info)
        {
            CustomHoverEnter(hand, info);
        }

        public virtual void OnLastHandHoverExit(Hand hand, InputInfo info)
        {
            CustomHoverExit(hand, info);
        }

        protected virtual void CustomHoverEnter(Hand hand, InputInfo info)
        {
            // Hovering leaves the text colour alone; only exit and press-up reset it to the normal
            // colour.
            ChangeButtonAppearance(ButtonState.Hovered);
        }

        protected virtual void CustomHoverExit(Hand hand, InputInfo info)
        {
            ChangeTextColor(normalTextColor);
            ChangeButtonAppearance(ButtonState.Normal);
        }

        public virtual void OnPressDown(Hand hand, InputInfo info)
        {
            // Recorded before the event fires, so listeners can read PressHand to learn which hand
            // pressed.
            pressHand = hand;
            ChangeTextColor(pressedTextColor);
            // The look changes before listeners run, so the pressed state is already shown when
            // they react.
            ChangeButtonAppearance(ButtonState.Pressed);
            pressedEvent.Invoke();
        }

        /// <summary>
        /// The hand let go: the button looks hovered while a pointer is still on it, normal otherwise.
        /// </summary>
        public virtual void OnPressUp(Hand hand, InputInfo info)
        {
            ChangeTextColor(normalTextColor);
            // The text goes back to the normal colour even while the button is still hovered,
            // since hover enter sets no text colour.
            ChangeButtonAppearance(hoveringHands.Count > 0 ? ButtonState.Hovered : ButtonState.Normal);
        }
    }
}
