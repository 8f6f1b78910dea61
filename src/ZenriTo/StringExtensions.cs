/*
 * String extension helpers for repetition, prefix tests against one or several values, and
 * replacing several substrings in turn.
 */
using System.Text;
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// String型の拡張メソッドを実装するクラス
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// ある文字列を指定した回数繰り返して連結させます。
        /// </summary>
        public static string Repeat(this string self, int repeatCount)
        {
            StringBuilder StrB = new StringBuilder();
            // A repeatCount of zero or less yields an empty string; "ab".Repeat(3) gives "ababab".
            for (int i = 0; i < repeatCount; i++)
            {
                StrB.Append(self);
            }

            return StrB.ToString();
        }


        /// <summary>
        /// <para>カスタムスタートウィズ</para>
        /// </summary>
        /// <param name="self"></param>
        /// <param name="valueList"></param>
        /// <returns></returns>
        public static bool StartsWith(this string self, string[] valueList)
        {
            foreach (var value in valueList)
            {
                // This calls string's own StartsWith, which takes precedence over the extension
                // and compares culture-sensitively; an empty valueList gives false.
                if (self.StartsWith(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// <para>StartsWithを1文字ずつの比較で簡易的に実装しました</para>
        /// </summary>
        /// <param name="self"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool StartsWithEx(this string self, string value)
        {
            if (self.Length < value.Length)
            {
                return false;
            }
            // Chars are compared ordinally, one by one; an empty value always matches.
            for (int i = 0; i < value.Length; ++i)
            {
                if (self[i] != value[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static string Replace(this string self, string[] valueList, string newString)
        {
            foreach (var value in valueList)
            {
                // Replacements apply in list order, each to the result of the one before: "abc"
                // with {"a", "b"} and "x" becomes "xbc" and then "xxc". An empty entry makes
                // string.Replace throw ArgumentException.
                self = self.Replace(value, newString);
            }
            return self;
        }
    }
}
