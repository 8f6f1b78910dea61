/*
 * A PropertyAttribute that carries no data; it only tags serialized fields for a drawer of this
 * type.
 */
using UnityEngine;

namespace ZenriTo
{
    /**
     * インスペクターでゲームオブジェクトを配列に追加したり、
     * 配列から削除したりするボタンを追加するための属性クラス
     */
    public class CustomArrayAttribute : PropertyAttribute
    {
        public CustomArrayAttribute()
        {
        }
    }
}
