// The action mini-games of the content quest line (issue 17): each a scene on the MiniGameManager frame of
// host/MiniGames.cs, reached from its task in the second quest line's village group. Ids: scenes 1700-1799, prototypes
// and tasks 17000-17999.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Minigames;
using WELVIZA.Minigames.Clicker;
using WELVIZA.QuestSystem;
using WELVIZA.UiElements;

namespace Host
{
    public static partial class Content
    {
        public const int ClickerSceneId = 1701;
        public const string ClickerScene = "Clicker";

        /// <summary>Knock on the drum four times.</summary>
        public static ClickerPrototype Clicker { get; private set; }

        /// <summary>The quest that plays the action games, one after another, and goes back to the village.</summary>
        public static QuestPrototype ActionGames { get; private set; }

        static partial void RegisterActionGames()
        {
            Clicker = ActionGame<ClickerPrototype>(17001, "Стучи в барабан", "Постучи в барабан, пока полоска не заполнится.", "Громко вышло!");
            Clicker.RequiredNumberOfClicks = 4;
            Clicker.ProgressStep = 0.25f;

            var tasks = MiniGameTasks(ClickerSceneId, ClickerScene, 17010, Clicker, back: Village);
            ActionGames = ScriptableObject.CreateInstance<QuestPrototype>().Set("allTasks", tasks.ToList());
            ActionGames.Initialize(17000, "ActionGames", "Весёлые игры", "", null);
            ActionGames.name = ActionGames.AssetName;
            AddQuest(ActionGames);
        }

        /// <summary>A game's prototype with its intro (speech 0) and outro (speech 1).</summary>
        private static T ActionGame<T>(int id, string title, string intro, string outro) where T : MiniGamePrototype
        {
            var game = ScriptableObject.CreateInstance<T>();
            game.Initialize(id, title, title, "", null);
            game.name = title;
            game.speeches.Add(new Speech { index = 0, helperSpeech = Speech(intro) });
            game.speeches.Add(new Speech { index = 1, helperSpeech = Speech(outro) });
            return game;
        }
    }

    public static partial class Scenes
    {
        static partial void AddActionGameScenes()
        {
            _builders[Content.ClickerScene] = BuildClicker;
        }

        /// <summary>The clicker: a drum in the world to click, the progress bar under the manager.</summary>
        private static void BuildClicker()
        {
            var clicker = MiniGame<ClickerManager>("Clicker");
            clicker._progressBar = Build.Child<ProgressBar>(clicker, "Progress");
            var drum = Build.Root<ClickableObject>("Drum");
            drum.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        }
    }
}
