/*
 * Drives a VR menu button whose look is switched by activating one of several GameObject groups
 * (normal, hover, clicked, disabled) rather than by tinting one graphic. Input callbacks and
 * public setters funnel into ChangeButtonAppearance or SetBtnEnable, which pick a group through
 * SetNormal, SetHover or SetPress and record the result in state. Three flags alter that path:
 * bForcePressed turns Normal requests into Pressed, disableSateToHover suppresses hover visuals
 * and text colour changes, and isEnable blocks input and appearance changes. An optional localized
 * hint is built in Start, refreshed on language change and shown only while hovered.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.PDS;

namespace VRMeeting.Menu.InteractionMenu
{
    public class InteractButton : IVRButton
    {
        /// <summary>
        /// 禁用状态时的Text颜色
        /// </summary>
        [SerializeField]
        protected Color disabledTextColor = Color.gray;

        /// <summary>
        /// Read through IsEnable; at runtime it is changed only through SetBtnEnable, which also
        /// swaps in the disabled visuals and colour, so setting it any other way would leave the
        /// visible groups out of step.
        /// </summary>
        [SerializeField]
        protected bool isEnable = true;

        /// <summary>
        /// Null entries are allowed in every group array and are skipped; the first three groups
        /// are switched by SetNormal, SetHover and SetPress, while disableStateObjs are toggled
        /// only by SetBtnEnable.
        /// </summary>
        [SerializeField]
        protected GameObject[] normalStateObjs;
        [SerializeField]
        protected GameObject[] hoverStateObjs;
        [SerializeField]
        protected GameObject[] clickedStateObjs;
        [SerializeField]
        protected GameObject[] disableStateObjs;

        [SerializeField]
        protected Collider btnCollider;

        /// <summary>
        /// Left empty, no hint is created in Start and hintObj stays null, so every hint show, hide
        /// and update call does nothing.
        /// </summary>
        [SerializeField]
        protected string hintStringKey = string.Empty;     //显示提示的Key

        /// <summary>
        /// Used as the hint's local Y position, so it is measured in the button's local units.
        /// </summary>
        [SerializeField]
        protected float hintHeightOffset = 60f;    //显示提示的高度偏移

        /// <summary>
        /// Shown on hover only while the button is disabled; its text comes from
        /// SetHintTextWhenDisabled, not from localization.
        /// </summary>
        [SerializeField]
        private GameObject hintObjWhenDisabled;
        [SerializeField]
        private TextMeshProUGUI hintTextWhenDisabled;


        /// <summary>
        /// Gates only the showing of hintObjWhenDisabled; hover exit hides it regardless, so an
        /// already visible hint can still close.
        /// </summary>
        private bool enableHintWhenDisabled = true;

        private bool bForceTextColorFollowBtnState;
        /// <summary>
        /// When set, Normal requests become Pressed and SetBtnEnable shows the clicked group
        /// instead of the normal one.
        /// </summary>
        private bool bForcePressed;
        /// <summary>
        /// While true, hover requests, hover enter and exit callbacks and every text colour change
        /// are ignored.
        /// </summary>
        private bool disableSateToHover;

        public bool IsEnable { get { return isEnable; } }
        public bool IsForcePressed { get { return bForcePressed; } }

        private GameObject hintObj;      //按钮提示信息

        /// <summary>
        /// Last state actually applied; written by ChangeButtonAppearance only while enabled and by
        /// SetBtnEnable, but not by SetBtnToHover or SetBtnToNormal.
        /// </summary>
        private ButtonState state;
        public ButtonState State { get => state; }

        protected override void Start()
        {
            base.Start();

            // 在此处创建按钮提示信息Canvas
            if (string.Empty != hintStringKey)
            {
                // The prefab manager instance is dereferenced here, so it must exist before this
                // Start runs whenever a hint key is set.
                var hintCanvasPrefab = VRMeetingPrefabManager.instance.CommonPrefab.BtnPrefabsCategory.btnHintPrefab;
                hintObj = GameObject.Instantiate(hintCanvasPrefab, transform);
                hintObj.transform.localScale = Vector3.one;
                hintObj.transform.localPosition = new Vector3(0f, hintHeightOffset, 0f);

                // 在此处填充提示文字
                UpdateHintText();

                // Hidden only after its text is filled, because Refresh collects LayoutGroups from
                // active objects only; CustomHoverEnter shows it later.
                hintObj.SetActive(false);
            }
        }

        private void UpdateHintText()
        {
            if (null != hintObj)
            {
                // The lookup runs on every call, so calling again after a language switch yields
                // the new translation.
                var str = LanguageManager.Instance.GetTextValue(hintStringKey);
                // A UI TextMeshProUGUI is tried first and gets a layout rebuild so its container
                // fits the new text; the world-space TextMeshPro fallback gets no rebuild.
                TextMeshProUGUI textMeshPro = hintObj.GetComponentInChildren<TextMeshProUGUI>();
                if (null != textMeshPro)
                {
                    textMeshPro.text = str;
                    Refresh(hintObj);
                }
                else
                {
                    TextMeshPro textMeshPro2 = hintObj.GetComponentInChildren<TextMeshPro>();
                    if (null != textMeshPro2)
                    {
                        textMeshPro2.text = str;
                    }
                }
            }
        }

        #region 解决VerticalLayoutGroup嵌套时无法正确刷新问题

        /// <summary>
        /// 根据传入物体进行刷新
        /// </summary>
        /// <param name="refreshObj">需要刷新的物体，与布局相关</param>
        public void Refresh(GameObject refreshObj)
        {
            RefreshLayoutGroupsImmediateAndRecursive(refreshObj);
        }

        private void RefreshLayoutGroupsImmediateAndRecursive(GameObject refreshObj)
        {
            // GetComponentsInChildren includes refreshObj itself but skips inactive objects; each
            // group is rebuilt immediately instead of waiting for the end-of-frame layout pass.
            foreach (var layoutGroup in refreshObj.GetComponentsInChildren<LayoutGroup>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
            }
        }

        #endregion

        private void OnEnable()
        {
            // OnDisable removes the same handler, so the bus keeps no callback to an inactive
            // button.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChanged);
            // Resets visuals on deactivation so a button hidden while hovered or pressed reappears
            // normal; with bForcePressed set this still shows the pressed group.
            ChangeButtonAppearance(ButtonState.Normal);
        }

        private void OnPDSSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                UpdateHintText();
            }
        }

        /// <summary>
        /// 是否强制文字颜色跟随按钮状态
        /// </summary>
        public void ForceTextColorFollowBtnState(bool bForce)
        {
            bForceTextColorFollowBtnState = bForce;
        }

        public void ForceBtnStateToPressed(bool bForce)
        {
            bForcePressed = bForce;
            // Both paths go through ChangeButtonAppearance, so while disabled the flag is stored
            // but nothing visible changes.
            ChangeButtonAppearance(bForce ? ButtonState.Pressed : ButtonState.Normal);
        }

        /// <summary>
        /// 置灰不再响应悬停状态
        /// </summary>
        public void DisableBtnStateToHover(bool disableSateToHover)
        {
            this.disableSateToHover = disableSateToHover;
        }

        protected override void ChangeButtonAppearance(ButtonState buttonState)
        {
            // Returns before any group, colour or state change, so the previous visuals and state
            // stay in place.
            if (disableSateToHover && buttonState == ButtonState.Hovered)
            {
                return;
            }

            // A disabled button ignores every appearance request; only SetBtnEnable changes its
            // visuals.
            if (IsEnable)
            {
                // Example: with bForcePressed set, a hover exit asking for Normal ends in SetPress
                // and stores Pressed.
                if (bForcePressed && buttonState == ButtonState.Normal)
                {
                    buttonState = ButtonState.Pressed;
                }

                // Hovered leaves the text colour as it is; only Normal and Pressed are mapped.
                if (bForceTextColorFollowBtnState)
                {
                    if (buttonState == ButtonState.Normal)
                    {
                        ChangeTextColor(normalTextColor);
                    }
                    else if (buttonState == ButtonState.Pressed)
                    {
                        ChangeTextColor(pressedTextColor);
                    }
                }

                switch (buttonState)
                {
                    case ButtonState.Normal:
                        SetNormal();
                        break;
                    case ButtonState.Hovered:
                        SetHover();
                        break;
                    case ButtonState.Pressed:
                        SetPress();
                        break;
                }

                state = buttonState;
            }
        }

        protected override void ChangeTextColor(Color newColor)
        {
            // This blocks every colour change, including those from SetBtnEnable and OnPressDown,
            // while hover is suppressed.
            if (disableSateToHover)
            {
                return;
            }

            base.ChangeTextColor(newColor);
        }

        public override void OnFirstHandHoverEnter(Hand hand, InputInfo info)
        {
            if (disableSateToHover)
            {
                return;
            }
            base.OnFirstHandHoverEnter(hand, info);
        }

        public override void OnLastHandHoverExit(Hand hand, InputInfo info)
        {
            if (disableSateToHover)
            {
                return;
            }
            base.OnLastHandHoverExit(hand, info);
        }

        /// <summary>
        /// Replaces the base press handling without calling it; a disabled button swallows the
        /// press.
        /// </summary>
        public override void OnPressDown(Hand hand, InputInfo info)
        {
            // 当按钮不启用时，暂时不响应点击输入
            if (IsEnable)
            {
                pressHand = hand;
                ChangeTextColor(pressedTextColor);
                ChangeButtonAppearance(ButtonState.Pressed);

                // Exactly one bus event is raised per press, carrying this GameObject, and
                // pressedEvent listeners run after it.
                if (isBackButton)
                {
                    EventBus.TriggerEvent(new CommonComponent.Events.MenuBackEvent(gameObject));
                }
                else
                {
                    EventBus.TriggerEvent(new CommonComponent.Events.ItemSelectEvent(gameObject));
                }

                pressedEvent.Invoke();
            }
        }

        public override void OnPressUp(Hand hand, InputInfo info)
        {
            // A disabled button's release never reaches the base handler.
            if (!IsEnable)
            {
                return;
            }
            base.OnPressUp(hand, info);
        }

        /// <summary>
        /// Other groups are switched off before the target is switched on, so an object listed in
        /// two groups ends active; disableStateObjs are left untouched.
        /// </summary>
        protected void SetNormal()
        {
            for (int i = 0; i < hoverStateObjs.Length; i++)
            {
                if (null != hoverStateObjs[i])
                {
                    hoverStateObjs[i].SetActive(false);
                }
            }
            for (int i = 0; i < clickedStateObjs.Length; i++)
            {
                if (null != clickedStateObjs[i])
                {
                    clickedStateObjs[i].SetActive(false);
                }
            }

            for (int i = 0; i < normalStateObjs.Length; i++)
            {
                if (null != normalStateObjs[i])
                {
                    normalStateObjs[i].SetActive(true);
                }
            }
        }

        protected void SetHover()
        {
            // Checked again here because SetBtnToHover calls this directly, bypassing
            // ChangeButtonAppearance.
            if (disableSateToHover)
            {
                return;
            }

            for (int i = 0; i < normalStateObjs.Length; i++)
            {
                if (null != normalStateObjs[i])
                {
                    normalStateObjs[i].SetActive(false);
                }
            }
            for (int i = 0; i < clickedStateObjs.Length; i++)
            {
                if (null != clickedStateObjs[i])
                {
                    clickedStateObjs[i].SetActive(false);
                }
            }

            for (int i = 0; i < hoverStateObjs.Length; i++)
            {
                if (null != hoverStateObjs[i])
                {
                    hoverStateObjs[i].SetActive(true);
                    // Rebuilt only after activation, since inactive objects are skipped when
                    // LayoutGroups are collected.
                    Refresh(hoverStateObjs[i]);
                }
            }
        }

        protected void SetPress()
        {
            for (int i = 0; i < normalStateObjs.Length; i++)
            {
                if (null != normalStateObjs[i])
                {
                    normalStateObjs[i].SetActive(false);
                }
            }
            for (int i = 0; i < hoverStateObjs.Length; i++)
            {
                if (null != hoverStateObjs[i])
                {
                    hoverStateObjs[i].SetActive(false);
                }
            }
            for (int i = 0; i < clickedStateObjs.Length; i++)
            {
                if (null != clickedStateObjs[i])
                {
                    clickedStateObjs[i].SetActive(true);
                }
            }
        }

        public void SetBtnEnable(bool isEnable)
        {
            // Visuals are set directly because ChangeButtonAppearance ignores requests while
            // disabled. Example: true with bForcePressed shows the clicked group, uses
            // pressedTextColor and stores Pressed; false shows only the disable group, uses
            // disabledTextColor and stores Disabled.
            this.isEnable = isEnable;

            if (normalStateObjs.Length > 0)
            {
                for (int i = 0; i < normalStateObjs.Length; i++)
                {
                    if (null != normalStateObjs[i])
                        normalStateObjs[i].SetActive(isEnable && !bForcePressed);
                }
            }
            if (hoverStateObjs.Length > 0)
            {
                for (int i = 0; i < hoverStateObjs.Length; i++)
                {
                    if (null != hoverStateObjs[i])
                        hoverStateObjs[i].SetActive(false);
                }
            }
            if (clickedStateObjs.Length > 0)
            {
                for (int i = 0; i < clickedStateObjs.Length; i++)
                {
                    if (null != clickedStateObjs[i])
                        clickedStateObjs[i].SetActive(isEnable && bForcePressed);
                }
            }
            if (disableStateObjs.Length > 0)
            {
                for (int i = 0; i < disableStateObjs.Length; i++)
                {
                    if (null != disableStateObjs[i])
                        disableStateObjs[i].SetActive(!isEnable);
                }
                // hintObjWhenDisabled is hidden only when enabling and only when disable-state
                // objects exist.
                if (null != hintObjWhenDisabled && isEnable)
                {
                    hintObjWhenDisabled.SetActive(false);
                }
            }

            var color = isEnable ? normalTextColor : disabledTextColor;
            if (isEnable)
            {
                color = bForcePressed ? pressedTextColor : color;
            }
            ChangeTextColor(color);
            if (isEnable)
            {
                state = bForcePressed ? ButtonState.Pressed : ButtonState.Normal;
            }
            else
            {
                state = ButtonState.Disabled;
            }
        }

        public void SetText(string text)
        {
            // The text component type is resolved on first use; if it is still None afterwards,
            // the text is dropped.
            if (textMeshType == TextMeshType.None)
            {
                GetTextMeshComponent();
            }

            switch (textMeshType)
            {
                case TextMeshType.TextMeshPro:
                    if (buttonTextMeshPro != null)
                        buttonTextMeshPro.text = text;
                    break;
                case TextMeshType.TextMeshProUGUI:
                    if (buttonTextMeshProUGUI != null)
                        buttonTextMeshProUGUI.text = text;
                    break;
                case TextMeshType.TextMesh:
                    if (buttonTextMesh != null)
                        buttonTextMesh.text = text;
                    break;
                case TextMeshType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// The normal hint appears only for enabled buttons and the disabled-state hint only for
        /// disabled ones; base hover handling runs only when enabled.
        /// </summary>
        protected override void CustomHoverEnter(Hand hand, InputInfo info)
        {
            if (IsEnable)
            {
                base.CustomHoverEnter(hand, info);
                if (null != hintObj && !hintObj.activeSelf)
                {
                    hintObj.SetActive(true);
                }
            }
            else
            {
                if (null != hintObjWhenDisabled && !hintObjWhenDisabled.activeSelf && enableHintWhenDisabled)
                {
                    hintObjWhenDisabled.SetActive(true);
                }
            }
        }

        protected override void CustomHoverExit(Hand hand, InputInfo info)
        {
            if (IsEnable)
            {
                base.CustomHoverExit(hand, info);
                if (null != hintObj && hintObj.activeSelf)
                {
                    hintObj.SetActive(false);
                }
            }
            else
            {
                if (null != hintObjWhenDisabled && hintObjWhenDisabled.activeSelf)
                {
                    hintObjWhenDisabled.SetActive(false);
                }
            }
        }

        public void SetHintTextWhenDisabled(string inStr)
        {
            if (null != hintTextWhenDisabled)
            {
                hintTextWhenDisabled.text = inStr;
            }
        }

        public void SetColliderEnable(bool isEnable)
        {
            if (btnCollider != null)
            {
                btnCollider.enabled = isEnable;
            }
        }

        /// <summary>
        /// Skips ChangeButtonAppearance, so state is not updated and bForcePressed is not applied;
        /// the hint still shows even when disableSateToHover blocks the hover group.
        /// </summary>
        public void SetBtnToHover()
        {
            if (!isEnable)
            {
                return;
            }
            SetHover();
            if (null != hintObj && !hintObj.activeSelf)
            {
                hintObj.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the normal group even while bForcePressed is set, and leaves state unchanged.
        /// </summary>
        public void SetBtnToNormal()
        {
            if (!isEnable)
            {
                return;
            }
            SetNormal();
            if (null != hintObj && hintObj.activeSelf)
            {
                hintObj.SetActive(false);
            }
        }

        /// <summary>
        /// 该方法适用于禁用后有文案展示的交互按钮
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetEnableHintWhenDisabled(bool isEnable)
        {
            enableHintWhenDisabled = isEnable;
        }
    }
}
