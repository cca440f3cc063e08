using System;
using System.Collections.Generic;
using SolroLix.Preservation;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Preservation;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void BootSceneLoadsTheLoginScene()
        {
            Play.Start();
            Assert.False(Play.SceneLoaded("MainMenu"));

            Assert.True(Engine.RunUntil(() => Play.SceneLoaded("MainMenu"), 3));
            Assert.True(Play.SceneLoaded("Boot"));
        }

        [Fact]
        public void SavedRecordIsReadBackFromTheFileByANewManager()
        {
            var data = Play.Start();
            var controller = new SaveDataController<SaveDataData>(666, () => new SaveDataData { Id = 666 });
            controller.GetData().LastLocationId = 12;
            controller.SetData(controller.GetData());

            Engine.Reset();
            Engine.PersistentDataPath = data;
            var loaded = new CrutchPreservationManager().Load<SaveDataData>(666);

            Assert.Equal(12, loaded.LastLocationId);
            Assert.Null(new CrutchPreservationManager().Load<SaveDataData>(7));
        }
    }

    public class MessageBusTests
    {
        private readonly MessageBroker _broker = new MessageBroker();
        private readonly List<string> _calls = new List<string>();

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
            _broker.Publish(new EndMiniGameMessage());

            Assert.Equal(new[] { "a", "b", "c", "a", "c" }, _calls);
        }

        [Fact]
        public void ThrowingListenerIsRemovedAndTheRestAreStillCalled()
        {
            Listen("a");
            Listen("bad", _ => throw new InvalidOperationException());
            Listen("c");

            _broker.Publish(new EndDialogMessage());
            _broker.Publish(new EndDialogMessage());

            Assert.Equal(new[] { "a", "bad", "c", "a", "c" }, _calls);
        }

        [Fact]
        public void ListenerMayUnsubscribeDuringAPublish()
        {
            IDisposable self = null;
            Listen("a");
            self = Listen("once", _ => self.Dispose());
            Listen("c");

            _broker.Publish(new EndDialogMessage());
            _broker.Publish(new EndDialogMessage());

            Assert.Equal(new[] { "a", "once", "c", "a", "c" }, _calls);
        }
    }
}
