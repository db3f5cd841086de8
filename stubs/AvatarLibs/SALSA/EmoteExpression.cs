// Stand-in for CrazyMinnow.SALSA.EmoteExpression (SALSA LipSync v2): a named emote with one first component.
namespace CrazyMinnow.SALSA
{
    public class EmoteExpression
    {
        public string name;
        public Expression expData = new Expression();
        public bool isRepeatEmote;
        public float repeaterDelay;

        public EmoteExpression(string name, InspectorControllerHelperData controllerVar, bool isLipsyncEmote, bool isRandomEmote,
            bool isRepeatEmote, float repeaterDelay, EmoteRepeater.StartDelay startDelay, bool isAlwaysEmoting, float frac)
        {
            // Drops the lipsync, random, start-delay, always-emoting and frac arguments, which
            // SALSA keeps.
            this.name = name;
            this.isRepeatEmote = isRepeatEmote;
            this.repeaterDelay = repeaterDelay;
            expData.controllerVars.Add(controllerVar);
            expData.components.Add(new ExpressionComponent { name = name });
        }
    }
}
