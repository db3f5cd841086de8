// Stand-in for CrazyMinnow.SALSA.Expression (SALSA LipSync v2): components and the blend shapes they drive, pairwise.
using System.Collections.Generic;

namespace CrazyMinnow.SALSA
{
    public class Expression
    {
        public List<InspectorControllerHelperData> controllerVars = new List<InspectorControllerHelperData>();
        public List<ExpressionComponent> components = new List<ExpressionComponent>();

        /// <summary>Sets every driven blend shape between its min (0) and max (1) shape.</summary>
        public void Apply(float amount)
        {
            foreach (var data in controllerVars)
            {
                if (data.smr != null && data.blendIndex >= 0)
                {
                    data.smr.SetBlendShapeWeight(data.blendIndex, 100f * UnityEngine.Mathf.Lerp(data.minShape, data.maxShape, amount));
                }
            }
        }
    }
}
