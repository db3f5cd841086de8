//using AvatarSystem.Common;
//using ViewerAvatarDefine;
using UnityEngine;
//using Valve.VR;

namespace VRMeeting
{
    /// <summary>
    /// RemoveParentheses cuts a name at its last '(': "Desk (2)" gives "Desk " with the trailing
    /// space kept. A name with no '(' comes back whole, as does one whose last '(' is its first
    /// character.
    /// </summary>
    public static class NameUtils
    {
        public static string RemoveParentheses(string name)
        {
            int leftParenthesesIndex = name.LastIndexOf('(');
            int rightParenthesesIndex = name.LastIndexOf(')');
            if (leftParenthesesIndex > 0)
            {
                return name.Substring(0, leftParenthesesIndex);
            }
            else
            {
                return name;
            }
        }
    }
}
