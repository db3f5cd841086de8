using UnityEngine;

namespace VRMeeting.Note
{
    /// <summary>
    /// The helper the note device adds to itself to upload the notes saved in the room (nothing calls it yet).
    /// </summary>
    public class NoteUploadHelper : MonoBehaviour
    {
    }
}
