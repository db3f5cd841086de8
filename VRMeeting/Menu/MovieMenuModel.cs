/*
 * Keeps the state of the movie being shown and asks the web service to open it, either as an RTSP
 * stream or as HLS. ShowMovieRtsp and ShowMovieHls record the file name and then call the matching
 * OpenMovieFile method. That method builds a FileNameTokenUid from the current file room token and
 * the local user's ID, then sends it through a new VrMeetingWebServiceHelper. On success the
 * caller's callback gets the service's string. On failure the error is logged and a
 * FileRequestErrorEvent is raised on the EventBus. Only the HLS path also fills a MovieHlsData
 * record and the pause-for-monitor flag, which other code reads back through the properties.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{
    public class MovieMenuModel
    {
        private string filename;
        private string underFolder;
        /// <summary>
        /// Starts as an empty string rather than null; only the CurrentRtspUrl setter changes it.
        /// </summary>
        private string currentRtspUrl = "";
        /// <summary>
        /// Stays null until ShowMovieHls runs. It is then replaced by a new object on each call, so
        /// a reference taken earlier keeps the previous movie's values.
        /// </summary>
        private MovieHlsData currentMovieHlsData = null;
        private bool pauseForMonitor = false;

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        public string UnderFolder
        {
            get
            {
                return underFolder;
            }
            set
            {
                underFolder = value;
            }
        }

        public string CurrentRtspUrl
        {
            get
            {
                return currentRtspUrl;
            }
            set
            {
                currentRtspUrl = value;
            }
        }

        public MovieHlsData CurrentMovieHlsData
        {
            get
            {
                return currentMovieHlsData;
            }
            set
            {
                currentMovieHlsData = value;
            }
        }

        public bool PauseForMonitor
        {
            get
            {
                return pauseForMonitor;
            }
            set
            {
                pauseForMonitor = value;
            }
        }

        public void ShowMovieRtsp(string inFilename, string inUnderFolder, string inUrl, CallbackDefs.StringDelegate completeCb)
        {
            filename = inFilename;

            OpenMovieFileRtsp(inFilename, inUnderFolder, completeCb);
        }

        public void ShowMovieHls(string inFilename, string inUnderFolder, string inUrl, bool inPauseForMonitor, CallbackDefs.StringDelegate completeCb)
        {
            filename = inFilename;

            // The flag and the HLS record are set before the request goes out, so they hold the
            // new movie's values even if the request later fails.
            currentMovieHlsData = new MovieHlsData();
            currentMovieHlsData.filename = inFilename;
            currentMovieHlsData.underFolder = inUnderFolder;
            currentMovieHlsData.hlsUrl = inUrl;
            // The same URL is stored both as hlsUrl and as mediaServiceURL.
            currentMovieHlsData.mediaServiceURL = inUrl; 
            pauseForMonitor = inPauseForMonitor;

            OpenMovieFileHls(inFilename, inUnderFolder, completeCb);
        }

        /// <summary>
        /// Any caller that reaches this directly skips the HLS record and flag, which only
        /// ShowMovieHls sets.
        /// </summary>
        public void OpenMovieFileRtsp(string inFilename, string inUnderFolder, CallbackDefs.StringDelegate completeCb)
        {
            filename = inFilename;
            underFolder = inUnderFolder;

            FileNameTokenUid filenameToken = new FileNameTokenUid();
            filenameToken.filepath = filename;
            filenameToken.underFolder = inUnderFolder;
            // Precondition: a file room must be current, because its token is read without a null
            // check.
            filenameToken.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // With no local user, the request still goes out, using the fixed Uid "1" after an
            // error is logged.
            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                filenameToken.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("Unable to get user ID");
                filenameToken.Uid = "1";
            }


            // A movie is always requested as page 1.
            filenameToken.PageIndex = 1;

            VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();
            // A new helper is made for each request. Success goes straight to completeCb, and
            // failure goes to OnOpenMovieRtspError.
            webserviceHelper.OpenMovieFileRequest(filenameToken, completeCb, OnOpenMovieRtspError);
        }

        private void OnOpenMovieRtspError(string str)
        {
            Debug.LogError("OnOpenMovieRtspError: " + str);

            // The event carries an empty string, so subscribers learn only that a file request
            // failed, not why.
            CommonComponent.EventBus.TriggerEvent<FileRequestErrorEvent>(new FileRequestErrorEvent(""));
        }

        /// <summary>
        /// Builds the request exactly like the RTSP path, but sends it through
        /// OpenHlsMovieFileRequest with its own error handler.
        /// </summary>
        public void OpenMovieFileHls(string inFilename, string inUnderFolder, CallbackDefs.StringDelegate completeCb)
        {
            Debug.Log("[MovieMenuModel::OpenMovieFileHls]");

            filename = inFilename;
            underFolder = inUnderFolder;

            FileNameTokenUid filenameToken = new FileNameTokenUid();

            filenameToken.filepath = filename;
            filenameToken.underFolder = inUnderFolder;
            filenameToken.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                filenameToken.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("Unable to get user ID");
                filenameToken.Uid = "1";
            }

            filenameToken.PageIndex = 1;

            VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();
            webserviceHelper.OpenHlsMovieFileRequest(filenameToken, completeCb, OnOpenMovieHlsError);
        }

        private void OnOpenMovieHlsError(string inStr)
        {
            Debug.LogError("[MovieMenuModel::OnOpenMovieHlsError: " + inStr);

            CommonComponent.EventBus.TriggerEvent<FileRequestErrorEvent>(new FileRequestErrorEvent(""));
        }
    }

}
