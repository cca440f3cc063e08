using System.Collections.Generic;
using Host;
using TMPro;
using WELVIZA.Messages;
using WELVIZA.Minigames.Clicker;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The action games, each in its scene as its task loads it (SceneManager by the scene's id) and started by the
    /// StartMiniGameMessage its TaskMiniGame publishes.
    /// </summary>
    [Collection("server")]
    public class ActionGamesTests
    {
        private const string Dialog = "HelperDialog(Clone)/Canvas/SayDialog";
        private readonly GameServerFixture _server;
        private readonly List<string> _heard = new List<string>();

        public ActionGamesTests(GameServerFixture server) => _server = server;

        /// <summary>Registers, loads the game's scene and starts the game (its prototype read once Content is registered).</summary>
        private void Reach(int sceneId, string scene, System.Func<MiniGamePrototype> prototype)
        {
            Play.Register(_server.Url);
            var game = prototype();
            SceneManager.Instance.LoadScene(sceneId);
            Play.Do("wait 3");
            Assert.True(Play.SceneLoaded(scene), Commands.Show());
            MessageUtility.Subscribe<EndMiniGameMessage>(m => _heard.Add("end"));
            new StartMiniGameMessage(game).Publish();
            Play.Do("wait 1");
            Assert.Equal(game.speeches[0].helperSpeech.name, Play.Find(Dialog + "/Story").GetComponent<TMP_Text>().text);
            Play.Do($"click {Dialog}", "wait 1");
        }

        /// <summary>The outro is clicked away; the victory panel's button ends the game (its task completes on that).</summary>
        private void Victory()
        {
            Play.Do("wait 1", $"click {Dialog}", "wait 1");
            Assert.Empty(_heard);
            Play.Do("click Victory/Button", "wait 1");
            Assert.Equal(new[] { "end" }, _heard);
        }

        [Fact]
        public void ClickerFillsItsBarAStepAClickAndWinsWhenFull()
        {
            Reach(Content.ClickerSceneId, Content.ClickerScene, () => Content.Clicker);
            var bar = BaseClickerManager.Instance._progressBar;
            Play.Do("click Drum", "click Drum", "click Drum");
            Assert.Equal(0.75f, bar.Progress, 3);
            Assert.Null(Play.Find("Victory/Button"));
            Play.Do("click Drum");
            Assert.Equal(1f, bar.Progress, 3);
            Victory();
        }
    }
}
