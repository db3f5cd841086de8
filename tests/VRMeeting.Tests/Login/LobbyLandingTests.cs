/*
 * Checks the lobby landing after a real sign-in. Each test adds an account through SocialManager,
 * signs in through the login menu and waits until CheckCalibrationDataState is reached. It then
 * forces the app into NewLobbyLandingState and presses buttons there. The first two tests follow
 * the settings, recalibrate and edit-height buttons to their menus and states. The last test sets
 * the machine time zone and picks a date, then checks which week the meeting list shows and how
 * its day title is formatted. Dispose restores TZ, signs out and disposes the world.
 */
using System;
using System.Linq;
using CommonComponent;
using TMPro;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using UnityEngine;
using VRMeeting.Menu;
using Xunit;

namespace VRMeeting.Tests.Login
{
    /// <summary>The lobby landing's settings and recalibrate buttons and its meeting list's dates, Ann signed in.</summary>
    public class LobbyLandingTests : IDisposable
    {
        private readonly LoginWorld world = new LoginWorld();
        /// <summary>
        /// TZ is read before any test changes it, so Dispose can put it back; if it was unset this
        /// is null, and setting null removes the variable again.
        /// </summary>
        private readonly string zone = Environment.GetEnvironmentVariable("TZ");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            // TimeZoneInfo caches the local zone; without clearing the cache, the next test would
            // keep the zone this class set.
            TimeZoneInfo.ClearCachedData();
            SocialManager.instance.AccountSignOut();
            world.Dispose();
        }

        [Fact]
        public void SettingsButtonOpensTheSettingsMenuAndRecalibrateGoesToTheCalibration()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            // The 1800 bound covers the sign-in round trip to the web service.
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            // Both arguments name the landing state, so the app jumps straight there and skips the
            // height and calibration steps.
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);

            SignInTests.Press(UnityEngine.Object.FindObjectOfType<NewLobbyLandingController>(), "SettingBtn");
            // The settings menu is detected through its helper rather than by finding a
            // controller.
            Assert.True(UnityHost.RunUntil(() => PDSSettingsMenuHelper.IsSettingsMenuExist(), 100));

            SignInTests.Press(UnityEngine.Object.FindObjectOfType<NewLobbyLandingController>(), "RecalibrateBtn");
            // The current state goes into the failure message, so a stall shows where the flow
            // stopped.
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyCalibrationState, 600), "stuck in " + world.App.State);
        }

        [Fact]
        public void EditHeightButtonAsksTheHeightSavesItAndGoesToTheCalibration()
        {
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);

            SignInTests.Press(UnityEngine.Object.FindObjectOfType<NewLobbyLandingController>(), "EditHeightBtn");
            HeightInformationMenuController height = null;
            Assert.True(UnityHost.RunUntil(() => (height = UnityEngine.Object.FindObjectOfType<HeightInformationMenuController>()) != null, 100));
            // The edit height button moves the state machine to EditHeightState by the time its
            // menu appears.
            Assert.Equal(VRMeetingStateEnum.EditHeightState, world.App.State);
            // The text box is pressed inside Type, so the keyboard that press opens receives the
            // typed digits.
            SignInTests.Type(() => SignInTests.Press(height, "heightTextbox"), "180");
            SignInTests.Press(height, "confirmBtn");
            Assert.True(UnityHost.RunUntil(() => world.App.State == VRMeetingStateEnum.NewLobbyCalibrationState, 600), "stuck in " + world.App.State);
            // The height is typed in centimetres and saved in metres: 180 becomes 1.8, compared to
            // 3 decimal places.
            Assert.Equal(1.8f, VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight, 3);
        }

        [Fact]
        public void AChosenDateListsTheMeetingsOfTheWeekFromThatDay()
        {
            // The machine's zone is one whose offset today is not its 1970 one (-10:40 then, +14 now).
            Environment.SetEnvironmentVariable("TZ", "Pacific/Kiritimati");
            // Clearing the cache makes DateTime.Today and the DateTimeOffset below use the new
            // zone.
            TimeZoneInfo.ClearCachedData();
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            SignInTests.SignIn(SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
            // Ten days on: past the week the list shows from today.
            DateTime later = DateTime.Today.AddDays(10);
            // This is 10:00 local time on that day, as Unix seconds; new DateTimeOffset(DateTime)
            // takes the local offset for that date, which in this zone is not the 1970 one.
            long at = new DateTimeOffset(later.AddHours(10)).ToUnixTimeSeconds();
            // The room runs from 10:00 to 10:30 that day, 1800 seconds later.
            world.Server.AddRoom("555003", "h-7", "p-7", "bob-2", at, at + 1800, "Quarterly plan");
            // A night shift from the evening before runs into that day.
            world.Server.AddRoom("555004", "h-8", "p-8", "bob-2", at - 11 * 3600, at - 9 * 3600, "Night shift");
            Assert.True(UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
            int lists = 0;
            // Counting list updates lets each wait below tell the first list, built from today,
            // from the list for the picked date.
            EventBus.StartListeningEvent<Events.Agenda.AgendaRoomListUpdateEvent>(e => lists++);
            world.App.GoTo(VRMeetingStateEnum.NewLobbyLandingState, VRMeetingStateEnum.NewLobbyLandingState);
            NewLobbyLandingController landing = UnityEngine.Object.FindObjectOfType<NewLobbyLandingController>();
            // The meeting card is found by its title text, inactive texts included;
            // SingleOrDefault fails the test if two cards show that title.
            Func<MeetingsController> plan = () => landing.GetComponentsInChildren<MeetingsController>().SingleOrDefault(m => m.GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == "Quarterly plan"));
            // The first list covers the week from today, so a meeting ten days on is not in it.
            Assert.True(UnityHost.RunUntil(() => lists == 1, 1800));
            Assert.Null(plan());

            // The date the user picks (the landing raises this for today; no date picker is in the tree): its week.
            EventBus.TriggerEvent(new NewLobbySelectDateEvent(later));
            // The second list starts at the picked date, so the meeting lands in the first day
            // column, which is named Day0.
            Assert.True(UnityHost.RunUntil(() => lists == 2, 1800));
            Assert.Equal("Day0", plan().transform.parent.name);
            // The column title is the long date pattern ("D") of the culture of the loaded
            // language.
            Assert.Equal(later.ToString("D", new System.Globalization.CultureInfo(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)), plan().transform.parent.GetComponentInChildren<TextMeshProUGUI>().text);

            // In another language the day's title keeps that date (not the night shift's start, the evening before).
            SignInTests.Press(landing, "SettingBtn");
            Assert.True(UnityHost.RunUntil(() => PDSSettingsMenuHelper.IsSettingsMenuExist(), 100));
            SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSGlobalSettingsMenuController>(), "languageSettingsButton");
            var languages = UnityEngine.Object.FindObjectOfType<PDSLanguageSettingsMenuController>().languageDropDown.dropDown;
            // Setting the dropdown's value switches the language; the title must then show the
            // picked day in zh-TW's long date, not the night shift's start on the day before.
            languages.value = languages.options.FindIndex(o => o.text == "繁體中文");
            Assert.Equal(later.ToString("D", new System.Globalization.CultureInfo("zh-TW")), plan().transform.parent.GetComponentInChildren<TextMeshProUGUI>().text);
            // This class's Dispose restores only TZ, so the test sets English back itself.
            SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
        }
    }
}
