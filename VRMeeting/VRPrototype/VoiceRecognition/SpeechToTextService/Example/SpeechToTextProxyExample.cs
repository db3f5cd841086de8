/*
 * Creates its own speech-to-text proxy component on this GameObject, chosen by recognitionMethod,
 * and drives it as push-to-talk. OnEnable creates or re-enables the proxy, then adds keywords,
 * registers the result, handler-stopped and processing-notify callbacks, sets the language and
 * records the handler state. OnDisable unregisters those callbacks and destroys the proxy. Update
 * starts recognition while Space is held or isStart is set, and on release stops it, passing the
 * result and processing callbacks. Callbacks only log, tagged with the GameObject name so that
 * several instances can be told apart.
 */
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;
using VRPrototype.VoiceRecognition.SpeechToTextService.Example;
using VRPrototype.VoiceRecognition.Utilities;

namespace VRPrototype.VoiceRecognition.SpeechToTextService.Example
{
	public class SpeechToTextProxyExample : MonoBehaviour
	{
		/// <summary>
		/// Read only by Init, and only when it adds a new proxy component.
		/// </summary>
		[SerializeField]
		private SpeechToTextRecognitionMethod recognitionMethod = SpeechToTextRecognitionMethod.UnityWindowsStreaming;
		/// <summary>
		/// When true, recognition keeps running as if Space were held.
		/// </summary>
		[SerializeField]
		private bool isStart;
		/// <summary>
		/// Applied once per enable through SetLanguage.
		/// </summary>
		[SerializeField]
		private LanguageCode language;
		[SerializeField]
		private string[] keywords;

		/// <summary>
		/// Assigned in Init and destroyed in OnDisable; every other method dereferences it, so Init
		/// must run first.
		/// </summary>
		private SpeechToTextRecognitionProxyComponent speechToTextRecognitionProxy;
		/// <summary>
		/// Records the handler state in OnEnable so that Update logs only transitions.
		/// </summary>
		private bool isHandlerRunning;

		private void OnEnable()
		{
			// Order matters: Init must assign the proxy before any of the following calls use it.
			// A recognitionMethod outside the four switch cases leaves a fresh component
			// unassigned.
			this.Init();
			this.RegisterKeywords();
			this.RegisterCallback();
			this.RegisterHandlerStoppedCallback();
			this.RegisterHandlerProcessingNotifyCallback();
			this.SetLanguage();
			this.isHandlerRunning = this.speechToTextRecognitionProxy.SpeechToTextRecognition.IsHandlerRunning();
		}

		private void OnDisable()
		{
			this.UnregisterCallback();
			this.UnregisterHandlerStoppedCallback();
			this.UnregisterHandlerProcessingNotifyCallback();
			// Callbacks are unregistered before the proxy component is queued for destruction.
			Destroy(this.speechToTextRecognitionProxy);
		}

		private void Update()
		{
			// Holding Space and setting isStart both count as pressed, and the IsEnable checks
			// make start and stop run once per transition rather than every frame.
			if(Input.GetKey(KeyCode.Space) || this.isStart)
			{
				if(!this.speechToTextRecognitionProxy.SpeechToTextRecognition.IsEnable())
				{
					this.speechToTextRecognitionProxy.SpeechToTextRecognition.StartRecognizing();
					Debug.Log($"[SpeechToTextProxyExample] recognizer started");
				}
			}
			else
			{
				if(this.speechToTextRecognitionProxy.SpeechToTextRecognition.IsEnable())
				{
					// Stopping hands OnRecognition and OnHandlerProcessingNotify to
					// StopRecognizing as well.
					this.speechToTextRecognitionProxy.SpeechToTextRecognition.StopRecognizing(
						this.OnRecognition,
						this.OnHandlerProcessingNotify);
					Debug.Log($"[SpeechToTextProxyExample] recognizer stopped");
				}
			}

			// Compared each frame against the value recorded in OnEnable, so only changes are
			// logged.
			if (this.isHandlerRunning != this.speechToTextRecognitionProxy.SpeechToTextRecognition.IsHandlerRunning())
			{
				this.isHandlerRunning = this.speechToTextRecognitionProxy.SpeechToTextRecognition.IsHandlerRunning();
				Debug.Log($"[SpeechToTextProxyExample] recognizer handler status changed: {this.isHandlerRunning}");
			}
		}

