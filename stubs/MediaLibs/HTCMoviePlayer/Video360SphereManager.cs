// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the 360 video sphere around the user, its publish
// state (a shared 360 video others can join) and owner; raises PropertyChanged("IsPublishShow") when the publish state changes.
using System;
using System.ComponentModel;
using UnityEngine;
namespace HTCMoviePlayer
{
    public class Video360SphereManager : MonoBehaviour, INotifyPropertyChanged
    {
        public static Video360SphereManager Instance { get; private set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsPublishShow { get; private set; }
        public bool IsPublished { get; private set; }
        public bool IsPublishBtnInteractable { get; private set; }
        public string OwnerName { get; private set; } = "";
        bool shown;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        public void SetIsPublishShow(bool isPublishShow)
        {
            if (IsPublishShow == isPublishShow) return;
            IsPublishShow = isPublishShow;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPublishShow"));
        }

        public void SetOwnerName(string ownerName)
        {
            OwnerName = ownerName;
        }

        public void SetPublishBtnStatus(bool isPublished, bool interactable)
        {
            IsPublished = isPublished;
            IsPublishBtnInteractable = interactable;
        }

        public void Show(Action<bool> confirmCallback, bool isJoin)
        {
            shown = true;
            confirmCallback?.Invoke(true);
        }

        public bool IsShow()
        {
            return shown;
        }

        public void Hide()
        {
            shown = false;
        }
    }
}
