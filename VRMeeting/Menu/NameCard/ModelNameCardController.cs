/*
 * Drives the small card that floats by a shared model. The view shows the model's name and three
 * buttons: toggle context menu, request control and release co-ownership. Their states come from
 * the ModelControl given to initialize. While enabled, it counts hovers per hand on its own
 * HoverInteractable and on the sub-parts, and listens to context-menu and control-request events
 * for its model, refreshing the buttons when they fire. Each frame it turns the view toward its
 * target and hides itself once a model is set and nothing hovers it; disabling unhooks everything
 * and announces the card closed.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.ModelInteraction;
using VRMeeting.Events.ContextMenu;
using VRMeeting.Events.ModelInteraction;
// using VRMeeting.Events.Segmentation;
using VRMeeting.Events.UI;
using VRMeeting.Gizmo3D;
// using VRMeeting.VisiblePlane;

namespace VRMeeting.Menu.NameCard
{
    public class ModelNameCardController : MenuController
    {
        private ModelNameCardView viewCache;
        private ModelControl modelControl = null;
        /// <summary>
        /// Extra parts of the card whose hover counts as hovering the card. They share the per-hand
        /// counters with the card itself.
        /// </summary>
        [SerializeField]
        private HoverInteractable[] subParts = new HoverInteractable[0];
        private HoverInteractable hoverInteractable;
        [SerializeField]
        protected ModelCoOwnerIconController coOwnerIcon;
        public ModelCoOwnerIconController CoOwnerIcon { get { return coOwnerIcon; } }
        /// <summary>
        /// Set from outside. While true, the card stays open even when no hand is on the card.
        /// </summary>
        [System.NonSerialized]
        public bool isObjectHovered;
        /// <summary>
        /// Hover-enter minus hover-exit counts, per hand, over the card and its sub-parts. A hand
        /// passing from the card onto a sub-part goes 1, 2, 1, so the count stays above zero while
        /// some part is hovered.
        /// </summary>
        private int leftHandHoveredTimes;
        private int rightHandHoveredTimes;

        protected override void Awake()
        {
            base.Awake();
            hoverInteractable = gameObject.GetComponent<HoverInteractable>();
        }

        /// <summary>
        /// This can come before or after SetMenuView. Whichever comes second puts the model name on
        /// the view, since each checks for the other.
        /// </summary>
        public void initialize(ModelControl modelControl)
        {
            this.modelControl = modelControl;

            if (null != viewCache)
            {
                viewCache.SetModelNameText(modelControl.modelName);
            }

            RefreshButtonStatus();
        }

		private void OnEnable()
        {
            // Sub-parts are hooked only when the card has its own HoverInteractable, the same test
            // OnDisable uses, so listeners are added and removed in pairs.
            if (null != hoverInteractable)
            {
                hoverInteractable.everySingleHandHoverEnterEvents.AddListener(OnPointerHoverEnter);
                hoverInteractable.everySingleHandHoverExitEvents.AddListener(OnPointerHoverExit);

                foreach(var subpart in subParts)
                {
                    subpart.everySingleHandHoverEnterEvents.AddListener(OnPointerHoverEnter);
                    subpart.everySingleHandHoverExitEvents.AddListener(OnPointerHoverExit);
                }
            }

            // Sent on every enable, with the paired leave and closed events in OnDisable, so
            // hiding the card in Update also ends its focus.
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
            EventBus.TriggerEvent(new Events.ModelNameCard.ModelNameCardOpenedEvent(this.gameObject));

            EventBus.StartListeningEvent<ModelContextMenuOpenedEvent>(OnModelContextMenuOpened);
            EventBus.StartListeningEvent<ModelContextMenuClosedEvent>(OnModelContextMenuClosed);
            EventBus.StartListeningEvent<ModelRequestControlStatusChangedEvent>(OnModelRequestControlStatusChanged);

            // Buttons are refreshed on each enable, since the model's state may have changed while
            // the card was hidden and its listeners were off.
            RefreshButtonStatus();
        }

        private void OnDisable()
        {
            if (null != hoverInteractable)
            {
                hoverInteractable.everySingleHandHoverEnterEvents.RemoveListener(OnPointerHoverEnter);
                hoverInteractable.everySingleHandHoverExitEvents.RemoveListener(OnPointerHoverExit);

                foreach(var subpart in subParts)
                {
                    subpart.everySingleHandHoverEnterEvents.RemoveListener(OnPointerHoverEnter);
                    subpart.everySingleHandHoverExitEvents.RemoveListener(OnPointerHoverExit);
                }
            }
            
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
            EventBus.TriggerEvent(new Events.ModelNameCard.ModelNameCardClosedEvent(this.gameObject));
            EventBus.StopListeningEvent<ModelContextMenuOpenedEvent>(OnModelContextMenuOpened);
            EventBus.StopListeningEvent<ModelContextMenuClosedEvent>(OnModelContextMenuClosed);
            EventBus.StopListeningEvent<ModelRequestControlStatusChangedEvent>(OnModelRequestControlStatusChanged);
        }

        void Update()
        {
            viewCache.UpdateViewTransform();
            //在需要交捥的物件上時，使用 Gizmo Arrow 需要停留在物件上（箭頭可以超出 Root Model 範圍)
            //但是 NameCard 沒有箭頭，不會超出 Root Model 範圍，這時只能寫個程式碼來過瀘是否是
            //物件的範圍。
            if (null != modelControl && !isObjectHovered && leftHandHoveredTimes == 0 && rightHandHoveredTimes == 0)
            {
                // Deactivating runs OnDisable, which unhooks the listeners and sends the closed
                // events. Until initialize gives a model, the card never hides itself here.
                this.gameObject.SetActive(false);
            }
        }

        public void SetFacingTarget(Transform faceTarget)
        {
            viewCache.SetFacingTarget(faceTarget);
        }

        public void RemoveCoOwner(string inCoOwnerId, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[ModelNameCardController][RemoveCoOwner][Enter] inCoOwnerId : " + inCoOwnerId);
            modelControl.RemoveCoOwner(inCoOwnerId, inCb, inErrCb);
            Debug.Log("[ModelNameCardController][RemoveCoOwner][Leave]");
        }

        protected override void SetMenuView(MenuView view)
        {
            viewCache = view as ModelNameCardView;
            if (null != modelControl)
            {
                viewCache.SetModelNameText(modelControl.modelName);
            }

            // Each call adds another listener to each button.
            SetButtonOnPressdFunction(viewCache.ToggleContextMenuBtn, OnToggleContextMenuBtnClick);
            SetButtonOnPressdFunction(viewCache.RequestControlBtn, OnRequestControlBtnClick);
            SetButtonOnPressdFunction(viewCache.ReleaseCoOwnerBtn, OnReleaseCoOwnerBtnClick);
        }

        private void SetButtonOnPressdFunction(GameObject btn, UnityEngine.Events.UnityAction function)
        {
            btn.GetComponent<IVRButton>().OnPressedEvent.AddListener(function);
        }

        protected override void CreateMenuModel()
        {

        }

        private void RefreshButtonStatus()
        {
            Debug.Log("[ModelNameCardController][RefreshButtonStatus]");
            viewCache.RefreshButtonStatus(modelControl);
            RefreshCoOwnerIcon();
        }

        private void RefreshCoOwnerIcon()
        {
            Debug.Log("[ModelNameCardController][RefreshCoOwnerIcon]");
            // The icon shows only to the model's own owner, and only when the model has co-owners.
            if(null == modelControl || !modelControl.IsMyOwnModel() || modelControl.modelCoOwnerData.IsCoOwnerEmpty())
            {
                coOwnerIcon.Show(false);
            }
            else
            {
                // coOwnerIds is a comma-separated list. Empty entries are skipped, so "a,,b" gives
                // calls for a, then b.
                string[] ids = modelControl.modelCoOwnerData.coOwnerIds.Split(',');
                for(int i = 0; i < ids.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(ids[i]))
                    {
                        coOwnerIcon.Show(true);
                        coOwnerIcon.SetRequesterIdAndShowInfo(ids[i]);
                    }
                }
            }
        }

        private void OnModelContextMenuOpened(ModelContextMenuOpenedEvent evt)
        {
            // Only the card of the model whose context menu changed refreshes. The toggle button's
            // pressed look follows whether that menu is open.
            if(modelControl.gameObject == evt.model)
            {
                viewCache.RefreshButtonStatus(modelControl);
            }
        }

        private void OnModelContextMenuClosed(ModelContextMenuClosedEvent evt)
        {
            if(modelControl.gameObject == evt.model)
            {
                viewCache.RefreshButtonStatus(modelControl);
            }
        }

        private void OnModelRequestControlStatusChanged(ModelRequestControlStatusChangedEvent evt)
        {
            Debug.Log("[ModelNameCardController][OnModelRequestControlStatusChanged]");
            // Matched by object id, not by GameObject. This refresh also redraws the co-owner
            // icon, unlike the context-menu handlers.
            if(modelControl.ObjectId == evt.modelId)
            {
                RefreshButtonStatus();
            }
        }

        /// <summary>
        /// Only LEFT and RIGHT change a count; any other hand value is ignored, as on exit.
        /// </summary>
        private void OnPointerHoverEnter(Hand hand, InputInfo info)
        {
            if (Hand.LEFT == hand)
            {
                leftHandHoveredTimes++;
            }

            if (Hand.RIGHT == hand)
            {
                rightHandHoveredTimes++;
            }
        }

        private void OnPointerHoverExit(Hand hand, InputInfo info)
        {
            if (Hand.LEFT == hand)
            {
                leftHandHoveredTimes--;
            }

            if (Hand.RIGHT == hand)
            {
                rightHandHoveredTimes--;
            }
        }

        private void OnToggleContextMenuBtnClick()
        {
            ToggleContextMenu();
        }

        private void ToggleContextMenu()
        {
            CommonComponent.EventBus.TriggerEvent(new ToggleModelContextMenuEvent(modelControl.gameObject));
        }

        private void OnRequestControlBtnClick()
        {
            Debug.Log("[ModelNameCardController][OnRequestControlBtnClick][Enter]");
            if (null != modelControl)
            {
                // The message is sent first; then the waiting UI is shown and the buttons are
                // redrawn from the model's state.
                modelControl.SendRequestControlMessage();
                modelControl.ShowWaitingRequestControlUi(true);
                RefreshButtonStatus();
            }
            Debug.Log("[ModelNameCardController][OnRequestControlBtnClick][Leave]");
        }

        private void OnReleaseCoOwnerBtnClick()
        {
            Debug.Log("[ModelNameCardController][OnReleaseCoOwnerBtnClick][Enter]");
            if (null != modelControl)
            {
                modelControl.SendUnrequestControlMessage();
            }
            Debug.Log("[ModelNameCardController][OnReleaseCoOwnerBtnClick][Leave]");
        }
    }
}
