/*
 * Exercises four singleton bases. SingletonMonoBehaviour is made on demand and kept across scene
 * loads. InvariablyStaticMonoBehaviour's on-demand instance sits on the shared holder object.
 * NullObjectStaticMonoBehaviour falls back to a null object while quitting, and
 * StaticMonoBehaviour only finds a placed instance. Scene loads and quit run through EngineHost,
 * and duplicate errors are counted from its logs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenriTo;

namespace Tests.Utilities
{
    // The singletons keep static state (instance count, quitting) per type: each test has its own types.
    public class SingletonTests
    {
        public SingletonTests() { EngineHost.Reset(); }

        public class Game : SingletonMonoBehaviour<Game> { }
        public class QuitGame : SingletonMonoBehaviour<QuitGame> { }
        public class Sound : InvariablyStaticMonoBehaviour<Sound> { }
        public class OwnSound : InvariablyStaticMonoBehaviour<OwnSound> { }
        public class QuitSound : InvariablyStaticMonoBehaviour<QuitSound> { }
        public interface IShop { }
        public class NullShop : IShop { }
        public class Shop : NullObjectStaticMonoBehaviour<Shop, NullShop, IShop>, IShop { }
        public class QuitShop : NullObjectStaticMonoBehaviour<QuitShop, NullShop, IShop>, IShop { }
        public class Stage : StaticMonoBehaviour<Stage> { }

        // Reads the singleton while the quit destroys the scene, as a script's OnDestroy would.
        public class QuitProbe : MonoBehaviour
        {
            /// <summary>
            /// The test sets this to "unset" first, so null afterwards shows that OnDestroy ran and
            /// read null.
            /// </summary>
            public static object seen;
            void OnDestroy() { seen = QuitSound.Instance; }
        }

        /// <summary>
        /// Counts error log lines that contain the given text.
        /// </summary>
        static int Errors(string text) { return EngineHost.Logs.Count(l => l.StartsWith("[Error]") && l.Contains(text)); }

        [Fact]
        public void SingletonIsMadeOnceAndKeptAcrossSceneLoads()
        {
            // The first read creates a GameObject named after the type. Later reads, and reads
            // after a scene load, return that same instance.
            var game = Game.Instance;
            Assert.Equal("Game", game.gameObject.name);
            Assert.Same(game, Game.Instance);

            EngineHost.LoadScene();
            Assert.True(game != null);
            Assert.Same(game, Game.Instance);

            // A second component of the same type logs the duplicate error, followed by the type
            // name, exactly once.
            new GameObject("Other").AddComponent<Game>();
            Assert.Equal(1, Errors("２つ以上生成されています" + "Game"));
        }

        [Fact]
        public void SingletonsWhileQuittingGiveNullOrTheNullObject()
        {
            new GameObject("Game").AddComponent<QuitGame>();
            new GameObject("Shop").AddComponent<QuitShop>();
            new GameObject("Sound").AddComponent<QuitSound>();
            new GameObject("Probe").AddComponent<QuitProbe>();
            QuitProbe.seen = "unset";

            // During quit, each kind gives null or the null object rather than making a new
            // instance, and no holder object remains afterwards.
            EngineHost.Quit();

            Assert.Null(QuitGame.Instance);
            Assert.IsType<NullShop>(QuitShop.Instance);
            Assert.Null(QuitProbe.seen);
            Assert.Null(Object.FindObjectOfType(typeof(InvariablyStaticMonoBehaviourHolder)));
        }

        [Fact]
        public void InvariableInstanceLivesOnTheHolderAndIsMadeAnewAfterDestroyInstance()
        {
            // The on-demand instance is a component on the holder's own GameObject and survives
            // scene loads.
            var sound = Sound.Instance;
            var holder = InvariablyStaticMonoBehaviourHolder.Instance.gameObject;
            Assert.Same(holder, sound.gameObject);

            EngineHost.LoadScene();
            Assert.Same(sound, Sound.Instance);

            // DestroyInstance removes only the component. The next read makes a fresh one without
            // logging any error that names Sound.
            Sound.DestroyInstance();
            Assert.True(sound == null && holder != null);
            var again = Sound.Instance;
            Assert.True(again != null && again != sound);
            Assert.Equal(0, Errors("Sound"));

            new GameObject("Other").AddComponent<Sound>();
            Assert.Equal(1, Errors("２つ以上生成されています" + "Sound"));
        }

        [Fact]
        public void DestroyInstanceRemovesTheComponentOnTheHolderElseTheWholeObject()
        {
            // On its own object, DestroyInstance destroys the whole object. On the holder it
            // removes only the component and leaves the holder for other singletons.
            var own = new GameObject("Own").AddComponent<OwnSound>();
            OwnSound.DestroyInstance();
            Assert.True(own.gameObject == null);

            var shop = (Shop)Shop.Instance;
            var holder = InvariablyStaticMonoBehaviourHolder.Instance.gameObject;
            Assert.Same(holder, shop.gameObject);
            Shop.DestroyInstance();
            Assert.True(shop == null && holder != null);

            own = new GameObject("Own").AddComponent<OwnSound>();
            var placed = new GameObject("Placed").AddComponent<Shop>();
            OwnSound.DestroyInstance();
            Shop.DestroyInstance();
            Assert.True(own.gameObject == null && placed.gameObject == null && holder != null);
        }

        [Fact]
        public void StaticInstanceIsThePlacedOneAndReportsWhenThereIsNone()
        {
            // With none placed, Instance is null, and the "is nothing" message is logged once
            // across both reads.
            Assert.Null(Stage.Instance);
            Assert.Null(Stage.Instance);
            Assert.Single(EngineHost.Logs, "[Log] " + typeof(Stage) + " is nothing");

            var root = new GameObject("Stage");
            // The component was added while inactive, activated, then deactivated, and it still
            // counts as the instance. A scene load destroys it, so Instance then compares equal to
            // null.
            root.SetActive(false);
            var stage = root.AddComponent<Stage>();
            root.SetActive(true);
            root.SetActive(false);
            Assert.Same(stage, Stage.Instance);

            EngineHost.LoadScene();
            Assert.True(Stage.Instance == null);
        }
    }
}
