/*
 * A serializable snapshot of one shared 3D model: owner, the bundle it loads from, its placement
 * and whether it has moved. Every field is a private SerializeField, so JsonUtility writes it
 * while other code reads it through getters, and only OwnerId can be set from outside. The short
 * constructor gives identity rotation, unit scale and transformChanged false, while the long one
 * sets all ten fields. FromJson copies field by field, so a new field must be added to that list
 * or it keeps its earlier value.
 */
using System;
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting.Multiplayer
{
    // The state of a 3D model shared in the content room, kept by the meeting web service as JSON: who controls it,
    // which asset bundle (file, folder, object in the bundle) it comes from, where it stands and where its bundle is.
    [Serializable]
    public class VRMeeting3DModelState
    {
        [SerializeField] private string ownerId;
        [SerializeField] private string assetBundleFileId;
        [SerializeField] private string assetBundleFileFolder;
        [SerializeField] private string objectIdInBundle;
        [SerializeField] private bool isOriginalModel;
        [SerializeField] private bool transformChanged;
        [SerializeField] private Vector3 objectPosition;
        /// <summary>
        /// The initializers keep a parameterless instance at identity rotation and unit scale
        /// rather than an all-zero quaternion and zero scale.
        /// </summary>
        [SerializeField] private Quaternion objectRotation = Quaternion.identity;
        [SerializeField] private Vector3 objectScale = Vector3.one;
        [SerializeField] private FileOpUiEvents.FileBlobInfoData assetBundleBlobInfo;

        public VRMeeting3DModelState()
        {
        }

        /// <summary>
        /// Chains to the full constructor and passes the blob info last, after the transform
        /// values.
        /// </summary>
        public VRMeeting3DModelState(string inOwnerId, string inFileId, string inFolder, string inObjectIdInBundle, bool inIsOriginalModel, FileOpUiEvents.FileBlobInfoData inBlobInfo, Vector3 inPosition)
            : this(inOwnerId, inFileId, inFolder, inObjectIdInBundle, inIsOriginalModel, false, inPosition, Quaternion.identity, Vector3.one, inBlobInfo)
        {
        }

        public VRMeeting3DModelState(string inOwnerId, string inFileId, string inFolder, string inObjectIdInBundle, bool inIsOriginalModel, bool inTransformChanged,
            Vector3 inPosition, Quaternion inRotation, Vector3 inScale, FileOpUiEvents.FileBlobInfoData inBlobInfo)
        {
            ownerId = inOwnerId;
            assetBundleFileId = inFileId;
            assetBundleFileFolder = inFolder;
            objectIdInBundle = inObjectIdInBundle;
            isOriginalModel = inIsOriginalModel;
            transformChanged = inTransformChanged;
            objectPosition = inPosition;
            objectRotation = inRotation;
            objectScale = inScale;
            assetBundleBlobInfo = inBlobInfo;
        }

        /// <summary>
        /// The only settable property, so ownership can be handed over without rebuilding the
        /// state.
        /// </summary>
        public string OwnerId { get { return ownerId; } set { ownerId = value; } }
        public string AssetBundleFileId { get { return assetBundleFileId; } }
        public string AssetBundleFileFolder { get { return assetBundleFileFolder; } }
        public string ObjectIdInBundle { get { return objectIdInBundle; } }
        public bool IsOriginalModel { get { return isOriginalModel; } }
        public bool TransformChanged { get { return transformChanged; } }
        public Vector3 ObjectPosition { get { return objectPosition; } }
        public Quaternion ObjectRotation { get { return objectRotation; } }
        public Vector3 ObjectScale { get { return objectScale; } }
        public FileOpUiEvents.FileBlobInfoData AssetBundleBlobInfo { get { return assetBundleBlobInfo; } }

        public string ToJsonString()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Null or empty input changes nothing. Otherwise all ten fields are replaced by those
        /// parsed into a temporary instance.
        /// </summary>
        public void FromJson(string inJson)
        {
            if (string.IsNullOrEmpty(inJson))
                return;
            VRMeeting3DModelState tempState = JsonUtility.FromJson<VRMeeting3DModelState>(inJson);
            ownerId = tempState.ownerId;
            assetBundleFileId = tempState.assetBundleFileId;
            assetBundleFileFolder = tempState.assetBundleFileFolder;
            objectIdInBundle = tempState.objectIdInBundle;
            isOriginalModel = tempState.isOriginalModel;
            transformChanged = tempState.transformChanged;
            objectPosition = tempState.objectPosition;
            objectRotation = tempState.objectRotation;
            objectScale = tempState.objectScale;
            assetBundleBlobInfo = tempState.assetBundleBlobInfo;
        }
    }
}
