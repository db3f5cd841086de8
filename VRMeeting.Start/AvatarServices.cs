#if AVATAR_ROOM
// Built while VRMeetingAvatarManager.cs is in the build: VRMeeting.Start.csproj defines AVATAR_ROOM then.
using AvatarService;
using LanneVo;
using LanneVo.AvatarCreator;
using LanneVo.AvatarData;
using LanneVo.Networking;
using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.Menu;
using VRMeeting.SavedData;

namespace VRMeeting.Start
{
    /// <summary>
    /// The avatar part of the first scene: the avatar service (the loopback stand-in), the avatar creator with the
    /// avatar body prefab and the preset avatars, the avatar managers, and the avatar menus of the common prefabs.
    /// </summary>
    public static class AvatarServices
    {
        private static AvatarServiceHost service;

        public static void AddTo(GameObject root)
        {
            if (service == null)
            {
                service = AvatarServiceHost.Start();
                service.AccountOfToken = CommonComponent.SocialManager.instance.AccountOfToken;
            }
            GameObject creatorObj = new GameObject("AvatarCreator");
            creatorObj.transform.SetParent(root.transform, false);
            ServerUrlSettingsWithSelection settings = creatorObj.AddComponent<ServerUrlSettingsWithSelection>();
            settings.urlSettingsProduction = new TextAsset("{\"url_avatar_data_api_base\":\"" + service.ApiBase + "\"}");
            LanneVo.Networking.WebRequestManager web = creatorObj.AddComponent<LanneVo.Networking.WebRequestManager>();
            ViveServerAvatarService server = creatorObj.AddComponent<ViveServerAvatarService>();
            server.serverUrlSettings = settings;
            server.webRequestManager = web;
            ViveDownloadService download = creatorObj.AddComponent<ViveDownloadService>();
            download.webRequestManager = web;
            AvatarGenerator generator = creatorObj.AddComponent<AvatarGenerator>();
            VRMeetingStart.Wire(generator, "avatarBodyPrefab", CreateAvatarBody());
            AvatarCalibrationTables.Register(generator);
            AvatarCreatorManager creator = creatorObj.AddComponent<AvatarCreatorManager>();
            VRMeetingStart.Wire(creator, "generator", generator);
            VRMeetingAvatarCreatorManager vrCreator = creatorObj.AddComponent<VRMeetingAvatarCreatorManager>();
            VRMeetingStart.Wire(vrCreator, "avatarCreatorManager", creator);
            VRMeetingStart.Wire(vrCreator, "avatarDataManager", creatorObj.AddComponent<AvatarDataManager>());
            VRMeetingStart.Wire(vrCreator, "serverAvatarService", server);
            VRMeetingStart.Wire(vrCreator, "downloadService", download);
            // The first preset avatar (the default one), a male body.
            VRMeetingStart.Wire(vrCreator, "presetAvatarDataList", new[] { new TextAsset("{\"gender\":1}") });

            root.AddComponent<VRMeetingUserActivityDetector>();
            root.AddComponent<Multiplayer.VRMeetingMultiplayerAvatarManager>();
            // The avatar manager sets the SDK's chair and effect prefabs from the init prefabs when it starts.
            UnityHost.When(() => VRMeetingPrefabManager.instance != null && VRMeetingPrefabManager.instance.InitPrefab != null,
                () => root.AddComponent<VRMeetingAvatarManager>());

            // The avatar setup states' menus (the prefab manager's menu prefabs).
            VRMeetingPrefabManager.MenuPrefabs menus = root.GetComponent<VRMeetingPrefabManager>().MenuPrefabsCategory;
            // Each with a VR button per handler (per value of a handler taking one), named for it.
            HeightInformationMenuController height = menus.heightInformationMenuPrefab.AddComponent<HeightInformationMenuController>();
            VRMeetingStart.WireClicks(Buttons(menus.heightInformationMenuPrefab, "heightTextbox", "confirmBtn", "metricBtn", "imperialBtn"),
                ("heightTextbox", height.OnHeightTextboxClicked), ("confirmBtn", height.OnConfirmBtnClick));
            VRMeetingStart.WireClick(menus.heightInformationMenuPrefab, "metricBtn", height.OnUnitBtnClick, CalibrationUnit.Metric);
            VRMeetingStart.WireClick(menus.heightInformationMenuPrefab, "imperialBtn", height.OnUnitBtnClick, CalibrationUnit.Imperial);
            CalibrationMenuController calibration = menus.calibrationMenuPrefab.AddComponent<CalibrationMenuController>();
            VRMeetingStart.WireClicks(Buttons(menus.calibrationMenuPrefab, "confirmBtn", "skipBtn", "cancelBtn"),
                ("confirmBtn", calibration.OnConfirmBtnClick), ("skipBtn", calibration.OnSkipBtnClick), ("cancelBtn", calibration.OnCancelBtnClick));
            PoseSelectionMenuController pose = menus.poseSelectionMenuPrefab.AddComponent<PoseSelectionMenuController>();
            VRMeetingStart.WireClicks(Buttons(menus.poseSelectionMenuPrefab, "standingPoseBtn", "sittingPoseBtn"),
                ("standingPoseBtn", pose.OnStandingPoseBtnClick), ("sittingPoseBtn", pose.OnSittingPoseBtnClick));
            menus.avatarMirrorPrefab.AddComponent<VRMeetingMirror>();
            // The two preset avatars (a man and a woman, NewLobbyAvatarPrefabs) and a palette of three colours.
            AvatarSelectionMenuController avatars = menus.avatarSelectionMenuPrefab.AddComponent<AvatarSelectionMenuController>();
            VRMeetingStart.WireClicks(Buttons(menus.avatarSelectionMenuPrefab, "confirmBtn", "backBtn", "avatarBtn0", "avatarBtn1", "whiteBtn", "redBtn", "blueBtn"),
                ("confirmBtn", avatars.OnConfirmBtnClick), ("backBtn", avatars.OnBackBtnClick));
            VRMeetingStart.WireClick(menus.avatarSelectionMenuPrefab, "avatarBtn0", avatars.SelectAvatar, 0);
            VRMeetingStart.WireClick(menus.avatarSelectionMenuPrefab, "avatarBtn1", avatars.SelectAvatar, 1);
            VRMeetingStart.WireClick(menus.avatarSelectionMenuPrefab, "whiteBtn", avatars.OnColorBtnClick, Color.white);
            VRMeetingStart.WireClick(menus.avatarSelectionMenuPrefab, "redBtn", avatars.OnColorBtnClick, Color.red);
            VRMeetingStart.WireClick(menus.avatarSelectionMenuPrefab, "blueBtn", avatars.OnColorBtnClick, Color.blue);
            GameObject avatarSelect = root.GetComponent<VRMeetingPrefabManager>().NewLobbyMenuPrefabsCategory.avatarSelectPrefab;
            avatarSelect.AddComponent<RectTransform>();
            avatarSelect.AddComponent<NewLobby.NewLobbyAvatarCreatorMenuController>();

            CommonPrefabSettings common = Resources.Load<CommonPrefabSettings>("PrefabSettings/CommonPrefabSettings");
            common.TBDPrefabsCategory.avatarLoadingMenuPrefab.AddComponent<AvatarLoadingBoardMenuController>();
            common.MenuPrefabsCategory.nameCardPrefab.AddComponent<NameCardController>();
            GameObject nameCardView = new GameObject("NameCardView");
            nameCardView.transform.SetParent(common.MenuPrefabsCategory.nameCardPrefab.transform, false);
            nameCardView.AddComponent<NameCardView>();
        }

