// Stand-in for the meeting web service (continued): the meeting table routes. Each room (by token) keeps the table
// shared in it (owner, shape, size, seats with who sits there) until its owner closes it; gettables hands it out.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace MeetingWebService
{
    public sealed partial class MeetingWebServer
    {
        readonly Dictionary<string, JsonObject> tableByToken = new Dictionary<string, JsonObject>();

        (int, string) TableRoute(string api, JsonObject req)
        {
            string token = Str(req, "token");
            if (RoomByToken(token) == null) return (200, Envelope(null, "Invalid token"));
            tableByToken.TryGetValue(token, out JsonObject table);
            JsonArray seats = table?["seatsList"] as JsonArray;
            int seat = int.TryParse(Str(req, "seatIndex"), out int s) ? s : -1;
            switch (api)
            {
                case "meetingtable/gettables":
                    return (200, Envelope(table == null ? new JsonArray() : new JsonArray(table.DeepClone())));
                case "meetingtable/sharetable":
                    if (table != null) return (200, Envelope(null, "Table already shared"));
                    int seatCount = int.TryParse(Str(req, "seatCount"), out int n) ? n : 0;
                    tableByToken[token] = new JsonObject
                    {
                        ["ownerId"] = Str(req, "ownerId"),
                        ["tableShape"] = int.Parse(Str(req, "tableShape")),
                        ["tableSize"] = int.Parse(Str(req, "tableSize")),
                        ["isSharing"] = true,
                        ["seatsList"] = new JsonArray(Enumerable.Range(0, seatCount).Select(i => (JsonNode)new JsonObject { ["occupiedUserId"] = "" }).ToArray()),
                    };
                    return (200, Envelope(JsonValue.Create("OK")));
                case "meetingtable/closetable":
                    if (table == null || Str(table, "ownerId") != Str(req, "userId")) return (200, Envelope(null, "Not the table's owner"));
                    tableByToken.Remove(token);
                    return (200, Envelope(JsonValue.Create("OK")));
                case "meetingtable/enterseatoftable":
                    if (seats == null || seat < 0 || seat >= seats.Count || Str((JsonObject)seats[seat], "occupiedUserId") != "") return (200, Envelope(null, "Seat not free"));
                    seats[seat]["occupiedUserId"] = Str(req, "userId");
                    return (200, Envelope(JsonValue.Create("OK")));
                case "meetingtable/leaveseatoftable":
                    if (seats == null || seat < 0 || seat >= seats.Count || Str((JsonObject)seats[seat], "occupiedUserId") != Str(req, "userId")) return (200, Envelope(null, "Not on the seat"));
                    seats[seat]["occupiedUserId"] = "";
                    return (200, Envelope(JsonValue.Create("OK")));
                default:
                    return (404, Envelope(null, "Invalid request"));
            }
        }
    }
}
