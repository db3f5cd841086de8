/*
 * Adds co-owner and logging helpers to the shared window record. The co-owner ids live in one
 * comma separated string: they are split into a list for each query and joined back after a
 * removal. The transform fields are formatted as one text for logs.
 */
using System;
using System.Collections.Generic;

namespace VRMeeting
{
    // A content window published to the room, as kept by the meeting web service and sent to the others:
    // who owns it, who may control it with the owner (co-owners, comma separated ids), what it shows and where it is.
    [Serializable]
    public class PublishedContentWindowData : UpdatePublishedContentWindowInputData
    {
        private const char CoOwnerIdSeparator = ',';

        /// <summary>
        /// Splits on commas and drops empty pieces, so null, "" or ",," give an empty list and
        /// "a,,b" gives [a, b]. A new list is built on every call, so callers may change it freely.
        /// </summary>
        private List<string> GetCoOwnerIdList()
        {
            List<string> tempIds = new List<string>();

            if (!string.IsNullOrEmpty(coOwnerIds))
            {
                foreach (string tempId in coOwnerIds.Split(CoOwnerIdSeparator))
                {
                    if (!string.IsNullOrEmpty(tempId))
                        tempIds.Add(tempId);
                }
            }

            return tempIds;
        }

        public bool IsCoOwnerEmpty()
        {
            return GetCoOwnerIdList().Count == 0;
        }

        public bool HasCoOwnerId(string inId)
        {
            if (string.IsNullOrEmpty(inId))
                return false;

            return GetCoOwnerIdList().Contains(inId);
        }

        public void RemoveCoOwnerId(string inId)
        {
            List<string> tempIds = GetCoOwnerIdList();
            tempIds.RemoveAll(id => id == inId);
            // Joining the remaining ids rewrites coOwnerIds: "a,b,a" minus "a" becomes "b", and
            // removing the last id leaves an empty string.
            coOwnerIds = string.Join(CoOwnerIdSeparator.ToString(), tempIds);
        }

        public string PrintTransformInfo()
        {
            return "pos : (" + posX + ", " + posY + ", " + posZ + "), rot : (" + rotEulerX + ", " + rotEulerY + ", " + rotEulerZ +
                "), scale : (" + scaleX + ", " + scaleY + ", " + scaleZ + ")";
        }
    }
}
