/*
 * Joins two path strings, adding "/" after l when it does not already end with one; "a" and "b"
 * give "a/b".
 */
using UnityEngine;

namespace ZenriTo
{
    public static class PathUtility
    {
        public static string PathCombine(string l, string r)
        {
            // 区切りがない場合は補完
            if (!l.EndsWith("/"))
            {
                l += "/";
            }

            return l + r;
        }
    }
}