        /// <summary>Adds the menu's VR buttons (children named as given); returns the menu's transform, their holder.</summary>
        internal static Transform Buttons(GameObject menu, params string[] names)
        {
            foreach (string name in names)
            {
                GameObject button = new GameObject(name);
                button.transform.SetParent(menu.transform, false);
                VRMeetingStart.Button(button);
            }
            return menu.transform;
        }

        /// <summary>The avatar body prefab: a humanoid skeleton (bones named as the humanoid bones), its animator,
        /// AvatarBase and LanneVoController.</summary>
        private static AvatarBase CreateAvatarBody()
        {
            GameObject root = UnityHost.NewPrefab("AvatarBody");
            Transform hips = Bone("Hips", root.transform, 0f, 1f, 0f);
            Transform chest = Bone("Chest", Bone("Spine", hips, 0f, 0.1f, 0f), 0f, 0.15f, 0f);
            Transform head = Bone("Head", Bone("Neck", Bone("UpperChest", chest, 0f, 0.15f, 0f), 0f, 0.1f, 0f), 0f, 0.1f, 0f);
            Transform leftEye = Bone("LeftEye", head, -0.03f, 0.1f, 0.08f);
            Transform rightEye = Bone("RightEye", head, 0.03f, 0.1f, 0.08f);
            foreach (string side in new[] { "Left", "Right" })
            {
                float x = side == "Left" ? -1f : 1f;
                Transform foot = Bone(side + "Foot", Bone(side + "LowerLeg", Bone(side + "UpperLeg", hips, 0.1f * x, -0.05f, 0f), 0f, -0.45f, 0f), 0f, -0.42f, 0f);
                Bone(side + "Toes", foot, 0f, -0.05f, 0.12f);
                Transform upperArm = Bone(side + "UpperArm", Bone(side + "Shoulder", chest, 0.05f * x, 0.2f, 0f), 0.12f * x, 0f, 0f);
                Transform hand = Bone(side + "Hand", Bone(side + "LowerArm", upperArm, 0.28f * x, 0f, 0f), 0.25f * x, 0f, 0f);
                Bone(side + "MiddleProximal", hand, 0.05f * x, 0f, 0f);
            }
            root.AddComponent<Animator>();
            AvatarBase avatarBase = root.AddComponent<AvatarBase>();
            // The model: the head model's skinned mesh (with the material its face texture goes on, and its mesh, whose blend
            // shapes the body shape looks up) is the skeleton the decorator binds clothes to.
            Transform modelRoot = Bone("Model", root.transform, 0f, 0f, 0f);
            Transform headModel = Bone("HeadModel", modelRoot, 0f, 0f, 0f);
            SkinnedMeshRenderer headMesh = Bone("HeadMesh", headModel, 0f, 0f, 0f).gameObject.AddComponent<SkinnedMeshRenderer>();
            headMesh.sharedMaterial = new Material(Shader.Find("Standard"));
            // Its mesh is blank (the head model is not in the tree), with vertices up to the highest eye corner index, 1649, that
            // the stylized generator places the eyes between.
            headMesh.sharedMesh = new Mesh { vertices = new Vector3[1650] };
            // The model's LOD group (one level here): the decorator adds the renderers of the parts it puts on.
            modelRoot.gameObject.AddComponent<LODGroup>().SetLODs(new[] { new LOD(0.5f, new Renderer[0]) });
            VRMeetingStart.Wire(avatarBase, "modelRoot", modelRoot);
            VRMeetingStart.Wire(avatarBase, "headModelRoot", headModel);
            VRMeetingStart.Wire(avatarBase, "jawModelRoot", Bone("JawModel", modelRoot, 0f, 0f, 0f));
            VRMeetingStart.Wire(avatarBase, "hipsBone", hips);
            // The eyes (their bones and their eyeballs' renderers, whose material takes the eye colour).
            VRMeetingStart.Wire(avatarBase, "leftEyeBone", leftEye);
            VRMeetingStart.Wire(avatarBase, "rightEyeBone", rightEye);
            VRMeetingStart.Wire(avatarBase, "leftEyeRenderer", Eyeball(leftEye));
            VRMeetingStart.Wire(avatarBase, "rightEyeRenderer", Eyeball(rightEye));
            // The head bone and its top, which worn glasses (and hair) hang on; the head bone is the hair's bone root too.
            VRMeetingStart.Wire(avatarBase, "headBone", head);
            VRMeetingStart.Wire(avatarBase, "headTopBone", Bone("HeadTop", head, 0f, 0.2f, 0f));
            VRMeetingStart.Wire(avatarBase, "hairBoneRoot", head);
            avatarBase.Type = AvatarType.Stylized;
            LanneVoController controller = root.AddComponent<LanneVoController>();
            controller.AvatarData.EyeCenterOffset = new Vector3(0f, 0.1f, 0.08f);
            return avatarBase;
        }

        private static Renderer Eyeball(Transform eye)
        {
            MeshRenderer eyeball = eye.gameObject.AddComponent<MeshRenderer>();
            eyeball.sharedMaterial = new Material(Shader.Find("Standard"));
            return eyeball;
        }

        private static Transform Bone(string name, Transform parent, float x, float y, float z)
        {
            Transform bone = new GameObject(name).transform;
            bone.SetParent(parent, false);
            bone.localPosition = new Vector3(x, y, z);
            return bone;
        }
    }
}
#endif
