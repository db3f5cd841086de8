// Stand-in for the meeting web service (continued): the 3D models shared in a content room, found by the room's
// token. Each model gets an id from the service and keeps the model state JSON the client sends (owner, file, blob
// info, transform) and its co-owner ids. Answers are the room-data answers the client reads: {success, data, utcTime}
// with data the string {"models":[{id, coOwnerIds, data, isPublishedByRoomCreator}]}. A model added by the room's creator
// (the caller known by its AuthKey, as joinroombytoken knows the host) is marked published by the room's creator.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        readonly Dictionary<string, List<JsonObject>> modelsByToken = new Dictionary<string, List<JsonObject>>();
        long nextModelId = 1;

        (int, string) ModelRoute(string api, string auth, JsonObject req)
        {
            string token = Str(req, "token");
            if (!modelsByToken.TryGetValue(token, out List<JsonObject> models))
                modelsByToken[token] = models = new List<JsonObject>();
            if (api == "meetingroom/getcontentroommultiplemodeldata")
                return ModelAnswer(models);
            if (api == "meetingroom/addcontentroommultiplemodeldata")
            {
                JsonObject room = RoomByToken(token);
                bool byCreator = room != null && userByAuth.TryGetValue(auth, out string publisher) && publisher == Str(room, "creator");
                var added = new JsonObject { ["id"] = nextModelId++, ["coOwnerIds"] = "", ["data"] = Str(req, "data"), ["isPublishedByRoomCreator"] = byCreator };
                models.Add(added);
                return ModelAnswer(new[] { added });
            }
            JsonObject model = models.FirstOrDefault(m => Long(m, "id") == Long(req, "id"));
            if (model == null)
                return (200, Envelope(new JsonObject { ["success"] = false, ["data"] = "", ["error"] = "Model not found", ["utcTime"] = Now() }));
            if (api.StartsWith("meetingroom/update"))
            {
                // A new owner and co-owners; the transform only when the state says it changed, the file stays.
                JsonObject kept = JsonNode.Parse(Str(model, "data")) as JsonObject ?? new JsonObject();
                JsonObject sent = JsonNode.Parse(Str(req, "data") == "" ? "{}" : Str(req, "data")) as JsonObject ?? new JsonObject();
                kept["ownerId"] = Str(sent, "ownerId");
                if (Str(sent, "transformChanged") == "true")
                {
                    foreach (string key in new[] { "transformChanged", "objectPosition", "objectRotation", "objectScale" })
                        kept[key] = sent[key]?.DeepClone();
                }
                model["data"] = kept.ToJsonString();
                model["coOwnerIds"] = Str(req, "coOwnerIds");
            }
            else
            {
                models.Remove(model);
            }
            return ModelAnswer(new[] { model });
        }

        static (int, string) ModelAnswer(IEnumerable<JsonObject> models)
        {
            string data = new JsonObject { ["models"] = new JsonArray(models.Select(m => m.DeepClone()).ToArray()) }.ToJsonString();
            return (200, Envelope(new JsonObject { ["success"] = true, ["data"] = data, ["error"] = "", ["utcTime"] = Now() }));
        }
    }
}
