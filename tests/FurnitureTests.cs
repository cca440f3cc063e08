using System.Linq;
using UnityEngine;
using WELVIZA.Currencies;
using WELVIZA.MasterGame;
using Xunit;
using static Host.Content;

namespace Tests
{
    [Collection("server")]
    public class FurnitureTests
    {
        private const string Window = "Windows/SelectFurnitureWindow(Clone)";
        private const string Armchair = "Room/Furniture/Armchair(Clone)";
        private readonly GameServerFixture _server;

        public FurnitureTests(GameServerFixture server) => _server = server;

        private static FurniturePrototype Piece(int id) => Furniture.Prototypes.First(p => p.Id == id);

        private static PlayerRoomData Room() => new PlayerRoomDataController().Data;

        /// <summary>A new player who holds the granted piece goes through the door of scene 194 into the master room.</summary>
        private string EnterRoomWithTheGrantedPiece(string data = null)
        {
            if (data == null)
            {
                data = Play.Register(_server.Url);
                FurnitureInventory.AddInventoryAmount(Piece(GrantedFurnitureId), 1);
            }
            else
            {
                Play.Start(server: _server.Url, data: data);
                Play.WaitFor("MainMenu/ContinueView");
                Play.Do("click MainMenu/ContinueView/Continue");
                Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MainSceneName), 20));
            }
            Play.Do("click HUD/MasterRoom");
            Assert.True(Engine.RunUntil(() => Play.SceneLoaded(MasterRoomSceneName) && !Play.SceneLoaded(MainSceneName), 10));
            return data;
        }

        /// <summary>Picks the owned piece in the furniture window, drags its foot to the point and applies.</summary>
        private static void Place(string piece, float x, float y) =>
            Play.Do($"drag {piece}/PlaceHelper(Clone) {x} {y}", $"click {piece}/PlaceHelper(Clone)/Apply");

        [Fact]
        public void AppliedPlacementIsSavedTakesOneFromTheInventoryAndStaysAfterARestart()
        {
            var data = EnterRoomWithTheGrantedPiece();
            Play.Do("click HUD/Furniture", $"click {Window}/Items/Item(Clone)");
            Place(Armchair, 2, -3);

            var placed = Assert.Single(Room().Furnitures);
            Assert.Equal(GrantedFurnitureId, placed.FurnitureId);
            Assert.Equal(new Vector3(2, -2.4f, 2), placed.Position);
            Assert.Equal(0, FurnitureInventory.GetInventoryAmount(GrantedFurnitureId));
            Assert.Null(Play.Find($"{Armchair}/PlaceHelper(Clone)"));

            // The save reaches the game server, whose copy a new start takes.
            Engine.Run(3);
            EnterRoomWithTheGrantedPiece(data);
            Assert.Equal(new Vector3(2, -2.4f, -1), Play.Find(Armchair).transform.position);
            Assert.Equal(2, Play.Find(Armchair).GetComponent<SpriteRenderer>().sortingOrder);
        }

        [Fact]
        public void MovingAPlacedPieceKeepsOneRecordAndTheInventory()
        {
            EnterRoomWithTheGrantedPiece();
            Play.Do("click HUD/Furniture", $"click {Window}/Items/Item(Clone)");
            Place(Armchair, 2, -3);

            Play.Do("mouse 2 -2.4", $"click {Armchair}");
            Place(Armchair, -4, -4);
            // Moved once more, in the same visit.
            Play.Do("mouse -4 -3.4", $"click {Armchair}");
            Place(Armchair, -5, -4);

            var placed = Assert.Single(Room().Furnitures);
            Assert.Equal(new Vector3(-5, -3.4f, 2), placed.Position);
            Assert.Equal(0, FurnitureInventory.GetInventoryAmount(GrantedFurnitureId));
            Assert.Single(Play.Find("Room/Furniture").transform.Cast<Transform>());
        }

        [Fact]
        public void APieceDearerThanTheBalanceIsNotBoughtACheaperOneSpendsTheCoins()
        {
            EnterRoomWithTheGrantedPiece();
            CurrenciesManager.Instance.AddToCurrency(Currency.Coins, 50);
            Play.Do("click HUD/Furniture");
            // Owned first, then what the coins buy, then what they don't.
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)#1/Exist"));
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)#2/CanBuy"));

            Play.Do($"click {Window}/Items/Item(Clone)#3");
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)#3/CanNotBuy_NotEnought"));
            Assert.Equal(0, FurnitureInventory.GetInventoryAmount(DearFurnitureId));
            Assert.True(CurrenciesManager.Instance.CanSpent(Currency.Coins, 50));

            Play.Do($"click {Window}/Items/Item(Clone)#2");
            Assert.Equal(1, FurnitureInventory.GetInventoryAmount(CoinsFurnitureId));
            Assert.True(CurrenciesManager.Instance.CanSpent(Currency.Coins, 40));
            Assert.False(CurrenciesManager.Instance.CanSpent(Currency.Coins, 41));
            Assert.NotNull(Play.Find($"{Window}/Items/Item(Clone)#2/Exist"));
        }
    }
}
