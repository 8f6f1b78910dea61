using UnityEngine;

namespace NGUIComponents
{
    /// <summary>
    /// UI データを持つコンポーネントの基底クラス
    /// </summary>
    public class XIUIData : MonoBehaviour
    {
    }
}
