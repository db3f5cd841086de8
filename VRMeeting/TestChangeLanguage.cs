/*
 * Draws two on-screen buttons that switch the interface language to US English or Traditional
 * Chinese. Each one also raises a settings-changed event carrying the chosen language code.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting;
using VRMeeting.Events.PDS;
using SmartLocalization;

public class TestChangeLanguage : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 40), "English"))
        {
            // Despite its name, this holds the code this button picks, and the same code goes to
            // both the manager and the event.
            string defaultLanguage = "en-US";
            LanguageManager.Instance.ChangeLanguage(defaultLanguage);
            EventBus.TriggerEvent(new PDSSettingsChangedEvent(SettingsItemId.Language, defaultLanguage));
        }

        if (GUI.Button(new Rect(10, 50, 150, 40), "繁體中文"))
        {
            string defaultLanguage = "zh-TW";
            LanguageManager.Instance.ChangeLanguage(defaultLanguage);
            EventBus.TriggerEvent(new PDSSettingsChangedEvent(SettingsItemId.Language, defaultLanguage));
        }
    }
}
