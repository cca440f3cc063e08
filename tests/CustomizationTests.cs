/*
 * End-to-end tests of character creation, the dressing room and how outfits are kept, run against
 * the shared game server. Helpers open the CharacterSetup scene after registration, report which
 * of the four step objects is present, pick interests by index and walk through to the name step.
 * Outfit flattens the current skin data into one space-separated string, so a whole outfit can be
 * compared at once. The tests check step navigation and the interest limit, the rules for the name
 * field, what a gender switch puts on, that the dressing room keeps only accepted items, and that
 * outfits are kept per epoch, across a restart and on the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Spine.Unity;
using TMPro;
using UnityEngine;
using WELVIZA.Messages;
using Xunit;

namespace Tests
{
    [Collection("server")]
    public class CustomizationTests
    {
        private const string Setup = "CharacterSetup";
        private const string Room = "Windows/DressingRoomWindow(Clone)";
        private readonly GameServerFixture _server;

        public CustomizationTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// Read from the singleton on each use, so it always reflects the current manager.
        /// </summary>
        private static CustomizationSO Wardrobe => CustomizationManager.Instance.CustomizationSO;

        private static string Outfit()
        {
            var skin = Wardrobe.GetCurrentSkinData();
            // The order is base skin, eyes, hair, cloth, as in the expected strings such as
            // "boy/body boy/eyes_brown boy/hair_short boy/cloth_school".
            return string.Join(" ", skin.BaseSkin, skin.Eyes, skin.Hair, skin.Cloth);
        }

        private static string ShownStep() =>
            new[] { "Gender", "Appearance", "Interests", "Name" }.Single(step => Play.Find($"{Setup}/{step}") != null);

        private string OpenCharacterSetup(string user = null)
        {
            // The registration data is returned so a caller can restart as the same player.
            var data = Play.Register(_server.Url, user);
            Play.Do("click HUD/CreateCharacter");
            Play.WaitFor($"{Setup}/Gender");
            return data;
        }

        private static void PickInterests(int count)
        {
            // Path indices start at 1, so a count of 6 clicks the first six hobby entries.
            for (var i = 1; i <= count; i++) Play.Do($"click {Setup}/Interests/Hobby(Clone)[{i}]");
        }

        private static void ToNameStep()
        {
            // Accepts the default gender and appearance, and five interests, before going on.
            Play.Do($"click {Setup}/Gender/Confirm", $"click {Setup}/Appearance/Confirm");
            PickInterests(5);
            Play.Do($"click {Setup}/Interests/Confirm");
        }

        [Fact]
        public void CharacterCreationGoesStepByStepAndUploadsTheCustomizationAndAvatar()
        {
            var user = Play.NewName();
            OpenCharacterSetup(user);
            // The step shown after each action is recorded, and the whole sequence is compared at
            // the end.
            var steps = new List<string> { ShownStep() };
            Play.Do($"click {Setup}/Gender/Girl", $"click {Setup}/Gender/Confirm");
            steps.Add(ShownStep());
            // Back from Appearance returns to Gender, which is the third recorded step.
            Play.Do($"click {Setup}/Appearance/Back");
            steps.Add(ShownStep());
            // The next button on the second slot changes the hair, which the server later reports
            // as curly.
            Play.Do($"click {Setup}/Gender/Confirm", $"click {Setup}/Appearance/Slot(Clone)[2]/choice_next_btn", $"click {Setup}/Appearance/Confirm");
            steps.Add(ShownStep());
            PickInterests(6);
            // Six clicks leave five toggles on, so the sixth interest is refused.
            Assert.Equal(5, SelectedInterests());
            Play.Do($"click {Setup}/Interests/Confirm");
            steps.Add(ShownStep());
            Play.Do($"type {Setup}/Name/FirstName Анна", $"type {Setup}/Name/Surname Петрова", $"type {Setup}/Name/Nickname Аннушка",
                $"click {Setup}/Name/Confirm");

            Assert.Equal(new[] { "Gender", "Appearance", "Gender", "Interests", "Name" }, steps);
            Assert.Equal(("Анна", "Петрова", "Аннушка"), (PlayerProfile.Instance.Name, PlayerProfile.Instance.Surname, PlayerProfile.Instance.Nickname));
            Assert.Equal(5, PlayerProfile.Instance.Interests.Count);
            // Creation ends when Main is loaded and the setup scene is unloaded, within 10
            // seconds.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main") && !Play.SceneLoaded(Setup), 10));
            // Two more seconds give the customization and avatar uploads time to reach the server.
            Engine.Run(2);

            using var http = new HttpClient { BaseAddress = new System.Uri(_server.Url) };
            // Logs in as the new user through the server's login form to read what the game
            // uploaded.
            var login = Answer(http, new HttpRequestMessage(HttpMethod.Post, "/auth/login-by-username")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    { ["local_datetime"] = "2026-01-01T00:00:00Z", ["username"] = user, ["password"] = "secret1", ["save_user_local"] = "0" }),
            });
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + JsonDocument.Parse(login).RootElement.GetProperty("access_token").GetString());
            var player = JsonDocument.Parse(Answer(http, new HttpRequestMessage(HttpMethod.Get, "/player"))).RootElement;
            // The outfit saved for the first epoch entry.
            var outfit = player.GetProperty("customization").GetProperty("epochSelectedCustomization")[0];
            Assert.Equal("girl/hair_curly", outfit.GetProperty("Hair").GetString());
            Assert.Equal((int) Gender.Female, player.GetProperty("customization").GetProperty("Gender").GetInt32());
            // The avatar field holds a path the server serves. A non-empty body shows the avatar
            // image was uploaded.
            Assert.NotEmpty(Answer(http, new HttpRequestMessage(HttpMethod.Get, player.GetProperty("avatar").GetString())));
        }

        [Fact]
        public void AFailedCustomizationUploadReachesTheCallersFailure()
        {
            // The game is started without registering, so no player is logged in.
            Play.Start(server: _server.Url);
            Play.WaitFor("MainMenu/ChooseView");
            ZALVIVIA.Networking.ServerError failure = null;
            // Not logged in: the server refuses the upload.
            new WELVIZA.Networking.Helpers.PlayerRequestHelper().PutSelfCustomization(new CustomizationSO.CustomizationSaveData(),
                new Texture2D(100, 100), null, error => failure = error);

            Assert.True(Engine.RunUntil(() => failure != null, 10));
            // The server's error message reaches the callback unchanged.
            Assert.Equal("not_authenticated", failure.message);
        }

        private static string Answer(HttpClient http, HttpRequestMessage request) =>
            new System.IO.StreamReader(http.Send(request).EnsureSuccessStatusCode().Content.ReadAsStream()).ReadToEnd();

        private static int SelectedInterests() =>
            Play.Find($"{Setup}/Interests").GetComponentsInChildren<UnityEngine.UI.Toggle>().Count(t => t.isOn);

        [Fact]
        public void NameStepRefusesLatinLettersAndShortNamesAndTakesTwentyLetters()
        {
            OpenCharacterSetup();
            ToNameStep();
            var name = $"{Setup}/Name/FirstName";

            // The trailing Latin letter is dropped and the ContainWrongSymbol marker appears.
            Play.Do($"type {name} Аннаw");
            Assert.Equal("Анна", Play.Find(name).GetComponent<TMP_InputField>().text);
            Assert.NotNull(Play.Find($"{name}/ContainWrongSymbol"));
            // Four backspaces empty the field, and with no wrong letter left the marker goes away.
            Play.Do($"type {name} \\b\\b\\b\\b");
            Assert.Null(Play.Find($"{name}/ContainWrongSymbol"));

            Play.Do($"type {Setup}/Name/Surname Петрова", $"type {Setup}/Name/Nickname Аннушка", $"click {Setup}/Name/Confirm");
            // Confirming with an empty first name shows LessMinLength and keeps the Name step.
            Assert.NotNull(Play.Find($"{name}/LessMinLength"));
            Assert.Equal("Name", ShownStep());

            // 21 letters are typed and the field keeps 20.
            Play.Do($"type {name} {new string('я', 21)}");
            Assert.Equal(20, Play.Find(name).GetComponent<TMP_InputField>().text.Length);
            Play.Do($"click {Setup}/Name/Confirm");
            // The 20-letter name is the one stored in the profile.
            Assert.Equal(new string('я', 20), PlayerProfile.Instance.Name);
        }

        [Fact]
        public void GenderSwitchDressesTheCharacterInTheNewGendersFirstItems()
        {
            OpenCharacterSetup();
            // The next button on the third slot changes the cloth from school to sport.
            Play.Do($"click {Setup}/Gender/Confirm", $"click {Setup}/Appearance/Slot(Clone)[3]/choice_next_btn");
            Assert.Equal("boy/body boy/eyes_brown boy/hair_short boy/cloth_sport", Outfit());
            // The character admires the new clothes, with nothing over it, then stands idle again.
            var state = Play.Find($"{Setup}/Character").GetComponent<SkeletonAnimation>().AnimationState;
            // Half a second in, track 0 plays "clothes" and track 1 is empty. After another
            // second, track 0 is back to "idle".
            Engine.Run(0.5f);
            Assert.Equal("clothes", state.GetCurrent(0).Animation.Name);
            Assert.Null(state.GetCurrent(1));
            Engine.Run(1);
            Assert.Equal("idle", state.GetCurrent(0).Animation.Name);

            // Switching to girl resets to her first items, so the sport cloth chosen for the boy
            // is not carried over.
            Play.Do($"click {Setup}/Appearance/Back", $"click {Setup}/Gender/Girl");
            Assert.Equal("girl/body girl/eyes_brown girl/hair_short girl/cloth_school", Outfit());
            // The skeleton's skin is combined from the base skin and the four chosen parts, in
            // that order.
            Assert.Equal(new[] { "character-base", "girl/body", "girl/eyes_brown", "girl/hair_short", "girl/cloth_school" },
                Play.Find($"{Setup}/Character").GetComponent<SkeletonAnimation>().Skeleton.Skin.Names);
            Play.Do($"click {Setup}/Gender/Boy");
            // Switching back to boy gives his first items again, not the sport cloth chosen
            // earlier.
            Assert.Equal("boy/body boy/eyes_brown boy/hair_short boy/cloth_school", Outfit());
        }

        [Fact]
        public void DressingRoomEquipsAnUnlockedItemOnAcceptAndRestoresTheOutfitOnExit()
        {
            Play.Register(_server.Url);
            // A mini-game opens the knight's armour as CustomizationMiniGame does.
            Host.Content.WardrobeAsset("boy/cloth_knight").OpenAsset(false);

            // Item object names use an underscore in place of the slash of the skin name. The
            // knight cloth is accepted.
            Play.Do("click HUD/DressingRoom", $"click {Room}/Items/boy_cloth_knight", $"click {Room}/Accept");
            // The hair is changed with no Accept after it.
            Play.Do($"click {Room}/Tabs/Hair", $"click {Room}/Items/boy_hair_curly");
            Assert.Equal("boy/body boy/eyes_brown boy/hair_curly boy/cloth_knight", Outfit());
            Play.Do($"click {Room}/Exit");

            Assert.Null(Play.Find(Room));
            // Exit keeps the accepted knight cloth and restores the unaccepted hair to short.
            Assert.Equal("boy/body boy/eyes_brown boy/hair_short boy/cloth_knight", Outfit());
        }

        [Fact]
        public void OutfitIsKeptPerEpochAndAfterARestart()
        {
            var data = Play.Register(_server.Url);
            // Epoch 7 is chosen, and the sport cloth is picked and accepted there.
            new EpochChangedMessage(7).Publish();
            Play.Do("click HUD/DressingRoom", $"click {Room}/Items/boy_cloth_sport", $"click {Room}/Accept", $"click {Room}/Exit");
            new EpochChangedMessage(0).Publish();
            // Epoch 0 still shows the default school cloth, so outfits are kept per epoch.
            Assert.Equal("boy/body boy/eyes_brown boy/hair_short boy/cloth_school", Outfit());
            // Waits for the server so the saved outfit is there after the restart.
            Play.WaitForServer();

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            new EpochChangedMessage(7).Publish();
            // After the restart, epoch 7 gets its sport cloth back.
            Assert.Equal("boy/body boy/eyes_brown boy/hair_short boy/cloth_sport", Outfit());
        }
    }
}
