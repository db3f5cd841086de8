/*
 * Packs local log files and folders into password-protected temporary zips and posts them in one
 * multipart request with the app, room, platform and destination fields. On a success status it
 * deletes the original logs. StartUploadLogsTask drives the whole flow: it calls GetPassword once
 * for the destination path and ZipLog once for each existing path. The temporary zips are removed
 * however the call ends. Zipping, IO and HTTP failures come back as LogManager.UploadLogErrorCode
 * values rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace CommonComponent.LogManager
{
    /// <summary>
    /// Uploads logs from inside the app, the way LogShipper.exe does from its command line: each log file or folder is
    /// zipped with the password LogShipper.exe makes from the destination path and all zips are posted with the app
    /// name, room id, platform and destination path to the log server; the logs the server took are deleted. The server
    /// is the setting VRMEETING_LOG_SERVER_URL (LogShipper.exe's server when unset).
    /// </summary>
    public static class UnityLogShipperManager
    {
        /// <summary>
        /// Sent as the ProtocolVersion form field of every upload.
        /// </summary>
        private const string protocolVersion = "2";
        /// <summary>
        /// Used as the base address only when VRMEETING_LOG_SERVER_URL is unset or empty; the post
        /// goes to the relative path upload under it.
        /// </summary>
        private const string defaultServerUrl = "https://logs.example:554/";

        /// <summary>
        /// Returns FailedToZip as soon as one zip fails and LogFileNotFound when no given path
        /// exists. A non-success status or HttpRequestException gives NetworkError, other IO errors
        /// give Exception, and a successful post gives Success.
        /// </summary>
        public static async Task<LogManager.UploadLogErrorCode> StartUploadLogsTask(string appName, string roomId, string platform, string destPath, string[] localLogPaths, CancellationToken token, int ticketNumber)
        {
            // zipPaths holds the temporary files for the finally block; sentLogPaths holds the
            // sources actually included, so only those are deleted after success.
            var zipPaths = new List<string>();
            var sentLogPaths = new List<string>();
            try
            {
                using (var content = new MultipartFormDataContent())
                {
                    content.Add(new StringContent(protocolVersion), "ProtocolVersion");
                    content.Add(new StringContent(appName ?? ""), "AppName");
                    // The ?? binds only to the else branch: roomId "R1" with ticketNumber 5 gives
                    // "R1_5", with 0 gives "R1", and a null roomId with 0 gives an empty string.
                    content.Add(new StringContent(ticketNumber > 0 ? roomId + "_" + ticketNumber : roomId ?? ""), "RoomId");
                    content.Add(new StringContent(platform ?? ""), "Platform");
                    content.Add(new StringContent(destPath ?? ""), "DestPath");
                    // Computed once, because every zip of this upload shares the same destination
                    // path.
                    string password = GetPassword(destPath ?? "");

                    foreach (var logPath in localLogPaths ?? new string[0])
                    {
                        // A path that is empty or names neither a file nor a folder is skipped
                        // instead of failing the upload.
                        if (string.IsNullOrEmpty(logPath) || (!File.Exists(logPath) && !Directory.Exists(logPath)))
                        {
                            continue;
                        }
                        string zipPath = ZipLog(logPath, password);
                        if (zipPath == null)
                        {
                            // Zips made before this one are still removed by the finally block.
                            return LogManager.UploadLogErrorCode.FailedToZip;
                        }
                        zipPaths.Add(zipPath);
                        sentLogPaths.Add(logPath);
                        // The zip is read fully into memory, so removing the temporary file in
                        // finally does not affect the request body.
                        content.Add(new ByteArrayContent(File.ReadAllBytes(zipPath)), "uploadfile", Path.GetFileName(zipPath));
                    }

                    if (zipPaths.Count == 0)
                    {
                        return LogManager.UploadLogErrorCode.LogFileNotFound;
                    }

                    // Checked once before any network work; PostAsync also receives the token.
                    token.ThrowIfCancellationRequested();
                    string serverUrl = Environment.GetEnvironmentVariable("VRMEETING_LOG_SERVER_URL");
                    using (var client = new HttpClient { BaseAddress = new Uri(string.IsNullOrEmpty(serverUrl) ? defaultServerUrl : serverUrl) })
                    {
                        var response = await client.PostAsync("upload", content, token);
                        if (!response.IsSuccessStatusCode)
                        {
                            return LogManager.UploadLogErrorCode.NetworkError;
                        }
                        // Originals are deleted only after a success status, so a failed post
                        // leaves them in place for another try; a folder goes with all its
                        // contents.
                        foreach (var logPath in sentLogPaths)
                        {
                            try
                            {
                                if (Directory.Exists(logPath))
                                {
                                    Directory.Delete(logPath, true);
                                }
                                else
                                {
                                    File.Delete(logPath);
                                }
                            }
                            catch (IOException ex)
                            {
                                // A log that cannot be deleted does not turn a finished upload
                                // into a failure; it is logged and left where it is.
                                Debug.LogError("[UnityLogShipperManager] Can not delete " + logPath + ": " + ex.Message);
                            }
                        }
                        return LogManager.UploadLogErrorCode.Success;
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                Debug.LogError("[UnityLogShipperManager] Upload failed: " + ex.Message);
                return LogManager.UploadLogErrorCode.NetworkError;
            }
            catch (IOException ex)
            {
                Debug.LogError("[UnityLogShipperManager] Upload failed: " + ex.Message);
                return LogManager.UploadLogErrorCode.Exception;
            }
            finally
            {
                // Removes every temporary zip on success, on an early return and on an exception
                // alike.
                foreach (var zipPath in zipPaths)
                {
                    File.Delete(zipPath);
                }
            }
        }

        // LogShipper.exe's GetPassword: from the last 8 characters of the destination path's first folder.
        private static string GetPassword(string destPath)
        {
            // Only the part before the first separator counts, and a destPath that starts with a
            // separator yields an empty folder and so an empty password.
            string folder = destPath.Split(Path.DirectorySeparatorChar)[0];
            if (folder.Length < 8)
            {
                return "";
            }
            // With folder "ABCDEFGHIJ" the key is "CDEFGHIJ", and characters 1, 4 and 7 give
            // "DGJ"; the MD5 digest of those three characters is returned as Base64.
            string key = folder.Substring(folder.Length - 8);
            using (var md5 = MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(key[1].ToString() + key[4] + key[7])));
            }
        }

        private static string ZipLog(string logPath, string password)
        {
            // The GUID suffix keeps names apart when the same log name is zipped twice or
            // concurrently; trimming a trailing separator keeps a folder path from giving an empty
            // name part.
            string zipPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(logPath.TrimEnd(Path.DirectorySeparatorChar)) + "_" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                if (Directory.Exists(logPath))
                {
                    // Folders are zipped recursively, with the subfolders of logPath included.
                    new FastZip { Password = password }.CreateZip(zipPath, logPath, true, "");
                }
                else
                {
                    using (var zip = new ZipOutputStream(File.Create(zipPath)) { Password = password })
                    using (var source = new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The entry is named after the file alone, without its folders.
                        zip.PutNextEntry(new ZipEntry(Path.GetFileName(logPath)));
                        source.CopyTo(zip);
                    }
                }
                return zipPath;
            }
            catch (IOException ex)
            {
                Debug.LogError("[UnityLogShipperManager] Failed to zip " + logPath + ": " + ex.Message);
                // Null makes the caller stop the whole upload with FailedToZip.
                return null;
            }
        }
    }
}
