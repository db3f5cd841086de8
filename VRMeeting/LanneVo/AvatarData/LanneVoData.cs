/*
 * Holds one avatar record: server id, download URLs, per-download status, avatar type, update
 * time, NFT strings for three body parts, metadata and parsed model data. Every constructor and
 * UpdateData funnels through Initialize, which overwrites the record fields. The server and update
 * paths first turn a JSON string into model data with ConstructModelData, which returns a non-null
 * object on every path and calls ConstructAvatarData on it with the avatar type. The copy
 * constructor gives the copy its own model data object but shares the binary byte array. ToString
 * builds a short text description.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace LanneVo.AvatarData
{
    public class LanneVoData
    {
        /// <summary>
        /// Status values for the two binary downloads. Unknown is 0, so both status fields start as
        /// Unknown, and Initialize never changes them; only their setters or the copy constructor
        /// do.
        /// </summary>
        public enum AvatarDataStatus
        {
            Unknown = 0,
            Requesting,
            HasData,
            NoData,
            None,
            NotValidated,
            NotExist
        }

        /// <summary>
        /// Nullable because records built locally with the type-and-data constructor have no server
        /// id yet.
        /// </summary>
        private long? id;
        private string binaryDataUrl;
        /// <summary>
        /// Raw downloaded bytes; the copy constructor carries them over only when the source's
        /// status is HasData.
        /// </summary>
        private byte[] binaryData;
        private string vrmBinaryDataUrl;
        private AvatarDataStatus binaryDataStatus;
        private AvatarDataStatus vrmBinaryDataStatus;
        private AvatarCreator.AvatarType dataType;
        private string metadata;
        /// <summary>
        /// Set to the current Unix time in seconds by the local constructor; the other paths take
        /// the caller's value unchanged.
        /// </summary>
        private long updateTime;
        /// <summary>
        /// These three NFT strings come out as empty strings, not null, whenever Initialize is
        /// called without them.
        /// </summary>
        private string upperBodyNFT;
        private string lowerBodyNFT;
        private string footNFT;
        private LanneVoIndexWithModelData modelData;

        public long? Id {
            get { return id; }
            set {
                id = value;
            }
        }

        public string BinaryDataUrl {
            get { return binaryDataUrl; }
            set {
                binaryDataUrl = value;
            }
        }

        public byte[] BinaryData {
            get { return binaryData; }
            set {
                binaryData = value;
            }
        }

        public string VrmBinaryDataUrl {
            get { return vrmBinaryDataUrl; }
            set {
                vrmBinaryDataUrl = value;
            }
        }

        public AvatarDataStatus BinaryDataStatus {
            get { return binaryDataStatus; }
            set {
                binaryDataStatus = value;
            }
        }

        public AvatarDataStatus VRMBinaryDataStatus {
            get { return vrmBinaryDataStatus; }
            set {
                vrmBinaryDataStatus = value;
            }
        }

        public AvatarCreator.AvatarType DataType {
            get { return dataType; }
            set { dataType = value; }
        }

        public string Metadata {
            get { return metadata; }
            set { metadata = value; }
        }

        public long UpdateTime {
            get { return updateTime; }
            set { updateTime = value; }
        }

        public string UpperBodyNFT {
            get { return upperBodyNFT; }
            set { upperBodyNFT = value; }
        }

        public string LowerBodyNFT {
            get { return lowerBodyNFT; }
            set { lowerBodyNFT = value; }
        }

        public string FootNFT {
            get { return footNFT; }
            set { footNFT = value; }
        }

        public LanneVoIndexWithModelData ModelData {
            get { return modelData; }
            set { modelData = value; }
        }

        // constructor with id and data of an avatar model (eg. generated from AvatarSDK)
        public LanneVoData(
            long id,
            string binaryDataUrl,
            string vrmBinaryDataUrl,
            AvatarCreator.AvatarType dataType,
            LanneVoIndexWithModelData modelData,
            long updateTime)
        {
            // The optional NFT and metadata parameters are left out here, so all four become empty
            // strings.
            Initialize(id, binaryDataUrl, vrmBinaryDataUrl, dataType, modelData, updateTime);
        }

        public LanneVoData(LanneVoData avatarData)
        {
            // Bytes are carried over only if the source is both marked HasData and actually holds
            // an array; otherwise this copy keeps status Unknown and a null array. The same array
            // reference is used, not a duplicate.
            if (avatarData.binaryDataStatus == AvatarDataStatus.HasData && avatarData.binaryData != null) {
                this.binaryDataStatus = AvatarDataStatus.HasData;
                this.binaryData = avatarData.binaryData;
            }
            // Passing the source's model data to the LanneVoIndexWithModelData constructor gives
            // the copy a separate object rather than the same reference.
            LanneVoIndexWithModelData cloneData = new LanneVoIndexWithModelData(avatarData.modelData);
            // Runs after the status block; since Initialize does not touch status or binaryData,
            // the values set above survive.
            Initialize(avatarData.id, avatarData.binaryDataUrl, avatarData.vrmBinaryDataUrl, avatarData.dataType, cloneData, avatarData.updateTime, avatarData.upperBodyNFT, avatarData.lowerBodyNFT, avatarData.footNFT, avatarData.metadata);
        }

        public LanneVoData(ServerAvatarData serverAvatarData)
        {
            // The server's data string is parsed here; empty or unparseable JSON yields a default
            // model object instead of an exception.
            LanneVoIndexWithModelData indexWithModelData = ConstructModelData(serverAvatarData.data, serverAvatarData.dataType);
            Initialize(serverAvatarData.id, serverAvatarData.binaryDataUrl, serverAvatarData.vrmBinaryDataUrl, serverAvatarData.dataType, indexWithModelData, serverAvatarData.updateTime, serverAvatarData.upperBodyNFT, serverAvatarData.lowerBodyNFT, serverAvatarData.footNFT, serverAvatarData.metadata);
        }

        // constructor without id, for generating avatar model text data
        public LanneVoData(
            AvatarCreator.AvatarType dataType,
            LanneVoIndexWithModelData data)
        {
            // No id or URLs; the update time is stamped with the current Unix seconds, e.g.
            // 1700000000.
            Initialize(null, null, null, dataType, data, System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        public void UpdateData(long id, string binaryDataUrl, string vrmBinaryDataUrl, AvatarCreator.AvatarType dataType, string indexWithModelDataString, long updateTime, string metadata)
        {
            LanneVoIndexWithModelData indexWithModelData = ConstructModelData(indexWithModelDataString, dataType);
            // Every update resets the three NFT strings to empty, unlike the server constructor,
            // and leaves both status fields and binaryData as they were.
            Initialize(id, binaryDataUrl, vrmBinaryDataUrl, dataType, indexWithModelData, updateTime, "", "", "", metadata);
        }

        private LanneVoIndexWithModelData ConstructModelData(string modelDataStr, AvatarCreator.AvatarType dataType)
        {
            LanneVoIndexWithModelData data = null;
            // Null or empty input logs a warning and falls back to a default model object.
            if (string.IsNullOrEmpty(modelDataStr))
            {
                Debug.LogWarning("[LanneVoData] Data string is null or empty.");
                data = new LanneVoIndexWithModelData();
            }
            else
            {
                try
                {
                    // Exceptions are caught and logged; the JSON literal null returns null without
                    // throwing, so both cases reach the null check below.
                    data = JsonConvert.DeserializeObject<LanneVoIndexWithModelData>(modelDataStr);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (data == null)
                {
                    Debug.LogError("[LanneVoData] Deserialization failed. Data string: " + modelDataStr);
                    data = new LanneVoIndexWithModelData();
                }
            }
            // Called on every path, including the default fallbacks, so the model is always
            // prepared for the given avatar type.
            data.ConstructAvatarData(dataType);
            return data;
        }

        private void Initialize(
            long? id,
            string binaryDataUrl,
            string vrmBinaryDataUrl,
            AvatarCreator.AvatarType dataType,
            LanneVoIndexWithModelData data,
            long updateTime,
            string upperBodyNFT = "",
            string lowerBodyNFT = "",
            string footNFT = "",
            string metadata = ""
        )
        {
            // Assigns every record field except the two status fields and binaryData.
            this.id = id;
            this.binaryDataUrl = binaryDataUrl;
            this.vrmBinaryDataUrl = vrmBinaryDataUrl;
            this.dataType = dataType;
            this.metadata = metadata;
            this.modelData = data;
            this.updateTime = updateTime;
            this.upperBodyNFT = upperBodyNFT;
            this.lowerBodyNFT = lowerBodyNFT;
            this.footNFT = footNFT;
        }

        public override string ToString()
        {
            // For example, id 5 with type Stylized gives "id:5 dataType:Stylized"; a null id
            // formats as an empty value.
            string str = string.Format("id:{0} dataType:{1}", id, dataType);
            if (this.modelData != null)
            {
                // Only Stylized and Realistic append detail; any other type returns just the id
                // and type prefix.
                switch (dataType)
                {
                    case AvatarCreator.AvatarType.Stylized:
                    case AvatarCreator.AvatarType.Realistic:
                        {
                            // A negative avatar index is left out of the text.
                            if (this.modelData.AvatarIndex >= 0) {
                                str += string.Format(" avatarIndex({0}) ", this.modelData.AvatarIndex);
                            }
                            // Appends the gender label and then five style values, each separated
                            // by a single space.
                            str += string.Format("gender:{0} ", this.modelData.CustomizationData.gender)
                                + this.modelData.CustomizationData.hairStyle + " "
                                + this.modelData.CustomizationData.glassesStyle + " "
                                + this.modelData.CustomizationData.upperBodyStyle + " "
                                + this.modelData.CustomizationData.lowerBodyStyle + " "
                                + this.modelData.CustomizationData.feetStyle;
                            // Each non-empty NFT string is appended with a leading space, in
                            // upper, lower, foot order.
                            if (!String.IsNullOrEmpty(upperBodyNFT)) {
                                str += string.Format(" " + this.upperBodyNFT);
                            }
                            if (!String.IsNullOrEmpty(lowerBodyNFT)) {
                                str += string.Format(" " + this.lowerBodyNFT);
                            }
                            if (!String.IsNullOrEmpty(footNFT)) {
                                str += string.Format(" " + this.footNFT);
                            }
                            break;
                        }
                }
            }
            return str;
        }
    }
}
