// Stand-in for Photon Voice's Photon.Voice.PUN.PhotonVoiceView (on the networked voice object, with its PhotonView
// and Speaker): on the owner's client it gives the voice client's primary recorder the view id as the voice's user
// data; on the other clients its Speaker is the one the voice network links to the remote voice with that user data.
using Photon.Pun;
using UnityEngine;

namespace Photon.Voice.PUN
{
    public class PhotonVoiceView : MonoBehaviour
    {
        private bool recorderSetUp;

        private void Update()
        {
            if (recorderSetUp)
            {
                return;
            }
            PhotonView view = GetComponent<PhotonView>();
            if (view == null || !view.IsMine || view.Owner == null)
            {
                return;
            }
            // The voice client that follows the owner's PUN client (joined with it).
            foreach (PhotonVoiceNetwork network in FindObjectsOfType<PhotonVoiceNetwork>())
            {
                if (network.FollowedClient == view.Owner.client && network.PrimaryRecorder != null)
                {
                    network.PrimaryRecorder.UserData = view.ViewID;
                    recorderSetUp = true;
                }
            }
        }
    }
}
