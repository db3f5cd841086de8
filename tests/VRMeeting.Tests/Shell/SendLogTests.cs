using System.IO;
using System.Threading;
using CommonComponent.LogManager;
using UnityEngine;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class SendLogTests
    {
        [Fact]
        public void SendLogHandsACopyOfTheLogToTheLogShipper()
        {
            using (new AppRun(new string[0]))
            {
                // LogShipper.exe beside the app's data folder; this one writes down the command line it is given.
                string shipper = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "LogShipper.exe"));
                File.WriteAllText(shipper, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
                File.SetUnixFileMode(shipper, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

                int ticket = LogManager.instance.UploadCurrentLog();

                string argsFile = shipper + ".args";
                Assert.True(SpinWait.SpinUntil(() => File.Exists(argsFile) && File.ReadAllLines(argsFile).Length == 5, 10000));
                string[] args = File.ReadAllLines(argsFile);
                Assert.Equal("Sync", args[0]);
                Assert.Equal("Sign in_" + ticket, args[1]);
                Assert.StartsWith("Anonymous_", args[3]);
                Assert.EndsWith("/Common", args[3]);
                Assert.Contains("[BootUpScreenMenuController]", File.ReadAllText(args[4]));
            }
        }
    }
}
