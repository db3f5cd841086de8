// Stand-in for SimpleJSON's JSONNode as bundled in the itSeez3D Avatar SDK (ItSeez3D.SimpleJSON).
namespace ItSeez3D.SimpleJSON
{
    public class JSONNode
    {
        protected readonly System.Text.Json.Nodes.JsonNode m_Node;

        internal JSONNode(System.Text.Json.Nodes.JsonNode node)
        {
            m_Node = node;
        }

        internal static JSONNode Wrap(System.Text.Json.Nodes.JsonNode node)
        {
            return node is System.Text.Json.Nodes.JsonObject ? new JSONObject(node) : new JSONNode(node);
        }

        public JSONObject AsObject { get { return this as JSONObject; } }

        /// <summary>The text of a string value, else the JSON text of the value (null for a JSON null).</summary>
        public virtual string Value
        {
            get
            {
                if (m_Node == null)
                {
                    return null;
                }
                if (m_Node is System.Text.Json.Nodes.JsonValue value && value.TryGetValue(out string text))
                {
                    return text;
                }
                // Objects and arrays give their JSON text here; in SimpleJSON their Value is an
                // empty string.
                return m_Node.ToJsonString();
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public override string ToString()
        {
            return m_Node == null ? "null" : m_Node.ToJsonString();
        }
    }
}
