using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Quests;
using WELVIZA.QuestSystem;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    [Collection("server")]
    public class MiniGamesTests
    {
        private readonly GameServerFixture _server;
        private readonly ITestOutputHelper _out;

        public MiniGamesTests(GameServerFixture server, ITestOutputHelper output)
        {
            _server = server;
            _out = output;
        }

        /// <summary>The quest of the given tasks, made and started as the quest system does it.</summary>
        private static Quest StartQuest(params TaskPrototype[] tasks)
        {
            var prototype = ScriptableObject.CreateInstance<QuestPrototype>().Set("allTasks", tasks.ToList());
            prototype.Initialize(3000, "MiniGames", "MiniGames", "", null);
            var quest = new GameObject("Quest").AddComponent<Quest>();
            quest.Initialize(prototype, new QuestMemento { ProgressController = new QuestProgressController<QuestLineData>(3000) });
            quest.Activate();
            return quest;
        }

        [Fact]
        public void Explore()
        {
            Play.Register(_server.Url);
            var log = new List<string>();
            Application.logMessageReceived += (c, s, t) => log.Add(t + ": " + c);
            MessageUtility.Subscribe<ActivateContinueButtonMessage>(m => log.Add("continue"));
            MessageUtility.Subscribe<ActivateHintMessage>(m => log.Add("hint"));
            MessageUtility.Subscribe<EndDialogMessage>(m => log.Add("end dialog"));
            MessageUtility.Subscribe<CallHelperMinigameMessage>(m => log.Add("helper " + m.HelperSpeechSO.name));
            MessageUtility.Subscribe<TaskCompleteMessage>(m => log.Add("task complete " + m.Task));
            StartQuest(Content.PicturePuzzleTasks);
            Engine.Run(2);
            _out.WriteLine(Commands.Show());
            Play.Do("click HelperDialog(Clone)/Canvas/SayDialog");
            Engine.Run(1);
            log.Add("---- intro clicked");
            Play.Do("drag Puzzle/ScrollView/Fragments/0/Fragment 5 5");
            log.Add("---- wrong place");
            Play.Do("drop Puzzle/ScrollView/Fragments/4/Fragment Puzzle/Pivots/Pivot1");
            log.Add("---- wrong fragment");
            Engine.Run(1);
            _out.WriteLine(Commands.Show());
            Play.Do("drop Puzzle/ScrollView/Fragments/0/Fragment Puzzle/Pivots/Pivot0");
            log.Add("---- placed 0");
            Engine.Run(7);
            log.Add("---- waited");
            _out.WriteLine(Commands.Show());
            for (var i = 1; i < 4; i++) Play.Do($"drop Puzzle/ScrollView/Fragments/{i}/Fragment Puzzle/Pivots/Pivot{i}");
            Engine.Run(2);
            _out.WriteLine(Commands.Show());
            Play.Do("click HelperDialog(Clone)/Canvas/SayDialog");
            Engine.Run(2);
            _out.WriteLine(Commands.Show());
            _out.WriteLine(string.Join("\n", log));
            Play.Do("click Victory/Button");
            Engine.Run(3);
            _out.WriteLine(Commands.Show());
            _out.WriteLine(string.Join("\n", log));
        }
    }
}
