/*
 * Base component for frame senders. Setup stores the room and token and resets the push timer, and
 * Stop clears them. IsTimeToPush throttles how often a caller may push. The capture component asks
 * IsReady and IsTimeToPush before calling a push method, so the period here and the caller's
 * period together set the frame rate.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Base of the senders that stream captured frames to a room
    /// </summary>
    public abstract class IEncodeSender : MonoBehaviour
    {
        protected string room;
        protected string token;
        /// <summary>
        /// Starts at float.MinValue so the first IsTimeToPush after Setup always passes.
        /// </summary>
        private float lastPushTime = float.MinValue;
        private float pushPeriodSec = 0.033f;

        public virtual void Setup(string room, string token)
        {
            this.room = room;
            this.token = token;
            lastPushTime = float.MinValue;
        }

        public virtual void Stop()
        {
            room = null;
            token = null;
        }

        public abstract bool IsReady();

        public abstract bool IsNotAckTooLong();

        /// <summary>
        /// A frame is pushed once per nowGetTextureTime seconds
        /// </summary>
        public virtual bool IsTimeToPush(float nowGetTextureTime)
        {
            // The wait is the larger of the two periods. With 1.0 and the default 0.033, one frame
            // goes per second; with 0.01, the 0.033 floor wins.
            if (Time.realtimeSinceStartup - lastPushTime < Mathf.Max(nowGetTextureTime, pushPeriodSec))
            {
                return false;
            }
            lastPushTime = Time.realtimeSinceStartup;
            return true;
        }

        /// <summary>
        /// Turn this sender on or off (only enabled senders get frames)
        /// </summary>
        public void SetEnable(bool isEnable)
        {
            enabled = isEnable;
        }

        /// <summary>
        /// Frames are pushed at most once per periodSec seconds
        /// </summary>
        public void SetPushPeriodTimeSec(float periodSec)
        {
            pushPeriodSec = periodSec;
        }

        public abstract Task PushFrameData(byte[] rawFrameData, int width, int height);

        public abstract void PushFrameDataVoid(byte[] rawFrameData, int width, int height);
    }
}
