/*
 * Holds an avatar list and the avatar marked current; the two are set independently, so nothing
 * here keeps CurrentAvatarData non-null or inside AvatarDataList.
 */
using System.Collections.Generic;
using ItSeez3D.AvatarSdk.Core;
using Newtonsoft.Json;
using UnityEngine;
using LanneVo;

namespace LanneVo.AvatarData
{
    public class AvatarProfile
    {
        private List<LanneVoData> avatarDataList;
        private LanneVoData currentAvatarData;

        public List<LanneVoData> AvatarDataList {
            get { return avatarDataList; }
            set { avatarDataList = value; }
        }

        public LanneVoData CurrentAvatarData {
            get { return currentAvatarData; }
            set { currentAvatarData = value; }
        }
    }
}
