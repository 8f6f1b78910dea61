namespace XIUIObjects
{
    /// <summary>
    /// UI の設定
    /// </summary>
    public static class XIUISettings
    {
        /// <summary>
        /// 添付画像 (Attach/...) を読み込む先の URL。空のままなので、起動側がこのマシンを指すように設定する
        /// </summary>
        public static string AttachBaseUrl = string.Empty;
    }
}
