/*
 * Shows or hides Target, defaulting to its own object, by setting its active state whenever
 * IsVisible is assigned; it also runs in edit mode.
 */
using UnityEngine;

namespace NGUIComponents
{
    [ExecuteInEditMode]
    public class XIUIVisible : XIUIData
    {
        /// <summary>
        /// 対象のオブジェクト
        /// </summary>
        public GameObject Target;

        /// <summary>
        /// 表示/非表示
        /// </summary>
        [SerializeField]
        bool _isVisible;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                // Every set calls SetActive, even when the value is unchanged.
                _isVisible = value;

                UpdateActive();
            }
        }

        public void Awake()
        {
            if (Target == null)
            {
                Target = gameObject;
            }
        }

        public void UpdateActive()
        {
            Target.SetActive(IsVisible);
        }
    }
}
