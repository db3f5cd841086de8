/*
 * Keeps a list of item buttons that mirrors the published content windows held by
 * VRMeetingPDSContentWindowNumManager, and lets the 2D viewer pick one of them to view.
 * SetMenuView builds the list, and PDS create, destroy and scale events keep it in step; each item
 * links to its window controller. A pick goes through WrapSetSelectItemLogic and SetSelectItem.
 * These move the chosen window's renderers onto the 2DBigScreen layer, put the previous one back,
 * and report its camera pivot and scale through the public callbacks. SetViewMode switches between
 * the browser list, the content view and nothing, and whiteboard line events are only listened to
 * in the content view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.PDS.UI;
//using VRMeeting.VRModule.PDS;
//using VRMeeting.PDS.Utility;
using HTCMoviePlayer;
using VRMeeting.Menu;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.Whiteboard;
//using VRMeeting.Events.App;
using Draw3D;
namespace VRMeeting.NoneVR.UICanvas
{
	public class ViewerContentWindowPanelController : MenuController
	{
		/// <summary>
		/// None hides both roots, Browser shows the item list root and Content shows the selected
		/// window's view root; only SetViewMode changes currentViewMode.
		/// </summary>
		private enum ViewMode
		{
			None,
			Browser,
			Content
		}


		/// <summary>
		/// Set by SetMenuView from the view passed in; null if that view is of another type.
		/// </summary>
		private ViewerContentWindowPanelView panelView;
		[SerializeField]
		private GameObject contentWindowItemPrefab;
		[SerializeField]
		private GameObject browserViewRootObject;
		[SerializeField]
		private GameObject contentViewRootObject;
		[SerializeField]
		private GameObject itemRootObject;


		/// <summary>
		/// One entry per published window, in the order added; arrow navigation cycles through this
		/// order and FindItemById searches it linearly.
		/// </summary>
		private List<ViewerContentWindowItemController> itemList = new List<ViewerContentWindowItemController>();
		/// <summary>
		/// Scratch buffer for GetCastingPresenterIds, cleared at the start of every call; the array
		/// handed back is a separate copy.
		/// </summary>
		private List<string> tempCastingPresenterIds = new List<string>();
		public int ItemsCount
		{
			get
			{
				return this.itemList.Count;
			}
		}

		/// <summary>
		/// Resolved from selectedItemId on every read, so it becomes null as soon as the selected
		/// item leaves itemList or the id is cleared, with no separate reset needed.
		/// </summary>
		private ViewerContentWindowItemController SelectItem
		{
			get
			{
				return this.FindItemById(this.selectedItemId);
			}
		}

		/// <summary>
		/// Only SetSelectItem writes this; ResetSelectedItem sets it back to the empty string.
		/// </summary>
		private string selectedItemId = "";
		/// <summary>
		/// True in both Browser and Content modes, not only while a window is open.
		/// </summary>
		public bool IsContentViewUiVisible
		{
			get
			{
				return this.currentViewMode != ViewerContentWindowPanelController.ViewMode.None;
			}
		}
		public GameObject SelectedContentWindowGameObject
		{
			get 
			{
				if(this.SelectItem != null && this.SelectItem.ContentWindowUiController != null)
				{
					return this.SelectItem.ContentWindowUiController.gameObject;
				}
				return null;
			}
		}
		/// <summary>
		/// The selected window's viewer-mode camera pivot; this is what selectedItemCallback
		/// receives, and it is null when nothing is selected.
		/// </summary>
		public GameObject SelectedContentWindowAnchor
		{
			get
			{
				if (this.SelectItem != null && this.SelectItem.ContentWindowUiController != null && this.SelectItem.ContentWindowUiController.GetViewerModeCamPivot() != null)
				{
					return this.SelectItem.ContentWindowUiController.GetViewerModeCamPivot().gameObject;
				}
				return null;
			}
		}

		/// <summary>
		/// Found by searching upward from the curved background object, so it is the canvas that
		/// holds that background; null unless the item, its window controller, the pivot and the
		/// background all exist.
		/// </summary>
		private Canvas SelectedContentWindowCavnas
		{
			get
			{
				if (this.SelectItem != null && this.SelectItem.ContentWindowUiController != null && this.SelectItem.ContentWindowUiController.GetViewerModeCamPivot() != null && this.SelectItem.ContentWindowUiController.GetCurvedBgGameObject() != null)
				{
					return this.SelectItem.ContentWindowUiController.GetCurvedBgGameObject().GetComponentInParent<Canvas>();
				}
				return null;
			}
		}
		private GameObject SelectedContentWindowBG
		{
			get
			{
				if (this.SelectItem != null && this.SelectItem.ContentWindowUiController != null && this.SelectItem.ContentWindowUiController.GetViewerModeCamPivot() != null)
				{
					return this.SelectItem.ContentWindowUiController.GetCurvedBgGameObject();
				}
				return null;
			}
		}

		/// <summary>
		/// Write-only shortcut that shows or hides the selected window's focus frame; does nothing
		/// when there is no selection or no pivot.
		/// </summary>
		private bool SelectedContentWindowFocusFrameVisible
		{
			set
			{
				if (this.SelectItem != null && this.SelectItem.ContentWindowUiController != null && this.SelectItem.ContentWindowUiController.GetViewerModeCamPivot() != null)
				{
					this.SelectItem.ContentWindowUiController.ShowFocusFrame(value);
				}
			}
		}


		private ViewerContentWindowPanelController.ViewMode currentViewMode;
		/// <summary>
		/// Tracks whether the whiteboard handlers are subscribed, so ListenWhiteBoardEvent never
		/// subscribes or unsubscribes twice.
		/// </summary>
		private bool isWhiteBoardEventListening;


		/// <summary>
		/// Callbacks for the owner: the selected window's anchor (null when cleared), the selected
		/// window's world x scale, and the item count after every add or remove.
		/// </summary>
		public System.Action<GameObject> selectedItemCallback;
		public System.Action<float> scaleItemCallback;
		public System.Action<int> itemsCountCallback;

		protected override void CreateMenuModel()
		{
		}

		/// <summary>
		/// Empties the list and reports a count of 0 before rebuilding it from the currently
		/// published windows. It then subscribes to the PDS events that keep the list in step;
		/// OnDestroy removes the same four subscriptions.
		/// </summary>
		protected override void SetMenuView(MenuView view)
		{
			this.panelView = (view as ViewerContentWindowPanelView);

			this.itemList.Clear();
			if(this.itemsCountCallback != null)
			{
				this.itemsCountCallback(this.ItemsCount);
			}
			this.UpdateItemList();
			EventBus.StartListeningEvent<PDSCreatePublishedWindowEvent>(new Callback<PDSCreatePublishedWindowEvent>(this.OnPDSCreatePublishedWindowEvent));
			EventBus.StartListeningEvent<PDSCreatePublishedWindowFromOtherEvent>(new Callback<PDSCreatePublishedWindowFromOtherEvent>(this.OnPDSCreatePublishedWindowFromOtherEvent));
			EventBus.StartListeningEvent<PDSDestroyPublishedWindowEvent>(new Callback<PDSDestroyPublishedWindowEvent>(this.OnPDSDestroyPublishedWindowEvent));
			EventBus.StartListeningEvent<PDSOtherUserChangeUiScaleEvent>(new Callback<PDSOtherUserChangeUiScaleEvent>(this.OnPDSOtherUserChangeUiScaleEvent));
		}

		/// <summary>
		/// Also drops the whiteboard handlers if the content view left them subscribed.
		/// </summary>
		private void OnDestroy()
		{
			EventBus.StopListeningEvent<PDSCreatePublishedWindowEvent>(new Callback<PDSCreatePublishedWindowEvent>(this.OnPDSCreatePublishedWindowEvent));
			EventBus.StopListeningEvent<PDSCreatePublishedWindowFromOtherEvent>(new Callback<PDSCreatePublishedWindowFromOtherEvent>(this.OnPDSCreatePublishedWindowFromOtherEvent));
			EventBus.StopListeningEvent<PDSDestroyPublishedWindowEvent>(new Callback<PDSDestroyPublishedWindowEvent>(this.OnPDSDestroyPublishedWindowEvent));
			EventBus.StopListeningEvent<PDSOtherUserChangeUiScaleEvent>(new Callback<PDSOtherUserChangeUiScaleEvent>(this.OnPDSOtherUserChangeUiScaleEvent));
			this.ListenWhiteBoardEvent(false);
		}

		/// <summary>
		/// Returns the first non-null item with a matching id, or null; null entries are skipped.
		/// </summary>
		private ViewerContentWindowItemController FindItemById(string id)
		{
			for (int i = 0; i < this.itemList.Count; i++)
			{
				ViewerContentWindowItemController y = this.itemList[i];
				if (y != null && y.ItemId == id)
				{
					return y;
				}
			}
			return null;
		}


		/// <summary>
		/// Collects ItemOwnerId of every casting item, so an owner with two casting windows appears
		/// twice. Returns null rather than an empty array when nothing is casting, so callers must
		/// check for null.
		/// </summary>
		public string[] GetCastingPresenterIds()
		{
			this.tempCastingPresenterIds.Clear();
			for (int i = 0; i < this.itemList.Count; i++)
			{
				ViewerContentWindowItemController itemController = this.itemList[i];
				if (itemController != null && itemController.ItemCasting)
				{
					this.tempCastingPresenterIds.Add(itemController.ItemOwnerId);
				}
			}

			if(this.tempCastingPresenterIds.Count > 0)
			{
				return this.tempCastingPresenterIds.ToArray();
			}

			return null;
		}

		// Update is called once per frame
		void Update()
		{
		}


		public void OnRightArrowButtonClick()
		{
			Debug.Log("[ViewerContentWindowPanelController::OnRightArrowButtonClick]");
			// IndexOf gives -1 when nothing is selected, so the first press selects index 0. With
			// three items and index 2 selected, 2+1 >= 3 wraps to 0.
			int currentIndex = this.itemList.IndexOf(this.SelectItem);
			int all = this.itemList.Count;
			int nextIndex = currentIndex + 1 >= all ? 0 : currentIndex + 1;
			if (this.WrapSetSelectItemLogic(this.itemList[nextIndex].ItemId))
			{
				// True means the target was a 360 video and the selection was dropped, so the
				// content view is closed.
				this.SetViewMode(ViewMode.None);
			}
		}

		public void OnLeftArrowButtonClick()
		{
			Debug.Log("[ViewerContentWindowPanelController::OnLeftArrowButtonClick]");
			// With nothing selected, -1-1 is below zero and the last item (all-1) is chosen; from
			// index 0 it also wraps to the last item.
			int currentIndex = this.itemList.IndexOf(this.SelectItem);
			int all = this.itemList.Count;
			int nextIndex = currentIndex - 1 < 0 ? all - 1 : currentIndex - 1;
			if (this.WrapSetSelectItemLogic(this.itemList[nextIndex].ItemId))
			{
				this.SetViewMode(ViewMode.None);
			}
		}

		public void OnCloseButtonClick()
		{
			Debug.Log("[ViewerContentWindowPanelController::OnCloseButtonClick]");
			// Clearing the selection first restores the open window's layers before the view is
			// hidden.
			this.ResetSelectedItem();
			this.SetViewMode(ViewMode.None);
		}

		private void SetViewMode(ViewerContentWindowPanelController.ViewMode mode)
		{
			Debug.Log("[ViewerContentWindowPanelController::SetViewMode] mode:" + mode.ToString());
			this.currentViewMode = mode;
			// Each root is toggled only if its state differs; in None mode both are hidden.
			this.SetGameObjectActive(this.browserViewRootObject, mode == ViewerContentWindowPanelController.ViewMode.Browser);
			this.SetGameObjectActive(this.contentViewRootObject, mode == ViewerContentWindowPanelController.ViewMode.Content);

			// Line events are only needed while a window is shown in content view, where new lines
			// must be moved to the viewer layer.
			this.ListenWhiteBoardEvent(mode == ViewerContentWindowPanelController.ViewMode.Content);

			if(this.panelView != null)
			{
				this.panelView.OnLanguageChange();
			}
		}

		// handle special cases
		// return indicate if reset select
		private bool WrapSetSelectItemLogic(string id)
		{
			// A null or empty id clears the selection and returns false, so a click caller still
			// switches to content view.
			if(string.IsNullOrEmpty(id))
			{
				this.ResetSelectedItem();
			}
			else
			{
				ViewerContentWindowItemController target = this.FindItemById(id);
				if(target != null)
				{
					// A video window that is being published in 360 mode is not shown in the
					// viewer. The sphere is shown if hidden, the selection is cleared, and true is
					// returned so the caller closes the content view.
					if(target.ItemType == "mov")
					{
						// mov in 360 mode -> cancel follow presenter and use origin sphere
						if (HTCMoviePlayer.Video360SphereManager.Instance.IsPublishShow)
						{
							Debug.Log("[ViewerContentWindowPanelController::WrapSetSelectItemLogic] Reset select item, due to it's mov in 360.");
							if (!HTCMoviePlayer.Video360SphereManager.Instance.IsShow)
							{
								HTCMoviePlayer.Video360SphereManager.Instance.Show(null, true);
							}
							this.ResetSelectedItem();
							return true;
						}
						else
						{
							this.SetSelectItem(id);
						}
					}
					else
					{
						this.SetSelectItem(id);
					}
				}
				else
				{
					// An unknown id leaves the current selection unchanged and still returns
					// false.
					Debug.Log("[ViewerContentWindowPanelController::WrapSetSelectItemLogic] Can't find target object.");
				}
			}
			return false;
		}

		// set only, other may check select item null
		private void SetSelectItem(string id)
		{
			Debug.Log("[ViewerContentWindowPanelController::SetSelectItem] Id:" + id);
			// Order matters. The previous window is first put back to its normal layers while
			// selectedItemId still names it. Then the id changes, and the new window is switched
			// to the viewer layers at the end, so going from A to B restores A and converts B.
			this.CustomizeContentWindowForViewerMode(true);

			this.selectedItemId = id;

			if(this.selectedItemCallback != null)
			{
				// Fires even when the new id matches no item, passing null as the anchor.
				this.selectedItemCallback(this.SelectedContentWindowAnchor);
			}

			if(this.SelectItem != null)
			{
				// Title is owner name, a dash, then the item description; it is left unchanged
				// when the selection is cleared.
				this.panelView.SetContentViewTitle(this.SelectItem.ItemOwner + " - " + this.SelectItem.GetItemDescription());
			}

			// When SelectItem is null the customize call returns at once, so in effect this only
			// ever applies viewer mode (isDefault false) to a found item.
			this.CustomizeContentWindowForViewerMode(this.SelectItem == null);
		}

		private void ResetSelectedItem()
		{
			this.SetSelectItem("");
		}


		/// <summary>
		/// Opening shows the browser list and closing hides everything; the selection itself is not
		/// touched.
		/// </summary>
		public void SetPanelActive(bool value)
		{
			ViewerContentWindowPanelController.ViewMode mode = value ? ViewMode.Browser : ViewMode.None;
			this.SetViewMode(mode); 
		}

		//
		// customize contentwindow
		//
		private void CustomizeContentWindowForViewerMode(bool isDefault)
		{
			// isDefault true restores the window's normal look, false adapts it for the 2D viewer.
			// The branch is picked by the item's type string, and an unknown type only logs.
			if(this.SelectItem == null)
			{
				return;
			}

			if (this.SelectItem.ItemType == "pic" || this.SelectItem.ItemType == "pdf" || this.SelectItem.ItemType == "virtualdesktop")
			{
				// pic, pdf and virtualdesktop windows are handled through their canvas: layer,
				// curve and focus frame.
				this.CustomizeContentWindowCanvas(isDefault);
			}
			else if(this.SelectItem.ItemType == "mov" || this.SelectItem.ItemType == "webpage" || this.SelectItem.ItemType == "ppt")
			{
				// mov, webpage and ppt windows get the layer of their whole background hierarchy
				// changed; webpages also have their web mesh layer set separately.
				this.CustomizeContentWindowMeshRenderer(isDefault);

				if(this.SelectItem.ItemType == "webpage")
				{
					this.CusotmizeWebContentWindowFunction(isDefault);
				}
			}
			else if(this.SelectItem.ItemType == "whiteboard")
			{
				this.CustomizeWhiteBoardContentWindow(isDefault);
			}
			else
			{
				Debug.Log("[ViewerContentWindowPanelController::CustomizeContentWindowForViewerMode] Unexpect case.");
			}
		}

		private void CustomizeContentWindowCanvas(bool isDefault)
		{
			Canvas canvas = this.SelectedContentWindowCavnas;
			if (canvas == null)
			{
				return;
			}

			RectTransform CWrect = canvas.GetComponent<RectTransform>();
			if(isDefault)
			{
				// Default puts the canvas on the UI layer and viewer mode on 2DBigScreen; only the
				// canvas object itself changes layer, not its children.
				canvas.gameObject.layer = LayerMask.NameToLayer("UI");
			}
			else
			{
				canvas.gameObject.layer = LayerMask.NameToLayer("2DBigScreen");
			}

			// disable scale animation if any
			CurvedUI.CurvedUISettings scaleAnim = canvas.GetComponent<CurvedUI.CurvedUISettings>();
			if(scaleAnim != null)
			{
				// Curve angle is 30 in default mode and 0 in viewer mode.
				scaleAnim.Angle = isDefault ? 30 : 0;
			}

			// The focus frame shows only in default mode, so it is hidden while the window is
			// viewed in 2D.
			this.SelectedContentWindowFocusFrameVisible = isDefault;
		}

		private void CustomizeContentWindowMeshRenderer(bool isDefault)
		{
			GameObject bgObj = this.SelectedContentWindowBG;
			if (bgObj == null)
			{
				return;
			}

			if (isDefault)
			{
				// SetLayerRecursively moves the background and all its children, unlike the canvas
				// case, which changes one object.
				LayerUtils.SetLayerRecursively(bgObj, LayerMask.NameToLayer("UI"));
			}
			else
			{
				LayerUtils.SetLayerRecursively(bgObj, LayerMask.NameToLayer("2DBigScreen"));
			}
			this.SelectedContentWindowFocusFrameVisible = isDefault;
		}

		private void CusotmizeWebContentWindowFunction(bool isDefault = false)
		{
			if(this.SelectItem.ContentWindowUiController == null)
			{
				return;
			}

			// Default mode passes -1 to SetWebMeshLayer; viewer mode passes the 2DBigScreen layer
			// index.
			int webMeshLayer = isDefault ? -1 : LayerMask.NameToLayer("2DBigScreen");
			(this.SelectItem.ContentWindowUiController as PDSContentWindowWebPageMenuController).SetWebMeshLayer(webMeshLayer);
		}

		private void CustomizeWhiteBoardContentWindow(bool isDefault)
		{
			if (this.SelectItem.ContentWindowUiController == null)
				return;

			PDSContentWindowWhiteboardController whiteboardController = this.SelectItem.ContentWindowUiController as PDSContentWindowWhiteboardController;
			if (whiteboardController != null)
			{
				if (isDefault)
				{
					// The board goes back to Default and each existing line to Draw3DLine; in
					// viewer mode both move to 2DBigScreen. Lines drawn later are moved by
					// OnWhiteboardAddLineEvent.
					LayerUtils.SetLayerRecursively(whiteboardController.BoardObj, LayerMask.NameToLayer("Default"));
				}
				else
				{
					LayerUtils.SetLayerRecursively(whiteboardController.BoardObj, LayerMask.NameToLayer("2DBigScreen"));
				}
				foreach(WhiteboardLine line in whiteboardController.GetAllLines())
				{
					line.ChangeLineLayer(isDefault ? LayerMask.NameToLayer("Draw3DLine") : LayerMask.NameToLayer("2DBigScreen"));
				}
				this.SelectedContentWindowFocusFrameVisible = isDefault;
			}
			else
			{
				Debug.LogError("[ViewerContentWindowPanelController::CustomizeWhiteBoardContentWindow] Unexpect case.");
			}
		}


		//
		// ui cotroll
		//
		private void UpdateItemList()
		{
			// Adds an item for every published window key. AddNewItem does not check for
			// duplicates, so this relies on the empty list SetMenuView provides.
			Dictionary<string, PDSUiStackObj> publishedUis = ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.GetPublishedUis();
			if (publishedUis == null)
			{
				Debug.Log("[ViewerContentWindowPanelController::UpdateItemList] List is null");
				return;
			}

			for(int i=0;i<publishedUis.Count;i++)
			{
				string id = publishedUis.ElementAt(i).Key;
				this.AddNewItem(id);
			}
		}

		private void ClearItemList()
		{
			Debug.Log("[ViewerContentWindowPanelController::ClearItemList]");
			foreach (ViewerContentWindowItemController item in this.itemList)
			{
				if(item != null)
				{
					item.Destroy();
				}
			}
			this.itemList.Clear();
			this.DumpItemCountLog();

			this.ResetSelectedItem();
			if(this.itemsCountCallback != null)
			{
				this.itemsCountCallback(this.ItemsCount);
			}
		}

		private void UpdateItem(string id)
		{
			Debug.Log("[ViewerContentWindowPanelController::UpdateItem]" + id);
			// Only refreshes an item that already exists; a missing one is logged as an error and
			// nothing is added.
			ViewerContentWindowItemController itemController = this.FindItemById(id);
			if (itemController != null)
			{
				Dictionary<string, PDSUiStackObj> publishedUis = ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.GetPublishedUis();
				if(publishedUis.ContainsKey(id) && publishedUis[id] != null && publishedUis[id].MyPublishedContentWindowData != null)
				{
					PDSContentWindowBaseController thisUI = publishedUis[id] as PDSContentWindowBaseController;
					string newOwnerName = thisUI.MyPublishedContentWindowData.ownerName;
					string newContentType = thisUI.MyPublishedContentWindowData.contentType;
					// The casting flag is derived from scaleX through IsContentWindowCasting.
					bool isAmplifying = this.IsContentWindowCasting(thisUI.MyPublishedContentWindowData.scaleX);
					// When UpdateInfos returns true and this is the selected item, the window's
					// world x scale is passed to scaleItemCallback; otherwise nothing more
					// happens.
					if (itemController.UpdateInfos(newContentType, newOwnerName, isAmplifying))
					{
						// update scale
						if(this.SelectItem != null && id == this.selectedItemId)
						{
							if(this.scaleItemCallback != null)
							{
								this.scaleItemCallback(thisUI.transform.lossyScale.x);
							}
						}
					}
				}
				else
				{
					Debug.LogError("[ViewerContentWindowPanelController::UpdateItem] Unexpect case.");
				}
			}
			else
			{
				Debug.LogError("[ViewerContentWindowPanelController::UpdateItem] Doesn't find target item. " + id);
			}
		}

		private void AddNewItem(string id)
		{
			Debug.Log("[ViewerContentWindowPanelController::AddNewItem]" + id);
			// Without the prefab or the parent object no item can be made, and the method returns
			// before logging the count.
			if (this.contentWindowItemPrefab == null || this.itemRootObject == null)
			{
				Debug.Log("[ViewerContentWindowPanelController::AddNewItem] Prefab is null.");
				return;
			}

			Dictionary<string, PDSUiStackObj> publishedUis = ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.GetPublishedUis();
			if (publishedUis.ContainsKey(id) && publishedUis[id] != null && publishedUis[id].MyPublishedContentWindowData != null)
			{
				PDSContentWindowBaseController newWindowInfo = publishedUis[id] as PDSContentWindowBaseController;
				GameObject item = GameObject.Instantiate(this.contentWindowItemPrefab, this.itemRootObject.transform);
				ViewerContentWindowItemController itemController = item.GetComponent<ViewerContentWindowItemController>();
				if (itemController != null)
				{
					string newOwnerName = newWindowInfo.MyPublishedContentWindowData.ownerName;
					string newOwnerId = newWindowInfo.MyPublishedContentWindowData.ownerId;
					string newContentType = newWindowInfo.MyPublishedContentWindowData.contentType;
					bool isAmplifying = this.IsContentWindowCasting(newWindowInfo.MyPublishedContentWindowData.scaleX);
					item.name = newOwnerName + "_" + newContentType + "_" + id;
					// The item reports clicks to OnContentWindowItemClick with its id. It keeps
					// the window controller so the customize methods can reach that window.
					itemController.Init(id, newContentType, newOwnerName, newOwnerId, isAmplifying, new System.Action<string>(this.OnContentWindowItemClick));
					itemController.ContentWindowUiController = newWindowInfo;
					this.itemList.Add(itemController);
					if(this.itemsCountCallback != null)
					{
						this.itemsCountCallback(this.ItemsCount);
					}
				}
				else
				{
					Debug.LogError("[ViewerContentWindowPanelController::AddNewItem] Generate item fail.");
					// An instance without ViewerContentWindowItemController is destroyed at once
					// so nothing stray stays under the root.
					GameObject.Destroy(item);
				}
			}
			else
			{
				Debug.LogError("[ViewerContentWindowPanelController::AddNewItem] Unexpect case. Publish UI info have problem.");
			}

			// Logging and the arrow update run after every attempt, successful or not.
			this.DumpItemCountLog();
			this.UpdateContentSwitchButtonVisible();
		}

		private void RemoveItem(string id)
		{
			Debug.Log("[ViewerContentWindowPanelController::RemoveItem]" + id);
			ViewerContentWindowItemController itemController = this.FindItemById(id);
			if (itemController != null)
			{
				// Removed from the list before being destroyed, so no later lookup can return it.
				this.itemList.Remove(itemController);
				itemController.Destroy();
				if(this.itemsCountCallback != null)
				{
					this.itemsCountCallback(this.ItemsCount);
				}
			}
			else
			{
				Debug.Log("[ViewerContentWindowPanelController::RemoveItem] Can't find target object.");
			}

			// Checked even when the id was not found: removing the selected window clears the
			// selection and closes the content view.
			if(id == this.selectedItemId)
			{
				this.ResetSelectedItem();
				this.SetViewMode(ViewMode.None);
			}

			this.DumpItemCountLog();
			this.UpdateContentSwitchButtonVisible();
		}

		private void UpdateContentSwitchButtonVisible()
		{
			if(this.panelView == null || this.itemList == null)
			{
				return;
			}

			// determined by item count
			bool isVisible = this.itemList.Count > 1;
			// Left and right arrows appear only with two or more items; with one item there is
			// nothing to switch to.
			this.panelView.SetRightLeftButtonVisible(isVisible);
		}

		//
		// Listener
		//
		private void OnContentWindowItemClick(string id)
		{
			Debug.Log("[ViewerContentWindowPanelController::OnContentWindowItemClick] id: " + id);
			// WrapSetSelectItemLogic returns true only in the 360 video case, which closes the
			// view; every other outcome, including an unknown id, opens content view.
			bool isClosedContentView = this.WrapSetSelectItemLogic(id);
			if(isClosedContentView)
			{
				this.SetViewMode(ViewerContentWindowPanelController.ViewMode.None);
			}
			else
			{
				this.SetViewMode(ViewerContentWindowPanelController.ViewMode.Content);
			}
		}

		private void OnPDSCreatePublishedWindowEvent(PDSCreatePublishedWindowEvent inEvent)
		{
			Debug.Log("[ViewerContentWindowPanelController::OnPDSCreatePublishedWindowEvent] id: " + inEvent.guid);
			// This event only refreshes an existing item; items are added by the FromOther event.
			this.UpdateItem(inEvent.guid);
		}

		private void OnPDSCreatePublishedWindowFromOtherEvent(PDSCreatePublishedWindowFromOtherEvent inEvent)
		{
			Debug.Log("[ViewerContentWindowPanelController::OnPDSCreatePublishedWindowFromOtherEvent] id: " + inEvent.guid);
			// Adds the window only if no item has that id yet, so a repeated event does not create
			// a second item.
			if (this.FindItemById(inEvent.guid) == null)
			{
				this.AddNewItem(inEvent.guid);
			}
			else
			{
				Debug.Log("[ViewerContentWindowPanelController::OnPDSCreatePublishedWindowFromOtherEvent] Already in queue.");
			}
		}

		private void OnPDSDestroyPublishedWindowEvent(PDSDestroyPublishedWindowEvent inEvent)
		{
			Debug.Log("[ViewerContentWindowPanelController::OnPDSDestroyPublishedWindowEvent] id: " + inEvent.guid);
			this.RemoveItem(inEvent.guid);
		}

		private void OnPDSOtherUserChangeUiScaleEvent(PDSOtherUserChangeUiScaleEvent inEvent)
		{
			Debug.Log("[ViewerContentWindowPanelController::OnPDSOtherUserChangeUiScaleEvent] id: " + inEvent.guid);
			// Only the selected window's scale change is forwarded, as its x component.
			if (this.SelectItem != null && inEvent.guid == this.selectedItemId)
			{
				if(this.scaleItemCallback != null)
				{
					this.scaleItemCallback(inEvent.lossyScale.x);
				}
			}
		}

		//
		// whiteboard event
		//
		private void OnWhiteboardAddLineEvent(WhiteboardAddLineEvent inEvent)
		{
			// Lines added to the selected whiteboard are moved to 2DBigScreen at once, matching
			// what CustomizeWhiteBoardContentWindow did to the existing lines; lines on other
			// boards are left alone.
			if(this.SelectItem != null && this.SelectItem.ContentWindowUiController != null && this.SelectItem.ItemType == "whiteboard" && inEvent.line != null)
			{
				PDSContentWindowWhiteboardController whiteboardController = this.SelectItem.ContentWindowUiController as PDSContentWindowWhiteboardController;
				// selected whiteboard is same with received event
				if (whiteboardController != null && whiteboardController.UID == inEvent.boardId)
				{
					inEvent.line.ChangeLineLayer(LayerMask.NameToLayer("2DBigScreen"));
				}
			}		
		}
		private void OnWhiteboardRemoveLineEvent(WhiteboardRemoveLineEvent inEvent)
		{
			// out of scope
		}
		private void ListenWhiteBoardEvent(bool value)
		{
			// No-op when the requested state is already in effect, so repeated SetViewMode calls
			// with Content do not stack subscriptions.
			if(this.isWhiteBoardEventListening != value)
			{
				this.isWhiteBoardEventListening = value;
				if (value)
				{
					EventBus.StartListeningEvent<WhiteboardAddLineEvent>(new Callback<WhiteboardAddLineEvent>(this.OnWhiteboardAddLineEvent));
					EventBus.StartListeningEvent<WhiteboardRemoveLineEvent>(new Callback<WhiteboardRemoveLineEvent>(this.OnWhiteboardRemoveLineEvent));
				}
				else
				{
					EventBus.StopListeningEvent<WhiteboardAddLineEvent>(new Callback<WhiteboardAddLineEvent>(this.OnWhiteboardAddLineEvent));
					EventBus.StopListeningEvent<WhiteboardRemoveLineEvent>(new Callback<WhiteboardRemoveLineEvent>(this.OnWhiteboardRemoveLineEvent));
				}
			}
		}




		// utils
		private bool IsContentWindowCasting(float scaleValue)
		{
			// cast size
			if(scaleValue == 0.5f || scaleValue == 1.0f || scaleValue == 2.0f || scaleValue == 4.0f || scaleValue == 8.0f)
			{
				// Reached when scaleX is exactly 0.5, 1, 2, 4 or 8, meaning the window is not
				// casting; any other value, such as 1.5 or 3, falls through to true. These five
				// values are exact in binary floating point, so the == tests match them when
				// stored as such.
				return false;
			}
			return true;
		}

		private void DumpItemCountLog()
		{
			if(this.itemList != null)
			{
				Debug.Log("[ViewerContentWindowPanelController::DumpItemCountLog] Item total count:" + this.itemList.Count.ToString());
			}
		}

		private void SetGameObjectActive(GameObject obj, bool value)
		{
			// Skips null objects and calls SetActive only on a real change.
			if(obj != null && obj.activeSelf != value)
			{
				obj.SetActive(value);
			}
		}

		private void UpdateRectSizeDelta(RectTransform rect, Vector2 size)
		{
			if(rect != null)
			{
				rect.sizeDelta = size;
			}
		}
	}
}
