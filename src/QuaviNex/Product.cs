using System.Collections;

namespace QuaviNex
{
    /// <summary>
    /// 製品クラス (ProductList の1件)
    /// </summary>
    public class Product : PluginObjectBase
    {
        /// <summary>
        /// プロダクトID
        /// </summary>
        private string mProductId;
        private const string KEY_PRODUCT_ID = "product_id";

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Product()
        {

        }

        /// <summary>
        /// ProductList の products 配列の1件を引数にとるコンストラクタ
        /// </summary>
        public Product(Hashtable jsonData) : base(jsonData)
        {
            mProductId = mJsonData[KEY_PRODUCT_ID] as string;
        }

        /// <summary>
        /// プロダクトID
        /// </summary>
        public string getProductId()
        {
            return mProductId;
        }
    }
}
