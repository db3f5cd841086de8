/*
 * Runs the local user's 3D pen and eraser in VR. Trigger, grip and menu commands flip the modes,
 * and Update checks them every frame: it samples the active pen's nib into a Draw3DLine, and when
 * the trigger is released the line is finalized and sent through VRMeetingMultiplayerManager. Each
 * hand owns a DrawTool holding its pen, eraser and commands. SwitchModelInternal registers or
 * unregisters those trigger commands, but only while the tool's shouldUpdate flag is set;
 * DirtyDrawTools raises that flag and the end of Update clears it. Undo and redo move lines
 * between two stacks, blocking new strokes until the network answers, while erased ids are kept so
 * peers can ask for them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// using AirTableModel;
using System.Collections.Concurrent;
using Valve.VR;
using DG.Tweening;
using CommonComponent;
using VRMeeting;
using Photon.Pun.OwnershipTransfer;
using VRMeeting.Multiplayer;
using VRMeeting.Events.Draw3D;
using UnityEngine.UI;
// using DigitalRuby.LightningBolt;
using VRMeeting.Commands;
// using VRMeeting.AvatarSDK;
using ExitGames.UtilityScripts;
using VRMeeting.Events.UI;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Handshake;

namespace Draw3D{
	/// <summary>
	/// Singleton component set up in Awake. It holds the drawing state machine and reacts both to
	/// controller callbacks and to EventBus messages from the network layer.
	/// </summary>
	public class Draw3DDevice : MonoBehaviour {
		
	    public float paletteDisappearTime = 3f;
		float paletteFadeOutElapse = 1000000;
		/// <summary>
		/// Minimum distance, in world units, between two sampled nib points. Draw compares squared
		/// lengths, so 0.01 becomes 0.0001.
		/// </summary>
		public float fecthPointDistanceStep = 0.01f;
		/// <summary>
		/// Passed to AddPoint and OnLineCreated together with simplifiedTolerence to shape the
		/// stored line.
		/// </summary>
		public float smoothPointSegmentLength = 0.01f;
		public float simplifiedTolerence = 0.01f;
		/// <summary>
		/// Longest time, in seconds, between samples while the pen is held still. At 90 fps (about
		/// 0.0111 s per frame) a still pen adds a point every third frame, because 3 × 0.0111 ≥
		/// 0.033.
		/// </summary>
		public float drawingFetchTime = 0.033f;
	    /// <summary>
	    /// Time added up since the last sampled point. Draw and Stop set it back to zero.
	    /// </summary>
	    float drawingFetchStunElapse = 0;
		private float flushDrawingLineTime = 0;
		private float flushDrawingLineInterval = 0.5f;
		/// <summary>
		/// Hand whose trigger was pressed last. It picks the pen that feeds Draw, the eraser that
		/// selects lines, and the hand named in pen broadcasts.
		/// </summary>
		Hand currentActivedHand = Hand.RIGHT;
	    /// <summary>
	    /// Cool-down in seconds used both for erasing and for changing hands; see Update and
	    /// PressDownTriggerButton.
	    /// </summary>
	    float coolDownTime = 0.033f;
	    /// <summary>
	    /// Last chosen color. SetDrawTool applies it again, so a pen attached later still gets the
	    /// current color.
	    /// </summary>
	    Color currentColor = Color.white;

	    public Texture2D highlightMask;
	    public Shader lineShader;
	    public bool useHalfPadToRotateRoulette = false;

	    Dictionary<Hand, DrawTool> _handToDrawToolDic = null;
	    /// <summary>
	    /// Built on first access with exactly one LEFT and one RIGHT entry. Every lookup by Hand
	    /// therefore succeeds, even from property setters that run before Awake.
	    /// </summary>
	    Dictionary<Hand, DrawTool> handToDrawToolDic {
	    	get {
	    		if (_handToDrawToolDic == null) {
	    			_handToDrawToolDic = new Dictionary<Hand, DrawTool>();
		    		_handToDrawToolDic.Add(Hand.LEFT, new DrawTool(Hand.LEFT));
		    		_handToDrawToolDic.Add(Hand.RIGHT, new DrawTool(Hand.RIGHT));
	    		}
	    		return _handToDrawToolDic;
	    	}
	    }

	    /// <summary>
	    /// Lines finished locally, newest on top. Undo peeks the top and only pops it when the
	    /// matching delete confirmation arrives.
	    /// </summary>
	    Stack<Draw3DLine> lineHistory = new Stack<Draw3DLine>();
	    /// <summary>
	    /// Undone lines waiting for redo. It is emptied when a new stroke starts and on every
	    /// clear, so redo only ever replays lines undone since the last stroke.
	    /// </summary>
	    Stack<Draw3DLine> lineUndoStack = new Stack<Draw3DLine>();
	    /// <summary>
	    /// Used as a set of deleted line ids (the value is always 1). It is sent whole to any peer
	    /// that asks for erased lines.
	    /// </summary>
	    Dictionary<string, int> erasedLineIds = new Dictionary<string, int>();

	    static Draw3DDevice instance;

		public static Draw3DDevice Instance {
			get { return instance; }
		}
	    bool isDrawModeOn = false;
	    /// <summary>
	    /// Reads false while a handshake pause is active, which sends Update into its reset branch
	    /// without losing the stored mode.
	    /// </summary>
	    public bool IsDrawModeOn {
			get { return isDrawModeOn && !isPauseState; }
			// Dirtying the tools first lets the next Update register or unregister trigger
			// commands. Turning off also clears isActived, so the next trigger press runs the full
			// hand activation in PressDownTriggerButton again.
			set {
				DirtyDrawTools();
				this.isDrawModeOn = value;
				if (!isDrawModeOn) {
                    isActived = false;
					foreach (Hand hand in handToDrawToolDic.Keys) {
						if (handToDrawToolDic[hand].pen != null) {
							handToDrawToolDic[hand].pen.SetSolid(false);
						}
						if (handToDrawToolDic[hand].eraser != null) {
							handToDrawToolDic[hand].eraser.SetSolid(false);
						}
						VRMeeting.Commands.Command.TriggerHand triggerHand = (hand == Hand.RIGHT) ? Command.TriggerHand.RIGHT : Command.TriggerHand.LEFT;
						VRMeetingControllerHotKeyManager.instance.UnregisterGripButtonCommand(handToDrawToolDic[hand].draw3DGripCommand, triggerHand);
					}
				} else {
					foreach (Hand hand in handToDrawToolDic.Keys) {
						VRMeeting.Commands.Command.TriggerHand triggerHand = (hand == Hand.RIGHT) ? Command.TriggerHand.RIGHT : Command.TriggerHand.LEFT;
						VRMeetingControllerHotKeyManager.instance.RegisterGripButtonCommand(handToDrawToolDic[hand].draw3DGripCommand, triggerHand);
					}
				}
			}
	    }
	    bool isEraserModeOn = false;
	    /// <summary>
	    /// Like IsDrawModeOn, it reads false while paused. Update checks this flag before draw
	    /// mode, so eraser mode wins when both are set.
	    /// </summary>
	    public bool IsEraserModeOn {
	    	get { return isEraserModeOn && !isPauseState; }
	    	set {
	    		DirtyDrawTools();
	    		this.isEraserModeOn = value;
	    	}
	    }

	    public bool EnableSelfFunction {
	    	get { return selfFunctionEnabled; }
	    	// The order matters: DirtyDrawTools runs before the flag drops, so
	    	// DisableSelfDrawingFunctions finds shouldUpdate set. That method calls
	    	// SwitchModelInternal directly, which skips SwitchModel's selfFunctionEnabled check
	    	// and so can still unregister the commands.
	    	set {
	    		DirtyDrawTools();
	    		selfFunctionEnabled = value;
	    		if (!selfFunctionEnabled) {
	    			DisableSelfDrawingFunctions();
	    		}
	    	}
	    }

	    public Color PenColor {
	    	// The right pen is the source of truth. With no right pen attached this reads white,
	    	// even if currentColor differs.
	    	get {
	    		if (handToDrawToolDic[Hand.RIGHT].pen != null) {
	    			return handToDrawToolDic[Hand.RIGHT].pen.penColor;
	    		}
	    		return Color.white;
	    	}
	    	set {
	    		// The color is stored before it is applied, so a hand with no pen yet picks it up
	    		// later through SetDrawTool.
	    		currentColor = value;
	    		handToDrawToolDic[Hand.LEFT].pen?.SetColor(value);
	    		handToDrawToolDic[Hand.RIGHT].pen?.SetColor(value);
	    	}
	    }

	    /// <summary>
	    /// Tells SwitchModelInternal whether a command change is needed, and delivers pen and
	    /// eraser models to SetDrawTool through the callback registered in OnEnable.
	    /// </summary>
	    [SerializeField] private PDSDraw3DDeviceHelper deviceHelper;
	    /// <summary>
	    /// Creates, serializes, deletes, clears and re-activates the line objects.
	    /// </summary>
	    [SerializeField] private PDSDrawLinesHelper linesHelper;
        private bool selfFunctionEnabled = false;

	    /// <summary>
	    /// True while the active hand's trigger is held. A press on the other hand is ignored until
	    /// it is released.
	    /// </summary>
	    bool isTriggerOn = false;
	    bool isDrawing = false;
	    /// <summary>
	    /// Erase cool-down: it becomes true when an erase attempt starts and Update clears it once
	    /// Time.time reaches erasingCoolDownTime.
	    /// </summary>
	    bool isErasing = false;
	    /// <summary>
	    /// Set by a hand switch. It blocks erasing for coolDownTime so the switching press does not
	    /// delete a line right away.
	    /// </summary>
	    bool isEraserHandChanging = false;
	    /// <summary>
	    /// isClearing covers the time between sending a clear and MyClearCompletedEvent.
	    /// isGettingWhenClearing remembers that a state fetch was asked for during that time.
	    /// </summary>
	    bool isClearing = false;
	    bool isGettingWhenClearing = false;
	    bool isControllerPointToUI = false;
	    bool isLeftEraserPointToUI = false;
	    bool isRightEraserPointToUI = false;
	    bool isActived = false;
	    /// <summary>
	    /// While either flag is set, Draw, Undo, Redo and erasing are all blocked until the network
	    /// confirms or reports an error.
	    /// </summary>
	    bool isUndoing = false;
	    bool isRedoing = false;
	    float erasingCoolDownTime = 0;
	    float handChangingCoolDownTime = 0;
	    Draw3DLine currentLine = null;
	    bool showUpdateDeviceFunction = false;
	    bool isHostControlLockDraw = false;
	    bool isPauseState = false;

	    /// <summary>
	    /// Last sampled nib point. It is null at the start of a stroke, so the first point is
	    /// always taken.
	    /// </summary>
	    Vector3? prePosition = null;

		// for controller raycast test
		private int pointingUIMask;

		VRMeeting.Commands.Draw3DMenuCommand draw3DMenuCommand;

		DrawTool GetDrawToolBySide(bool isRight) {
            return handToDrawToolDic[GetHandBySide(isRight)];
        }

		Hand GetHandBySide(bool isRight) {
			return isRight ? Hand.RIGHT : Hand.LEFT;
		}
		
		/// <summary>
		/// Both hands' draw and erase trigger commands route to the same press handlers. Which one
		/// acts is chosen in Update from IsEraserModeOn, not from the command that fired.
		/// </summary>
		void Awake() {
			instance = this;
			pointingUIMask = LayerMask.GetMask(new string[] {"DraggableUi", "MyOwnDraggableUi"});
			foreach (DrawTool tool in handToDrawToolDic.Values) {
				Draw3DTriggerCommand draw3DTriggerDrawCommand = tool.draw3DTriggerDrawCommand;
				draw3DTriggerDrawCommand.TriggerPressDownCallback += PressDownTriggerButton;
				draw3DTriggerDrawCommand.TriggerPressUpCallback += PressUpTriggerButton;

				Draw3DTriggerCommand draw3DTriggerEraseCommand = tool.draw3DTriggerEraseCommand;
				draw3DTriggerEraseCommand.TriggerPressDownCallback += PressDownTriggerButton;
				draw3DTriggerEraseCommand.TriggerPressUpCallback += PressUpTriggerButton;
				tool.draw3DTriggerEraseCommand.isEraserModeOn = true;

				Draw3DGripCommand draw3DGripCommand = tool.draw3DGripCommand;
				draw3DGripCommand.pressDownCallback += PressDownGripButton;
			}
			// Menu presses toggle draw mode through PressDownMenuButton.
			draw3DMenuCommand = new Draw3DMenuCommand();
			draw3DMenuCommand.MenuPressDownCallback += PressDownMenuButton;
		}

		void Start() {
			// Asks the other players for their pen state once at startup. OnDraw3DPenRequestComing
			// is the matching reply path on their side.
			if (VRMeetingMultiplayerManager.instance != null) {
				VRMeetingMultiplayerManager.instance.SendDraw3DPenRequestMessage();
			}
		}
		void OnEnable() {
			EventBus.StartListeningEvent<MySetCompletedEvent>(OnMySetCompleted);
			EventBus.StartListeningEvent<MyRedoCompletedEvent>(OnMyRedoCompleted);
			EventBus.StartListeningEvent<MyClearCompletedEvent>(OnMyClearCompleted);
			EventBus.StartListeningEvent<MyDeleteCompletedEvent>(OnMyDeleteCompleted);
			EventBus.StartListeningEvent<GetDraw3DStateResultEvent>(OnGetDraw3DState);
			EventBus.StartListeningEvent<Draw3DErrorEvent>(ErrorFromEvent);
			EventBus.StartListeningEvent<GetDraw3DDataEvent>(OnOthersDraw3DDataComing);
			EventBus.StartListeningEvent<DeleteDraw3DDataEvent>(OnOthersDeleteLinesComing);
			EventBus.StartListeningEvent<ClearDraw3DDataEvent>(OnOthersClearAllUserLinesComing);
			EventBus.StartListeningEvent<AutoDestroyEvent>(OnAutoDestroy);
			EventBus.StartListeningEvent<DrawingLineDataEvent>(OnOthersDraw3DLineData);
			EventBus.StartListeningEvent<RequestErasedLineEvent>(OnRequestErasedLineComing);
			EventBus.StartListeningEvent<RespondErasedLineEvent>(OnRespondErasedLineComing);
			EventBus.StartListeningEvent<RequestDrawingPenEvent>(OnDraw3DPenRequestComing);
			EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
			EventBus.StartListeningEvent<CloseDrawMenuEvent>(OnDrawMenuClose);
			EventBus.StartListeningEvent<ClearDrawingLineEvent>(OnClearDrawingLine);
			EventBus.StartListeningEvent<SelectDrawingColorEvent>(OnSelectDrawingColor);
			EventBus.StartListeningEvent<HostControlBeRequestedToLock3dDrawingEvent>(OnHostControlBeRequestedToLock3dDrawingEvent);
			EventBus.StartListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);
			DebugGUIMenuManager.RegisterGUIMenuFunc("3DDrawing", UpdateGUIMenu);
			// The helper hands each side's pen and eraser to the private SetDrawTool overload.
			deviceHelper.RegisterControllerModelCallback(SetDrawTool);
			// VRMeetingAppLifeCycleManager.instance is used without a null check here, so it must
			// exist before this component is enabled.
			VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.Draw3D, OnPause);
			// Forces the next Update to redo command registration for both hands.
			DirtyDrawTools();
		}

        private void OnDisable()
        {
			EventBus.StopListeningEvent<MySetCompletedEvent>(OnMySetCompleted);
			EventBus.StopListeningEvent<MyRedoCompletedEvent>(OnMyRedoCompleted);
			EventBus.StopListeningEvent<MyClearCompletedEvent>(OnMyClearCompleted);
			EventBus.StopListeningEvent<MyDeleteCompletedEvent>(OnMyDeleteCompleted);
			EventBus.StopListeningEvent<GetDraw3DStateResultEvent>(OnGetDraw3DState);
			EventBus.StopListeningEvent<Draw3DErrorEvent>(ErrorFromEvent);
			EventBus.StopListeningEvent<GetDraw3DDataEvent>(OnOthersDraw3DDataComing);
			EventBus.StopListeningEvent<DeleteDraw3DDataEvent>(OnOthersDeleteLinesComing);
			EventBus.StopListeningEvent<ClearDraw3DDataEvent>(OnOthersClearAllUserLinesComing);
			EventBus.StopListeningEvent<AutoDestroyEvent>(OnAutoDestroy);
			EventBus.StopListeningEvent<DrawingLineDataEvent>(OnOthersDraw3DLineData);
			EventBus.StopListeningEvent<RequestErasedLineEvent>(OnRequestErasedLineComing);
			EventBus.StopListeningEvent<RespondErasedLineEvent>(OnRespondErasedLineComing);
			EventBus.StopListeningEvent<RequestDrawingPenEvent>(OnDraw3DPenRequestComing);
			EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoom);
			EventBus.StopListeningEvent<CloseDrawMenuEvent>(OnDrawMenuClose);
			EventBus.StopListeningEvent<ClearDrawingLineEvent>(OnClearDrawingLine);
			EventBus.StopListeningEvent<SelectDrawingColorEvent>(OnSelectDrawingColor);
			EventBus.StopListeningEvent<HostControlBeRequestedToLock3dDrawingEvent>(OnHostControlBeRequestedToLock3dDrawingEvent);
			EventBus.StopListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);
			DebugGUIMenuManager.UnregisterGUIMenuFunc("3DDrawing");
			deviceHelper.UnregisterControllerModelCallback();
			// Checked for null here, unlike in OnEnable, so disabling works even without the
			// lifecycle manager.
			if (VRMeetingAppLifeCycleManager.instance != null) {
				VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.Draw3D, OnPause);
			}

			DirtyDrawTools();
		}

        /// <summary>
        /// Clears both pointing flags and marks both tools for update. SwitchModelInternal does
        /// nothing unless shouldUpdate is set, and Update clears it at the end of each frame. Any
        /// state change that needs commands re-registered must call this before or during the next
        /// Update.
        /// </summary>
        void DirtyDrawTools() {
			handToDrawToolDic[Hand.RIGHT].isPointingUI = false;
			handToDrawToolDic[Hand.LEFT].isPointingUI = false;
			handToDrawToolDic[Hand.RIGHT].shouldUpdate = true;
			handToDrawToolDic[Hand.LEFT].shouldUpdate = true;
		}

		/// <summary>
		/// Callback overload from the device helper. Both pen and eraser must be non-null because
		/// their gameObject is read.
		/// </summary>
		void SetDrawTool(bool isRight, Draw3DPen pen, Draw3DEraser eraser) {
			SetDrawTool(isRight, pen.gameObject, pen, eraser.gameObject, eraser);
		}

		public void SetDrawTool(bool isRight, GameObject penObj, Draw3DPen pen, GameObject eraserObj, Draw3DEraser eraser) {
			Hand hand = isRight ? Hand.RIGHT : Hand.LEFT;
			DrawTool tool = handToDrawToolDic[hand];
			tool.penObj = penObj;
			tool.pen = pen;
			tool.eraserObj = eraserObj;
			tool.eraser = eraser;
			// Goes through the PenColor setter so both pens, including the one just attached, get
			// currentColor.
			PenColor = currentColor;
		}

	    GameObject GetAudioObjectByCurrentActiveHand() {
	    	return GetAudioObject(currentActivedHand);
	    }

		GameObject GetAudioObject(Hand hand) {
			return GetAudioObject(hand == Hand.RIGHT);
		}
		/// <summary>
		/// Gives the object sent with start and stop drawing events: the hand's pen object when one
		/// is attached, otherwise that side's controller object from VRSystem.
		/// </summary>
		GameObject GetAudioObject(bool isRight) {
			DrawTool tool = GetDrawToolBySide(isRight);
			if (tool.penObj != null) {
				return tool.penObj;
			} else {
				if (!isRight) {
					return VRSystem.instance.LeftControllerManager.ControllerObj;
				} else {
					return VRSystem.instance.RightControllerManager.ControllerObj;
				}
			}
		}
	    
	    void OnAutoDestroy(AutoDestroyEvent evt) {
	    }

	    void OnPause(bool pauseState) {
	        // On resume, a pending clear postpones the state fetch until OnMyClearCompleted;
	        // otherwise the state is fetched now and the current pen state is broadcast.
	        if (!pauseState) {
				if (isClearing) {
					isGettingWhenClearing = true;
				} else {
					if (VRMeetingMultiplayerManager.instance != null) {
						VRMeetingMultiplayerManager.instance.GetDraw3DState();
						VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(IsDrawModeOn, PenColor, IsEraserModeOn, currentActivedHand);
					}
				}
	        } else {
	            if (VRMeetingMultiplayerManager.instance != null)
	            {
	                // While paused, peers are told the pen is off with both modes false, whatever
	                // the local flags say.
	                VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(false, PenColor, false, currentActivedHand);
	            }
	        }
	    }

		void OnHostControlBeRequestedToLock3dDrawingEvent (HostControlBeRequestedToLock3dDrawingEvent inEvent) {
			Debug.Log($"[Draw3DDevice][OnHostControlBeRequestedToLock3dDrawingEvent] lock : {inEvent.isLock}");
			isHostControlLockDraw = inEvent.isLock;
			if (inEvent.isLock) {
				// Locking finishes any stroke in progress through Stop, which still sends the
				// line.
				if (isDrawing) {
					Stop();
					return;
				}
			} else {
				Debug.Log($"[Draw3DDevice][OnHostControlBeRequestedToLock3dDrawingEvent] Eanble all lines");
				// Unlocking re-activates every line the helper holds.
				linesHelper.ActivateAllLines();
			}
		}

		/// <summary>
		/// Runs one of three branches each frame (eraser mode, draw mode, or neither), then handles
		/// the cool-downs and clears the tools' shouldUpdate flags.
		/// </summary>
		void Update() {
			// Without a VR system, an open stroke is closed and the frame ends early, leaving
			// shouldUpdate flags as they are.
			if (VRSystem.instance == null) {
				if (isDrawing) {
					Stop();
				}
				return;
			}
		
			if (IsEraserModeOn)
			{
				// With bothHand true this turns the pen command off on both sides before the
				// erasers are considered, so one hand never has both trigger commands registered.
				SwitchModel(false, Hand.RIGHT, true, false);
				isControllerPointToUI = false;
				Draw3DEraser selfEraser = handToDrawToolDic[currentActivedHand].eraser;
                selfEraser?.SelectLine();
				CheckPointingUI(Hand.RIGHT, ref isRightEraserPointToUI);
				// The eraser command is enabled only on hands not pointing at draggable UI. The
				// right hand is checked before the left.
				SwitchModel(!isRightEraserPointToUI, Hand.RIGHT, false, true);

				CheckPointingUI(Hand.LEFT, ref isLeftEraserPointToUI);
	            SwitchModel(!isLeftEraserPointToUI, Hand.LEFT, false, true);

				// Erasing needs a held trigger and no undo or redo in flight.
				if (isTriggerOn && !isUndoing && !isRedoing)
	            {
					bool doNotErase = false;
					if (currentActivedHand == Hand.RIGHT && isRightEraserPointToUI)
	                {
						doNotErase = true;
						Debug.Log("[Draw3DDevice::doNotErase] Right");	
	                }

					if (currentActivedHand == Hand.LEFT && isLeftEraserPointToUI)
	                {
						doNotErase = true;
						Debug.Log("[Draw3DDevice::doNotErase] Left");	
	                }	
					
					if (!doNotErase) {
		                // Example: a press at t = 1.000 sends one delete and sets the cool-down to
		                // 1.033. The frames before that only keep isErasing set, and a hand switch
		                // also blocks erasing for its own cool-down.
		                if (!isErasing && !isEraserHandChanging) {
		                    Draw3DLine line = selfEraser.SelectedLine;
		                    if (line != null && !line.IsDeleting)
		                    {
		                        // IsDeleting keeps the same line from being sent for deletion
		                        // again while its request is pending. line.OnDeletingFailed is the
		                        // failure callback.
		                        line.IsDeleting = true;
		                        if (VRMeetingMultiplayerManager.instance != null)
		                        {
		                            VRMeetingMultiplayerManager.instance.SendDraw3DDeleteMessage(line.lineId, line.OnDeletingFailed);
		                        } else {
		                        	Debug.Log("[Draw3DDevice::doNotErase] VRMeetingMultiplayerManager null");	
		                        }
		                    } else {
	                        	Debug.Log("[Draw3DDevice::doNotErase] No selected line");	
		                    }
		                }	
					} 

	                // isErasing starts the cool-down even when erasing was skipped for UI
	                // pointing.
	                if (!isErasing)
	                {
	                    isErasing = true;
	                    erasingCoolDownTime = Time.time + coolDownTime;
	                }
	            }	
			} 
			else if (IsDrawModeOn)
			{
				// Turns off the eraser command on both hands before the pen commands are handled.
				SwitchModel(false, Hand.RIGHT, true, true);
				isLeftEraserPointToUI = false;
				isRightEraserPointToUI = false;
				// Keeps the inactive hand's pen command in step with whether that hand points at
				// UI.
				HandleTheOtherHand();

				Transform primaryController = null;
				if (currentActivedHand == Hand.RIGHT) {
					if (VRMeetingAvatarManager.instance != null && VRMeetingAvatarManager.instance.SelfAvatar != null) {
						primaryController = VRMeetingAvatarManager.instance.SelfAvatar.rightController;
					}
				} else {
					if (VRMeetingAvatarManager.instance != null && VRMeetingAvatarManager.instance.SelfAvatar != null) {
						primaryController = VRMeetingAvatarManager.instance.SelfAvatar.leftController;
					}
				}

		        // Pointing state is only refreshed while the trigger is up. A stroke therefore
		        // does not stop if the ray crosses UI partway through.
		        if (!isTriggerOn)
		        {
					bool isOtherPointingUI = false;
					Hand otherHand = currentActivedHand == Hand.RIGHT ? Hand.LEFT : Hand.RIGHT;
					CheckPointingUI(currentActivedHand, ref isControllerPointToUI);
					CheckPointingUI(otherHand, ref isOtherPointingUI);
		            SwitchModel(!handToDrawToolDic[Hand.RIGHT].isPointingUI, Hand.RIGHT, false, false);
					SwitchModel(!handToDrawToolDic[Hand.LEFT].isPointingUI, Hand.LEFT, false, false);

		            if (isDrawing)
		            {
		                Stop();
		            }
		        }
		        else if (!isControllerPointToUI || isDrawing)
		        {
					Draw();
		        }
			}
	        else
	        {
	            // Neither mode is on: all transient flags are reset and both pen and eraser
	            // commands are turned off on both hands.
	            isTriggerOn = false;
	            isDrawing = false;
	            isErasing = false;
	            isEraserHandChanging = false;
				isClearing = false;
				isGettingWhenClearing = false;
				isControllerPointToUI = false;
				isLeftEraserPointToUI = false;
				isRightEraserPointToUI = false;
	            
	            SwitchModel(false, Hand.RIGHT, true, false);
				SwitchModel(false, Hand.RIGHT, true, true);
	        }

	        // Cool-downs end once Time.time reaches their stored deadline.
	        if (isErasing && Time.time >= erasingCoolDownTime)
	        {
	            isErasing = false;
	        }

	        if (isEraserHandChanging && Time.time >= handChangingCoolDownTime)
	        {
	            isEraserHandChanging = false;
	        }

	        // Clearing the flags here limits command re-registration to frames where something
	        // dirtied the tools or a pointing state changed.
	        handToDrawToolDic[Hand.RIGHT].shouldUpdate = false;
			handToDrawToolDic[Hand.LEFT].shouldUpdate = false;
	    }

		/// <summary>
		/// Casts a ray of length 1000 from the hand's controller position against pointingUIMask.
		/// With no avatar or controller the result is false. A change in the result marks the tool
		/// for update, so SwitchModel calls later in the same frame act on it.
		/// </summary>
		void CheckPointingUI(Hand hand, ref bool checkPointing) {
 			Transform controllerTransform = null;         	
			if (hand == Hand.RIGHT) {
				if (VRMeetingAvatarManager.instance != null && VRMeetingAvatarManager.instance.SelfAvatar != null) {
					controllerTransform = VRMeetingAvatarManager.instance.SelfAvatar.rightController;
				}
			} else {
				if (VRMeetingAvatarManager.instance != null && VRMeetingAvatarManager.instance.SelfAvatar != null) {
					controllerTransform = VRMeetingAvatarManager.instance.SelfAvatar.leftController;
				}
			}

			if (controllerTransform == null) {
				checkPointing = false;
			} else {
				checkPointing = Physics.Raycast(controllerTransform.position, controllerTransform.position + controllerTransform.forward * 1000, 1000, pointingUIMask);
			}

			if (handToDrawToolDic[hand].isPointingUI != checkPointing) {
				handToDrawToolDic[hand].isPointingUI = checkPointing;
				handToDrawToolDic[hand].shouldUpdate = true;				
			}
		}

		/// <summary>
		/// VRMeetingMultiplayerManager.instance is used without a null check here, so it must exist
		/// when the menu closes.
		/// </summary>
		void OnDrawMenuClose(CloseDrawMenuEvent closeDrawMenuEvent) {
	        VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(IsDrawModeOn, PenColor, IsEraserModeOn, currentActivedHand);
		}

		/// <summary>
		/// Ignored while self functions are disabled. TouchStart pauses drawing and closes any open
		/// stroke; any other touch state resumes it.
		/// </summary>
		void OnHandshakeSyncEvent(HandshakeSyncEvent inEvent) {
			if (!selfFunctionEnabled) {
				return;
			}
			isPauseState = inEvent.touchState == VRMeeting.AvatarCollider.TouchState.TouchStart;
			if (isPauseState && isDrawing) {
				Stop();
			}
			DirtyDrawTools();
	    }

		/// <summary>
		/// Debug menu button that clears the local user's lines and tells the room.
		/// </summary>
		void UpdateGUIMenu() {
			if (GUILayout.Button("ClearAllLines")) {
				ClearAllUserLines();
			}
		}

		/// <summary>
		/// Returns the active hand's pen nib point, or null when that hand has no pen. Draw then
		/// adds no point that frame.
		/// </summary>
		Vector3? GetCurrentPoint()
	    {
	    	DrawTool tool = handToDrawToolDic[currentActivedHand];
			if (tool.pen != null) {
				return tool.pen.GetNibPoint();
			}
			return null;
		}

		/// <summary>
		/// Handles only the hand that is not active. This branch runs in draw mode, so
		/// IsEraserModeOn is false and the call toggles that hand's pen command.
		/// VRMeetingAvatarManager.instance must be non-null here.
		/// </summary>
		void HandleTheOtherHand() {
			if (VRMeetingAvatarManager.instance.SelfAvatar == null) {
				return;
			}
			bool isPointingUI = false;
			if (currentActivedHand == Hand.RIGHT) {
				Transform controllerTransform = VRMeetingAvatarManager.instance.SelfAvatar.leftController;
				if ((VRSystem.instance.LeftControllerManager != null ? VRSystem.instance.LeftControllerManager.ControllerObj : null) != null) {
					isPointingUI = Physics.Raycast(controllerTransform.position, controllerTransform.position + controllerTransform.forward * 1000, 1000, LayerMask.GetMask(new string[] {"DraggableUi", "MyOwnDraggableUi"}));
				}
			} else {
				Transform controllerTransform = VRMeetingAvatarManager.instance.SelfAvatar.rightController;
				if ((VRSystem.instance.RightControllerManager != null ? VRSystem.instance.RightControllerManager.ControllerObj : null) != null) {
					isPointingUI = Physics.Raycast(controllerTransform.position, controllerTransform.position + controllerTransform.forward * 1000, 1000, LayerMask.GetMask(new string[] {"DraggableUi", "MyOwnDraggableUi"}));
				}
			}
			SwitchModel(!isPointingUI, currentActivedHand == Hand.RIGHT ? Hand.LEFT : Hand.RIGHT, false, IsEraserModeOn);
		}

		/// <summary>
		/// Turns off both pen and eraser commands on both hands.
		/// </summary>
		void DisableSelfDrawingFunctions()
	    {
	        DisableDrawingFunctionOneDeviceHelper(true);
	        DisableDrawingFunctionOneDeviceHelper(false);
		}

		/// <summary>
		/// Does nothing unless this tool is marked dirty and deviceHelper reports a change is
		/// needed. The cmdRegistered flags on pen and eraser stop a command from being registered
		/// or unregistered twice. Both pen and eraser must be attached, since both flags are read.
		/// </summary>
		void SwitchModelInternal(bool isOn, bool isRight, bool useEraserObj)
		{
			DrawTool tool = GetDrawToolBySide(isRight);
			if (!tool.shouldUpdate) {
				return;
			}
			Hand handId = isRight ? Hand.RIGHT : Hand.LEFT;

	    	Draw3DTriggerCommand drawCommand = tool.draw3DTriggerDrawCommand;
	    	Draw3DTriggerCommand eraseCommand = tool.draw3DTriggerEraseCommand;
			VRMeeting.Commands.Command.TriggerHand triggerHand = isRight ? Command.TriggerHand.RIGHT : Command.TriggerHand.LEFT;
	        if (deviceHelper.ShouldUpdateDrawCommands(isOn, isRight, useEraserObj))
	        {
	        	deviceHelper.PreProcessUpdateDrawCommands(isOn, isRight, useEraserObj);

	            if (isOn)
	            {
	                // Switching on registers the chosen trigger command and unregisters the other,
	                // so only one trigger action is active per hand.
	                EventBus.TriggerEvent(new DrawingPenEnableEvent(handId));

	                if (useEraserObj)
	                {
	                    if (!tool.eraser.cmdRegistered)
	                    {
	                        VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(eraseCommand, triggerHand);
	                        tool.eraser.cmdRegistered = true;
	                    }
	                    if (tool.pen.cmdRegistered)
	                    {
	                        VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(drawCommand, triggerHand);
	                        tool.pen.cmdRegistered = false;
	                    }
	                }
	                else
	                {
	                    if (!tool.pen.cmdRegistered)
	                    {
	                        VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(drawCommand, triggerHand);
	                        tool.pen.cmdRegistered = true;
	                    }
	                    if (tool.eraser.cmdRegistered)
	                    {
	                        VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(eraseCommand, triggerHand);
	                        tool.eraser.cmdRegistered = false;
	                    }
	                }

	                if (VRMeetingMultiplayerManager.instance != null)
	                {
	                    // The broadcast names currentActivedHand, not the hand being switched.
	                    VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(true, PenColor, useEraserObj, currentActivedHand);
	                }
	            }
	            else
	            {
					paletteFadeOutElapse = 1000000;

	                EventBus.TriggerEvent(new DrawingPenDisableEvent(handId));

					// Calls PressUpTriggerButton for this hand directly. If it was the active hand
					// the trigger counts as released, so Update closes any open stroke, and
					// DirtyDrawTools keeps later switches in this frame working.
					drawCommand.TriggerPressUpCallback(handId);
	                if (useEraserObj)
	                {
	                    if (tool.eraser.cmdRegistered)
	                    {
	                        VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(eraseCommand, triggerHand);
	                        tool.eraser.cmdRegistered = false;
	                    }
	                }
	                else
	                {
	                    if (tool.pen.cmdRegistered) {
	                        VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(drawCommand, triggerHand);
	                        tool.pen.cmdRegistered = false;
	                    }
	                }

	                if (VRMeetingMultiplayerManager.instance != null) {
	                    VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(false, PenColor, useEraserObj, currentActivedHand);
	                }
	            }
	        }
		}

	    /// <summary>
	    /// Turns off the eraser command first, then the pen command, for one side.
	    /// </summary>
	    void DisableDrawingFunctionOneDeviceHelper(bool isRight)
	    {
			SwitchModelInternal(false, isRight, true);
			SwitchModelInternal(false, isRight, false);
	    }

	    /// <summary>
	    /// Does nothing while self functions are disabled. With bothHand true both sides are
	    /// switched; otherwise only handId's side is.
	    /// </summary>
	    void SwitchModel(bool isOn, Hand handId, bool bothHand, bool useEraserObj)
	    {
            if (!selfFunctionEnabled)
            {
				return;
			}
            if (bothHand || handId == Hand.RIGHT)
            {
				SwitchModelInternal(isOn, true, useEraserObj);
			}
            if (bothHand || handId == Hand.LEFT)
            {
				SwitchModelInternal(isOn, false, useEraserObj);
			}
			return;
	    }

	    /// <summary>
	    /// Called every frame while the trigger is held in draw mode. It adds nib points to
	    /// currentLine when the pen has moved far enough or enough time has passed.
	    /// </summary>
	    void Draw()
	    {
	        if (isUndoing || isRedoing)
	        {
	            return;
	        }
	        // First frame of a stroke: the start event is raised, with listener exceptions
	        // swallowed, and the redo stack is emptied because a new line makes redo history
	        // stale.
	        if (!isDrawing)
	        {
				try {
					EventBus.TriggerEvent(new StartDrawingEvent(GetAudioObjectByCurrentActiveHand()));
				} catch {
				}

				lineUndoStack.Clear();
	        }
	        isDrawing = true;
	        drawingFetchStunElapse += Time.deltaTime;
	        if (currentLine == null)
	        {
	            // The line is created lazily and takes the pen color at the moment the stroke
	            // starts.
	            currentLine = linesHelper.Create3DLine(PenColor);
	        }
            Vector3? point = GetCurrentPoint();
			// Points with z above 999 are skipped.
			if (point != null && point.Value.z <= 999) {
	            // Example with the defaults: a 0.02 move gives 0.0004 ≥ 0.0001 and the point is
	            // taken at once; a 0.005 move gives 0.000025, so the point waits until
	            // drawingFetchStunElapse reaches 0.033.
	            if (prePosition == null || (point.Value - prePosition.Value).sqrMagnitude >= fecthPointDistanceStep * fecthPointDistanceStep ||
	                drawingFetchStunElapse >= drawingFetchTime)
	            {
                    currentLine.AddPoint(point.Value, true, simplifiedTolerence, smoothPointSegmentLength);
	                prePosition = point;
	                drawingFetchStunElapse = 0;
					if (flushDrawingLineTime < Time.time) {

						flushDrawingLineTime = Time.time + flushDrawingLineInterval;
					}
	            }
			}
	    }

	    /// <summary>
	    /// Closes the open stroke: raises the stop event, simplifies the line and adds its bounding
	    /// box, sends it, then pushes it onto lineHistory so it can be undone.
	    /// </summary>
	    void Stop()
	    {
			EventBus.TriggerEvent(new StopDrawingEvent(GetAudioObjectByCurrentActiveHand()));
	        isDrawing = false;
	        drawingFetchStunElapse = 0;
	        if (currentLine != null)
	        {
                currentLine.OnLineCreated(true, simplifiedTolerence, smoothPointSegmentLength);
				currentLine.AddBoundingBox();
                if (VRMeetingMultiplayerManager.instance != null)
	            {
	                // For a new stroke both flags are false. ClearAllUserLines sets the first flag
	                // and Redo sets the second.
	                VRMeetingMultiplayerManager.instance.SendDraw3DMessage(linesHelper.Serialize(currentLine), ErrorWhenAddingLine, false, false, currentLine.lineId);
	            }
	        }
	        prePosition = null;
	        lineHistory.Push(currentLine);
	        currentLine = null;
	    }
	    
	    void OnMySetCompleted(MySetCompletedEvent evt)
        {
		}
	    
	    /// <summary>
	    /// Only starts when nothing else is in progress. The top line is peeked, not popped; it
	    /// moves to lineUndoStack in OnMyDeleteCompleted once the server confirms that id, or
	    /// isUndoing is cleared by ErrorWhenUndo.
	    /// </summary>
	    void Undo()
	    {
	        if (isDrawing || isUndoing || isRedoing)
	        {
	            return;
	        }

            Draw3DLine line = null;
            if (lineHistory.Count <= 0)
            {
                return;
            }
            isUndoing = true;
	        line = lineHistory.Peek();
            if (line != null)
                {
	            line.IsDeleting = true;
	            VRMeetingMultiplayerManager.instance.SendDraw3DDeleteMessage(line.lineId, ErrorWhenUndo);
	        }
        }

	    /// <summary>
	    /// Sends the top undone line again with the redo flag set. The line stays on lineUndoStack,
	    /// and isRedoing blocks further actions until it is cleared.
	    /// </summary>
	    void Redo()
	    {
	        if (isDrawing || isUndoing || isRedoing)
	        {
	            return;
	        }

            Draw3DLine line = null;
            if (lineUndoStack.Count <= 0)
            {
                return;
            }
            isRedoing = true;
	        line = lineUndoStack.Peek();
            if (line != null)
            {
	            VRMeetingMultiplayerManager.instance.SendDraw3DMessage(linesHelper.Serialize(line), ErrorWhenRedo, false, true, line.lineId);
	        }
        }

	    void OnMyRedoCompleted(MyRedoCompletedEvent evt)
	    {
		}
	    
	    /// <summary>
	    /// Clears every line through the helper and empties both history stacks. A stroke in
	    /// progress is handed back to the helper afterwards, so it survives the clear.
	    /// </summary>
	    void ClearAllLines()
	    {
	    	linesHelper.ClearAllLines(currentLine);
			
			lineHistory.Clear();
	        lineUndoStack.Clear();
	        if (currentLine != null)
	        {
	            linesHelper.AddLine(currentLine, false);
	        }
	    }

	    /// <summary>
	    /// Deletes the line locally and records its id once, whether the delete came from this user
	    /// or a peer.
	    /// </summary>
	    void DeleteLine(string lineId) {
			linesHelper.DeleteLine(lineId);
	        if (!erasedLineIds.ContainsKey(lineId))
            {
	            erasedLineIds.Add(lineId, 1);
	        }
	    }

	    [ContextMenu("Clear All User Lines")]
	    public void ClearAllUserLines()
	    {
	        // isClearing stays true until MyClearCompletedEvent, which defers any state fetch
	        // asked for in between.
	        isClearing = true;
	        ClearAllLines();
	        if (VRMeetingMultiplayerManager.instance != null)
	        {
	            VRMeetingMultiplayerManager.instance.SendDraw3DMessage("", Error, true, false, "");
	        }
	    }
	    
	    void OnMyClearCompleted(MyClearCompletedEvent evt)
	    {
            isClearing = false;
            // Runs a state fetch that was asked for while the clear was pending.
            if (isGettingWhenClearing)
            {
                isGettingWhenClearing = false;
                VRMeetingMultiplayerManager.instance.GetDraw3DState();
            }
		}
	    
	    void OnOthersClearAllUserLinesComing(ClearDraw3DDataEvent evt)
	    {
	        ClearAllLines();
		}
	    
	    void OnMyDeleteCompleted(MyDeleteCompletedEvent evt)
	    {
            // A confirmed delete may belong to an eraser stroke rather than the pending undo. Only
            // a matching id finishes the undo; otherwise the popped line goes back and the undo
            // keeps waiting.
            if (isUndoing)
            {
                Draw3DLine line = lineHistory.Pop();
                if (line.lineId == evt.lineId)
                {
                    isUndoing = false;
                    lineUndoStack.Push(line);
                }
                else
                {
                    lineHistory.Push(line);
                }
            }
	        
	        // Every confirmed delete, whether from undo or the eraser, is applied locally and
	        // recorded.
	        DeleteLine(evt.lineId);
		}
	    
	    void OnOthersDeleteLinesComing(DeleteDraw3DDataEvent evt)
	    {
			DeleteLine(evt.lineId);
		}

	    void OnRequestErasedLineComing(RequestErasedLineEvent evt)
	    {
	        if (VRMeetingMultiplayerManager.instance != null)
	        {
	            // Replies only to the requesting player, with every id this client has erased.
	            VRMeetingMultiplayerManager.instance.SendDraw3DLocalErasedRespondMessage(evt.senderPlayerId, erasedLineIds);
	        }
		}

	    void OnRespondErasedLineComing(RespondErasedLineEvent evt)
	    {
	        // Ids arrive separated by spaces: "a b" deletes two lines. An empty string still
	        // yields one empty id, which is passed on too.
	        string[] ids = evt.lineIds.Split(' ');
	        for (int i = 0; i < ids.Length; i++)
	        {
	            DeleteLine(ids[i]);
	        }
	    }

	    void OnClearDrawingLine(ClearDrawingLineEvent theEvent)
	    {
	        ClearAllUserLines();
	    }

	    void OnSelectDrawingColor(SelectDrawingColorEvent theEvent) {
	    	// A color chosen from the menu goes to both pens through PenColor.
	    	PenColor = theEvent.color;
	    }

	    void OnOthersDraw3DLineData(DrawingLineDataEvent theEvent)
	    {
	    }
	    
	    void GetOthersLinesFromDatabase(VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData)
	    {
		}
	    
	    void OnOthersDraw3DDataComing(GetDraw3DDataEvent evt)
	    {
	        GetOthersLinesFromDatabase(evt.inData);
		}
	    
	    void GetAllLinesFromDatabase(VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent inData)
	    {
		}
	    
	    void OnGetDraw3DState(GetDraw3DStateResultEvent evt)
	    {
	        GetAllLinesFromDatabase(evt.inData);
	        // After the room state arrives, peers are asked for their erased ids; the answers come
	        // back in OnRespondErasedLineComing.
	        VRMeetingMultiplayerManager.instance.SendDraw3DLocalErasedRequestMessage();
	    }
	    
	    void Error(string errorLog)
        {
	        Debug.LogError("Draw3DDevice: " + errorLog);
		}
	    
	    void ErrorWhenAddingLine(string errorLog)
        {
		}
	    
	    /// <summary>
	    /// Clearing isUndoing on failure lets the user try undo again.
	    /// </summary>
	    void ErrorWhenUndo(string errorLog)
	    {
	        Error(errorLog);
	        isUndoing = false;
		}
	    
	    /// <summary>
	    /// Clearing isRedoing on failure unblocks drawing and further undo or redo.
	    /// </summary>
	    void ErrorWhenRedo(string errorLog)
	    {
	        ErrorWhenAddingLine(errorLog);
	        isRedoing = false;
		}
	    
	    void ErrorFromEvent(Draw3DErrorEvent evt)
	    {
	        Error(evt.errorLog);
		}
	    
	    void OnDraw3DPenRequestComing(RequestDrawingPenEvent evt)
	    {
	        if (VRMeetingMultiplayerManager.instance != null)
	        {
	            // Sends this client's pen state only to the player who asked.
	            VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(IsDrawModeOn, PenColor, IsEraserModeOn, currentActivedHand, evt.senderPlayerId);
	        }
		}

	    /// <summary>
	    /// After rejoining, the own pen state is broadcast and everyone else's is requested.
	    /// </summary>
	    void OnPlayerReJoinedRoom(VRMeeting.Events.Multiplayer.PlayerReJoinedRoomEvent theEvent)
	    {
	        if (VRMeetingMultiplayerManager.instance != null)
	        {
	            VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(IsDrawModeOn, PenColor, IsEraserModeOn, currentActivedHand);
	            VRMeetingMultiplayerManager.instance.SendDraw3DPenRequestMessage();
	        }
	    }

	    /// <summary>
	    /// The IsDrawModeOn setter also registers or unregisters the grip commands.
	    /// </summary>
	    void PressDownMenuButton()
	    {
	        IsDrawModeOn = !IsDrawModeOn;
	    }

	    void PressDownTriggerButton(Hand handId)
	    {
	        // A press while a trigger is already held, including the other hand's, is ignored.
	        if (isTriggerOn)
	        {
	            return;
	        }
	        // Runs when the hand changes or on the first press after draw mode was turned on.
	        if (currentActivedHand != handId || !isActived)
	        {
				Hand anotherHand = handId == Hand.RIGHT ? Hand.LEFT : Hand.RIGHT;
				DrawTool primaryTool = handToDrawToolDic[handId];
				DrawTool anotherTool = handToDrawToolDic[anotherHand];

				EventBus.TriggerEvent(new StopDrawingEvent(GetAudioObject(Hand.LEFT)));

                // The pressed hand's pen and eraser are made solid and the other hand's are not,
                // and the other eraser lets go of its selected line.
                primaryTool.eraser?.SetSolid(true);
                anotherTool.eraser?.SetSolid(false);
                    
                anotherTool.eraser?.ReleaseSelectedLine();

				primaryTool.pen?.SetSolid(true);
                anotherTool.pen?.SetSolid(false);

				Transform primaryController = handId == Hand.RIGHT ? VRMeetingAvatarManager.instance.SelfAvatar.rightController : VRMeetingAvatarManager.instance.SelfAvatar.leftController;
                Transform controllerTransform = (VRMeetingAvatarManager.instance != null && VRMeetingAvatarManager.instance.SelfAvatar != null) ? primaryController : null;
				
				// Pointing is computed here for the new hand because Update only refreshes it
				// while the trigger is up. Draw decides from this value whether the stroke may
				// start.
				if (controllerTransform == null) {
					isControllerPointToUI = false;
				} else {
					isControllerPointToUI = Physics.Raycast(controllerTransform.position, controllerTransform.position + controllerTransform.forward * 1000, 1000, LayerMask.GetMask(new string[] {"DraggableUi", "MyOwnDraggableUi"}));
				}

				// Starts the hand-change cool-down, which blocks erasing for coolDownTime after
				// the switch.
				if (!isEraserHandChanging)
	            {
	                isEraserHandChanging = true;
	                handChangingCoolDownTime = Time.time + coolDownTime;
				}

	            if (VRMeetingMultiplayerManager.instance != null)
	            {
                    VRMeetingMultiplayerManager.instance.SendDraw3DPenMessage(IsDrawModeOn, PenColor, IsEraserModeOn, handId);
	            }
	        }
            isActived = true;
	        isTriggerOn = true;
	        currentActivedHand = handId;

            // Marks both tools dirty so the next Update re-evaluates command registration for the
            // new active hand.
            DirtyDrawTools();
        }
	    
	    void PressUpTriggerButton(Hand handId)
	    {
            // A release counts only for the active hand. It also ends both cool-downs, so the next
            // press can erase at once.
            if (currentActivedHand == handId)
            {
                isTriggerOn = false;
                isErasing = false;
                isEraserHandChanging = false;
	            
                DirtyDrawTools();
	        }
		}
	    
	    void PressDownGripButton(Hand handId)
	    {
                // The grip toggles eraser mode only in draw mode with no trigger held, and raises
                // an event for the hotkey press.
                if (IsDrawModeOn && !isTriggerOn)
                {
	                IsEraserModeOn = !IsEraserModeOn;
                    EventBus.TriggerEvent(new EraserHotKeyPressEvent());
                }
            return;
		}
	}
}
