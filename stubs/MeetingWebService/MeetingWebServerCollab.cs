// Stand-in for the meeting web service (continued): the collaboration routes of a room, found by its token.
// Host control: the host code check, the room-wide host control settings (kept as the JSON string the client sends)
// and each participant's individual locks; setting them needs the room's host code. 3D drawing: each room's
// finished lines (the client's line JSON, by line id), handed whole to a client joining.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        readonly Dictionary<string, string> hostControlByToken = new Dictionary<string, string>();
        readonly Dictionary<string, Dictionary<string, JsonObject>> individualLocksByToken = new Dictionary<string, Dictionary<string, JsonObject>>();

        // 3D drawing lines by room token, then by line id
        readonly Dictionary<string, Dictionary<string, string>> draw3DLinesByToken = new Dictionary<string, Dictionary<string, string>>();

        static long Now()
        {
            return System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        JsonObject RoomByToken(string token)
        {
            return token == "" ? null : roomsById.Values.FirstOrDefault(r => Str(r, "token") == token);
        }

        (int, string) CollabRoute(string api, JsonObject req)
        {
            JsonObject room = RoomByToken(Str(req, "token"));
            string token = Str(req, "token");
            bool isHost = room != null && Str(req, "hostCode") != "" && Str(req, "hostCode") == Str(room, "hostCode");
            switch (api)
            {
                case "hostcontrol/gethostcodevalid":
                    return room == null ? (200, Envelope(null, "Invalid token")) : (200, Envelope(JsonValue.Create(isHost)));
                case "hostcontrol/gethostcontroldata":
                    if (room == null) return (200, Envelope(null, "Invalid token"));
                    return hostControlByToken.TryGetValue(token, out string saved)
                        ? (200, Envelope(new JsonObject { ["hostControlData"] = saved }))
                        : (200, Envelope(null));
                case "hostcontrol/sethostcontroldata":
                    if (!isHost) return (200, Envelope(null, "Invalid host code"));
                    hostControlByToken[token] = Str(req, "data");
                    return (200, Envelope(new JsonObject { ["hostControlData"] = Str(req, "data") }));
                case "hostcontrol/clearhostcontroldata":
                    // Any client of the room clears it (the master client does when no host is left).
                    if (room == null) return (200, Envelope(null, "Invalid token"));
                    hostControlByToken.Remove(token);
                    individualLocksByToken.Remove(token);
                    return (200, Envelope(null));
                case "hostcontrol/setusersmute":
                    return SetLock(req, isHost, "mute");
                case "hostcontrol/setuserslockteleport":
                    return SetLock(req, isHost, "lockTeleport");
                case "hostcontrol/setuserslockshare":
                    return SetLock(req, isHost, "lockShare");
                case "hostcontrol/setuserslocktoseat":
                    return SetLock(req, isHost, "lockToSeat");
                case "hostcontrol/getindividualuserlockstatus":
                    {
                        if (room == null) return (200, Envelope(null, "Invalid token"));
                        individualLocksByToken.TryGetValue(token, out Dictionary<string, JsonObject> locks);
                        HashSet<string> wanted = new HashSet<string>(UserIds(req));
                        JsonNode[] status = (locks ?? new Dictionary<string, JsonObject>()).Values
                            .Where(l => wanted.Count == 0 || wanted.Contains(Str(l, "userId")))
                            .Select(l => l.DeepClone()).ToArray();
                        return (200, Envelope(new JsonObject { ["usersStatus"] = new JsonArray(status) }));
                    }
                case "contentroom/adddraw3ddata":
                    {
                        // A finished 3D line (its JSON, kept by line id) is saved and echoed with the save time
                        if (room == null) return (200, Envelope(new JsonObject { ["success"] = false, ["error"] = "Invalid token" }));
                        if (!draw3DLinesByToken.TryGetValue(token, out Dictionary<string, string> lines))
                            draw3DLinesByToken[token] = lines = new Dictionary<string, string>();
                        lines[Str(req, "lineId")] = Str(req, "data");
                        return (200, Envelope(new JsonObject { ["success"] = true, ["data"] = Str(req, "data"), ["utcTime"] = Now() }));
                    }
                case "contentroom/deletedraw3ddata":
                    if (draw3DLinesByToken.TryGetValue(token, out Dictionary<string, string> kept)) kept.Remove(Str(req, "lineId"));
                    return (200, Envelope(new JsonObject { ["success"] = room != null, ["data"] = Str(req, "lineId"), ["utcTime"] = Now() }));
                case "contentroom/cleardraw3ddata":
                    draw3DLinesByToken.Remove(token);
                    return (200, Envelope(new JsonObject { ["success"] = room != null, ["data"] = "", ["utcTime"] = Now() }));
                case "contentroom/syncdraw3ddata":
                    {
                        // The room's 3D drawing as a late joiner gets it: {"serializedData":[every kept line]}
                        if (room == null) return (200, Envelope(new JsonObject { ["success"] = false, ["error"] = "Invalid token" }));
                        string data = "";
                        if (draw3DLinesByToken.TryGetValue(token, out Dictionary<string, string> lines) && lines.Count > 0)
                            data = new JsonObject { ["serializedData"] = new JsonArray(lines.Values.Select(l => JsonNode.Parse(l)).ToArray()) }.ToJsonString();
                        return (200, Envelope(new JsonObject { ["success"] = true, ["data"] = data, ["utcTime"] = Now() }));
                    }
                default:
                    return (404, Envelope(null, "Invalid request"));
            }
        }

        static IEnumerable<string> UserIds(JsonObject req)
        {
            return req.TryGetPropertyValue("slaveUserIds", out JsonNode ids) && ids is JsonArray a
                ? a.Where(n => n != null).Select(n => n.ToString())
                : Enumerable.Empty<string>();
        }

        (int, string) SetLock(JsonObject req, bool isHost, string lockName)
        {
            if (!isHost) return (200, Envelope(null, "Invalid host code"));
            string token = Str(req, "token");
            if (!individualLocksByToken.TryGetValue(token, out Dictionary<string, JsonObject> locks))
                individualLocksByToken[token] = locks = new Dictionary<string, JsonObject>();
            bool isLock = req.TryGetPropertyValue("isLock", out JsonNode n) && n != null && n.GetValue<bool>();
            foreach (string user in UserIds(req))
            {
                if (!locks.TryGetValue(user, out JsonObject status))
                    locks[user] = status = new JsonObject { ["userId"] = user, ["mute"] = false, ["lockTeleport"] = false, ["lockShare"] = false, ["lockToSeat"] = false };
                status[lockName] = isLock;
            }
            return (200, Envelope(JsonValue.Create("OK")));
        }
    }
}
