/*
 * A start message and a stop message for note speech recording, each holding the GameObject that
 * starts or stops it in a readonly field.
 */
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class NoteStartRecordingEvent
    {
        public readonly GameObject startRecordingGo;

        public NoteStartRecordingEvent(GameObject inGo)
        {
            startRecordingGo = inGo;
        }
    }

    public class NoteStopRecordingEvent
    {
        public readonly GameObject stopRecordingGo;

        public NoteStopRecordingEvent(GameObject inGo)
        {
            stopRecordingGo = inGo;
        }
    }
}
