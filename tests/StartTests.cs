/*
 * Checks startup and save storage in the game client, plus the ordering and re-entrancy rules of
 * the message broker. StartTests boots the client and loads a missing addressable, then writes
 * records through the save controllers and reads them back with new managers after an engine
 * reset. MessageBusTests records subscriber names in _calls and compares the exact call sequence
 * across publishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using SolroLix.Preservation;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// The main menu isn't loaded at once but appears within the limit given to RunUntil, while
        /// Boot stays loaded; a missing addressable key faults its task and leaves nothing still
        /// loading.
        /// </summary>
        [Fact]
        public void BootSceneLoadsTheLoginScene()
        {
            Play.Start();
            Assert.False(Play.SceneLoaded("MainMenu"));

            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("MainMenu"), 3));
            Assert.True(Play.SceneLoaded("Boot"));

            var missing = AddressableManager.Instance.LoadAssetAsync<GameSceneSO>("missing");
            Engine.Run(1);
            Assert.Equal(UniTaskStatus.Faulted, missing.Status);
            Assert.False(AddressableManager.Instance.StillLoading());
        }

        /// <summary>
        /// A second UpdateItem with the same itemId replaces the quantity rather than adding to it,
        /// so the result is 4, not 5.
        /// </summary>
        [Fact]
        public void SavedRecordIsReadBackFromTheFileByANewManager()
        {
            var data = Play.Start();
            var controller = new SaveDataController<SaveDataData>(666, () => new SaveDataData { Id = 666 });
            controller.GetData().LastLocationId = 12;
            controller.SetData(controller.GetData());
            SaveData.Instance.UpdateItem(new CollectedDataItem { itemId = 3, quantity = 1 });
            SaveData.Instance.UpdateItem(new CollectedDataItem { itemId = 3, quantity = 4 });
            Assert.Equal(4, SaveData.Instance.GetItemById(3).quantity);
            SaveData.Instance.UpdateTask(new TaskInformation { task_id = 5 });
            SaveData.Instance.UpdateTask(new TaskInformation { task_id = 6 });
            Assert.NotNull(SaveData.Instance.GetTaskById(5));

            Engine.Reset();
            // The path returned by Play.Start is restored after the reset, so the new manager
            // reads the same save folder.
            Engine.PersistentDataPath = data;
            var loaded = new CrutchPreservationManager().Load<SaveDataData>(666);

            Assert.Equal(12, loaded.LastLocationId);
            Assert.Equal(4, loaded.Items.Single().quantity);
            // Loading an id that was never saved gives null.
            Assert.Null(new CrutchPreservationManager().Load<SaveDataData>(7));

            // A save before any load keeps what is stored; a reset removes it, also from memory.
            new PreservationManager().Save<SaveDataData>(new SaveDataData { Id = 8 });
            var crutch = new CrutchPreservationManager();
            crutch.Save<SaveDataData>(new SaveDataData { Id = 9 });
            Assert.Equal(12, crutch.Load<SaveDataData>(666)?.LastLocationId);
            // The record saved through PreservationManager is visible to the crutch manager too.
            Assert.NotNull(crutch.Load<SaveDataData>(8));
            crutch.Reset();
            crutch.Save<SaveDataData>(new SaveDataData { Id = 10 });
            Assert.Null(crutch.Load<SaveDataData>(8));
            // A fresh manager no longer finds 666 either, so the reset also cleared what was
            // stored.
            Assert.Null(new CrutchPreservationManager().Load<SaveDataData>(666));
            var manager = new PreservationManager();
            Assert.NotNull(manager.Load<SaveDataData>(10));
            manager.Reset();
            Assert.Null(manager.Load<SaveDataData>(10));
        }
    }

    public class MessageBusTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own broker and call
        /// list.
        /// </summary>
        private readonly MessageBroker _broker = new MessageBroker();
        private readonly List<string> _calls = new List<string>();

        /// <summary>
        /// Records the name before running then, so a listener that throws is still logged; returns
        /// the subscription for disposal.
        /// </summary>
        private IDisposable Listen(string name, Action<EndDialogMessage> then = null) =>
            _broker.Subscribe<EndDialogMessage>(m =>
            {
                _calls.Add(name);
                then?.Invoke(m);
            });

        [Fact]
        public void EarliestSubscriberIsCalledFirstAndDisposeEndsASubscription()
        {
            Listen("a");
            var b = Listen("b");
            Listen("c");
            _broker.Publish(new EndDialogMessage());
            b.Dispose();
            _broker.Publish(new EndDialogMessage());
            // An EndMiniGameMessage reaches none of the EndDialogMessage listeners, so it adds
            // nothing.
            _broker.Publish(new EndMiniGameMessage());

            Assert.Equal(new[] { "a", "b", "c", "a", "c" }, _calls);
        }

        /// <summary>
        /// Both throwing listeners are gone on the second publish, including the one that disposed
        /// itself before throwing, and c still runs both times.
        /// </summary>
        [Fact]
        public void ThrowingListenerIsRemovedAndTheRestAreStillCalled()
        {
            Listen("a");
            Listen("bad", _ => throw new InvalidOperationException());
            IDisposable quits = null;
            quits = Listen("quits", _ =>
            {
                quits.Dispose();
                throw new InvalidOperationException();
            });
            Listen("c");

            _broker.Publish(new EndDialogMessage());
            _broker.Publish(new EndDialogMessage());

            Assert.Equal(new[] { "a", "bad", "quits", "c", "a", "c" }, _calls);
        }

        [Fact]
        public void ListenerMayUnsubscribeDuringAPublish()
        {
            IDisposable self = null;
            Listen("a");
            // Disposing itself mid-publish doesn't cause c to be skipped in the same publish.
            self = Listen("once", _ => self.Dispose());
            Listen("c");

            _broker.Publish(new EndDialogMessage());
            _broker.Publish(new EndDialogMessage());

            Assert.Equal(new[] { "a", "once", "c", "a", "c" }, _calls);
        }

        [Fact]
        public void ListenerMaySubscribeDuringAPublish()
        {
            Listen("a", _ => Listen("late"));
            Listen("b");

            _broker.Publish(new EndDialogMessage());

            // Only the first two calls are checked; whether late runs during this same publish
            // isn't asserted.
            Assert.Equal(new[] { "a", "b" }, _calls.Take(2));
        }
    }
}
