/*
 * Adds the avatar decorator to the creator object and shares it with the creator manager and the
 * generator. It then registers the resources the decorator reads: the clothes id table as JSON
 * with every path empty, an empty NFT table, the face compute shader and two blank eyeball
 * textures.
 */
using System.Collections.Generic;
using LanneVo.AvatarCreator;
using LanneVo.AvatarCreator.AssetProvider;
using LanneVo.AvatarCreator.Decorator;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The avatar creator's decorator (dresses the avatars the generator makes) over the local avatar assets, and
    /// the assets' id table: the preset clothes ids (upper body 0..8, lower body 0..5 of each gender) are known, their
    /// models are not in this build (an id without a model path leaves that part undressed, as the table allows).
    /// </summary>
    public static class AvatarClothes
    {
        public static void Equip(GameObject creatorObj)
        {
            AvatarDecorator decorator = creatorObj.AddComponent<AvatarDecorator>();
            // One decorator instance is created and given its asset provider before the type
            // decorator is set up. It is then wired into both managers, so they share it.
            decorator.InitializeAssetProvider(creatorObj.AddComponent<AvatarLocalAssetProvider>(), null, null);
            decorator.InitAvatarTypeDecorator();
            VRMeetingStart.Wire(creatorObj.GetComponent<AvatarCreatorManager>(), "decorator", decorator);
            VRMeetingStart.Wire(creatorObj.GetComponent<AvatarGenerator>(), "decorator", decorator);

            var ids = new List<string>();
            foreach (string gender in new[] { "male", "female" })
            {
                for (int i = 0; i <= 8; i++)
                {
                    // Each entry is one JSON pair with an empty path, for example
                    // "upperbody_female_id_3":"".
                    ids.Add("\"upperbody_" + gender + "_id_" + i + "\":\"\"");
                }
                for (int i = 0; i <= 5; i++)
                {
                    ids.Add("\"lowerbody_" + gender + "_id_" + i + "\":\"\"");
                }
                ids.Add("\"feet_" + gender + "_id_0\":\"\"");
                // The other shoes of the shoes menu (sneakers, boots).
                ids.Add("\"feet_" + gender + "_id_1\":\"\",\"feet_" + gender + "_id_2\":\"\"");
            }
            // The entries are joined with commas inside braces into one JSON object, which is
            // wrapped in a TextAsset and registered under the path the decorator loads.
            Resources.Register("AvatarPrefabs/avatar_deco_id_path", new TextAsset("{" + string.Join(",", ids) + "}"));
            Resources.Register("AvatarPrefabs/avatar_nft_deco_id_path", new TextAsset("{}"));
            // The compute shader the decorator composes a stylized avatar's face texture with (skin, beard, brows, make-up, lips).
            Resources.Register("ComputeShader/FaceTextureCreation", new ComputeShader { name = "FaceTextureCreation" });
            // The eyeball texture and its colour mask, which the stylized generator puts the eye colour on with (blank: the art
            // is not in the tree).
            Resources.Register("AvatarTextures/Eyeball/EyeballWhite", new Texture2D(4, 4));
            Resources.Register("AvatarTextures/Eyeball/EyeballMask", new Texture2D(4, 4));
        }
    }
}
