/*
 * Declares an empty class that inherits SceneMonoSingleton with itself as the type argument and
 * adds no members of its own.
 */
using UnityEngine;
using VRPrototype.VoiceRecognition.KeywordRecognitionService;
using VRPrototype.VoiceRecognition.Utilities;

namespace VRPrototype.VoiceRecognition.KeywordRecognitionService
{
	public class KeywordRecognitionManager : SceneMonoSingleton<KeywordRecognitionManager>
	{
	}
}
