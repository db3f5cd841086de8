// Stand-in for CrazyMinnow.SALSA.ExpressionComponent (SALSA LipSync v2): timing of one expression component.
namespace CrazyMinnow.SALSA
{
    public class ExpressionComponent
    {
        public string name;
        public float durationOn;
        public float durationOff;
        public LerpEasings.EasingType easing;
    }
}
