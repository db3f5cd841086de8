using System;
using LanneVo.AvatarCreator.Decorator;
using LanneVo.AvatarData;
using UnityEngine;

namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// Makes an avatar in the scene from its data: a copy of the avatar body prefab (skeleton, animator, controller),
    /// dressed by the decorator with the data's skin, hair, upper body, lower body and feet.
    /// </summary>
    public class AvatarGenerator : MonoBehaviour
    {
        [SerializeField] private AvatarBase avatarBodyPrefab;
        [SerializeField] private AvatarDecorator decorator;

        public void GenerateAvatar(LanneVoData avatarData, AvatarGenerateLod generateLod, Action<AvatarBase> onSucceeded, Action<string> onFailed)
        {
            if (avatarData == null || avatarData.ModelData == null)
            {
                onFailed?.Invoke("No avatar data to generate.");
                return;
            }
            if (avatarBodyPrefab == null || avatarBodyPrefab.GetComponent<LanneVoController>() == null)
            {
                onFailed?.Invoke("No avatar body prefab.");
                return;
            }
            AvatarBase avatarBase = Instantiate(avatarBodyPrefab);
            avatarBase.GeneratedLod = generateLod;
            avatarBase.gameObject.SetActive(true);
            if (decorator != null)
            {
                LanneVoModelData modelData = avatarData.ModelData.CustomizationData;
                decorator.SetSkinColor(avatarBase, modelData);
                decorator.SetHair(avatarBase, modelData);
                decorator.SetUpperbody(avatarBase, modelData);
                decorator.SetLowerbody(avatarBase, modelData);
                decorator.SetFeet(avatarBase, modelData);
            }
            onSucceeded?.Invoke(avatarBase);
        }
    }
}
