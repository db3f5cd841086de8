// Stand-in for the meeting web service's file upload to the user's cloud storage (the client's
// "meetingroom/uploadwithtokenuseraccstorage" API, WebRequestManager.UploadFile's multipart form): the form's file is
// kept in the storage of the form's viveportId, under its underFolder, and the answer is the kept file's entry with the
// address it is served from (blob/<viveportId>/<name>: GET gives its bytes, HEAD its length).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        bool UploadRoute(string path, HttpListenerRequest req, byte[] body, HttpListenerResponse res)
        {
            if (path.StartsWith("blob/", StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = path.Split('/');
                StoredFile f;
                lock (gate)
                    f = parts.Length == 3 ? files.FirstOrDefault(x => x.Owner == Uri.UnescapeDataString(parts[1]) && x.Name == Uri.UnescapeDataString(parts[2])) : null;
                if (f == null || req.HttpMethod != "HEAD")
                    return Raw(res, f, x => x.Bytes, "application/octet-stream");
                res.ContentLength64 = f.Bytes.Length;
                res.Close();
                return true;
            }
            if (!path.Equals("meetingroom/uploadwithtokenuseraccstorage", StringComparison.OrdinalIgnoreCase))
                return false;
            string owner = "", folder = "", name = null;
            byte[] bytes = null;
            var reader = new MultipartReader(HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(req.ContentType).Boundary).Value, new MemoryStream(body));
            for (MultipartSection s = reader.ReadNextSectionAsync().Result; s != null; s = reader.ReadNextSectionAsync().Result)
            {
                var data = new MemoryStream();
                s.Body.CopyTo(data);
                ContentDispositionHeaderValue d = s.GetContentDispositionHeader();
                if (d.IsFileDisposition()) { name = HeaderUtilities.RemoveQuotes(d.FileName).Value; bytes = data.ToArray(); }
                else if (HeaderUtilities.RemoveQuotes(d.Name).Value == "viveportId") owner = System.Text.Encoding.UTF8.GetString(data.ToArray());
                else if (HeaderUtilities.RemoveQuotes(d.Name).Value == "underFolder") folder = System.Text.Encoding.UTF8.GetString(data.ToArray());
            }
            if (owner == "" || bytes == null)
            {
                Answer(res, 200, Envelope(null, "Invalid request"));
                return true;
            }
            AddUserFile(owner, name, bytes, folder);
            string url = BaseUrl + "blob/" + Uri.EscapeDataString(owner) + "/" + Uri.EscapeDataString(name);
            Answer(res, 200, Envelope(new JsonObject { ["name"] = name, ["underFolder"] = folder, ["size"] = bytes.Length, ["category"] = CategoryOf(name), ["blobData"] = new JsonObject { ["blobServiceURL"] = new JsonArray(new JsonObject { ["idx"] = 0, ["url"] = url }) } }));
            return true;
        }
    }
}
