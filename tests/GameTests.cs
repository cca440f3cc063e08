/*
 * Tests the settings window, click-to-move, volume saving, overlapping sound fades and scene load
 * messages. Most tests register a player on the shared server; the fade test instead resets the
 * engine and builds a SoundVolumeAnimator and AudioController on a bare GameObject. Messages are
 * captured by MessageUtility subscriptions that append strings in arrival order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolroLix.Sounds;
using SolroLix.Sounds.Animations;
using WELVIZA.Messages;
using WELVIZA.Movement;
using WELVIZA.Windows;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class GameTests
    {
        private const string Settings = "Windows/SettingsWindow(Clone)";
        private readonly GameServerFixture _server;

        public GameTests(GameServerFixture server) => _server = server;

        [Fact]
        public void SettingsWindowOpensByItsPrototypeAndClosing()
        {
            Play.Register(_server.Url);
            var events = new List<string>();
            MessageUtility.Subscribe<WindowOpenedMessage>(m => events.Add("opened " + m.Window.GetType().Name));
            MessageUtility.Subscribe<WindowClosedMessage>(m => events.Add("closed " + m.Window.GetType().Name));

            Play.Do("click HUD/Settings");
            Assert.NotNull(Play.Find(Settings));
            // The second HUD click while the window is open adds no second "opened" event; only
            // one open and one close are recorded.
            Play.Do("click HUD/Settings", $"click {Settings}/Close");

            Assert.Null(Play.Find(Settings));
            Assert.Equal(new[] { "opened SettingsUI", "closed SettingsUI" }, events);
        }

        [Fact]
        public void ClickOnTheFloorWalksThePlayerThere()
        {
            Play.Register(_server.Url);

            // Sets the mouse to the world point, then clicks the floor; after 3 time units the
            // player stands exactly at (6, -2, 0).
            Play.Do("mouse 6 -2", "click Floor");
            Engine.Run(3);
            Assert.Equal(new Vector3(6, -2, 0), Player.Instance.transform.position);
        }

        [Fact]
        public void VolumeChangeIsSavedAndAppliedAgainAfterARestart()
        {
            var data = Play.Register(_server.Url);
            // Dragging the Effects slider to 0.3 leaves the mixer's Effects_Volume at -56, checked
            // to 3 decimals.
            Play.Do("click HUD/Settings", $"drag {Settings}/Effects 0.3 0");
            Assert.True(Host.Content.Mixer.GetFloat("Effects_Volume", out var volume));
            Assert.Equal(-56, volume, 3);
            Engine.Run(3);
            // The saved setting must reach the server before the restart reads it back.
            Play.WaitForServer();

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));

            Assert.True(Host.Content.Mixer.GetFloat("Effects_Volume", out volume));
            Assert.Equal(-56, volume, 3);
            // The background volume was not touched and stays at 0.
            Assert.True(Host.Content.Mixer.GetFloat("Background_Volume", out volume));
            Assert.Equal(0, volume, 3);
        }

        [Fact]
        public void FadeStartedDuringAnotherEndsAtItsOwnVolume()
        {
            Engine.Reset();
            var sounds = new GameObject("SoundManager");
            var animator = new SoundVolumeAnimator(sounds.AddComponent<Holder>(), 0.5f);
            var controller = new AudioController(1, sounds.AddComponent<AudioSource>());
            controller.SetConstVolume(1);
            controller.Set(AudioClip.Create("music", 60));
            controller.PlayRepeat();

            // A mute from 1 to 0 is cut a quarter unit in by an unmute from 0 to 1; after a
            // further unit the source must be at 1, the second fade's end value.
            animator.AnimateMuteWSave(controller, 1, 0);
            Engine.Run(0.25f);
            animator.AnimateUnMuteWSave(controller, 0, 1);
            Engine.Run(1);

            Assert.Equal(1, sounds.GetComponent<AudioSource>().volume);
        }

        /// <summary>
        /// Empty component handed to the animator as its MonoBehaviour.
        /// </summary>
        private class Holder : MonoBehaviour { }

        [Fact]
        public void SceneLoadPublishesLaunchUnloadAndLoadedInThatOrder()
        {
            Play.Register(_server.Url);
            var events = new List<string>();
            MessageUtility.Subscribe<LaunchSceneMessage>(m => events.Add("launch " + m.GameSceneSO.Id));
            MessageUtility.Subscribe<UnloadSceneMessage>(m => events.Add("unload " + m.GameSceneSO.Id));
            MessageUtility.Subscribe<LoadedSceneMessage>(m => events.Add("loaded " + m.GameSceneSO.Id));

            // Reloading scene 194 publishes launch, unload and loaded in that order, and Main is
            // loaded afterwards.
            SceneManager.Instance.LoadScene(194);
            Engine.Run(1);

            Assert.Equal(new[] { "launch 194", "unload 194", "loaded 194" }, events);
            Assert.True(Play.SceneLoaded("Main"));
        }
    }
}
