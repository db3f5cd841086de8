/*
 * Pairs a list of server avatar records with the id of the current one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace LanneVo.AvatarData
{
    public class ServerAvatarListData
    {
        public long CurrentAvatarId;
        public List<ServerAvatarData> Avatars;
    }
}
