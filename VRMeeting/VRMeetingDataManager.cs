/*
 * Owns the app's data handlers and looks up the machine's location. Awake registers this object as
 * instance and gets or adds the UsersDataHandler and PersonalSavedDataHandler components on the
 * same GameObject. The session and IP holders are plain objects made at construction, so their
 * getters never return null. RequestIPData fetches ipDataUrl in a coroutine and fills IPData only
 * on a successful answer. IsChinaRegion reads that result and is false until it arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using VRMeeting.SavedData;
using VRMeeting.Users;

namespace VRMeeting
{
    /// <summary>
    /// The app's data: the users (me and the others online), the current session (rooms joined), the personal data
    /// saved on the server and where the user is (IP data).
    /// </summary>
    public class VRMeetingDataManager : MonoBehaviour
    {
        /// <summary>State ids the data listeners compare with, as VRMeetingStateEnum values.</summary>
        public static class VRMeetingState
        {
            /// <summary>
            /// Cast once, so listeners can compare plain ints against the enum's value.
            /// </summary>
            public const int OnLine = (int)VRMeetingStateEnum.OnlineRoomState;
        }

        private const string ChinaCountryCode = "CN";

        private static VRMeetingDataManager _instance;

        public static VRMeetingDataManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // Falls back to a scene search when asked before Awake has run, or after
                    // OnDestroy has cleared the field.
                    _instance = FindObjectOfType<VRMeetingDataManager>();
                }
                return _instance;
            }
        }

        /// <summary>The web service that answers where this machine is ({"status":..,"countryCode":..,"city":..}); a setting of the scene.</summary>
        [SerializeField]
        private string ipDataUrl = string.Empty;

        private UsersDataHandler usersData;
        private PersonalSavedDataHandler personalSavedData;
        private readonly SessionDataHandler sessionData = new SessionDataHandler();
        private readonly IPData ipData = new IPData();

        public UsersDataHandler UsersData
        {
            get { return usersData; }
        }

        public PersonalSavedDataHandler PersonalSavedData
        {
            get { return personalSavedData; }
        }

        public SessionDataHandler SessionData
        {
            get { return sessionData; }
        }

        public IPData IPData
        {
            get { return ipData; }
        }

        private void Awake()
        {
            _instance = this;
            // A component already on the object is reused, so a handler set up in the scene keeps
            // its settings instead of being replaced.
            usersData = GetComponent<UsersDataHandler>() ? GetComponent<UsersDataHandler>() : gameObject.AddComponent<UsersDataHandler>();
            personalSavedData = GetComponent<PersonalSavedDataHandler>() ? GetComponent<PersonalSavedDataHandler>() : gameObject.AddComponent<PersonalSavedDataHandler>();
        }

        private void OnDestroy()
        {
            // Clears the field only if it still points here, so a newer manager that registered
            // itself in Awake is not forgotten.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void RequestIPData()
        {
            // Runs on this component, so disabling or destroying it stops a request in flight.
            // Each call starts a new request, and the answer that completes last is the one kept.
            StartCoroutine(RequestIPDataCoroutine());
        }

        public bool IsChinaRegion()
        {
            return ipData.IsInited && ipData.CountryCode == ChinaCountryCode;
        }

        private IEnumerator RequestIPDataCoroutine()
        {
            using (UnityWebRequest request = UnityWebRequest.Get(ipDataUrl))
            {
                yield return request.SendWebRequest();
                // On failure, IPData keeps its earlier values, IsInited included.
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogError("[VRMeetingDataManager::RequestIPData] " + request.error);
                    yield break;
                }
                // JsonUtility fills IPDataResponse's public fields by matching key names; a key
                // missing from the text leaves its field null.
                IPDataResponse response = JsonUtility.FromJson<IPDataResponse>(request.downloadHandler.text);
                if (response.status != "success")
                {
                    Debug.LogWarning("[VRMeetingDataManager::RequestIPData] No location: " + response.message);
                    yield break;
                }
                ipData.CountryCode = response.countryCode;
                ipData.CityName = response.city;
                // Marks the data usable. IsChinaRegion needs this flag and an exact,
                // case-sensitive match of the country code.
                ipData.IsInited = true;
                Debug.LogFormat("[VRMeetingDataManager::RequestIPData] Country: {0}, city: {1}", ipData.CountryCode, ipData.CityName);
            }
        }

        /// <summary>
        /// Serializable so JsonUtility can fill it. The field names must stay equal to the keys of
        /// the answer.
        /// </summary>
        [System.Serializable]
        private class IPDataResponse
        {
            public string status;
            public string message;
            public string countryCode;
            public string city;
        }
    }
}
