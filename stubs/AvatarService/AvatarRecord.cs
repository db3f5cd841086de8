// Stand-in for the avatar web service: one stored avatar (the fields the service answers with, plus its files).
using System.Collections.Generic;

namespace AvatarService
{
    public class AvatarRecord
    {
        public long id;
        public string data;
        public int dataType;
        public string metadata;
        public string binaryDataUrl;
        public string vrmBinaryDataUrl;
        public long updateTime;
        public string upperBodyNFT;
        public string lowerBodyNFT;
        public string footNFT;

        // The user (the account of the AuthKey token, else the token) whose avatar it is.
        [Newtonsoft.Json.JsonIgnore]
        public string Owner;

        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    }
}
