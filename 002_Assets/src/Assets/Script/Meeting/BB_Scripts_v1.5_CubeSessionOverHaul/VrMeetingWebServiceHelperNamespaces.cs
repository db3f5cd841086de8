// Namespaces of the meeting features the web service helper imports (their classes are elsewhere or not in this build).
namespace VRMeeting.API
{
}

namespace VRMeeting.AvatarTpose
{
}

namespace VRMeeting.Chat
{
}

namespace VRMeeting.Collabo
{
}

namespace VRMeeting.Console
{
}

namespace VRMeeting.ContentRoom
{
}

namespace VRMeeting.Draw3D
{
}

namespace VRMeeting.Equipment
{
}

namespace VRMeeting.Log
{
}

namespace VRMeeting.MeetingCommon
{
}

namespace VRMeeting.Music
{
}

namespace VRMeeting.Note
{
}

namespace VRMeeting.Object
{
}

namespace VRMeeting.Object.MirrorObject
{
}

namespace VRMeeting.PersonalInfo
{
}

namespace VRMeeting.PPT
{
}

namespace VRMeeting.Recording
{
}

namespace VRMeeting.WebBrowser
{
}

namespace VRMeeting.Whiteboard
{
}

namespace HTC.UnityPlugin.Vive
{
}

