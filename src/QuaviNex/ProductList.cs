using System.Collections;
using System.Collections.Generic;

namespace QuaviNex
{
    /// <summary>
    /// 製品一覧クラス
    /// </summary>
    public class ProductList : PluginObjectBase
    {
        private const string KEY_PRODUCTS = "products";

        /// <summary>
        /// 製品一覧
        /// </summary>
        private List<Product> mProducts = new List<Product>();

        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public ProductList(string json) : base(json)
        {
            // A missing or non-array products field gives an empty list.
            ArrayList products = mJsonData[KEY_PRODUCTS] as ArrayList;
            if (products != null)
            {
                foreach (object product in products)
                {
                    mProducts.Add(new Product(product as Hashtable));
                }
            }
        }

        /// <summary>
        /// 製品数
        /// </summary>
        public int getProductCount()
        {
            return mProducts.Count;
        }

        /// <summary>
        /// 製品
        /// </summary>
        public Product getProduct(int index)
        {
            return mProducts[index];
        }
    }
}
