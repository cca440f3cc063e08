// Character creation and the dressing room: the wardrobe (CustomizationSO and its assets for both genders), the
// hobbies and nickname parts, the character creation scene, the dressing room window, and the managers that keep them.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Character.Customization;
using WELVIZA.Messages;
using WELVIZA.UiElements;
using WELVIZA.UiElements.Validation;
using WELVIZA.Windows;
using Slot = CustomizationManager.SlotName;

namespace Host
{
    public static partial class Content
    {
        /// <summary>
        /// This id is also the base of the area's other ids: wardrobe assets take 1301 to 1316 and
        /// hobbies 1401 to 1407.
        /// </summary>
        public const int CharacterSetupSceneId = 1300;
        public const string CharacterSetupSceneName = "CharacterSetup";

        /// <summary>
        /// The wardrobe: the player's skins per slot for both genders (a base, two eyes, two hair styles, two open
        /// clothes and a locked one each); its Assets list them all. Mini-games and tasks open the locked ones: a
        /// CustomizationMiniGameAssetSO takes WardrobeAsset("boy/cloth_knight") and WardrobeAsset("girl/cloth_knight").
        /// </summary>
        public static CustomizationSO Wardrobe { get; private set; }

        /// <summary>The references GameAssetsManager hands out: the hobbies and the nickname parts (other areas set the rest).</summary>
        public static GameAssetsReferencesSO GameAssets { get; private set; }

        /// <summary>The dressing room: tabs for clothes, eyes and hair, the open items of the tab, accept and exit.</summary>
        public static WindowPrototype DressingRoomWindow { get; private set; }

        /// <summary>A wardrobe asset by its skin name, such as "girl/cloth_knight".</summary>
        public static CustomizationAssetSO WardrobeAsset(string skin) => Wardrobe.Assets.First(a => a.CustomizationAsset == skin);

