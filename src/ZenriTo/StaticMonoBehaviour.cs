/*
 * A per-type static reference to a scene component that code never creates. Instance searches the
 * scene while no component is known, and the component's own Awake and OnDestroy set and clear the
 * reference.
 */
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// <para>StaticなMonoBehaviour</para>
    /// <para>探した結果一度もインスタンスが見つからない場合、
    /// その後シーンに配置してもインスタンスが取れなくなるので注意</para>
    /// </summary>
    public class StaticMonoBehaviour<T> : MonoBehaviour
        where T : StaticMonoBehaviour<T>
    {
        /// <summary>
        /// instance
        /// </summary>
        public static T Instance
        {
            get
            {
                // After a failed search, isNothing skips further searches, so Instance stays null
                // until a T component awakes.
                if( instance == null && !isNothing)
                {
                    instance = (T)FindObjectOfType( typeof( T ) );

                    if( instance == null )
                    {
                        isNothing = true;
                        Debug.Log( typeof( T ) + " is nothing" );
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
            isNothing = false;
        }

        protected virtual void OnDestroy()
        {
            instance = null;
        }

        static T instance;
        static bool isNothing = false;
    }
}
