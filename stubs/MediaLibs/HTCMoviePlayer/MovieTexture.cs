// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): one movie player (a renderer: no decoding).
// SetVideoUrl of an HLS playlist (.m3u8) fetches it over HTTP and takes the duration from its #EXTINF segments (a
// failing fetch or an empty playlist reports LoadFailed); an RTSP or local source has no known duration. Playing
// advances the position with the engine's time; the first frame is reported on the first played frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
namespace HTCMoviePlayer
{
    public class MovieTexture : MonoBehaviour
    {
        public enum State
        {
            UninitSource,
            Loading,
            Ready,
            Play,
            Pause,
            Stop,
            Ended,
            Error,
            Start = Play,
            Prepared = Ready,
        }

        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public EventHandler<bool> OnBufferingChanged;
        // Raised when a player that had a source is given another one.
        public EventHandler OnResetVideoUrl;

        private event EventHandler<IMediaPlayer.ErrorCode> errorEvent;
        private event Action renderFirstFrameEvent;
        private readonly List<GameObject> videoTextureObjs = new List<GameObject>();

        private State state = State.UninitSource;
        private string url = string.Empty;
        private string assetId = string.Empty;
        private float positionMs = 0f;
        private float durationMs = 0f;
        private float volume = 100f;
        private float pauseAtMs = -1f;
        private bool firstFrameRendered = false;
        private bool wantsPlay = false;
        private Task<float> loading;

        public IMediaPlayer.StreamProtocol Protocol { get; set; } = IMediaPlayer.StreamProtocol.LocalAndHLS;
        public string Key { get; set; }
        public bool CanBeReplaced { get; set; } = true;
        public string Url { get { return url; } }

        public void SetVideoUrl(string url, bool isHls, string assetId)
        {
            bool isReset = !string.IsNullOrEmpty(this.url);
            this.url = url ?? string.Empty;
            this.assetId = assetId;
            positionMs = 0f;
            durationMs = 0f;
            firstFrameRendered = false;
            state = State.Loading;
            OnBufferingChanged?.Invoke(this, true);
            loading = isHls && this.url.IndexOf(".m3u8", StringComparison.OrdinalIgnoreCase) >= 0 ? LoadHlsDuration(this.url) : Task.FromResult(0f);
            if (isReset)
            {
                OnResetVideoUrl?.Invoke(this, EventArgs.Empty);
            }
        }

        private static async Task<float> LoadHlsDuration(string url)
        {
            string text = await http.GetStringAsync(url).ConfigureAwait(false);
            float seconds = 0f;
            foreach (string line in text.Split('\n'))
            {
                string l = line.Trim();
                if (l.StartsWith("#EXTINF:", StringComparison.Ordinal))
                {
                    string value = l.Substring(8).Split(',')[0];
                    seconds += float.Parse(value, CultureInfo.InvariantCulture);
                }
            }
            if (seconds <= 0f)
            {
                throw new InvalidOperationException("no segment in " + url);
            }
            return seconds * 1000f;
        }

        public State GetState()
        {
            return state;
        }

        public void Play()
        {
            wantsPlay = true;
            pauseAtMs = -1f;
            if (state != State.Loading && state != State.Error)
            {
                if (state == State.Ended)
                {
                    positionMs = 0f;
                }
                state = State.Play;
            }
        }

        public void Resume()
        {
            Play();
        }

        public void Pause()
        {
            wantsPlay = false;
            if (state != State.Loading && state != State.Error)
            {
                state = State.Pause;
            }
        }

        /// <summary>Plays on until the position reaches pauseTimeMs, then pauses there.</summary>
        public void Pause(float pauseTimeMs)
        {
            if (positionMs >= pauseTimeMs)
            {
                Pause();
                return;
            }
            pauseAtMs = pauseTimeMs;
        }

        public void Seek(float positionMs)
        {
            this.positionMs = Mathf.Max(0f, durationMs > 0f ? Mathf.Min(positionMs, durationMs) : positionMs);
            if (state == State.Ended)
            {
                state = State.Pause;
            }
        }

        public void Stop()
        {
            wantsPlay = false;
            positionMs = 0f;
            state = State.Stop;
        }

        public void StopImmediately()
        {
            Stop();
            loading = null;
        }

        public float GetCurrentPosition()
        {
            return positionMs;
        }

        public float GetDuration()
        {
            return durationMs;
        }

        public void SetVolume(float volume)
        {
            this.volume = Mathf.Clamp(volume, 0f, 100f);
        }

        public float GetVolume()
        {
            return volume;
        }

        public void SetTextureToVideoTexture(GameObject obj)
        {
            if (obj != null && !videoTextureObjs.Contains(obj))
            {
                videoTextureObjs.Add(obj);
            }
        }

        public void RemoveVideoTexture(GameObject obj)
        {
            videoTextureObjs.Remove(obj);
        }

        public void AddErrorEvent(EventHandler<IMediaPlayer.ErrorCode> handler)
        {
            errorEvent += handler;
        }

        public void RemoveAllErrorEvent()
        {
            errorEvent = null;
        }

        public void addRenderFirstFrameEvent(Action handler)
        {
            renderFirstFrameEvent += handler;
        }

        public void removeRenderFirstFrameEvent(Action handler)
        {
            renderFirstFrameEvent -= handler;
        }

        public void RemoveAllRenderFirstFrameEvent()
        {
            renderFirstFrameEvent = null;
        }

        void Update()
        {
            if (loading != null && loading.IsCompleted)
            {
                Task<float> done = loading;
                loading = null;
                OnBufferingChanged?.Invoke(this, false);
                if (done.IsFaulted)
                {
                    state = State.Error;
                    Debug.LogError("[MovieTexture] load failed: " + url);
                    errorEvent?.Invoke(this, IMediaPlayer.ErrorCode.LoadFailed);
                    return;
                }
                durationMs = done.Result;
                state = wantsPlay ? State.Play : State.Ready;
            }
            if (state != State.Play)
            {
                return;
            }
            if (!firstFrameRendered)
            {
                firstFrameRendered = true;
                renderFirstFrameEvent?.Invoke();
            }
            positionMs += Time.deltaTime * 1000f;
            if (pauseAtMs >= 0f && positionMs >= pauseAtMs)
            {
                positionMs = pauseAtMs;
                pauseAtMs = -1f;
                Pause();
            }
            if (durationMs > 0f && positionMs >= durationMs)
            {
                positionMs = durationMs;
                state = State.Ended;
            }
        }

        /// <summary>Pauses without telling the app (the app went to the background); Resume plays on.</summary>
        public void PauseInternal()
        {
            if (state == State.Play)
            {
                state = State.Pause;
            }
        }

        /// <summary>Stops at once and forgets the source (after an error).</summary>
        public void StopImmediatelyAndClear()
        {
            StopImmediately();
            url = string.Empty;
            durationMs = 0f;
            state = State.UninitSource;
        }
    }
}
