/*
 * Points the app's data and persistent paths at a new temporary folder, then writes Photon's app
 * id and server settings files there and reads them back. Template files must read as invalid. A
 * comma-separated line gives the PUN and voice app ids, or an address and a port. A region code
 * gives a ServerId that maps to a region string and back.
 */
using System.IO;
using CommonComponent;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Multiplayer
{
    public class PhotonSettingsTests
    {
        [Fact]
        public void AppIdAndLanServerComeFromTheirFilesAndRegionsMapBothWays()
        {
            // A random folder name keeps runs from sharing settings files.
            string root = Path.Combine(Path.GetTempPath(), "mp-settings-" + Path.GetRandomFileName());
            UnityHost.SetPaths(Path.Combine(root, "Data"), Path.Combine(root, "Persistent"));
            string folder = PhotonNetworkUtility.GetUserDataFolder();

            // The templates hold placeholders, which are not valid settings.
            PhotonNetworkUtility.CreateAppIdFileTemplate();
            PhotonNetworkUtility.CreateServerSettingFileTemplate();
            Assert.False(PhotonNetworkUtility.IsAppIdFileVaild());
            Assert.False(PhotonNetworkUtility.IsServerSettingsFileValid());

            File.WriteAllText(folder + PhotonNetworkUtility.photonAppIdFileName, "pun-app,voice-app\n");
            File.WriteAllText(folder + PhotonNetworkUtility.serverSettingsFileName, "127.0.0.1,5056\n");
            Assert.True(PhotonNetworkUtility.ReadAppIdFromFile(out string punAppId, out string voiceAppId));
            Assert.Equal(("pun-app", "voice-app"), (punAppId, voiceAppId));
            Assert.True(PhotonNetworkUtility.ReadServerSettingsFromFile(out string address, out int port, out ServerId serverId));
            // A line holding an address and a port yields SERVER_ID_None rather than a region.
            Assert.Equal(("127.0.0.1", 5056, ServerId.SERVER_ID_None), (address, port, serverId));

            // A region code instead of an address selects that cloud region.
            File.WriteAllText(folder + PhotonNetworkUtility.serverSettingsFileName, "JP\n");
            PhotonNetworkUtility.ReadServerSettingsFromFile(out address, out port, out serverId);
            Assert.Equal(ServerId.SERVER_ID_Japan, serverId);
            Assert.Equal("jp", PhotonNetworkUtility.GetRegionFromServerId(serverId));
            Assert.Equal(ServerId.SERVER_ID_Japan, PhotonNetworkUtility.GetServerIdFromRegion("jp/*"));
        }
    }
}
