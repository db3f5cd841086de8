// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public class RtmChannelAttribute
    {
        string key = "";
        string value = "";

        public RtmChannelAttribute SetKey(string key) { this.key = key; return this; }
        public RtmChannelAttribute SetValue(string value) { this.value = value; return this; }
        public string GetKey() { return key; }
        public string GetValue() { return value; }
    }
}
