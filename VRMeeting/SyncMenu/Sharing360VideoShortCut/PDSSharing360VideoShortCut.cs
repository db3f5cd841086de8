/*
 * Keeps a 360-video shortcut object under a spawn point in step with Video360SphereManager's
 * IsPublishShow: present while it is true, absent while it is false. OnEnable syncs once and then
 * subscribes to the manager's PropertyChanged; OnDisable unsubscribes but leaves any existing
 * shortcut. Creation and destruction are idempotent through the cached object reference.
 */
using CommonComponent;
using HTCMoviePlayer;
using System.ComponentModel;
using UnityEngine;
using VRMeeting.Events.SyncMenu;

namespace VRMeeting.SyncMenu.Sharing360VideoShortCut
{
    public class PDSSharing360VideoShortCut : MonoBehaviour
    {
        [SerializeField] private GameObject sharing360VideoShortCutPrefab;
        [SerializeField] private Transform sharing360VideoSpawnTransform;

        private GameObject sharing360VideoShortCutObject;
        private void OnEnable()
        {
            // Without a manager instance, nothing is synced or subscribed, and nothing retries
            // until the next enable.
            if (null == Video360SphereManager.Instance)
            {
                return;
            }
            CheckDestroyOrCreateShortCut();
            Video360SphereManager.Instance.PropertyChanged += OnVideo360PropertyChanged;
        }
        private void OnDisable()
        {
            if (null == Video360SphereManager.Instance)
            {
                return;
            }
            Video360SphereManager.Instance.PropertyChanged -= OnVideo360PropertyChanged;
        }

        /// <summary>
        /// Arrives only while the component is enabled, since the subscription follows OnEnable and
        /// OnDisable.
        /// </summary>
        private void OnVideo360PropertyChanged(object sender, PropertyChangedEventArgs evt)
        {
            Debug.Log("PDSSharing360VideoShortCut::OnVideo360PropertyChanged PropertyName:" + evt.PropertyName);
            if (null == Video360SphereManager.Instance)
            {
                return;
            }

            // Other property changes are ignored; the name is matched as a literal string.
            if (evt.PropertyName == "IsPublishShow")
            {
                CheckDestroyOrCreateShortCut();
            }
        }
        private void CheckDestroyOrCreateShortCut()
        {
            if (Video360SphereManager.Instance.IsPublishShow)
            {
                this.CreateSharing360VideoShortCut();
            }
            else
            {
                this.DestroySharing360VideoShortCut();
            }
        }

        private void CreateSharing360VideoShortCut()
        {
            // Both serialized references must be set; otherwise no shortcut is ever created.
            if (null == this.sharing360VideoShortCutPrefab || null == this.sharing360VideoSpawnTransform)
            {
                return;
            }
            Debug.Log("[PDSSharing360VideoShortCut::CreateSharing360VideoShortCut]");
            // Only one shortcut exists at a time: repeated true notifications reuse the existing
            // object.
            if (null == this.sharing360VideoShortCutObject)
            {
                Debug.Log("[PDSSharing360VideoShortCut::CreateSharing360VideoShortCut] really create");
                this.sharing360VideoShortCutObject = Instantiate(this.sharing360VideoShortCutPrefab);
                // Parenting keeps the world pose, so the local position and rotation are then
                // zeroed to sit exactly on the spawn point.
                this.sharing360VideoShortCutObject.transform.SetParent(this.sharing360VideoSpawnTransform);
                this.sharing360VideoShortCutObject.transform.localPosition = Vector3.zero;
                this.sharing360VideoShortCutObject.transform.localRotation = Quaternion.identity;
            }
        }

        private void DestroySharing360VideoShortCut()
        {
            if (null == this.sharing360VideoShortCutPrefab || null == this.sharing360VideoSpawnTransform)
            {
                return;
            }
            Debug.Log("[PDSSharing360VideoShortCut::DestroySharing360VideoShortCut]");
            if (null != this.sharing360VideoShortCutObject)
            {
                Debug.Log("[PDSSharing360VideoShortCut::DestroySharing360VideoShortCut] really destroy");
                Destroy(sharing360VideoShortCutObject);
                // Cleared so that the next IsPublishShow true creates a fresh shortcut.
                this.sharing360VideoShortCutObject = null;
            }
        }
    }
}
