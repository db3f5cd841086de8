/*
 * Holds one receiver and starts or stops it for a room. ResetDecoder swaps the receiver,
 * StartGetTexture sets it up against the target renderer's object, and StopGetTexture stops it.
 * The isStarted flag tracks whether the current receiver was set up, so Stop is only sent to a
 * running one.
 */
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Shows a room's image stream on its renderer through the receiver it is given (Agora stream or jpg receiver).
    /// </summary>
    public class SyncImageRenderer : MonoBehaviour
    {
        public string roomId;
        public string token;
        public Renderer syncCameraImageRenderer;

        private IDecodeReceiver decoder;
        private bool isStarted = false;
        private bool isCurveScreen = false;

        public bool IsStarted()
        {
            return isStarted;
        }

        public void ResetDecoder(IDecodeReceiver receiver)
        {
            // Swapping in a different receiver stops the running one first; passing the same
            // receiver leaves it running.
            if (isStarted && decoder != null && decoder != receiver)
            {
                decoder.Stop();
                isStarted = false;
            }
            decoder = receiver;
        }

        public void SetIsCurveScreen(bool isCurve)
        {
            isCurveScreen = isCurve;
        }

        public void StartGetTexture(string roomId, string token)
        {
            this.roomId = roomId;
            this.token = token;
            // The ids are kept even when there is no receiver; that case logs an error and stays
            // unstarted.
            if (decoder == null)
            {
                Debug.LogError("[SyncImageRenderer][StartGetTexture] no decoder");
                return;
            }
            // Falls back to this object when no renderer is assigned.
            GameObject rendererObj = syncCameraImageRenderer != null ? syncCameraImageRenderer.gameObject : gameObject;
            decoder.Setup(roomId, token, rendererObj);
            isStarted = true;
            Debug.Log("[SyncImageRenderer][StartGetTexture] room : " + roomId + " curve : " + isCurveScreen);
        }

        public void StopGetTexture()
        {
            if (decoder != null && isStarted)
            {
                decoder.Stop();
            }
            isStarted = false;
        }
    }
}
