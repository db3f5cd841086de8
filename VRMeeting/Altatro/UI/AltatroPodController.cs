/*
 * Controls one pod in the scene: it places the pod in front of the headset or on a positioner,
 * then drops it onto the teleport surface below. It also plays the hover and press animations. On
 * release it plays a close animation, raises a portal show event and destroys itself. Awake and
 * OnDestroy raise focus and leave-focus events keyed by the game object name, so the pod's
 * lifetime brackets a focus period. Release starts two chained coroutines that end in OpenPortal
 * and Destroy, and OpenPortal is virtual so subclasses can raise a different event.
 */
using System.Collections;
using VRMeeting.Altatro.Events;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting.Altatro.UI
{
    /// <summary>
    /// Altatro pod controller.
    /// </summary>
    public class AltatroPodController : MonoBehaviour
    {
        /// <summary>
        /// Added to the hit point's y in MoveToAlignGround, so the pod rests this far above the
        /// teleport surface.
        /// </summary>
        [SerializeField] private float podAndGroundEffectOffset = default;

        /// <summary>
        /// Plays the close clip on release; if left unassigned, the close step takes no time and
        /// the portal opens right after the first delay.
        /// </summary>
        [SerializeField] protected Animation podCloseAndIdleAnimation = null;
        /// <summary>
        /// Plays the normal, hover and pressed clips; every use checks it for null first.
        /// </summary>
        [SerializeField] protected Animation podNormalAndHoverAnimation = null;

        [SerializeField] protected string closeAnimName;
        [SerializeField] protected string normalAnimName;
        [SerializeField] protected string hoverAnimName;
        [SerializeField] protected string pressedAnimName;

        /// <summary>
        /// Set by ShowAtPositioner and passed on in the portal show event; stays null when the pod
        /// was placed with ShowInFrontOfHmd.
        /// </summary>
        private AltatroPodPositioner parentPodPositioner = null;

        public AltatroPodPositioner ParentPodPositioner
        {
            get
            {
                return parentPodPositioner;
            }
            set
            {
                parentPodPositioner = value;
            }
        }

        /// <summary>
        /// One-element buffer reused by MoveToAlignGround so RaycastNonAlloc does not allocate each
        /// call; created on first use and cleared in OnDestroy.
        /// </summary>
        protected RaycastHit[] raycastHitForCheckTeleportCollider = default;
        /// <summary>
        /// Bit mask for the Teleport layer, built on first use; zero means it has not been computed
        /// yet.
        /// </summary>
        private int maskForCheckTeleportCollider = default;
        /// <summary>
        /// One-shot flag set on the first release so later release callbacks do not restart the
        /// close sequence and hover no longer plays its clip.
        /// </summary>
        private bool isOpenPortalBtnClicked = false;

        #region MonoBehaviour
        protected virtual void Awake()
        {
            // The game object name is the key, so the leave-focus event in OnDestroy refers to the
            // same menu.
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
        }

        protected virtual void OnDestroy()
        {
            raycastHitForCheckTeleportCollider = null;
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
        }

        /// <summary>
        /// Shows the in front of hmd.
        /// </summary>
        public void ShowInFrontOfHmd()
        {
            Debug.Log("[AltatroPodController][ShowInFrontOfHmd][Enter]");
            Transform tempHmdTrans = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            // Parenting to the head makes localPosition (0, 1, 1) a point offset up and forward
            // along the head's own axes; detaching with worldPositionStays true keeps that world
            // position.
            transform.SetParent(tempHmdTrans);
            transform.localPosition = new Vector3(0, 1, 1);

            transform.SetParent(null, true);
            // With no parent, localRotation equals world rotation, so zeroing x after LookAt keeps
            // the pod upright while it still faces the head by yaw.
            transform.LookAt(tempHmdTrans);
            transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
            Debug.Log("[AltatroPodController][ShowInFrontOfHmd][Leave]");
        }

        /// <summary>
        /// Shows the in ground positioner.
        /// </summary>
        /// <param name="inPositioner">In positioner.</param>
        public void ShowAtPositioner(AltatroPodPositioner inPositioner)
        {
            Debug.Log("[AltatroPodController][ShowAtPositioner][Enter]");
            ParentPodPositioner = inPositioner;

            // Detaching first means the copied world position and rotation are not affected by an
            // earlier parent.
            transform.SetParent(null);
            transform.position = ParentPodPositioner.transform.position;
            transform.rotation = parentPodPositioner.transform.rotation;
            Debug.Log("[AltatroPodController][ShowAtPositioner][Leave]");
        }

        /// <summary>
        /// Moves to align ground.
        /// </summary>
        public void MoveToAlignGround()
        {
            Debug.Log("[AltatroPodController][MoveToAlignGround][Enter]");
            if(null == raycastHitForCheckTeleportCollider)
            {
                raycastHitForCheckTeleportCollider = new RaycastHit[1];
            }
            if(0 == maskForCheckTeleportCollider)
            {
                maskForCheckTeleportCollider = 1 << LayerMask.NameToLayer("Teleport");
            }
            // Casts straight down up to 50 units against the Teleport layer only; the one-element
            // buffer records at most one hit.
            int tempTeleportHitNum = Physics.RaycastNonAlloc(new Ray(transform.position, Vector3.down), raycastHitForCheckTeleportCollider, 50, maskForCheckTeleportCollider);
            // With no hit the pod keeps its height. Example: a hit at y 0.2 with offset 0.05 moves
            // the pod to y 0.25 with x and z unchanged.
            if(tempTeleportHitNum > 0 && raycastHitForCheckTeleportCollider.Length != 0)
            {
                transform.position = new Vector3(transform.position.x, raycastHitForCheckTeleportCollider[0].point.y + podAndGroundEffectOffset, transform.position.z);
            }
            Debug.Log("[AltatroPodController][MoveToAlignGround][Leave]");
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public void Hide()
        {
            // Destroying runs OnDestroy, which raises the leave-focus event.
            Destroy(gameObject);
        }

        /// <summary>
        /// Raises the pod press down event.
        /// </summary>
        /// <param name="inHand">In hand.</param>
        /// <param name="inInfo">In info.</param>
        public virtual void OnPodPressDown(Hand inHand, InputInfo inInfo)
        {
            Debug.Log("[AltatroPodController][OnPodPressDown][Enter]");
            if(null != podNormalAndHoverAnimation)
            {
                // StopAll halts the hover or normal clip so the pressed clip plays alone.
                podNormalAndHoverAnimation.Play(pressedAnimName, PlayMode.StopAll);
            }
            Debug.Log("[AltatroPodController][OnPodPressDown][Leave]");
        }

        /// <summary>
        /// Raises the pod press up event.
        /// </summary>
        /// <param name="inHand">In hand.</param>
        /// <param name="inInfo">In info.</param>
        public virtual void OnPodPressUp(Hand inHand, InputInfo inInfo)
        {
            Debug.Log("[AltatroPodController][OnPodPressUp][Enter]");
            // Both release handlers share this flag, so whichever fires first starts the sequence
            // and the other does nothing.
            if (!isOpenPortalBtnClicked)
            {
                isOpenPortalBtnClicked = true;
                StartCoroutine(DelayPlayCloseAnimThenOpenPortalDestroy(0.1f));
            }
            Debug.Log("[AltatroPodController][OnPodPressUp][Leave]");
        }

        /// <summary>
        /// Raises the pod press up no matter hover event.
        /// </summary>
        /// <param name="inHand">In hand.</param>
        public virtual void OnPodPressUpNoMatterHover(Hand inHand)
        {
            Debug.Log("[AltatroPodController][OnPodPressUpNoMatterHover][Enter]");
            if (!isOpenPortalBtnClicked)
            {
                isOpenPortalBtnClicked = true;
                StartCoroutine(DelayPlayCloseAnimThenOpenPortalDestroy(0.1f));
            }
            Debug.Log("[AltatroPodController][OnPodPressUpNoMatterHover][Leave]");
        }

        /// <summary>
        /// First stage: waits inDelay, cross-fades to the close clip over 0.1 seconds, then passes
        /// the clip length to the second stage so the portal opens as the clip ends.
        /// </summary>
        private IEnumerator DelayPlayCloseAnimThenOpenPortalDestroy(float inDelay)
        {
            Debug.Log("[AltatroPodController][DelayPlayCloseAnimThenOpenPortalDestroy][Enter]");

            yield return new WaitForSeconds(inDelay);

            //播放 pod 关闭动画
            float closeAnimLength = 0;
            if(null != podCloseAndIdleAnimation)
            {
                podCloseAndIdleAnimation.CrossFade(closeAnimName, 0.1f, PlayMode.StopAll);
                closeAnimLength = podCloseAndIdleAnimation.GetClip(closeAnimName).length;
            }
            //生成入口Altatro Portal（以能提供给user看得见到为准）
            //销毁 altatro pod
            StartCoroutine(DelayDestroyAndOpenPortal(closeAnimLength));
            Debug.Log("[AltatroPodController][DelayPlayCloseAnimThenOpenPortalDestroy][Leave]");
        }

        /// <summary>
        /// Second stage: a zero delay skips the wait; after OpenPortal, one frame passes before the
        /// pod is destroyed.
        /// </summary>
        private IEnumerator DelayDestroyAndOpenPortal(float inDelay)
        {
            if (inDelay > 0)
            {
                yield return new WaitForSeconds(inDelay);
            }
            OpenPortal();

            yield return null;

            Destroy(gameObject);
        }

        /// <summary>
        /// Puts the portal 0.1 below head height, turned to the head's yaw. If the pod is within
        /// 0.8 of the head horizontally, the portal moves to 1.8 ahead of the head. Example: head
        /// at (0, 1.6, 0) facing +z, pod at (0.5, 0.3, 0.3) gives a distance of about 0.58, so the
        /// portal goes to (0, 1.5, 1.8).
        /// </summary>
        protected virtual void OpenPortal()
        {
            Debug.Log("[AltatroPodController][OpenPortal] open portal");
            Vector3 tempHeadPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            // Forward is flattened to the horizontal plane and normalized below, so head pitch
            // does not shorten the 1.8 offset.
            Vector3 tempHeadHorizontalForward = new Vector3(VRSystem.instance.HmdManager.CameraHeadObj.transform.forward.x, 0, VRSystem.instance.HmdManager.CameraHeadObj.transform.forward.z);
            // Height is ignored; only horizontal separation decides the branch below.
            float tempHeadToPodDis = Vector3.Magnitude(new Vector3(
                transform.position.x - tempHeadPos.x, 0,
                transform.position.z - tempHeadPos.z));
            float tempPortalHeightByHmdPos = tempHeadPos.y - 0.1f;
            Vector3 tempPortalPos = transform.position;
            Vector3 tempPortalRotEuler = VRSystem.instance.HmdManager.CameraHeadObj.transform.rotation.eulerAngles;
            Vector3 tempPortalRot = new Vector3(0, tempPortalRotEuler.y, 0);
            Debug.Log("[AltatroPodController][OpenPortal] tempHeadToPodDis : " + tempHeadToPodDis);
            
            if ( tempHeadToPodDis <= 0.8f )
            {
                tempPortalPos = tempHeadPos + tempHeadHorizontalForward.normalized * 1.8f;
                tempPortalPos.y = tempPortalHeightByHmdPos;
            }
            else
            {
                tempPortalPos.y = tempPortalHeightByHmdPos;
            }
            // Only a request carrying isHidden true and orientation type 0; the positioner is null
            // if ShowAtPositioner was never called.
            EventBus.TriggerEvent(new AltatroPortalShowEvent(
                isHidden: true,
                inPosition: tempPortalPos,
                inRotate: tempPortalRot,
                inScale: Vector3.one,
                inAltatroPodPositioner: ParentPodPositioner,
                inOrientationType: 0
                ));
        }

        /// <summary>
        /// Raises the first hand hover enter event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public virtual void OnFirstHandHoverEnter(Hand hand, InputInfo info)
        {
            // Once the pod is released the hover clip is no longer replayed.
            if (!isOpenPortalBtnClicked && null != podNormalAndHoverAnimation)
            {
                podNormalAndHoverAnimation.Play(hoverAnimName, PlayMode.StopAll);
            }
        }

        /// <summary>
        /// Raises the last hand hover exit event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public virtual void OnLastHandHoverExit(Hand hand, InputInfo info)
        {
            if (null != podNormalAndHoverAnimation)
            {
                // Returns to the normal clip with no flag check, even after release.
                podNormalAndHoverAnimation.Play(normalAnimName, PlayMode.StopAll);
            }
        }
        #endregion
    }
}
