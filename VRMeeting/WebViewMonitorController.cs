/*
 * Drives the arm animation that raises, turns and lowers the web-view monitor, and keeps a Status
 * that moves between settled values and their _Progress counterparts. Unfold and Fold pick a clip
 * by whether BigScreensManager reports the main screen on, then set its speed to 1 or -1 so one
 * clip serves both directions. They then start WaitForAnimation, whose callback (OnUnfoldComplete
 * or OnFoldComplete) settles the status and raises the open or close complete events. After an
 * unfold, and on monitor open-start or close-complete events while the screen is on,
 * WaitMonitorUnfoldDoneAndDoRotate waits for the animation to stop, then DoRotate turns the arm
 * between the straight and C30 positions to match the main screen. Subscriptions live from
 * OnEnable to OnDisable, and the single currentCoroutine slot lets a new fold or unfold cancel the
 * previous completion callback.
 */
using CommonComponent;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events.Multiplayer;

namespace VRMeeting
{
    public class WebViewMonitorController : MonoBehaviour
    {
        /// <summary>
        /// Values 0 to 4 double as indexes into animStateName. Values 5 to 9 mark an animation
        /// running toward a settled state, and indexing animStateName with them would run past its
        /// five entries.
        /// </summary>
        public enum Status
        {
            Arm_Raise = 0, 
            Arm_C30_Raise = 1,
            Arm_Turn_C30 = 2,
            Arm_C30_Down = 3, 
            Arm_Down = 4, 
            Arm_Raise_Progress = 5, 
            Arm_C30_Raise_Progress = 6,
            Arm_Turn_C30_Progress = 7, 
            Arm_C30_Down_Progress = 8,
            Arm_Down_Progress = 9 
        }

        [SerializeField]
        private Animation animations = null;
        [SerializeField]
        private string[] animStateName = { "Arm_Raise", "Arm_C30_Raise", "Arm_Turn_C30" , "Arm_C30_Down" , "Arm_Down" };
        /// <summary>
        /// The clip state whose speed and time the last Unfold, Fold or DoRotate set;
        /// WaitForAnimation reads it every frame to decide whether to stop a reversing clip early.
        /// </summary>
        private AnimationState nowAnimState = null;
        private Status curStatus = Status.Arm_Down;
        /// <summary>
        /// The completion-waiting coroutine from the latest Unfold or Fold; stopping it before
        /// starting another keeps a superseded callback from firing when the new animation ends.
        /// </summary>
        private IEnumerator currentCoroutine = null;
        private Menu.BigScreenMenuRoot bigScreenMenuRoot = null;
        [SerializeField]
        private GameObject WebViewObjRoot = null;
        [SerializeField]
        private GameObject CurveScreenObj = null;

        /// <summary>
        /// Set by Unfold, cleared by Fold and by extra-screen close; the monitor open and close
        /// events only trigger a rotation check while it is true.
        /// </summary>
        private bool isScreenOn = false;

        public Status CurStatus
        {
            get
            {
                return curStatus;
            }
        }

        public bool IsScreenOn
        {
            get
            {
                return isScreenOn;
            }
        }

