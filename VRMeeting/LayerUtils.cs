/*
 * Assigns a layer to a whole transform hierarchy by recursion, given either a layer name or a
 * layer index.
 */
using UnityEngine;

namespace VRMeeting
{
    public static class LayerUtils
    {
        /// <summary>
        /// Changes descendants only, so trans itself keeps its layer, unlike the GameObject
        /// overload, which sets obj first; an unknown name makes NameToLayer return -1.
        /// </summary>
        public static void SetLayerRecursively(Transform trans, string layerName)
        {
            foreach (Transform child in trans)
            {
                child.gameObject.layer = LayerMask.NameToLayer(layerName);
                SetLayerRecursively(child, layerName);
            }
        }
		
        public static void SetLayerRecursively( GameObject obj, int newLayer )
        {
            if ( null == obj )
            {
               return;
            }
    
            obj.layer = newLayer;
    
            foreach ( Transform child in obj.transform )
            {
               if ( null == child )
               {
                   continue;
               }
               SetLayerRecursively( child.gameObject, newLayer );
            }
        }
    }

}
