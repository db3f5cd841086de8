/*
 * Listens for the sticky note language request while enabled and replies with an
 * AnnotationReturnsLangCodeEvent carrying the language from the settings model.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Annotation;
using VRPrototype.VoiceRecognition.Definitions;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Answers the ask for the speech-to-text language of sticky notes (the keyboard's dictation and the language
    /// settings ask for it) with the sticky note language of the settings.
    /// </summary>
    public class StickyNoteLanguageResponder : MonoBehaviour
    {
        private void OnEnable()
        {
            EventBus.StartListeningEvent<PDSAnnotationOptionMenuRetrieveLangCodeEvent>(OnRetrieveLangCode);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSAnnotationOptionMenuRetrieveLangCodeEvent>(OnRetrieveLangCode);
        }

        private void OnRetrieveLangCode(PDSAnnotationOptionMenuRetrieveLangCodeEvent theEvent)
        {
            LanguageCode langCode;
            // A new settings model is made on every request, so the current setting is read; a
            // code that does not parse into LanguageCode (Enum.TryParse is case-sensitive here)
            // sends no reply at all.
            if (Enum.TryParse(new PDSLanguageSettingsMenuModel().StickyNoteLanguageCode, out langCode))
            {
                EventBus.TriggerEvent(new AnnotationReturnsLangCodeEvent(langCode));
            }
        }
    }
}
