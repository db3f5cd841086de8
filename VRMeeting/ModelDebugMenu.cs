/*
 * Draws an immediate-mode debug panel in the top left corner, with buttons that drive the meeting
 * app without a headset. The buttons open the main menu, press the first file browser button found
 * as the right hand, and open a file by the index typed in. Others scale the first model to 1x or
 * 2x and close the model. Each control sits 45 pixels below the one before it.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting;
using VRMeeting.Events.UI;
using VRMeeting.Events.Gizmo3D;
using VRMeeting.Events.ModelInteraction;
using VRMeeting.Gizmo3D;
using VRMeeting.Menu;

public class ModelDebugMenu : MonoBehaviour
{
    private MainMenuDevice mainMenuDevice;
    public int fileIndex;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a MainMenuDevice on the same GameObject, or the Open Menu button fails on a null
        // reference.
        mainMenuDevice = GetComponent<MainMenuDevice>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnGUI()
    {
        int buttonY = 10;

        if (GUI.Button(new Rect(10, buttonY, 150, 40), "Open Menu"))
        {
            mainMenuDevice.OpenCloseGenieMenu();
            VRMeetingControllerHotKeyManager.instance.DisableTouchPad();
        }

        buttonY += 45;
        if (GUI.Button(new Rect(10, buttonY, 150, 40), "Open File Browser"))
        {
            var filebrowswers = FindObjectsOfType<FileBrowserGenieButtonController>();
            if (filebrowswers.Length > 0)
            {
                filebrowswers[0].OnButtonPressed(CommonComponent.Hand.RIGHT, new CommonComponent.InputInfo());
            }
        }

        buttonY += 45;
        // The field accepts at most 25 characters, and its text is parsed back into fileIndex on
        // every OnGUI pass.
        fileIndex = System.Convert.ToInt32(GUI.TextField(new Rect(10, buttonY, 100, 20), fileIndex.ToString(), 25));
        buttonY += 45;
        if (GUI.Button(new Rect(10, buttonY, 150, 40), "Open file"))
        {
            var fileBrowswer = FindObjectsOfType<FileBrowserController>();
            if (fileBrowswer.Length > 0)
            {
                fileBrowswer[0].OpenFile(fileIndex);
            }
        }

        buttonY += 45;
        if (GUI.Button(new Rect(10, buttonY, 150, 40), "Scale 1x"))
        {
            // Always scales the first registered model, so ModelControl.modelControls must hold at
            // least one entry.
            EventBus.TriggerEvent(new ScaleModelEvent("", ModelControl.modelControls[0].gameObject, 1));
        }

        buttonY += 45;
        if (GUI.Button(new Rect(10, buttonY, 150, 40), "Scale 2x"))
        {
            EventBus.TriggerEvent(new ScaleModelEvent("", ModelControl.modelControls[0].gameObject, 2));
        }

        buttonY += 45;
        if (GUI.Button(new Rect(10, buttonY, 150, 40), "Close Model"))
        {
            EventBus.TriggerEvent(new CloseModelCommandEvent(true));
        }
    }
}
