/*
 * End-to-end tests of conversations, character moves, tutorial hints, the helper's speech and
 * cutscenes, run against the shared game server. Most tests subscribe to game messages through
 * MessageUtility to record when dialogs end, which tasks complete and which voice clips start, in
 * order. They advance simulated time with Engine.Run and then read the displayed text and the
 * playing audio through the Text and Playing helpers. Two tests jump the second quest line to the
 * quest that holds the dialog task to reach the village. Two others build a helper speech or a
 * cutscene prefab in code to exercise those commands on their own.
 */
using System.Collections.Generic;
using System.Linq;
using Fungus;
using Host;
using Spine.Unity;
using TMPro;
using UnityEngine;
using WELVIZA.Dialogs;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.Movement;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class DialogsTests
    {
        /// <summary>
        /// Path of the say dialog inside the instantiated conversation; its Name and Story children
        /// hold the speaker and the line.
        /// </summary>
        private const string Say = "Conversation(Clone)/SayDialog";
        private readonly GameServerFixture _server;

        public DialogsTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// The null-conditional returns null when the object is absent, so a test can assert a
        /// missing text without an exception.
        /// </summary>
        private static string Text(string path) => Play.Find(path)?.GetComponent<TMP_Text>().text;

        /// <summary>
        /// True when any audio source in the scene is playing a clip with that name.
        /// </summary>
        private static bool Playing(string clip) => Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip);

        /// <summary>Enters scene 194 and clicks through its tutorial.</summary>
        private string Enter()
        {
            var data = Play.Register(_server.Url);
            // The returned data is only needed by tests that restart.
            Play.Do("click HUD/TutorialBlackLayer", "click HUD/TutorialBlackLayer");
            return data;
        }

        /// <summary>Goes to the cutscene scene through scene 194's door.</summary>
        private void EnterTheCutscene()
        {
            Enter();
            Play.Do("click HUD/Cutscene");
            // The cutscene scene has 5 seconds to load.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(Content.CutsceneSceneName), 5));
        }

        [Fact]
        public void ClickOnSofiaRunsTheConversationAndItsEndCompletesTheDialogTask()
        {
            Enter();
            var ended = new List<bool>();
            var completed = new List<int>();
            // At the end: the portraits gone offscreen and the player shown again.
            MessageUtility.Subscribe<EndDialogMessage>(_ => ended.Add(Play.Find("DialogScene/offscreenLeft/SofiaPortrait") != null && Player.Instance.gameObject.activeSelf));
            MessageUtility.Subscribe<TaskCompleteMessage>(m => completed.Add(m.Task.Id));
            // The fair, after the areas' quests.
            Play.StartLineAt(Content.SecondQuestLine, Content.SecondQuestLine.GetCollection().Last().GetCollection().First(q => q.GetCollection().Contains(Content.DialogTask)));
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Village"), 5));
            Engine.Run(1);
            Assert.NotNull(Play.Find("Sofia/ExclamationMark(Clone)"));

            // The player walks from 0 to Sofia at -9, 3 units a second, and clicks her.
            Play.Do("click Sofia");
            // 9 units at 3 a second take 3 seconds, and 4.5 seconds leave time for the
            // conversation to open.
            Engine.Run(4.5f);
            Assert.Null(Play.Find("Sofia/ExclamationMark(Clone)"));
            Assert.Equal("Сова Софья", Text(Say + "/Name"));
            Assert.Equal("Здравствуй! Я Сова Софья, я учу зверят грамоте.", Text(Say + "/Story"));
            Assert.True(Play.Find("DialogScene/left/SofiaPortrait").activeSelf);
            // The player object is hidden while the conversation runs.
            Assert.False(Player.Instance.gameObject.activeSelf);

            Play.Do($"click {Say}");
            Engine.Run(1.5f);
            Assert.Equal("Лис Лука", Text(Say + "/Name"));
            // Luka's skin is set to "scarf" by the time his line shows.
            Assert.Equal("scarf", Play.Find("Luka").GetComponent<SkeletonAnimation>().Skeleton.Skin.Name);
            Assert.NotNull(Play.Find("DialogScene/right/LukaPortrait"));

            // The move waits for Luka to reach move point 1 (12 units at 3 a second) before the next line.
            Play.Do($"click {Say}");
            // After 2 of the 4 seconds Luka is still speaking and no task has completed.
            Engine.Run(2);
            Assert.Equal("Лис Лука", Text(Say + "/Name"));
            Assert.Empty(completed);
            Engine.Run(3);
            // From x 8 to x -4 is 12 units. After 5 seconds in all, Luka stands at move point 1
            // and the next speaker has the line.
            Assert.Equal(new Vector3(-4, -2, 0), Play.Find("Luka").transform.position);
            Assert.Equal("Сова Софья", Text(Say + "/Name"));

            // The end; the line goes on to its next task, the way to the picture puzzle.
            Play.Do($"click {Say}");
            Engine.Run(0.5f);
            // Exactly one EndDialogMessage arrived, with portraits offscreen and the player
            // active.
            Assert.Equal(new[] { true }, ended);
            // The dialog task completes first and only once. Other tasks may follow as the line
            // goes on.
            Assert.Equal(Content.DialogTask.Id, completed[0]);
            Assert.Single(completed, id => id == Content.DialogTask.Id);
            Assert.Null(Play.Find("Conversation(Clone)"));
        }

        [Fact]
        public void AnimationOnlyMoveEndsWithTheAnimationAndANegativePointHidesTheCharacter()
        {
            Enter();
            // The fair, after the areas' quests.
            Play.StartLineAt(Content.SecondQuestLine, Content.SecondQuestLine.GetCollection().Last().GetCollection().First(q => q.GetCollection().Contains(Content.DialogTask)));
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Village"), 5));
            var luka = Play.Find("Luka");
            var ends = 0;
            // Counts EndCommandMessage, which neither move below may publish.
            MessageUtility.Subscribe<EndCommandMessage>(_ => ends++);
            var done = 0;

            // As MoveSpineModel publishes it: -999 plays the animation (1 s) where the character stands.
            new MoveSpineCharacterMessage(Content.Luka.Id, -999, "walk", () => done++).Publish();
            Engine.Run(0.5f);
            // At 0.5 seconds the one-second animation has not finished, so the callback has not
            // run.
            Assert.Equal(0, done);
            Engine.Run(0.7f);
            Assert.Equal(1, done);
            // The move with -999 leaves Luka where he stood and returns him to idle after walking
            // in place.
            Assert.Equal(new Vector3(8, -2, 0), luka.transform.position);
            Assert.Equal("idle", luka.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0).Animation.Name);

            new MoveSpineCharacterMessage(Content.Luka.Id, -1, "walk", () => done++).Publish();
            // A negative point hides the character and runs the callback at once, inside Publish,
            // with no time passing.
            Assert.Equal(2, done);
            Assert.False(luka.activeSelf);
            Assert.Equal(0, ends);
        }

        [Fact]
        public void TutorialStepDoneIsSavedAndNotShownAgainAfterARestart()
        {
            var data = Play.Register(_server.Url);
            // After registration the first hint shows along with the highlighted Hint button and
            // the hint tutorial.
            Assert.Equal("Это подсказка: помощник скажет, что делать.", Text("TutorialHint(Clone)/Text"));
            Assert.NotNull(Play.Find("HUD/TutorialBlackLayer/Hint"));
            Assert.NotNull(Play.Find("HUD/Tutorial_Hint(Clone)"));

            // A click on the highlighted button presses the mouse: the step ends, and the button calls the helper.
            Play.Do("click HUD/TutorialBlackLayer/Hint");
            // The click ends the step, closes the hint and opens the helper with its first phrase,
            // and the hint to press it again appears.
            Assert.Null(Play.Find("TutorialHint(Clone)"));
            Assert.Equal("Кликни по сове, чтобы поговорить с ней.", Text("Helper/Window/Panel/Text"));
            Assert.Equal("Не знаешь, что дальше? Нажми на неё.", Text("TutorialHintAgain(Clone)/Text"));
            Engine.Run(3);
            // Three seconds then waiting for the server let the finished step be saved before the
            // restart.
            Play.WaitForServer();

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            Engine.Run(1);
            // After the restart the first hint stays closed and only the hint to press it again
            // returns.
            Assert.Null(Play.Find("TutorialHint(Clone)"));
            Assert.NotNull(Play.Find("TutorialHintAgain(Clone)"));
            Assert.NotNull(Play.Find("HUD/TutorialBlackLayer/Hint"));

            // A click on the black layer closes it and its hint, and leaves the HUD Hint button.
            Play.Do("click HUD/TutorialBlackLayer");
            Assert.Null(Play.Find("HUD/TutorialBlackLayer"));
            Assert.NotNull(Play.Find("HUD/Hint"));
            Assert.Null(Play.Find("TutorialHintAgain(Clone)"));
        }

        [Fact]
        public void HelperPlaysItsPhrasesInOrderWithTheirVoicesAndEndsWithEndDialogMessage()
        {
            Enter();
            var events = new List<string>();
            // Voice clips, the dialog end and the helper's hiding are recorded in one list, so
            // their order is checked.
            MessageUtility.Subscribe<PlaySpeechAudioClipMessage>(m => events.Add(m.AudioClip.name));
            MessageUtility.Subscribe<EndDialogMessage>(_ => events.Add("end"));
            MessageUtility.Subscribe<HideHelperMessage>(_ => events.Add("hide"));

            Play.Do("click HUD/Hint");
            Assert.Equal("Кликни по сове, чтобы поговорить с ней.", Text("Helper/Window/Panel/Text"));
            // The first phrase starts with the "hint_1" voice.
            Assert.True(Playing("hint_1"));
            Engine.Run(2);
            // After 2 seconds the second phrase and its voice follow.
            Assert.Equal("Восклицательный знак показывает, кто тебя ждёт.", Text("Helper/Window/Panel/Text"));
            Assert.Equal(new[] { "hint_1", "hint_2" }, events);

            Engine.Run(3.1f);
            // By 5.1 seconds the speech has ended: the end comes before the hide, and the window
            // is gone.
            Assert.Equal(new[] { "hint_1", "hint_2", "end", "hide" }, events);
            Assert.Null(Play.Find("Helper/Window"));

            // A second call during the speech starts it anew: the window stays until the new speech ends, which ends once.
            events.Clear();
            Play.Do("click HUD/Hint");
            Engine.Run(1);
            // The second click, 1 second in, restarts the speech. The first speech's end never
            // arrives.
            Play.Do("click HUD/Hint");
            // 4.5 seconds after the restart the second phrase is still showing, since the speech
            // lasts about 5 seconds.
            Engine.Run(4.5f);
            Assert.Equal("Восклицательный знак показывает, кто тебя ждёт.", Text("Helper/Window/Panel/Text"));
            Assert.Equal(new[] { "hint_1", "hint_1", "hint_2" }, events);
            Engine.Run(1);
            // Only one end and one hide follow, 5.5 seconds after the restart.
            Assert.Equal(new[] { "hint_1", "hint_1", "hint_2", "end", "hide" }, events);
        }

        [Fact]
        public void HelperDialogSaysEachPhraseUntilItIsClicked()
        {
            Enter();
            const string dialog = "HelperDialog(Clone)/Canvas/SayDialog";
            // A speech asset with two phrases, set through the Set helper on the Phrases field.
            var speech = ScriptableObject.CreateInstance<HelperSpeechSO>().Set("Phrases", new List<HelperSpeechSO.PhrasesStruct>
            {
                new HelperSpeechSO.PhrasesStruct { text = "Первая" }, new HelperSpeechSO.PhrasesStruct { text = "Вторая" },
            });
            var ends = 0;
            MessageUtility.Subscribe<EndDialogMessage>(_ => ends++);
            // As a mini-game plays its speech.
            Object.Instantiate(Content.HelperDialog).GetComponent<HelperFungusDialog>().Init(speech);
            // The first phrase is showing 1 second after Init.
            Engine.Run(1);
            Assert.Equal("Первая", Text(dialog + "/Story"));

            Play.Do($"click {dialog}");
            Engine.Run(1);
            Assert.Equal("Вторая", Text(dialog + "/Story"));
            // No end yet, because the dialog waits for a click on each phrase.
            Assert.Equal(0, ends);
            Play.Do($"click {dialog}");
            Engine.Run(1);
            // The click on the last phrase ends the dialog once and removes it.
            Assert.Equal(1, ends);
            Assert.Null(Play.Find(dialog));
        }

        [Fact]
        public void CutscenePlaysItsVoiceAndSubtitlesThenGoesBackToTheMainScene()
        {
            EnterTheCutscene();

            Engine.Run(1);
            // At 1 second the first subtitle shows and the voice plays. At 2.5 seconds the second
            // subtitle shows.
            Assert.Equal("Давным-давно в лесной школе…", Text("Cutscene/Subtitle"));
            Assert.True(Playing("cutscene_voice"));
            Engine.Run(1.5f);
            Assert.Equal("…сова Софья учила зверят грамоте.", Text("Cutscene/Subtitle"));
            // The tween moves the art in from (-8, 4) and stops a frame short of the centre.
            Assert.True(Vector3.Distance(Vector3.zero, Play.Find("Cutscene/Art").transform.localPosition) < 0.5f);
            Assert.Equal("fly", Play.Find("Cutscene/Art").GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);

            // The cutscene unloads and Main is back within 5 seconds.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main") && !Play.SceneLoaded(Content.CutsceneSceneName), 5));
        }

        [Fact]
        public void CutsceneWithTextGoesOnWhenWrittenAndAnAnimationWithoutNameOnlyWaits()
        {
            Enter();
            var errors = new List<string>();
            // Collects errors and exceptions logged while the cutscene runs. None may appear, even
            // with an animation command that names no animation.
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
            // A cutscene prefab as the village's, which removes itself at its end; its command writes a text and does not
            // wait for the voice-over, and the animation command after it names no animation.
            var prefab = Engine.NewPrefab("TextCutscene");
            var canvas = prefab.AddComponent<Canvas>();
            // hideCharacters is off and the dialog prefab is the cutscene itself, so the stop
            // command removes it at its end.
            Scenes.Cutscene(canvas, prefab.AddComponent<BaseStopDialogFungusCommand>().Set("hideCharacters", false).Set("DialogPrefab", prefab));
            Build.Child<TextMeshProUGUI>(canvas, "Text");
            // Private fields are set through Set: the text object is the child just added, with no
            // wait for the voice and a one-line text.
            prefab.GetComponent<CutsceneCommand>().Set("_textObject", prefab.transform.Find("Text").gameObject)
                .Set("_waitUntilVOIsFinished", false).Set("_text", new StringDataMulti { stringVal = "Сова летит." });
            prefab.GetComponent<F_PlayAnimation>().Set("_animationName", "");
            Object.Instantiate(prefab);

            // The text must be written within 5 seconds.
            Assert.True(Engine.RunUntil(() => Text("TextCutscene(Clone)/Text") == "Сова летит.", 5));
            // The cutscene must remove itself within 1 second after the text, so the empty
            // animation command only waits.
            Assert.True(Engine.RunUntil(() => Play.Find("TextCutscene(Clone)") == null, 1));
            Assert.Empty(errors);
        }

        [Fact]
        public void SpaceSkipsTheCutscene()
        {
            EnterTheCutscene();
            // Half a second in, the cutscene is playing when Space is pressed.
            Engine.Run(0.5f);

            Play.Do("key Space");
            // The skip returns to Main within 1 second, well before the cutscene would end.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main") && !Play.SceneLoaded(Content.CutsceneSceneName), 1));
        }
    }
}
