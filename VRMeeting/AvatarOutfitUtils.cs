/*
 * Converts between preset clothing id strings and an outfit kind and colour, all through TryParse
 * and the pants colour table. GetCorrespondingOutfitType classifies a top, and
 * GetCorrespondingOutfitColor reads a blazer's colour from the pants. The
 * GetCorrespondingOutfitIds overloads go the other way: the colour overload first moves the pants
 * to that colour, then the plain overload picks the matching top. Feet ids use a separate pattern
 * of their own.
 */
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

        // The feet style ids' number (feet_male_id_0: shoes).
        public enum FeetType
        {
            Shoes,
            Sneakers,
            Boots,
        }

        /// <summary>
        /// Anchored, so the whole id must be part, gender and number; upperbody_male_id_4 gives the
        /// groups upperbody, male and 4.
        /// </summary>
        private static readonly Regex StyleId = new Regex(@"^(upperbody|lowerbody)_(male|female)_id_(\d+)$");

        /// <summary>
        /// Indexed by the lower body number. Ids 0-2 and 3-5 form two groups, each in blue, black
        /// and grey.
        /// </summary>
        private static readonly OutfitColor[] PantsColors = { OutfitColor.Blue, OutfitColor.Black, OutfitColor.Grey, OutfitColor.Blue, OutfitColor.Black, OutfitColor.Grey };
        // The blazer (without tie, with tie) upper body ids of each colour.
        private static readonly int[] MaleBlazerIds = { 0, 1, 3, 5 };
        /// <summary>
        /// Indexed by the OutfitColor value; slot 0 goes unused because pants are never None.
        /// Female black and grey are swapped compared with male, so a female black blazer is id 5
        /// and a male black blazer is id 3.
        /// </summary>
        private static readonly int[] FemaleBlazerIds = { 0, 1, 5, 3 };

        private static bool TryParse(string styleId, string part, out bool isMale, out int id)
        {
            isMale = false;
            id = -1;
            Match match = StyleId.Match(styleId ?? "");
            // Null is read as empty and fails. A valid id of the other part, such as a lowerbody
            // id asked for as upperbody, also fails, leaving isMale false and id -1.
            if (!match.Success || match.Groups[1].Value != part)
            {
                return false;
            }
            isMale = match.Groups[2].Value == "male";
            id = int.Parse(match.Groups[3].Value);
            return true;
        }

        // The colour of the outfit worn: a blazer's is the pants colour; a shirt or casual top has none.
        public static OutfitColor GetCorrespondingOutfitColor(string upperBodyStyle, string lowerBodyStyle)
        {
            OutfitType outfitType = GetCorrespondingOutfitType(upperBodyStyle);
            bool isMale;
            int pantsId;
            // Only blazers get a colour, taken from the pants, and the top's gender is not
            // compared with the pants' gender. For example, upperbody_male_id_3 with
            // lowerbody_male_id_4 gives Black.
            if (outfitType == OutfitType.None || outfitType == OutfitType.MaleShirt || outfitType == OutfitType.FemaleShirt
                || outfitType == OutfitType.MaleCasual || outfitType == OutfitType.FemaleCasual
                || !TryParse(lowerBodyStyle, "lowerbody", out isMale, out pantsId) || pantsId >= PantsColors.Length)
            {
                return OutfitColor.None;
            }
            return PantsColors[pantsId];
        }

        // An outfit in a colour: the pants of the same cut in that colour, and the blazer going with them.
        public static void GetCorrespondingOutfitIds(string currentLowerBodyId, OutfitType outfitType, OutfitColor outfitColor, out string upperBodyId, out string lowerBodyId)
        {
            bool isMale;
            int pantsId;
            if (outfitColor != OutfitColor.None && TryParse(currentLowerBodyId, "lowerbody", out isMale, out pantsId) && pantsId < PantsColors.Length)
            {
                // Keeps the group of three and swaps the colour: the group's first id plus the
                // colour's offset. For example, id 4 with Grey gives 4 / 3 * 3 = 3, plus 3 - 1, so
                // lowerbody_male_id_5. With None, or with pants that cannot be parsed, the id goes
                // through unchanged.
                currentLowerBodyId = "lowerbody_" + (isMale ? "male" : "female") + "_id_" + (pantsId / 3 * 3 + (int)outfitColor - 1);
            }
            GetCorrespondingOutfitIds(currentLowerBodyId, outfitType, out upperBodyId, out lowerBodyId);
        }

        // The shoes of a feet style id ("feet_male_id_1": sneakers) and the id of a pair for an avatar's gender (0 female, 1 male).
        public static FeetType GetCorrespondingFeetType(string feetStyle)
        {
            Match match = Regex.Match(feetStyle ?? "", @"^feet_(male|female)_id_(\d+)$");
            int id = match.Success ? int.Parse(match.Groups[2].Value) : 0;
            // Both no match and numbers above 2 give Shoes; feet_female_id_7 is an example.
            return id <= (int)FeetType.Boots ? (FeetType)id : FeetType.Shoes;
        }

        public static string GetCorrespondingFeetId(int gender, FeetType feetType)
        {
            // Only 1 means male: (1, Boots) gives feet_male_id_2, while 0 or any other number
            // gives female.
            return "feet_" + (gender == 1 ? "male" : "female") + "_id_" + (int)feetType;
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
            // Ids 1-6 remain here: odd means no tie and even means a tie, so upperbody_female_id_6
            // is FemaleBlazerWithTie.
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
            // Relies on the enum order, in which the male kinds come right after None, and None
            // was already turned away above.
            bool outfitIsMale = outfitType <= OutfitType.MaleCasual;
            if (outfitIsMale != isMale)
            {
                return;
            }
            // The pants colour picks the blazer without a tie, and the tie version is the next id.
            // For example, male pants id 4 (Black) with MaleBlazerWithTie gives MaleBlazerIds[2] =
            // 3, plus 1, so upperbody_male_id_4. Shirts are always 0 and casual tops always 7.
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
