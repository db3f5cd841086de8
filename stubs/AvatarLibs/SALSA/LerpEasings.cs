// Stand-in for CrazyMinnow.SALSA.LerpEasings (SALSA LipSync v2).
namespace CrazyMinnow.SALSA
{
    public static class LerpEasings
    {
        public enum EasingType { Linear, EaseInOutBack }
    }
}
