/*
 * Keeps pools of inactive clones for each prefab, keyed by the prefab's instance ID. InitPooling
 * pre-creates clones. GetGameObject activates any inactive clone, or instantiates and records a
 * new one. The destroy methods drop one pool or all of them. Deactivating a handed-out object is
 * what makes it available again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// GameObjectプール管理クラス
    /// </summary>
    public class ObjectPoolManager
    {
        /// <summary>
        /// インスタンス数初期値
        /// </summary>
        const int DefaultInstanceNum = 15;

        /// <summary>
        /// Pool管理用辞書
        /// </summary>
        private Dictionary<int, GameObject[]> pooledGameObjects
            = new Dictionary<int, GameObject[]>();

        /// <summary>
        /// プール雛形の生成
        /// </summary>
        public void InitPooling(GameObject prefab, int maxNum)
        {
            int instanceID = prefab.GetInstanceID();

            GameObject[] poolTmp;

            // プール済辞書
            if (!pooledGameObjects.TryGetValue(instanceID, out poolTmp))
            {
                poolTmp = new GameObject[maxNum];
            }
            else // 既にプール済の場合
            {
                // 要素一旦保存
                int len = poolTmp.Length;

                // リサイズ
                System.Array.Resize(ref poolTmp, len + maxNum);
            }

            // Resize keeps the existing clones and appends maxNum empty slots, so a 15-slot pool
            // with maxNum 5 becomes 20 slots. The array is stored back because Resize returns a
            // new one.
            pooledGameObjects[instanceID] = poolTmp;

            // Every null slot is filled: the new slots, and also clones destroyed elsewhere, since
            // Unity's overloaded == reports those as null.
            for (int i = 0; i < poolTmp.Length; i++)
            {
                // GameObjectを雛型から生成する
                if (poolTmp[i] == null)
                {
                    GameObject go = UnityEngine.Object.Instantiate(prefab);
                    poolTmp[i] = go;
                    // Clones start inactive so GetGameObject treats them as free.
                    go.SetActive(false);
                }
            }
        }

        /// <summary>
        /// プールされたオブジェクトを全て削除
        /// </summary>
        /// <param name="prefab"></param>
        public void DestroyPoolingObj(GameObject prefab)
        {
            int instanceID = prefab.GetInstanceID();
            GameObject[] poolTmp;

            if (pooledGameObjects.TryGetValue(instanceID, out poolTmp) == false)
            {
                return;
            }

            foreach (var pool in poolTmp)
            {
                UnityEngine.Object.Destroy(pool);
            }

            pooledGameObjects.Remove(instanceID);
        }

        /// <summary>
        /// GameObeject取得
        /// </summary>
        /// <param name="prefab"></param>
        /// <returns></returns>
        public GameObject GetGameObject(GameObject prefab,
                                        bool isCreatable = true,
                                        Vector2 position = new Vector2(),
                                        Quaternion? rotation = null,
                                        bool isVisibleWarning = true)
        {
            int instanceID = prefab.GetInstanceID();
            GameObject[] poolArray;

            // プール済辞書
            if (!pooledGameObjects.TryGetValue(instanceID, out poolArray))
            {
                // An unknown prefab gets an empty 15-slot pool, which the creation path below
                // fills one slot per call.
                poolArray = new GameObject[DefaultInstanceNum];
                pooledGameObjects.Add(instanceID, poolArray);
            }

            GameObject result = null;
            int resultIndex = -1;
            for (int i = 0, size = poolArray.Length; i < size; i++)
            {
                // The first non-null clone that is inactive in the hierarchy is reused at once.
                // Each empty slot passed updates resultIndex, so it ends on the last empty slot
                // seen.
                result = poolArray[i];
                if (result == null)
                {
                    resultIndex = i;
                }
                else if (!result.activeInHierarchy)
                {
                    // resultがnullでない
                    // かつ、resultがアクティブでないなら
                    // そのインスタンスを返す
                    result.transform.position = position;
                    // position is a Vector2, so the clone is placed at z = 0; a null rotation
                    // means Quaternion.identity.
                    result.transform.rotation = rotation ?? Quaternion.identity;
                    result.SetActive(true);
                    return result;
                }
            }

            // プールが満タンで、生成を許可しないなら
            if (!isCreatable)
            {
                // Null means no inactive clone was found and creation was not allowed.
                return null;
            }

            // プールが満タンなら新しく生成
            result = UnityEngine.Object.Instantiate(prefab, position, rotation ?? Quaternion.identity);

            //既存配列に空きが無いなら
            if (resultIndex == -1)
            {
                // With no empty slot left, the pool grows by one slot, and the new array is stored
                // back in the dictionary.
                System.Array.Resize(ref poolArray, poolArray.Length + 1);
                poolArray[poolArray.Length - 1] = result;
                pooledGameObjects[instanceID] = poolArray;
            }
            else
            {
                // An empty slot is reused, so the pool's length stays the same.
                poolArray[resultIndex] = result;
            }

            return result;
        }

        /// <summary>
        /// 全削除
        /// </summary>
        public void DestroyAll()
        {
            foreach (var poolArray in pooledGameObjects.Values)
            {
                foreach (var pool in poolArray)
                {
                    UnityEngine.Object.Destroy(pool);
                }
            }

            pooledGameObjects.Clear();
        }
    }
}
