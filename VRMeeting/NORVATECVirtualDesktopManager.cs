/*
 * Mirrors each captured Windows monitor into a resized, mipmapped RenderTexture and lets callers
 * send mouse input to a monitor by its position in the list. Desktop windows found by UwcManager
 * are filtered, queued for high-priority capture and passed to the custom texture manager. That
 * manager's added and removed events then add or drop a GrabMonitorClass entry. Update blits each
 * entry's capture into its RenderTexture only while DisplayMonitor has raised its usage count.
 * Every public method takes a monitorId that is an index into grabMonitors. Removing an entry
 * shifts the later ones down, so callers' ids can change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using uWindowCapture;
using uDesktopDuplication;
using WindowsInput.Native;

public class NORVATECVirtualDesktopManager : MonoBehaviour
{
    private static NORVATECVirtualDesktopManager norvatecVirtualDesktopManager;

    /// <summary>
    /// Looks the component up lazily and caches it; Unity's overloaded bool test treats a destroyed
    /// component as false, so after the cached one is destroyed the next call searches the scene
    /// again and logs an error and returns null if none is found.
    /// </summary>
    public static NORVATECVirtualDesktopManager instance
    {
        get
        {
            if (!norvatecVirtualDesktopManager)
            {
                norvatecVirtualDesktopManager = FindObjectOfType(typeof(NORVATECVirtualDesktopManager)) as NORVATECVirtualDesktopManager;
            }

            if (!norvatecVirtualDesktopManager)
            {
                Debug.LogError("There need to be one active NORVATECVirtualDesktopManager script on a GameObject in your scene.");
                return null;
            }
            return norvatecVirtualDesktopManager;
        }
    }

    /// <summary>
    /// Raised with the window texture's desktopIndex, not with the position in grabMonitors that
    /// the public methods take.
    /// </summary>
    private Action<int> OnDesktopTextureCapturedEvent;

    [SerializeField]
    private CustomUwcWindowTextureManager customUwcWindowTextureManager;
    [SerializeField]
    private Material blitTextureMaterial;
    private float timer = 0f;
    /// <summary>
    /// One entry per captured monitor, in the order the texture manager reported them; the list
    /// index is the monitorId used by every public method.
    /// </summary>
    private List<GrabMonitorClass> grabMonitors = new List<GrabMonitorClass>();

    private void Start()
    {
        // On non-Windows platforms no listeners are added, and OnDestroy repeats the same check so
        // it only removes listeners that Start registered.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer)
        {
            return;
        }

        UwcManager.onDesktopAdded.AddListener(OnDesktopAdded);
        UwcManager.onDesktopRemoved.AddListener(OnDesktopRemoved);
        customUwcWindowTextureManager.onWindowTextureAdded.AddListener(OnWindowTextureAdded);
        customUwcWindowTextureManager.onWindowTextureRemoved.AddListener(OnWindowTextureRemoved);
    }

    private void OnDestroy()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer)
        {
            return;
        }

        UwcManager.onDesktopAdded.RemoveListener(OnDesktopAdded);
        UwcManager.onDesktopRemoved.RemoveListener(OnDesktopRemoved);
        customUwcWindowTextureManager.onWindowTextureAdded.RemoveListener(OnWindowTextureAdded);
        customUwcWindowTextureManager.onWindowTextureRemoved.RemoveListener(OnWindowTextureRemoved);
    }

    private void OnDesktopAdded(UwcWindow window)
    {
        // Only visible, top-level desktop windows are accepted; child windows and hidden or
        // non-desktop windows are ignored.
        if (window.parentWindow != null) return;
        if (!window.isVisible) return;
        if (!window.isDesktop) return;

        Debug.Log("[NORVATECVirtualDesktop] : Detect monitor window with id " + window.id);
        // High capture priority is requested before the texture manager takes the window.
        window.RequestCapture(CapturePriority.High);
        customUwcWindowTextureManager.AddWindowTexture(window);
    }

    private void OnDesktopRemoved(UwcWindow window)
    {
        customUwcWindowTextureManager.RemoveWindowTexture(window);
    }

    private void OnWindowTextureAdded(CustomUwcWindowTexture customUwcWindowTexture)
    {
        // Picks a size with about 1280×720 pixels that keeps the monitor's aspect ratio: 1920×1080
        // gives height floor(sqrt(921600/1.778)) = 720 and width round(1.778·720) = 1280, while
        // 2560×1080 gives height 623 and width 1477.
        int publishedTextureHeight = Mathf.FloorToInt(Mathf.Sqrt(1280 * 720 / ((float)customUwcWindowTexture.window.rawWidth / customUwcWindowTexture.window.rawHeight)));
        RenderTexture renderTexture = new RenderTexture(Mathf.RoundToInt(((float)customUwcWindowTexture.window.rawWidth / customUwcWindowTexture.window.rawHeight) * publishedTextureHeight), publishedTextureHeight, 0, RenderTextureFormat.ARGB32);
        // Automatic mip generation is off while mips exist, so Update calls GenerateMips itself
        // after each blit.
        renderTexture.autoGenerateMips = false;
        renderTexture.useMipMap = true;
        renderTexture.anisoLevel = 4;
        renderTexture.Create();

        Debug.LogFormat("[NORVATECVirtualDesktopManager] : Create pubished texture for monitor {0}, width - {1}, height - {2}", customUwcWindowTexture.desktopIndex, renderTexture.width, renderTexture.height);

        // A new entry starts with no users, no private window, no content object and unpublished,
        // so nothing is blitted until DisplayMonitor is called.
        GrabMonitorClass newMonitor = new GrabMonitorClass(renderTexture,0,false,null,false,customUwcWindowTexture);
        grabMonitors.Add(newMonitor);
        OnDesktopTextureCapturedEvent?.Invoke(customUwcWindowTexture.desktopIndex);
    }

    private void OnWindowTextureRemoved(CustomUwcWindowTexture customUwcWindowTexture)
    {
        // Removes only the first entry that holds this window texture, and every later monitorId
        // shifts down by one.
        for (int i = 0; i < grabMonitors.Count; i++)
        {
            if (grabMonitors[i].windowTexture == customUwcWindowTexture)
            {
                grabMonitors.RemoveAt(i);
                return;
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < grabMonitors.Count; i++)
        {
            // Only indices 0 to 4 are refreshed, so entries beyond the fifth keep their last
            // contents.
            if (i <= 4)
            {
                // Blitting is skipped for invalid captures and for monitors nobody displays, which
                // keeps the per-frame GPU work limited to monitors in use.
                if (grabMonitors[i].windowTexture.isValid && grabMonitors[i].usedCount > 0)
                {
                    Graphics.Blit(grabMonitors[i].windowTexture.getTexture, grabMonitors[i].renderTexture, blitTextureMaterial);
                    grabMonitors[i].renderTexture.GenerateMips();
                }
            }

        }
    }

    /// <summary>
    /// Uses the monitor's rectangle in virtual-screen pixels, inclusive on all four edges, so for a
    /// monitor at rawX 1920 with width 1920 a cursor at x 3840 counts as inside it.
    /// </summary>
    private bool IsCursorInDesktop(int index,Point cursorPoint)
    {
        int desktopLeft = grabMonitors[index].windowTexture.window.rawX;
        int desktopTop = grabMonitors[index].windowTexture.window.rawY;
        int desktopRight = grabMonitors[index].windowTexture.window.rawX + grabMonitors[index].windowTexture.window.rawWidth;
        int desktopBottom = grabMonitors[index].windowTexture.window.rawY + grabMonitors[index].windowTexture.window.rawHeight;

        if((cursorPoint.x >= desktopLeft && cursorPoint.x <= desktopRight) && (cursorPoint.y >= desktopTop && cursorPoint.y <= desktopBottom))
        {
            return true;
        }

        return false;
    }

    public void ListenDesktopCapturedEvent(Action<int> callback)
    {
        OnDesktopTextureCapturedEvent += callback;
    }
    public void RemoveDesktopCapturedEvent(Action<int> callback)
    {
        OnDesktopTextureCapturedEvent -= callback;
    }

    /// <summary>
    /// The range check covers grabMonitors, but validity is read from UwcManager.FindDesktop with
    /// the same number.
    /// </summary>
    public bool isMonitorAvailable(int monitorId)
    {
        return (monitorId < grabMonitors.Count && monitorId >= 0 && UwcManager.FindDesktop(monitorId).isValid);
    }

    public RenderTexture GetMonitorRenderTexture(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].renderTexture;
        }
        return null;
    }
    public RenderTexture GetSelfMonitorRenderTexture(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].renderTexture;
        }
        return null;
    }

    public int GetMonitorWidth(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].windowTexture.window.rawWidth;
        }
        return -1;
    }

    public int GetMonitorHeight(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].windowTexture.window.rawHeight;
        }
        return -1;
    }

    /// <summary>
    /// Each call adds one user; the RenderTexture is refreshed in Update while the count stays
    /// above zero.
    /// </summary>
    public void DisplayMonitor(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            grabMonitors[monitorId].isGrabTexture = true;
            grabMonitors[monitorId].usedCount++;
        }
    }

    /// <summary>
    /// Decrements only while isGrabTexture is set, and clears the flag when the count reaches zero,
    /// so extra calls cannot push the count below zero.
    /// </summary>
    public void UnDisplayMonitor(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            if (grabMonitors[monitorId].isGrabTexture)
            {
                grabMonitors[monitorId].usedCount--;
                if (grabMonitors[monitorId].usedCount == 0)
                {
                    grabMonitors[monitorId].isGrabTexture = false;
                }
            }
        }
    }

    /// <summary>
    /// Reports at most four monitors even when more entries exist.
    /// </summary>
    public int GetMonitorsCount()
    {
        if (grabMonitors.Count >= 4)
        {
            return 4;
        }
        else
        {
            return grabMonitors.Count;
        }
    }

    public bool IsPrivateWindowOpened(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].isOpenPrivateWindow;
        }
        return false;
    }

    public void SetPrivateWindow(int monitorId,bool isOpen)
    {
        if(monitorId < grabMonitors.Count && monitorId >= 0)
        {
            grabMonitors[monitorId].isOpenPrivateWindow = isOpen;
        }
    }

    public void SetMonitorPublish(int monitorId, bool isPublished)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            grabMonitors[monitorId].isPublished = isPublished;
        }
    }

    public bool GetIsPublicByMonitorId(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].isPublished;
        }
        return false;
    }
    
    /// <summary>
    /// Returns the cursor relative to the monitor's top-left corner, e.g. cursor (2000, 100) on a
    /// monitor at (1920, 0) gives (80, 100); a cursor on another monitor or a bad id also gives (0,
    /// 0), which looks the same as the corner.
    /// </summary>
    public Vector2 GetCursorPositionByMonitorId(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            Point cursorPoint = UwcManager.GetCursorPosition();
            if(IsCursorInDesktop(monitorId,cursorPoint))
            {
                return new Vector2(cursorPoint.x - grabMonitors[monitorId].windowTexture.window.rawX, cursorPoint.y - grabMonitors[monitorId].windowTexture.window.rawY);
            }
            return Vector2.zero;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Turns monitor-local pixels into virtual-screen pixels by adding the monitor's raw origin,
    /// e.g. (80, 100) on a monitor at (1920, 0) moves the cursor to (2000, 100); the mouse methods
    /// below use the same conversion.
    /// </summary>
    public void SetCursorPositionByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.setCursorPos(X, Y);
        }
    }

    public void SetMouseLeftDownByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.sendMouseLeftDown(X, Y);
        }
    }

    public void SetMouseLeftUpByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.sendMouseLeftUp(X, Y);
        }
    }
    public void SetMouseRightDownByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.sendMouseRightDown(X, Y);
        }
    }

    public void SetMouseRightUpByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.sendMouseRightUp(X, Y);
        }
    }

    public void SetMouseWheelUpByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.sendMouseWheelUp(X, Y);
        }
    }

    public void SetMouseWheelDownByMonitorId(int monitorId, int x, int y)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            int X = x + grabMonitors[monitorId].windowTexture.window.rawX;
            int Y = y + grabMonitors[monitorId].windowTexture.window.rawY;
            uDesktopDuplication.Utility.sendMouseWheelDown(X, Y);
        }
    }

    public void SetContentWindowObj(int monitorId, GameObject obj)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            grabMonitors[monitorId].rootObj = obj;
        }
    }

    /// <summary>
    /// SetContentWindowObj must have stored an object for this monitor first, since rootObj starts
    /// as null.
    /// </summary>
    public int GetMonitorInstanceIdByMonitorId(int monitorId)
    {
        if (monitorId < grabMonitors.Count && monitorId >= 0)
        {
            return grabMonitors[monitorId].rootObj.GetInstanceID();
        }
        return -1;
    }

    /// <summary>
    /// Has no range check, so the id must already be valid or the list indexer throws.
    /// </summary>
    public Vector2 GetMonitorTopLeftPositionByMonitorId(int monitorId)
    {
        return new Vector2(grabMonitors[monitorId].windowTexture.window.rawX, grabMonitors[monitorId].windowTexture.window.rawY);
    }
    /// <summary>
    /// Holds the state for one monitor: its published RenderTexture, the usage count and flags set
    /// through the manager, the optional content root object and the capture it copies from.
    /// </summary>
    public class GrabMonitorClass
    {
        public RenderTexture renderTexture;
        public int usedCount;
        public bool isOpenPrivateWindow;
        public GameObject rootObj;
        public bool isGrabTexture;
        public bool isPublished;
        public CustomUwcWindowTexture windowTexture;

        public GrabMonitorClass(RenderTexture renderTexture,int usedCount, bool isOpenPrivateWindow, GameObject rootObj,bool isPublished, CustomUwcWindowTexture windowTexture)
        {
            this.renderTexture = renderTexture;
            this.usedCount = usedCount;
            this.isOpenPrivateWindow = isOpenPrivateWindow;
            this.rootObj = rootObj;
            this.isPublished = isPublished;
            this.windowTexture = windowTexture;
        }

    }
}