        /// <summary>
        /// Runs after Register has cleared Scenes and made PlayerSkeleton, and extends both.
        /// GameAssets is first created here, after RegisterDialogs has already run.
        /// </summary>
        static partial void RegisterCustomization()
        {
            Scenes.Add(Scene(CharacterSetupSceneId, CharacterSetupSceneName));
            // The wardrobe's skins go into this skeleton data, so every skin name an asset carries
            // is one the player's skeleton has.
            var skeleton = PlayerSkeleton.GetSkeletonData(true);
            // The character admires new clothes (AdmireAnimation).
            skeleton.Animations.Add(new Spine.Animation("clothes", 1));

            Wardrobe = ScriptableObject.CreateInstance<CustomizationSO>();
            Wardrobe.name = "Wardrobe";
            Wardrobe.skeleton = PlayerSkeleton;
            var assets = new List<CustomizationAssetSO>();
            // Each row holds a slot, the skin name without its gender folder, a display title, and
            // whether the item starts open; only the knight's clothes start locked.
            var items = new (Slot slot, string name, string title, bool open)[]
            {
                (Slot.Base, "body", "Тело", true),
                (Slot.Eyes, "eyes_brown", "Карие глаза", true), (Slot.Eyes, "eyes_blue", "Голубые глаза", true),
                (Slot.Hair, "hair_short", "Короткая стрижка", true), (Slot.Hair, "hair_curly", "Кудри", true),
                (Slot.Cloth, "cloth_school", "Школьная форма", true), (Slot.Cloth, "cloth_sport", "Спортивный костюм", true),
                (Slot.Cloth, "cloth_knight", "Доспехи рыцаря", false),
            };
            // Genders form the outer loop and items the inner one, so 8 rows times 2 genders make
            // 16 assets, with all boy assets first.
            foreach (var gender in new[] { Gender.Male, Gender.Female })
                foreach (var (slot, name, title, open) in items)
                {
                    // For example, Female with eyes_blue gives the skin girl/eyes_blue, which is
                    // the key WardrobeAsset looks up.
                    var skin = (gender == Gender.Male ? "boy/" : "girl/") + name;
                    skeleton.Skins.Add(new Spine.Skin(skin));
                    var asset = ScriptableObject.CreateInstance<CustomizationAssetSO>();
                    // The slash becomes an underscore for the object and picture name, so
                    // girl/eyes_blue is named girl_eyes_blue.
                    asset.name = skin.Replace('/', '_');
                    // The id counts from the list size before this asset is added: boy/body gets
                    // 1300 + 0 + 1 = 1301, boy/cloth_knight 1308, girl/body 1309 and
                    // girl/cloth_knight 1316.
                    asset.Initialize(CharacterSetupSceneId + assets.Count + 1, asset.name, title, "", Picture(asset.name));
                    asset.InitFields(PlayerSkeleton, gender, slot);
                    // CustomizationAsset and IsOpen are auto-properties, written here through
                    // their backing fields by name; each asset also points back to the wardrobe.
                    assets.Add(asset.Set("<CustomizationAsset>k__BackingField", skin).Set("<IsOpen>k__BackingField", open)
                        .Set("_customizationSo", Wardrobe));
                }
            // The full list is assigned once, after both loops. WardrobeAsset calls First on it,
            // which throws InvalidOperationException for a skin name that is not in the list.
            Wardrobe.Set("<Assets>k__BackingField", assets);

            // Makes seven hobbies, hobby_1 to hobby_7, with ids 1300 + 100 + i + 1, so the first
            // is 1401. ToArray runs the lazy Select once, so GameAssets keeps one fixed set of
            // instances instead of a query that would make new ones on each enumeration.
            var hobbies = new[] { "Рисование", "Музыка", "Футбол", "Чтение", "Шахматы", "Танцы", "Животные" }
                .Select((title, i) =>
                {
                    var hobby = ScriptableObject.CreateInstance<HobbyPrototype>();
                    hobby.name = "hobby_" + (i + 1);
                    hobby.Initialize(CharacterSetupSceneId + 100 + i + 1, hobby.name, title, "", Picture(hobby.name));
                    return hobby;
                }).ToArray();
            var nicknames = ScriptableObject.CreateInstance<NicknameListSO>()
                .Set("<Prefix>k__BackingField", new List<string> { "Супер", "Мега", "Лихой" })
                .Set("<Postfix>k__BackingField", new List<string> { "Звезда", "Мастер", "Гений" });
            // Only hobbies and nickname parts are set here; other areas add fields to this object
            // once it exists, as the dialog area does with its exclamation mark.
            GameAssets = ScriptableObject.CreateInstance<GameAssetsReferencesSO>()
                .Set("_hobbyPrototypes", hobbies).Set("_nicknameList", nicknames);

            // The room is built once, during registration, and the window prototype keeps it as
            // its prefab.
            DressingRoomWindow = ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", (BaseWindow) DressingRoom());
        }

        private static CustomizationDressingRoom DressingRoom()
        {
            var room = Engine.NewPrefab("DressingRoomWindow").AddComponent<CustomizationDressingRoom>();
            // The item template is a separate prefab, not a child of the room: a toggle with an
            // icon child, handed to the room below.
            var item = Engine.NewPrefab("DressingRoomItem").AddComponent<Toggle>();
            Build.Child<Image>(item, "cloth_icon_item");
            var tabs = Build.Child<ToggleGroup>(room, "Tabs");
            // Adds the preview character as the room's child named Character; it uses
            // PlayerSkeleton, which holds the wardrobe skins.
            Host.Scenes.SkinPreview(room);
            // The chain runs left to right, so the Items child made for ContentPanel already
            // exists when transform.Find("Items") looks for it. Moving that Set later would make
            // Find return null and AddComponent throw.
            room.Set("<ClothButton>k__BackingField", Build.Child<Toggle>(tabs, "Cloth"))
                .Set("<EyeButton>k__BackingField", Build.Child<Toggle>(tabs, "Eyes"))
                .Set("<HairButton>k__BackingField", Build.Child<Toggle>(tabs, "Hair"))
                .Set("<ContentPanel>k__BackingField", Build.Child<Transform>(room, "Items"))
                .Set("<ToggleGroup>k__BackingField", room.transform.Find("Items").gameObject.AddComponent<ToggleGroup>())
                .Set("<CustomizationButtonInstance>k__BackingField", item.gameObject)
                .Set("<AcceptButton>k__BackingField", Build.Child<Button>(room, "Accept"))
                .Set("<ExitButton>k__BackingField", Build.Child<Button>(room, "Exit"));
            // Puts the tab toggles into the Tabs group so that only one is on at a time; the true
            // argument also reaches inactive toggles.
            foreach (var tab in tabs.GetComponentsInChildren<Toggle>(true)) tab.group = tabs;
            return room;
        }
    }

