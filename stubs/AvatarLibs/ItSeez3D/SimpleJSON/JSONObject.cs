// Stand-in for SimpleJSON's JSONObject as bundled in the itSeez3D Avatar SDK (ItSeez3D.SimpleJSON).
namespace ItSeez3D.SimpleJSON
{
    public class JSONObject : JSONNode
    {
        internal JSONObject(System.Text.Json.Nodes.JsonNode node) : base(node)
        {
        }

        public JSONNode this[string aKey]
        {
            get
            {
                var obj = (System.Text.Json.Nodes.JsonObject)m_Node;
                // A missing key gives null; SimpleJSON gives a lazy-creator node.
                return obj.TryGetPropertyValue(aKey, out var child) ? Wrap(child) : null;
            }
        }

        public bool HasKey(string aKey)
        {
            return ((System.Text.Json.Nodes.JsonObject)m_Node).ContainsKey(aKey);
        }
    }
}
