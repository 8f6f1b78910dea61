/*
 * A per-type singleton component that is found in the scene or created on a new GameObject named
 * after T. Awake marks it with DontDestroyOnLoad so it is kept across scene loads.
 */
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// <para>シングルトンなのでインスタンスは1つだけです。/n</para>
    /// <para>シーンなども問わずに生成できます。/n</para>
    /// <para>ゲームの開始から終了まで存在し続けるように設定されます。/n</para>
    /// <para>Instanceを破棄した場合、それが終了時以外の場合では再度取得できなくなるため注意してください。
    /// 破棄したときはInstanceを使わないように意識してください。/n</para>
    /// </summary>
    public class SingletonMonoBehaviour<T> : InvariablyStaticMonoBehaviourBase<T>
        where T : InvariablyStaticMonoBehaviourBase<T>
    {
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            // base.Awake stores this as the instance and counts it before the object is marked
            // persistent.
            base.Awake();
            // シーンが替わっても破棄されない様にAwakeで設定
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// 唯一のインスタンス
        /// </summary>
        public static T Instance
        {
            get
            {
                // When a component has to be created, AddComponent runs its Awake, so the new
                // GameObject is cached and made persistent as well.
                if (instance == null)
                {
                    // シーン内にあるか探す
                    instance = (T) FindObjectOfType(typeof(T));

                    // アプリケーション終了中なら
                    // どんな形でもインスタンスを作って返却したくないので
                    // nullを返して終了する
                    if (isQuitting)
                    {
                        return null;
                    }
                    else if (instance == null)
                    {
                        // やっぱないならオブジェクトにT型のコンポーネントを追加して作る
                        instance = (new GameObject(typeof(T).Name)).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
