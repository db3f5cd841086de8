// Stand-in for CrazyMinnow.SALSA.LipsyncExpression (SALSA LipSync v2): a viseme with its trigger level.
namespace CrazyMinnow.SALSA
{
    public class LipsyncExpression
    {
        public string name;
        public float trigger;
        public Expression expData = new Expression();

        public LipsyncExpression(string name, InspectorControllerHelperData controllerVar, float trigger, bool isPersistent)
        {
            // The isPersistent argument is not kept.
            this.name = name;
            this.trigger = trigger;
            expData.controllerVars.Add(controllerVar);
            expData.components.Add(new ExpressionComponent { name = name });
        }
    }
}
