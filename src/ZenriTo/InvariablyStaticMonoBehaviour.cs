/*
 * Per-type singleton components that are found in the scene or, during play, added on demand to
 * the shared holder object, and that can be destroyed and created again later. The base class
 * keeps the instance reference, a quitting flag and an Awake counter as statics. Because the class
 * is generic, each closed type T has its own copies of all three.
 */
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// <para>シングルトンなのでインスタンスは1つだけです。/n</para>
    /// <para>シーンなども問わずに生成できます。/n</para>
    /// <para>Instanceを破棄しても再度取得すると新しくGameObjectが作り生成されます。/n</para>
    /// </summary>
    public class InvariablyStaticMonoBehaviour<T> : InvariablyStaticMonoBehaviourBase<T>
        where T : InvariablyStaticMonoBehaviourBase<T>
    {
        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static T Instance
        {
            get
            {
                // Runs only when nothing is cached. It searches the loaded scenes first and,
                // during play, creates a component if the search finds none; outside play mode the
                // search result is returned as is, even when null.
                if (instance == null)
                {
                    // シーン内にあるか探す
                    instance = (T)FindObjectOfType(typeof(T));

                    // アプリケーション終了中なら
                    // どんな形でもインスタンスを作って返却したくないので
                    // nullを返して終了する
                    if (isQuitting && Application.isPlaying)
                    {
                        return null;
                    }
                    else if (instance == null && Application.isPlaying)
                    {
                        // 存在しないなら作成してInstanceHolderオブジェクトへ追加
                        InvariablyStaticMonoBehaviourHolder instanceHolder
                            = InvariablyStaticMonoBehaviourHolder.Instance;
                        // エディタの自動コンパイル時はInstanceMonoBehaviourHolder入れられないので
                        if (instanceHolder == null)
                        {
                            return null;
                        }
                        // T is added to the holder's GameObject, which the holder keeps across
                        // scene loads, so DestroyInstance later removes only this component.
                        instance = instanceHolder.gameObject.AddComponent<T>();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Instanceインスタンスとインスタンスの入っているオブジェクトをDestoryします
        /// </summary>
        public static void DestroyInstance()
        {
            if (instance == null)
            {
                return;
            }
            // Checked first so the comparison below, which reads the holder's Instance, does not
            // create a holder just to destroy this component.
            if (InvariablyStaticMonoBehaviourHolder.isInstanceNull)
            {
                // ホルダーが空ならば通常通りにオブジェクトを削除
                Destroy(instance.gameObject);
            }
            else if (instance.gameObject
                         == InvariablyStaticMonoBehaviourHolder.Instance.gameObject)
            {
                // ホルダーに付いているコンポーネントだったらコンポーネントだけ削除
                Destroy(instance);
            }
            else
            {
                // それ以外は通常通りにオブジェクトを削除
                Destroy(instance.gameObject);
            }

            // Destroy is deferred to the end of the frame, so the reference is cleared right away
            // to make the next Instance call search again.
            instance = null;
        }
    }

    /// <summary>
    /// MonoBehaviourなクラスのシングルトンなクラスの継承元
    /// </summary>
    public abstract class InvariablyStaticMonoBehaviourBase<T> : MonoBehaviour
        where T : InvariablyStaticMonoBehaviourBase<T>
    {
        protected static T instance;

        /// <summary>ゲーム終了フラグ </summary>
        protected static bool isQuitting = false;

        /// <summary>
        /// インスタンスが存在しない
        /// </summary>
        public static bool isInstanceNull
        {
            get { return instance == null; }
        }

        /// <summary>
        /// Counts components of this T that have awoken and not yet been destroyed; a count above
        /// zero during Awake means another one already exists.
        /// </summary>
        static int awakeCount = 0;
        protected virtual void Awake()
        {
            if (awakeCount > 0)
            {
                // 2つ以上作成された
                Logger.LogError("２つ以上生成されています" + typeof(T).Name, gameObject);
            }
            // The newest component always replaces the stored instance, even after a duplicate has
            // been reported.
            instance = (T)this;
            ++awakeCount;
        }

        protected virtual void OnApplicationQuit()
        {
            // Never reset, so for the rest of the run Instance stops creating components for this
            // T.
            isQuitting = true;
        }

        protected virtual void OnDestroy()
        {
            --awakeCount;
        }
    }
}