        private void OnEnable()
        {
            bigScreenMenuRoot = this.gameObject.GetComponentInChildren<Menu.BigScreenMenuRoot>();
            // Gives nowAnimState a valid clip before the first Unfold, while the status starts as
            // lowered.
            nowAnimState = animations[animStateName[(int)Status.Arm_Raise]];
            curStatus = Status.Arm_Down;
            EventBus.StartListeningEvent<Events.MonitorCloseCompleteEvent>(OnMonitorCloseComplete);
            EventBus.StartListeningEvent<VRMeeting.Events.MonitorOpenStartEvent>(OnMonitorOpenStart);
            EventBus.StartListeningEvent<Events.SetExtraBigScreenFoldUnFoldEvent>(OnSetExtraBigScreenFoldUnFold);
            EventBus.StartListeningEvent<VRMeetingMultiplayerExtraScreenCloseEvent>(OnExtraScreenClose);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<Events.MonitorCloseCompleteEvent>(OnMonitorCloseComplete);
            EventBus.StopListeningEvent<VRMeeting.Events.MonitorOpenStartEvent>(OnMonitorOpenStart);
            EventBus.StopListeningEvent<Events.SetExtraBigScreenFoldUnFoldEvent>(OnSetExtraBigScreenFoldUnFold);
            EventBus.StopListeningEvent<VRMeetingMultiplayerExtraScreenCloseEvent>(OnExtraScreenClose);
        }
        void OnDestroy()
        {
            Debug.Log("[WebViewMonitorController::OnDestroy]");
            this.StopAllCoroutines();
        }
        public GameObject GetWebViewScreenRoot()
        {
            return WebViewObjRoot;
        }
        public GameObject GetCurveScreenObject()
        {
            return CurveScreenObj;
        }
        /// <summary>
        /// Folding starts only from a raised or raising status and unfolding only from a lowered or
        /// lowering one, so repeating the same request starts no second animation.
        /// </summary>
        private void OnSetExtraBigScreenFoldUnFold(Events.SetExtraBigScreenFoldUnFoldEvent theEvent)
        {
            Debug.Log("[WebViewMonitorController][OnSetExtraBigScreenFoldUnFold] unfold:" + theEvent.unfold.ToString() + ", curStatus:" + curStatus.ToString());

            if (!theEvent.unfold)
            {
                if (curStatus == Status.Arm_Raise || curStatus == Status.Arm_Raise_Progress ||
                    curStatus == Status.Arm_C30_Raise || curStatus == Status.Arm_C30_Raise_Progress)
                {

                    Fold(OnFoldComplete);
                }
            }
            else
            {
                if (curStatus == Status.Arm_Down || curStatus == Status.Arm_Down_Progress ||
                    curStatus == Status.Arm_C30_Down || curStatus == Status.Arm_C30_Down_Progress)
                {
                    Unfold(OnUnfoldComplete);
                }

                // Checked after the unfold branch, by which time a just-started unfold has moved
                // to a _Progress status, so the ready event goes out here only when the arm was
                // already settled raised.
                if (curStatus == Status.Arm_Raise || curStatus == Status.Arm_C30_Raise)
                {
                    EventBus.TriggerEvent(new VRMeeting.Events.WebViewMonitorReadyEvent(bigScreenMenuRoot.gameObject));
                }
            }
        }
        /// <summary>
        /// Uses the straight raise clip when the main screen is off and the C30 raise clip
        /// otherwise, and a still-running C30 fold (Arm_C30_Down_Progress) also takes the C30 path.
        /// When an animation is already playing, only the new state's speed is set and Play is not
        /// called, so a reversing clip turns around from its current time. Example: main screen off
        /// and status Arm_Down give Arm_Raise_Progress and the Arm_Raise clip from time 0.
        /// </summary>
        public void Unfold(Action unfoldCallback)
        {
            Debug.Log("[WebViewMonitorController][Unfold]");

            isScreenOn = true;

            EventBus.TriggerEvent(new VRMeeting.Events.WebViewMonitorOpenStartEvent(bigScreenMenuRoot.gameObject));

            if (currentCoroutine != null) StopCoroutine(currentCoroutine); 
            if (!BigScreensManager.instance.IsMainScreenOn() && curStatus != Status.Arm_C30_Down_Progress)
            {
                curStatus = Status.Arm_Raise_Progress;
                nowAnimState = animations[animStateName[(int)(Status.Arm_Raise)]];
                nowAnimState.speed = 1;

                if (!animations.isPlaying)
                {
                    nowAnimState.time = 0;
                    animations.Play(animStateName[(int)(Status.Arm_Raise)]);
                }
            }
            else
            {
                curStatus = Status.Arm_C30_Raise_Progress;
                nowAnimState = animations[animStateName[(int)(Status.Arm_C30_Raise)]];
                nowAnimState.speed = 1;

                if (!animations.isPlaying)
                {
                    nowAnimState.time = 0;
                    animations.Play(animStateName[(int)(Status.Arm_C30_Raise)]);
                }
            }

            currentCoroutine = WaitForAnimation(animations, unfoldCallback);
            StartCoroutine(currentCoroutine);
            // Queues a rotation check for when the arm stops, so DoRotate can turn it if the main
            // screen's state does not match the position just reached.
            StartCoroutine(WaitMonitorUnfoldDoneAndDoRotate());
        }
        /// <summary>
        /// Plays a raise clip backwards (speed -1, from its end when nothing is playing): Arm_Raise
        /// and Arm_Raise_Progress lower through the straight clip, and every other status through
        /// the C30 clip.
        /// </summary>
        public void Fold(Action foldCallback)
        {

            Debug.Log("[WebViewMonitorController][Fold]");

            isScreenOn = false;
            EventBus.TriggerEvent(new VRMeeting.Events.WebViewMonitorCloseStartEvent(bigScreenMenuRoot.gameObject));
            if (currentCoroutine != null) StopCoroutine(currentCoroutine);

            if (curStatus == Status.Arm_Raise || curStatus == Status.Arm_Raise_Progress)
            {
                curStatus = Status.Arm_Down_Progress;
                nowAnimState = animations[animStateName[(int)(Status.Arm_Raise)]];
                nowAnimState.speed = -1;
                if (!animations.isPlaying)
                {
                    nowAnimState.time = nowAnimState.length;
                    animations.Play(animStateName[(int)(Status.Arm_Raise)]);
                }
            }
            else
            {
                curStatus = Status.Arm_C30_Down_Progress;
                nowAnimState = animations[animStateName[(int)(Status.Arm_C30_Raise)]];
                nowAnimState.speed = -1;
                if (!animations.isPlaying)
                {
                    nowAnimState.time = nowAnimState.length;
                    animations.Play(animStateName[(int)(Status.Arm_C30_Raise)]);

                }
            }

            currentCoroutine = WaitForAnimation(animations, foldCallback);
            StartCoroutine(currentCoroutine);
        }

