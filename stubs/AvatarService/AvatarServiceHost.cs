// Stand-in for the avatar web service (newgenavatar API) the avatar SDK calls: an HTTP server on 127.0.0.1 that keeps
// the avatars it is sent (custom data, binary/VRM data, snapshot and head icon) and returns them. Each user (the account
// the sign-in service gave the AuthKey token to, else the token) lists his own avatars and has his own active one; any
// avatar is fetched by its id (other users' avatars in a room). JSON answers come in the service's envelope
// {"data":...,"error":...}; downloads answer with the raw bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AvatarService
{
    public class AvatarServiceHost : IDisposable
    {
        private const string ApiPath = "/api/v1/";
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Dictionary<long, AvatarRecord> m_Avatars = new Dictionary<long, AvatarRecord>();
        private readonly object m_Lock = new object();
        private long m_NextId = 1;
        private readonly Dictionary<string, long> m_CurrentAvatarIds = new Dictionary<string, long>();
        private string m_Root;

        /// <summary>The account the sign-in service gave a token to (null if it gave none): a user keeps his avatars under new tokens.</summary>
        public Func<string, string> AccountOfToken { get; set; }

        /// <summary>The API base the client's url_avatar_data_api_base setting points at.</summary>
        public string ApiBase { get { return m_Root + ApiPath.TrimStart('/'); } }

        public static AvatarServiceHost Start(int port = 0)
        {
            var host = new AvatarServiceHost();
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            host.m_Root = "http://127.0.0.1:" + port + "/";
            host.m_Listener.Prefixes.Add(host.m_Root);
            host.m_Listener.Start();
            new Thread(host.Serve) { IsBackground = true, Name = "AvatarService" }.Start();
            return host;
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Reply(context, 500, Encoding.UTF8.GetBytes(e.Message), "text/plain");
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path.StartsWith("/files/"))
            {
                string[] parts = path.Substring("/files/".Length).Split('/');
                SendFile(context, long.Parse(parts[0]), parts[1]);
                return;
            }
            if (string.IsNullOrEmpty(context.Request.Headers["AuthKey"]))
            {
                Reply(context, 401, Encoding.UTF8.GetBytes("401 Unauthorized"), "text/plain");
                return;
            }
            string user = AccountOfToken?.Invoke(context.Request.Headers["AuthKey"]) ?? context.Request.Headers["AuthKey"];
            string api = path.StartsWith(ApiPath) ? path.Substring(ApiPath.Length).ToLowerInvariant() : path;
            byte[] body;
            using (var ms = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string contentType = context.Request.ContentType ?? "";
            JObject json = contentType.StartsWith("application/json") && body.Length > 0 ? JObject.Parse(Encoding.UTF8.GetString(body)) : null;
            Dictionary<string, byte[]> form = contentType.StartsWith("multipart/form-data") ? ReadMultipart(body, contentType) : null;

            lock (m_Lock)
            {
                switch (api)
                {
                    case "newgenavatar/getavatarlist":
                        m_CurrentAvatarIds.TryGetValue(user, out long currentAvatarId);
                        ReplyData(context, new { CurrentAvatarId = currentAvatarId, Avatars = m_Avatars.Values.Where(a => a.Owner == user).OrderBy(a => a.id).ToList() });
                        return;
                    case "newgenavatar/getavatardata":
                        WithAvatar(context, (long)json["id"], a => ReplyData(context, a));
                        return;
                    case "newgenavatar/updateavatarcustomdata":
                        UpdateCustomData(context, json, user);
                        return;
                    case "newgenavatar/setcurrentavataractivatebyid":
                        WithAvatar(context, (long)json["id"], a =>
                        {
                            m_CurrentAvatarIds[user] = a.id;
                            ReplyData(context, a);
                        });
                        return;
                    case "newgenavatar/deleteavatardata":
                        WithAvatar(context, (long)json["id"], a =>
                        {
                            m_Avatars.Remove(a.id);
                            if (m_CurrentAvatarIds.TryGetValue(user, out long current) && current == a.id)
                            {
                                m_CurrentAvatarIds.Remove(user);
                            }
                            ReplyData(context, "Avatar " + a.id + " deleted");
                        });
                        return;
                    case "newgenavatar/updateavatarbinarydata":
                        StoreFile(context, form, "binary", (a, url) => a.binaryDataUrl = url);
                        return;
                    case "newgenavatar/updateavatarvrmbinarydata":
                        StoreFile(context, form, "vrm", (a, url) => a.vrmBinaryDataUrl = url);
                        return;
                    case "newgenavatar/uploadavatarsnapshottexture":
                        StoreFile(context, form, "snapshot", null);
                        return;
                    case "newgenavatar/uploadavatarheadicontexture":
                        StoreFile(context, form, "headicon", null);
                        return;
                    case "newgenavatar/downloadavatarsnapshottexture":
                        SendFile(context, (long)json["id"], "snapshot");
                        return;
                    case "newgenavatar/downloadavatarheadicontexture":
                        SendFile(context, (long)json["id"], "headicon");
                        return;
                    default:
                        Reply(context, 404, Encoding.UTF8.GetBytes("Unknown API " + api), "text/plain");
                        return;
                }
            }
        }

        private void UpdateCustomData(HttpListenerContext context, JObject json, string user)
        {
            long id = (long)json["id"];
            AvatarRecord avatar;
            if (id < 0)
            {
                avatar = new AvatarRecord { id = m_NextId++, Owner = user };
                m_Avatars[avatar.id] = avatar;
            }
            else if (!m_Avatars.TryGetValue(id, out avatar))
            {
                ReplyError(context, "Avatar " + id + " does not exist");
                return;
            }
            avatar.data = (string)json["data"];
            avatar.dataType = int.Parse((string)json["dataType"] ?? "0");
            avatar.metadata = (string)json["metadata"];
            avatar.upperBodyNFT = (string)json["upperBodyNFT"];
            avatar.lowerBodyNFT = (string)json["lowerBodyNFT"];
            avatar.footNFT = (string)json["footNFT"];
            avatar.updateTime = NextUpdateTime(avatar);
            ReplyData(context, avatar);
        }

        private void StoreFile(HttpListenerContext context, Dictionary<string, byte[]> form, string kind, Action<AvatarRecord, string> setUrl)
        {
            if (form == null || !form.ContainsKey("id") || !form.ContainsKey("binarydata"))
            {
                ReplyError(context, "Form needs id and binarydata");
                return;
            }
            WithAvatar(context, long.Parse(Encoding.UTF8.GetString(form["id"])), a =>
            {
                a.Files[kind] = form["binarydata"];
                if (setUrl != null)
                {
                    setUrl(a, m_Root + "files/" + a.id + "/" + kind);
                    a.updateTime = NextUpdateTime(a);
                }
                ReplyData(context, a);
            });
        }

        private void SendFile(HttpListenerContext context, long id, string kind)
        {
            byte[] file = null;
            lock (m_Lock)
            {
                if (m_Avatars.TryGetValue(id, out AvatarRecord avatar))
                {
                    avatar.Files.TryGetValue(kind, out file);
                }
            }
            if (file == null)
            {
                Reply(context, 404, Encoding.UTF8.GetBytes("No " + kind + " for avatar " + id), "text/plain");
                return;
            }
            Reply(context, 200, file, "application/octet-stream");
        }

        private void WithAvatar(HttpListenerContext context, long id, Action<AvatarRecord> action)
        {
            if (m_Avatars.TryGetValue(id, out AvatarRecord avatar))
            {
                action(avatar);
            }
            else
            {
                ReplyError(context, "Avatar " + id + " does not exist");
            }
        }

        private static long NextUpdateTime(AvatarRecord avatar)
        {
            return Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), avatar.updateTime + 1);
        }

        private static Dictionary<string, byte[]> ReadMultipart(byte[] body, string contentType)
        {
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            byte[] marker = Encoding.ASCII.GetBytes(boundary);
            var fields = new Dictionary<string, byte[]>();
            int start = IndexOf(body, marker, 0);
            while (start >= 0)
            {
                int partStart = start + marker.Length + 2;
                int next = IndexOf(body, marker, partStart);
                if (next < 0)
                {
                    break;
                }
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                string headers = Encoding.UTF8.GetString(body, partStart, headerEnd - partStart);
                int nameAt = headers.IndexOf("name=\"") + 6;
                string name = headers.Substring(nameAt, headers.IndexOf('"', nameAt) - nameAt);
                int dataStart = headerEnd + 4;
                fields[name] = body.Skip(dataStart).Take(next - 2 - dataStart).ToArray();
                start = next;
            }
            return fields;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private static void ReplyData(HttpListenerContext context, object data)
        {
            Reply(context, 200, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { data = data, error = (string)null })), "application/json");
        }

        private static void ReplyError(HttpListenerContext context, string error)
        {
            Reply(context, 200, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { data = (object)null, error = error })), "application/json");
        }

        private static void Reply(HttpListenerContext context, int status, byte[] bytes, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            m_Listener.Stop();
            m_Listener.Close();
        }
    }
}
