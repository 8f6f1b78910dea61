/*
 * Keeps the GameObject this is attached to alive across scene loads, by calling DontDestroyOnLoad
 * as soon as it awakes.
 */
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// シーン遷移しても破棄されないオブジェクト
    /// </summary>
    public class DontDestroyObject : MonoBehaviour
    {
        #region UnityMessaage

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        #endregion
    }
}
