/*
 * Both checks share Check, which collects every required name the mesh lacks, logs each one, and
 * returns true only when none is missing; the V2 list swaps Detect_SayLarge for Detect_SayMedium
 * and adds Detect_Mouth_Upper_Overturn.
 */
using System.Linq;
using UnityEngine;

namespace LanneVo
{
    /// <summary>Editor checks that a head mesh has the facial blend shapes the lip sync and blinking use.</summary>
    public static class AvatarValidationCheckUtils
    {
        private static readonly string[] RequiredBlendShapes =
        {
            "FacialExpression.Detect_SaySmall",
            "FacialExpression.Detect_Mouth_O_Shape",
            "FacialExpression.Detect_SayLarge",
            "FacialExpression.Detect_Blink"
        };

        private static readonly string[] RequiredBlendShapesV2 =
        {
            "FacialExpression.Detect_SaySmall",
            "FacialExpression.Detect_Mouth_O_Shape",
            "FacialExpression.Detect_SayMedium",
            "FacialExpression.Detect_Mouth_Upper_Overturn",
            "FacialExpression.Detect_Blink"
        };

        public static bool CheckValidationOfBlendShapes(string[] blendShapeNames)
        {
            return Check(blendShapeNames, RequiredBlendShapes);
        }

        public static bool CheckValidationOfBlendShapesV2(string[] blendShapeNames)
        {
            return Check(blendShapeNames, RequiredBlendShapesV2);
        }

        private static bool Check(string[] blendShapeNames, string[] required)
        {
            // Matching is exact and case-sensitive, and a null blendShapeNames throws; extra or
            // duplicate names in the mesh do not matter. Example: a mesh lacking only Detect_Blink
            // gives one logged error and false.
            var missing = required.Where(name => !blendShapeNames.Contains(name)).ToArray();
            foreach (var name in missing)
            {
                Debug.LogError("[AvatarValidationCheckUtils] Missing blend shape: " + name);
            }
            return missing.Length == 0;
        }
    }
}
