/*
 * Checks ZenriTo helpers that find components and children in a hierarchy, the ObjectPoolManager
 * that keeps inactive copies of a prefab, and DontDestroyObject across a scene load. Each test
 * builds its objects after an EngineHost reset and counts live copies through EngineHost.objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenriTo;
using static Tests.UI.Scene;

namespace Tests.Utilities
{
    public class GameObjectTests
    {
        public GameObjectTests() { EngineHost.Reset(); }

        /// <summary>
        /// Counts live objects named as Instantiate names a copy, the name plus "(Clone)".
        /// Destroyed copies drop out of this count.
        /// </summary>
        static int Copies(string name) { return EngineHost.objects.Count(o => o.name == name + "(Clone)"); }

        [Fact]
        public void ComponentsAndChildrenAreFoundInAHierarchy()
        {
            // Builds Root > Panel > Item_02 and Item_01 > Item_01Label, with Item_02 made first.
            var root = new GameObject("Root");
            var panel = Child("Panel", root);
            var item = Child("Item_02", panel);
            Child("Item_01Label", Child("Item_01", panel));

            var camera = root.GetOrAddComponent<Camera>();
            Assert.Same(camera, root.GetOrAddComponent<Camera>());
            Assert.Single(root.GetComponents<Camera>());

            Assert.True(root.transform.Contains(item.transform));
            Assert.False(item.transform.Contains(root.transform));
            Assert.False(root.transform.Contains(null));

            // Without the second argument the whole name must match. With true, a prefix matches
            // at any depth, and "Item_" returns Item_02, the child made earlier.
            Assert.Same(item.transform, root.transform.FindChildInChildlen("Item_02"));
            Assert.Null(root.transform.FindChildInChildlen("Item_"));
            Assert.Same(item.transform, root.transform.FindChildInChildlen("Item_", true));
            Assert.Equal("Item_01Label", root.transform.FindChildInChildlen("Item_01L", true).name);

            // FindInParents walks up from the item to the Camera on Root, from a GameObject or a
            // Transform. It gives null for a missing type or a null object.
            Assert.Same(camera, GameObjectUtility.FindInParents<Camera>(item));
            Assert.Same(camera, GameObjectUtility.FindInParents<Camera>(item.transform));
            Assert.Null(GameObjectUtility.FindInParents<UIButton>(item));
            Assert.Null(GameObjectUtility.FindInParents<Camera>((GameObject)null));

            // The Transform is kept so the checks below see a destroyed object. One frame after
            // Destroy it compares equal to null, yet the helpers still accept it.
            var itemTransform = item.transform;
            Object.Destroy(panel);
            EngineHost.Frame();
            Assert.True(itemTransform == null);
            Assert.False(root.transform.Contains(itemTransform));
            Assert.Null(GameObjectUtility.FindInParents<Camera>(itemTransform));
        }

        [Fact]
        public void PoolHandsOutInactiveCopiesAtAPlaceAndMakesMoreWhenEmpty()
        {
            var prefab = EngineHost.NewPrefab("Bullet");
            var pool = new ObjectPoolManager();
            pool.InitPooling(prefab, 2);
            Assert.Equal(2, Copies("Bullet"));
            Assert.All(EngineHost.objects.Where(o => o.name == "Bullet(Clone)"), o => Assert.False(o.activeSelf));

            // Two copies are free, so both gets reuse them: the first is placed at (3, 4, 0) and
            // the second gets identity rotation.
            var a = pool.GetGameObject(prefab, true, new Vector2(3, 4));
            var b = pool.GetGameObject(prefab);
            Assert.True(a.activeInHierarchy && b.activeInHierarchy && a != b);
            Assert.Equal(new Vector3(3, 4, 0), a.transform.position);
            Assert.Equal(Quaternion.identity, b.transform.rotation);
            Assert.Equal(2, Copies("Bullet"));

            // With both copies out, passing false yields null instead of growing the pool; the
            // default call makes a third copy.
            Assert.Null(pool.GetGameObject(prefab, false));
            var c = pool.GetGameObject(prefab);
            Assert.Equal(3, Copies("Bullet"));

            // A deactivated copy counts as free again and is the one returned.
            b.SetActive(false);
            Assert.Same(b, pool.GetGameObject(prefab));

            // A second InitPooling adds two copies to the three, five in all. DestroyPoolingObj
            // also destroys the active ones.
            pool.InitPooling(prefab, 2);
            Assert.Equal(5, Copies("Bullet"));
            pool.DestroyPoolingObj(prefab);
            Assert.True(a == null && b == null && c == null);
            Assert.Equal(0, Copies("Bullet"));
        }

        [Fact]
        public void FullPoolKeepsTheCopyItGrewBy()
        {
            var prefab = EngineHost.NewPrefab("Bullet");
            var pool = new ObjectPoolManager();
            pool.InitPooling(prefab, 2);
            // The third get grows the pool to three. Once all are freed, the same three come back,
            // with the grown copy in the same place.
            var first = Enumerable.Range(0, 3).Select(_ => pool.GetGameObject(prefab)).ToArray();
            foreach (var go in first) go.SetActive(false);

            var second = Enumerable.Range(0, 3).Select(_ => pool.GetGameObject(prefab)).ToArray();
            Assert.Same(first[2], second[2]);
            Assert.Equal(3, Copies("Bullet"));

            pool.DestroyAll();
            Assert.All(first, go => Assert.True(go == null));
        }

        [Fact]
        public void PoolWithoutInitMakesACopyAndReusesIt()
        {
            var prefab = EngineHost.NewPrefab("Spark");
            var pool = new ObjectPoolManager();
            var spark = pool.GetGameObject(prefab);
            spark.SetActive(false);
            Assert.Same(spark, pool.GetGameObject(prefab));
            Assert.Equal(1, Copies("Spark"));
        }

        [Fact]
        public void OnlyADontDestroyObjectSurvivesASceneLoad()
        {
            var kept = new GameObject("Kept");
            kept.SetActive(false);
            // The component is added while the object is inactive, then the object is activated.
            // The child made afterwards survives the load with it; the plain object does not.
            kept.AddComponent<DontDestroyObject>();
            kept.SetActive(true);
            var child = Child("Child", kept);
            var plain = new GameObject("Plain");

            EngineHost.LoadScene();

            Assert.True(kept != null && child != null);
            Assert.True(plain == null);
        }
    }
}
