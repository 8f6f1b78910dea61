namespace QuaviNex
{
    /// <summary>
    /// 永続的ユーザ識別ID (queryXuid の結果)
    /// </summary>
    public class Xuid : PluginObjectBase
    {
        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public Xuid(string json) : base(json)
        {

        }
    }
}
