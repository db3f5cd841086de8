// Stand-in for SimpleJSON's JSON entry point as bundled in the itSeez3D Avatar SDK (ItSeez3D.SimpleJSON).
namespace ItSeez3D.SimpleJSON
{
    public static class JSON
    {
        /// <summary>Parses a JSON text; a text that is not JSON gives a node that is no object (AsObject null).</summary>
        public static JSONNode Parse(string aJSON)
        {
            System.Text.Json.Nodes.JsonNode node = null;
            try
            {
                node = string.IsNullOrEmpty(aJSON) ? null : System.Text.Json.Nodes.JsonNode.Parse(aJSON);
            }
            catch (System.Text.Json.JsonException)
            {
                node = null;
            }
            return JSONNode.Wrap(node);
        }
    }
}
