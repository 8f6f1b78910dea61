/*
 * Works like InvariablyStaticMonoBehaviour's find-or-create singleton, but Instance is typed as
 * the interface. During shutdown, or when no holder can be had, it returns a new NullObjectT
 * instead of null, so callers always get an object.
 */
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// <para>シングルトンなので同じ型のインスタンスは1つだけです</para>
    /// <para>インスタンスがない場合はゲームオブジェクトを生成せずにNullObjectを返却</para>
    /// </summary>
    public class NullObjectStaticMonoBehaviour<T, NullObjectT, InterfaceT>
        : InvariablyStaticMonoBehaviourBase<T>
        where T : InvariablyStaticMonoBehaviourBase<T>, InterfaceT
        where NullObjectT : InterfaceT, new()
        where InterfaceT : class
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static InterfaceT Instance
        {
            get
            {
                // Unlike InvariablyStaticMonoBehaviour, none of these checks test
                // Application.isPlaying.
                if (instance == null)
                {
                    // シーン内にあるか探す
                    instance = (T) FindObjectOfType(typeof(T));

                    // アプリケーション終了中なら
                    // どんな形でもインスタンスを作って返却したくないので
                    // NullObjectを返して終了する
                    if (isQuitting)
                    {
                        // A new NullObjectT is built on every such call and never stored in
                        // instance, so a later call can still find or create the real component.
                        return new NullObjectT();
                    }
                    else if (instance == null)
                    {
                        // 存在しないなら作成してInstanceHolderオブジェクトへ追加
                        InvariablyStaticMonoBehaviourHolder instanceHolder
                            = InvariablyStaticMonoBehaviourHolder.Instance;
                        // エディタの自動コンパイル時はInstanceMonoBehaviourHolder入れられないので
                        if (instanceHolder == null)
                        {
                            return new NullObjectT();
                        }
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

            // No isInstanceNull check comes first, so reading the holder's Instance here creates
            // the holder if it does not exist yet.
            if (instance.gameObject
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

            // Cleared so the next Instance call searches again instead of returning the component
            // being destroyed.
            instance = null;
        }
    }
}