		private void Init()
		{
			// A proxy that still exists but is disabled is simply re-enabled; in every other case
			// execution falls through to the switch, and a new component of the chosen type is
			// added and replaces the reference.
			if(this.speechToTextRecognitionProxy != null 
				&& !this.speechToTextRecognitionProxy.enabled)
			{
				this.speechToTextRecognitionProxy.enabled = true;
				return;
			}

			// Each case adds a different concrete proxy subclass; the rest of this class talks to
			// it only through SpeechToTextRecognition.
			switch (this.recognitionMethod)
			{
				case SpeechToTextRecognitionMethod.IBMWatsonStreaming:
					this.speechToTextRecognitionProxy = this.gameObject.AddComponent<WatsonStreamingSpeechToTextRecognitionProxy>();
					break;
				case SpeechToTextRecognitionMethod.UnityWindowsStreaming:
					this.speechToTextRecognitionProxy = this.gameObject.AddComponent<UnityWindowsStreamingSpeechToTextRecognitionProxy>();
					break;
				case SpeechToTextRecognitionMethod.GoogleNonStreaming:
					this.speechToTextRecognitionProxy = this.gameObject.AddComponent<GoogleNonStreamingSpeechToTextProxy>();
					break;
				case SpeechToTextRecognitionMethod.IBMWatsonNonStreaming:
					this.speechToTextRecognitionProxy = this.gameObject.AddComponent<WatsonNonStreamingSpeechToTextProxy>();
					break;
			}
		}

		private void RegisterKeywords()
		{
			if(this.keywords == null)
			{
				return;
			}

			if(keywords.Length == 0)
			{
				return;
			}

			// When the chosen method reports no keyword support, the keywords are dropped and a
			// message is logged.
			if(!this.speechToTextRecognitionProxy.SpeechToTextRecognition.IsSupportKeywordRecognize())
			{
				Debug.Log($"[SpeechToTextProxyExample] recognition method does not support keyword, abort...");
				return;
			}

			for (int i = 0; i < this.keywords.Length; ++i)
			{
				this.speechToTextRecognitionProxy.SpeechToTextRecognition.AddKeyword(keywords[i]);
			}
			Debug.Log($"[SpeechToTextProxyExample] keyword added");
		}

		private void RegisterCallback()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.RegisterCallback(this.OnRecognition);
		}

		private void UnregisterCallback()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.UnRegisterCallback(this.OnRecognition);
		}

		/// <summary>
		/// Logs GetCurrentLanguage right after setting it, showing the language the recognizer
		/// reports back.
		/// </summary>
		private void SetLanguage()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.SetLanguage(this.language);
			Debug.LogFormat("[SpeechToTextProxyExample] Get current langauge settings: {0}", this.speechToTextRecognitionProxy.SpeechToTextRecognition.GetCurrentLanguage());
		}

		private void OnRecognition(SpeechToTextRecognizeResult result)
		{
			Debug.LogFormat("[SpeechToTextProxyExample] {0} result final: {1}, keyword exist: {2}", 
				this.gameObject.name, 
				result.final,
				result.keywordExist);

			for (int i = 0; i < result.alternatives.Length; ++i)
			{
				Debug.LogFormat("[SpeechToTextProxyExample] {0} alternative confidence: {1}, text: {2}", 
					this.gameObject.name,
					result.alternatives[i].confidence, 
					result.alternatives[i].text);
			}

			// A null keywords array and an empty one are logged separately, and either case ends
			// the callback after the alternatives are printed.
			if(result.keywords == null)
			{
				Debug.LogFormat("[SpeechToTextProxyExample] {0} keywords is null", this.gameObject.name);
				return;
			}

			if(result.keywords.Length == 0)
			{
				Debug.LogFormat("[SpeechToTextProxyExample] {0} keywords length is 0", this.gameObject.name);
				return;
			}

			for (int i = 0; i < result.keywords.Length; ++i)
			{
				Debug.LogFormat("[SpeechToTextProxyExample] {0} keyword confidence: {1}, text: {2}", 
					this.gameObject.name,
					result.keywords[i].confidence, 
					result.keywords[i].text);
			}
		}

		private void RegisterHandlerStoppedCallback()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.RegisterHandlerStoppedCallback(this.OnHandlerStopped);
		}

		private void UnregisterHandlerStoppedCallback()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.UnregisterHandlerStoppedCallback(this.OnHandlerStopped);
		}

		private void RegisterHandlerProcessingNotifyCallback()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.RegisterHandlerProcessingNotifyCallback(this.OnHandlerProcessingNotify);
		}

		private void UnregisterHandlerProcessingNotifyCallback()
		{
			this.speechToTextRecognitionProxy.SpeechToTextRecognition.UntegisterHandlerProcessingNotifyCallback(this.OnHandlerProcessingNotify);
		}

        /// <summary>
        /// Logs the reason and message the proxy supplies when its handler stops.
        /// </summary>
        private void OnHandlerStopped(SpeechToTextHandlerStopResponse response)
        {
			Debug.LogFormat("[SpeechToTextProxyExample::OnHandlerStopped] reason: {0}, message: {1}", response.reason, response.message);
		}

		private void OnHandlerProcessingNotify(SpeechToTextHandlerProcessingResponse response)
        {
			Debug.LogFormat("[SpeechToTextProxyExample::OnHandlerProcessingNotify] {0} reason: {1}", this.gameObject.name, response.reason);
		}
    }
}
