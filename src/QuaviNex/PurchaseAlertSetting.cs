namespace QuaviNex
{
    /// <summary>
    /// 購入アラーム設定
    /// </summary>
    public class PurchaseAlertSetting : PluginObjectBase
    {
        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public PurchaseAlertSetting(string json) : base(json)
        {

        }
    }
}
