// Stand-in for the meeting web service the client reaches through VRMeeting.WebRequestManager and
// SimpleRestAPIUtil: an HTTP server on 127.0.0.1 that keeps in memory what clients send and returns it.
// Only the routes the client code calls, with the paths and JSON shapes the client uses.
// Meeting-area routes answer in the client's envelope {"version","data","error"}; the user/device/role routes
// (meeting entrance API) answer plain JSON, as SimpleRestAPIUtil expects.
// A caller is known by the account its AuthKey token was given to (AccountOfToken, when set), as the real service knows its user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer : IDisposable
    {
        public const int DefaultPort = 21283;
        public static string ServerVersion { get; set; } = "1.0.0";
        const string UserApi = "api/meetingentrance/v1/user/";

        readonly object gate = new object();
        /// <summary>
        /// In this stub, every room, datum and device lives only in these in-memory tables, so a
        /// new server starts with none and Dispose keeps nothing.
        /// </summary>
        readonly Dictionary<string, JsonObject> roomsById = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, JsonNode> personalData = new Dictionary<string, JsonNode>();
        readonly Dictionary<string, JsonNode> presenterData = new Dictionary<string, JsonNode>();
        // Published content windows by guid (each names its room by belongRoomToken); big screen presenters by "token|screen"
        readonly Dictionary<string, JsonObject> contentWindows = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, JsonObject> screenPresenters = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, List<JsonObject>> devicesByUser = new Dictionary<string, List<JsonObject>>();
        readonly Dictionary<string, string> lastDeviceByUser = new Dictionary<string, string>();
        readonly HashSet<string> seenDevices = new HashSet<string>();
        // The user (viveportId) each AuthKey named as itself in its room list requests
        readonly Dictionary<string, string> userByAuth = new Dictionary<string, string>();
        HttpListener listener;
        CancellationTokenSource stop;
        int nextRoomId = 100001;

        public string BaseUrl { get; private set; }
        public int Port { get; private set; }
        public string LatestClientVersion { get; set; } = "1.0.0";
        /// <summary>The account the sign-in service gave a token to (null if it gave none): a user stays the same user under new tokens.</summary>
        public Func<string, string> AccountOfToken { get; set; }

        public static int PortFromSettings(string[] args)
        {
            for (int i = 0; args != null && i < args.Length - 1; i++)
            {
                if (args[i] == "--port" && int.TryParse(args[i + 1], out int p)) return p;
            }
            string env = Environment.GetEnvironmentVariable("MEETING_WEB_SERVICE_PORT");
            if (int.TryParse(env, out int envPort)) return envPort;
            return DefaultPort;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        public void Start(int port)
        {
            Port = port;
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            stop = new CancellationTokenSource();
            Task.Run(() => Loop(stop.Token));
        }

        public void Dispose()
        {
            stop?.Cancel();
            try { listener?.Stop(); listener?.Close(); } catch (ObjectDisposedException) { }
            listener = null;
        }

        /// <summary>
        /// In this stub, meetings are booked only through AddRoom; the only room a route makes is a
        /// personal office.
        /// </summary>
        public void AddRoom(string roomId, string hostCode, string partCode, string creator, long startTime = 0, long endTime = 0, string description = "", string customScene = "")
        {
            lock (gate) roomsById[roomId] = NewRoom(roomId, hostCode, partCode, creator, startTime, endTime, description, customScene);
        }

        async Task Loop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            int status = 200;
            string text;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                var raw = new MemoryStream();
                ctx.Request.InputStream.CopyTo(raw);
                string body = Encoding.UTF8.GetString(raw.ToArray());
                string auth = ctx.Request.Headers["AuthKey"] ?? "";
                auth = AccountOfToken?.Invoke(auth) ?? auth;
                string device = ctx.Request.Headers["X-VSYNC-DEVICE-ID"] ?? "";
                if (UploadRoute(path, ctx.Request, raw.ToArray(), ctx.Response)) return;
                if (FileRoute(path.ToLowerInvariant(), auth, Parse(body), ctx.Response)) return;
                if (path == "ipdata")
                {
                    // Where the caller is: this service only ever sees callers on this machine, which no address table places.
                    text = "{\"status\":\"fail\",\"message\":\"private range\",\"query\":\"" + ctx.Request.RemoteEndPoint.Address + "\"}";
                }
                else if (path.StartsWith(UserApi, StringComparison.OrdinalIgnoreCase))
                {
                    (status, text) = UserRoute(ctx.Request.HttpMethod, path.Substring(UserApi.Length), auth, body);
                }
                else
                {
                    (status, text) = MeetingRoute(path.ToLowerInvariant(), auth, device, Parse(body));
                }
            }
            catch (Exception e)
            {
                status = 500;
                text = Envelope(null, "Invalid request: " + e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static JsonObject Parse(string body)
        {
            if (string.IsNullOrWhiteSpace(body)) return new JsonObject();
            try { return JsonNode.Parse(body) as JsonObject ?? new JsonObject(); }
            catch (Exception) { return new JsonObject(); }
        }

        static string Str(JsonObject o, string key)
        {
            return o.TryGetPropertyValue(key, out JsonNode n) && n != null ? n.ToString() : "";
        }

        static long Long(JsonObject o, string key)
        {
            return long.TryParse(Str(o, key), out long v) ? v : 0;
        }

        static string Envelope(JsonNode data, string error = null)
        {
            var o = new JsonObject { ["version"] = ServerVersion, ["data"] = data, ["error"] = error };
            return o.ToJsonString();
        }

        JsonObject NewRoom(string roomId, string hostCode, string partCode, string creator, long startTime, long endTime, string description, string customScene = "")
        {
            return new JsonObject
            {
                ["success"] = true,
                ["roomId"] = roomId,
                ["hostCode"] = hostCode,
                ["partCode"] = partCode,
                ["token"] = Guid.NewGuid().ToString("N"),
                ["creator"] = creator,
                ["ownerName"] = creator,
                ["description"] = description,
                ["startTime"] = startTime,
                ["endTime"] = endTime,
                ["isRecurring"] = false,
                ["isPersonal"] = false,
                ["isPersonalOffice"] = false,
                ["maxNumberCanJoin"] = 16,
                ["customScene"] = customScene,
                ["guestCode"] = partCode,
                ["area"] = "local",
                ["areaAddress"] = BaseUrl,
                // The areas the room can be reached in (one here), which the room login checks for speed (health/checkspeed).
                ["areaList"] = new JsonArray(new JsonObject { ["area"] = "local", ["address"] = BaseUrl }),
            };
        }

        // A meeting is joined within its booked time: before its start it has not started; an hour past its end (the
        // lobby list keeps it in progress until then) it has expired. A room kept without an end time never expires.
        static string BookedTimeError(JsonObject room)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (now < Long(room, "startTime"))
                return "MeetingRoomNotStart";
            if (Long(room, "endTime") != 0 && now > Long(room, "endTime") + 3600)
                return "MeetingRoomExpired";
            return null;
        }

        static string NewCode()
        {
            return Random.Shared.Next(100000, 999999).ToString();
        }

        static readonly string[] ClientVersionApis = { "meetingarea/joinroom", "meetingarea/joinroombytoken", "multiplelogincheck/checkvalidlogin", "meetingarea/getserverversion", "meetingarea/getserverandlatestclientversions" };

        (int, string) MeetingRoute(string api, string auth, string device, JsonObject req)
        {
            lock (gate)
            {
                // A request whose body is the client's version (ClientVersionData: joins, login check, version checks) is refused without one.
                if (ClientVersionApis.Contains(api) && Str(req, "version") == "")
                    return (200, Envelope(null, "Invalid version"));
                switch (api)
                {
                    case "meetingarea/joinroom":
                        {
                            // The host code makes the user the host; the participant code lets a guest in. A room id it
                            // does not know is the answer's error (the room login names it InvalidMeetingRoomId); a wrong
                            // code is answered inside the data: the client shows data.error. Outside its booked time the
                            // answer's error says the meeting has not started or has expired.
                            string id = Str(req, "roomId"), code = Str(req, "password");
                            if (!roomsById.TryGetValue(id, out JsonObject room))
                                return (200, Envelope(null, "InvalidMeetingRoomId"));
                            if (code == "" || (code != Str(room, "hostCode") && code != Str(room, "partCode")))
                                return (200, Envelope(new JsonObject { ["success"] = false, ["error"] = "Invalid request" }));
                            string timeError = BookedTimeError(room);
                            if (timeError != null)
                                return (200, Envelope(null, timeError));
                            JsonObject joined = (JsonObject)room.DeepClone();
                            joined["isHost"] = code == Str(room, "hostCode");
                            joined["password"] = code;
                            return (200, Envelope(joined));
                        }
                    case "meetingarea/joinroombytoken":
                        {
                            // The caller (its AuthKey, whose user named itself in its room list request) is the host of the room it created.
                            JsonObject room = roomsById.Values.FirstOrDefault(r => Str(r, "token") == Str(req, "token"));
                            if (room == null)
                                return (200, Envelope(new JsonObject { ["success"] = false, ["error"] = "Invalid token" }));
                            string timeError = BookedTimeError(room);
                            if (timeError != null)
                                return (200, Envelope(null, timeError));
                            JsonObject joined = (JsonObject)room.DeepClone();
                            bool host = userByAuth.TryGetValue(auth, out string user) && user == Str(room, "creator");
                            joined["isHost"] = host;
                            joined["password"] = host ? Str(room, "hostCode") : Str(room, "partCode");
                            return (200, Envelope(joined));
                        }
                    case "meetingarea/leaveroom":
                        // Leaving changes no state in this stub; the body is ignored and the
                        // answer is always OK.
                        return (200, Envelope(JsonValue.Create("OK")));
                    case "roommanagement/getmeetingroomlist":
                        {
                            long st = Long(req, "startTime"), et = Long(req, "endTime");
                            userByAuth[auth] = Str(req, "creator");
                            var list = new JsonArray();
                            foreach (JsonObject r in roomsById.Values.Where(r => !(bool)r["isPersonalOffice"] && Long(r, "endTime") >= st && Long(r, "startTime") <= et).OrderBy(r => Long(r, "startTime")))
                                list.Add(r.DeepClone());
                            return (200, Envelope(list));
                        }
                    case "roommanagement/getpersonalofficelist":
                        {
                            // Every user has one personal office, made the first time it is asked for.
                            string owner = userByAuth[auth] = Str(req, "creator");
                            JsonObject office = roomsById.Values.FirstOrDefault(r => (bool)r["isPersonalOffice"] && Str(r, "creator") == owner);
                            if (office == null)
                            {
                                string id = (nextRoomId++).ToString();
                                office = NewRoom(id, NewCode(), NewCode(), owner, 0, long.MaxValue / 2, "");
                                office["isPersonalOffice"] = true;
                                office["ownerName"] = Str(req, "ownerName");
                                roomsById[id] = office;
                            }
                            return (200, Envelope(new JsonArray(office.DeepClone())));
                        }
                    case "roommanagement/updateroomownername":
                        {
                            JsonObject room = roomsById.Values.FirstOrDefault(r => Str(r, "token") == Str(req, "token"));
                            if (room == null)
                                return (200, Envelope(null, "Invalid token"));
                            room["ownerName"] = Str(req, "ownerName");
                            return (200, Envelope(JsonValue.Create("OK")));
                        }
                    case "personalinfo/getpersonaldata":
                        {
                            string id = Str(req, "viveportId");
                            if (id == "")
                                return (200, Envelope(null, "Invalid request"));
                            if (!personalData.TryGetValue(id, out JsonNode saved))
                                saved = new JsonObject { ["viveportId"] = id, ["data"] = "", ["version"] = "" };
                            return (200, Envelope(saved.DeepClone()));
                        }
                    case "personalinfo/setpersonaldata":
                        if (Str(req, "viveportId") == "")
                            return (200, Envelope(null, "Invalid request"));
                        personalData[Str(req, "viveportId")] = req.DeepClone();
                        return (200, Envelope(JsonValue.Create("OK")));
                    case "cloudstorage/checkcloudstorageaccess":
                        // A known user's storage is this service's own file store (AddUserFile): it can be reached.
                        return Str(req, "viveportId") == "" ? (200, Envelope(null, "Invalid request")) : (200, Envelope(JsonValue.Create(true)));
                    case "contentroom/getpresenterdata":
                        {
                            presenterData.TryGetValue(Str(req, "token"), out JsonNode saved);
                            return (200, Envelope(saved?.DeepClone() ?? new JsonObject()));
                        }
                    case "contentroom/setpresenterdata":
                    case "contentroom/setwebownerdata":
                        {
                            // The room's presenter and its web view's owner, each set by its own request; answered with both.
                            string token = Str(req, "token");
                            JsonObject kept = presenterData.TryGetValue(token, out JsonNode saved) ? saved.AsObject() : new JsonObject { ["token"] = token };
                            foreach (string field in api == "contentroom/setpresenterdata" ? new[] { "presenterId", "presenterName" } : new[] { "webViewOwnerId", "webViewOwnerName" })
                                kept[field] = Str(req, field);
                            presenterData[token] = kept;
                            return (200, Envelope(kept.DeepClone()));
                        }
                    case "contentroom/setpresenterdatascreens":
                        {
                            // One presenter a screen: another user's cast to a held screen is refused; an empty presenter frees it.
                            string key = Str(req, "token") + "|" + Str(req, "screenIndex");
                            string presenter = Str(req, "presenterId");
                            if (presenter != "" && screenPresenters.TryGetValue(key, out JsonObject held) && Str(held, "presenterId") != "" && Str(held, "presenterId") != presenter)
                                return (200, Envelope(null, "ERROR_SET_PRESENTER_DATA_PRESENTER_ALREADY_EXISTED"));
                            var data = new JsonObject { ["token"] = Str(req, "token"), ["screenIndex"] = Long(req, "screenIndex"), ["presenterId"] = presenter, ["presenterName"] = Str(req, "presenterName"), ["isOccupiedByRoomCreator"] = false, ["lastUpdateTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                            screenPresenters[key] = data;
                            return (200, Envelope(data.DeepClone()));
                        }
                    case "contentroom/getpresenterdatascreens":
                        {
                            // The presenters of the room's big screens, by screen index.
                            var screens = screenPresenters.Where(p => p.Key.StartsWith(Str(req, "token") + "|")).OrderBy(p => Long(p.Value, "screenIndex")).Select(p => p.Value.DeepClone()).ToArray();
                            return (200, Envelope(new JsonArray(screens)));
                        }
                    case "publishedcontentwindow/getcontentwindowsdata":
                        {
                            var wins = contentWindows.Values.Where(w => Str(w, "belongRoomToken") == Str(req, "token")).Select(w => w.DeepClone()).ToArray();
                            return (200, Envelope(new JsonObject { ["contentWindows"] = new JsonArray(wins) }));
                        }
                    case "publishedcontentwindow/updatecontentwindowdata":
                        {
                            // A window published the first time has no guid yet: the service gives it one, and marks it
                            // published by the room's creator when the caller (its AuthKey) is the creator of the room it
                            // belongs to; later updates keep that mark. The answer is the window's data as kept.
                            var win = (JsonObject)req.DeepClone();
                            if (Str(win, "guid") == "")
                            {
                                win["guid"] = Guid.NewGuid().ToString("N");
                                JsonObject belongs = roomsById.Values.FirstOrDefault(r => Str(r, "token") == Str(win, "belongRoomToken"));
                                win["isPublishedByRoomCreator"] = belongs != null && userByAuth.TryGetValue(auth, out string publisher) && publisher == Str(belongs, "creator");
                            }
                            else if (contentWindows.TryGetValue(Str(win, "guid"), out JsonObject published))
                                win["isPublishedByRoomCreator"] = published["isPublishedByRoomCreator"]?.DeepClone();
                            contentWindows[Str(win, "guid")] = win;
                            return (200, Envelope(win.DeepClone()));
                        }
                    case "publishedcontentwindow/deletecontentwindowdata":
                        if (!contentWindows.Remove(Str(req, "guid")))
                            return (200, Envelope(null, "Content window not found"));
                        return (200, Envelope(JsonValue.Create("OK")));
                    case "publishedcontentwindow/updatecontentwindowownerid":
                        {
                            if (!contentWindows.TryGetValue(Str(req, "guid"), out JsonObject win))
                                return (200, Envelope(null, "Content window not found"));
                            win["ownerId"] = Str(req, "ownerId");
                            return (200, Envelope(JsonValue.Create("OK")));
                        }
                    case "meetingroom/setcontentroomdata":
                    case "meetingroom/getcontentroomdata":
                    case "meetingroom/setcontentroommoviedata":
                    case "meetingroom/getcontentroommoviedata":
                    case "contentroom/setpicdata":
                        return RoomStateRoute(api, req);
                    case "meetingroom/getcontentroommultiplemodeldata":
                    case "meetingroom/addcontentroommultiplemodeldata":
                    case "meetingroom/updatecontentroommultiplemodeldata":
                    case "meetingroom/updatecontentroommultiplemodelowneriddata":
                    case "meetingroom/removecontentroommultiplemodeldata":
                    case "meetingroom/forceremovecontentroommultiplemodeldata":
                        return ModelRoute(api, auth, req);
                    case "multiplelogincheck/checkvalidlogin":
                        {
                            // The device that signed in last stays valid; an earlier device of the account is told 401.
                            string key = auth + "|" + device;
                            if (!seenDevices.Contains(key))
                            {
                                seenDevices.Add(key);
                                lastDeviceByUser[auth] = device;
                            }
                            if (lastDeviceByUser[auth] != device)
                                return (401, Envelope(null, "Invalid token"));
                            return (200, Envelope(JsonValue.Create(true)));
                        }
                    case "health/checkspeed":
                        // The speed check only echoes areaKey back; nothing is measured.
                        return (200, Envelope(JsonValue.Create(Str(req, "areaKey"))));
                    case "health_vsync_meetingareaselector":
                        return (200, Envelope(JsonValue.Create("OK")));
                    case "meetingarea/getserverversion":
                        return (200, Envelope(JsonValue.Create(ServerVersion)));
                    case "meetingarea/getserverandlatestclientversions":
                        return (200, Envelope(new JsonObject { ["data"] = new JsonObject { ["serverVersion"] = ServerVersion, ["clientLatestVersion"] = LatestClientVersion } }));
                    case "meetingarea/getsceneassetbundleinfo":
                        // The room scene asset bundles on the asset host stand-in (stubs/AssetHost): its root folder, the latest and
                        // previous version folders, and the oldest app version (digits) the latest ones work with.
                        return (200, Envelope(new JsonObject { ["data"] = new JsonObject { ["appMin"] = "100", ["root"] = "scenes", ["LatestVersion"] = "2", ["PrevVersion"] = "1" } }));
                    case "bulletinboard/getbulletinboard":
                        // No client posts a bulletin: the board is empty in every language.
                        return (200, Envelope(new JsonObject { ["title"] = "", ["content"] = "" }));
                    case "agoratoken/getappid":
                        // The app id is fixed in this stub and the request is ignored.
                        return (200, Envelope(new JsonObject { ["appId"] = "local-rtm-app-id" }));
                    case "agoratoken/getrtmaccesstoken":
                        // The access token is only a prefix and the uid, not a signed token.
                        return (200, Envelope(new JsonObject { ["token"] = "rtm-token-" + Str(req, "uid") }));
                    case "agoratoken/getaccesstoken":
                        {
                            // A stream channel's token for the user's uid, with the channel's encryption key and salt
                            // (the same for everyone in the channel).
                            string channel = Str(req, "channelName");
                            Func<string, string> hash = t => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(t + "|" + channel))).Substring(0, 32);
                            // The stream token is plain text made of the channel and uid, not
                            // signed. The key and salt are the first 32 hex digits of SHA-256 over
                            // "key|channel" and "salt|channel", so every member of a channel gets
                            // the same pair.
                            return (200, Envelope(new JsonObject { ["token"] = "rtc-token-" + channel + "-" + Long(req, "uid"), ["secretKey"] = hash("key"), ["salt"] = hash("salt") }));
                        }
                    default:
                        return api.StartsWith("whiteboard/") ? WhiteboardRoute(api, auth, req) : api.StartsWith("meetingtable/") ? TableRoute(api, req) : CollabRoute(api, req);
                }
            }
        }

        (int, string) UserRoute(string method, string rest, string auth, string body)
        {
            if (string.IsNullOrEmpty(auth))
                return (401, new JsonObject { ["code"] = 401, ["msg"] = "Invalid token" }.ToJsonString());
            lock (gate)
            {
                if (!devicesByUser.TryGetValue(auth, out List<JsonObject> devices))
                    devicesByUser[auth] = devices = new List<JsonObject>();
                if (rest == "role" && method == "GET")
                {
                    // Every caller has the role free in this stub, and its userId is the AuthKey,
                    // or the account that AccountOfToken gave for it.
                    return (200, new JsonObject { ["userId"] = auth, ["role"] = "free" }.ToJsonString());
                }
                if (rest == "device" && method == "GET")
                    return (200, new JsonArray(devices.Select(d => d.DeepClone()).ToArray()).ToJsonString());
                if (rest == "device" && method == "POST")
                {
                    JsonObject req = Parse(body);
                    string now = DateTime.UtcNow.ToString("o");
                    // One device per account and device type: registering this one removes the others.
                    devices.RemoveAll(d => Str(d, "sn") == Str(req, "sn") || Str(d, "type") == Str(req, "type"));
                    var dev = new JsonObject { ["sn"] = Str(req, "sn"), ["name"] = Str(req, "name"), ["type"] = Str(req, "type"), ["created_at"] = now, ["updated_at"] = now };
                    devices.Add(dev);
                    return (200, dev.ToJsonString());
                }
                if (rest.StartsWith("device/"))
                {
                    string[] parts = rest.Split('/');
                    JsonObject dev = parts.Length == 3 ? devices.FirstOrDefault(d => Str(d, "type") == parts[1] && Str(d, "sn") == parts[2]) : null;
                    if (dev == null)
                        return (404, new JsonObject { ["code"] = 404, ["msg"] = "Device not found" }.ToJsonString());
                    if (method == "DELETE")
                    {
                        devices.Remove(dev);
                        return (200, "");
                    }
                    return (200, dev.ToJsonString());
                }
                return (404, new JsonObject { ["code"] = 404, ["msg"] = "Not found" }.ToJsonString());
            }
        }
    }
}
