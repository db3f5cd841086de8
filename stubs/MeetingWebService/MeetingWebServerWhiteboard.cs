// Stand-in for the meeting web service (continued): the whiteboard routes. Each signed-in user (by the AuthKey the
// client sends) has their own whiteboards: created, their custom data (slot) updated, their snapshot kept (PNG, base64), listed, removed. A board's
// lines are kept as the client's line JSON under an id the service gives, added and removed in batches; any user
// may read a board's lines (the others of a published board).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        readonly Dictionary<string, List<JsonObject>> whiteboardsByAuth = new Dictionary<string, List<JsonObject>>();
        readonly Dictionary<long, SortedDictionary<long, string>> whiteboardLinesById = new Dictionary<long, SortedDictionary<long, string>>();
        readonly Dictionary<long, string> whiteboardSnapshots = new Dictionary<long, string>();
        long nextWhiteboardId = 1001;
        long nextWhiteboardLineId = 1;

        (int, string) WhiteboardRoute(string api, string auth, JsonObject req)
        {
            if (auth == "")
                return (200, Envelope(null, "Invalid auth"));
            if (!whiteboardsByAuth.TryGetValue(auth, out List<JsonObject> boards))
                whiteboardsByAuth[auth] = boards = new List<JsonObject>();
            long boardId = Long(req, "whiteboardId");
            JsonObject board = boards.FirstOrDefault(b => Long(b, "id") == boardId);
            switch (api)
            {
                case "whiteboard/createselfwhiteboard":
                    board = new JsonObject { ["id"] = nextWhiteboardId++, ["CustomData"] = new JsonObject { ["index"] = -1 }, ["snapshotUrl"] = "", ["s3Key"] = "" };
                    boards.Add(board);
                    whiteboardLinesById[Long(board, "id")] = new SortedDictionary<long, string>();
                    return (200, Envelope(board.DeepClone()));
                case "whiteboard/updateselfwhiteboard":
                    if (board == null) return (200, Envelope(null, "Whiteboard not found"));
                    board["CustomData"] = req["customData"]?.DeepClone() ?? new JsonObject { ["index"] = -1 };
                    return (200, Envelope(board.DeepClone()));
                case "whiteboard/removewhiteboarddatabyid":
                    if (board == null) return (200, Envelope(null, "Whiteboard not found"));
                    boards.Remove(board);
                    whiteboardLinesById.Remove(boardId);
                    return (200, Envelope(JsonValue.Create("OK")));
                case "whiteboard/uploadwhiteboardsnapshotbywhiteboardid":
                    if (board == null) return (200, Envelope(null, "Whiteboard not found"));
                    whiteboardSnapshots[boardId] = Str(req, "snapshot");
                    board["snapshotUrl"] = "whiteboard/snapshot/" + boardId + ".png";
                    return (200, Envelope(board.DeepClone()));
                case "whiteboard/getselfwhiteboardlist":
                    return (200, Envelope(new JsonObject { ["whiteboards"] = new JsonArray(boards.Select(b => b.DeepClone()).ToArray()) }));
                case "whiteboard/getwhiteboarddatabyid":
                    if (!whiteboardLinesById.TryGetValue(boardId, out SortedDictionary<long, string> lines))
                        return (200, Envelope(null, "Whiteboard not found"));
                    return (200, Envelope(FullData(boardId, lines)));
                case "whiteboard/addlinesonwhiteboard":
                    {
                        if (!whiteboardLinesById.TryGetValue(boardId, out SortedDictionary<long, string> boardLines))
                            return (200, Envelope(null, "Whiteboard not found"));
                        var added = new SortedDictionary<long, string>();
                        foreach (JsonNode line in req["lineData"] as JsonArray ?? new JsonArray())
                        {
                            long id = nextWhiteboardLineId++;
                            boardLines[id] = line.ToString();
                            added[id] = line.ToString();
                        }
                        return (200, Envelope(FullData(boardId, added)));
                    }
                case "whiteboard/removelinesonwhiteboard":
                    {
                        if (!whiteboardLinesById.TryGetValue(boardId, out SortedDictionary<long, string> boardLines))
                            return (200, Envelope(null, "Whiteboard not found"));
                        foreach (JsonNode id in req["lineIds"] as JsonArray ?? new JsonArray())
                            boardLines.Remove((long)id);
                        return (200, Envelope(FullData(boardId, boardLines)));
                    }
                default:
                    return (404, Envelope(null, "Invalid request"));
            }
        }

        static JsonObject FullData(long boardId, SortedDictionary<long, string> lines)
        {
            return new JsonObject
            {
                ["id"] = boardId,
                ["lineData"] = new JsonArray(lines.Select(l => (JsonNode)new JsonObject { ["id"] = l.Key, ["data"] = l.Value }).ToArray()),
            };
        }
    }
}
