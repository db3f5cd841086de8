/*
 * Drives a floating name card for a meeting participant. It shows the name text, switches between
 * four state views (default, speaking, BRB, 360 video) that are never active together, toggles the
 * headset/platform, host, mute and recording icons, and stretches a three-piece background to fit
 * the measured text. Two paths animate transform.localScale: the menu open/close coroutines and
 * the per-card ShowNameCard/HideNameCard. They share the showCoroutine/hideCoroutine handles, and
 * the isOpenCloseAnimating flag makes the menu animation win. Every state setter and SetNameText
 * ends the same way: position the text, measure it at unit scale, then resize all backgrounds and
 * the collider through ScaleNameCard. UpdateViewTransform recomputes orientation and height on
 * every call, using what SetHeadTransform and SetFaceTarget stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using TMPro;
//using VRMeeting.Language;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Serialized icons come in groups of four, one per state view. Each group setter toggles all
    /// four together, so an indicator stays correct whichever state view is active.
    /// </summary>
    public class NameCardView : MenuView
    {
        /// <summary>
        /// Child root that shows or hides the card contents separately from the scale animation on
        /// this transform; Flip rotates it as well.
        /// </summary>
        [SerializeField] private GameObject showHideRoot = default;
        /// <summary>
        /// Its rendered width drives the background and collider sizing in ScaleNameCard.
        /// </summary>
        [SerializeField] private TextMeshPro nameText = default;
        /// <summary>
        /// Each state setter leaves exactly one of these four views active; UpdateTextPosition
        /// checks brbStateView to decide whether the text is centered.
        /// </summary>
        [Header("State")]
        [SerializeField] private GameObject defaultStateView = default;
        [SerializeField] private GameObject speakingStateView = default;
        [SerializeField] private GameObject brbStateView = default;
        [SerializeField] private GameObject video360StateView = default;
        /// <summary>
        /// Mute icons are shown or hidden with SetActive, but they are also scaled to zero while
        /// the recording icon is active.
        /// </summary>
        [Header("Mute")]
        [SerializeField] private GameObject defaultMuteIcon = default;
        [SerializeField] private GameObject speakingMuteIcon = default;
        /// <summary>
        /// Toggled by SetAsHost and SetAsParticipant; isHost also makes the default, speaking and
        /// 360 backgrounds reserve padding on both sides.
        /// </summary>
        [Header("Host")]
        [SerializeField] private GameObject defaultHostIcon = default;
        [SerializeField] private GameObject speakingHostIcon = default;
        /// <summary>
        /// Each headset or platform group below has one icon per state view; SetDevice turns every
        /// group off, then turns exactly one on.
        /// </summary>
        [Header("Vive")]
        [SerializeField] private GameObject defaultViveIcon = default;
        [SerializeField] private GameObject speakingViveIcon = default;
        [SerializeField] private GameObject brbViveIcon = default;
        [SerializeField] private GameObject video360ViveIcon = default;
        [Header("Vive Pro")]
        [SerializeField] private GameObject defaultViveProIcon = default;
        [SerializeField] private GameObject speakingViveProIcon = default;
        [SerializeField] private GameObject brbViveProIcon = default;
        [SerializeField] private GameObject video360ViveProIcon = default;
        [Header("Vive Pro2")]
        [SerializeField] private GameObject defaultVivePro2Icon = default;
        [SerializeField] private GameObject speakingVivePro2Icon = default;
        [SerializeField] private GameObject brbVivePro2Icon = default;
        [SerializeField] private GameObject video360VivePro2Icon = default;
        [Header("Focus")]
        [SerializeField] private GameObject defaultFocusIcon = default;
        [SerializeField] private GameObject speakingFocusIcon = default;
        [SerializeField] private GameObject brbFocusIcon = default;
        [SerializeField] private GameObject video360FocusIcon = default;
        [Header("Hubble")]
        [SerializeField] private GameObject defaultHubbleIcon = default;
        [SerializeField] private GameObject speakingHubbleIcon = default;
        [SerializeField] private GameObject brbHubbleIcon = default;
        [SerializeField] private GameObject video360HubbleIcon = default;
        [Header("Cosmos")]
        [SerializeField] private GameObject defaultCosmosIcon = default;
        [SerializeField] private GameObject speakingCosmosIcon = default;
        [SerializeField] private GameObject brbCosmosIcon = default;
        [SerializeField] private GameObject video360CosmosIcon = default;
        [Header("Sunrise")]
        [SerializeField] private GameObject defaultSunriseIcon = default;
        [SerializeField] private GameObject speakingSunriseIcon = default;
        [SerializeField] private GameObject brbSunriseIcon = default;
        [SerializeField] private GameObject video360SunriseIcon = default;
        [Header("Oculus")]
        [SerializeField] private GameObject defaultOculusIcon = default;
        [SerializeField] private GameObject speakingOculusIcon = default;
        [SerializeField] private GameObject brbOculusIcon = default;
        [SerializeField] private GameObject video360OculusIcon = default;
        [Header("Oculus Quest")]
        [SerializeField] private GameObject defaultOculusQuestIcon = default;
        [SerializeField] private GameObject speakingOculusQuestIcon = default;
        [SerializeField] private GameObject brbOculusQuestIcon = default;
        [SerializeField] private GameObject video360OculusQuestIcon = default;
        [Header("Index")]
        [SerializeField] private GameObject defaultIndexIcon = default;
        [SerializeField] private GameObject speakingIndexIcon = default;
        [SerializeField] private GameObject brbIndexIcon = default;
        [SerializeField] private GameObject video360IndexIcon = default;
        /// <summary>
        /// Fallback group for any VRHeadSetDevice value that SetDevice has no case for.
        /// </summary>
        [Header("Not Determined")]
        [SerializeField] private GameObject defaultNotDetermindVrIcon = default;
        [SerializeField] private GameObject speakingNotDetermindVrIcon = default;
        [SerializeField] private GameObject brbNotDetermindVrIcon = default;
        [SerializeField] private GameObject video360NotDetermindVrIcon = default;
        [Header("Pure PC")]
        [SerializeField] private GameObject defaultPurePcIcon = default;
        [SerializeField] private GameObject speakingPurePcIcon = default;
        [SerializeField] private GameObject brbPurePcIcon = default;
        [SerializeField] private GameObject video360PurePcIcon = default;
        [Header("Pure Android")]
        [SerializeField] private GameObject defaultPureAndroidIcon = default;
        [SerializeField] private GameObject speakingPureAndroidIcon = default;
        [SerializeField] private GameObject brbPureAndroidIcon = default;
        [SerializeField] private GameObject video360PureAndroidIcon = default;
        [Header("Pure iOS")]
        [SerializeField] private GameObject defaultPureIosIcon = default;
        [SerializeField] private GameObject speakingPureIosIcon = default;
        [SerializeField] private GameObject brbPureIosIcon = default;
        [SerializeField] private GameObject video360PureIosIcon = default;
        [Header("Pure MacOS")]
        [SerializeField] private GameObject defaultPureMacIcon = default;
        [SerializeField] private GameObject speakingPureMacIcon = default;
        [SerializeField] private GameObject brbPureMacIcon = default;
        [SerializeField] private GameObject video360PureMacIcon = default;
        /// <summary>
        /// Only the default view has a recording icon, and its activeSelf decides whether the mute
        /// icons are scaled to zero.
        /// </summary>
        [Header("Other")]
        [SerializeField] private GameObject defaultRecordingIcon = default;
        /// <summary>
        /// Left, middle and right background pieces per state view; ScaleNameCard stretches the
        /// middle in x and moves the ends to match its width.
        /// </summary>
        [SerializeField] private GameObject defaultBgLeft = default;
        [SerializeField] private GameObject speakingBgLeft = default;
        [SerializeField] private GameObject brbBgLeft = default;
        [SerializeField] private GameObject video360BgLeft = default;
        [SerializeField] private GameObject defaultBgMiddle = default;
        [SerializeField] private GameObject speakingBgMiddle = default;
        [SerializeField] private GameObject brbBgMiddle = default;
        [SerializeField] private GameObject video360BgMiddle = default;
        [SerializeField] private GameObject defaultBgRight = default;
        [SerializeField] private GameObject speakingBgRight = default;
        [SerializeField] private GameObject brbBgRight = default;
        [SerializeField] private GameObject video360BgRight = default;
        /// <summary>
        /// Its x scale is copied from defaultBgMiddle after every resize, so it follows the default
        /// card's width even while another state is showing.
        /// </summary>
        [SerializeField] private GameObject nameCardColliderObj = default;
    
        /// <summary>
        /// Set by SetHeadTransform; while it is null, UpdateViewTransform rotates the card but
        /// never moves it.
        /// </summary>
        private Transform headTransform = default;
        /// <summary>
        /// Serialized starting value, replaced by whatever SetHeadTransform passes in.
        /// </summary>
        [SerializeField] private float headOffset = default;
    
        /// <summary>
        /// Extra height on top of headOffset; for example, headOffset 0.2 places the card at head y
        /// + 0.35.
        /// </summary>
        private const float nameCardOffset = 0.15f;
        /// <summary>
        /// Padding per side of the text. Reserving both sides widens the middle piece by 0.24, one
        /// side by 0.12, and the non-BRB text shifts to x = -0.06.
        /// </summary>
        private static readonly float OffSetEachSide = 0.12f;
    
        /// <summary>
        /// Kept so that a new show or hide can stop the previous one first; otherwise two scale
        /// loops would write transform.localScale every frame.
        /// </summary>
        private IEnumerator showCoroutine = default;
        private IEnumerator hideCoroutine = default;
        /// <summary>
        /// True while the menu open/close coroutine runs; ShowNameCard and HideNameCard return
        /// early then, so they can't reset the scale to 0 or 1 mid-animation.
        /// </summary>
        private bool isOpenCloseAnimating = false;
    
        /// <summary>
        /// The card's forward axis points away from this target; when it is null, the HMD camera
        /// head is used.
        /// </summary>
        private Transform faceTarget = null;
    
        /// <summary>
        /// Captured in Awake from defaultMuteIcon and applied to both mute icons whenever they are
        /// un-hidden, so the speaking mute icon takes the default icon's scale too.
        /// </summary>
        private Vector3 muteIconOriginalScale = Vector3.one;
        /// <summary>
        /// Read by ScaleNameCard to decide whether the default, speaking and 360 backgrounds
        /// reserve padding on both sides.
        /// </summary>
        private bool isHost = false;
    
        /// <summary>
        /// Reads the mute icon's scale before the recording logic can set it to zero.
        /// </summary>
        private void Awake()
        {
            muteIconOriginalScale = defaultMuteIcon.transform.localScale;
        }
    
        /// <summary>
        /// Menu open: stops any per-card coroutine, then grows the whole transform from 0 to 1.
        /// Unless the mode is RealIdentity_And_ShowDefaultNameCard, showHideRoot is turned off
        /// first, so the card appears only when a later state setter or ShowNameCard turns it back
        /// on.
        /// </summary>
        protected override IEnumerator ShowMenuCoroutine(Action openCompleteCallback)
        {
        isOpenCloseAnimating = true;
        if (showCoroutine != null)
            StopCoroutine(showCoroutine);
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
        
        if (NameCardController.Visibility != NameCardController.VisibilityMode.RealIdentity_And_ShowDefaultNameCard)
            showHideRoot.SetActive(false);
    
        yield return PlayNameCardShowingAnimation();
            
        if (openCompleteCallback != null)
            openCompleteCallback();
        
        isOpenCloseAnimating = false;
        }
    
        /// <summary>
        /// Menu close: shrinks the transform to 0, then deactivates this whole GameObject (not just
        /// showHideRoot) before reporting completion.
        /// </summary>
        protected override IEnumerator HideMenuCoroutine(Action closeCompleteCallback)
        {
        isOpenCloseAnimating = true;
        if (showCoroutine != null)
            StopCoroutine(showCoroutine);
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
        
        yield return PlayNameCardHidingAnimation();
        
        gameObject.SetActive(false);
            
        if (closeCompleteCallback != null)
            closeCompleteCallback();
        
        isOpenCloseAnimating = false;
        }
    
        #region Show & Hide Name Card Coroutine
        /// <summary>
        /// Per-card show outside the menu open/close, ignored while that animation runs. Stopping
        /// both handles cuts off a hide in progress, and the show restarts from scale 0.
        /// </summary>
        public void ShowNameCard()
        {
        if (isOpenCloseAnimating) return;
        
        if (showCoroutine != null)
            StopCoroutine(showCoroutine);
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
    
        showCoroutine = ShowNameCardCoroutine();
        StartCoroutine(showCoroutine);
        }
    
        /// <summary>
        /// Mirror of ShowNameCard: the hide always restarts from scale 1, whatever scale an
        /// interrupted show had reached.
        /// </summary>
        public void HideNameCard()
        {
        if (isOpenCloseAnimating) return;
        
        if (showCoroutine != null)
            StopCoroutine(showCoroutine);
        if (hideCoroutine != null)
            StopCoroutine(hideCoroutine);
    
        hideCoroutine = HideNameCardCoroutine();
        StartCoroutine(hideCoroutine);
        }
        #endregion
    
        #region Play Animation Coroutine
        protected IEnumerator ShowNameCardCoroutine()
        {
        // The root goes on before the animation, so the card is visible while it grows.
        showHideRoot.SetActive(true);
    
        yield return PlayNameCardShowingAnimation();
        }
    
        protected IEnumerator HideNameCardCoroutine()
        {
        yield return PlayNameCardHidingAnimation();
        // The root goes off only after the scale has reached zero.
        showHideRoot.SetActive(false);
        }
    
        /// <summary>
        /// Each frame closes 10% of the remaining gap to 1, so after n frames x = 1 - 0.9^n (0.1,
        /// 0.19, 0.271...). It passes 0.99 at frame 44 and is snapped to exactly 1, which ends the
        /// loop; Lerp alone only approaches 1. The duration depends on frame rate.
        /// </summary>
        protected IEnumerator PlayNameCardShowingAnimation()
        {
        // Always restarts from 0, whatever the current scale is.
        transform.localScale = Vector3.zero;
        while (transform.localScale.x < 1f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, 0.1f);
            if (transform.localScale.x > 0.99f)
                transform.localScale = Vector3.one;
            yield return null;
        }
        }
    
        /// <summary>
        /// Same curve in reverse: x = 0.9^n drops below 0.01 at frame 44 and is snapped to 0, so
        /// the loop's &gt; 0 test can end.
        /// </summary>
        protected IEnumerator PlayNameCardHidingAnimation()
        {
        transform.localScale = Vector3.one;
        while (transform.localScale.x > 0f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 0.1f);
            if (transform.localScale.x < 0.01f)
                transform.localScale = Vector3.zero;
            yield return null;
        }
        }
    
        public void ChangeLanguage()
        {
        }
    
        /// <summary>
        /// Shows the host icon only in the default and speaking views; the new isHost changes the
        /// card width only at the next ScaleNameCard call.
        /// </summary>
        public void SetAsHost()
        {
            defaultHostIcon.SetActive(true);
            speakingHostIcon.SetActive(true);
            isHost = true;
        }
    
        /// <summary>
        /// Reverse of SetAsHost; the width again catches up only at the next state or name update.
        /// </summary>
        public void SetAsParticipant()
        {
            defaultHostIcon.SetActive(false);
            speakingHostIcon.SetActive(false);
            isHost = false;
        }
    
        /// <summary>
        /// Default state. ShowDefaultNameCard forces the root on. IgnoreDefaultNameCard and
        /// OnlyShowBFbuttonPressCard turn it on only when isForcedToShow and off otherwise.
        /// AlwaysHide leaves it as it is. Then only the default view stays active, the name turns
        /// white, and the card is re-fitted.
        /// </summary>
        public void SetDefaultState(NameCardController.VisibilityMode visibilityMode, bool isForcedToShow)
        {
        switch (visibilityMode)
        {
            case NameCardController.VisibilityMode.RealIdentity_And_ShowDefaultNameCard:
                if (!showHideRoot.activeSelf)
                    showHideRoot.SetActive(true);
                break;
            case NameCardController.VisibilityMode.RealIdentity_And_IgnoreDefaultNameCard:
            case NameCardController.VisibilityMode.RealIdentity_And_OnlyShowBFbuttonPressCard:
                if (isForcedToShow)
                {
                    if (!showHideRoot.activeSelf)
                        showHideRoot.SetActive(true);
                }
                else if (showHideRoot.activeSelf)
                    showHideRoot.SetActive(false);
                break;
            case NameCardController.VisibilityMode.AlwaysHide:
                break;
        }
    
        // The activeSelf checks skip redundant SetActive calls; afterwards the four views are
        // mutually exclusive.
        if (!defaultStateView.activeSelf)
            defaultStateView.SetActive(true);
        if (speakingStateView.activeSelf)
            speakingStateView.SetActive(false);
        if (brbStateView.activeSelf)
            brbStateView.SetActive(false);
        if (video360StateView.activeSelf)
            video360StateView.SetActive(false);
        
        nameText.color = Color.white;
    
        // Called after the views are switched, because UpdateTextPosition reads brbStateView.
        UpdateTextPosition();
        // The width is measured at unit scale. Mid-animation, lossyScale might be 0.1 and would
        // report a tenth of the real width. The scale is restored afterwards so the running
        // animation continues from where it was.
        var originalScale = transform.localScale;
        transform.localScale = Vector3.one;
        var textWidth = nameText.GetRenderedValues().x * nameText.transform.lossyScale.x;
        transform.localScale = originalScale;
            ScaleNameCard(textWidth);
        }
    
        /// <summary>
        /// Speaking state. ShowDefaultNameCard and IgnoreDefaultNameCard force the root on, and
        /// AlwaysHide follows isForcedToShow. OnlyShowBFbuttonPressCard has no case, so the root is
        /// left unchanged. The name gets the speaking tint.
        /// </summary>
        public void SetSpeakingState(NameCardController.VisibilityMode visibilityMode, bool isForcedToShow)
        {
        switch (visibilityMode)
        {
            case NameCardController.VisibilityMode.RealIdentity_And_ShowDefaultNameCard:
            case NameCardController.VisibilityMode.RealIdentity_And_IgnoreDefaultNameCard:
                if (!showHideRoot.activeSelf)
                    showHideRoot.SetActive(true);
                break;
            case NameCardController.VisibilityMode.AlwaysHide:
                if (isForcedToShow)
                {
                    if (!showHideRoot.activeSelf)
                        showHideRoot.SetActive(true);
                }
                else if (showHideRoot.activeSelf)
                    showHideRoot.SetActive(false);
                break;
        }
    
        if (defaultStateView.activeSelf)
            defaultStateView.SetActive(false);
        if (!speakingStateView.activeSelf)
            speakingStateView.SetActive(true);
        if (brbStateView.activeSelf)
            brbStateView.SetActive(false);
        if (video360StateView.activeSelf)
            video360StateView.SetActive(false);
        
        nameText.color = new Color(1 / 255f, 190 / 255f, 254 / 255f);
        
        UpdateTextPosition();
        var originalScale = transform.localScale;
        transform.localScale = Vector3.one;
        var textWidth = nameText.GetRenderedValues().x * nameText.transform.lossyScale.x;
        transform.localScale = originalScale;
            ScaleNameCard(textWidth);
        }
    
        /// <summary>
        /// BRB state: same visibility rules as speaking and the same name color as 360 video. Its
        /// text is centered, and its background always reserves both side paddings.
        /// </summary>
        public void SetBRBState(NameCardController.VisibilityMode visibilityMode, bool isForcedToShow)
        {
        switch (visibilityMode)
        {
            case NameCardController.VisibilityMode.RealIdentity_And_ShowDefaultNameCard:
            case NameCardController.VisibilityMode.RealIdentity_And_IgnoreDefaultNameCard:
                if (!showHideRoot.activeSelf)
                    showHideRoot.SetActive(true);
                break;
            case NameCardController.VisibilityMode.AlwaysHide:
                if (isForcedToShow)
                {
                    if (!showHideRoot.activeSelf)
                        showHideRoot.SetActive(true);
                }
                else if (showHideRoot.activeSelf)
                    showHideRoot.SetActive(false);
                break;
        }
    
        if (defaultStateView.activeSelf)
            defaultStateView.SetActive(false);
        if (speakingStateView.activeSelf)
            speakingStateView.SetActive(false);
        if (!brbStateView.activeSelf)
            brbStateView.SetActive(true);
        if (video360StateView.activeSelf)
            video360StateView.SetActive(false);
        
        nameText.color = new Color(1, 154 / 255f, 0);
        
        UpdateTextPosition();
        var originalScale = transform.localScale;
        transform.localScale = Vector3.one;
        var textWidth = nameText.GetRenderedValues().x * nameText.transform.lossyScale.x;
        transform.localScale = originalScale;
            ScaleNameCard(textWidth);
        }
    
        /// <summary>
        /// 360 video state: all three RealIdentity modes force the root on. AlwaysHide has no case,
        /// so the root is neither turned on nor off here.
        /// </summary>
        public void Set360VideoState(NameCardController.VisibilityMode visibilityMode, bool isForcedToShow)
        {
        switch (visibilityMode)
        {
            case NameCardController.VisibilityMode.RealIdentity_And_ShowDefaultNameCard:
            case NameCardController.VisibilityMode.RealIdentity_And_OnlyShowBFbuttonPressCard:
            case NameCardController.VisibilityMode.RealIdentity_And_IgnoreDefaultNameCard:
                if (!showHideRoot.activeSelf)
                    showHideRoot.SetActive(true);
                break;
        }
    
        if (defaultStateView.activeSelf)
            defaultStateView.SetActive(false);
        if (speakingStateView.activeSelf)
            speakingStateView.SetActive(false);
        if (brbStateView.activeSelf)
            brbStateView.SetActive(false);
        if (!video360StateView.activeSelf)
            video360StateView.SetActive(true);
        
        nameText.color = new Color(1, 154 / 255f, 0);
        
        UpdateTextPosition();
        var originalScale = transform.localScale;
        transform.localScale = Vector3.one;
        var textWidth = nameText.GetRenderedValues().x * nameText.transform.lossyScale.x;
        transform.localScale = originalScale;
            ScaleNameCard(textWidth);
        }
    
        /// <summary>
        /// ForceMeshUpdate rebuilds the text mesh now, so GetRenderedValues reports the bounds of
        /// the new string rather than the previous one.
        /// </summary>
        public void SetNameText(string text)
        {
        nameText.text = text;
        nameText.ForceMeshUpdate();
        
        var originalScale = transform.localScale;
        transform.localScale = Vector3.one;
        // Null or empty text gets a small nonzero width, so the card shrinks to padding plus 0.01
        // instead of measuring an empty mesh.
        var textWidth = string.IsNullOrEmpty(text) ? 0.01f : nameText.GetRenderedValues().x * nameText.transform.lossyScale.x;
        transform.localScale = originalScale;
    
        UpdateTextPosition();
        ScaleNameCard(textWidth);
        }
        #endregion Show & Hide Name Card Coroutine
    
        #region Main Method
        /// <summary>
        /// Applies one text width to all four backgrounds, not just the visible one, so a later
        /// state switch needs no re-measure. BRB passes true whatever isHost is.
        /// </summary>
        void ScaleNameCard(float textWidth)
        {
        ScaleNameCard(defaultBgLeft.transform, defaultBgMiddle.transform, defaultBgRight.transform, textWidth, isHost);
        ScaleNameCard(speakingBgLeft.transform, speakingBgMiddle.transform, speakingBgRight.transform, textWidth, isHost);
        ScaleNameCard(brbBgLeft.transform, brbBgMiddle.transform, brbBgRight.transform, textWidth, true);
        ScaleNameCard(video360BgLeft.transform, video360BgMiddle.transform, video360BgRight.transform, textWidth, isHost);
        
        // Runs last because it copies the scale of defaultBgMiddle that was just set.
        ScaleNameCardCollider();
        }
    
        /// <summary>
        /// Example: textWidth 0.5 with reserveLeftOffset gives a middle x scale of 0.74 and an end
        /// offset of (1 - 0.74) * 0.5 = 0.13, so left sits at x = 0.13 and right at -0.13. Without
        /// it, the middle is 0.62 and the ends sit at ±0.19. A middle width of 1 puts both ends at
        /// 0.
        /// </summary>
        void ScaleNameCard(Transform cardLeft, Transform cardMiddle, Transform cardRight, float textWidth, bool reserveLeftOffset)
        {
        var cardMiddleWidth = reserveLeftOffset ? textWidth + 2 * OffSetEachSide : textWidth + OffSetEachSide;
        cardMiddle.localScale = new Vector3(cardMiddleWidth, 1, 1);
        var cardLeftRightPosOffset = (1 - cardMiddleWidth) * 0.5f;
        cardLeft.localPosition = new Vector3(cardLeftRightPosOffset, 0, 0);
        var cardRightPosOffset = -cardLeftRightPosOffset;
        cardRight.localPosition = new Vector3(cardRightPosOffset, 0, 0);
        }
    
        /// <summary>
        /// BRB text is centered at 0. Every other state shifts it to x = -0.06 (half of
        /// OffSetEachSide), whatever isHost is.
        /// </summary>
        private void UpdateTextPosition()
        {
        if (brbStateView.activeSelf)
        {
            nameText.transform.localPosition = Vector3.zero;
            return;
        }
        nameText.transform.localPosition = new Vector3(-OffSetEachSide * 0.5f,0, 0);
        }
    
        /// <summary>
        /// Turns every headset and platform group off, including the fallback, so that SetDevice
        /// can then enable exactly one.
        /// </summary>
        void HideOtherHeadsetIcon(VRHeadSetDevice headSetDevice)
        {
        SetViveIconActive(false);
        SetViveProIconActive(false);
        SetVivePro2IconActive(false);
        SetFocusIconActive(false);
        SetCosmosIconActive(false);
        SetSunriseIconActive(false);
        SetOculusIconActive(false);
        SetOculusQuestIconActive(false);
        SetIndexIconActive(false);
        SetNotDetermindVrIconActive(false);
        SetPurePcIconActive(false);
        SetPureAndroidIconActive(false);
        SetPureIosIconActive(false);
        SetPureMacIconActive(false);
        SetHubbleIconActive(false);
        }
    
        /// <summary>
        /// Any value without a case falls through to the NotDetermind group, so some icon group is
        /// always left on.
        /// </summary>
        public void SetDevice(VRHeadSetDevice headSetDevice)
        {
        HideOtherHeadsetIcon(headSetDevice);
    
        switch (headSetDevice)
        {
            case VRHeadSetDevice.Vive:
                SetViveIconActive(true);
                break;
            case VRHeadSetDevice.VivePro:
                SetViveProIconActive(true);
                break;
            case VRHeadSetDevice.VivePro2:
                SetVivePro2IconActive(true);
                break;
            case VRHeadSetDevice.Horus:
                SetCosmosIconActive(true);
                break;
            case VRHeadSetDevice.Focus:
                SetFocusIconActive(true);
                break;
            case VRHeadSetDevice.Sunrise:
                SetSunriseIconActive(true);
                break;
            case VRHeadSetDevice.Oculus:
                SetOculusIconActive(true);
                break;
            case VRHeadSetDevice.OculusQuest:
                SetOculusQuestIconActive(true);
                break;
            case VRHeadSetDevice.Index:
                SetIndexIconActive(true);
                break;
            case VRHeadSetDevice.PurePc:
                SetPurePcIconActive(true);
                break;
            case VRHeadSetDevice.PureAndroid:
                SetPureAndroidIconActive(true);
                break;
            case VRHeadSetDevice.PureIos:
                SetPureIosIconActive(true);
                break;
            case VRHeadSetDevice.Hubble:
                SetHubbleIconActive(true);
                break;
            case VRHeadSetDevice.PureMacOS:
                SetPureMacIconActive(true);
                break;
            default:
                SetNotDetermindVrIconActive(true);
                break;
        }
        }
    
        /// <summary>
        /// Mute uses SetActive while recording masks it with zero scale. If the recording icon is
        /// showing, the mute icons take the new active flag but stay invisible until
        /// SetRecordingIconVisible(false) restores their scale. When visible is false, the scale is
        /// left alone because inactive icons don't render.
        /// </summary>
        public void SetMuteIconVisible(bool visible)
        {
        defaultMuteIcon.SetActive(visible);
        speakingMuteIcon.SetActive(visible);
        
        // Hide mute icon if the recording icon is showing
        if (defaultRecordingIcon.activeSelf)
        {
            Debug.Log("[NameCardView][SetMuteIconVisible] User is showing recording icon, no need to show mute icon");
            defaultMuteIcon.transform.localScale = Vector3.zero;
            speakingMuteIcon.transform.localScale = Vector3.zero;
            return;
        }
        
        if (visible)
        {
            defaultMuteIcon.transform.localScale = muteIconOriginalScale;
            speakingMuteIcon.transform.localScale = muteIconOriginalScale;
        }
        }
    
        /// <summary>
        /// The recording icon exists only in the default view, yet it hides the mute icons in both
        /// default and speaking views by scale. Turning it off restores muteIconOriginalScale
        /// whether or not the mute icons are active; their active flag still decides whether they
        /// render.
        /// </summary>
        public void SetRecordingIconVisible(bool visible)
        {
        Debug.Log("[NameCardView][SetRecordingIconVisible] visible : " + visible);
        defaultRecordingIcon.SetActive(visible);
        
        // If the recording icon is showing, hide the mute icon
        if (visible)
        {
            defaultMuteIcon.transform.localScale = Vector3.zero;
            speakingMuteIcon.transform.localScale = Vector3.zero;
        }
        else
        {
            defaultMuteIcon.transform.localScale = muteIconOriginalScale;
            speakingMuteIcon.transform.localScale = muteIconOriginalScale;
        }
        }
    
        /// <summary>
        /// One setter per headset or platform group; each toggles that group's icon in all four
        /// state views together.
        /// </summary>
        void SetViveIconActive(bool active) 
        {
        defaultViveIcon.SetActive(active); 
        speakingViveIcon.SetActive(active);
        brbViveIcon.SetActive(active);
        video360ViveIcon.SetActive(active);
        }
    
        void SetViveProIconActive(bool active) 
        {
        defaultViveProIcon.SetActive(active);
        speakingViveProIcon.SetActive(active);
        brbViveProIcon.SetActive(active);
        video360ViveProIcon.SetActive(active);
        }
    
        void SetVivePro2IconActive(bool active)
        {
        defaultVivePro2Icon.SetActive(active);
        speakingVivePro2Icon.SetActive(active);
        brbVivePro2Icon.SetActive(active);
        video360VivePro2Icon.SetActive(active);
        }
    
        void SetFocusIconActive(bool active) 
        {
        defaultFocusIcon.SetActive(active); 
        speakingFocusIcon.SetActive(active);
        brbFocusIcon.SetActive(active);
        video360FocusIcon.SetActive(active);
        }
    
        void SetCosmosIconActive(bool active)
        {
        defaultCosmosIcon.SetActive(active);
        speakingCosmosIcon.SetActive(active);
        brbCosmosIcon.SetActive(active);
        video360CosmosIcon.SetActive(active);
        }
    
        void SetSunriseIconActive(bool active)
        {
        defaultSunriseIcon.SetActive(active);
        speakingSunriseIcon.SetActive(active);
        brbSunriseIcon.SetActive(active);
        video360SunriseIcon.SetActive(active);
        }
        void SetOculusIconActive(bool active)
        {
        defaultOculusIcon.SetActive(active);
        speakingOculusIcon.SetActive(active);
        brbOculusIcon.SetActive(active);
        video360OculusIcon.SetActive(active);
        }
        void SetOculusQuestIconActive(bool active)
        {
        defaultOculusQuestIcon.SetActive(active);
        speakingOculusQuestIcon.SetActive(active);
        brbOculusQuestIcon.SetActive(active);
        video360OculusQuestIcon.SetActive(active);
        }
    
        void SetIndexIconActive(bool active)
        {
        defaultIndexIcon.SetActive(active);
        speakingIndexIcon.SetActive(active);
        brbIndexIcon.SetActive(active);
        video360IndexIcon.SetActive(active);
        }
    
        void SetNotDetermindVrIconActive(bool active) 
        {
        defaultNotDetermindVrIcon.SetActive(active);
        speakingNotDetermindVrIcon.SetActive(active);
        brbNotDetermindVrIcon.SetActive(active);
        video360NotDetermindVrIcon.SetActive(active);
        }
    
        void SetPurePcIconActive(bool active) 
        {
        defaultPurePcIcon.SetActive(active);
        speakingPurePcIcon.SetActive(active);
        brbPurePcIcon.SetActive(active);
        video360PurePcIcon.SetActive(active);
        }
    
        void SetPureAndroidIconActive(bool active) 
        {
        defaultPureAndroidIcon.SetActive(active);
        speakingPureAndroidIcon.SetActive(active);
        brbPureAndroidIcon.SetActive(active);
        video360PureAndroidIcon.SetActive(active);
        }
    
        void SetPureIosIconActive(bool active) 
        {
        defaultPureIosIcon.SetActive(active);
        speakingPureIosIcon.SetActive(active);
        brbPureIosIcon.SetActive(active);
        video360PureIosIcon.SetActive(active);
        }
    
        void SetPureMacIconActive(bool active) 
        {
        defaultPureMacIcon.SetActive(active);
        speakingPureMacIcon.SetActive(active);
        brbPureMacIcon.SetActive(active);
        video360PureMacIcon.SetActive(active);
        }
    
        void SetHubbleIconActive(bool active)
        {
        defaultHubbleIcon.SetActive(active);
        speakingHubbleIcon.SetActive(active);
        brbHubbleIcon.SetActive(active);
        video360HubbleIcon.SetActive(active);
        }
        #endregion Main Method
    
        #region Transform Method
        /// <summary>
        /// Stores the head to follow and replaces the serialized headOffset; UpdateViewTransform
        /// reads both on its next call.
        /// </summary>
        public void SetHeadTransform(Transform headTransform, float headOffset)
        {
        this.headTransform = headTransform;
        this.headOffset = headOffset;
        }
    
        /// <summary>
        /// Passing null makes UpdateViewTransform use the HMD camera head again.
        /// </summary>
        public void SetFaceTarget(Transform faceTarget)
        {
        this.faceTarget = faceTarget;
        }
        #endregion Transform Method
    
        #region Public Method
        /// <summary>
        /// Rotates only the contents root 180° about its own Y axis, leaving the transform used by
        /// the animations and UpdateViewTransform untouched; two calls cancel out.
        /// </summary>
        public void Flip()
        {
        showHideRoot.transform.Rotate(0, 180, 0, Space.Self);
        }
    
        /// <summary>
        /// Sets transform.forward to the direction from the viewer through the card, so the forward
        /// axis points away from the viewer. The direction uses the position from before the
        /// head-follow move below, so it reflects where the card was when the call began.
        /// </summary>
        public void UpdateViewTransform()
        {
        Vector3 lookAtTarget = transform.position - (faceTarget == null ? CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position : faceTarget.position);
        transform.forward = lookAtTarget;
        if (headTransform != null)
        {
            // World position is the head position raised by headOffset + 0.15, with no x or z
            // offset.
            Vector3 nameTagTargetPosition = headTransform.position + new Vector3(0, headOffset + nameCardOffset, 0);
            transform.position = nameTagTargetPosition;
        }
        }
        #endregion Public Method
    
        #region NamecardCollider
        /// <summary>
        /// Matches the collider width to the default background's middle piece; y and z stay at 1.
        /// </summary>
        void ScaleNameCardCollider()
        {
        var scale = defaultBgMiddle.transform.localScale;
        nameCardColliderObj.transform.localScale = new Vector3(scale.x, 1, 1);
        }
        #endregion NamecardCollider
    }
}
