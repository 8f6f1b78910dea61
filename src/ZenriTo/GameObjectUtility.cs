/*
 * Helpers for walking Unity transform hierarchies: reuse-or-add for components, an ancestor test,
 * a depth-first child search by name or prefix, and an upward component search. All of them read
 * the hierarchy only through parent and GetChild. GetOrAddComponent is the only one that can
 * change anything.
 */
using UnityEngine;

namespace ZenriTo
{
    public static class GameObjectUtility
    {
        // コンポーネント追加
        // 追加したいコンポーネント名が同じやつのを追加されないように追加
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            // GetComponent also matches subclasses of T, so repeated calls never stack a second
            // component.
            T t = gameObject.GetComponent<T>();
            if (t != null)
            {
                return t;
            }
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// True when target is transform itself or lies anywhere below it, found by climbing from
        /// target one parent per recursive call; with root→A→B, root.Contains(B) checks B, then A,
        /// then root, and returns true.
        /// </summary>
        public static bool Contains(this Transform transform, Transform target)
        {
            if (target == null ||
                transform == null)
            {
                return false;
            }

            if (target == transform)
            {
                return true;
            }

            if (target.parent == null)
            {
                return false;
            }

            return transform.Contains(target.parent);
        }

        // child を child_XXX のように startWith で検索できる。
        public static Transform FindChildInChildlen(this Transform transform, string childName, bool startWith = false)
        {
            // Pre-order search: this transform is tested first, then each child subtree in index
            // order, and the first match wins; with startWith set, "child" also matches
            // "child_01".
            if (startWith == false)
            {
                if (transform.name == childName)
                {
                    return transform;
                }
            }
            else
            {
                if (transform.name.StartsWith(childName))
                {
                    return transform;
                }
            }

            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform find = FindChildInChildlen(transform.GetChild(i), childName, startWith);

                if (find != null)
                {
                    return find;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks go itself first, then walks up one parent at a time and returns the nearest T; a
        /// null go, or no match up to the root, gives null.
        /// </summary>
        public static T FindInParents<T>(GameObject go) where T : Component
        {
            if (go == null) return null;
            var comp = go.GetComponent<T>();

            if (comp == null)
            {
                var t = go.transform.parent;
                while (t != null && comp == null)
                {
                    comp = t.gameObject.GetComponent<T>();
                    t = t.parent;
                }
            }
            return comp;
        }

        /// <summary>
        /// Same walk as the GameObject overload, starting from trans.
        /// </summary>
        public static T FindInParents<T>(Transform trans) where T : Component
        {
            if (trans == null) return null;
            var comp = trans.GetComponent<T>();

            if (comp == null)
            {
                var t = trans.transform.parent;
                while (t != null && comp == null)
                {
                    comp = t.gameObject.GetComponent<T>();
                    t = t.parent;
                }
            }
            return comp;
        }
    }
}
