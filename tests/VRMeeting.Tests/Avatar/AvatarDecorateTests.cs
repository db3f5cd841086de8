using System.Reflection;
using LanneVo.AvatarCreator;
using LanneVo.AvatarCreator.AssetProvider;
using LanneVo.AvatarCreator.Decorator;
using LanneVo.AvatarData;
using UnityEngine;
using Xunit;

namespace VRMeeting.Tests.Avatar
{
    public class AvatarDecorateTests
    {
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

        /// <summary>Sets a reference the avatar prefab holds.</summary>
        private static void Wire(AvatarBase avatarBase, string field, Transform value)
        {
            typeof(AvatarBase).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(avatarBase, value);
        }
    }
}
