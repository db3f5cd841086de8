/*
 * Keeps the world position and Euler rotation a stack starts from, and hands out its list itself
 * rather than a copy, so callers push and pop on it directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.NORVATEC.UI.Panel
{
    /// <summary>
    /// A stack of UI objects: the place it starts from and the UIs in it (the last one is at the top)
    /// </summary>
    public class NORVATECUiObjStackData
    {
        public Vector3 InitWorldPos;
        public Vector3 InitWorldRot;

        private List<NORVATECUiStackObj> uiStack = new List<NORVATECUiStackObj>();

        public List<NORVATECUiStackObj> UiStack
        {
            get { return uiStack; }
        }
    }
}
