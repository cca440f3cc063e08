/*
 * Tests placing, moving and buying furniture in the master room, and the school-room and story
 * buttons there, against the shared game server. Positions are read both from the saved room data,
 * read each time through a new PlayerRoomDataController, and from scene objects, with At comparing
 * vectors within 0.001. EnterRoomWithTheGrantedPiece either registers a player and grants the
 * reward piece or restarts with saved data, then enters the master room; a restart test calls it
 * twice, passing the data string from the first call. The epoch tests set the content epoch's
 * status directly once the epoch manager has it.
 */
using System.Linq;
using UnityEngine;
using WELVIZA.Currencies;
using WELVIZA.Epochs;
using WELVIZA.MasterGame;
using WELVIZA.QuestSystem;
using Xunit;
using static Host.Content;

namespace Tests
{
    [Collection("server")]
    public class FurnitureTests
    {
        private const string Window = "Windows/SelectFurnitureWindow(Clone)";
        private const string Tapestry = "Room/Furniture/Tapestry(Clone)";
        private readonly GameServerFixture _server;

        public FurnitureTests(GameServerFixture server) => _server = server;

        /// <summary>
        /// First throws when no prototype has the id, which fails the test.
        /// </summary>
        private static FurniturePrototype Piece(int id) => Furniture.Prototypes.First(p => p.Id == id);

        /// <summary>
        /// Reads the room data through a new controller on each call.
        /// </summary>
        private static PlayerRoomData Room() => new PlayerRoomDataController().Data;

