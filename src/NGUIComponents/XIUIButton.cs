using UnityEngine;

namespace NGUIComponents
{
    public class XIUIButton : XIUIData
    {
        /// <summary>
        /// NGUI におけるボタン Component
        /// </summary>
        [SerializeField]
        public UIButton button;
    }
}
