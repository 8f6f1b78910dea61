/*
 * Wraps one purchase order parsed from JSON. The constructor decodes the text once and copies the
 * purchase id, product id, caution flag, receipt and signature into fields, and the getters return
 * these unchanged. The Payment facade gives Order instances to callers through the queryOrder and
 * queryUnfinishedOrder callbacks and takes one back in submit.
 */
using System.Collections;

namespace QuaviNex
{
    /// <summary>
    /// 注文クラス.
    /// <p> 
    /// 1回の購入処理あたり1つのインスタンスを作成する。
    /// </p>
    /// </summary>
    public class Order : PluginObjectBase
    {
        /// <summary>
        /// 購入ID
        /// </summary>
        private string mPurchaseId;
        private const string KEY_PURCHSE_ID = "purchase_id";

        /// <summary>
        /// プロダクトID
        /// </summary>
        private string mProductId;
        private const string KEY_PRODUCT_ID = "product_id";

        /// <summary>
        /// 追加認証が必要か
        /// </summary>
        private bool mNeedCaution;
        private const string KEY_NEED_CAUTION = "need_caution";

        /// <summary>
        /// 購入時にストアから返却された受領書データ
        /// </summary>
        private string mReceipt;
        private const string KEY_RECEIPT = "receipt";

        /// <summary>
        /// 購入時にストアから返却された署名
        /// </summary>
        private string mSignature;
        private const string KEY_SIGNATURE = "signature";

        /// <summary>
        /// 購入ID
        /// </summary>
        public string getPurchaseId()
        {
            return mPurchaseId;
        }

        /// <summary>
        /// プロダクトID
        /// </summary>
        public string getProductId()
        {
            return mProductId;
        }

        /// <summary>
        /// 追加認証が必要か
        /// </summary>
        public bool getNeedCaution()
        {
            return mNeedCaution;
        }

        /// <summary>
        /// 購入時にストアから返却された受領書データ
        /// </summary>
        public string getReceipt()
        {
            return mReceipt;
        }

        /// <summary>
        /// 購入時にストアから返却された署名
        /// </summary>
        public string getSignature()
        {
            return mSignature;
        }

        /// <summary>
        /// Leaves every field at its default: null for the strings and false for the caution flag.
        /// </summary>
        public Order()
        {

        }

        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public Order(string json)
        {
            // Precondition: json must decode to an object. String fields that are absent or are
            // not strings become null.
            this.mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
            mPurchaseId = mJsonData[KEY_PURCHSE_ID] as string;
            mProductId = mJsonData[KEY_PRODUCT_ID] as string;
            // need_caution must be present as a boolean. The unboxing cast throws when it is
            // missing or of another type, so the whole constructor fails.
            mNeedCaution = (bool)mJsonData[KEY_NEED_CAUTION];
            mReceipt = mJsonData[KEY_RECEIPT] as string;
            mSignature = mJsonData[KEY_SIGNATURE] as string;
        }
    }
}
