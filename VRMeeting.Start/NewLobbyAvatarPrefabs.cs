/*
 * Fills the new lobby's avatar select prefab with three menus built entirely in code, and gives
 * the avatar creator its preset avatars. Fill first turns the preset JSON strings into TextAssets
 * for the creator and equips its clothes. It then builds the head menu, then the dresses menu,
 * which holds the outfit and feet menus, and finally the confirm button. Grid must run on a menu
 * before Icons, because Icons looks up the Content child that Grid creates. All icon slots share
 * one icon item prefab, and each icon sprite is a fresh 64 by 64 texture named after its icon.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.NewLobby;

namespace VRMeeting.Start
{
    /// <summary>
    /// The new lobby's avatar selection menu (the avatar select prefab) with its head menu (an icon per preset avatar
    /// and the custom avatar icon) and its dresses menu: the outfit menu (an icon per outfit, the blazers one per
    /// colour) over the shoes menu (an icon per pair), and the preset avatars of the scene: a man and a woman, each in
    /// a shirt and pants of the preset clothes.
    /// </summary>
    public static class NewLobbyAvatarPrefabs
    {
        /// <summary>
        /// One JSON string per preset. Their number sets how many head icons are made, named
        /// PresetAvatar0HeadIcon, PresetAvatar1HeadIcon and so on.
        /// </summary>
        private static readonly string[] PresetAvatars =
        {
            "{\"gender\":1,\"upperBodyStyle\":\"upperbody_male_id_0\",\"lowerBodyStyle\":\"lowerbody_male_id_1\",\"feetStyle\":\"feet_male_id_0\"}",
            "{\"gender\":0,\"upperBodyStyle\":\"upperbody_female_id_0\",\"lowerBodyStyle\":\"lowerbody_female_id_0\",\"feetStyle\":\"feet_female_id_0\"}",
        };

        /// <summary>
        /// An entry's gender comes from its place in the enum relative to MaleCasual, not from its
        /// place in this list.
        /// </summary>
        private static readonly AvatarOutfitUtils.OutfitType[] Outfits =
        {
            AvatarOutfitUtils.OutfitType.MaleShirt, AvatarOutfitUtils.OutfitType.MaleBlazerWithoutTie,
            AvatarOutfitUtils.OutfitType.MaleBlazerWithTie, AvatarOutfitUtils.OutfitType.MaleCasual,
            AvatarOutfitUtils.OutfitType.FemaleShirt, AvatarOutfitUtils.OutfitType.FemaleBlazerWithoutTie,
            AvatarOutfitUtils.OutfitType.FemaleBlazerWithTie, AvatarOutfitUtils.OutfitType.FemaleCasual,
        };

        /// <summary>
        /// Every blazer type gets one icon per colour listed here. The four blazer types times
        /// three colours give twelve icons, and with the four other types the outfit menu gets
        /// sixteen.
        /// </summary>
        private static readonly AvatarOutfitUtils.OutfitColor[] BlazerColors =
        {
            AvatarOutfitUtils.OutfitColor.Blue, AvatarOutfitUtils.OutfitColor.Black, AvatarOutfitUtils.OutfitColor.Grey,
        };

        public static void Fill(GameObject root)
        {
            // TextAsset's string constructor builds the assets in memory, so the presets need no
            // files.
            TextAsset[] presets = new TextAsset[PresetAvatars.Length];
            for (int i = 0; i < presets.Length; i++)
            {
                presets[i] = new TextAsset(PresetAvatars[i]);
            }
            VRMeetingAvatarCreatorManager avatarCreator = root.GetComponentInChildren<VRMeetingAvatarCreatorManager>(true);
            VRMeetingStart.Wire(avatarCreator, "presetAvatarDataList", presets);
            AvatarClothes.Equip(avatarCreator.gameObject);

            GameObject menu = root.GetComponent<VRMeetingPrefabManager>().NewLobbyMenuPrefabsCategory.avatarSelectPrefab;
            NewLobbyAvatarCreatorMenuController creator = menu.GetComponent<NewLobbyAvatarCreatorMenuController>();
            // Built once: the same object becomes the icon item prefab of all three menus and is
            // copied for the custom avatar icon.
            GameObject iconItem = IconItem();

            GameObject head = Menu(menu, "HeadSelectionMenu");
            NewLobbyHeadSelectionMenuView headView = head.AddComponent<NewLobbyHeadSelectionMenuView>();
            // Grid creates the Content child that Icons looks up on the next call but one, so this
            // order is required.
            Grid(headView, head);
            VRMeetingStart.Wire(headView, "menuRoot", head);
            NewLobbyHeadSelectionMenuController headMenu = head.AddComponent<NewLobbyHeadSelectionMenuController>();
            Icons(headMenu, head, iconItem);
            // Sized from presets, so head icons and preset avatars stay one to one.
            var heads = new NewLobbyHeadSelectionMenuController.AvatarHeadIconData[presets.Length];
            for (int i = 0; i < heads.Length; i++)
            {
                heads[i] = new NewLobbyHeadSelectionMenuController.AvatarHeadIconData { headIcon = Icon("PresetAvatar" + i + "HeadIcon") };
            }
            VRMeetingStart.Wire(headMenu, "avatarDataArray", heads);
            VRMeetingStart.Wire(headMenu, "defaultHeadIcon", Icon("DefaultHeadIcon"));
            // The copy is placed directly under the head menu rather than under Content, so the
            // grid layout does not place it.
            GameObject custom = Object.Instantiate(iconItem, head.transform);
            custom.name = "CustomAvatarIcon";
            VRMeetingStart.Wire(headMenu, "customAvatarIconController", custom.GetComponent<AvatarIconController>());
            // The creator reaches the head menu only through this field.
            VRMeetingStart.Wire(creator, "headSelectionMenu", headMenu);

            GameObject dresses = Menu(menu, "DressesSelectionMenu");
            dresses.AddComponent<RectTransform>();
            dresses.AddComponent<NewLobbyDressesSelectionMenuView>();
            NewLobbyDressesSelectionMenuController dressesMenu = dresses.AddComponent<NewLobbyDressesSelectionMenuController>();
            // The outfit and feet menus are children of the dresses menu, so the shared scroll
            // below can find both Content children under it.
            GameObject outfit = Menu(dresses, "OutfitSelectionMenu");
            NewLobbyOutfitSelectionMenuView outfitView = outfit.AddComponent<NewLobbyOutfitSelectionMenuView>();
            Grid(outfitView, outfit);
            NewLobbyOutfitSelectionMenuController outfitMenu = outfit.AddComponent<NewLobbyOutfitSelectionMenuController>();
            Icons(outfitMenu, outfit, iconItem);
            // A shirt and a casual top have no colour; a blazer comes in each colour of the pants.
            var outfits = new System.Collections.Generic.List<NewLobbyOutfitSelectionMenuController.AvatarOutfitIconData>();
            foreach (AvatarOutfitUtils.OutfitType outfitType in Outfits)
            {
                string name = outfitType.ToString();
                // The test is on the enum name, so any outfit type whose name contains Blazer gets
                // one entry per colour.
                bool isBlazer = name.Contains("Blazer");
                // Non-blazer types loop once with OutfitColor.None. For example, MaleShirt gives
                // one entry with the sprite MaleShirtIcon, while MaleBlazerWithTie gives
                // MaleBlazerWithTieBlueIcon, MaleBlazerWithTieBlackIcon and
                // MaleBlazerWithTieGreyIcon.
                foreach (AvatarOutfitUtils.OutfitColor color in isBlazer ? BlazerColors : new[] { AvatarOutfitUtils.OutfitColor.None })
                {
                    // A type at or before MaleCasual in the enum counts as male, so this split
                    // holds only while every male type comes before every female type.
                    outfits.Add(new NewLobbyOutfitSelectionMenuController.AvatarOutfitIconData
                    {
                        outfitIcon = Icon(outfitType + (isBlazer ? color.ToString() : "") + "Icon"),
                        outfitType = outfitType,
                        gender = outfitType <= AvatarOutfitUtils.OutfitType.MaleCasual ? Gender.Male : Gender.Female,
                        outfitColor = color,
                    });
                }
            }
            VRMeetingStart.Wire(outfitMenu, "avatarDataArray", outfits.ToArray());

            GameObject feet = Menu(dresses, "FeetSelectionMenu");
            Grid(feet.AddComponent<NewLobbyFeetSelectionMenuView>(), feet);
            NewLobbyFeetSelectionMenuController feetMenu = feet.AddComponent<NewLobbyFeetSelectionMenuController>();
            Icons(feetMenu, feet, iconItem);
            var pairs = new System.Collections.Generic.List<NewLobbyFeetSelectionMenuController.AvatarFeetIconData>();
            // A pair fits either avatar (the feet style of the avatar's gender).
            foreach (AvatarOutfitUtils.FeetType feetType in System.Enum.GetValues(typeof(AvatarOutfitUtils.FeetType)))
            {
                // Every FeetType value becomes one icon named after the value plus Icon, so a new
                // enum value adds a shoe icon with no change here.
                pairs.Add(new NewLobbyFeetSelectionMenuController.AvatarFeetIconData { feetIcon = Icon(feetType + "Icon"), feetType = feetType, gender = Gender.All });
            }
            VRMeetingStart.Wire(feetMenu, "avatarDataArray", pairs.ToArray());

            // The dresses menu scrolls the outfit and shoes grids together.
            ScrollRect dressesScroll = dresses.AddComponent<ScrollRect>();
            // The shared bar is a plain child made by the same helper the menus use.
            GameObject dressesBar = Menu(dresses, "ScrollBar");
            MultipleContentRectScrollBarHelper dressesScrollHelper = dresses.AddComponent<MultipleContentRectScrollBarHelper>();
            VRMeetingStart.Wire(dressesScrollHelper, "scrollRect", dressesScroll);
            VRMeetingStart.Wire(dressesScrollHelper, "scrollBar", dressesBar.AddComponent<Scrollbar>());
            // transform.Find searches only direct children, which is where Grid put each Content.
            // The casts hold because Grid added a RectTransform to each one.
            VRMeetingStart.Wire(dressesScrollHelper, "contents", new[] { (RectTransform)outfit.transform.Find("Content"), (RectTransform)feet.transform.Find("Content") });
            VRMeetingStart.Wire(dressesMenu, "outfitSelectionMenuController", outfitMenu);
            VRMeetingStart.Wire(dressesMenu, "feetSelectionMenuController", feetMenu);
            VRMeetingStart.Wire(dressesMenu, "multipleContentRectScrollBarHelper", dressesScrollHelper);
            VRMeetingStart.Wire(creator, "dressesSelectionMenu", dressesMenu);
            // The confirm button keeps the picked avatar.
            VRMeetingStart.Button(Part(menu, "confirmBtn"));
            // The name here must match the confirmBtn part made by Part on the line above.
            VRMeetingStart.WireClicks(menu.transform, ("confirmBtn", creator.OnConfirmBtnClick));
        }

        /// <summary>
        /// Passing false to SetParent keeps the new object's local position, rotation and scale at
        /// their defaults instead of preserving its world placement.
        /// </summary>
        private static GameObject Menu(GameObject parent, string name)
        {
            GameObject menu = new GameObject(name);
            menu.transform.SetParent(parent.transform, false);
            return menu;
        }

        // The menu's scroll view: the grid of icons is its content.
        private static void Grid(Component view, GameObject menu)
        {
            GameObject content = new GameObject("Content");
            content.transform.SetParent(menu.transform, false);
            RectTransform contentRect = content.AddComponent<RectTransform>();
            GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
            // Three icons per row: for example, the sixteen outfit icons fill six rows, with one
            // icon in the last.
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 3;
            // The view's iconGrid and content fields are filled by name with the grid and its
            // rect.
            VRMeetingStart.Wire(view, "iconGrid", grid);
            VRMeetingStart.Wire(view, "content", contentRect);
        }

        private static void Icons(AvatarCategoryController controller, GameObject menu, GameObject iconItem)
        {
            // Expects the Content child that Grid made on this menu.
            Transform content = menu.transform.Find("Content");
            ScrollRect scrollRect = menu.AddComponent<ScrollRect>();
            scrollRect.content = (RectTransform)content;
            // Each icon menu gets its own scroll bar. The dresses menu also has the bar shared by
            // both of its contents.
            GameObject bar = new GameObject("ScrollBar");
            bar.transform.SetParent(menu.transform, false);
            SingleContentRectScrollBarHelper helper = menu.AddComponent<SingleContentRectScrollBarHelper>();
            VRMeetingStart.Wire(helper, "scrollRect", scrollRect);
            VRMeetingStart.Wire(helper, "scrollBar", bar.AddComponent<Scrollbar>());
            // All three controllers receive the same icon item and their own Content as the icon
            // root.
            VRMeetingStart.Wire(controller, "iconItemPrefab", iconItem);
            VRMeetingStart.Wire(controller, "iconItemRoot", content);
            VRMeetingStart.Wire(controller, "contentRectScrollBarHelper", helper);
        }

        // An icon of the menus: its picture, the custom avatar's snapshot, the selection frame and the edit mark.
        private static GameObject IconItem()
        {
            GameObject item = UnityHost.NewPrefab("AvatarIconItem");
            item.AddComponent<RectTransform>();
            AvatarIconController icon = item.AddComponent<AvatarIconController>();
            VRMeetingStart.Wire(icon, "iconImage", Part(item, "Icon").AddComponent<Image>());
            VRMeetingStart.Wire(icon, "customIconImage", Part(item, "CustomIcon").AddComponent<RawImage>());
            VRMeetingStart.Wire(icon, "selectedFrame", Part(item, "SelectedFrame"));
            VRMeetingStart.Wire(icon, "editMark", Part(item, "EditMark"));
            // The frame and the edit mark show once the menu selects the icon or marks it editable.
            icon.transform.Find("SelectedFrame").gameObject.SetActive(false);
            icon.transform.Find("EditMark").gameObject.SetActive(false);
            // A preset's icon shows its picture; the custom avatar's snapshot shows once loaded.
            icon.transform.Find("CustomIcon").gameObject.SetActive(false);
            // Pressing the icon picks it.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(VRMeetingStart.Button(item).OnPressedEvent, icon.OnClick);
            return item;
        }

        private static GameObject Part(GameObject parent, string name)
        {
            GameObject part = new GameObject(name);
            part.transform.SetParent(parent.transform, false);
            return part;
        }

        private static Sprite Icon(string name)
        {
            // Sprites differ only by texture name; for example, Icon("DefaultHeadIcon") gives a
            // texture named DefaultHeadIcon. The full 64 by 64 rect is used, with the pivot at the
            // centre.
            Texture2D texture = new Texture2D(64, 64) { name = name };
            return Sprite.Create(texture, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        }
    }
}
