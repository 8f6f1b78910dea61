namespace QuaviNex
{
    /// <summary>
    /// エラー情報 (getError の結果)
    /// </summary>
    public class PaymentError : PluginObjectBase
    {
        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public PaymentError(string json) : base(json)
        {

        }
    }
}