    public static partial class Scenes
    {
        static partial void AddCustomizationScenes() => _builders[Content.CharacterSetupSceneName] = BuildCharacterSetup;

        static partial void BuildCustomizationManagers()
        {
            // Both managers get objects that RegisterCustomization made, so they hold null if it
            // has not run.
            Build.Root<CustomizationManager>("CustomizationManager").Set("_customizationSO", Content.Wardrobe);
            Build.Root<GameAssetsManager>("GameAssetsManager").Set("_references", Content.GameAssets);
        }

        /// <summary>
        /// The player wears the outfit; the dressing room's HUD button, and one that loads character creation as the
        /// game's SceneManager does.
        /// </summary>
        static partial void BuildCustomizationMainScene(Canvas hud)
        {
            // GameObject.Find needs an active object named Player already in the scene; with none,
            // it returns null and the next line throws.
            var player = GameObject.Find("Player");
            // The global:: prefix picks the top-level Customization type, and the component is
            // given the player's own SkeletonAnimation.
            player.AddComponent<global::Customization>().Set("skeletonAnimation", player.GetComponent<SkeletonAnimation>());
            HudButton(hud, "DressingRoom", new CallOpenWindowCommandMessage(Content.DressingRoomWindow));
            Build.Child<Button>(hud, "CreateCharacter").onClick.AddListener(() => SceneManager.Instance.LoadScene(Content.CharacterSetupSceneId));
        }

        /// <summary>A UI character that wears the current outfit.</summary>
        public static CustomizationUI SkinPreview(Component parent)
        {
            var graphic = Build.Child<SkeletonGraphic>(parent, "Character");
            graphic.skeletonDataAsset = Content.PlayerSkeleton;
            return graphic.gameObject.AddComponent<CustomizationUI>().Set("skeletonGraphic", graphic);
        }

