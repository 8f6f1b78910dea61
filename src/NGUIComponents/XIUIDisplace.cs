/*
 * Shifts the object down once, 0.3 seconds after it is enabled, by an amount proportional to how
 * far its vertical scale exceeds 1.
 */
using UnityEngine;
using System.Collections;

namespace NGUIComponents
{
    public class XIUIDisplace : MonoBehaviour
    {
        /// <summary>
        /// Never cleared, so re-enabling after a shift starts the wait again but moves nothing.
        /// </summary>
        bool displaced;

        public void OnEnable()
        {
            StartCoroutine(displace());
        }

        private IEnumerator displace()
        {
            yield return new WaitForSeconds(0.3f);
            if (!displaced && gameObject.transform.localScale.y > 1)
            {
                // Applies only when y scale is above 1, and only once. Example: scale 1.2 gives
                // dy = -0.2 * 568 = -113.6.
                displaced = true;
                float dy = (1 - gameObject.transform.localScale.y) * 568;
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + dy, gameObject.transform.localPosition.z);
            }
        }
    }
}
