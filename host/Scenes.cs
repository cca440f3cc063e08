// The scenes the game loads by name: each is a short builder of its root objects and components; SceneFiller
// fills the serialized references that a scene file would hold and the builder does not name.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity;
using WELVIZA;
using WELVIZA.Camera;
using WELVIZA.InputSystem;
using WELVIZA.Messages;
using WELVIZA.Movement;
using WELVIZA.Networking;
using WELVIZA.ScreenLock;
using WELVIZA.Sounds;
using WELVIZA.Windows;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The boot scene is built directly and is the one builder that Register leaves out of
        /// Addressables.
        /// </summary>
        public const string Boot = "Boot";

        /// <summary>
        /// Maps scene names to builders. The area files add their own entries through
        /// AddAreaScenes, so the map is complete only after Register has run.
        /// </summary>
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>
        {
            [Boot] = BuildBoot,
            ["MainMenu"] = BuildMainMenu,
            ["PersistensManager"] = BuildManagers,
            [Content.MainSceneName] = BuildMainScene,
        };

        public static bool Exists(string name) => _builders.ContainsKey(name);

        /// <summary>
        /// Throws KeyNotFoundException for a name that has no builder; Exists checks first.
        /// </summary>
        public static Action Builder(string name) => _builders[name];

        /// <summary>Makes every scene but the boot scene loadable through Addressables.</summary>
        public static void Register()
        {
            // Area scenes must be added before the loop: they then get registered too, and adding
            // entries to the dictionary while it is being enumerated would throw.
            AddAreaScenes();
            foreach (var pair in _builders)
                if (pair.Key != Boot)
                    Addressables.RegisterScene(pair.Key, pair.Value);
        }

        /// <summary>The first scene: camera, event system, loading screen, the network holder, the save mirror and the loader of the other scenes.</summary>
        private static void BuildBoot()
        {
            // The MainCamera tag is what lets Camera.main find this camera, as BuildFloorAndPlayer
            // relies on.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("EventSystem", typeof(EventSystem));
            var loading = Build.Root<LoadingScreen>("LoadingScreen");
            // Filled before the other boot roots exist, so the filler's search for existing
            // components can match only objects created above this line.
            SceneFiller.Fill(loading.gameObject);
            // "_bloker" is the child the filler makes for the field of that name; if no such field
            // was filled, Find returns null and this line throws.
            loading.transform.Find("_bloker").gameObject.SetActive(false);
            Build.Root<Logger>("Logger");
            Build.Root<AddressableManager>("AddressableManager");
            // The network config's base address comes from the launcher's server setting before
            // the holder gets the config.
            var config = ScriptableObject.CreateInstance<NetworkConfig>().Set("_baseUri", Launcher.Server);
            Build.Root<WELVIZANetworkManagerHolder>("NetworkManagerHolder").Set("_config", config);
            Build.Root<CrutchSaver>("CrutchSaver");
            Build.Root<SceneLoader>("SceneLoader");
        }

        /// <summary>The login screen: choose, log in, register, continue and the two error views.</summary>
        private static void BuildMainMenu()
        {
            var menu = Build.Root<MainMenu>("MainMenu");
            // The canvas and raycaster sit on the menu's own object; the raycaster is kept so it
            // can be handed to _graphicRaycaster below.
            menu.gameObject.AddComponent<Canvas>();
            var raycaster = menu.gameObject.AddComponent<GraphicRaycaster>();

            // The buttons are parented by looking the view up by name, so the view's object must
            // be named "ChooseView".
            var choose = Build.Child<ChooseView>(menu, "ChooseView", false)
                .Set("_loginButton", Build.Child<Button>(menu.transform.Find("ChooseView"), "Login"))
                .Set("_registerButton", Build.Child<Button>(menu.transform.Find("ChooseView"), "Register"));

            var login = Build.Child<LoginView>(menu, "LoginView", false);
            // For the login view, Credentials fills _fields with Username and Password only, since
            // the toggle and buttons are added after it and are not input fields.
            Credentials(login);
            login.Set("_saveUser", Build.Child<Toggle>(login, "SaveUser"));
            Buttons(login);

            var register = Build.Child<RegisterView>(menu, "RegisterView", false);
            // These three fields are made before Credentials runs, so the register view's _fields
            // holds all five inputs in child order: Code, FirstName, LastName, Username, Password.
            register.Set("_code", Field(register, "Code")).Set("_codeError", Error(register, "CodeError"))
                .Set("_firstName", Field(register, "FirstName")).Set("_firstNameError", Error(register, "FirstNameError"))
                .Set("_lastName", Field(register, "LastName")).Set("_lastNameError", Error(register, "LastNameError"));
            Credentials(register);
            Buttons(register);

            var continueView = Build.Child<ContinueView>(menu, "ContinueView", false)
                .Set("_continueButton", Build.Child<Button>(menu.transform.Find("ContinueView"), "Continue"))
                .Set("_logOutButton", Build.Child<Button>(menu.transform.Find("ContinueView"), "LogOut"));

            menu.Set("_graphicRaycaster", raycaster)
                .Set("_manager", Build.Child<MainMenuManager>(menu, "MainMenuManager"))
                .Set("_chooseView", choose).Set("_loginView", login).Set("_registerView", register)
                .Set("_continueView", continueView)
                .Set("_underMaintainView", ErrorView(menu, "UnderMaintainView"))
                .Set("_logOutView", ErrorView(menu, "LogOutView"));
        }

        private static void Credentials(LoginPasswordAuthenticationView view)
        {
            view.Set("_username", Field(view, "Username")).Set("_usernameError", Error(view, "UsernameError"));
            var password = Field(view, "Password");
            // The password field masks what is typed.
            password.contentType = TMP_InputField.ContentType.Password;
            view.Set("_password", password).Set("_passwordError", Error(view, "PasswordError"));
            // Collected last, so the list takes every input field made under the view so far,
            // inactive ones included.
            view.Set("_fields", view.GetComponentsInChildren<TMP_InputField>(true).ToList());
        }

        private static void Buttons(LoginPasswordAuthenticationView view) =>
            view.Set("_showPasswordButton", Build.Child<Button>(view, "ShowPassword"))
                .Set("_backButton", Build.Child<Button>(view, "Back"))
                .Set("_continueButton", Build.Child<Button>(view, "Enter"));

        private static TMP_InputField Field(Component view, string name) => Build.Child<TMP_InputField>(view, name);

        /// <summary>
        /// Returned as the base TMP_Text type that the views' error fields use.
        /// </summary>
        private static TMP_Text Error(Component view, string name) => Build.Child<TextMeshProUGUI>(view, name, false);

        private static ErrorView ErrorView(Component menu, string name)
        {
            var view = Build.Child<ErrorView>(menu, name, false);
            return view.Set("_text", Build.Child<TextMeshProUGUI>(view, "Text")).Set("_continueButton", Build.Child<Button>(view, "Continue"));
        }

        /// <summary>The managers that live while the game runs.</summary>
        private static void BuildManagers()
        {
            // The scene manager gets its own list copy of the content's scenes.
            Build.Root<SceneManager>("SceneManager").Set("_scenes", Content.Scenes.ToList());
            Build.Root<DataProvider>("DataProvider");
            var windows = Build.Root<Canvas>("Windows");
            Build.Root<WindowManager>("WindowManager").Set("_windowsRoot", windows.transform);
            var sounds = Build.Root<SoundManagerHolder>("SoundManager");
            sounds.Set("_soundLibrary", Build.Child<CutsceneSoundLibrary>(sounds, "Library").Set("_soundList", Content.Sounds()))
                .Set("_soundChannelConfigs", Content.SoundChannels);
            // The area managers are built after the core managers, in the same scene.
            BuildAreaManagers();
        }

        /// <summary>The game's main scene (id 194): the floor, the player, the camera and the settings button.</summary>
        private static void BuildMainScene()
        {
            // Floor and player come first; the HUD canvas is then shared with every area's part of
            // this scene.
            BuildFloorAndPlayer();
            var hud = Build.Root<Canvas>("HUD");
            HudButton(hud, "Settings", new CallOpenWindowCommandMessage(Content.SettingsWindow));
            BuildAreaMainScene(hud);
        }

        /// <summary>A room the player walks in: the floor, the player, the camera and the input.</summary>
        private static void BuildFloorAndPlayer()
        {
            var floor = Build.Root<BoxCollider>("Floor");
            // The box's centre is at y -3 and its half height is 3, so its top lies at y 0 and it
            // spans x from -20 to 20.
            floor.size = new Vector3(40, 6, 1);
            floor.transform.position = new Vector3(0, -3, 0);
            // The layer name must exist in the project; NameToLayer gives -1 for an unknown name.
            floor.gameObject.layer = LayerMask.NameToLayer("Floor");

            var player = Build.Root<Player>("Player");
            player.transform.position = new Vector3(0, -3, 0);
            var skeleton = player.gameObject.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = Content.PlayerSkeleton;
            player.Set("_skeletonAnimation", skeleton);

            // Camera.main returns the first enabled camera tagged MainCamera in the loaded scenes,
            // such as the boot scene's, or null if there is none.
            Build.Root<CameraController>("CameraRig").mainCamera = Camera.main;
            Build.Root<InputManager>("InputManager");
        }

        /// <summary>A HUD button that publishes a message, as a scene's MessageCaller does.</summary>
        public static MessageCaller HudButton(Component hud, string name, IMessage message)
        {
            var caller = Build.Child<MessageCaller>(hud, name).Set("_message", message);
            // A click calls the caller's Call, which sends the message that was set on it.
            caller.gameObject.AddComponent<Button>().onClick.AddListener(caller.Call);
            return caller;
        }

        // Each area's scenes (added to _builders), its managers in the scene that keeps them, and its part of scene 194.
        private static void AddAreaScenes()
        {
            // A partial method that no other part of the class implements is removed by the
            // compiler along with its calls, so an area without scenes costs nothing here.
            AddQuestScenes(); AddDialogScenes(); AddAchievementScenes(); AddEncyclopediaScenes();
            AddCustomizationScenes(); AddFurnitureScenes(); AddMiniGameScenes(); AddClassScenes();
            AddQuestEndScenes(); AddTaskGameScenes(); AddActionGameScenes(); AddMasterGameScenes();
        }

        private static void BuildAreaManagers()
        {
            BuildQuestManagers(); BuildDialogManagers(); BuildAchievementManagers(); BuildEncyclopediaManagers();
            BuildCustomizationManagers(); BuildFurnitureManagers(); BuildMiniGameManagers(); BuildClassManagers();
            BuildQuestEndManagers(); BuildTaskGameManagers(); BuildActionGameManagers(); BuildMasterGameManagers();
        }

        private static void BuildAreaMainScene(Canvas hud)
        {
            BuildQuestMainScene(hud); BuildDialogMainScene(hud); BuildAchievementMainScene(hud); BuildEncyclopediaMainScene(hud);
            BuildCustomizationMainScene(hud); BuildFurnitureMainScene(hud); BuildMiniGameMainScene(hud); BuildClassMainScene(hud);
            BuildQuestEndMainScene(hud); BuildTaskGameMainScene(hud); BuildActionGameMainScene(hud); BuildMasterGameMainScene(hud);
        }

        /// <summary>
        /// Each area file may implement its three hooks: scene builders, managers, and its part of
        /// the main scene.
        /// </summary>
        static partial void AddQuestScenes();
        static partial void AddDialogScenes();
        static partial void AddAchievementScenes();
        static partial void AddEncyclopediaScenes();
        static partial void AddCustomizationScenes();
        static partial void AddFurnitureScenes();
        static partial void AddMiniGameScenes();
        static partial void AddClassScenes();
        static partial void BuildQuestManagers();
        static partial void BuildDialogManagers();
        static partial void BuildAchievementManagers();
        static partial void BuildEncyclopediaManagers();
        static partial void BuildCustomizationManagers();
        static partial void BuildFurnitureManagers();
        static partial void BuildMiniGameManagers();
        static partial void BuildClassManagers();
        static partial void BuildQuestMainScene(Canvas hud);
        static partial void BuildDialogMainScene(Canvas hud);
        static partial void BuildAchievementMainScene(Canvas hud);
        static partial void BuildEncyclopediaMainScene(Canvas hud);
        static partial void BuildCustomizationMainScene(Canvas hud);
        static partial void BuildFurnitureMainScene(Canvas hud);
        static partial void BuildMiniGameMainScene(Canvas hud);
        static partial void BuildClassMainScene(Canvas hud);
        static partial void AddQuestEndScenes();
        static partial void AddTaskGameScenes();
        static partial void AddActionGameScenes();
        static partial void AddMasterGameScenes();
        static partial void BuildQuestEndManagers();
        static partial void BuildTaskGameManagers();
        static partial void BuildActionGameManagers();
        static partial void BuildMasterGameManagers();
        static partial void BuildQuestEndMainScene(Canvas hud);
        static partial void BuildTaskGameMainScene(Canvas hud);
        static partial void BuildActionGameMainScene(Canvas hud);
        static partial void BuildMasterGameMainScene(Canvas hud);
    }
}
