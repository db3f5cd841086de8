/*
 * Carries one avatar's customization in two forms: a JSON string, which is what Json.NET writes
 * and reads here, and a parsed LanneVoModelData used at runtime. Only avatarIndex and data are
 * serialized; the parsed object and the properties are ignored. After deserializing, call
 * ConstructAvatarData to fill CustomizationData from data; before serializing, call
 * ConstructJsonDataString to rebuild data from CustomizationData.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace LanneVo.AvatarData
{
    public class LanneVoIndexWithModelData
    {
        /// <summary>
        /// 3.0 panel avatar have index 
        /// so here we store the index and recording it.
        /// </summary>
         [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(-1)]
        private int avatarIndex;

        /// <summary>
        /// The stored JSON text of the customization; it stays null until the string constructor,
        /// the copy constructor or ConstructJsonDataString sets it.
        /// </summary>
        [JsonProperty]
        private string data;

        [JsonIgnore]
        public int AvatarIndex {
            get { return avatarIndex; }
            set { 
                    avatarIndex = value;
                }
        }

        [JsonIgnore]
        private LanneVoModelData customizationData;

        [JsonIgnore]
        public LanneVoModelData CustomizationData {
            get { return customizationData; }
            set { 
                customizationData = value;
            }
        }

        /// <summary>
        /// Unlike data, this string is built from the live object, so it still includes
        /// faceTexture.
        /// </summary>
        [JsonIgnore]
        public string SerializedCustomizationData {
            get {
                return JsonConvert.SerializeObject(customizationData, Formatting.Indented);
            }
        }

        /// <summary>
        /// With Populate and DefaultValue(-1), a JSON record that lacks avatarIndex also ends up at
        /// -1.
        /// </summary>
        public LanneVoIndexWithModelData() {
            avatarIndex = -1;
        }

        public LanneVoIndexWithModelData(LanneVoModelData data) {
            this.avatarIndex = -1;
            this.customizationData = data;
        }

        public LanneVoIndexWithModelData(int avatarIndex, LanneVoModelData data) {
            this.avatarIndex = avatarIndex;
            this.customizationData = data;
        }

        public LanneVoIndexWithModelData(int avatarIndex, string modelDataString) {
            this.avatarIndex = avatarIndex;
            this.data = modelDataString;
        }

        public LanneVoIndexWithModelData(LanneVoIndexWithModelData modelData) {
            this.avatarIndex = modelData.avatarIndex;
            this.data = modelData.data;
            this.customizationData = modelData.customizationData;
        }

        public void ConstructAvatarData(AvatarCreator.AvatarType dataType) {
            switch (dataType) {
            case AvatarCreator.AvatarType.Realistic:
            case AvatarCreator.AvatarType.Stylized:
            case AvatarCreator.AvatarType.HandMadeAvatarHead:
            case AvatarCreator.AvatarType.HandMadeAvatarFullBody:
                // On null or empty data the previous customizationData is kept and only an error
                // is logged.
                if (!String.IsNullOrEmpty(data)) {
                    customizationData = JsonConvert.DeserializeObject<LanneVoModelData>(data);
                } else {
                    Debug.LogError("[LanneVoIndexWithModelData::ConstructAvatarData] Constructing avatar data failed. data is empty or null.");
                }
                break;
            case AvatarCreator.AvatarType.Vrm:
            case AvatarCreator.AvatarType.NftVrm:
            case AvatarCreator.AvatarType.CartoonFullBodyVrm:
                // For VRM types data is expected to be empty; a non-empty value is logged and left
                // unparsed.
                if (!String.IsNullOrEmpty(data)) {
                    Debug.LogError("[LanneVoIndexWithModelData::ConstructAvatarData] VRM avatar should not have model data. The data is weird, need to check!");
                }
                break;
            }
        }

        /// <summary>
        /// CustomizationData must be set for the four model-based types, or the faceTexture
        /// assignment throws; for all other types data is left as it was.
        /// </summary>
        public void ConstructJsonDataString(AvatarCreator.AvatarType dataType) {
            switch (dataType) {
                // remove data that dont need storing e.g. faceTexture
            case AvatarCreator.AvatarType.Realistic:
            case AvatarCreator.AvatarType.Stylized:
            case AvatarCreator.AvatarType.HandMadeAvatarHead:
            case AvatarCreator.AvatarType.HandMadeAvatarFullBody:
                    // faceTexture is cleared before serializing so the stored string never carries
                    // the texture; StylizedAvatarBinaryDataHelper keeps it in face.png and
                    // restores it from there.
                    LanneVoModelData storedCustomData = this.CustomizationData;
                                       // store face texture in binary data
                    storedCustomData.faceTexture = null;
                    this.data = JsonConvert.SerializeObject(storedCustomData, Formatting.Indented);
                    break;
            }
        }
    }
}
