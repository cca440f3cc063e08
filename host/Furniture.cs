// The furniture area: the master room (scene MasterRoom, Content.MasterRoom, id 1400, loaded by its GameSceneSO through
// the door "MasterRoom" of scene 194), with the placed furniture, the furniture window and its place helper, the
// school-room entries and the story companies; and its content: three pieces in two groups and two place types.
//
// For other areas: objects of the room (the master games' doors) are added with
// Scenes.AddToLocation(Content.MasterRoom, build), whose build runs when the room is built; Scenes.Door(parent, name,
// scene) makes a door to a scene, as the room's own.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture.Addressables;
using WELVIZA.Currencies;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.MasterGame.Furniture;
using WELVIZA.Messages;
using WELVIZA.QuestSystem;
using WELVIZA.UiElements;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Content
    {
        public const int MasterRoomSceneId = 1400;
        public const string MasterRoomSceneName = "MasterRoom";
        public const int StoryMeadowSceneId = 281;
        public const int StoryVillageSceneId = 282;

        /// <summary>The unlock a new profile holds from the start (PlayerInventoryDataController's default inventory).</summary>
        public const int StartUnlockId = -10001;

        public const int CoinsFurnitureId = 1402;
        public const int DearFurnitureId = 1403;

        public static GameSceneSO MasterRoom { get; private set; }

        public static FurnitureReferencesSO Furniture { get; private set; }

        public static WindowPrototype FurnitureWindow { get; private set; }

        /// <summary>The place helper: dragged at the foot of the piece being placed, with apply and cancel.</summary>
        public static FurniturePlaceHelper PlaceHelper { get; private set; }

        public static WindowPrototype EpochProgressWindow { get; private set; }

        static partial void RegisterFurniture()
        {
            MasterRoom = Scene(MasterRoomSceneId, MasterRoomSceneName);
            Scenes.Add(MasterRoom);
            // The story companies' scenes (StoryCompanyView's entries 281 and 282): the meadow and the village.
            Scenes.Add(Scene(StoryMeadowSceneId, Meadow.AssetName));
            Scenes.Add(Scene(StoryVillageSceneId, Village.AssetName));

            // The tapestry is the first quest line's reward; the other two are for coins from the start.
            var fromStart = new QuestLineAssetReference("").Set("_id", StartUnlockId);
            Furniture = ScriptableObject.CreateInstance<FurnitureReferencesSO>().Set("_prototypes", new[]
            {
                Piece(RewardFurniture, 40, FurnitureGroup.Group_2, FurniturePlaceType.Wall, new QuestLineAssetReference(QuestLine), new Vector2(120, 100)),
                Piece(Proto<FurniturePrototype>(CoinsFurnitureId, "Armchair", "Кресло"), 10, FurnitureGroup.Group_1, FurniturePlaceType.Floor, fromStart, new Vector2(150, 120)),
                Piece(Proto<FurniturePrototype>(DearFurnitureId, "Piano", "Рояль"), 1000, FurnitureGroup.Group_1, FurniturePlaceType.Floor, fromStart, new Vector2(250, 180)),
            });

            PlaceHelper = Engine.NewPrefab("PlaceHelper").AddComponent<FurniturePlaceHelper>();
            PlaceHelper.Set("_applyButton", Build.Child<Button>(PlaceHelper, "Apply")).Set("_cancelButton", Build.Child<Button>(PlaceHelper, "Cancel"));

            FurnitureWindow = ScriptableObject.CreateInstance<WindowPrototype>();
            FurnitureWindow.Set("_prefab", (BaseWindow) SelectFurnitureWindow());
            EpochProgressWindow = ScriptableObject.CreateInstance<WindowPrototype>();
            EpochProgressWindow.Set("_prefab", (BaseWindow) ProgressWindow());
        }

        /// <summary>A piece: its prefab holds a sprite of its size, the collider around it and the holder of both.</summary>
        private static FurniturePrototype Piece(FurniturePrototype prototype, int price, FurnitureGroup group, FurniturePlaceType placeType,
            QuestLineAssetReference unlock, Vector2 size)
        {
            prototype.Sprite = Sprite.Create(new Texture2D((int) size.x, (int) size.y), new Rect(Vector2.zero, size), Vector2.one / 2);
            prototype.Sprite.name = prototype.AssetName;
            prototype.Prefab = Engine.NewPrefab(prototype.AssetName);
            var collider = prototype.Prefab.AddComponent<PolygonCollider2D>();
            var half = size / 200;
            collider.points = new[] { -half, new Vector2(half.x, -half.y), half, new Vector2(-half.x, half.y) };
            var renderer = prototype.Prefab.AddComponent<SpriteRenderer>();
            renderer.sprite = prototype.Sprite;
            prototype.Prefab.AddComponent<FurnitureConfigHolder>().Set("_prototype", prototype).Set("_collider", collider).Set("_renderer", renderer);
            return prototype.Set("_price", price).Set("_buyCurrency", Currency.Coins).Set("_furnitureGroup", group).Set("_placeType", placeType)
                .Set("_unlockQuestLinePrototype", unlock).Set("_unAvailableDescription", "Награда за линию");
        }

        /// <summary>An epoch's progress, for a school room not open yet: the player's and the class's, and a button to the epochs.</summary>
        private static EpochProgressWindow ProgressWindow()
        {
            var window = Engine.NewPrefab("EpochProgressWindow").AddComponent<EpochProgressWindow>();
            window.Set("_personalProgress", Build.Child<ProgressBar>(window, "PersonalProgress"))
                .Set("_groupProgress", Build.Child<ProgressBar>(window, "GroupProgress"))
                .Set("_roomNameText", Build.Child<TextMeshProUGUI>(window, "RoomName"))
                .Set("_personalTaskText", Build.Child<TextMeshProUGUI>(window, "PersonalTask"))
                .Set("_roomEnemyText", Build.Child<TextMeshProUGUI>(window, "RoomEnemy"))
                .Set("_button", Build.Child<Button>(window, "ToEpochs"));
            Host.Scenes.HudButton(window, "Close", new CallCloseWindowCommandMessage(EpochProgressWindow));
            return window;
        }

        /// <summary>The furniture window: a tab per group (All shows every piece), the list of pieces and a close button.</summary>
        private static SelectFurnitureWnd SelectFurnitureWindow()
        {
            var window = Engine.NewPrefab("SelectFurnitureWindow").AddComponent<SelectFurnitureWnd>();
            foreach (var (name, group) in new[] { ("All", FurnitureGroup.NONE), ("Group1", FurnitureGroup.Group_1), ("Group2", FurnitureGroup.Group_2) })
            {
                var tab = Build.Child<FurnitureGroupWidget>(window, name);
                tab.Set("_window", window).Set("_furnitureGroup", group).Set("_button", tab.gameObject.AddComponent<Button>())
                    .Set("_activeState", Build.Child<Transform>(tab, "Selected").gameObject).Set("_inactiveState", Build.Child<Transform>(tab, "NotSelected").gameObject);
            }

            var item = Build.Child<FurnitureShopElement>(Build.Child<Transform>(window, "Items"), "Item");
            var states = new SerializedDictionary<ShopElementState, GameObject>();
            foreach (var state in new[] { ShopElementState.Exist, ShopElementState.Lock, ShopElementState.CanBuy, ShopElementState.CanNotBuy_NotEnought })
                states[state] = Build.Child<Transform>(item, state.ToString()).gameObject;
            item.Set("_button", item.gameObject.AddComponent<Button>()).Set("_icon", Build.Child<Image>(item, "Icon"))
                .Set("_title", Build.Child<TextMeshProUGUI>(item, "Title")).Set("_price", Build.Child<TextMeshProUGUI>(item, "Price"))
                .Set("_amount", Build.Child<TextMeshProUGUI>(item, "Amount"))
                .Set("_unAvailableDescription", Build.Child<TextMeshProUGUI>(states[ShopElementState.Lock].transform, "Description"))
                .Set("_states", states);
            window.Set("_elementPrefab", item);

            Host.Scenes.HudButton(window, "Close", new CallCloseWindowCommandMessage(FurnitureWindow));
            return window;
        }
    }

    public static partial class Scenes
    {
        static partial void AddFurnitureScenes()
        {
            _builders[Content.MasterRoomSceneName] = BuildMasterRoom;
        }

        static partial void BuildFurnitureMainScene(Canvas hud)
        {
            Door(hud, "MasterRoom", Content.MasterRoom);
        }

        /// <summary>
        /// A door to a scene: a button that calls the scene changer, whose own key (a cutscene's skip) is off.
        /// </summary>
        public static void Door(Component parent, string name, GameSceneSO scene)
        {
            var changer = Build.Child<CutsceneSceneChanger>(parent, name).Set("_nextScene", scene);
            changer.enabled = false;
            changer.gameObject.AddComponent<Button>().onClick.AddListener(changer.GoToNextScene);
        }

        /// <summary>
        /// The master room: the floor, the player and the camera, the furniture with a limit per place type, and on
        /// its HUD the furniture window's button, the door back to scene 194, the school-room entries and the story
        /// companies.
        /// </summary>
        private static void BuildMasterRoom()
        {
            BuildFloorAndPlayer();
            var room = Build.Root<FurnitureManager>("Room");
            var furniture = Build.Child<FurnitureController>(room, "Furniture");
            // In front of the floor, so that a click on a piece reaches the piece.
            furniture.transform.position = new Vector3(0, 0, -1);
            var floorLimit = Limit(room, "FloorLimit", new Vector3(0, -3, 2), new Vector2(16, 4));
            var wallLimit = Limit(room, "WallLimit", new Vector3(0, 1.5f, 1), new Vector2(16, 3));
            room.Set("_references", Content.Furniture).Set("_controller", furniture).Set("_placeHelper", Content.PlaceHelper)
                .Set("_groundLimit", floorLimit)
                .Set("_placeTypeDatas", new List<PlaceTypeData>
                {
                    new PlaceTypeData { PlaceType = FurniturePlaceType.Floor, Collider = floorLimit },
                    new PlaceTypeData { PlaceType = FurniturePlaceType.Wall, Collider = wallLimit },
                });

            var hud = Build.Root<Canvas>("HUD");
            HudButton(hud, "Furniture", new CallOpenWindowCommandMessage(Content.FurnitureWindow));
            Door(hud, "Exit", Content.Scenes.First(s => s.Id == Content.MainSceneId));
            SchoolRoom(hud, "SchoolRoom", false);
            SchoolRoom(hud, "SpyRoom", true);
            BuildStoryCompanies(hud);
            if (_locationObjects.TryGetValue(Content.MasterRoom, out var builds))
                foreach (var build in builds) build();
        }

        /// <summary>
        /// The entry of the epoch's school room: open (to the meadow) once the epoch is completed; before, its progress
        /// window, or with a spy enemy in it, unavailable.
        /// </summary>
        private static void SchoolRoom(Component hud, string name, bool spyEnemy)
        {
            var entry = Build.Child<SchoolRoomView>(hud, name);
            entry.Set("_clickButton", entry.gameObject.AddComponent<Button>()).Set("_stateViews", StateViews(entry))
                .Set("_progressWindow", Content.EpochProgressWindow).Set("_epochSelectorWindow", Content.EpochWindow)
                .Set("_tagretScene", Content.Meadow).Set("_epochDepence", Content.Epoch).Set("_spyEnemy", spyEnemy)
                .Set("_roomData", new SchoolRoomData { RoomName = "Класс первой эпохи", EnemyName = "Клякса" });
        }

        /// <summary>Where pieces of a place type stand: its z is their sorting order; mouse clicks pass through it.</summary>
        private static Collider2D Limit(Component room, string name, Vector3 position, Vector2 size)
        {
            var limit = Build.Child<BoxCollider2D>(room, name);
            limit.size = size;
            limit.transform.position = position;
            limit.gameObject.layer = 2;
            return limit;
        }

        /// <summary>The story companies: the view copies its hidden item for each company.</summary>
        private static void BuildStoryCompanies(Component hud)
        {
            var view = Build.Child<StoryCompanyView>(hud, "Stories");
            var item = Build.Child<StoryCompanyController>(view, "Story");
            item.Set("_clickButton", item.gameObject.AddComponent<Button>()).Set("_stateViews", StateViews(item));
            view.Set("_prefab", item);
        }

        /// <summary>A child per state, named after it, shown when the entry is in that state.</summary>
        private static List<StateView> StateViews(Component entry) =>
            new[] { StoryCompanyState.Unavailable, StoryCompanyState.Locked, StoryCompanyState.AvailableToComplete, StoryCompanyState.Available,
#pragma warning disable CS0612
                    StoryCompanyState.Completed }
#pragma warning restore CS0612
                .Select(state => new StateView { State = state, GameObject = Build.Child<Transform>(entry, state.ToString()).gameObject }).ToList();
    }
}
