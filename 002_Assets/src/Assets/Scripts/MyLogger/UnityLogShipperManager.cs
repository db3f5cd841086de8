using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace CommonComponent.LogManager
{
    /// <summary>
    /// Uploads logs from inside the app, the way LogShipper.exe does from its command line: each log file or folder is
    /// zipped and all zips are posted with the app name, room id, platform and destination path to the log server;
    /// the logs the server took are deleted. The server is the setting VRMEETING_LOG_SERVER_URL (LogShipper.exe's server
    /// when unset).
    /// </summary>
    public static class UnityLogShipperManager
    {
        private const string protocolVersion = "2";
        private const string defaultServerUrl = "https://logs.example:554/";

        public static async Task<LogManager.UploadLogErrorCode> StartUploadLogsTask(string appName, string roomId, string platform, string destPath, string[] localLogPaths, CancellationToken token, int ticketNumber)
        {
            var zipPaths = new List<string>();
            var sentLogPaths = new List<string>();
            try
            {
                using (var content = new MultipartFormDataContent())
                {
                    content.Add(new StringContent(protocolVersion), "ProtocolVersion");
                    content.Add(new StringContent(appName ?? ""), "AppName");
                    content.Add(new StringContent(ticketNumber > 0 ? roomId + "_" + ticketNumber : roomId ?? ""), "RoomId");
                    content.Add(new StringContent(platform ?? ""), "Platform");
                    content.Add(new StringContent(destPath ?? ""), "DestPath");

                    foreach (var logPath in localLogPaths ?? new string[0])
                    {
                        if (string.IsNullOrEmpty(logPath) || (!File.Exists(logPath) && !Directory.Exists(logPath)))
                        {
                            continue;
                        }
                        string zipPath = ZipLog(logPath);
                        if (zipPath == null)
                        {
                            return LogManager.UploadLogErrorCode.FailedToZip;
                        }
                        zipPaths.Add(zipPath);
                        sentLogPaths.Add(logPath);
                        content.Add(new ByteArrayContent(File.ReadAllBytes(zipPath)), "uploadfile", Path.GetFileName(zipPath));
                    }

                    if (zipPaths.Count == 0)
                    {
                        return LogManager.UploadLogErrorCode.LogFileNotFound;
                    }

                    token.ThrowIfCancellationRequested();
                    string serverUrl = Environment.GetEnvironmentVariable("VRMEETING_LOG_SERVER_URL");
                    using (var client = new HttpClient { BaseAddress = new Uri(string.IsNullOrEmpty(serverUrl) ? defaultServerUrl : serverUrl) })
                    {
                        var response = await client.PostAsync("upload", content, token);
                        if (!response.IsSuccessStatusCode)
                        {
                            return LogManager.UploadLogErrorCode.NetworkError;
                        }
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
                foreach (var zipPath in zipPaths)
                {
                    File.Delete(zipPath);
                }
            }
        }

        private static string ZipLog(string logPath)
        {
            string zipPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(logPath.TrimEnd(Path.DirectorySeparatorChar)) + "_" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                if (Directory.Exists(logPath))
                {
                    ZipFile.CreateFromDirectory(logPath, zipPath);
                }
                else
                {
                    using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                    using (var source = new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var entry = zip.CreateEntry(Path.GetFileName(logPath)).Open())
                    {
                        source.CopyTo(entry);
                    }
                }
                return zipPath;
            }
            catch (IOException ex)
            {
                Debug.LogError("[UnityLogShipperManager] Failed to zip " + logPath + ": " + ex.Message);
                return null;
            }
        }
    }
}
