/*
 * Fetches where the room scenes' asset bundles are published by posting to the login server
 * through WebRequestManager, then parses the JSON reply and passes its data to the callback. The
 * success handler and the error handler each call the callback once, and neither ever passes null.
 */
using System;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.sceneAssetBundle
{
    /// <summary>
    /// Asks the meeting web service where the room scenes' asset bundles are published. The callback gets the answer,
    /// or an empty info when the request fails (the caller treats missing fields as a failure).
    /// </summary>
    public class WebServiceSceneAssetBundleHelper
    {
        private const string GET_SCENE_ASSET_BUNDLE_INFO_WEB_API = "meetingarea/getsceneassetbundleinfo";

        [Serializable]
        private class Answer
        {
            public SceneAssetDataInfo data;
        }

        public void GetAssetBundleInfo(Action<SceneAssetDataInfo> callback)
        {
            var request = new WebRequestData();
            request.m_Url = WebRequestManager.Instance.LoginServerUrl;
            request.m_Api = GET_SCENE_ASSET_BUNDLE_INFO_WEB_API;
            request.m_Method = WEB_REQUEST_METHOD.Post;
            request.m_UseJson = true;
            // The request carries no fields, only an empty object as its data.
            request.m_Data = new object();
            request.m_Cb = (text) =>
            {
                Answer answer = null;
                try
                {
                    answer = JsonUtility.FromJson<Answer>(text);
                }
                catch (Exception e)
                {
                    Debug.LogError("[WebServiceSceneAssetBundleHelper] Unreadable answer: " + e.Message);
                }
                // A reply that could not be parsed leaves answer null. That case, or a null data
                // field, falls back to a new empty info, so the callback never receives null.
                callback(answer != null && answer.data != null ? answer.data : new SceneAssetDataInfo());
            };
            request.m_ErrorCb = (error) =>
            {
                Debug.LogError("[WebServiceSceneAssetBundleHelper] " + error);
                callback(new SceneAssetDataInfo());
            };
            WebRequestManager.Instance.ExecuteWebRequest(request);
        }
    }
}
