/*
 * Each test writes its logs into a temporary work folder of its own and runs the program once.
 * Command-line tests call Run with the program's arguments, and window tests call Window with a
 * flat list of driver steps. Each test then checks what was printed, what the server stored under
 * the shared store folder, and which local files are left. One server and one store serve the
 * whole class. For that reason, tests that upload add a fresh Guid to DestPath or to the user
 * name, so their folders can't clash.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace LogShipper.Tests
{
	// Runs LogShipper.exe under mono as a user would (the window under xvfb-run, worked by WindowDriver.exe)
	// against the log server stand-in, reached as https://logs.example:554/ through .ci/setup's hosts entry.
	public class LogShipperTests : IClassFixture<LogServerFixture>, IDisposable
	{
		/// <summary>
		/// Read once when the class is first used; Single throws if the key is absent or given
		/// twice, and then every test in the class fails.
		/// </summary>
		static readonly string Exe = Metadata("LogShipperExe");
		static readonly string Driver = Metadata("WindowDriverExe");
		readonly string store;
		/// <summary>
		/// xUnit builds a new instance for each test, so each test starts from an empty folder of
		/// its own, removed again in Dispose.
		/// </summary>
		readonly string work = Directory.CreateTempSubdirectory("logs").FullName;

		public LogShipperTests(LogServerFixture server)
		{
			store = server.Store;
		}

		[Fact]
		public void CommandLineUpload_ZipsWithDestPathPassword_PostsFields_DeletesLocalLogs()
		{
			string log = Write("app.log", "line 1\nline 2\n");
			string folder = Path.GetDirectoryName(Write("net/net.log", "net"));
			// The first folder is "cmd" plus 32 hex digits, 35 characters in all: long enough for
			// the 8 the password needs, and unique in the shared store.
			string dest = "cmd" + Guid.NewGuid().ToString("N") + "/Avatar";

			// Three paths are given and one is missing, so only the file and the folder are zipped
			// and uploaded, which is why 2 stored files are expected.
			string output = Run("mono", new[] { Exe, "Sync", "room7", "Windows", dest, log, folder, Path.Combine(work, "missing.log") });

			Assert.Contains("Finish. Response: Stored 2 file(s)", output);
			// Nothing is left in the work folder: the log, the net folder and any zip made for
			// them are all deleted after the upload.
			Assert.Empty(Directory.GetFileSystemEntries(work));
			string stored = Path.Combine(store, dest);
			// The server keeps the form fields one per line in fields.txt, and comparing arrays
			// also checks their order.
			Assert.Equal(new[] { "ProtocolVersion=2", "AppName=Sync", "RoomId=room7", "Platform=Windows", "DestPath=" + dest },
				File.ReadAllLines(Path.Combine(stored, "fields.txt")));
			using var folderZip = new ZipFile(Path.Combine(stored, "net.zip"));
			Assert.True(folderZip.GetEntry("net.log").IsCrypted);
			// The password comes from the program's own private static GetPassword, called by
			// reflection with the same DestPath, so the test needn't repeat the derivation.
			string password = (string)Assembly.LoadFrom(Exe).GetType("LogShipper.Program")
				.GetMethod("GetPassword", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { dest });
			using var zip = new ZipFile(Path.Combine(stored, "app.log.zip")) { Password = password };
			Assert.True(zip.GetEntry("app.log").IsCrypted);
			using var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("app.log")));
			Assert.Equal("line 1\nline 2\n", reader.ReadToEnd());
		}

		[Fact]
		public void CommandLine_FewerThanFiveArguments_DoesNothing()
		{
			string log = Write("app.log", "x");
			// Only four arguments follow the exe and no DestPath is given, so the program prints
			// nothing and leaves the log in place.
			Assert.Equal("", Run("mono", new[] { Exe, "Sync", "room7", "Windows", log }));
			Assert.True(File.Exists(log));
		}

		[Fact]
		public void CommandLine_NoExistingFile_SaysNoFileToUpload()
		{
			// Five arguments follow the exe, but the only file doesn't exist, so no store folder
			// is made for the DestPath.
			string output = Run("mono", new[] { Exe, "Sync", "room7", "Windows", "nofile-path/Common", Path.Combine(work, "missing.log") });
			Assert.Contains("No file to upload. Stop uploading.", output);
			Assert.False(Directory.Exists(Path.Combine(store, "nofile-path")));
		}

		// The password comes from the last 8 characters of DestPath's first folder; a shorter one gives none.
		[Fact]
		public void CommandLine_DestPathTooShortForPassword_SendsNothing()
		{
			string log = Write("app.log", "kept");

			// "short" has 5 characters, fewer than the 8 needed, so no password is made, nothing
			// is zipped and the log stays.
			string output = Run("mono", new[] { Exe, "Sync", "room7", "Windows", "short/Common", log });

			Assert.Contains("Failed to generate pw.", output);
			Assert.Contains("No file to upload. Stop uploading.", output);
			Assert.True(File.Exists(log));
			Assert.False(Directory.Exists(Path.Combine(store, "short")));
		}

		// The stand-in refuses a DestPath leading out of its folder, as a server answering an error status.
		[Fact]
		public void CommandLine_ServerRefuses_KeepsLocalLogs_DeletesZips()
		{
			string log = Write("app.log", "kept");

			string output = Run("mono", new[] { Exe, "Sync", "room7", "Windows", "refused1/../../Common", log });

			Assert.Contains("Failed to upload. Http response: ", output);
			// Only the log is left in the work folder, so the zip made beside it was removed after
			// the refusal.
			Assert.Equal(new[] { log }, Directory.GetFileSystemEntries(work));
		}

		// A folder given with a trailing slash zips into itself, and a file's zip can't be written next to /proc/version.
		[Fact]
		public void CommandLine_FolderAndFileThatFailToZip_AreNeitherUploadedNorDeleted()
		{
			string log = Write("logs/app.log", "kept");

			// The first folder has 16 characters, enough for a password, so the failure can only
			// come from zipping.
			string output = Run("mono", new[] { Exe, "Sync", "room7", "Windows", "zipfail_12-00-00/Common", Path.GetDirectoryName(log) + "/", "/proc/version" });

			Assert.Contains("No file to upload. Stop uploading.", output);
			Assert.True(File.Exists(log));
			Assert.False(Directory.Exists(Path.Combine(store, "zipfail_12-00-00")));
		}

		[Fact]
		public void WindowUpload_QueuesOnBackgroundThread_ShowsLinesInOutput()
		{
			string log = Write("app.log", "window log");
			string log2 = Write("net.log", "net");
			string user = "u" + Guid.NewGuid().ToString("N");

			// The driver gets the steps in order, each verb followed by its argument when it takes
			// one; pick gets both paths in one string, each in quotes.
			string output = Window("set", "comboBoxCategory=Video", "set", "textBoxRoomData=room9", "set", "textBoxUserIDName=" + user,
				"pick", "\"" + log + "\" \"" + log2 + "\"", "click", "buttonUpload", "wait", "Finish", "output");

			Assert.DoesNotContain("MessageBox", output);
			// In the queue line every file is followed by ", ", the last one too.
			Assert.Contains("Add upload task to queue, files: " + log + ", " + log2 + ", ", output);
			Assert.Contains("Start to upload, file count: 2", output);
			Assert.Contains("Finish. Response: Stored 2 file(s)", output);
			// The server made exactly one folder starting with the user name and an underscore,
			// and the category is a folder inside it.
			string stored = Path.Combine(Directory.GetDirectories(store, user + "_*").Single(), "Video");
			Assert.True(File.Exists(Path.Combine(stored, "app.log.zip")));
			Assert.Equal(new[] { "ProtocolVersion=2", "AppName=Sync", "RoomId=room9", "Platform=Windows", "DestPath=" + Path.GetRelativePath(store, stored) },
				File.ReadAllLines(Path.Combine(stored, "fields.txt")));
			// Unlike the command line, the window upload leaves the local log in place.
			Assert.True(File.Exists(log));
		}

		[Fact]
		public void WindowUpload_EachEmptyField_GivesItsMessageBox_AndNoUpload()
		{
			// Upload is clicked four times, with one more field filled before each click, so each
			// click names the first field still empty: category, room, user, then files.
			string output = Window("click", "buttonUpload", "set", "comboBoxCategory=Crash", "click", "buttonUpload",
				"set", "textBoxRoomData=room9", "click", "buttonUpload", "set", "textBoxUserIDName=nobody", "click", "buttonUpload", "output");

			// After the four boxes the output box is still empty and the program still running, so
			// none of the clicks started an upload.
			Assert.Equal(new[] { "MessageBox: Please select category.", "MessageBox: Please enter server and room id.",
				"MessageBox: Please enter user id and name.", "MessageBox: Please select log files.", "Output: ", "Running" },
				output.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries));
			Assert.Empty(Directory.GetDirectories(store, "nobody_*"));
		}

		[Fact]
		public void ClearOutput_EmptiesOutputBox_AndCancel_ClosesProgram()
		{
			string log = Write("app.log", "x");

			string output = Window("set", "comboBoxCategory=UI", "set", "textBoxRoomData=room9", "set", "textBoxUserIDName=clear",
				"pick", log, "click", "buttonUpload", "wait", "Finish", "click", "buttonClearOutput", "output", "click", "buttonCancel");

			// Carriage returns are dropped so the comparison holds whatever line ending is
			// printed; after Clear the output box is empty, and cancel ends the program.
			Assert.Equal("Output: \nExited\n", output.Replace("\r", ""));
		}

		public void Dispose()
		{
			Directory.Delete(work, true);
		}

		string Write(string name, string text)
		{
			string path = Path.Combine(work, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		// HOME is the test's folder, so Mono's file dialog starts afresh (it would go to a deleted folder it remembered).
		string Window(params string[] steps)
		{
			// xvfb-run's -a picks a free display number, so the virtual screen doesn't clash with
			// one already in use.
			return Run("xvfb-run", new[] { "-a", "mono", Driver, Exe }.Concat(steps).ToArray(), work);
		}

		static string Run(string program, string[] args, string home = null)
		{
			var start = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true };
			start.Environment["HOME"] = home ?? Environment.GetEnvironmentVariable("HOME");
			// ArgumentList passes each argument as it is, without shell quoting, so paths and the
			// quoted pick string arrive whole.
			args.ToList().ForEach(start.ArgumentList.Add);
			using var process = Process.Start(start);
			// Stdout is read while the process runs, and stderr is drained and dropped, so neither
			// pipe can fill up and stall the child before it exits.
			var output = process.StandardOutput.ReadToEndAsync();
			process.BeginErrorReadLine();
			// 120000 ms is two minutes. On timeout the whole process tree is killed, xvfb-run and
			// mono included, and the test fails with what was printed up to then.
			if (!process.WaitForExit(120000))
			{
				process.Kill(true);
				Assert.Fail(program + " did not end; it printed: " + output.Result);
			}
			return output.Result;
		}

		static string Metadata(string key)
		{
			return typeof(LogShipperTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value;
		}
	}
}
