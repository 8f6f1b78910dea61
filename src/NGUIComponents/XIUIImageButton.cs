/*
 * Shows button states by swapping sprite names on a background sprite and a text sprite, resizing
 * each with MakePixelPerfect after every change. As in the framed button, the Collider's enabled
 * flag is the enabled state. OnEnable finds missing sprites among the children and applies the
 * resting image; OnHover and OnPress handle input, and releasing a press falls back to
 * updateImage, which picks hover or normal from the camera's highlight state.
 */
using UnityEngine;

namespace NGUIComponents
{
    public class XIUIImageButton : MonoBehaviour
    {
        public bool IsEnabled
        {
            get
            {
                Collider col = GetComponent<Collider>();
                return col && col.enabled;
            }
            set
            {
                Collider col = GetComponent<Collider>();
                if (!col)
                    return;

                if (col.enabled != value)
                {
                    col.enabled = value;
                    updateImage();
                }
            }
        }

        public UISprite TargetBg;

        public UISprite TargetText;

        public string NormalBgSprite;

        public string HoverBgSprite;

        public string PressedBgSprite;

        public string DisabledBgSprite;


        public string NormalTextSprite;

        public string HoverTextSprite;

        public string PressedTextSprite;

        public string DisabledTextSprite;

        public void OnEnable()
        {
            if (TargetBg == null || TargetText == null)
            {
                // Runs when either target is unassigned, then scans all child sprites: a name
                // ending in "Bg" becomes the background and one ending in "Text" becomes the text,
                // replacing even a target that was already set. When several names match, the last
                // in the array wins; with no match the target stays null and its updates are
                // skipped.
                UISprite[] arraySprite = GetComponentsInChildren<UISprite>();
                if (arraySprite != null)
                {
                    for (int i = 0; i < arraySprite.Length; i++)
                    {
                        if (arraySprite[i].name.EndsWith("Bg"))
                        {
                            TargetBg = arraySprite[i];
                        }
                        else if (arraySprite[i].name.EndsWith("Text"))
                        {
                            TargetText = arraySprite[i];
                        }
                    }
                }
            }

            updateImage();
        }

        private void updateImage()
        {
            updateBackground();

            updateText();
        }

        private void updateBackground()
        {
            // A null target is skipped, so a button may have only a background or only a text
            // sprite.
            if (TargetBg != null)
            {
                if (IsEnabled)
                {
                    TargetBg.spriteName = UICamera.IsHighlighted(gameObject) ? HoverBgSprite : NormalBgSprite;
                }
                else
                {
                    TargetBg.spriteName = DisabledBgSprite;
                }

                TargetBg.MakePixelPerfect();
            }
        }

        private void updateText()
        {
            if (TargetText != null)
            {
                if (IsEnabled)
                {
                    TargetText.spriteName = UICamera.IsHighlighted(gameObject) ? HoverTextSprite : NormalTextSprite;
                }
                else
                {
                    TargetText.spriteName = DisabledTextSprite;
                }

                TargetText.MakePixelPerfect();
            }
        }

        public void OnHover(bool isOver)
        {
            // Hover changes are ignored while disabled, so the disabled sprites stay shown.
            if (IsEnabled)
            {
                if (TargetBg != null)
                {
                    TargetBg.spriteName = isOver ? HoverBgSprite : NormalBgSprite;
                    TargetBg.MakePixelPerfect();
                }

                if (TargetText != null)
                {
                    TargetText.spriteName = isOver ? HoverTextSprite : NormalTextSprite;
                    TargetText.MakePixelPerfect();
                }
            }
        }

        public void OnPress(bool pressed)
        {
            // The pressed sprites are set without checking IsEnabled.
            if (pressed)
            {
                if (TargetBg != null)
                {
                    TargetBg.spriteName = PressedBgSprite;
                    TargetBg.MakePixelPerfect();
                }

                if (TargetText != null)
                {
                    TargetText.spriteName = PressedTextSprite;
                    TargetText.MakePixelPerfect();
                }
            }
            else
            {
                updateImage();
            }
        }
    }
}
