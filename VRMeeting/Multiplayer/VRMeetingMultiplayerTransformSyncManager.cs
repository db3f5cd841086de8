/*
 * Keeps registered 3D models' poses in step across the room. RegisterObject stores each model by
 * object id and gives the base sync manager two callbacks: a poll that returns the packed pose to
 * send (or null), and a handler that moves the local copy to a received pose. The poll,
 * SendObjectTransform and received updates all share each model's lastSent pose, so a pose that
 * was just sent or received is not sent again while control is shared. UpdateCoOwner switches a
 * model between owner-only and shared control.
 */
using System.Collections.Generic;
using CommonComponent;
using CommonComponent.Multiplayer;
using UnityEngine;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Keeps the shared 3D models' poses the same for everyone: the user who controls a model (its owner, or a
    /// co-owner while the owner shares control) sends its pose; the others put their copy where it is sent.
    /// </summary>
    public class VRMeetingMultiplayerTransformSyncManager : MultiplayerObjectDataSyncManager
    {
        /// <summary>
        /// Per-model state: isOwner and isCoOwnerEmpty decide whether this client sends, and
        /// lastSent is the last pose sent from or applied on this client.
        /// </summary>
        private class SyncedModel
        {
            public GameObject model;
            public string fileName;
            public string underFolder;
            public bool isOriginalModel;
            public bool isOwner;
            public bool isCoOwnerEmpty;
            public TransformData lastSent;
        }

        private static VRMeetingMultiplayerTransformSyncManager transformSyncManager;

        /// <summary>
        /// Lazy singleton that hides the base instance. Unity's bool test treats a destroyed cached
        /// manager as missing, so FindObjectOfType runs again; the result is null when no such
        /// component is in the scene.
        /// </summary>
        public static new VRMeetingMultiplayerTransformSyncManager instance
        {
            get
            {
                if (!transformSyncManager)
                {
                    transformSyncManager = FindObjectOfType(typeof(VRMeetingMultiplayerTransformSyncManager)) as VRMeetingMultiplayerTransformSyncManager;
                }
                return transformSyncManager;
            }
        }

        private readonly Dictionary<string, SyncedModel> models = new Dictionary<string, SyncedModel>();

        public void RegisterObject(string objectId, GameObject model, string fileName, string underFolder, string objectName, bool isOriginalModel, bool isOwner, bool isCoOwnerEmpty)
        {
            SyncedModel synced = new SyncedModel();
            synced.model = model;
            synced.fileName = fileName;
            synced.underFolder = underFolder;
            synced.isOriginalModel = isOriginalModel;
            synced.isOwner = isOwner;
            synced.isCoOwnerEmpty = isCoOwnerEmpty;
            // Seeding lastSent with the current pose means that, under shared control, polls send
            // nothing until the model moves. model must not be null, since its transform is read
            // here.
            synced.lastSent = new TransformData(model.transform.position, model.transform.rotation, model.transform.localScale);
            // Registering the same id again replaces its entry.
            models[objectId] = synced;

            RegisterObject(objectId, () => GetChangedTransform(objectId), (message) => UpdateObjectTransform(message.objectId, message.objectTransformData));
        }

        /// <summary>A co-owner was added (false) or the last one removed (true): who may move the model changes.</summary>
        public void UpdateCoOwner(string objectId, bool isCoOwnerEmpty)
        {
            SyncedModel synced;
            if (models.TryGetValue(objectId, out synced))
            {
                synced.isCoOwnerEmpty = isCoOwnerEmpty;
            }
        }

        /// <summary>Sends the model's pose to the others now (after a reset or a scale from the menu).</summary>
        public void SendObjectTransform(string objectId, TransformData transformData)
        {
            SyncedModel synced;
            if (models.TryGetValue(objectId, out synced))
            {
                // Recording the pose first stops the next shared-control poll from resending it.
                // This happens even when no manager exists to send it.
                synced.lastSent = transformData;
            }
            if (null != VRMeetingMultiplayerManager.instance)
            {
                // Velocity is always zero. The message goes unreliably to the other clients only,
                // even for an id that was never registered here.
                MultiplayerSyncObjectTransformAndVelocityMessage message = new MultiplayerSyncObjectTransformAndVelocityMessage(objectId, transformData, Vector3.zero);
                VRMeetingMultiplayerManager.instance.SendMessageUnreliable(new MessageInfo(NetworkTargets.OTHERS, ObjectTransformMessageIdForModels, message.PackDataToBytes()));
            }
        }

        /// <summary>Puts the local copy of the model at the pose another user sent.</summary>
        public void UpdateObjectTransform(string objectId, TransformData transformData)
        {
            SyncedModel synced;
            if (!models.TryGetValue(objectId, out synced) || null == synced.model || null == transformData)
            {
                return;
            }
            synced.model.transform.position = transformData.position;
            synced.model.transform.rotation = transformData.rotation;
            synced.model.transform.localScale = transformData.scale;
            // Storing the received pose as lastSent stops a client in shared control from echoing
            // it straight back.
            synced.lastSent = transformData;
        }

        private const short ObjectTransformMessageIdForModels = 42;

        // The pose to send: only the controlling users'. It goes unreliably and may be lost, so the owner alone in control
        // sends it at each interval; while a co-owner shares control, the owner and the co-owner (who may move it) only when it
        // changed since it was last sent or received.
        private byte[] GetChangedTransform(string objectId)
        {
            SyncedModel synced;
            // With no co-owner, only the owner gets past this check. With a co-owner present,
            // every registered client does, owner or not.
            if (!models.TryGetValue(objectId, out synced) || null == synced.model || (!synced.isOwner && synced.isCoOwnerEmpty))
            {
                return null;
            }
            Transform t = synced.model.transform;
            TransformData now = new TransformData(t.position, t.rotation, t.localScale);
            // Unity's == on Vector3 and Quaternion allows a small tolerance, so jitter below it
            // counts as unchanged. Example: under shared control, a moved model is sent once and
            // lastSent is updated; later polls send nothing until it moves again.
            if (!synced.isCoOwnerEmpty && null != synced.lastSent && synced.lastSent.position == now.position && synced.lastSent.rotation == now.rotation && synced.lastSent.scale == now.scale)
            {
                return null;
            }
            synced.lastSent = now;
            return new MultiplayerSyncObjectTransformAndVelocityMessage(objectId, now, Vector3.zero).PackDataToBytes();
        }
    }
}
