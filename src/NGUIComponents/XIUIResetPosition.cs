/*
 * Resets the sibling UIScrollView's position each time the object is enabled, waiting one frame
 * first; RequireComponent makes Unity add the scroll view alongside this component.
 */
using UnityEngine;
using System.Collections;

namespace NGUIComponents
{
    [RequireComponent(typeof(UIScrollView))]
    public class XIUIResetPosition : MonoBehaviour
    {
        public void OnEnable()
        {
            StartCoroutine(resetPosition());
        }

        private IEnumerator resetPosition()
        {
            yield return null;
            UIScrollView scroll_view = gameObject.GetComponent<UIScrollView>();
            if (scroll_view != null)
            {
                scroll_view.ResetPosition();
            }
        }
    }
}
