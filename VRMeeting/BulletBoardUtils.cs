/*
 * GetBulletBoardMessage posts the language code as JSON to the login server's bulletin board API
 * through WebRequestManager. The reply text goes to OnGetBulletinBoard, which parses it with
 * System.Text.Json and calls onSuccess or onFail. Every failure path, whether a request error, bad
 * JSON or a wrong shape, calls onFail with an empty title, empty content and false.
 */
using System;
using System.Text.Json;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Fetches the bulletin board message of a language from the web service. The callbacks get the title, the content
    /// and whether the message is to be shown after login instead (then the start skips it).
    /// </summary>
    public static class BulletBoardUtils
    {
        private const string GET_BULLETIN_BOARD_WEB_API = "bulletinboard/getbulletinboard";

        public static void GetBulletBoardMessage(string languageCode, Action<string, string, bool> onSuccess, Action<string, string, bool> onFail)
        {
            var data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = GET_BULLETIN_BOARD_WEB_API;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            data.m_Data = new BulletinBoardRequestData { languageCode = languageCode };
            data.m_Cb = (text) => OnGetBulletinBoard(text, onSuccess, onFail);
            data.m_ErrorCb = (error) =>
            {
                Debug.LogError("[BulletBoardUtils] GetBulletBoardMessage failed: " + error);
                // Either callback may be null; the null-conditional call then skips it.
                onFail?.Invoke("", "", false);
            };
            WebRequestManager.Instance.ExecuteWebRequest(data);
        }

        private static void OnGetBulletinBoard(string text, Action<string, string, bool> onSuccess, Action<string, string, bool> onFail)
        {
            string title = "", content = "";
            bool isAfterLogin = false;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    JsonElement board = doc.RootElement;
                    // The board may be wrapped in a data field or be the root itself:
                    // {"data":{"title":"Hi"}} and {"title":"Hi"} both read the title Hi.
                    if (board.ValueKind == JsonValueKind.Object && board.TryGetProperty("data", out JsonElement inner))
                    {
                        board = inner;
                    }
                    // A root that is not an object, such as an array, or a data field that holds
                    // null, ends in onFail.
                    if (board.ValueKind != JsonValueKind.Object)
                    {
                        onFail?.Invoke("", "", false);
                        return;
                    }
                    // Missing or non-string fields keep their empty default, so {"title":"Hi"}
                    // succeeds with empty content.
                    if (board.TryGetProperty("title", out JsonElement t) && t.ValueKind == JsonValueKind.String)
                    {
                        title = t.GetString();
                    }
                    if (board.TryGetProperty("content", out JsonElement c) && c.ValueKind == JsonValueKind.String)
                    {
                        content = c.GetString();
                    }
                    // Only a JSON true or false is read; a string such as "true" leaves the flag
                    // false.
                    if (board.TryGetProperty("isAfterLogin", out JsonElement a) && (a.ValueKind == JsonValueKind.True || a.ValueKind == JsonValueKind.False))
                    {
                        isAfterLogin = a.GetBoolean();
                    }
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("[BulletBoardUtils] bad bulletin board answer: " + e.Message);
                onFail?.Invoke("", "", false);
                return;
            }
            // Runs after the document is disposed; GetString has already copied the strings out.
            onSuccess?.Invoke(title, content, isAfterLogin);
        }
    }
}
