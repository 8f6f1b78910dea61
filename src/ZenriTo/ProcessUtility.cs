/*
 * Opens a file or folder through the operating system's shell after turning every backslash into a
 * forward slash, so "C:\a\b" becomes "C:/a/b".
 */
using System;

namespace ZenriTo
{
    public static class ProcessUtility
    {
        /// <summary>
        /// 引数のパスにあるフォルダかファイルを開く
        /// </summary>
        /// <param name="path"></param>
        public static void Open(string path)
        {
            // 文字列置換してフォルダ開くように。
            path = path.Replace("\\", "/");
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
