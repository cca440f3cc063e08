using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class ClassTests
    {
        private const string Window = "Windows/ClassSchemeWindow(Clone)";
        private const string Place = "ClassDesks/Desk(Clone)/Place1";
        private readonly GameServerFixture _server;

        public ClassTests(GameServerFixture server) => _server = server;

        [Fact]
        public void StudentDroppedOnAFreePlaceIsSeatedAndKeptAndOnATakenPlaceGoesBackToTheList()
        {
            Play.Register(_server.Url);
            var data = Play.Register(_server.Url);
            Play.Do("click HUD/Class");
            // The tutorial's first step lifts the classmates; a click goes on to the desks.
            Play.WaitFor("Windows/TutorialBlackLayer/Classmates");
            Play.Do("click Windows/TutorialBlackLayer", $"drop {Window}/Classmates/Students/Student0 Windows/TutorialBlackLayer/{Place}");
            Assert.Null(Play.Find("Windows/TutorialBlackLayer"));
            Assert.Null(Play.Find($"{Window}/Classmates/Students/Student0"));

            Play.Do($"drop {Window}/Classmates/Students/Student1 {Window}/{Place}");
            Assert.NotNull(Play.Find($"{Window}/Classmates/Students/Student1"));
            var seated = Play.Find($"{Window}/{Place}/Name").GetComponent<TMPro.TMP_Text>().text;
            Assert.Equal(PlayerProfile.Instance.Name + " " + PlayerProfile.Instance.Surname, seated);
            Engine.Run(1);

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            Play.Do("click HUD/Class");
            Play.WaitFor($"{Window}/{Place}/Name");
            Assert.Null(Play.Find("Windows/TutorialBlackLayer"));
        }
    }
}
