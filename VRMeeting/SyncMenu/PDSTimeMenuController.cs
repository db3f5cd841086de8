/*
 * Shows the current time and date on the time menu, refreshing once a second while enabled and
 * again whenever the language setting changes. The time and AM/PM parts are always formatted in
 * en-US, and the date uses the currently loaded language's culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.PDS;
using VRMeeting.Menu;
using SmartLocalization;

namespace VRMeeting.SyncMenu
{
    public class PDSTimeMenuController : MenuController
    {
        private PDSTimeMenuView timeMenuView;
        /// <summary>
        /// Built once in Awake, so every enable and disable starts and stops this same enumerator.
        /// </summary>
        private IEnumerator updateTimeCoroutine;

        protected override void SetMenuView(MenuView view)
        {
            timeMenuView = view as PDSTimeMenuView;
        }

        protected override void CreateMenuModel() { }

        protected override void Awake()
        {
            base.Awake();

            // Because the enumerator is reused, a restart after a disable continues the same loop
            // instead of starting a new one.
            updateTimeCoroutine = UpdateTimeCoroutine();
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
            UpdateTime(true);
            // The immediate UpdateTime call shows the time at once instead of waiting for the
            // coroutine's first pass.
            StartCoroutine(updateTimeCoroutine);
        }

        private void OnDisable()
        {
            StopCoroutine(updateTimeCoroutine);
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private IEnumerator UpdateTimeCoroutine()
        {
            while (true)
            {
                UpdateTime();
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// The logDebug flag is set only on enable, so the logs don't repeat every second.
        /// </summary>
        private void UpdateTime(bool logDebug = false)
        {
            var currentTime = DateTime.Now;
            var zone = System.TimeZone.CurrentTimeZone;
            string languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

            if (logDebug)
            {
                Debug.Log($"[{nameof(PDSTimeMenuController)}::{nameof(UpdateTime)}] " +
                                      $"Current language code: " + languageCode);
            }

            // "hh" is a 12-hour clock, so 14:05 gives "02:05" and "tt" gives "PM".
            string timeString = currentTime.ToString("hh:mm", new CultureInfo("en-US"));
            string ampmString = currentTime.ToString("tt", new CultureInfo("en-US"));
            // "D" is the long date pattern of the loaded language, so only the date follows the
            // language setting.
            string dateString = currentTime.ToString("D", new CultureInfo(languageCode));

            timeMenuView.SetTimeText(timeString);
            timeMenuView.SetAmPmText(ampmString);
            timeMenuView.SetDateText(dateString);

            if (logDebug)
            {
                Debug.Log($"[{nameof(PDSTimeMenuController)}::{nameof(UpdateTime)}] " +
                                      $"System time: {currentTime.ToString("hh:mm, tt", new CultureInfo("en-US"))}");
                Debug.Log($"[{nameof(PDSTimeMenuController)}::{nameof(UpdateTime)}] " +
                                      $"System time zone hour: {zone.GetUtcOffset(currentTime).Hours}");
            }
        }

        /// <summary>
        /// The new value is not passed on; UpdateTime reads the language again from
        /// LanguageManager, so this only forces a refresh outside the one-second cycle.
        /// </summary>
        private void OnLanguageSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                var newLanguageCode = (string) theEvent.newSettingValue;
                UpdateTime();
            }
        }
    }
}
