/*
 * Wraps a UILabel, taken from the same object when unset, and writes text through FormatText. Text
 * formats a string and assigns it only when the result differs; Num formats an integer and reads
 * back by parsing the label, returning 0 when parsing fails.
 */
using System.Globalization;
using UnityEngine;

namespace NGUIComponents
{
    public class XIUIText : XIUIData
    {
        /// <summary>
        /// 表示するテキスト
        /// </summary>
        public UILabel Label;

        /// <summary>
        /// 表示するテキストのフォーマット ({0} に表示したい情報をセットして使うことを期待している)
        /// </summary>
        public string FormatText = "{0}";

        /// <summary>
        /// Awake 時に Text を空にするかどうか
        /// </summary>
        public bool awakeTextReset = true;

        public void Awake()
        {
            if (Label == null)
            {
                Label = gameObject.GetComponent<UILabel>();
            }

            if (awakeTextReset)
            {
                Text = string.Empty;
            }
        }

        /// <summary>
        /// 表示する Text を数値に変換して取得/設定する
        /// 　設定される値によっては適切に表示出来ない場合もあるかもしれないので注意
        /// </summary>
        public int Num
        {
            get
            {
                int value;
                // Accepts group separators and a sign in the current culture, so under a
                // comma-grouping culture "-1,234" reads as -1234, while text such as "12 pts"
                // fails and gives 0.
                if (int.TryParse(Label.text, NumberStyles.AllowThousands | NumberStyles.AllowLeadingSign, null, out value))
                {
                    return value;
                }

                return 0;
            }
            set
            {
                Label.text = string.Format(FormatText, value);
            }
        }

        /// <summary>
        /// 表示する Text を取得/設定する
        /// </summary>
        public string Text
        {
            get
            {
                return Label.text;
            }
            set
            {
                string writeText;
                // The plain "{0}" format writes the value unchanged; an empty format does the same
                // instead of formatting.
                if (string.IsNullOrEmpty(FormatText) || FormatText == "{0}")
                {
                    writeText = value;
                }
                else
                {
                    writeText = string.Format(FormatText, value);
                }

                if (writeText != Label.text)
                {
                    Label.text = writeText;
                }
            }
        }
    }
}
