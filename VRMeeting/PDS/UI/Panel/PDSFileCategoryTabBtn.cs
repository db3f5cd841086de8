/*
 * Exposes a category string set in the Inspector through a read-only property. The component has
 * no other behaviour.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    // A category tab of the file browser (documents, movies, models, images, snapshots, annotations).
    public class PDSFileCategoryTabBtn : MonoBehaviour
    {
        [SerializeField] private string category;

        public string Category
        {
            get { return category; }
        }
    }
}
