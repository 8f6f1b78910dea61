/*
 * Makes its child XIUIToggle components behave as a radio group. Awake collects the toggles, Start
 * gives each its index and settles the starting state, and ChangeToggle, called from a toggle's
 * OnClick before it turns itself on, switches off the others. currentToggleOnIndex records which
 * toggle is on.
 */
using UnityEngine;

namespace NGUIComponents
{
    public class XIUIToggleGroup : MonoBehaviour
    {
        XIUIToggle[] toggles;
        int currentToggleOnIndex = 0;

        public void Awake()
        {
            // Collected once, so toggles added later are not part of the group.
            toggles = GetComponentsInChildren<XIUIToggle>();
        }

        public void Start()
        {
            int toggleCount = toggles.Length;
            if (toggleCount <= 0)
            {
                Debug.LogWarning(string.Format("[XIUIToggleGroup] No toggles found as child objects under toggle group {0}", gameObject.name));
                return;
            }

            bool foundToggle = false;
            for (int i = 0, maxCount = toggleCount; i < maxCount; ++i)
            {
                XIUIToggle toggle = toggles[i];
                toggle.SetGroup(this, i);
                // Only the first toggle with StartValue true stays on; later ones are switched off
                // with no event. Example: StartValues false, true, true leave index 1 on and
                // recorded.
                if (foundToggle && toggle.StartValue)
                {
                    Debug.LogWarning(string.Format("[XIUIToggleGroup] Toggle with START_VALUE = true already exists in toggle group {0}; setting {1} to false", gameObject.name, toggle.gameObject.name));
                    toggle.SetValue(false);
                }
                else if (!foundToggle && toggle.StartValue)
                {
                    foundToggle = true;
                    currentToggleOnIndex = i;
                }
            }

            // if no valid toggle buttons are found, just default the first one to be on
            if (!foundToggle)
            {
                XIUIToggle firstToggle = toggles[0];
                Debug.LogWarning(string.Format("[XIUIToggleGroup] No toggle with START_VALUE = true was found in toggle group {0}; defaulting {1} to true", gameObject.name, firstToggle.gameObject.name));
                firstToggle.SetValue(true);
                currentToggleOnIndex = 0;
            }
        }

        public void ChangeToggle(int newToggleOnIndex)
        {
            if (currentToggleOnIndex == newToggleOnIndex)
            {
                return;
            }

            for (int i = 0, count = toggles.Length; i < count; ++i)
            {
                XIUIToggle toggle = toggles[i];

                if (i == newToggleOnIndex)
                {
                    continue;
                }

                // The toggle that was on is turned off through Toggle so it fires its event; the
                // rest are forced off silently. The new index is skipped because the clicked
                // toggle turns itself on afterwards.
                if (i == currentToggleOnIndex)
                {
                    toggle.Toggle();
                }
                else
                {
                    toggle.SetValue(false);
                }
            }

            currentToggleOnIndex = newToggleOnIndex;
        }
    }
}
