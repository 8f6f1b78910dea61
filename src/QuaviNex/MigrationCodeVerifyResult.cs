namespace QuaviNex
{
    /// <summary>
    /// 引き継ぎコードを利用した検証結果クラス
    /// </summary>
    public class MigrationCodeVerifyResult : MigrationVerifyResult
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MigrationCodeVerifyResult()
        {

        }

        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public MigrationCodeVerifyResult(string json) : base(json)
        {

        }

    }
}
