/*
 * Drives a four-state framed button by activating the chosen one of four child GameObjects
 * (normal, hover, pressed, disabled) and deactivating the others. The enabled state is held by the
 * object's Collider rather than a field. Awake fills the frame list, and UpdateImage, OnHover and
 * OnPress pick a frame and pass it to ChangeFrame.
 */
using UnityEngine;

namespace NGUIComponents
{
    public class XIUIFrameButton : XIUIData
    {
        public GameObject Normal;

        public GameObject Hover;

        public GameObject Pressed;

        public GameObject Disabled;

        public bool IsEnabled
        {
            get
            {
                Collider col = GetComponent<Collider>();
                // With no Collider the button reads as disabled, and the setter below ignores any
                // assignment.
                return col && col.enabled;
            }
            set
            {
                Collider col = GetComponent<Collider>();
                if (!col)
                    return;

                // Refreshes the frame only on an actual change of state.
                if (col.enabled != value)
                {
                    col.enabled = value;
                    UpdateImage();
                }
            }
        }

        private GameObject[] visibleList;

        public void Awake()
        {
            visibleList = new GameObject[] { Normal, Hover, Pressed, Disabled };
        }

        public void OnEnable()
        {
            UpdateImage();
        }

        public void UpdateImage()
        {
            if (IsEnabled)
            {
                if (UICamera.IsHighlighted(gameObject))
                {
                    ChangeFrame(Hover);
                }
                else
                {
                    ChangeFrame(Normal);
                }
            }
            else
            {
                ChangeFrame(Disabled);
            }
        }

        public void OnHover(bool isOver)
        {
            if (IsEnabled)
            {
                if (isOver)
                {
                    ChangeFrame(Hover);
                }
                else
                {
                    ChangeFrame(Normal);
                }
            }
        }

        public void OnPress(bool pressed)
        {
            if (pressed)
                ChangeFrame(Pressed);
            else
                UpdateImage();
        }

        public void ChangeFrame(GameObject visible_frame)
        {
            // Does nothing while the button is inactive in the hierarchy; OnEnable calls
            // UpdateImage again once it becomes active.
            if (!gameObject.activeInHierarchy)
                return;

            foreach (GameObject go in visibleList)
            {
                go.SetActive(go == visible_frame);
            }
        }
    }
}
