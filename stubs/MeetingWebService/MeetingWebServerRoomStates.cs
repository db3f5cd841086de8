// Stand-in for the meeting web service (continued): a content room's current presentation, movie and picture states,
// one data string each, kept by the room's token. A set keeps the data string it is sent (an empty one clears the
// state); a get answers the kept one. Answers are the room-data answers the client reads: {success, data, error, utcTime}.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        readonly Dictionary<string, string> roomStates = new Dictionary<string, string>();

        (int, string) RoomStateRoute(string api, JsonObject req)
        {
            // "meetingroom/setcontentroommoviedata" and "meetingroom/getcontentroommoviedata" keep one state: "contentroommoviedata".
            int verb = api.IndexOf('/') + 1;
            string key = Str(req, "token") + "|" + api.Substring(verb + 3);
            if (api.Substring(verb, 3) == "set")
                roomStates[key] = Str(req, "data");
            roomStates.TryGetValue(key, out string data);
            return (200, Envelope(new JsonObject { ["success"] = true, ["data"] = data ?? "", ["error"] = "", ["utcTime"] = Now() }));
        }
    }
}
