/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.KeywordRecognitionService.Example
{
	public class KeywordRecognitionExample : MonoBehaviour
	{
	}
}
