// The class: the seating window (classmates dragged onto desks, with its first-time tutorial), the gifts window
// (a classmate, then an owned collection item and an amount to give them), the notification manager, and the HUD
// buttons of scene 194 that open the two windows.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Messages;
using WELVIZA.Notifications;
using WELVIZA.Tutorial;
using WELVIZA.UiElements;
using WELVIZA.Windows;
using WELVIZA.Windows.Gifts;
using WELVIZA.Windows.StudentSeating;

namespace Host
{
    public static partial class Content
    {
        public static WindowPrototype ClassSchemeWindow { get; private set; }
        public static WindowPrototype GiftsWindow { get; private set; }
        public static WindowPrototype SelectGiftWindow { get; private set; }

        static partial void RegisterClass()
        {
            // SelectGiftWindow must exist before Gifts runs, since the gifts tab stores it.
            ClassSchemeWindow = Window(ClassScheme());
            SelectGiftWindow = Window(SelectGift());
            // Created before its prefab, because the prefab's close button carries a message
            // naming this prototype.
            GiftsWindow = ScriptableObject.CreateInstance<WindowPrototype>();
            GiftsWindow.Set("_prefab", (BaseWindow) Gifts(GiftsWindow));
        }

        private static WindowPrototype Window(BaseWindow prefab) => ScriptableObject.CreateInstance<WindowPrototype>().Set("_prefab", prefab);

        /// <summary>
        /// Sets size and local position; x and y default to the parent's centre.
        /// </summary>
        private static RectTransform Rect(Component parent, string name, float width, float height, float x = 0, float y = 0)
        {
            var rect = Build.Child<RectTransform>(parent, name);
            rect.sizeDelta = new Vector2(width, height);
            rect.localPosition = new Vector3(x, y);
            return rect;
        }

        private static TMP_Text Text(Component parent, string name, string text = null)
        {
            var label = Build.Child<TextMeshProUGUI>(parent, name);
            label.text = text;
            return label;
        }

        /// <summary>
        /// The seating window: the classmates in a row at the bottom, the desks in a row above; each desk has two
        /// places, each a drop target that shows the seated student's name. The tutorial lifts the classmates,
        /// then the desks.
        /// </summary>
        private static ClassSchemeWindow ClassScheme()
        {
            var window = Engine.NewPrefab("ClassSchemeWindow").AddComponent<ClassSchemeWindow>();
            ((RectTransform) window.transform).sizeDelta = new Vector2(1600, 900);

            // The classmates strip sits 300 below the window's centre, with the scrolling on it.
            var list = Rect(window, "Classmates", 1200, 140, 0, -300).gameObject.AddComponent<ClassSchemeScrollViewSystem>();
            var students = Rect(list, "Students", 1000, 120);
            students.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
            var student = Rect(students, "Student", 100, 100).gameObject.AddComponent<StudentIcon>();
            // Added before the Set below, which reads the Mask back with GetComponent.
            student.gameObject.AddComponent<Mask>();
            student.Set("_name", Text(student, "Name")).Set("_inactiveObj", Build.Child<Image>(student, "cover").gameObject)
                .Set("_activeObj", Build.Child<Image>(student, "baseSelected").gameObject)
                .Set("_basePanel", Build.Child<Image>(student, "base").gameObject).Set("_mask", student.GetComponent<Mask>());
            // The students row is the content, so its children are what the scroll system shows
            // and pages through.
            list.Set("_content", students.gameObject).Set("_leftButton", Build.Child<Button>(list, "Left"))
                .Set("_rightButton", Build.Child<Button>(list, "Right"));

            var desks = Rect(window, "ClassDesks", 1400, 200, 0, 150);
            desks.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 60;
            var desk = Rect(desks, "Desk", 260, 120).gameObject.AddComponent<Desk>();
            var places = new RectTransform[2];
            var icons = new DeskIcon[2];
            for (var i = 0; i < 2; i++)
            {
                // Places sit at x -65 and 65, 130 apart and centred on the 260-wide desk.
                places[i] = Rect(desk, "Place" + (i + 1), 100, 100, i * 130 - 65);
                icons[i] = places[i].gameObject.AddComponent<DeskIcon>()
                    .Set("_name", Text(places[i], "Name")).Set("_inactiveObj", Build.Child<Image>(places[i], "cover").gameObject);
            }
            // The same rects are the desk's icons' parents and its hit places.
            desk.Set("_deskIcons", icons).Set("hitPlaceRectTransforms", places);

            // Steps find objects by name, so these must match the rect names "Classmates" and
            // "ClassDesks" above.
            var tutorial = window.gameObject.AddComponent<TutorialManager>().Set("_tutorialSteps", new List<TutorialStep>
            {
                new TutorialStep { TutorialObjectNames = { "Classmates" } },
                new TutorialStep { TutorialObjectNames = { "ClassDesks" } },
            });
            // _hitPLaceRectTransform gets the first desk place.
            return window.Set("_buttonClose", Build.Child<Button>(window, "Close")).Set("_deskPrefab", desk)
                .Set("_prefabStudent", student).Set("_hitPLaceRectTransform", places[0])
                .Set("_tutorialManager", tutorial).Set("_scrollViewSystem", list);
        }

