using System.IO;
using System.Linq;
using UnityEngine;
using WELVIZA.Epochs;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using WELVIZA.QuestSystem;

namespace Tests
{
    /// <summary>Starts the game as host/ does, in a data dir of its own, and plays it with host/'s commands.</summary>
    public static class Play
    {
        public static string NewDataDir() =>
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "welviza-tests", Path.GetRandomFileName())).FullName;

        public static string Start(string scene = null, string server = null, string data = null)
        {
            data ??= NewDataDir();
            Host.Launcher.Start(data, server, scene);
            return data;
        }

        public static bool SceneLoaded(string name) => UnityEngine.SceneManagement.SceneManager.GetSceneByName(name).isLoaded;

        /// <summary>Runs frames until the object at the path is shown.</summary>
        public static GameObject WaitFor(string path, float seconds = 10) =>
            Engine.RunUntil(() => Find(path) != null, seconds) ? Find(path) : throw new Xunit.Sdk.XunitException($"{path} not shown\n{Host.Commands.Show()}");

        /// <summary>Runs frames until the game server has answered every request the game sent, saves included.</summary>
        public static void WaitForServer() =>
            Xunit.Assert.True(Engine.RunUntil(() => WELVIZANetworkManagerHolder.Instance.GetNetworkManager().GetQueue().Count == 0, 20), "requests left unanswered");

        public static GameObject Find(string path)
        {
            try { return Host.Commands.Find(path); }
            catch (System.ArgumentException) { return null; }
        }

        public static string NewName() => "user" + System.Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>Registers a new player through the login screen and waits until the game's main scene is there.</summary>
        public static string Register(string server, string user = null, string data = null)
        {
            data = Start(server: server, data: data);
            WaitFor("MainMenu/ChooseView");
            Do("click MainMenu/ChooseView/Register", "type MainMenu/RegisterView/Code 1A",
                "type MainMenu/RegisterView/FirstName Анна", "type MainMenu/RegisterView/LastName Петрова",
                $"type MainMenu/RegisterView/Username {user ?? NewName()}", "type MainMenu/RegisterView/Password secret1",
                "click MainMenu/RegisterView/Enter");
            Xunit.Assert.True(Engine.RunUntil(() => SceneLoaded("Main") && !SceneLoaded("MainMenu"), 20), Host.Commands.Show());
            return data;
        }

        /// <summary>
        /// After login, starts a quest line of the content epoch at one of its quests, as a player who quit there resumes:
        /// the lines before it completed as QuestLine.Complete records it (their progress saved completed, then
        /// QuestLinePrototype.OnStateChanged, on which EpochController opens the next line), the line's progress saved as
        /// QuestController saves it (the ids of the line, the group, the quest and its first task; the group's location),
        /// all through the game's SaveDataController (and so sent to the game server, as CrutchSaver does); then the line
        /// is started from the epoch window and the game resumes at the quest.
        /// </summary>
        public static void StartLineAt(QuestLinePrototype line, QuestPrototype quest)
        {
            Xunit.Assert.True(Engine.RunUntil(() => EpochManager.Instance.GetAllControllers().Any()), "no epochs from the server");
            var lines = Host.Content.Epoch.GetQuestLines().Select(l => l.Id).ToList();
            var index = lines.IndexOf(line.Id);
            foreach (var previous in lines.Take(index))
            {
                Saved(previous, data =>
                {
                    data.SaveIds.Clear();
                    data.SceneId = 0;
                    data.MarkCompleted();
                });
                QuestLinePrototype.OnStateChanged?.Invoke(previous, Status.Completed);
            }
            var group = line.GetCollection().First(g => g.GetCollection().Contains(quest));
            Saved(line.Id, data =>
            {
                data.SaveIds = new System.Collections.Generic.List<int> { line.Id, group.Id, quest.Id, quest.GetCollection().First().Id };
                data.SceneId = group.GetScenePrototype().Id;
            });
            const string window = "Windows/EpochSelectionWindow(Clone)";
            var activated = new System.Collections.Generic.List<int>();
            using (MessageUtility.Subscribe<TaskActivateMessage>(m => activated.Add(m.Task.Id)))
                Do("click HUD/Epochs", $"click {window}/Pages/EpochPage(Clone)/Line{index + 1}", $"click {window}/QuestLineCard(Clone)/Start", "wait 3");
            Xunit.Assert.Equal(quest.GetCollection().First().Id, activated.FirstOrDefault());
        }

        private static void Saved(int line, System.Action<QuestLineData> change)
        {
            var saved = new SaveDataController<QuestLineData>(line, () => new QuestLineData { Id = line });
            change(saved.GetData());
            saved.SaveData();
        }

        /// <summary>Registers another player of class 1A over HTTP, as another client does, and returns its access token.</summary>
        public static string RegisterOverHttp(System.Net.Http.HttpClient http, string name, string lastName) =>
            System.Text.Json.JsonDocument.Parse(http.PostAsync("auth/register", new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
            {
                ["username"] = name, ["password"] = "secret1", ["code"] = "1A", ["first_name"] = name, ["last_name"] = lastName,
                ["local_datetime"] = "2026-12-13T16:00:00Z",
            })).Result.Content.ReadAsStringAsync().Result).RootElement.GetProperty("access_token").GetString();

        public static void Do(params string[] commands)
        {
            foreach (var command in commands) Host.Commands.Execute(command, TextWriter.Null);
        }
    }
}
