using System.Reflection;
using LanneVo.AvatarCreator;
using LanneVo.AvatarCreator.AssetProvider;
using LanneVo.AvatarCreator.Decorator;
using LanneVo.AvatarData;
using LanneVo.Model;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarDecorateTests
    {
        [Fact]
        public void DecorateAvatar_GlassesAndHairFromTheLocalAssetsAndTheBodyShapeFromTheModelData()
        {
            UnityHost.Reset();
            // The local assets: the id-to-folder record, the folder's settings and its glasses prefab (bone root and model root).
            Resources.Register("AvatarPrefabs/avatar_deco_id_path", new TextAsset("{\"glasses_01\":\"AvatarPrefabs/Glasses/\",\"hair_01\":\"AvatarPrefabs/Hair/\"}"));
            Resources.Register("AvatarPrefabs/Glasses/deco_settings", new TextAsset("{\"ModelLod1Path\":\"glasses_01\"}"));
            Resources.Register("AvatarPrefabs/avatar_nft_deco_id_path", new TextAsset("{}"));
            var glasses = UnityHost.NewPrefab("glasses_01");
            var marker = glasses.AddComponent<ModelPrefabStructureMarker>();
            marker.boneRoot = Child(glasses.transform, "GlassesBone");
            marker.modelRoot = Child(glasses.transform, "GlassesModel");
            Child(marker.modelRoot, "Lens").gameObject.AddComponent<MeshRenderer>();
            Resources.Register("AvatarPrefabs/Glasses/glasses_01", glasses);
            // A hair prefab (model, renderer and bone roots): its model root gives the hair's place on the hair bone, its renderer root holds the renderers.
            Resources.Register("AvatarPrefabs/Hair/deco_settings", new TextAsset("{\"ModelLod1Path\":\"hair_01\"}"));
            var hair = UnityHost.NewPrefab("hair_01");
            var hairMarker = hair.AddComponent<ModelPrefabStructureMarker>();
            hairMarker.modelRoot = Child(hair.transform, "HairModel");
            hairMarker.modelRoot.localPosition = new Vector3(0f, 0.1f, 0f);
            hairMarker.rendererRoot = Child(hair.transform, "HairRenderers");
            Child(hairMarker.rendererRoot, "Hair").gameObject.AddComponent<SkinnedMeshRenderer>();
            hairMarker.boneRoot = Child(hair.transform, "HairBones");
            Resources.Register("AvatarPrefabs/Hair/hair_01", hair);

            // A stylized avatar as the generator leaves it: model root with its LOD group, head, bones and body parts.
            var avatarBase = new GameObject("Avatar").AddComponent<AvatarBase>();
            avatarBase.Type = AvatarType.Stylized;
            avatarBase.GeneratedLod = AvatarGenerateLod.Lod1;
            Transform modelRoot = Child(avatarBase.transform, "Model");
            modelRoot.gameObject.AddComponent<LODGroup>().SetLODs(new[] { new LOD(0.5f, new Renderer[0]) });
            Transform headBone = Child(avatarBase.transform, "Head");
            Wire(avatarBase, "modelRoot", modelRoot);
            Wire(avatarBase, "headModelRoot", Child(modelRoot, "HeadModel"));
            Wire(avatarBase, "headBone", headBone);
            Wire(avatarBase, "headTopBone", Child(headBone, "HeadTop"));
            Wire(avatarBase, "hairBoneRoot", Child(headBone, "HairBone"));
            Mesh(Child(avatarBase.HeadModelRoot, "HeadMesh"), "Wolf3D.Face_Chubby");
            var upper = Mesh(Child(modelRoot, "UpperBody"), "Upper.BodyType_Fat", "Upper.BodyType_Skinny", "Upper.BodyType_Strong");
            var lower = Mesh(Child(modelRoot, "LowerBody"), "Lower.BodyType_Fat", "Lower.BodyType_Skinny", "Lower.BodyType_Strong");
            avatarBase.SetModelRootForAvatarParts(AvatarPartsType.UpperBody, upper.transform);
            avatarBase.SetModelRootForAvatarParts(AvatarPartsType.LowerBody, lower.transform);

            var decoratorObject = new GameObject("AvatarCreator");
            var decorator = decoratorObject.AddComponent<AvatarDecorator>();
            decorator.InitializeAssetProvider(decoratorObject.AddComponent<AvatarLocalAssetProvider>(), null, null);
            decorator.InitAvatarTypeDecorator();
            var model = new LanneVoModelData { gender = (int)AvatarGender.Male, glassesStyle = "glasses_01", hairStyle = "hair_01", bodyTypeFatRate = -40f, bodyTypeMuscleRate = 30f };

            // Glasses: the model goes under the model root, its bones on the head at the male offset.
            decorator.SetGlasses(avatarBase, model);
            Transform worn = modelRoot.Find("Glasses");
            Assert.NotNull(worn);
            Assert.Equal("Glasses_LOD1", worn.GetChild(0).name);
            Transform bones = headBone.Find("GlassesBone");
            Assert.Equal(new Vector3(1.57f, -0.005f, 0f), bones.localPosition);

            // Hair: its renderers are the avatar's hair, on the hair bone at the prefab's place and the male scale.
            decorator.SetHair(avatarBase, model);
            Transform hairWorn = avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.Hair);
            Assert.True(hairWorn != null && hairWorn.parent == headBone.Find("HairBone"), "the hair is not worn");
            Assert.Equal((new Vector3(0f, 0.1f, 0f), Vector3.one * 1.07f), (hairWorn.localPosition, hairWorn.localScale));

            // Body shape: a negative fat rate makes the body skinny; the muscle rate makes it strong.
            decorator.SetFatThinAndMuscleRateFromData(avatarBase, model);
            Assert.Equal(new[] { 0f, 40f, 30f }, new[] { upper.GetBlendShapeWeight(0), upper.GetBlendShapeWeight(1), upper.GetBlendShapeWeight(2) });
            Assert.Equal(40f, lower.GetBlendShapeWeight(1));
            UnityHost.Reset();
        }

        [Fact]
        public void GenerateStylizedAvatar_WithoutAFaceTextureFailsWithTheGeneratorsMessage()
        {
            UnityHost.Reset();
            var avatarBase = new GameObject("Avatar").AddComponent<AvatarBase>();
            avatarBase.Type = AvatarType.Stylized;
            Wire(avatarBase, "headModelRoot", Child(avatarBase.transform, "HeadModel"));
            Wire(avatarBase, "jawModelRoot", Child(avatarBase.transform, "JawModel"));
            Wire(avatarBase, "hipsBone", Child(avatarBase.transform, "Hips"));
            var decoratorObject = new GameObject("AvatarCreator");
            var decorator = decoratorObject.AddComponent<AvatarDecorator>();
            decorator.InitializeAssetProvider(decoratorObject.AddComponent<AvatarLocalAssetProvider>(), null, null);
            var data = new LanneVoData(AvatarType.Stylized, new LanneVoIndexWithModelData(new LanneVoModelData { gender = 1 }));
            string failure = null;
            AvatarBase generated = null;

            decorator.StartCoroutine(new LanneVo.AvatarCreator.Generator.StylizedAvatarGenerator()
                .GenerateAvatar(avatarBase, decorator, data, b => generated = b, m => failure = m));
            UnityHost.Run(3);

            Assert.Equal("SetFacialDecoration failed!", failure);
            Assert.Null(generated);
            UnityHost.Reset();
        }

        private static Transform Child(Transform parent, string name)
        {
            Transform child = new GameObject(name).transform;
            child.SetParent(parent, false);
            return child;
        }

        private static SkinnedMeshRenderer Mesh(Transform holder, params string[] blendShapes)
        {
            var mesh = new Mesh();
            foreach (var shape in blendShapes)
            {
                mesh.AddBlendShapeFrame(shape, 100f, null, null, null);
            }
            var renderer = holder.gameObject.AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMesh = mesh;
            return renderer;
        }

        /// <summary>Sets a reference the avatar prefab holds.</summary>
        private static void Wire(AvatarBase avatarBase, string field, Transform value)
        {
            typeof(AvatarBase).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(avatarBase, value);
        }
    }
}
