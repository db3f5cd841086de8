/*
 * Sets up a room for the window tests on top of LoginWorld. It registers room 777001 with the
 * login world's server, adds Ann as the program's own user with her id, joins the file room with
 * the code "h-7" and stores the result in the session data. It also builds small test files: PDFs
 * with a chosen page count, plus a reader for a PNG's width. Disposing it disposes the login
 * world.
 */
using System;
using System.Text;
using UnityEngine;
using VRMeeting.Session;
using VRMeeting.Users;
using VRMeeting.Tests.Login;

namespace VRMeeting.Tests.Windows
{
    /// <summary>The running program signed in as Ann, in a room of the meeting web service, with files in her cloud storage.</summary>
    internal sealed class WindowsWorld : IDisposable
    {
        public readonly LoginWorld Login = new LoginWorld();

        public WindowsWorld()
        {
            Login.Server.AddRoom("777001", "h-7", "p-7", "ann-id");
            VRMeetingDataManager data = VRMeetingDataManager.instance;
            data.UsersData.AddUser("ann-guid", "Ann", UserStatus.Available, UserRelationship.Myself);
            data.UsersData.Me.Profile.ViveportId = "ann-id";
            FileRoomData joined = null;
            new VrMeetingWebServiceHelper().JoinFileRoomRequest(new EnterContentRoomData { roomId = "777001", password = "h-7" }, d => joined = d, e => { });
            // Runs up to 600 frames for the join's answer before storing it.
            UnityHost.RunUntil(() => joined != null, 600);
            data.SessionData.SetFileRoomData(joined);
        }

        /// <summary>A PDF of the given number of pages, as a PDF writer lays out its page objects.</summary>
        public static byte[] Pdf(int pages)
        {
            var sb = new StringBuilder("%PDF-1.4\n1 0 obj << /Type /Pages /Count " + pages + " >> endobj\n");
            // Page objects are numbered from 2, after the page tree at 1: Pdf(3) gives objects 2,
            // 3 and 4, each pointing back to object 1.
            for (int i = 0; i < pages; i++) sb.Append(i + 2).Append(" 0 obj << /Type /Page /Parent 1 0 R >> endobj\n");
            return Encoding.ASCII.GetBytes(sb.Append("%%EOF\n").ToString());
        }

        /// <summary>Width of a PNG (its IHDR), the page number plus 100 for the web service's page images.</summary>
        public static int PngWidth(byte[] png)
        {
            // Bytes 16 to 19 are the IHDR width, big-endian, after the 8-byte signature and the
            // chunk's length and type; input that is null or shorter than 24 bytes gives -1. For
            // example, Png(40, 30) gives 40.
            return png == null || png.Length < 24 ? -1 : (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
        }

        public void Dispose()
        {
            Login.Dispose();
        }
    }
}
