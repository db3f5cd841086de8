/*
 * An abstract MonoBehaviour with no members, used as the shared base of the four keyword proxy
 * classes.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.KeywordRecognitionService
{
	public abstract class KeywordRecognitionProxyComponent : MonoBehaviour
	{

	}
}