        /// <summary>
        /// Settles the status, then sends open-complete before ready; any status other than
        /// Arm_Raise_Progress settles to Arm_C30_Raise.
        /// </summary>
        private void OnUnfoldComplete()
        {
            if (curStatus == Status.Arm_Raise_Progress)
                curStatus = Status.Arm_Raise;
            else
                curStatus = Status.Arm_C30_Raise;

            EventBus.TriggerEvent(new VRMeeting.Events.WebViewMonitorOpenCompleteEvent(bigScreenMenuRoot.gameObject));

            EventBus.TriggerEvent(new VRMeeting.Events.WebViewMonitorReadyEvent(bigScreenMenuRoot.gameObject));
        }
        /// <summary>
        /// Settles the status, announces close-complete, then asks for the web-view big-screen
        /// object to be disabled.
        /// </summary>
        private void OnFoldComplete()
        {
            if (curStatus == Status.Arm_Down_Progress)
                curStatus = Status.Arm_Down;
            else
                curStatus = Status.Arm_C30_Down;

            EventBus.TriggerEvent(new VRMeeting.Events.WebViewMonitorCloseCompleteEvent(bigScreenMenuRoot.gameObject));
            EventBus.TriggerEvent(new Events.WebView.EnableDisableWebViewBigScreenObjEvent(false));
        }

