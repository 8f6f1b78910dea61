/*
 * Parses a balance list response into objects. BalanceList decodes its JSON and reads the paging
 * fields. It turns each element of the balances array into a FixedTermBalance by re-encoding that
 * element and parsing it again. Each FixedTermBalance adds its paid and free amounts, and
 * BalanceList adds those totals into its own total. Numeric fields are kept as strings and
 * converted through the base class's convertToInt when read.
 */
using System.Collections;

namespace QuaviNex
{
    /// <summary>
    /// 残高情報を管理するクラス
    /// </summary>
    public class BalanceList : PluginObjectBase
    {
        private const string KEY_TOTAL_BALANCES = "totalBalance";
        private const string KEY_HAS_MORE = "has_next";
        private const string KEY_OFFSET = "offset";
        private const string KEY_LIMIT = "limit";
        private const string KEY_BALANCES = "balances";

        /// <summary>
        /// 全期限の残高合計
        /// </summary>
        private string mTotalBalance;

        /// <summary>
        /// 未読み込みのデータがあるか
        /// </summary>
        private bool mHasMore;

        /// <summary>
        /// 取得位置
        /// </summary>
        private string mOffset;

        /// <summary>
        /// 取得件数
        /// </summary>
        private string mLimit;

        /// <summary>
        /// 課金有償残高情報
        /// </summary>
        private FixedTermBalance[] mBalances;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BalanceList()
        {

        }

        /// <summary>
        /// Preconditions: json must decode to an object, and has_next must be present as a boolean,
        /// because the unboxing cast throws otherwise.
        /// </summary>
        public BalanceList(string json)
        {
            // Running sum of entry totals. For example, two entries whose getTotal() returns 150
            // and 50 make mTotalBalance "200".
            int total = 0;
            mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;

            mOffset = mJsonData[KEY_OFFSET] as string;
            mLimit = mJsonData[KEY_LIMIT] as string;
            mHasMore = (bool)mJsonData[KEY_HAS_MORE];
            ArrayList tmpAL = mJsonData[KEY_BALANCES] as ArrayList;

            // When balances is missing or is not an array, mBalances is null and total stays 0, so
            // getBalances returns null and mTotalBalance becomes "0".
            if (tmpAL != null)
            {
                mBalances = new FixedTermBalance[tmpAL.Count];
                for (var i = 0; i < tmpAL.Count; ++i)
                {
                    // Each element is serialized back to JSON text because FixedTermBalance parses
                    // from a string.
                    var jsonstring = GGLVendor.MiniJSON.JsonEncode(tmpAL[i]);
                    mBalances[i] = new FixedTermBalance(jsonstring);
                    total += mBalances[i].getTotal();
                }
            } else {
                mBalances = null;
            }

            // The total is computed here from the entries, not read from the response.
            mTotalBalance = total.ToString();
        }

        /// <summary>
        /// 全期限の残高合計
        /// </summary>
        public int getTotalBalance()
        {
            return convertToInt(mTotalBalance);
        }

        /// <summary>
        /// 未読み込みのデータがあるか
        /// </summary>
        /// <returns>データがあればtrue</returns>
        public bool hasMore()
        {
            return mHasMore;
        }

        /// <summary>
        /// 取得位置
        /// </summary>
        public int getOffset()
        {
            return convertToInt(mOffset);
        }

        /// <summary>
        /// 取得件数
        /// </summary>
        public int getLimit()
        {
            return convertToInt(mLimit);
        }

        /// <summary>
        /// 課金残高情報
        /// </summary>
        /// <returns>期限付き残高情報配列</returns>
        public FixedTermBalance[] getBalances()
        {
            // May be null (see the constructor), so callers should check before iterating.
            return mBalances;
        }

    }


    /// <summary>
    /// 課金有償残高情報クラス
    /// </summary>
    public class FixedTermBalance : PluginObjectBase
    {
        /// <summary>
        /// 有償残高
        /// </summary>
        private string mCharge;
        private const string KEY_CHARGE = "amount_charge";

        /// <summary>
        /// 贈与残高
        /// </summary>
        private string mFree;
        private const string KEY_FREE = "amount_free";

        /// <summary>
        /// Not read from JSON. The constructor stores the sum of the converted charge and free
        /// amounts here as text.
        /// </summary>
        private string mTotal;

        /// <summary>
        /// 有償残高期限
        /// </summary>
        private string mChargeExpirationDate;
        private const string KEY_CHARGE_EXPIRATION = "expire_charge";

        /// <summary>
        /// 贈与残高期限
        /// </summary>
        private string mFreeExpirationDate;
        private const string KEY_FREE_EXPIRATION = "expire_free";

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public FixedTermBalance()
        {

        }

        public FixedTermBalance(string json)
        {
            mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;

            // An amount is kept only if its JSON value is a string; a value of any other type
            // becomes null here.
            mCharge = mJsonData[KEY_CHARGE] as string;
            mFree = mJsonData[KEY_FREE] as string;

            // For example, if the charge and free amounts convert to 120 and 30, mTotal becomes
            // "150", and getTotal converts it back.
            mTotal = (convertToInt(mCharge) + convertToInt(mFree)).ToString();

            mChargeExpirationDate = mJsonData[KEY_CHARGE_EXPIRATION] as string;
            mFreeExpirationDate = mJsonData[KEY_FREE_EXPIRATION] as string;
        }

        /// <summary>
        /// 有償残高
        /// </summary>
        /// <returns>有償残高</returns>
        public int getCharge()
        {
            return convertToInt(mCharge);
        }

        /// <summary>
        /// 贈与残高
        /// </summary>
        /// <returns>贈与残高</returns>
        public int getFree()
        {
            return convertToInt(mFree);
        }

        /// <summary>
        /// 有償残高＋贈与残高
        /// </summary>
        /// <returns>残高</returns>
        public int getTotal()
        {
            return convertToInt(mTotal);
        }

        /// <summary>
        /// 有償残高データ有効日時
        /// </summary>
        /// <returns></returns>
        public string getChargeExpirationDate()
        {
            return mChargeExpirationDate;
        }

        /// <summary>
        /// 贈与残高データ有効日時
        /// </summary>
        /// <returns></returns>
        public string getFreeExpirationDate()
        {
            return mFreeExpirationDate;
        }
    }
}
