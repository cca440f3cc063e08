/*
 * End-to-end tests of the class window's seating and of sending a gift, run against the shared
 * game server fixture. Each test drives the running game with Play's path-based commands such as
 * click and drop, advances time with Engine, and reads the scene back through Play.Find using
 * hierarchy paths. The seating test seats a classmate, waits for the server, then restarts from
 * the data that registration returned and reopens the window to check that the seat was kept. It
 * then rewrites the saved seating directly and checks which desk the seat lands on. The gift test
 * registers a second account over HTTP so it shows up as a classmate. It checks the item count in
 * the game and then the transfer request on the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELVIZA.Preservation;
using WELVIZA.Windows.Gifts;
using WELVIZA.Windows.StudentSeating;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Being in the xUnit "server" collection shares one GameServerFixture with the other test
    /// classes in it and keeps these tests from running in parallel with them.
    /// </summary>
    [Collection("server")]
    public class ClassTests
    {
        /// <summary>
        /// Scene path of the instantiated class scheme window; every other path in the seating test
        /// is built under it.
        /// </summary>
        private const string Window = "Windows/ClassSchemeWindow(Clone)";
        /// <summary>
        /// Relative path of the first place on a desk clone. It is joined both under the window and
        /// under the tutorial black layer, which holds its own copy of the desks.
        /// </summary>
        private const string Place = "ClassDesks/Desk(Clone)/Place1";
        private readonly GameServerFixture _server;

        public ClassTests(GameServerFixture server) => _server = server;

        [Fact]
        public void StudentDroppedOnAFreePlaceIsSeatedAndKeptAndOnATakenPlaceGoesBackToTheList()
        {
            Play.Register(_server.Url);
            // The string Play.Register returns is passed back to Play.Start later, so that the
            // restart resumes this same player.
            var data = Play.Register(_server.Url);
            Play.Do("click HUD/Class");
            // The tutorial's first step lifts the classmates; a click goes on to the desks.
            Play.WaitFor("Windows/TutorialBlackLayer/Classmates");
            // The copy holding the list's place lists the classmates alone, without the list's template.
            Engine.Run(0.1f);
            // Student0 must exist in the tutorial copy and the bare template "Student" must not,
            // so the copy was filled with real entries only.
            Assert.NotNull(Play.Find($"{Window}/Tutorial_Classmates(Clone)/Students/Student0"));
            Assert.Null(Play.Find($"{Window}/Tutorial_Classmates(Clone)/Students/Student"));
            // The click dismisses the first tutorial step, and the drop onto the place inside the
            // tutorial layer seats Student0.
            Play.Do("click Windows/TutorialBlackLayer", $"drop {Window}/Classmates/Students/Student0 Windows/TutorialBlackLayer/{Place}");
            // After that seat, the tutorial layer is gone and Student0 has left the list, which is
            // how a seated classmate shows.
            Assert.Null(Play.Find("Windows/TutorialBlackLayer"));
            Assert.Null(Play.Find($"{Window}/Classmates/Students/Student0"));

            // Student1 is dropped on the same place, which is now taken, so it must stay in the
            // list.
            Play.Do($"drop {Window}/Classmates/Students/Student1 {Window}/{Place}");
            Assert.NotNull(Play.Find($"{Window}/Classmates/Students/Student1"));
            // The place shows Student0's name, and that name equals the player's own name and
            // surname.
            var seated = Play.Find($"{Window}/{Place}/Name").GetComponent<TMP_Text>().text;
            Assert.Equal(PlayerProfile.Instance.Name + " " + PlayerProfile.Instance.Surname, seated);
            // One second of play, then waiting for the server, lets the seating save reach the
            // server before the restart reads it back.
            Engine.Run(1);
            Play.WaitForServer();

            Play.Start(server: _server.Url, data: data);
            Play.WaitFor("MainMenu/ContinueView");
            Play.Do("click MainMenu/ContinueView/Continue");
            // The Main scene has up to 20 seconds to load after Continue.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("Main"), 20));
            Play.Do("click HUD/Class");
            Play.WaitFor($"{Window}/{Place}/Name");
            // The tutorial does not come back, because its step was saved before the restart.
            Assert.Null(Play.Find("Windows/TutorialBlackLayer"));

            // A seat saved while the class was larger, on a desk past those the class needs now, keeps its desk.
            var desks = Play.Find($"{Window}/ClassDesks").GetComponentsInChildren<Desk>().Length;
            // Closing the window lets the next open rebuild it from the saved seating changed
            // below.
            Play.Do($"click {Window}/Close");
            // The save controller is keyed by the hash of the type name. Single on the next line
            // also asserts that exactly one student is seated.
            var seating = new SaveDataController<StudentSeating>(Animator.StringToHash(nameof(StudentSeating)), null);
            // Desk ids count from 0 while the path index counts from 1. With 4 desks, DeskId 4 is
            // one past those shown and is expected at Desk(Clone)[5].
            seating.GetData().StudentsData.Single().DeskId = desks;
            seating.SaveData();
            Play.Do("click HUD/Class");
            Assert.Equal(seated, Play.WaitFor($"{Window}/ClassDesks/Desk(Clone)[{desks + 1}]/Place1/Name").GetComponent<TMP_Text>().text);
        }

        [Fact]
        public void GiftIsTakenFromThePlayersItemsAndSentToTheChosenClassmate()
        {
            const string select = "Windows/SelectGiftWindow(Clone)";
            var name = Play.NewName();
            // This client talks straight to the game server as the classmate. Its base address is
            // the fixture's URL.
            using var http = new HttpClient { BaseAddress = new System.Uri(_server.Url) };
            // The token is kept to read the classmate's transfer requests at the end.
            var token = Play.RegisterOverHttp(http, name, "Смирнова");
            Play.Register(_server.Url);
            var item = Host.Content.Mushrooms.Items[0];
            // The player gets 3 of the first mushroom item so that sending 2 leaves 1.
            DataProvider.Instance.SaveCollectableItem(item.Id, 3);

            Play.Do("click HUD/Gifts");
            // The classmates come from the game server when the requests queued before (the saves) have been answered.
            SendGiftWidget classmate = null;
            // The lambda stores the matching widget in classmate while polling, so the loop ends
            // with it set. The widget is matched by its text starting with the classmate's unique
            // name.
            Assert.True(Engine.RunUntil(() => (classmate = Play.Find("Windows/GiftsWindow(Clone)/SendGiftTab/List")?.GetComponentsInChildren<SendGiftWidget>()
                .SingleOrDefault(w => w.GetComponentInChildren<TMP_Text>().text.StartsWith(name))) != null), Host.Commands.Show());
            // The found widget's Button is clicked directly with a fresh pointer event on the
            // current EventSystem.
            classmate.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Play.WaitFor(select);
            // With no item chosen the amount stays 0 and Present sends nothing.
            Play.Do($"click {select}/Minus", $"click {select}/Present");
            Assert.Equal("0/0", Play.Find($"{select}/Amount").GetComponent<TMP_Text>().text);

            // Choosing the item and pressing Plus once gives the amount 2 that the server later
            // reports, and Present closes the window.
            Play.Do($"click {select}/Next", $"click {select}/Items/Item(Clone)", $"click {select}/Plus", $"click {select}/Present");
            Assert.Null(Play.Find(select));
            // 3 owned minus 2 sent leaves 1 in the player's items.
            Assert.Equal(1, DataProvider.Instance.ReturnQuantity(item.Id));
            // Three seconds of play give the gift request time to reach the server.
            Engine.Run(3);
            var request = new HttpRequestMessage(HttpMethod.Get, "player/inventory/transfer-requests");
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            // Single asserts that the classmate has exactly one transfer request.
            var gift = JsonDocument.Parse(http.Send(request).Content.ReadAsStringAsync().Result).RootElement.EnumerateArray().Single();
            Assert.Equal(item.Id, gift.GetProperty("ingame_id").GetInt32());
            Assert.Equal(2, gift.GetProperty("amount").GetInt32());
            // The request names this player as the sender.
            Assert.Equal(PlayerProfile.Instance.PlayerId, gift.GetProperty("player").GetProperty("player_id").GetInt32());
        }
    }
}