        /// <summary>
        /// Polls once per frame until the Animation component as a whole stops playing, then runs
        /// the callback. The do-while lets at least one frame pass. While a raise clip runs
        /// backwards, the whole animation is stopped as soon as that clip's time is 1.75 or less,
        /// so a fold ends there rather than at time 0.
        /// </summary>
        private IEnumerator WaitForAnimation(Animation animation, Action animCompleteCallback)
        {

            do
            {
                if (nowAnimState.speed == -1)
                {
                    if (nowAnimState.name == animStateName[(int)Status.Arm_Raise] || nowAnimState.name == animStateName[(int)Status.Arm_C30_Raise])
                    {
                        if (nowAnimState.time <= 1.75f)
                        {
                            animations.Stop();
                        }
                    }
                }
                yield return null;
            }
            while (animation.isPlaying);

            if (animCompleteCallback != null)
                animCompleteCallback();
        }
        /// <summary>
        /// Ignored while the screen is off; otherwise waits for any running arm animation to finish
        /// and then re-evaluates the rotation.
        /// </summary>
        private void OnMonitorOpenStart(Events.MonitorOpenStartEvent theEvent)
        {
            if (isScreenOn == false)
                return;

            StartCoroutine(WaitMonitorUnfoldDoneAndDoRotate());

        }
        /// <summary>
        /// At least one frame passes before the first check, and DoRotate runs on the first frame
        /// the component is idle.
        /// </summary>
        IEnumerator WaitMonitorUnfoldDoneAndDoRotate()
        {
            do
            {
                yield return null;
            }
            while (animations.isPlaying);

            DoRotate();
        }

        /// <summary>
        /// Rotates only from a raised status. With the main screen off (isReverse), Arm_Turn_C30
        /// plays at speed -1 back to straight; with it on, it plays at speed 1 toward C30. A
        /// lowered status, or a settled raised status already matching the screen, returns early,
        /// but a _Progress raise status always continues. Status is set to the target at once, with
        /// no _Progress value. Example: main screen on and status Arm_Raise give isReverse false,
        /// Arm_C30_Raise, and the turn clip from time 0.
        /// </summary>
        private void DoRotate()
        {
            bool isReverse = !BigScreensManager.instance.IsMainScreenOn();
            Debug.Log("WebView DoRotate: " + isReverse + ", curStatus:" + curStatus);

            if ((curStatus == Status.Arm_Down || curStatus == Status.Arm_Down_Progress ||
                curStatus == Status.Arm_C30_Down || curStatus == Status.Arm_C30_Down_Progress))
            {
                Debug.Log("WebView monitor DoRotate: is down isReverse :" + isReverse + "status is " + curStatus + ", so don't rotate");
                return;
            }

            if (isReverse && curStatus == Status.Arm_Raise)
            {
                Debug.Log("WebView monitor DoRotate: " + isReverse + "status is " + curStatus + ", so don't rotate");
                return;
            }

            if (!isReverse && curStatus == Status.Arm_C30_Raise)
            {
                Debug.Log("WebViews monitor DoRotate: " + isReverse + "status is " + curStatus + ", so don't rotate");
                return;
            }

            curStatus = isReverse ? Status.Arm_Raise : Status.Arm_C30_Raise;
            nowAnimState = animations[animStateName[(int)Status.Arm_Turn_C30]];
            nowAnimState.speed = isReverse ? -1 : 1;

            if (!animations.isPlaying)
            {
                nowAnimState.time = isReverse ? nowAnimState.length : 0;
                animations.Play(animStateName[(int)Status.Arm_Turn_C30]);
            }
        }
        /// <summary>
        /// Same gate as OnMonitorOpenStart: re-evaluates rotation once the arm is idle, but only
        /// while the screen is on.
        /// </summary>
        private void OnMonitorCloseComplete(Events.MonitorCloseCompleteEvent theEvent)
        {
            if (isScreenOn == false)
                return;

            StartCoroutine(WaitMonitorUnfoldDoneAndDoRotate());
        }
        /// <summary>
        /// Stopping the running animation first makes Fold start its reverse clip from the end
        /// instead of only changing the speed of whatever was playing.
        /// </summary>
        private void OnExtraScreenClose(VRMeetingMultiplayerExtraScreenCloseEvent theEvent)
        {
            Debug.Log("WebViewMonitorController::OnExtraScreenClose");

            isScreenOn = false;

            if (curStatus == Status.Arm_Raise || curStatus == Status.Arm_Raise_Progress ||
                curStatus == Status.Arm_C30_Raise || curStatus == Status.Arm_C30_Raise_Progress ||
                curStatus == Status.Arm_Turn_C30)
            {
                if (animations.isPlaying)
                    animations.Stop();

                Fold(OnFoldComplete);
            }
        }
    }
}
