// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the 360 video sphere around the user, its publish
// state (a shared 360 video others can join) and owner; raises PropertyChanged("IsPublishShow") when the publish state changes.
// The sphere's control bar keeps the player it drives, the play mode, duration, error message and controls state.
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

        /// <summary>
        /// Show opens no sphere here: it sets the flag IsShow reads and at once calls
        /// confirmCallback with true, ignoring isJoin.
        /// </summary>
        public void Show(Action<bool> confirmCallback, bool isJoin = false)
        {
            shown = true;
            confirmCallback?.Invoke(true);
        }

        public bool IsShow
        {
            get { return shown; }
        }

        public MovieTexture MovieTexture { get; private set; }
        public RenderHeads.Media.AVProVideo.MediaPlayer MediaPlayer { get; private set; }
        public string FileName { get; private set; } = "";
        public float Duration { get; private set; }
        public int Volume { get; private set; }
        public bool IsMute { get; private set; }
        public bool IsControlsDisabled { get; private set; }
        public bool IsOverLimit { get; private set; }
        public string ErrorMsg { get; private set; } = "";
        public bool LastNotifyIsPlay { get; private set; }
        Control360PanelController.PlayMode playMode = Control360PanelController.PlayMode.Normal;
        Vector3 oriPanelScale = Vector3.one;

        public void SetAVProMediaPlayer(RenderHeads.Media.AVProVideo.MediaPlayer mediaPlayer, bool isPublished)
        {
            MediaPlayer = mediaPlayer;
            IsPublished = isPublished;
        }

        /// <summary>
        /// statusBar is ignored and no control bar is built; the other values are only stored for
        /// the properties to return.
        /// </summary>
        public void Init360ControlBar(object statusBar, string fileName, MovieTexture movieTexture, float duration, int volume, bool isMute, bool isPublished)
        {
            FileName = fileName;
            MovieTexture = movieTexture;
            Duration = duration;
            Volume = volume;
            IsMute = isMute;
            IsPublished = isPublished;
        }

        public void UnInitMediaPlayerAndControlBar()
        {
            MovieTexture = null;
            MediaPlayer = null;
        }

        public void SetDuration(float duration)
        {
            Duration = duration;
        }

        public Control360PanelController.PlayMode GetPlayMode()
        {
            return playMode;
        }

        public void SetPlayMode(Control360PanelController.PlayMode mode)
        {
            playMode = mode;
        }

        /// <summary>
        /// Always Vector3.one here, as nothing in this stub sets oriPanelScale.
        /// </summary>
        public Vector3 GetOriPanelScale()
        {
            return oriPanelScale;
        }

        public void DisableControls(bool isDisable)
        {
            IsControlsDisabled = isDisable;
        }

        public void SetOverLimit(bool isOverLimit)
        {
            IsOverLimit = isOverLimit;
        }

        public void ShowPlayPauseNotify(bool isPlay)
        {
            LastNotifyIsPlay = isPlay;
        }

        /// <summary>
        /// Nothing is shown here; the text is only kept in ErrorMsg until HideErrorMsg.
        /// </summary>
        public void ShowErrorMsg(string title, string msg)
        {
            ErrorMsg = title + ": " + msg;
        }

        public void HideErrorMsg()
        {
            ErrorMsg = "";
        }

        public void Hide()
        {
            shown = false;
        }
    }
}
