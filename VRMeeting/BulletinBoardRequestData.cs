/*
 * Serializable request body whose only field is the wanted message's language code.
 */
using System;

namespace VRMeeting
{
    /// <summary>
    /// Body of bulletinboard/getbulletinboard: the language of the message wanted.
    /// </summary>
    [Serializable]
    public class BulletinBoardRequestData
    {
        public string languageCode;
    }
}
