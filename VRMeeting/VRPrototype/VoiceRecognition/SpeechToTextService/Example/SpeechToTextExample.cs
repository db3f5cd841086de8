/*
 * Push-to-talk test of the scene's default speech-to-text recognition, reached through the
 * SpeechToTextRecognitionManager singleton. Start registers the result callback and, if the
 * recognizer supports it, the Inspector keywords. Update starts recognition while Space is held,
 * stops it once Space is released, and logs whenever the handler's running state flips. Results
 * arrive in OnRecognition, which logs each alternative and then each matched keyword.
 */
using UnityEngine;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;
using VRPrototype.VoiceRecognition.SpeechToTextService.Example;
using VRPrototype.VoiceRecognition.Utilities;

namespace VRPrototype.VoiceRecognition.SpeechToTextService.Example
{
	public class SpeechToTextExample : MonoBehaviour
	{
		/// <summary>
		/// Keywords set in the Inspector; a null or empty array skips registration entirely.
		/// </summary>
		[SerializeField]
		private string[] keywords;

		/// <summary>
		/// Last observed handler state, so Update logs only when the state changes, not every
		/// frame.
		/// </summary>
		private bool isHandlerRunning;

		// Start is called before the first frame update
		void Start()
		{
			SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.RegisterCallback(OnRecognition);
			this.RegisterKeyword();
		}

		// Update is called once per frame
		void Update()
		{
			// GetKey stays true every frame while Space is held, and the IsEnable checks make
			// start and stop fire once per press and once per release.
			if(Input.GetKey(KeyCode.Space))
			{
				if(!SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.IsEnable())
				{
					SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.StartRecognizing();
					Debug.Log($"[SpeechToTextExample] recognizer started");
				}
			}
			else
			{
				if(SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.IsEnable())
				{
					SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.StopRecognizing();
					Debug.Log($"[SpeechToTextExample] recognizer stopped");
				}
			}

			// The field starts false, so a handler that is already running on the first frame is
			// logged as a change once.
			if (this.isHandlerRunning != SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.IsHandlerRunning())
			{
				this.isHandlerRunning = SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.IsHandlerRunning();
				Debug.Log($"[SpeechToTextExample] recognizer handler status changed: {this.isHandlerRunning}");
			}
		}

		private void RegisterKeyword()
		{
			if(keywords == null)
			{
				return;
			}

			if(keywords.Length == 0)
			{
				return;
			}

			// Keywords are added only when the recognizer reports keyword support; otherwise they
			// are dropped without a log.
			if(!SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.IsSupportKeywordRecognize())
			{
				return;
			}

			for (int i = 0; i < this.keywords.Length; ++i)
			{
				SceneMonoSingleton<SpeechToTextRecognitionManager>.Instance.DefaultRecognition.AddKeyword(keywords[i]);
			}
		}

		private void OnRecognition(SpeechToTextRecognizeResult result)
		{
			Debug.LogFormat("[SpeechToTextExample] result final: {0}, keyword exist: {1}", result.final, result.keywordExist);

			for (int i = 0; i < result.alternatives.Length; ++i)
			{
				Debug.LogFormat("[SpeechToTextExample] alternative confidence: {0}, text: {1}", 
					result.alternatives[i].confidence, result.alternatives[i].text);
			}

			// A null keywords array and an empty one are logged separately, and either case ends
			// the callback after the alternatives have been printed.
			if(result.keywords == null)
			{
				Debug.Log($"[SpeechToTextExample] keywords is null");
				return;
			}

			if(result.keywords.Length == 0)
			{
				Debug.Log($"[SpeechToTextExample] keywords lenght is 0");
				return;
			}

			for(int i = 0; i < result.keywords.Length; ++i)
			{
				Debug.LogFormat("[SpeechToTextExample] keyword confidence: {0}, text: {1}", result.keywords[i].confidence, result.keywords[i].text);
			}
		}
	}
}
