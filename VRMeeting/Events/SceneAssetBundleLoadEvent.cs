/*
 * Field-less event; listeners react to its type alone.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events
{
    public class SceneAssetBundleLoadEvent
    {
        public SceneAssetBundleLoadEvent()
        {

        }
    }
}
