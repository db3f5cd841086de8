/*
 * Forwards to AvatarCreatorUtils.GetColor, so both give the same colour and the same white
 * fallback.
 */
using UnityEngine;

namespace LanneVo.AvatarCreator
{
    public static class AvatarModelUtils
    {
        /// <summary>An html colour string (with or without '#') as a Unity colour; white when it is empty or not a colour.</summary>
        public static Color GetUnityColor(string htmlColor)
        {
            return AvatarCreatorUtils.GetColor(htmlColor);
        }
    }
}
