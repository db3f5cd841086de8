/*
 * Dispatches controller buttons and tracked-hand pinches to Command objects, registered per input
 * kind and per hand. Each register method appends a (command, TriggerHand) pair to a list, and the
 * matching unregister removes the first equal pair. Registering a pair twice makes it run twice.
 * Every frame, Update checks the pinch of both hands, then checks each hand's application menu,
 * trigger, grip and touchpad. LateUpdate then delivers trigger releases and the upper- and
 * lower-half touchpad presses. IsTriggeredBy decides which hands a registration listens to, and
 * DisableTouchPad mutes every touchpad path.
 */
using System.Collections.Generic;
using CommonComponent;
using VRMeeting.HandTracking;
using CommonComponent.HandTracking;
using UnityEngine;
using VRMeeting.Commands;

namespace VRMeeting
{
    /// <summary>
    /// Maps the controller buttons to the commands registered for them: each frame a button pressed down runs the
    /// commands registered for that button and the hand pressing it.
    /// </summary>
    public class VRMeetingControllerHotKeyManager : MonoBehaviour
    {
        private static VRMeetingControllerHotKeyManager hotKeyManager;

        public static VRMeetingControllerHotKeyManager instance
        {
            get
            {
                // No object is created here: with no manager in the scene, instance returns null.
                if (hotKeyManager == null)
                {
                    hotKeyManager = FindObjectOfType(typeof(VRMeetingControllerHotKeyManager)) as VRMeetingControllerHotKeyManager;
                }
                return hotKeyManager;
            }
        }

        private readonly List<KeyValuePair<Command, Command.TriggerHand>> appMenuButtonCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();
        /// <summary>
        /// Grouped by gesture. A gesture's list is made on its first registration and stays, empty,
        /// after its last removal.
        /// </summary>
        private readonly Dictionary<GestureType, List<KeyValuePair<GestureCommand, Command.TriggerHand>>> handGestureCommands =
            new Dictionary<GestureType, List<KeyValuePair<GestureCommand, Command.TriggerHand>>>();