        /// <summary>A new player who holds the granted piece goes through the door of scene 194 into the master room.</summary>
        private string EnterRoomWithTheGrantedPiece(string data = null)
        {
            // Without data: register and grant one reward piece. With data: restart as that
            // installation and continue into the main scene.
            if (data == null)
            {
                data = Play.Register(_server.Url);
                FurnitureInventory.AddInventoryAmount(Piece(RewardFurnitureId), 1);
            }
            else
            {
                Play.Start(server: _server.Url, data: data);
                Play.WaitFor("MainMenu/ContinueView");
                Play.Do("click MainMenu/ContinueView/Continue");
                Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MainSceneName), 20));
            }
            Play.Do("click HUD/MasterRoom");
            // Waits for the room scene to be loaded and the main scene to be gone, so the room
            // replaces the main scene.
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MasterRoomSceneName) && !Play.SceneLoaded(MainSceneName), 10));
            return data;
        }

        /// <summary>Picks the owned piece in the furniture window, drags its foot to the point and applies.</summary>
        private static void Place(string piece, float x, float y) =>
            Play.Do($"drag {piece}/PlaceHelper(Clone) {x} {y}", $"click {piece}/PlaceHelper(Clone)/Apply");

        /// <summary>
        /// The message shows the actual vector when the positions differ by 0.001 or more.
        /// </summary>
        private static void At(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, $"{actual}");

        [Fact]
        public void AppliedPlacementIsSavedTakesOneFromTheInventoryAndStaysAfterARestart()
        {
            var data = EnterRoomWithTheGrantedPiece();
            // Clicking the owned piece in the furniture window puts it into the room with its
            // placement helper.
            Play.Do("click HUD/Furniture", $"click {Window}/Items/Item(Clone)");
            // Dragged down to the floor, it stays on the wall, its place type.
            Place(Tapestry, 2, -3);

            // Exactly one saved record, for the granted piece.
            var placed = Assert.Single(Room().Furnitures);
            Assert.Equal(RewardFurnitureId, placed.FurnitureId);
            // The saved vector has z 1, while after the restart the tapestry shows at z -1 with
            // sortingOrder 1.
            At(new Vector3(2, 0.5f, 1), placed.Position);
            // Applying takes the piece from the inventory, 1 to 0, and removes the helper.
            Assert.Equal(0, FurnitureInventory.GetInventoryAmount(RewardFurnitureId));
            Assert.Null(Play.Find($"{Tapestry}/PlaceHelper(Clone)"));

            // The save reaches the game server, whose copy a new start takes.
            Play.WaitForServer();
            EnterRoomWithTheGrantedPiece(data);
            At(new Vector3(2, 0.5f, -1), Play.Find(Tapestry).transform.position);
            Assert.Equal(1, Play.Find(Tapestry).GetComponent<SpriteRenderer>().sortingOrder);
        }

        [Fact]
        public void MovingAPlacedPieceKeepsOneRecordAndTheInventory()
        {
            EnterRoomWithTheGrantedPiece();
            Play.Do("click HUD/Furniture", $"click {Window}/Items/Item(Clone)");
            Place(Tapestry, 2, 1);

            // Moving the mouse over the placed piece and clicking it brings its helper back for a
            // move.
            Play.Do("mouse 2 1.5", $"click {Tapestry}");
            Place(Tapestry, -4, 0.5f);
            // Moved once more, in the same visit.
            Play.Do("mouse -4 1", $"click {Tapestry}");
            Place(Tapestry, -5, 0.5f);

            // After two moves there is still one record and one object under Room/Furniture, at
            // the last spot, and the piece is not returned to the inventory between moves.
            var placed = Assert.Single(Room().Furnitures);
            At(new Vector3(-5, 1, 1), placed.Position);
            Assert.Equal(0, FurnitureInventory.GetInventoryAmount(RewardFurnitureId));
            Assert.Single(Play.Find("Room/Furniture").transform.Cast<Transform>());
        }

        [Fact]
        public void APieceDearerThanTheBalanceIsNotBoughtACheaperOneSpendsTheCoins()
        {
            EnterRoomWithTheGrantedPiece();
            // With 50 coins added, the list orders owned, affordable and unaffordable pieces.
            CurrenciesManager.Instance.AddToCurrency(Currency.Coins, 50);
            Play.Do("click HUD/Furniture");
            // Owned first, then what the coins buy, then what they don't.
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)[1]/Exist"));
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)[2]/CanBuy"));

            // Clicking the dear piece only shows the not-enough marker; inventory and coins stay
            // as they were.
            Play.Do($"click {Window}/Items/Item(Clone)[3]");
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)[3]/CanNotBuy_NotEnought"));
            Assert.Equal(0, FurnitureInventory.GetInventoryAmount(DearFurnitureId));
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.Coins, 50));

            // The cheaper piece is bought for 10: 50 - 10 = 40, so 40 can be spent and 41 cannot,
            // and the item now shows as owned.
            Play.Do($"click {Window}/Items/Item(Clone)[2]");
            Assert.Equal(1, FurnitureInventory.GetInventoryAmount(CoinsFurnitureId));
            Assert.True(CurrenciesManager.Instance.CanSpend(Currency.Coins, 40));
            Assert.False(CurrenciesManager.Instance.CanSpend(Currency.Coins, 41));
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)[2]/Exist"));
        }

        /// <summary>The content epoch, once the epoch manager has the game server's epochs.</summary>
        private static EpochController TheEpoch()
        {
            // Waits up to 10 for the server's epochs to reach the manager before the caller
            // changes the status.
            Assert.True(Engine.RunUntil(() => IEpochManager.Instance.GetControllerById(Epoch.Id) != null, 10));
            return IEpochManager.Instance.GetControllerById(Epoch.Id);
        }

        [Fact]
        public void TheSchoolRoomOfAnEpochNotCompletedOpensItsProgressThenTheEpochs()
        {
            Play.Register(_server.Url);
            // An epoch switched off counts as not opened yet.
            TheEpoch().Status = Status.Disable;
            Play.Do("click HUD/MasterRoom");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MasterRoomSceneName), 10));
            // For the not-completed epoch the school room shows Locked and the spy room
            // Unavailable.
            Assert.NotNull(Play.Find("HUD/SchoolRoom/Locked"));
            Assert.Null(Play.Find("HUD/SchoolRoom/Available"));
            Assert.NotNull(Play.Find("HUD/SpyRoom/Unavailable"));

            // The school room opens the progress window naming the epoch, and ToEpochs replaces it
            // with the epoch selection window.
            Play.Do("click HUD/SchoolRoom");
            Assert.Contains("Первая эпоха", Play.Find("Windows/EpochProgressWindow(Clone)/PersonalTask").GetComponent<TMPro.TMP_Text>().text);
            Play.Do("click Windows/EpochProgressWindow(Clone)/ToEpochs");
            Assert.Null(Play.Find("Windows/EpochProgressWindow(Clone)"));
            Assert.NotNull(Play.Find("Windows/EpochSelectionWindow(Clone)"));
        }

        [Fact]
        public void ACompletedEpochsSchoolRoomAndAStoryCompanyLoadTheirScenes()
        {
            Play.Register(_server.Url);
            // A completed epoch makes the school room load the meadow scene directly.
            TheEpoch().Status = Status.Completed;
            Play.Do("click HUD/MasterRoom");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MasterRoomSceneName), 10));

            Play.Do("click HUD/SchoolRoom");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(Meadow.AssetName), 10));
            // The open story loads its own scene (282, the village), not the meadow the player was in last.
            Play.Do("click HUD/MasterRoom");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MasterRoomSceneName), 10));
            // The second story loads the village and the master room unloads.
            Play.Do("click HUD/Stories/Story(Clone)[2]");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(Village.AssetName) && !Play.SceneLoaded(MasterRoomSceneName), 10));
        }
    }
}
