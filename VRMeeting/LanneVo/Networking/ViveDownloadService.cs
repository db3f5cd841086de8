/*
 * Adapts IDownloadService to WebRequestManager. DownloadFromUrl packs a plain GET for the URL, its
 * timeout and its progress callback into WebRequestData, wrapping the caller's Action callbacks in
 * the delegate types the manager expects, and hands the result to DownloadFileImmediately.
 */
using System;
using UnityEngine;
using LanneVo.AvatarData;

namespace LanneVo.Networking
{
    public class ViveDownloadService : MonoBehaviour, LanneVo.AvatarData.IDownloadService
    {
        /// <summary>
        /// Must be assigned before DownloadFromUrl runs, because it is dereferenced without a
        /// check.
        /// </summary>
        public WebRequestManager webRequestManager;

        public void DownloadFromUrl(string inUrl, Action<byte[], string> downloadSuccess, Action<string> downloadFailed, int inTimeout = 20, Action<float> progressCallback = null)
        {
            WebRequestData data = new WebRequestData
            {
                m_Url = inUrl,
                m_Method = WEB_REQUEST_METHOD.Get,
                m_UseJson = false,
                m_DownloadFilePath = string.Empty,
                m_ErrorCb = new StringDelegate(downloadFailed),
                m_WebRequestDownloadComplete = new WebRequestDownloadCompleteDelegate(downloadSuccess),
                m_TimeOut = inTimeout,
                m_ProgressCb = progressCallback
            };

            webRequestManager.DownloadFileImmediately(data, false, null);
        }
    }
}
