/*
 * Builds an avatar from data in two steps. GenerateAvatar checks its inputs, copies the body
 * prefab and starts a coroutine. Generate then makes the stylized face if one is needed and
 * dresses the copy through the decorator. Results arrive only through the callbacks: onFailed with
 * a message, or onSucceeded with the finished AvatarBase, which outlives scene loads.
 */
using System;
using System.Collections;
using LanneVo.AvatarCreator.Decorator;
using LanneVo.AvatarCreator.Generator;
using LanneVo.AvatarData;
using UnityEngine;

namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// Makes an avatar in the scene from its data: a copy of the avatar body prefab (skeleton, animator, controller), a
    /// stylized avatar's face made by the stylized generator, dressed by the decorator with the data's hair, glasses,
    /// upper body, lower body, feet and body shape.
    /// </summary>
    public class AvatarGenerator : MonoBehaviour
    {
        [SerializeField] private AvatarBase avatarBodyPrefab;
        [SerializeField] private AvatarDecorator decorator;

        /// <summary>
        /// Input errors are reported before anything is created and before this method returns.
        /// After that, the result comes later from the coroutine, which stops if this component's
        /// GameObject is disabled or destroyed.
        /// </summary>
        public void GenerateAvatar(LanneVoData avatarData, AvatarGenerateLod generateLod, Action<AvatarBase> onSucceeded, Action<string> onFailed)
        {
            if (avatarData == null || avatarData.ModelData == null)
            {
                onFailed?.Invoke("No avatar data to generate.");
                return;
            }
            // The body prefab must carry a LanneVoController, because its avatar data is used to
            // find the head on the copy.
            if (avatarBodyPrefab == null || avatarBodyPrefab.GetComponent<LanneVoController>() == null)
            {
                onFailed?.Invoke("No avatar body prefab.");
                return;
            }
            AvatarBase avatarBase = Instantiate(avatarBodyPrefab);
            // The avatar managers destroy their avatars themselves: the one made in the lobby goes on into the room.
            DontDestroyOnLoad(avatarBase.gameObject);
            // Set before dressing, because the decorator reads GeneratedLod to choose which LOD
            // models to load.
            avatarBase.GeneratedLod = generateLod;
            avatarBase.gameObject.SetActive(true);
            // The controller finds the head bone of the copy (the prefab's references point into the prefab).
            avatarBase.GetComponent<LanneVoController>().AvatarData.DetectHead(avatarBase.transform);
            // The coroutine runs on this generator, not on the avatar copy.
            StartCoroutine(Generate(avatarData, avatarBase, onSucceeded, onFailed));
        }

        private IEnumerator Generate(LanneVoData avatarData, AvatarBase avatarBase, Action<AvatarBase> onSucceeded, Action<string> onFailed)
        {
            // A stylized avatar's face: the stylized generator composes its face texture (skin, beard, brows, make-up, lips),
            // puts the data's blend shapes on the head and the eye colour and eye position on the eyes.
            if (avatarData.DataType == AvatarType.Stylized && decorator != null)
            {
                string failure = null;
                // Yielding the nested enumerator runs it to the end inside this coroutine. Its
                // failure message comes back through the lambda.
                yield return new StylizedAvatarGenerator().GenerateAvatar(avatarBase, decorator, avatarData, null, message => failure = message);
                if (failure != null)
                {
                    // The copy is marked DontDestroyOnLoad, so it is destroyed here to leave
                    // nothing behind when the face fails.
                    Destroy(avatarBase.gameObject);
                    onFailed?.Invoke(failure);
                    yield break;
                }
            }
            // The parts the data names are put on the body (a preset body wears what its prefab has).
            LanneVoModelData modelData = avatarData.ModelData.CustomizationData;
            if (decorator != null)
            {
                // An empty style skips that part and leaves whatever the body prefab already
                // wears.
                if (!string.IsNullOrEmpty(modelData.hairStyle))
                {
                    decorator.SetHair(avatarBase, modelData);
                }
                if (!string.IsNullOrEmpty(modelData.glassesStyle))
                {
                    decorator.SetGlasses(avatarBase, modelData);
                }
                if (!string.IsNullOrEmpty(modelData.upperBodyStyle))
                {
                    decorator.SetUpperbody(avatarBase, modelData);
                }
                if (!string.IsNullOrEmpty(modelData.lowerBodyStyle))
                {
                    decorator.SetLowerbody(avatarBase, modelData);
                }
                if (!string.IsNullOrEmpty(modelData.feetStyle))
                {
                    decorator.SetFeet(avatarBase, modelData);
                }
                // The body shape (the data's fat/thin and muscle rates), as the decorator's GenerateAllParts ends: on the
                // head and the worn upper and lower body.
                if (avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.UpperBody) != null && avatarBase.GetAvatarPartsModelRoot(AvatarPartsType.LowerBody) != null)
                {
                    decorator.SetFatThinAndMuscleRateFromData(avatarBase, modelData);
                }
            }
            // Also reached when there is no decorator; the caller then gets an undressed copy.
            onSucceeded?.Invoke(avatarBase);
        }
    }
}
