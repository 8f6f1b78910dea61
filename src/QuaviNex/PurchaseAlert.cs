namespace QuaviNex
{
    /// <summary>
    /// 購入前アラーム (queryPurchaseAlert の結果)
    /// </summary>
    public class PurchaseAlert : PluginObjectBase
    {
        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public PurchaseAlert(string json) : base(json)
        {

        }
    }
}
