namespace QuaviNex
{
    /// <summary>
    /// 課金履歴 (queryTransactionHistory の結果)
    /// </summary>
    public class TransactionHistory : PluginObjectBase
    {
        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public TransactionHistory(string json) : base(json)
        {

        }
    }
}
