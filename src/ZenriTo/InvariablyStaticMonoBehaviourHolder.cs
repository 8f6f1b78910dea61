using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// <para>シングルトンなインスタンスを機能格納させるオブジェクトのコンポーネントです。</para>
    /// <para>全て破棄したい場合にもこのクラスを知っておいてください。</para>
    /// </summary>
    public class InvariablyStaticMonoBehaviourHolder : SingletonMonoBehaviour<InvariablyStaticMonoBehaviourHolder>
    {
    }
}
