/*
 * Holds one stack's starting world position and Euler rotation plus its ordered UI list; the
 * getter returns the live list, so callers edit it directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// A stack of UI objects: the place it starts from and the UIs in it (the last one is at the top)
    /// </summary>
    public class PDSUiObjStackData
    {
        public Vector3 InitWorldPos;
        public Vector3 InitWorldRot;

        private List<PDSUiStackObj> uiStack = new List<PDSUiStackObj>();

        public List<PDSUiStackObj> UiStack
        {
            get { return uiStack; }
        }
    }
}