        public void RegisterAppMenuButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            appMenuButtonCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterAppMenuButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            // KeyValuePair equality compares both the command and the hand. A pair unregistered
            // with a different TriggerHand than it was registered with therefore stays in the
            // list.
            appMenuButtonCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void RegisterHandGestureCommand(GestureCommand command, GestureType gesture, Command.TriggerHand triggerHand)
        {
            if (!handGestureCommands.ContainsKey(gesture))
            {
                handGestureCommands.Add(gesture, new List<KeyValuePair<GestureCommand, Command.TriggerHand>>());
            }
            handGestureCommands[gesture].Add(new KeyValuePair<GestureCommand, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterHandGestureCommand(GestureCommand command, GestureType gesture, Command.TriggerHand triggerHand)
        {
            if (handGestureCommands.ContainsKey(gesture))
            {
                // Unregistering a gesture that was never registered does nothing.
                handGestureCommands[gesture].Remove(new KeyValuePair<GestureCommand, Command.TriggerHand>(command, triggerHand));
            }
        }

        private void Update()
        {
            // Pinch runs before the input check, so pinch commands still fire when VRSystem or its
            // Input is missing.
            UpdateHandPinch();
            if (VRSystem.instance == null || VRSystem.instance.Input == null)
            {
                return;
            }
            // The left hand is processed before the right within a frame, so when both hands
            // press, the left hand's commands run first.
            foreach (Hand hand in new[] { Hand.LEFT, Hand.RIGHT })
            {
                if (VRSystem.instance.Input.GetPressDown(ButtonId.APPLICATION_MENU, hand))
                {
                    Run(appMenuButtonCommands, hand);
                }
                if (VRSystem.instance.Input.GetPressDown(ButtonId.TRIGGER, hand))
                {
                    Run(triggerButtonCommands, hand);
                }
                if (VRSystem.instance.Input.GetPressDown(ButtonId.GRIP, hand))
                {
                    Run(gripButtonCommands, hand);
                }
                UpdateTouchPad(hand);
            }
        }

        private readonly List<KeyValuePair<Command, Command.TriggerHand>> triggerButtonCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();

        public void RegisterTriggerButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            triggerButtonCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterTriggerButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            triggerButtonCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        private readonly List<KeyValuePair<Command, Command.TriggerHand>> gripButtonCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();

        public void RegisterGripButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            gripButtonCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterGripButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            gripButtonCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        private static void Run(List<KeyValuePair<Command, Command.TriggerHand>> commands, Hand hand)
        {
            // A command may register or unregister others while it runs.
            foreach (var pair in commands.ToArray())
            {
                // Each matching pair gets PressDown; pairs registered for the other hand are
                // skipped.
                if (IsTriggeredBy(pair.Value, hand))
                {
                    pair.Key.PressDown(hand);
                }
            }
        }

        private static bool IsTriggeredBy(Command.TriggerHand triggerHand, Hand hand)
        {
            // LEFT and LeftOnly match only the left hand, and Either matches both hands. Every
            // other value falls to the default branch and matches only the right hand. Example: a
            // pair registered with LEFT runs for Hand.LEFT and is skipped for Hand.RIGHT.
            switch (triggerHand)
            {
                case Command.TriggerHand.Either:
                    return true;
                case Command.TriggerHand.LEFT:
                case Command.TriggerHand.LeftOnly:
                    return hand == Hand.LEFT;
                default:
                    return hand == Hand.RIGHT;
            }
        }

        /// <summary>Forgets every registered button and gesture command (leaving the room).</summary>
        public void CleanAllButtonsCommand()
        {
            // Only the command lists and the gesture groups are emptied; isTouchPadDisabled and
            // the remembered pinch states are kept.
            appMenuButtonCommands.Clear();
            handGestureCommands.Clear();
            touchPadTouchCommands.Clear();
            touchPadPressCommands.Clear();
            handPinchCommands.Clear();
            gripButtonCommands.Clear();
            triggerButtonCommands.Clear();
            touchPad2WayUpButtonCommands.Clear();
            touchPad2WayDownButtonCommands.Clear();
        }

        private readonly List<KeyValuePair<Command, Command.TriggerHand>> touchPadTouchCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();
        private readonly List<KeyValuePair<Command, Command.TriggerHand>> touchPadPressCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();

        /// <summary>The command runs on touching the whole touchpad (joystick controllers: touching the stick).</summary>
        public void RegisterTouchPadWholeButtonTouchCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPadTouchCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterTouchPadWholeButtonTouchCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPadTouchCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        /// <summary>The command runs on pressing the whole touchpad.</summary>
        public void RegisterTouchPadWholeButtonPressCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPadPressCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterTouchPadWholeButtonPressCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPadPressCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        /// <summary>
        /// Set by DisableTouchPad. It blocks the touch and press phases in UpdateTouchPad and the
        /// two-way presses in LateUpdate.
        /// </summary>
        private bool isTouchPadDisabled;

        /// <summary>The touch pad's commands stop running (a menu has taken the touch pad).</summary>
        public void DisableTouchPad()
        {
            isTouchPadDisabled = true;
        }

        // The touchpad commands: down, held and up of the touch or the press.
        private void UpdateTouchPad(Hand hand)
        {
            if (isTouchPadDisabled)
            {
                return;
            }
            IInputManager input = VRSystem.instance.Input;
            // Touch and press are separate lists, each given its own down, held and up states for
            // this hand from the input manager.
            RunPhases(touchPadTouchCommands, hand, input.GetTouchDown(ButtonId.TOUCH_PAD, hand), input.GetTouch(ButtonId.TOUCH_PAD, hand), input.GetTouchUp(ButtonId.TOUCH_PAD, hand));
            RunPhases(touchPadPressCommands, hand, input.GetPressDown(ButtonId.TOUCH_PAD, hand), input.GetPress(ButtonId.TOUCH_PAD, hand), input.GetPressUp(ButtonId.TOUCH_PAD, hand));
        }

        /// <summary>
        /// Down and held exclude each other, and down wins. Up is checked on its own, so an input
        /// that starts and ends in the same frame gets PressDown and then PressUp. Example: pinch
        /// states false, true, true, false over four frames give nothing, then PressDown, Press and
        /// PressUp. Commands for the other hand get none of the three calls.
        /// </summary>
        private static void RunPhases(List<KeyValuePair<Command, Command.TriggerHand>> commands, Hand hand, bool down, bool held, bool up)
        {
            // Iterates a copy, so a command can register or unregister others while it runs.
            foreach (var pair in commands.ToArray())
            {
                if (!IsTriggeredBy(pair.Value, hand))
                {
                    continue;
                }
                if (down)
                {
                    pair.Key.PressDown(hand);
                }
                else if (held)
                {
                    pair.Key.Press(hand);
                }
                if (up)
                {
                    pair.Key.PressUp(hand);
                }
            }
        }

        private readonly List<KeyValuePair<Command, Command.TriggerHand>> handPinchCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();
        private readonly Dictionary<Hand, bool> wasPinching = new Dictionary<Hand, bool>();

        /// <summary>The command runs on a tracked hand's pinch (down, held, up).</summary>
        public void RegisterHandPinchCommand(Command command, Command.TriggerHand triggerHand)
        {
            handPinchCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterHandPinchCommand(Command command, Command.TriggerHand triggerHand)
        {
            handPinchCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        private void UpdateHandPinch()
        {
            if (HandTrackingSystem.instance == null)
            {
                return;
            }
            foreach (Hand hand in new[] { Hand.LEFT, Hand.RIGHT })
            {
                IHandTrackingHandManager handManager = hand == Hand.LEFT ? HandTrackingSystem.instance.LeftHandManager : HandTrackingSystem.instance.RightHandManager;
                // A missing hand manager, or a hand that is not detected, counts as not pinching.
                // Losing the hand during a pinch therefore delivers PressUp.
                bool pinching = handManager != null && handManager.IsHandDetected && handManager.IsPinching;
                bool was;
                // On the first frame no entry exists and TryGetValue leaves was false, so a hand
                // already pinching gets PressDown.
                wasPinching.TryGetValue(hand, out was);
                // The new state is stored before the commands run, so next frame's comparison uses
                // this frame's value.
                wasPinching[hand] = pinching;
                RunPhases(handPinchCommands, hand, pinching && !was, pinching && was, !pinching && was);
            }
        }

        private readonly List<KeyValuePair<Command, Command.TriggerHand>> touchPad2WayUpButtonCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();
        private readonly List<KeyValuePair<Command, Command.TriggerHand>> touchPad2WayDownButtonCommands = new List<KeyValuePair<Command, Command.TriggerHand>>();

        /// <summary>The touch pad pressed on its upper half.</summary>
        public void RegisterTouchPad2WayUpButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPad2WayUpButtonCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterTouchPad2WayUpButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPad2WayUpButtonCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        /// <summary>The touch pad pressed on its lower half.</summary>
        public void RegisterTouchPad2WayDownButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPad2WayDownButtonCommands.Add(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        public void UnregisterTouchPad2WayDownButtonCommand(Command command, Command.TriggerHand triggerHand)
        {
            touchPad2WayDownButtonCommands.Remove(new KeyValuePair<Command, Command.TriggerHand>(command, triggerHand));
        }

        /// <summary>
        /// Runs after every Update of the frame. A trigger's PressDown from Update therefore comes
        /// before its PressUp, even when both happen in one frame.
        /// </summary>
        private void LateUpdate()
        {
            if (VRSystem.instance == null || VRSystem.instance.Input == null)
            {
                return;
            }
            foreach (Hand hand in new[] { Hand.LEFT, Hand.RIGHT })
            {
                // Only the trigger list gets releases; application menu and grip commands receive
                // PressDown only.
                if (VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, hand))
                {
                    foreach (var pair in triggerButtonCommands.ToArray())
                    {
                        if (IsTriggeredBy(pair.Value, hand))
                        {
                            pair.Key.PressUp(hand);
                        }
                    }
                }
                // The same touchpad press also reaches the whole-button press list in Update; the
                // two halves add a second, separate dispatch.
                if (!isTouchPadDisabled && VRSystem.instance.Input.GetPressDown(ButtonId.TOUCH_PAD, hand))
                {
                    float y = VRSystem.instance.Input.GetTouchPadAxis(hand).y;
                    // The vertical axis picks the half. For example, y of 0.4 runs the up list, y
                    // of -0.4 runs the down list, and exactly 0 runs neither.
                    if (y > 0f)
                    {
                        Run(touchPad2WayUpButtonCommands, hand);
                    }
                    else if (y < 0f)
                    {
                        Run(touchPad2WayDownButtonCommands, hand);
                    }
                }
            }
        }
    }
}
