using UnityEngine;

namespace NGUIComponents
{
    /// <summary>
    /// 自身と子の UITweener をまとめて再生する
    /// </summary>
    public class XIUIPlayTween : MonoBehaviour
    {
        /// <summary>
        /// forward なら始めから終わりへ、そうでなければ終わりから始めへ再生する
        /// </summary>
        public void Play(bool forward)
        {
            foreach (UITweener tween in GetComponentsInChildren<UITweener>())
            {
                tween.Play(forward);
                tween.ResetToBeginning();
            }
        }
    }
}
