/*
 * Start request bundling a result callback, a processing-status callback, a primary language and
 * optional alternative languages in one read-only object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Telemetry;
using VRPrototype.VoiceRecognition.Definitions;
using VRPrototype.VoiceRecognition.SpeechToTextService;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalStartSpeechToTextEventEx
    {
        public readonly Action<SpeechToTextRecognizeResult> resultCb;
        public readonly Action<SpeechToTextHandlerProcessingResponse> notifyCb;
        public readonly LanguageCode languageCode;
        /// <summary>
        /// Null when the caller passes no list; the list is stored by reference, so later edits by
        /// the caller show through.
        /// </summary>
        public readonly List<LanguageCode> altLanguageCodes;


        /// <summary>
        /// Callbacks are stored exactly as given, null included, and the primary language defaults
        /// to LanguageCode.en_US.
        /// </summary>
        public LocalStartSpeechToTextEventEx(Action<SpeechToTextRecognizeResult> inResultCb, Action<SpeechToTextHandlerProcessingResponse> inNotifyCb, LanguageCode inLang = LanguageCode.en_US, List<LanguageCode> inLangs = null)
        {
            this.resultCb = inResultCb;
            this.notifyCb = inNotifyCb;
            this.languageCode = inLang;
            this.altLanguageCodes = inLangs;
        }
    }
}
