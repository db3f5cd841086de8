// Stand-in for CrazyMinnow.SALSA.EmoteRepeater (SALSA LipSync v2).
namespace CrazyMinnow.SALSA
{
    public class EmoteRepeater
    {
        public enum StartDelay { Immediately, Delayed }
    }
}
