/*
 * Empty subclass of KeywordRecognitionProxyComponent that adds nothing to its abstract base.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.KeywordRecognitionService
{
	public class GoogleNonStreamingPlainTextKeywordRecognitionProxy : KeywordRecognitionProxyComponent
	{
	}
}