        /// <summary>The gifts window: its tab lists the classmates, a click on one opens the gift selection.</summary>
        private static GiftsWindow Gifts(WindowPrototype prototype)
        {
            var window = Engine.NewPrefab("GiftsWindow").AddComponent<GiftsWindow>();
            // Closing goes through a message naming this window's prototype.
            var close = Build.Child<MessageCaller>(window, "Close").Set("_message", new CallCloseWindowCommandMessage(prototype));
            // The Button is added here and calls the caller on click.
            close.gameObject.AddComponent<Button>().onClick.AddListener(close.Call);

            // A separate prefab, not a child of the window; the tab keeps it as _widgetPrefab.
            var widget = Engine.NewPrefab("Classmate").AddComponent<SendGiftWidget>();
            // The whole widget is the button.
            widget.Set("_avatar", Avatar(widget)).Set("_nickname", Text(widget, "Nickname")).Set("_button", widget.gameObject.AddComponent<Button>());
            var tab = Build.Child<SendGiftTab>(window, "SendGiftTab");
            tab.Set("_widgetPrefab", widget).Set("_content", Build.Child<Transform>(tab, "List")).Set("_selectGiftWindow", SelectGiftWindow);
            return window.Set("_sendGiftTab", tab);
        }

        /// <summary>
        /// The gift selection: the era (hobby first) with next and previous, the owned items of that era, the
        /// chosen item, the amount with + and -, the present button, and both players.
        /// </summary>
        private static SelectGiftWindow SelectGift()
        {
            var window = Engine.NewPrefab("SelectGiftWindow").AddComponent<SelectGiftWindow>();
            var scroll = Build.Child<ScrollRect>(window, "Items");
            var item = Build.Child<ItemDisplay>(scroll, "Item");
            item.Set("_icon", Build.Child<Image>(item, "Icon")).Set("_amount", Text(item, "Amount")).Set("_button", item.gameObject.AddComponent<Button>());
            window.Set("_epochPreviewButton", Build.Child<Button>(window, "Previous")).Set("_epochText", Text(window, "Era"))
                .Set("_epochNextButton", Build.Child<Button>(window, "Next"))
                .Set("_scrollRect", scroll).Set("_itemPrefab", item)
                .Set("_noAvailableItems", Text(window, "NoItems", "Нет предметов").gameObject)
                .Set("_itemIcon", Build.Child<Image>(window, "ItemIcon"))
                .Set("_amountDecreaseButton", Build.Child<Button>(window, "Minus")).Set("_amountText", Text(window, "Amount"))
                .Set("_amountIncreaseButton", Build.Child<Button>(window, "Plus"))
                .Set("_presentButton", Build.Child<Button>(window, "Present"))
                .Set("_myAvatar", Player(window, "Me")).Set("_targetPlayerAvatar", Player(window, "Target"));
            return window;
        }

        /// <summary>
        /// Used for both players; each gets its own avatar and nickname children.
        /// </summary>
        private static CharacterDisplay Player(Component window, string name)
        {
            var player = Build.Child<CharacterDisplay>(window, name);
            return player.Set("_avatar", Avatar(player)).Set("_nickname", Text(player, "Nickname"));
        }

        /// <summary>
        /// The control is added on the Image child named "Avatar" and drives that image.
        /// </summary>
        private static UriImageControl Avatar(Component parent)
        {
            var image = Build.Child<Image>(parent, "Avatar");
            return image.gameObject.AddComponent<UriImageControl>().Set("_image", image);
        }
    }

    public static partial class Scenes
    {
        static partial void BuildClassManagers()
        {
            // Build.Root takes only a name here, with no fields set.
            Build.Root<NotificationManager>("NotificationManager");
            // The collections whose owned items can be given, unless the encyclopedia's managers hold them already.
            if (UnityEngine.Object.FindObjectOfType<CollectionManager>() == null)
                Build.Root<CollectionManager>("CollectionManager").Set("_referencesSO", ScriptableObject.CreateInstance<CollectionReferencesSO>()
                    .Set("_collections", new[] { Content.Mushrooms, Content.Shells }));
        }

        static partial void BuildClassMainScene(Canvas hud)
        {
            // Both buttons open their windows by message; the prototypes must be registered first.
            HudButton(hud, "Class", new CallOpenWindowCommandMessage(Content.ClassSchemeWindow));
            HudButton(hud, "Gifts", new CallOpenWindowCommandMessage(Content.GiftsWindow));
        }
    }
}
