// Stand-in for the Defective-Studios-style JSONObject copy the avatar SDK references as LanneVo.JsonObject.JSONObject.
namespace LanneVo.JsonObject
{
    public class JSONObject
    {
        private readonly System.Text.Json.Nodes.JsonNode m_Node;

        /// <summary>Parses a text; a text that is not JSON gives an empty (null-typed) object, as the library does.</summary>
        public JSONObject(string str)
        {
            try
            {
                m_Node = string.IsNullOrEmpty(str) ? null : System.Text.Json.Nodes.JsonNode.Parse(str);
            }
            catch (System.Exception)
            {
                m_Node = null;
            }
        }

        private JSONObject(System.Text.Json.Nodes.JsonNode node)
        {
            m_Node = node;
        }

        public bool HasField(string name)
        {
            return m_Node is System.Text.Json.Nodes.JsonObject obj && obj.ContainsKey(name);
        }

        public JSONObject GetField(string name)
        {
            return m_Node is System.Text.Json.Nodes.JsonObject obj && obj.TryGetPropertyValue(name, out var child) ? new JSONObject(child) : null;
        }

        public override string ToString()
        {
            return m_Node == null ? "null" : m_Node.ToJsonString();
        }
    }
}
