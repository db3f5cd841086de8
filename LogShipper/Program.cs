/*
 * Uploads log files or folders to a server: each source is zipped with a password derived from the
 * destination path, all zips go in one multipart POST, and the zips are deleted afterwards. With
 * five or more command-line arguments it uploads once on the calling thread and deletes the
 * sources after success. With no arguments it opens the window and hands UploadFileAsync requests
 * to a background queue whose handler is UploadFile, and the sources are kept. Output sends every
 * message to the window once the form exists, and to the console before that.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using RestSharp;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.Security;

namespace LogShipper
{
	internal static class Program
	{
		/// <summary>
		/// Both fields stay null until Main has built the form, and Output checks both, so earlier
		/// messages from the queue thread go to the console.
		/// </summary>
		private static OutputDelegate outputDelegate = null;
		private static FormLogShipper formLogShipper = null;
		private static AsyncProcessQueue<LogData> uploadQueue = new AsyncProcessQueue<LogData>(UploadFile);
		
		/// <summary>
		/// Tells UploadFile whether to delete the sources after a successful upload. Only
		/// command-line runs, where this stays false, delete them.
		/// </summary>
		private static bool isUIMode = false;
		
		[STAThread]
		private static void Main(string[] args)
		{
			// Only an empty argument list goes on to the window. Any other list ends the program
			// here, whether or not an upload ran.
			bool isCmd = ProcessCommandLine(args);
			if (isCmd)
			{
				return;
			}

			isUIMode = true;
			// The worker is marked as background so it does not keep the process alive after the
			// window closes. It starts before the form exists, so its first output goes to the
			// console.
			uploadQueue.Start().IsBackground = true;
			
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			formLogShipper = new FormLogShipper();
			outputDelegate = new OutputDelegate(formLogShipper.Output);
			Application.Run(formLogShipper);
		}

		private static bool ProcessCommandLine(string[] args)
		{
			if (args != null)
			{
				if (args.Length == 0)
				{
					return false;
				}

				// One to four arguments fall through to return true, so the program exits without
				// uploading or showing anything.
				if (args.Length >= 5)
				{
					foreach (var arg in args)
					{
						Output(arg);
					}

					List<string> localLogPaths = new List<string>();
					for (var i = 4; i < args.Length; i++)
					{
						var localLogPath = args[i];
						localLogPaths.Add(localLogPath);
					}
					// The first four arguments take the places that UploadFileAsync fills with the
					// app name, room data, platform and destination path, in that order. The
					// upload runs synchronously on this thread.
					var logData = new LogData(Definition.serverUrl, args[0], args[1], args[2], args[3], localLogPaths.ToArray());
					UploadFile(logData);
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Derives the zip password from the first segment of the destination path. It takes the
		/// characters at positions 1, 4 and 7 of that segment's last eight characters, hashes them
		/// with MD5, and returns the Base64 of the 16-byte hash (24 characters). For the segment
		/// u_12-30-45, the last eight characters are 12-30-45, which gives the key 205. A segment
		/// shorter than eight characters, or any exception, returns an empty string, and UploadFile
		/// treats that as a failure.
		/// </summary>
		private static string GetPassword(string input)
		{
			string result = string.Empty;
			try
			{
				string[] split = input.Split(Path.DirectorySeparatorChar);
				if (split != null && split.Length > 0)
				{
					string decryptKeySource = split[0];
					if (decryptKeySource.Length >= 8)
					{
						string subStr = decryptKeySource.Substring(decryptKeySource.Length - 8);
						string keyStr = subStr[1].ToString() + subStr[4].ToString() + subStr[7].ToString();
						MD5 md5 = MD5.Create();
						byte[] inputBytes = Encoding.UTF8.GetBytes(keyStr);
						byte[] hash = md5.ComputeHash(inputBytes);
						result = Convert.ToBase64String(hash);
					}
				}
			}
			catch (Exception ex)
			{
				Output("Failed to generate password: " + ex.Message);
				return result;
			}

			return result;
		}
		
		/// <summary>
		/// Writes the zip next to the source, named as its path plus .zip, and overwrites any file
		/// of that name. It returns that path, or an empty string on failure. A folder is zipped
		/// recursively with FastZip, and a single file becomes one entry named after the file.
		/// </summary>
		private static string ZipFile(string logFilePath, string password)
		{
			string outputFilePath = "";
			if (string.IsNullOrEmpty(logFilePath))
			{
				return outputFilePath;
			}
				
			FileAttributes attr = File.GetAttributes(logFilePath);
			if (attr.HasFlag(FileAttributes.Directory)) // Directory
			{
				try
				{
					outputFilePath = logFilePath + ".zip";
					FastZip fastZip = new FastZip();
					if (!string.IsNullOrEmpty(password))
					{
						fastZip.Password = password;
					}
					fastZip.CreateZip(outputFilePath, logFilePath, true, ""); 
				}
				catch (Exception ex)
				{
					Output("Failed to zip folder: " + ex.Message);
					return "";
				}
			}
			else // File
			{
				try
				{
					outputFilePath = logFilePath + ".zip";
					byte[] buffer = new byte[4096];
					using (FileStream fileStreamOut = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
					{
						// FileShare.ReadWrite lets the log be read while another process still has
						// it open for writing.
						using (FileStream fileStreamIn = new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						{
							using (ZipOutputStream zipOutStream = new ZipOutputStream(fileStreamOut))
							{
								if (!string.IsNullOrEmpty(password))
								{
									zipOutStream.Password = password;
								}
								ZipEntry entry = new ZipEntry(Path.GetFileName(logFilePath));
								entry.DateTime = DateTime.Now;
								zipOutStream.PutNextEntry(entry);
								int size;
								// Copies in 4096-byte chunks until Read returns 0. For example, a
								// 10000-byte file takes writes of 4096, 4096 and 1808 bytes.
								do
								{
									size = fileStreamIn.Read(buffer, 0, buffer.Length);
									if (size > 0)
									{
										zipOutStream.Write(buffer, 0, size);
									}
								}
								while (size > 0);
								fileStreamIn.Close();
								fileStreamIn.Dispose();
							}
						}
					}
				}
				catch (Exception ex)
				{
					Output("Failed to zip file: " + ex.Message);
					return "";
				}
			}
			
			return outputFilePath;
		}

		/// <summary>
		/// Builds one multipart POST to the server's upload path with the protocol and routing
		/// fields, adds one uploadfile part per source that exists and zips, and sends it. Sources
		/// that are empty, missing or fail to zip are skipped with a message, and if none remain
		/// nothing is sent. The zips that were made are deleted at the end, whether the upload
		/// succeeded, failed or threw.
		/// </summary>
		private static void UploadFile(LogData logData)
		{
			List<string> zippedLogPaths = new List<string>();
			
			var client = new RestClient(logData.serverUrl);
			
			RestRequest request = new RestRequest("upload", Method.POST);
			request.AddParameter("ProtocolVersion", Definition.protocolVersion);
			request.AddParameter("AppName", logData.appName);
			request.AddParameter("RoomId", logData.roomId);
			request.AddParameter("Platform", logData.platform);
			request.AddParameter("DestPath", logData.destLogPathOnServer);
			request.AlwaysMultipartFormData = true;

			foreach (var logSource in logData.localLogPaths)
			{
				if (string.IsNullOrEmpty(logSource))
				{
					continue;
				}

				if (!File.Exists(logSource) && !Directory.Exists(logSource))
				{
					continue;
				}

				// Every source gets the same password, because it depends only on the destination
				// path.
				string password = GetPassword(logData.destLogPathOnServer);
				if (string.IsNullOrEmpty(password))
				{
					Output("Failed to generate pw.");
					continue;
				}
				
				string zipFilePath = ZipFile(logSource, password);
				if(!string.IsNullOrEmpty(zipFilePath))
				{
					request.AddFile("uploadfile", zipFilePath);
					zippedLogPaths.Add(zipFilePath);
				}
				else
				{
					Output("Failed to zip file.");
				}
			}

			if (request.Files.Count == 0)
			{
				Output("No file to upload. Stop uploading.");
				return;
			}

			Output("Start to upload, file count: " + request.Files.Count);

			try
			{
				// The callback accepts the server certificate only when the TLS check found no
				// policy errors.
				client.RemoteCertificateValidationCallback = delegate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors policerr)
				{
					return policerr == SslPolicyErrors.None;
				};
				IRestResponse response = client.Execute(request);

				if (response.IsSuccessful)
				{
					Output("Finish. Response: " + response.Content);

					if (isUIMode == false)
					{
						foreach (var logSource in logData.localLogPaths)
						{
							if (string.IsNullOrEmpty(logSource))
							{
								continue;
							}

							if (!File.Exists(logSource) && !Directory.Exists(logSource))
							{
								continue;
							}
					
							FileAttributes attr = File.GetAttributes(logSource);
							if (attr.HasFlag(FileAttributes.Directory))
							{
								try
								{
									Directory.Delete(logSource, true);
								}
								catch (Exception ex)
								{
									Output("Can not delete folder: " + logSource + ", ex: " + ex.Message);
								}
							}
							else
							{
								try
								{
									File.Delete(logSource);
								}
								catch (Exception ex)
								{
									Output("Can not delete file: " + logSource + ", ex: " + ex.Message);
								}
							}
						}
					}
				}
				else
				{
					Output("Failed to upload. Http response: " + response.ErrorMessage);
				}
			}
			catch (Exception ex)
			{
				Output("Failed to upload. Exception: " + ex.Message);
			}

			foreach (var zippedLogPath in zippedLogPaths)
			{
				if (string.IsNullOrEmpty(zippedLogPath))
				{
					continue;
				}

				if (File.Exists(zippedLogPath))
				{
					try
					{
						File.Delete(zippedLogPath);
					}
					catch (Exception ex)
					{
						Output("Can not delete " + zippedLogPath + ", ex: " + ex.Message);
					}
				}
			}
		}

		/// <summary>
		/// Queues an upload for the background worker and returns at once. The destination is
		/// userIDName, an underscore and the current time, then category. At 09:05:07 with user u
		/// and category logs, the first segment is u_09-05-07, from which GetPassword later takes
		/// the key 957.
		/// </summary>
		public static void UploadFileAsync(string serverUrl, string category, string roomData, string timestamp, string userIDName, string[] filePaths)
		{
			string outputStr = "Add upload task to queue, files: ";
			foreach (var filePath in filePaths)
			{
				outputStr += filePath + ", ";
			}
			Output(outputStr);
			
			string destRootPath = string.Empty;
			string timestamp2 = DateTime.Now.ToString("HH-mm-ss");
			destRootPath = Path.Combine(userIDName + "_" + timestamp2, category);

			uploadQueue.Enqueue(new LogData(serverUrl, Definition.appName, roomData, Definition.platform, destRootPath, filePaths));
		}

		public static void Output(string message)
		{
			message = DateTime.Now.ToString("HH-mm-ss.fff") + "  " + message;

			if (formLogShipper != null && outputDelegate != null)
			{
				// Invoke runs the form's Output on its UI thread and waits for it, so a worker
				// thread never touches the controls directly.
				formLogShipper.Invoke(outputDelegate, message);
			}
			else
			{
				Console.WriteLine(message);
			}
		}

		private delegate void OutputDelegate(string message);
	}
}
