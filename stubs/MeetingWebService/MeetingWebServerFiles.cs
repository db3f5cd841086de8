// Stand-in for the meeting web service's cloud file storage and file operations: the user's file list, downloading
// a file with the room token, and the pages of PDF and PowerPoint files. No page is rendered: the page count is read
// from the file (PDF page objects, .pptx slide entries) and a page comes back as a blank PNG whose width is
// 100 + the page number, so the client keeps page number and count as it would with real page images. A slide show's
// HLS stream is a playlist of one 4-second segment a slide (no video data), with each slide's transition and start time.
// A movie's HLS stream is answered with its playlist's address on MediaServiceUrl (its name URL-escaped).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        sealed class StoredFile
        {
            public string Owner, Name, UnderFolder, Category;
            public byte[] Bytes;
            public long Time, Id;
        }

        readonly List<StoredFile> files = new List<StoredFile>();
        long nextFileId = 1;

        // Where the movies' HLS playlists are served from (a loopback server in the tests).
        public string MediaServiceUrl = "http://127.0.0.1/";

        // A file in the cloud storage of the user with this viveport id (what the user uploaded from the web site).
        public void AddUserFile(string viveportId, string name, byte[] bytes, string underFolder = "")
        {
            lock (gate)
            {
                files.RemoveAll(f => f.Owner == viveportId && f.Name == name && f.UnderFolder == underFolder);
                files.Add(new StoredFile { Owner = viveportId, Name = name, UnderFolder = underFolder, Bytes = bytes, Category = CategoryOf(name), Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Id = nextFileId++ });
            }
        }

        static string CategoryOf(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": case ".png": case ".bmp": return "picture";
                case ".mp4": case ".mov": case ".avi": return "video";
                case ".ab": case ".zip": case ".fbx": case ".obj": case ".glb": return "model";
                default: return "document";
            }
        }

        bool FileRoute(string api, string auth, JsonObject req, HttpListenerResponse res)
        {
            switch (api)
            {
                case "meetingroom/getfilelistuseraccstorage":
                    {
                        var list = new JsonArray();
                        lock (gate)
                        {
                            foreach (StoredFile f in files.Where(f => f.Owner == Str(req, "viveportId")))
                                list.Add(new JsonObject { ["name"] = f.Name, ["underFolder"] = f.UnderFolder, ["size"] = f.Bytes.Length, ["lastWriteTimeStamp"] = f.Time, ["category"] = f.Category, ["blobData"] = new JsonObject { ["blobServiceURL"] = new JsonArray() } });
                        }
                        Answer(res, 200, Envelope(new JsonObject { ["files"] = list }));
                        return true;
                    }
                case "meetingroom/downloadwithtoken":
                    return Raw(res, Find(req, auth), f => f.Bytes, "application/octet-stream");
                case "fileoperation/pdftotalpages":
                case "fileoperation/ppttotalpages":
                    {
                        StoredFile f = Find(req, auth);
                        Answer(res, f == null ? 404 : 200, f == null ? Envelope(null, "File not found") : Envelope(PageCount(f)));
                        return true;
                    }
                case "fileoperation/showpdfpageindexuid":
                case "fileoperation/openpptwithtokenanduid":
                    {
                        StoredFile f = Find(req, auth);
                        int page = (int)Long(req, "PageIndex");
                        if (f != null && (page < 1 || page > PageCount(f))) f = null;
                        return Raw(res, f, x => BlankPng(100 + page, 100), "image/png");
                    }
                case "fileoperation/openmoviefilewithtokenanduid_hls":
                    {
                        // The movie's HLS stream: its playlist on the media service (the setting below); the
                        // duration is not known here (0), the player takes it from the playlist. A file the storage
                        // does not hold (the window also asks for the movie's "_HD" copy) is the service's handled
                        // error, as the client reads it ("File not found" in its error table), not an HTTP error it retries.
                        StoredFile f = Find(req, auth);
                        Answer(res, 200, f == null ? Envelope(null, "File not found") : Envelope(new JsonObject
                        {
                            ["filename"] = f.Name, ["underFolder"] = f.UnderFolder, ["mediaServiceURL"] = MediaServiceUrl,
                            ["hlsFilePath"] = Uri.EscapeDataString(f.Name) + ".m3u8", ["assetInfoId"] = f.Name, ["totalVideoDuration"] = 0,
                        }));
                        return true;
                    }
                case "fileoperation/getppthlsdata":
                    {
                        // The slide show as one HLS stream (SlideSeconds a slide: its transition, then the slide);
                        // the slides' images stay on the page API (no page url).
                        StoredFile f = Find(req, auth);
                        if (f == null) { Answer(res, 404, Envelope(null, "File not found")); return true; }
                        var pages = new JsonArray();
                        for (int i = 0; i < PageCount(f); i++)
                            pages.Add(new JsonObject { ["transitionStartTime"] = i * SlideSeconds, ["pageStartTime"] = i * SlideSeconds + 1, ["url"] = "", ["comments"] = "slide " + (i + 1) });
                        var hls = new JsonObject { ["filename"] = f.Name, ["underFolder"] = f.UnderFolder, ["hlsUrl"] = BaseUrl + "hls/" + f.Id + "/" + Uri.EscapeDataString(f.Name) + ".m3u8", ["pageIndex"] = (int)Long(req, "PageIndex"), ["pageInfos"] = pages };
                        Answer(res, 200, Envelope(new JsonObject { ["data"] = hls.ToJsonString() }));
                        return true;
                    }
                case "fileoperation/getprivateannotationtxt":
                    {
                        // An annotation file is a text file of the storage, the caller's own first: its text comes back as {contents}.
                        StoredFile f;
                        lock (gate)
                            f = files.Where(x => x.Name == Str(req, "filename")).OrderBy(x => x.Owner != auth).FirstOrDefault();
                        Answer(res, f == null ? 404 : 200, f == null ? Envelope(null, "File not found") : Envelope(new JsonObject { ["contents"] = Encoding.UTF8.GetString(f.Bytes) }));
                        return true;
                    }
                case "fileoperation/setpdfsharestatus":
                    Answer(res, 200, Envelope("ok"));
                    return true;
                default:
                    if (api.StartsWith("hls/") && api.EndsWith(".m3u8"))
                    {
                        // The playlist of a slide show's stream (hls/<file id>/<name>.m3u8: two files may have one name): a segment a slide.
                        string id = api.Split('/')[1];
                        StoredFile f;
                        lock (gate)
                            f = files.FirstOrDefault(x => x.Id.ToString() == id);
                        return Raw(res, f, x => Encoding.UTF8.GetBytes("#EXTM3U\n#EXT-X-TARGETDURATION:" + SlideSeconds + "\n"
                            + string.Concat(Enumerable.Range(1, PageCount(x)).Select(i => "#EXTINF:" + SlideSeconds + ".0,\nslide" + i + ".ts\n")) + "#EXT-X-ENDLIST\n"), "application/vnd.apple.mpegurl");
                    }
                    return false;
            }
        }

        const int SlideSeconds = 4;

        // The file of that path, the caller's own first (the requests name no owner).
        StoredFile Find(JsonObject req, string auth)
        {
            lock (gate)
                return files.Where(f => f.Name == Str(req, "filepath") && f.UnderFolder == Str(req, "underFolder")).OrderBy(f => f.Owner != auth).FirstOrDefault();
        }

        static int PageCount(StoredFile f)
        {
            if (f.Name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                return Regex.Matches(Encoding.Latin1.GetString(f.Bytes), @"/Type\s*/Page(?!s)").Count;
            try
            {
                using var zip = new ZipArchive(new MemoryStream(f.Bytes));
                return zip.Entries.Count(e => Regex.IsMatch(e.FullName, @"^ppt/slides/slide\d+\.xml$"));
            }
            catch (InvalidDataException) { return 0; }
        }

        static bool Raw(HttpListenerResponse res, StoredFile f, Func<StoredFile, byte[]> body, string type)
        {
            if (f == null) { Answer(res, 404, Envelope(null, "File not found")); return true; }
            byte[] bytes = body(f);
            res.StatusCode = 200;
            res.ContentType = type;
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
            return true;
        }

        static void Answer(HttpListenerResponse res, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            res.StatusCode = status;
            res.ContentType = "application/json; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
        }

        // A white 8-bit grey PNG of the given size.
        static byte[] BlankPng(int w, int h)
        {
            var raw = new byte[(w + 1) * h];
            for (int y = 0; y < h; y++) for (int x = 1; x <= w; x++) raw[y * (w + 1) + x] = 255;
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 0;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length); s.Write(len);
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td);
            uint c = 0xFFFFFFFF;
            foreach (byte b in td) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            var crc = new byte[4]; BE(crc, 0, (int)~c); s.Write(crc);
        }
    }
}
