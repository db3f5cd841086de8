using System.Text.RegularExpressions;

namespace VRMeeting
{
    /// <summary>
    /// The preset outfits of the avatar clothes: an upper body id ("upperbody_male_id_4") is a shirt (0), a blazer
    /// without tie (1, 3, 5), a blazer with tie (2, 4, 6) or casual (7, 8); the blazers come in the colour of the
    /// pants, and a lower body id ("lowerbody_female_id_2") names the pants colour (0..5: blue, black, grey, blue,
    /// black, grey). The same table as the telemetry's suit type and colour.
    /// </summary>
    public static class AvatarOutfitUtils
    {
        public enum OutfitType
        {
            None,
            MaleShirt,
            MaleBlazerWithoutTie,
            MaleBlazerWithTie,
            MaleCasual,
            FemaleShirt,
            FemaleBlazerWithoutTie,
            FemaleBlazerWithTie,
            FemaleCasual,
        }

        public enum OutfitColor
        {
            None,
            Blue,
            Black,
            Grey,
        }

        public enum FeetType
        {
            Shoes,
            Sneakers,
            Boots,
        }

        private static readonly Regex StyleId = new Regex(@"^(upperbody|lowerbody)_(male|female)_id_(\d+)$");

        private static readonly OutfitColor[] PantsColors = { OutfitColor.Blue, OutfitColor.Black, OutfitColor.Grey, OutfitColor.Blue, OutfitColor.Black, OutfitColor.Grey };
        // The blazer (without tie, with tie) upper body ids of each colour.
        private static readonly int[] MaleBlazerIds = { 0, 1, 3, 5 };
        private static readonly int[] FemaleBlazerIds = { 0, 1, 5, 3 };

        private static bool TryParse(string styleId, string part, out bool isMale, out int id)
        {
            isMale = false;
            id = -1;
            Match match = StyleId.Match(styleId ?? "");
            if (!match.Success || match.Groups[1].Value != part)
            {
                return false;
            }
            isMale = match.Groups[2].Value == "male";
            id = int.Parse(match.Groups[3].Value);
            return true;
        }

        public static OutfitType GetCorrespondingOutfitType(string upperBodyStyle)
        {
            bool isMale;
            int id;
            if (!TryParse(upperBodyStyle, "upperbody", out isMale, out id) || id > 8)
            {
                return OutfitType.None;
            }
            if (id == 0)
            {
                return isMale ? OutfitType.MaleShirt : OutfitType.FemaleShirt;
            }
            if (id >= 7)
            {
                return isMale ? OutfitType.MaleCasual : OutfitType.FemaleCasual;
            }
            if (id % 2 == 1)
            {
                return isMale ? OutfitType.MaleBlazerWithoutTie : OutfitType.FemaleBlazerWithoutTie;
            }
            return isMale ? OutfitType.MaleBlazerWithTie : OutfitType.FemaleBlazerWithTie;
        }

        // The upper body of the outfit chosen to go with the pants worn (a blazer in their colour); the pants stay.
        // Both ids are empty when the pants are not a preset lower body of the outfit's gender.
        public static void GetCorrespondingOutfitIds(string currentLowerBodyId, OutfitType outfitType, out string upperBodyId, out string lowerBodyId)
        {
            upperBodyId = string.Empty;
            lowerBodyId = string.Empty;
            bool isMale;
            int pantsId;
            if (outfitType == OutfitType.None || !TryParse(currentLowerBodyId, "lowerbody", out isMale, out pantsId) || pantsId >= PantsColors.Length)
            {
                return;
            }
            bool outfitIsMale = outfitType <= OutfitType.MaleCasual;
            if (outfitIsMale != isMale)
            {
                return;
            }
            int blazerWithoutTie = (isMale ? MaleBlazerIds : FemaleBlazerIds)[(int)PantsColors[pantsId]];
            int upperId;
            switch (outfitType)
            {
                case OutfitType.MaleShirt:
                case OutfitType.FemaleShirt:
                    upperId = 0;
                    break;
                case OutfitType.MaleCasual:
                case OutfitType.FemaleCasual:
                    upperId = 7;
                    break;
                case OutfitType.MaleBlazerWithoutTie:
                case OutfitType.FemaleBlazerWithoutTie:
                    upperId = blazerWithoutTie;
                    break;
                default:
                    upperId = blazerWithoutTie + 1;
                    break;
            }
            string gender = isMale ? "male" : "female";
            upperBodyId = "upperbody_" + gender + "_id_" + upperId;
            lowerBodyId = currentLowerBodyId;
        }
    }
}
