using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using WELVIZA.Encyclopedia;
using WELVIZA.Messages;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class EncyclopediaTests
    {
        private const string Window = "Windows/EncyclopediaWindow(Clone)";
        private readonly GameServerFixture _server;

        public EncyclopediaTests(GameServerFixture server) => _server = server;

        private static void NewWord(string title) =>
            new NewWordMessage(new AssetReferenceT<WordArticleSO>(Host.Content.Articles[title].Guid)).Publish();

        [Fact]
        public void ANewWordIsUnlockedOnceAndCountedUnreadUntilItIsRead()
        {
            Play.Register(_server.Url);
            var unlocked = new List<string>();
            EncyclopediaManager.OnNewArticleUnlocked += a => unlocked.Add(a.Title);
            Assert.Null(Play.Find("HUD/Encyclopedia/Unread"));

            NewWord("Кольчуга");
            NewWord("Кольчуга");
            Engine.Run(1);
            Assert.Equal(new[] { "Кольчуга" }, unlocked);
            Assert.Equal(1, EncyclopediaManager.Instance.GetUnreadArticlesCount());
            Assert.NotNull(Play.Find("HUD/Encyclopedia/Unread"));

            Play.Do("click HUD/Encyclopedia", $"click {Window}/NextAge");
            Engine.Run(1);
            Assert.Null(Play.Find($"{Window}/Articles/Кольчуга"));
            Assert.NotNull(Play.Find($"{Window}/Categories/Word/Unread"));
            Play.Do($"click {Window}/Categories/Word");
            Assert.Equal("Кольчуга", Play.Find($"{Window}/Article/Title").GetComponent<TMPro.TMP_Text>().text);
            Assert.Null(Play.Find($"{Window}/Categories/Word/Unread"));
            Assert.Null(Play.Find("HUD/Encyclopedia/Unread"));
            Assert.Equal(0, EncyclopediaManager.Instance.GetUnreadArticlesCount());

            Play.Do($"click {Window}/Article/Speaker");
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Кольчуга_voice");
            Assert.Equal("Стоп", Play.Find($"{Window}/Article/Speaker/Label").GetComponent<TMPro.TMP_Text>().text);
        }

        [Fact]
        public void TheAgeSwitchLoadsThatAgesArticlesAndReleasesThePreviousOnes()
        {
            Play.Register(_server.Url);
            NewWord("Кольчуга");
            NewWord("Перо");
            var handles = (List<AsyncOperationHandle>) typeof(EncyclopediaManager)
                .GetField("_currentLoadHandles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(EncyclopediaManager.Instance);

            Play.Do("click HUD/Encyclopedia", $"click {Window}/NextAge");
            Engine.Run(1);
            var first = handles.Single();
            Assert.Equal(new[] { "Крепость", "Кольчуга" }, ((IList<EncyclopediaArticleSO>) first.Result).Select(a => a.Title));
            Play.Do($"click {Window}/Categories/Word");
            Assert.NotNull(Play.Find($"{Window}/Articles/Кольчуга"));

            Play.Do($"click {Window}/NextAge");
            Engine.Run(1);
            Assert.False(first.IsValid());
            Assert.Equal(new[] { "Усадьба", "Перо" }, ((IList<EncyclopediaArticleSO>) handles.Single().Result).Select(a => a.Title));
            Play.Do($"click {Window}/Categories/Word");
            Assert.NotNull(Play.Find($"{Window}/Articles/Перо"));
            Assert.Null(Play.Find($"{Window}/Articles/Кольчуга"));

            Play.Do($"click {Window}/Close");
            Assert.Null(Play.Find(Window));
            Assert.Empty(handles);
        }
    }
}