        /// <summary>
        /// Character creation: gender, appearance, five interests and the names, with a progress bar, the character
        /// as it is dressed, and the avatar's camera; the last confirm uploads the customization and returns to scene 194.
        /// </summary>
        private static void BuildCharacterSetup()
        {
            // The root object carries the scene's name and the flow component that the rest of
            // this builder fills in.
            var setup = Build.Root<CharacterSetupWProgressBar>(Content.CharacterSetupSceneName);
            setup.gameObject.AddComponent<Canvas>();
            var bar = Build.Child<ProgressBar>(setup, "Progress");
            var barText = Build.Child<TextMeshProUGUI>(bar, "Text");
            // The progress text sits under the bar and is given both the bar to watch and the text
            // to write to.
            barText.gameObject.AddComponent<ProgressBarObserverText>().Set("_progressBar", bar).Set("_progressText", barText);

            var character = Build.Child<SkeletonAnimation>(setup, "Character");
            character.skeletonDataAsset = Content.PlayerSkeleton;
            // This component belongs to the visible character and is handed to the flow below as
            // _characterCustomization.
            var customization = character.gameObject.AddComponent<global::Customization>().Set("skeletonAnimation", character);
            // The Avatar child is created first, as the receiver of Set, so the Find inside the
            // argument already sees it and the photo camera goes under it.
            Build.Child<WELVIZA.Character.Customization.Avatar>(setup, "Avatar").Set("_photoCamera", Build.Child<Camera>(setup.transform.Find("Avatar"), "PhotoCamera"));

            var gender = Step<ChangeGenderView>(setup, "Gender");
            Build.Child<Button>(gender, "Boy").onClick.AddListener(() => gender.SelectGender((int) Gender.Male));
            Build.Child<Button>(gender, "Girl").onClick.AddListener(() => gender.SelectGender((int) Gender.Female));

            var appearance = Step<ChangeAppearanceView>(setup, "Appearance");
            // This is the row template for one appearance slot: a label and previous and next
            // buttons, under the names given.
            var slot = Build.Child<Transform>(appearance, "Slot");
            Build.Child<TextMeshProUGUI>(slot, "param_name_txt");
            Build.Child<Button>(slot, "choice_prev_btn");
            Build.Child<Button>(slot, "choice_next_btn");
            appearance.Set("_prefab", slot.gameObject).Set("_randomAppearanceButton", Build.Child<Button>(appearance, "Random"));
            // AdmireAnimation is linked to this view and to the visible character, whose skeleton
            // has the clothes animation that RegisterCustomization added.
            appearance.gameObject.AddComponent<AdmireAnimation>().Set("_changeAppearanceView", appearance).Set("_skeletonAnimation", character);

            var interests = Step<ChangeInterestsView>(setup, "Interests");
            var hobby = Build.Child<Toggle>(interests, "Hobby");
            Build.Child<TextMeshProUGUI>(hobby, "Title");
            interests.Set("_prefab", hobby.gameObject).Set("_amountText", Build.Child<TextMeshProUGUI>(interests, "Amount"));

            var names = Step<ChangeNameView>(setup, "Name");
            // Each of the three name fields gets its own validator and error texts from NameField.
            names.Set("nameInputField", NameField(names, "FirstName")).Set("surnameInputField", NameField(names, "Surname"))
                .Set("nicknameInputField", NameField(names, "Nickname"))
                .Set("randomNicknameButton", Build.Child<Button>(names, "RandomNickname"));

            // Every step built above goes into _views; a step left out of this list would be built
            // but never handed to the flow.
            setup.Set("_progressBar", bar).Set("_characterCustomization", customization)
                .Set("_views", new List<CharacterCustomizationView> { gender, appearance, interests, names });
            var finished = new UnityEngine.Events.UnityEvent();
            // When the flow reports every step finished, the game loads the main scene by
            // MainSceneId.
            finished.AddListener(() => SceneManager.Instance.LoadScene(Content.MainSceneId));
            setup.Set("_onAllCustomizationFinished", finished);
        }

        /// <summary>A step of character creation, hidden until the flow shows it, with its confirm and back buttons.</summary>
        private static T Step<T>(Component setup, string name) where T : CharacterCustomizationView
        {
            // The false argument makes the step start inactive, so it stays hidden until the flow
            // shows it.
            var view = Build.Child<T>(setup, name, false);
            return view.Set("_confirmButton", Build.Child<Button>(view, "Confirm")).Set("_backButton", Build.Child<Button>(view, "Back"));
        }

        /// <summary>A validated name field with an error text for each way it can be wrong.</summary>
        private static InputFieldValidator NameField(Component view, string name)
        {
            var field = Field(view, name);
            // The helper wraps the input field, and the validator below is given the helper, not
            // the field.
            var helper = field.gameObject.AddComponent<InputFieldHelper>().Set("_inputField", field);
            // The NONE entry comes first and has no GameObject to show.
            var errors = new List<InputFieldValidator.InputErrorData> { new InputFieldValidator.InputErrorData { Error = InputError.NONE } };
            foreach (var (error, text) in new[] { (InputError.LessMinLength, "Не короче трёх букв"),
                         (InputError.ReachedMaxLength, "Не длиннее двадцати букв"), (InputError.ContainWrongSymbol, "Только русские буквы") })
            {
                // Each error's text object is created under the enum value's name, such as
                // LessMinLength, and then gets its message.
                var shown = Error(field, error.ToString());
                shown.text = text;
                errors.Add(new InputFieldValidator.InputErrorData { Error = error, GameObject = shown.gameObject });
            }
            return field.gameObject.AddComponent<InputFieldValidator>().Set("_inputField", helper).Set("_errorDatas", errors);
        }
    }
}
