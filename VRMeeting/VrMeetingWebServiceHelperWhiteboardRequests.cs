/*
 * Builds each whiteboard request body as a Newtonsoft JObject keyed by whiteboardId and posts its
 * JSON text through PostContentRoomRequest with immediately false; answers come back as text for
 * the caller to parse. Lines are added in full but later removed only by the assignedId the
 * service gave them, so a line must go through an add answer before it can be removed.
 */
using System.Collections.Generic;
using Draw3D;
using Newtonsoft.Json.Linq;
using UnityEngine;
using VRMeeting.Whiteboard;

namespace VRMeeting
{
    /// <summary>
    /// Whiteboard requests: the signed-in user's own whiteboards (create, update their custom data, list, remove) and
    /// a board's lines (all of them, a batch added, a batch removed by the ids the service gave them).
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        // Answers the new SingleWhiteboardData
        public void CreateSelfWhiteboardRequest(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // An empty JSON object, {}, is the whole body.
            PostContentRoomRequest(CREATE_SELF_WHITEBOARD_WEB_API, new JObject().ToString(), p_cb, p_errorCb, false);
        }

        // Answers the updated SingleWhiteboardData
        public void UpdateSelfWhiteboardRequest(long p_boardId, WhiteboardCustomData p_customData, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // JsonUtility serializes the custom data and JObject.Parse turns it back into an
            // object, so customData nests as JSON rather than as a quoted string.
            JObject body = new JObject { ["whiteboardId"] = p_boardId, ["customData"] = JObject.Parse(JsonUtility.ToJson(p_customData)) };
            PostContentRoomRequest(UPDATE_SELF_WHITEBOARD_WEB_API, body.ToString(), p_cb, p_errorCb, false);
        }

        public void RemoveWhiteboardDataByIdRequest(long p_boardId, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(REMOVE_WHITEBOARD_DATA_WEB_API, new JObject { ["whiteboardId"] = p_boardId }.ToString(), p_cb, p_errorCb, false);
        }

        // Answers WhiteboardDataSet
        public void GetSelfWhiteboardListRequest(CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_SELF_WHITEBOARD_LIST_WEB_API, new JObject().ToString(), p_cb, p_errorCb, false);
        }

        // Answers WhiteboardFullData with all the board's lines
        public void GetWhiteboardDataByIdRequest(long p_boardId, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(GET_WHITEBOARD_DATA_WEB_API, new JObject { ["whiteboardId"] = p_boardId }.ToString(), p_cb, p_errorCb, false);
        }

        // Answers WhiteboardFullData with the added lines and the ids they were given
        public void AddLinesOnWhiteboardRequest(long p_boardId, List<WhiteboardLine> p_lines, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            JArray lineData = new JArray();
            foreach (WhiteboardLine line in p_lines)
            {
                // Each line is added as its JsonUtility text, so lineData is an array of strings:
                // two lines give ["{...}","{...}"], not nested objects.
                lineData.Add(JsonUtility.ToJson(line));
            }
            JObject body = new JObject { ["whiteboardId"] = p_boardId, ["lineData"] = lineData };
            PostContentRoomRequest(ADD_LINES_ON_WHITEBOARD_WEB_API, body.ToString(), p_cb, p_errorCb, false);
        }

        // Answers WhiteboardFullData with the lines left on the board
        public void RemoveLinesOnWhiteboardRequest(long p_boardId, List<WhiteboardLine> p_lines, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            JArray lineIds = new JArray();
            foreach (WhiteboardLine line in p_lines)
            {
                // Only assignedId is sent for each line and the rest of the line does not go out,
                // so the ids must be the ones an add answer returned.
                lineIds.Add(line.assignedId);
            }
            JObject body = new JObject { ["whiteboardId"] = p_boardId, ["lineIds"] = lineIds };
            PostContentRoomRequest(REMOVE_LINES_ON_WHITEBOARD_WEB_API, body.ToString(), p_cb, p_errorCb, false);
        }

        // Keeps the board's snapshot (PNG); answers the updated SingleWhiteboardData
        public void UploadWhiteboardSnapshotRequest(long p_boardId, byte[] p_png, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // Base64 grows the PNG by a third, since every 3 bytes become 4 characters: a
            // 3000-byte PNG is sent as 4000 characters inside the JSON text.
            JObject body = new JObject { ["whiteboardId"] = p_boardId, ["snapshot"] = System.Convert.ToBase64String(p_png) };
            PostContentRoomRequest(UPLOAD_WHITEBOARD_SNAPSHOT_WEB_API, body.ToString(), p_cb, p_errorCb, false);
        }
    }
}
