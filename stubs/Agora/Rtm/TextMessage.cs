// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public class TextMessage : IMessage
    {
        readonly string text;

        public TextMessage(string text)
        {
            this.text = text;
        }

        public string GetText()
        {
            return text;
        }
    }
}
