/*
 * Unit tests for the SolroLix helper library that need no game server: XML round trips, extension
 * methods on Unity objects and arrays, and the two singleton base classes. Classes that create
 * GameObjects call Engine.Reset in their constructor, which xUnit runs before each test since it
 * builds a new instance per test. The assembly attribute turns off parallel runs for the whole
 * test assembly, so tests sharing static singletons and the engine never overlap.
 */
using System.Linq;
using SolroLix.Extensions;
using SolroLix.Helpers;
using SolroLix.Helpers.Serialization.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SerializationLibraryTests
    {
        public class Record
        {
            public int Id;
            public string Name;
        }

        [Fact]
        public void XmlRoundTripKeepsTheValues()
        {
            var list = new SerializedList<Record> { Items = { new Record { Id = 7, Name = "Анна" } } };

            // Serialize gives a string that Deserialize turns back into a new list.
            var back = list.Serialize().Deserialize<SerializedList<Record>>();

            Assert.Equal(7, back.Items.Single().Id);
            Assert.Equal("Анна", back.Items.Single().Name);
        }

        [Fact]
        public void NullOrEmptyInputGivesNull()
        {
            // Both the generic and the Type overload give null for a null or empty string.
            Assert.Null(((string) null).Deserialize<Record>());
            Assert.Null("".Deserialize(typeof(Record)));
        }
    }

    public class ExtensionsLibraryTests
    {
        public ExtensionsLibraryTests() => Engine.Reset();

        [Fact]
        public void DestroyedObjectIsNullOrDefaultAfterTheFrame()
        {
            var go = new GameObject("a");
            Object.Destroy(go);
            // Destroy takes effect at the end of the frame, so the object still counts as alive
            // until Engine.Frame; afterwards it is null-or-default, as are a null reference and 0,
            // the int default.
            Assert.False(go.IsNullOrDefault());

            Engine.Frame();

            Assert.True(go.IsNullOrDefault());
            Assert.True(((GameObject) null).IsNullOrDefault());
            Assert.True(0.IsNullOrDefault());
        }

        [Fact]
        public void FindChildRecursivePrefersTheShallowerMatch()
        {
            var root = new GameObject("root").transform;
            var a = new GameObject("a").transform;
            a.SetParent(root);
            var deep = new GameObject("target").transform;
            deep.SetParent(a);
            var shallow = new GameObject("target").transform;
            shallow.SetParent(root);

            // The shallow match wins from the root even though the deep one's parent was attached
            // first; from a, only the deep one is reachable; an absent name gives null.
            Assert.Same(shallow, root.FindChildRecursive("target"));
            Assert.Same(deep, a.FindChildRecursive("target"));
            Assert.Null(root.FindChildRecursive("none"));
        }

        [Fact]
        public void GetRandomPicksAnElementOrDefault()
        {
            var items = new[] { 3, 5, 9 };
            // Fifty draws all come from the array; an empty or null array gives null.
            Assert.All(Enumerable.Range(0, 50), _ => Assert.Contains(items.GetRandom(), items));
            Assert.Null(new string[0].GetRandom());
            Assert.Null(((string[]) null).GetRandom());
        }

        [Fact]
        public void AddOnButtonClickSafeAddsOneListener()
        {
            var button = new GameObject("b").AddComponent<Button>();
            var clicks = 0;
            void OnClick() => clicks++;

            // Adding the same handler twice still gives one click per Invoke, and a null button is
            // passed without throwing.
            button.AddOnButtonClickSafe(OnClick);
            button.AddOnButtonClickSafe(OnClick);
            button.onClick.Invoke();
            ((Button) null).AddOnButtonClickSafe(OnClick);

            Assert.Equal(1, clicks);
        }
    }

    public class HelpersLibraryTests
    {
        public HelpersLibraryTests() => Engine.Reset();

        private class Manager : SingletonMonoBehaviour<Manager> { }

        private class Service : Singleton<Service>
        {
            public int Duplicates;
            /// <summary>
            /// Counts duplicates on the instance that is kept.
            /// </summary>
            protected override void DestroyDuplicate() => Instance.Duplicates++;
        }

        [Fact]
        public void SingletonMonoBehaviourKeepsTheFirstAndDestroysADuplicate()
        {
            var first = new GameObject("first").AddComponent<Manager>();
            var holder = new GameObject("second");
            var second = holder.AddComponent<Manager>();
            // After one frame the first component is Instance; the second component is destroyed
            // (Unity null) while its GameObject remains.
            Engine.Frame();

            Assert.Same(first, Manager.Instance);
            Assert.True(second == null);
            Assert.False(holder == null);
        }

        [Fact]
        public void SingletonMonoBehaviourKeepsTheOneThatWakesFirst()
        {
            // The inner scene's manager wakes while the outer one, found first by a scene search, is still being built.
            Engine.LoadScene("Outer", () =>
            {
                new GameObject("outer").AddComponent<Manager>();
                Engine.LoadScene("Inner", () => new GameObject("inner").AddComponent<Manager>());
            });
            Engine.Frame();

            // The inner manager becomes Instance and the outer one is destroyed, leaving a single
            // Manager in the scene.
            Assert.Equal("inner", Manager.Instance.name);
            Assert.Same(Manager.Instance, Object.FindObjectsOfType<Manager>().Single());
        }

        [Fact]
        public void SingletonKeepsTheFirstInstance()
        {
            // Reuses an instance left by an earlier test in the process; otherwise the one built
            // here becomes Instance.
            var first = Service.Instance ?? new Service();
            var second = new Service();

            Assert.Same(first, Service.Instance);
            Assert.NotSame(first, second);
            // At least one duplicate is counted, for second; more if earlier tests made duplicates
            // too.
            Assert.True(first.Duplicates >= 1);
        }
    }
}
