/*
 * Plain public fields hold one server avatar record; Json.NET maps them by name, and dataType is
 * read as the AvatarCreator.AvatarType enum.
 */
using UnityEngine;

namespace LanneVo.AvatarData
{
    // class used for server json serialization only
    public class ServerAvatarData
    {
        public long id;
        public string data;
        public AvatarCreator.AvatarType dataType;
        public string metadata;
        public string binaryDataUrl;
        public string vrmBinaryDataUrl;
        public long updateTime;
        public string upperBodyNFT;
        public string lowerBodyNFT;
        public string footNFT;
        
        public ServerAvatarData()
        {

        }
    }
}
