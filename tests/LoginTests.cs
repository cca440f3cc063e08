/*
 * Tests registration, login, saved logins and server-side saves through the main menu, against the
 * shared server or, in the last test, an address where nothing listens. Register wraps
 * Play.Register and returns the data string that Play.Start takes to restart as the same
 * installation. Restart tests check which main menu view appears: ContinueView while a saved login
 * is kept, ChooseView once it is gone.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class LoginTests
    {
        private readonly GameServerFixture _server;

        public LoginTests(GameServerFixture server) => _server = server;

        private static string NewName() => Play.NewName();

        private string Register(string user, string data = null) => Play.Register(_server.Url, user, data);

        [Fact]
        public void RegisteredPlayerEntersTheGameAndIsOfferedContinueAfterARestart()
        {
            var data = Register(NewName());
            // The profile name is "Анна" whatever user name was passed.
            Assert.Equal("Анна", PlayerProfile.Instance.Name);

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            // Logging out returns to ChooseView, and the next start with the same data also opens
            // ChooseView, so the saved login is gone.
            Play.Do("click MainMenu/ContinueView/LogOut");
            Assert.NotNull(Play.Find("MainMenu/ChooseView"));

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ChooseView");
        }

        [Fact]
        public void ALoginWithoutSaveUserIsNotContinuedAfterARestart()
        {
            var user = NewName();
            var data = Register(user);
            // The saved login has expired on the server, which sends the player to log in again.
            PlayerPrefs.SetString(nameof(WELVIZA.Networking.SavedAuthenticationDataCrutched), "{\"AccessToken\":\"expired\"}");
            PlayerPrefs.Save();

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            // The expired token leads to LogOutView; after a 2-second wait the player continues to
            // the login view and logs in by hand, with the run commands shown if Main never loads.
            Play.WaitFor("MainMenu/LogOutView");
            Play.Do("wait 2", "click MainMenu/LogOutView/Continue", $"type MainMenu/LoginView/Username {user}",
                "type MainMenu/LoginView/Password secret1", "click MainMenu/LoginView/Enter");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20), Host.Commands.Show());

            // After a manual login the saved data is not continued on restart: ChooseView appears.
            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ChooseView");
        }

        [Fact]
        public void WrongPasswordShowsItsMessageOnTheLoginView()
        {
            var user = NewName();
            Register(user);

            Play.Start(server: _server.Url);
            Play.WaitFor("MainMenu/ChooseView");
            Play.Do("click MainMenu/ChooseView/Login", $"type MainMenu/LoginView/Username {user}",
                "type MainMenu/LoginView/Password wrong-password", "click MainMenu/LoginView/Enter");

            var error = Play.WaitFor("MainMenu/LoginView/UsernameError").GetComponent<TMP_Text>();
            // A wrong password shows the player_not_found text under the user name, and the login
            // view stays open.
            Assert.Equal(WELVIZA.AuthenticateErrorExtensions.ToText(WELVIZA.Networking.AuthenticateError.player_not_found), error.text);
            Assert.NotNull(Play.Find("MainMenu/LoginView"));
        }

        [Fact]
        public void ALoginSentInTheFirstTwoSecondsIsAnswered()
        {
            var user = NewName();
            Register(user);

            Play.Start(server: _server.Url);
            // One frame after the start, a login request is sent directly and must be answered
            // within 10.
            Engine.Frame();
            WELVIZA.Networking.Authentication.IRequestLoginData answer = null;
            new WELVIZA.Networking.Helpers.AuthenticateRequestHelper().Login(
                new WELVIZA.Networking.Authentication.Bearer.LoginData { username = user, password = "secret1" }, data => answer = data, null);

            Assert.True(Engine.RunUntil(() => answer != null, 10));
        }

        [Fact]
        public void SavesComeBackFromTheServerInANewDataDir()
        {
            var user = NewName();
            Register(user);
            // Saves a quantity of 3 for an item id and waits until the server has it.
            DataProvider.Instance.SaveCollectableItem(4077, 3);
            Play.WaitForServer();

            // Starting without data means a new data directory, so the count can only come from
            // the server after login.
            Play.Start(server: _server.Url);
            Play.WaitFor("MainMenu/ChooseView");
            Play.Do("click MainMenu/ChooseView/Login", $"type MainMenu/LoginView/Username {user}",
                "type MainMenu/LoginView/Password secret1", "click MainMenu/LoginView/Enter");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20), Host.Commands.Show());

            Assert.Equal(3, DataProvider.Instance.ReturnQuantity(4077));
        }

        [Fact]
        public void WithoutAServerTheLoginEndsOnTheErrorViewInsteadOfRetrying()
        {
            // Binds a free port and stops, leaving an address where nothing listens.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var deadServer = $"http://127.0.0.1:{((System.Net.IPEndPoint) listener.LocalEndpoint).Port}/";
            listener.Stop();

            Play.Start(server: deadServer);
            Play.WaitFor("MainMenu/ChooseView");
            Play.Do("click MainMenu/ChooseView/Login", "type MainMenu/LoginView/Username nobody", "type MainMenu/LoginView/Password secret1",
                "click MainMenu/LoginView/Enter");

            // The failed login ends on LogOutView, and Continue returns to the login view rather
            // than retrying.
            Play.WaitFor("MainMenu/LogOutView");
            Play.Do("click MainMenu/LogOutView/Continue");
            Assert.NotNull(Play.Find("MainMenu/LoginView"));
        }
    }
}
