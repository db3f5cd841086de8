using System;
using UnityEngine;
using CommonComponent;
using VRMeeting.Data;

// Comment Start - [PDSContentWindowWebPageMenuModel] 
/// <summary>
/// 
/// [PDS web page window] the data used for contorl bar or save
/// 
/// </summary>

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// Writes generic data into the published window data of a stored controller; SetGenericData
    /// relies on UpdateContentWindowData having stored that controller first.
    /// </summary>
    public class PDSContentWindowWebPageMenuModel 
    {
        #region Properties
        /// <summary>
        /// The content window
        /// </summary>
        private  PDSContentWindowWebPageMenuController contentWindow;
        #endregion

        /// <summary>
        /// Updates the content window
        /// </summary>
        public void UpdateContentWindowData(PDSContentWindowWebPageMenuController inPDSContentWindow)
        {
            // Replaces any controller stored earlier, so later SetGenericData calls write to this
            // one.
            contentWindow = inPDSContentWindow;
        }

        /// <summary>
        /// Sets the webpage data modification to the server
        /// </summary>
        public void SetGenericData(string inGenericData)
        {
            // Without published window data there is nothing to write into, so the method only
            // logs and returns.
            if (contentWindow.myPublishedContentWindowData != null)
            {
                // The value is assigned only when it differs, so passing the same string again
                // leaves the data untouched and just logs.
                if (contentWindow.myPublishedContentWindowData.genericData.Equals(inGenericData) == false)
                {
                    // Only this in-memory field changes; this method sends nothing anywhere
                    // itself.
                    contentWindow.myPublishedContentWindowData.genericData = inGenericData;
                }
                else
                {
                    Debug.Log("[PDSContentWindowWebPageMenuModel][SetGenericData] inGenericData equals");
                }
            }
            else
            {
                Debug.Log("[PDSContentWindowWebPageMenuModel][SetGenericData] contentWindow.myPublishedContentWindowData == null");
            }
        }
    }
    // Comment End - [PDSContentWindowWebPageMenuModel] 
}
