/*
 * Keeps a local copy of how many content windows of each kind are open, split into windows created
 * locally and windows received as published. It also holds the published UI map, the network panel
 * count and which object each controller hand is dragging. Every getter fires a query event on
 * EventBus and then returns a field that only the matching return-event handler writes, so callers
 * see whatever value the responder last sent back. The IsOver checks build on those getters and
 * compare single or summed counts against fixed limits. Awake subscribes every handler and
 * OnDestroy removes the same set, so the two lists must stay in step.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting;
using VRMeeting.PDS.UI;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.UI;

namespace VRMeeting
{
    /// <summary>
    /// All counters start at 0 and change only when a return event arrives. Nothing here increments
    /// or decrements them, so each count is only as fresh as the last reply from whatever component
    /// answers the query events.
    /// </summary>
    public class VRMeetingPDSContentWindowNumManager : ManagerComponent<VRMeetingPDSContentWindowNumManager>
    {
        // ---------往VRMeetingPDSContentWindowNumManager中添加新窗口时，添加Event监听相应收、发的窗口事件 及 更新方法-----------
        // Private（本地新建的窗口数量）
        private int privatePicWinNumber = 0;
        private int privatePdfWinNumber = 0;
        private int privatePptWinNumber = 0;
        private int privateMovWinNumber = 0;
        private int privateWebPageWinNumber = 0;
        private int privateVirDesktopWinNumber = 0;

        // Published（发布的窗口数量）
        private int publishedPicWinNumber = 0;
        private int publishedPdfWinNumber = 0;
        private int publishedPptWinNumber = 0;
        private int publishedMovWinNumber = 0;
        private int publishedWebPageWinNumber = 0;
        private int publishedVirDesktopWinNumber = 0;
        private int publishedWhiteboardWinNumber = 0;

        // 本地窗口数量限制（自己新建的窗口）
        private const int privatePicWinNumLimit = 10;
        private const int privatePdfWinNumLimit = 10;
        private const int privatePptWinNumLimit = 10;
        private const int privateMovWinNumLimit = 3;
        private const int privateWebPageWinNumLimit = 5;
        private const int privateVirtualDesktopWinNumLimit = 4;

        // 发布窗口数量限制（收到网络窗口）
        private const int publishedPicWinNumLimit = 5;
        private const int publishedPdfWinNumLimit = 5;
        /// <summary>
        /// Shared cap for published PPT plus published movie windows counted together. With a value
        /// of 1, one window of either kind is enough to reach it.
        /// </summary>
        private const int publishedMovAndPptNumLimit = 1;
        private const int publishedMovNumLimit = 1;
        /// <summary>
        /// Cap on published PPT, published movie and private movie windows counted together,
        /// checked by IsOverPrivateAndPublishedMovNumberLimit.
        /// </summary>
        private const int privateAndPublishedMovWinNumLimit = 3;
        private const int publishedWebpageWinNumLimit = 1;
        private const int publishedVirtualDesktopWinNumLimit = 1;
        /// <summary>
        /// Shared cap for published web page plus published virtual desktop windows, compared with
        /// the sum from GetPublishedWpVdWindowNumber.
        /// </summary>
        private const int publishedWpVdNumLimit = 1;
        private const int publishedWhiteboardWinNumLimit = 5;

        // 只允许抓取一个Ui拖拽（同时抓取两个Ui拖拽将导致Panel来回的抖动）
        private long curRightHandDraggingGoId = 0;
        /// <summary>
        /// Each of these ids holds the instance id of the GameObject that hand is dragging, and 0
        /// means that hand is not dragging. The start handler sets one and the stop handler clears
        /// it.
        /// </summary>
        private long curLeftHandDraggingGoId = 0;

        // 新进入 会议室时，用于在 PDSSystemController 中的 List<GameObject> > publishedUis 中进行查询下载数据
        private Dictionary<string, PDSUiStackObj> publishedUis; // 输入值

        // 网络面板数量
        private int panelNum = 0;    

        /// <summary>
        /// Subscribes one handler per return event. Each handler only stores the value carried by
        /// its event, so a window type whose handler is missing here would keep reporting its
        /// initial 0.
        /// </summary>
        void Awake()
        {
            // Private
            EventBus.StartListeningEvent<PDSReturnPrivatePicWindowNumEvent>(OnPDSReturnPrivatePicWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPrivatePdfWindowNumEvent>(OnPDSReturnPrivatePdfWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPrivatePptWindowNumEvent>(OnPDSReturnPrivatePptWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPrivateMovWindowNumEvent>(OnPDSReturnPrivateMovWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPrivateWebPageWindowNumEvent>(OnPDSReturnPrivateWebPageWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPrivateVirDesktopWindowNumEvent>(OnPDSReturnPrivateVirDesktopWindowNumEvent);

            // Published
            EventBus.StartListeningEvent<PDSReturnPublishedPicWindowNumEvent>(OnPDSReturnPublishedPicWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPublishedPdfWindowNumEvent>(OnPDSReturnPublishedPdfWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPublishedPptWindowNumEvent>(OnPDSReturnPublishedPptWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPublishedMovWindowNumEvent>(OnPDSReturnPublishedMovWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPublishedWebPageWindowNumEvent>(OnPDSReturnPublishedWebPageWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPublishedVirDesktopWindowNumEvent>(OnPDSReturnPublishedVirDesktopWindowNumEvent);
            EventBus.StartListeningEvent<PDSReturnPublishedWhiteboardWindowNumEvent>(OnPDSReturnPublishedWhiteboardWindowNumEvent);

            // 网络面板数量监听
            EventBus.StartListeningEvent<PDSReturnPanelNumEvent>(OnPDSReturnPanelNumEvent);

            // 手柄Ui拖拽
            EventBus.StartListeningEvent<UiStartDragEvent>(OnUiStartDragEvent);
            EventBus.StartListeningEvent<UiStopDragEvent>(OnUiStopDragEvent);

            // PublishedUi信息
            EventBus.StartListeningEvent<PDSReturnPublishedWindowEvent>(OnPDSReturnPublishedWindowEvent);
        }

        /// <summary>
        /// Unsubscribes the same handler set as Awake, passing the same method groups so the bus
        /// can match them. Any handler added to Awake needs its counterpart here so it is not left
        /// registered after the component is gone.
        /// </summary>
        void OnDestroy()
        {
            // Private
            EventBus.StopListeningEvent<PDSReturnPrivatePicWindowNumEvent>(OnPDSReturnPrivatePicWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPrivatePdfWindowNumEvent>(OnPDSReturnPrivatePdfWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPrivatePptWindowNumEvent>(OnPDSReturnPrivatePptWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPrivateMovWindowNumEvent>(OnPDSReturnPrivateMovWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPrivateWebPageWindowNumEvent>(OnPDSReturnPrivateWebPageWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPrivateVirDesktopWindowNumEvent>(OnPDSReturnPrivateVirDesktopWindowNumEvent);

            // Published
            EventBus.StopListeningEvent<PDSReturnPublishedPicWindowNumEvent>(OnPDSReturnPublishedPicWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPublishedPdfWindowNumEvent>(OnPDSReturnPublishedPdfWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPublishedPptWindowNumEvent>(OnPDSReturnPublishedPptWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPublishedMovWindowNumEvent>(OnPDSReturnPublishedMovWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPublishedWebPageWindowNumEvent>(OnPDSReturnPublishedWebPageWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPublishedVirDesktopWindowNumEvent>(OnPDSReturnPublishedVirDesktopWindowNumEvent);
            EventBus.StopListeningEvent<PDSReturnPublishedWhiteboardWindowNumEvent>(OnPDSReturnPublishedWhiteboardWindowNumEvent);

            // 网络面板数量
            EventBus.StopListeningEvent<PDSReturnPanelNumEvent>(OnPDSReturnPanelNumEvent);

            // 手柄Ui拖拽
            EventBus.StopListeningEvent<UiStartDragEvent>(OnUiStartDragEvent);
            EventBus.StopListeningEvent<UiStopDragEvent>(OnUiStopDragEvent);

            // PublishedUi信息
            EventBus.StopListeningEvent<PDSReturnPublishedWindowEvent>(OnPDSReturnPublishedWindowEvent);
        }

        private void OnPDSReturnPrivatePicWindowNumEvent(PDSReturnPrivatePicWindowNumEvent inEvent)
        {
            // Each return handler overwrites its counter with the number sent by the responder,
            // taken as it stands with no range check. That value is what the matching Get method
            // will return next.
            privatePicWinNumber = inEvent.number;
        }

        private void OnPDSReturnPrivatePdfWindowNumEvent(PDSReturnPrivatePdfWindowNumEvent inEvent)
        {
            privatePdfWinNumber = inEvent.number;
        }

        private void OnPDSReturnPrivatePptWindowNumEvent(PDSReturnPrivatePptWindowNumEvent inEvent)
        {
            privatePptWinNumber = inEvent.number;
        }

        private void OnPDSReturnPrivateMovWindowNumEvent(PDSReturnPrivateMovWindowNumEvent inEvent)
        {
            privateMovWinNumber = inEvent.number;
        }

        private void OnPDSReturnPrivateWebPageWindowNumEvent(PDSReturnPrivateWebPageWindowNumEvent inEvent)
        {
            privateWebPageWinNumber = inEvent.number;
        }

        private void OnPDSReturnPrivateVirDesktopWindowNumEvent(PDSReturnPrivateVirDesktopWindowNumEvent inEvent)
        {
            privateVirDesktopWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedPicWindowNumEvent(PDSReturnPublishedPicWindowNumEvent inEvent)
        {
            publishedPicWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedPdfWindowNumEvent(PDSReturnPublishedPdfWindowNumEvent inEvent)
        {
            publishedPdfWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedPptWindowNumEvent(PDSReturnPublishedPptWindowNumEvent inEvent)
        {
            publishedPptWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedMovWindowNumEvent(PDSReturnPublishedMovWindowNumEvent inEvent)
        {
            publishedMovWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedWebPageWindowNumEvent(PDSReturnPublishedWebPageWindowNumEvent inEvent)
        {
            publishedWebPageWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedVirDesktopWindowNumEvent(PDSReturnPublishedVirDesktopWindowNumEvent inEvent)
        {
            publishedVirDesktopWinNumber = inEvent.number;
        }

        private void OnPDSReturnPublishedWhiteboardWindowNumEvent(PDSReturnPublishedWhiteboardWindowNumEvent inEvent)
        {
            publishedWhiteboardWinNumber = inEvent.number;
        }

        // -------------------- 获取窗口数量 --------------------
        // Private
        public int GetPrivatePicWindowNumber()
        {
            // Fires the query first and then reads the field. If the reply is handled during
            // TriggerEvent, the fresh count is returned; otherwise the previous reply comes back,
            // or 0 before any reply. Every other Get method follows the same two steps.
            EventBus.TriggerEvent(new PDSQueryPrivatePicWindowNumEvent());
            return privatePicWinNumber;
        }

        public int GetPrivatePdfWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPrivatePdfWindowNumEvent());
            return privatePdfWinNumber;
        }

        public int GetPrivatePptWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPrivatePptWindowNumEvent());
            return privatePptWinNumber;
        }

        public int GetPrivateMovWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPrivateMovWindowNumEvent());
            return privateMovWinNumber;
        }

        public int GetPrivateWebPageWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPrivateWebPageWindowNumEvent());
            return privateWebPageWinNumber;
        }

        public int GetPrivateVirDesktopWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPrivateVirDesktopWindowNumEvent());
            return privateVirDesktopWinNumber;
        }

        /// <summary>
        /// 本地新建的内容类窗口（不含白板）
        /// </summary>
        /// <returns></returns>
        public int GetPrivateContentWindowsNum()
        {
            // Sums the six private kinds, firing six separate queries. Whiteboards have no private
            // counter, so they are left out. For example, 2 pictures, 1 PDF and 1 movie with the
            // rest at 0 give 4.
            int tempNum = 0;
            tempNum = GetPrivatePicWindowNumber() + GetPrivatePdfWindowNumber() + GetPrivatePptWindowNumber()
            + GetPrivateMovWindowNumber() + GetPrivateWebPageWindowNumber() + GetPrivateVirDesktopWindowNumber();

            return tempNum;
        }

        // Published
        public int GetPublishedPicWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedPicWindowNumEvent());
            return publishedPicWinNumber;
        }

        public int GetPublishedPdfWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedPdfWindowNumEvent());
            return publishedPdfWinNumber;
        }

        public int GetPublishedPptWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedPptWindowNumEvent());
            return publishedPptWinNumber;
        }

        public int GetPublishedMovWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedMovWindowNumEvent());
            return publishedMovWinNumber;
        }

        public int GetPublishedWebPageWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedWebPageWindowNumEvent());
            return publishedWebPageWinNumber;
        }

        public int GetPublishedVirDesktopWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedVirDesktopWindowNumEvent());
            return publishedVirDesktopWinNumber;
        }

        public int GetPublishedWhiteboardWindowNumber()
        {
            EventBus.TriggerEvent(new PDSQueryPublishedWhiteboardWindowNumEvent());
            return publishedWhiteboardWinNumber;
        }

        public int GetPublishedWpVdWindowNumber()
        {
            int tempNum = 0;
            // Adds the published virtual desktop and web page counts, for example 1 + 0 = 1, which
            // IsOverPublishedWpVdNumberLimit compares with its shared cap.
            tempNum = GetPublishedVirDesktopWindowNumber() + GetPublishedWebPageWindowNumber();

            return tempNum;
        }

        /// <summary>
        /// 收到的session网络内容类窗口（含白板）
        /// </summary>
        /// <returns></returns>
        public int GetPublishedContentWindowsNum()
        {
            int tempNum = 0;
            // Sums all seven published kinds, including whiteboards, each read through its own
            // query. For example, 1 PDF, 1 PPT and 2 whiteboards give 4, which is also written to
            // the log.
            tempNum = GetPublishedPicWindowNumber() + GetPublishedPdfWindowNumber() + GetPublishedPptWindowNumber()
            + GetPublishedMovWindowNumber() + GetPublishedWebPageWindowNumber() + GetPublishedVirDesktopWindowNumber()
            + GetPublishedWhiteboardWindowNumber();

            Debug.Log("[VRMeetingPDSContentWindowNumManager][GetPublishedContentWindowsNum] tempNum : " + tempNum);
            return tempNum;
        }

        // -------------------- 数量限制判断 --------------------
        public bool IsOverPrivatePicNumberLimit()
        {
            int picNum = GetPrivatePicWindowNumber();
            // Uses >= so the check turns true once the count reaches the limit, not only beyond
            // it. With the limit of 10, 9 open pictures return false and 10 return true, so the
            // result says whether one more would pass the cap. The other IsOver checks compare the
            // same way.
            return picNum >= privatePicWinNumLimit;
        }

        public bool IsOverPrivatePdfNumberLimit()
        {
            int pdfNum = GetPrivatePdfWindowNumber();
            return pdfNum >= privatePdfWinNumLimit;
        }

        public bool IsOverPrivatePptNumberLimit()
        {
            int pptNum = GetPrivatePptWindowNumber();
            return pptNum >= privatePptWinNumLimit;
        }

        public bool IsOverPrivateWebPageNumberLimit()
        {
            int webPageNum = GetPrivateWebPageWindowNumber();
            return webPageNum >= privateWebPageWinNumLimit;
        }

        public bool IsOverPrivateVirtualDesktopNumberLimit()
        {
            int virtualDesktopNum = GetPrivateVirDesktopWindowNumber();
            return virtualDesktopNum >= privateVirtualDesktopWinNumLimit;
        }

        /// <summary>
        /// 获取SystemController中当前public的UI情况
        /// 【注】可能有执行顺序问题：应在方法前先去获取一下Uis更新值
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, PDSUiStackObj> GetPublishedUis()
        {
            // Fires the retrieve event and returns the dictionary that
            // OnPDSReturnPublishedWindowEvent last stored. It is null until the first reply
            // arrives, so callers must handle that case.
            EventBus.TriggerEvent(new PDSRetrievePublishedWindowEvent());
            return publishedUis;
        }

        private void OnPDSReturnPublishedWindowEvent(PDSReturnPublishedWindowEvent inEvent)
        {
            // Replaces the stored dictionary with the one carried by the event, with no null
            // check.
            publishedUis = inEvent.publishedUis;
        }

        private void OnUiStartDragEvent(UiStartDragEvent inEvent)
        {

            // Records the dragged object's instance id for the hand named by the event. A hand
            // that is neither RIGHT nor LEFT changes nothing. A new start on the same hand
            // replaces the earlier id even if no stop came in between.
            if (Hand.RIGHT == inEvent.Hand)
            {
                curRightHandDraggingGoId = inEvent.DragGo.GetInstanceID();
            }
            else if (Hand.LEFT == inEvent.Hand)
            {
                curLeftHandDraggingGoId = inEvent.DragGo.GetInstanceID();
            }

            Debug.Log("[VRMeetingPDSContentWindowNumManager][OnUiStartDragEvent] curRightHandDraggingGoId : " + curRightHandDraggingGoId.ToString()
            + ", curLeftHandDraggingGoId : " + curLeftHandDraggingGoId.ToString());
        }

        private void OnUiStopDragEvent(UiStopDragEvent inEvent)
        {

            if (Hand.RIGHT == inEvent.Hand)
            {
                // Clears the hand's id no matter which object the stop event names, so the hand
                // then counts as not dragging.
                curRightHandDraggingGoId = 0;
            }
            else if (Hand.LEFT == inEvent.Hand)
            {
                curLeftHandDraggingGoId = 0;
            }

            Debug.Log("[VRMeetingPDSContentWindowNumManager][OnUiStopDragEvent] curRightHandDraggingGoId : " + curRightHandDraggingGoId.ToString()
            + ", curLeftHandDraggingGoId : " + curLeftHandDraggingGoId.ToString());
        }

        // 右手拖拽
        public bool IsRightHandDraggingOtherUi(long inSelfGoId)
        {
            // Returns false when this hand is not dragging at all; otherwise it is true only if
            // the dragged object differs from the caller's id. For example, with 500 stored, a
            // caller passing 500 gets false and one passing 700 gets true, which tells the caller
            // that another UI already holds this hand.
            if (curRightHandDraggingGoId == 0)
            {
                return false;
            }

            return (curRightHandDraggingGoId != inSelfGoId) ? true : false;
        }

        // 左手拖拽
        public bool IsLeftHandDraggingOtherUi(long inSelfGoId)
        {
            // Same rule as the right-hand check, applied to the left hand's stored id.
            if (curLeftHandDraggingGoId == 0)
            {
                return false;
            }

            return (curLeftHandDraggingGoId != inSelfGoId) ? true : false;
        }

        public bool IsOverPublishedPicNumberLimit()
        {
            int picNum = GetPublishedPicWindowNumber();
            return picNum >= publishedPicWinNumLimit;
        }

        public bool IsOverPublishedPdfNumberLimit()
        {
            int pdfNum = GetPublishedPdfWindowNumber();
            // Published picture and PDF windows each have a cap of 5, below the private cap of 10
            // for the same kinds.
            return pdfNum >= publishedPdfWinNumLimit;
        }

        public bool IsOverPublishedPptNumberLimit()
        {
            // PPT and movie share one cap, so this delegates to IsOverPublishedVideoLimit and
            // always gives the same answer as IsOverPublishedMovNumberLimit.
            return IsOverPublishedVideoLimit();
        }

        public bool IsOverPrivateAndPublishedMovNumberLimit()
        { 
            int pptNum = GetPublishedPptWindowNumber();
            int movNum = GetPublishedMovWindowNumber();
            int privateMovNum = GetPrivateMovWindowNumber();

            // Counts published PPT, published movies and private movies together against a cap of
            // 3. For example, 1 published PPT and 2 private movies give 3 and return true, while 1
            // published movie and 1 private movie give 2 and return false. This fires three
            // separate queries.
            return pptNum + movNum + privateMovNum >= privateAndPublishedMovWinNumLimit;
        }

        public bool IsOverPublishedMovNumberLimit()
        {
            return IsOverPublishedVideoLimit();
        }

        private bool IsOverPublishedVideoLimit()
        {
            int pptNum = GetPublishedPptWindowNumber();
            int movNum = GetPublishedMovWindowNumber();
            
            // With a shared cap of 1, a single published PPT or a single published movie already
            // makes this true, so neither kind can be added while the other is open.
            return pptNum + movNum >= publishedMovAndPptNumLimit;
        }

        public bool IsOverPublishedVirtualDesktopNumberLimit()
        {
            int virDesktopNum = GetPublishedVirDesktopWindowNumber();
            // A cap of 1 means one published virtual desktop already makes this true. The web page
            // check below works the same way against its own cap of 1.
            return virDesktopNum >= publishedVirtualDesktopWinNumLimit;
        }

        public bool IsOverPublishedWebpageNumberLimit()
        {
            int webNum = GetPublishedWebPageWindowNumber();
            return webNum >= publishedWebpageWinNumLimit;
        }

        public bool IsOverPublishedWpVdNumberLimit()
        {
            int wpVdNum = GetPublishedWpVdWindowNumber();
            // The web page and virtual desktop counts are summed first, so one published window of
            // either kind reaches the shared cap of 1.
            return wpVdNum >= publishedWpVdNumLimit;
        }

        public bool IsOverPublishedWhiteboardNumberLimit()
        {
            int whiteboardNum = GetPublishedWhiteboardWindowNumber();
            return whiteboardNum >= publishedWhiteboardWinNumLimit;
        }

        public string QueryAndPrintAllWindowsNumber()
        {
            // Each line triggers two queries and reads both counters. The method builds one
            // comma-joined string covering every kind and returns it without writing it to the
            // log.
            string picStr = "Private pic : " + GetPrivatePicWindowNumber().ToString() + ", Published pic : " + GetPublishedPicWindowNumber().ToString();
            string pdfStr = "Private pdf : " + GetPrivatePdfWindowNumber().ToString() + ", Published pdf : " + GetPublishedPdfWindowNumber().ToString();
            string pptStr = "Private ppt : " + GetPrivatePptWindowNumber().ToString() + ", Published ppt : " + GetPublishedPptWindowNumber().ToString();
            string movStr = "Private mov : " + GetPrivateMovWindowNumber().ToString() + ", Published mov : " + GetPublishedMovWindowNumber().ToString();
            string webStr = "Private web : " + GetPrivateWebPageWindowNumber().ToString() + ", Published web : " + GetPublishedWebPageWindowNumber().ToString();
            string virStr = "Private vir : " + GetPrivateVirDesktopWindowNumber().ToString() + ", Published vir : " + GetPublishedVirDesktopWindowNumber().ToString();
            string whiteboardStr = "Published whiteboard : " + GetPublishedWhiteboardWindowNumber().ToString();

            return picStr + ", " + pdfStr + ", " + pptStr + ", " + movStr + ", " + webStr + ", " + virStr + ", " + whiteboardStr;
        }

        /// <summary>
        /// 获取SystemController中当前Panel个数
        /// 【注】可能有执行顺序问题：应在方法前先去获取一下Uis更新值
        /// </summary>
        /// <returns></returns>
        public int GetPanelNum()
        {
            // Fires the panel-count query and returns panelNum, which holds the last number sent
            // back through OnPDSReturnPanelNumEvent and is 0 before any reply.
            EventBus.TriggerEvent(new PDSQueryPanelNumEvent());
            return panelNum;
        }

        private void OnPDSReturnPanelNumEvent(PDSReturnPanelNumEvent inEvent)
        {
            // Stores the panel count from the event's Number field as it stands; GetPanelNum is
            // its only reader.
            panelNum = inEvent.Number;
        }
    }
}
