/*
 * Holds the outcome of a migration verification. The constructor decodes the JSON, reads the
 * migration token and the source identifiers, and builds a Balance from the same full JSON string.
 * MigrationCodeVerifyResult inherits this parsing unchanged, so either result can be passed where
 * a MigrationVerifyResult is expected.
 */
using System.Collections;

namespace QuaviNex
{
    public class MigrationVerifyResult : PluginObjectBase
    {
        #region privateメンバ変数
        protected string mMigrationToken;
        protected string mSourceUUID;
        protected string mSourceXUID;
        protected Balance mBalance;
        #endregion

        #region getter/setter
        public string migrationToken
        {
            get { return mMigrationToken; }
        }

        public string sourceUUID
        {
            get { return mSourceUUID; }
        }

        public string sourceXUID
        {
            get { return mSourceXUID; }
        }

        public Balance balance
        {
            get { return mBalance; }
        }
        #endregion

        #region jsonキー文字列
        /// <summary>
        /// Mutable static fields shared by all instances; the constructor reads them at parse time.
        /// </summary>
        protected static string KEY_MIGRATION_TOKEN = "migration_token";
        protected static string KEY_SOURCE_UUID = "src_uuid";
        protected static string KEY_SOURCE_XUID = "src_x_uid";
        #endregion

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MigrationVerifyResult()
        {

        }

        /// <summary>
        /// jsonデータを引数にとるコンストラクタ
        /// </summary>
        public MigrationVerifyResult(string json)
        {
            mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
            mMigrationToken = mJsonData[KEY_MIGRATION_TOKEN] as string;
            mSourceUUID = mJsonData[KEY_SOURCE_UUID] as string;
            mSourceXUID = mJsonData[KEY_SOURCE_XUID] as string;
            // Balance is given the whole response text, not a nested part of it.
            mBalance = new Balance(json);
        }
    }
}
