#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs (AVATAR_ROOM, see the tests csproj).
using System;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using UnityEngine;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    /// <summary>
    /// Ann's client is the started program (its app root holds the avatar managers); Bob's client is a second
    /// multiplayer manager in the process. Ann's program, entering the room, makes her own avatar and Bob's, and Bob's
    /// follows his poses.
    /// </summary>
    public class AvatarRoomTests : IDisposable
    {
        private readonly AppRun app;

        public AvatarRoomTests()
        {
            app = VRMeeting.Tests.Multiplayer.ConnectionStateTests.StartSignedIn();
        }

        public void Dispose()
        {
            app.Dispose();
            PhotonServerStandIn.Reset();
        }

        // Bob's client sends his head pose each frame, as his avatar manager does.
        private static void BobSendsHisHead(VRMeetingMultiplayerManager bob, Vector3 position, int frames)
        {
            var head = new TransformData(position, Quaternion.identity, Vector3.one);
            for (int i = 0; i < frames; i++)
            {
                var message = new MultiplayerSyncPlayerTransformMessage("bob", new TransformData(), head, null, null);
                bob.SendMessageUnreliable(new MessageInfo(NetworkTargets.OTHERS, 41, message.PackDataToBytes()));
                UnityHost.Run(1);
            }
        }

        [Fact]
        public void EachUserInTheRoomGetsAnAvatarAndBobsFollowsThePosesHisClientSends()
        {
            // Bob is in the meeting room (his client with the room data and Photon app id the login gives).
            var bob = VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst();

            // Ann enters it from the lobby through the program's states: her own avatar is made there (it has the room's
            // handshake) and follows her head; Bob's is made too.
            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.SelfAvatar != null && avatars.OtherPlayersAvatars.ContainsKey("bob"), 600), "avatars not made");
            Assert.Equal("ann", avatars.SelfAvatar.userId);
            Assert.True(avatars.SelfAvatar.avatarController.IsLocal);
            Assert.NotNull(avatars.SelfAvatar.avatarObj.GetComponent<VRMeeting.AvatarCollider.VRMeetingAvatarHandshakeController>());
            Transform annHead = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            annHead.position += new Vector3(0.5f, 0f, 0.2f);
            UnityHost.Run(2);
            Assert.Equal(annHead.position, avatars.SelfAvatar.hmd.position);

            // Bob's client sends his pose (as his avatar manager does): his avatar's head glides there.
            BobSendsHisHead(bob, new Vector3(2f, 1.6f, 3f), 30);
            Assert.Equal(new Vector3(2f, 1.6f, 3f), avatars.OtherPlayersAvatars["bob"].hmd.position);
            // His laser pen beams from his avatar's right hand.
            var pen = new VRMeetingMultiplayerTriggerLaserPenMessage("bob", 1, true, Hand.RIGHT);
            bob.SendMessage(new MessageInfo(NetworkTargets.OTHERS, 1017, SerializationHelper<VRMeetingMultiplayerTriggerLaserPenMessage>.SerializeToBytes(pen), ""));
            Assert.True(UnityHost.RunUntil(() => avatars.OtherPlayersAvatars["bob"].rightController.Find("LaserPen_bob") != null, 60));

            // Leaving the room takes her avatar away.
            GameObject annBody = avatars.SelfAvatar.avatarObj;
            app.GoThrough(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.UnloadRoomResourceState);
            Assert.Null(avatars.SelfAvatar);
            Assert.True(annBody == null);
            // Bob's pen went with his avatar: the laser pen device goes without touching it.
            Assert.DoesNotContain(app.Log, l => l.StartsWith("MissingReferenceException: The object of type 'LineRenderer'"));
        }

        [Fact]
        public void BobsAvatarsEyesTurnToAnnWhenSheIsInFrontOfIt()
        {
            // Bob's client joins with the default (look-at) eye tracking of his avatar.
            VRMeetingMultiplayerManager bob = VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst(() => VRMeetingDataManager.instance.UsersData.SetMyEyeTrackingType(LanneVo.EyeTrackingType.DefaultEyeTracking));

            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.SelfAvatar != null && avatars.OtherPlayersAvatars.ContainsKey("bob"), 600), "avatars not made");
            LanneVo.LanneVoController bobs = avatars.OtherPlayersAvatars["bob"].avatarController;
            Assert.True(UnityHost.RunUntil(() => bobs.VrLookAtIK.enabled, 100), "no look-at eyes");

            // Bob's client sends his pose each frame (his avatar is driven only then); Ann steps in front of his avatar:
            // its eyes turn to her head. Behind him they turn away.
            Action<int> bobStands = frames => BobSendsHisHead(bob, new Vector3(0f, 1.6f, 0f), frames);
            bobStands(2);
            Transform annHead = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            annHead.position = bobs.FinalHmd.position + bobs.FinalHmd.forward;
            bobStands(60);
            Assert.Equal(annHead.position, bobs.EyeFocusPosition);
            Assert.True(bobs.EyeFocusWeight > 0.9f, "eyes not on ann: " + bobs.EyeFocusWeight);

            annHead.position = bobs.FinalHmd.position - bobs.FinalHmd.forward;
            bobStands(60);
            Assert.True(bobs.EyeFocusWeight < 0.5f, "eyes still on ann: " + bobs.EyeFocusWeight);
        }

        [Fact]
        public void BobsTrackedHandShowsRaisedWhileHisClientSendsItAndGoesBackToHisControllerWhenLowered()
        {
            VRMeetingMultiplayerManager bob = VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst();
            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.SelfAvatar != null && avatars.OtherPlayersAvatars.ContainsKey("bob"), 600), "avatars not made");
            Transform bobsHand = avatars.OtherPlayersAvatars["bob"].rightController;

            // Bob's client sends his pose each frame, with his tracked right hand raised while it is seen (as his avatar
            // manager does), then without it: he lowered it and holds his controller.
            var palm = new VRMeeting.Data.AvatarHandPoseData { palmPosition = new Vector3(1f, 2f, 1f), handRayPosition = new Vector3(1f, 2f, 1f) };
            var controller = new TransformData(new Vector3(0.3f, 0.9f, 0.2f), Quaternion.identity, Vector3.one);
            foreach (bool raised in new[] { true, false })
            {
                for (int i = 0; i < 60; i++)
                {
                    var custom = raised ? new System.Collections.Generic.Dictionary<string, object> { { "RightHandPose", palm } } : null;
                    var message = new MultiplayerSyncPlayerTransformMessage("bob", new TransformData(), new TransformData(new Vector3(0f, 1.6f, 0f), Quaternion.identity, Vector3.one), controller, null, custom);
                    bob.SendMessageUnreliable(new MessageInfo(NetworkTargets.OTHERS, 41, message.PackDataToBytes()));
                    UnityHost.Run(1);
                }
                Assert.True(raised == bobsHand.position.y > 1.5f, (raised ? "hand not raised: " : "hand still raised: ") + bobsHand.position);
            }
        }

        [Fact]
        public void AnAvatarTheServiceDoesNotHoldGivesTheCodesStatusAndThePresetAvatar()
        {
            // Bob's client joins wearing a custom avatar the avatar service does not hold.
            VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst(() => VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = "987654321");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "token";

            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.OtherPlayersAvatars.ContainsKey("bob") && avatars.OtherPlayersAvatars["bob"].avatarObj != null, 600), "bob's avatar not made");
            Assert.Contains(app.Log, l => l.Contains("Fallback to generate default avatar") && l.Contains("does not exist"));
        }

        [Fact]
        public void BobsOwnStylizedAvatarWithoutItsFaceGivesTheStylizedGeneratorsMessageAndThePresetAvatar()
        {
            // Bob's own stylized avatar in the avatar service, its face (the binary data) never uploaded.
            VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst(() => UploadBobsOwnAvatar(new LanneVo.AvatarData.LanneVoModelData { gender = 1 }, null));
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-token";

            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.OtherPlayersAvatars.ContainsKey("bob") && avatars.OtherPlayersAvatars["bob"].avatarObj != null, 600), "bob's avatar not made");
            Assert.Contains(app.Log, l => l.Contains("Fallback to generate default avatar") && l.Contains("SetFacialDecoration failed!"));
        }

        [Fact]
        public void BobSittingShowsHisAvatarSittingOnAChairUnderIt()
        {
            // Bob's client joins sitting (his avatar's pose state in his player information).
            VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst(() => VRMeetingDataManager.instance.UsersData.SetMyAvatarPoseState(LanneVo.AvatarPoseState.SitState));

            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.OtherPlayersAvatars.ContainsKey("bob") && avatars.OtherPlayersAvatars["bob"].avatarObj != null, 600), "bob's avatar not made");
            LanneVo.LanneVoController bobs = avatars.OtherPlayersAvatars["bob"].avatarController;
            Assert.True(UnityHost.RunUntil(() => bobs.AvatarPoseState == LanneVo.AvatarPoseState.SitState || bobs.AvatarPoseState == LanneVo.AvatarPoseState.SitIdleState, 600), "not sitting: " + bobs.AvatarPoseState);
            GameObject chair = bobs.GetComponent<LanneVo.LanneVoPoseModifier>().ChairContainer.ChairObj;
            Assert.NotNull(chair);
            Assert.Equal(bobs.transform.position, chair.transform.position);
        }

        [Fact]
        public void BobsOwnAvatarFromTheServiceIsMadeWithItsFaceAndEyesItsGlassesAndHairOnItsHeadAndItsBodyShape()
        {
            // Bob's own avatar in the avatar service, with the glasses, clothes, body shape, skin colour and face (its binary data)
            // his avatar creator gave it; the glasses' and clothes' models are in the local avatar assets (the test supplies them:
            // the clothing models are not in the tree).
            VRMeetingMultiplayerManager bob = VRMeeting.Tests.Multiplayer.RoomFlowTests.BobInTheRoomFirst(() =>
            {
                TextAsset ids = Resources.Load<TextAsset>("AvatarPrefabs/avatar_deco_id_path");
                Resources.Register("AvatarPrefabs/avatar_deco_id_path", new TextAsset(ids.text.TrimEnd('}') + ",\"glasses_01\":\"AvatarPrefabs/Glasses/\","
                    + "\"upperbody_male_id_9\":\"AvatarPrefabs/Top/\",\"lowerbody_male_id_6\":\"AvatarPrefabs/Pants/\",\"hair_01\":\"AvatarPrefabs/Hair/\"}"));
                RegisterBodyPart("Top", "Upper.");
                RegisterBodyPart("Pants", "Lower.");
                Resources.Register("AvatarPrefabs/Glasses/deco_settings", new TextAsset("{\"ModelLod1Path\":\"glasses_01\"}"));
                GameObject glasses = UnityHost.NewPrefab("glasses_01");
                var marker = glasses.AddComponent<LanneVo.Model.ModelPrefabStructureMarker>();
                marker.boneRoot = new GameObject("GlassesBone").transform;
                marker.boneRoot.SetParent(glasses.transform, false);
                marker.modelRoot = new GameObject("GlassesModel").transform;
                marker.modelRoot.SetParent(glasses.transform, false);
                new GameObject("Lens").AddComponent<MeshRenderer>().transform.SetParent(marker.modelRoot, false);
                Resources.Register("AvatarPrefabs/Glasses/glasses_01", glasses);
                // A hair (its model root gives its place on the hair bone, its renderer root holds its renderer).
                Resources.Register("AvatarPrefabs/Hair/deco_settings", new TextAsset("{\"ModelLod1Path\":\"hair_01\"}"));
                GameObject hair = UnityHost.NewPrefab("hair_01");
                var hairMarker = hair.AddComponent<LanneVo.Model.ModelPrefabStructureMarker>();
                hairMarker.modelRoot = new GameObject("HairModel").transform;
                hairMarker.modelRoot.SetParent(hair.transform, false);
                hairMarker.modelRoot.localPosition = new Vector3(0f, 0.1f, 0f);
                hairMarker.rendererRoot = new GameObject("HairRenderers").transform;
                hairMarker.rendererRoot.SetParent(hair.transform, false);
                new GameObject("Hair").AddComponent<SkinnedMeshRenderer>().transform.SetParent(hairMarker.rendererRoot, false);
                Resources.Register("AvatarPrefabs/Hair/hair_01", hair);

                UploadBobsOwnAvatar(new LanneVo.AvatarData.LanneVoModelData { gender = 1, glassesStyle = "glasses_01", hairStyle = "hair_01", skinColor = "FFE0BD", skinTone = "FFE0BD",
                    upperBodyStyle = "upperbody_male_id_9", lowerBodyStyle = "lowerbody_male_id_6", bodyTypeFatRate = -40f, bodyTypeMuscleRate = 30f },
                    new Texture2D(64, 64).EncodeToPNG());
            });
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-token";

            // Ann's program makes Bob's avatar from his avatar data: the glasses are on its model, their bones on its head.
            VRMeeting.Tests.Viewer.SafeZoneTests.JoinTheMeetingRoom(app);
            VRMeetingAvatarManager avatars = VRMeetingAvatarManager.instance;
            Assert.True(UnityHost.RunUntil(() => avatars.OtherPlayersAvatars.ContainsKey("bob") && avatars.OtherPlayersAvatars["bob"].avatarObj != null, 600), "bob's avatar not made");
            GameObject bobs = avatars.OtherPlayersAvatars["bob"].avatarObj;
            var body = bobs.GetComponent<LanneVo.AvatarCreator.AvatarBase>();
            Transform worn = body.GetAvatarPartsModelRoot(LanneVo.AvatarCreator.AvatarPartsType.Glasses);
            Assert.True(worn != null && worn.parent == body.ModelRoot, "no glasses worn");
            Assert.Equal("Glasses_LOD1", worn.GetChild(0).name);
            // ... at the male offset.
            Assert.Equal(new Vector3(1.57f, -0.005f, 0f), bobs.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).Find("GlassesBone").localPosition);
            // His hair is on his head, at the prefab's place and the male scale.
            Transform hairWorn = body.GetAvatarPartsModelRoot(LanneVo.AvatarCreator.AvatarPartsType.Hair);
            Assert.True(hairWorn != null && hairWorn.parent == body.HeadBone, "no hair worn");
            Assert.Equal((new Vector3(0f, 0.1f, 0f), Vector3.one * 1.07f), (hairWorn.localPosition, hairWorn.localScale));
            // His face: the face texture his avatar creator uploaded, put on by the stylized generator with the face compute
            // shader (blank here: no GPU).
            Texture face = body.HeadModelRoot.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture;
            Assert.True(face != null && face.width == 64, "no face texture");
            // His eyes: the eye colour, put on both eyeballs by the stylized generator (over the blank eyeball texture).
            Texture eyes = body.LeftEyeRenderer.material.mainTexture;
            Assert.True(eyes != null && eyes == body.RightEyeRenderer.material.mainTexture, "no eye colour");
            // His body shape: skinny (a negative fat rate) and strong, on his top and his pants.
            foreach (var part in new[] { LanneVo.AvatarCreator.AvatarPartsType.UpperBody, LanneVo.AvatarCreator.AvatarPartsType.LowerBody })
            {
                SkinnedMeshRenderer clothes = body.GetAvatarPartsModelRoot(part).GetComponentInChildren<SkinnedMeshRenderer>();
                Assert.Equal(new[] { 0f, 40f, 30f }, new[] { clothes.GetBlendShapeWeight(0), clothes.GetBlendShapeWeight(1), clothes.GetBlendShapeWeight(2) });
            }
        }

        // A body part's settings and model (its renderer named NAME_LOD1, its mesh with the body type blend shapes) in the local avatar assets.
        /// <summary>Bob's own stylized avatar, with its face (the binary data) when given, in the avatar service as his avatar.</summary>
        private static void UploadBobsOwnAvatar(LanneVo.AvatarData.LanneVoModelData model, byte[] face)
        {
            var avatarData = VRMeetingAvatarCreatorManager.instance.GetComponent<LanneVo.AvatarData.AvatarDataManager>();
            LanneVo.AvatarData.LanneVoData annsOwn = avatarData.CurrentAvatarData;
            avatarData.CurrentAvatarData = new LanneVo.AvatarData.LanneVoData(LanneVo.AvatarCreator.AvatarType.Stylized,
                new LanneVo.AvatarData.LanneVoIndexWithModelData(-1, model));
            bool uploaded = false;
            avatarData.UploadCurrentAvatarData("bob-token", () => uploaded = true, e => throw new Exception(e));
            Assert.True(UnityHost.RunUntil(() => uploaded, 600));
            if (face != null)
            {
                avatarData.CurrentAvatarData.BinaryData = face;
                bool faceSent = false;
                avatarData.UploadAvatarBinaryData("bob-token", "face.png", avatarData.CurrentAvatarData, d => faceSent = true, e => throw new Exception(e));
                Assert.True(UnityHost.RunUntil(() => faceSent, 600));
            }
            VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId = avatarData.CurrentAvatarData.Id.Value.ToString();
            avatarData.CurrentAvatarData = annsOwn;
        }

        internal static void RegisterBodyPart(string name, string prefix)
        {
            Resources.Register("AvatarPrefabs/" + name + "/deco_settings", new TextAsset("{\"ModelLod1Path\":\"" + name + "\"}"));
            GameObject part = UnityHost.NewPrefab(name);
            Transform renderers = new GameObject(name + "Renderers").transform;
            renderers.SetParent(part.transform, false);
            var mesh = new Mesh();
            foreach (string shape in new[] { "BodyType_Fat", "BodyType_Skinny", "BodyType_Strong" })
            {
                mesh.AddBlendShapeFrame(prefix + shape, 100f, null, null, null);
            }
            var renderer = new GameObject(name + "_LOD1").AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMesh = mesh;
            renderer.transform.SetParent(renderers, false);
            part.AddComponent<LanneVo.Model.ModelPrefabStructureMarker>().rendererRoot = renderers;
            Resources.Register("AvatarPrefabs/" + name + "/" + name, part);
        }
    }
}
#endif
