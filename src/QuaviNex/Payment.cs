/*
 * Static facade over the payment library. Every public method except SDKVersion forwards to one
 * shared PaymentImpl held in a static field, adding only debug-build logging. Asynchronous
 * operations take an onSuccess callback and an onFailure callback that receives an int code and a
 * string message, and getError forwards such a code to obtain a PaymentError. Some results are
 * passed back in: an Order from queryOrder goes to submit, and a MigrationVerifyResult from either
 * verify method goes to requestMigration. A PurchaseAlertSetting from queryPurchaseAlertSetting
 * can be saved with updatePurchaseAlertSetting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuaviNex
{
    /// <summary>
    /// 課金クラス
    /// </summary>
    public class Payment : MonoBehaviour
    {
        /// <summary>
        /// SDKVersion returns this constant as is, independent of the implementation in
        /// mPaymentImpl.
        /// </summary>
        const string GGL_LIBRARY_VERSION = "1.5.8";

        /// <summary>
        /// SDKバージョン
        /// </summary>
        /// <returns></returns>
        public static string SDKVersion()
        {
            return GGL_LIBRARY_VERSION;
        }

        /// <summary>
        /// 実装クラスのインスタンス.
        /// Android版
        /// </summary>
        private static PaymentImpl mPaymentImpl = new PaymentImplAndroid();

        /// <summary>
        /// ライブラリを初期化する
        /// </summary>
        /// <param name="applicationId">アプリケーションID</param>
        /// <param name="applicationSecret">アプリケーションの暗号化キー</param>
        /// <param name="config">追加情報</param>
        public static void initialize(string applicationId, string applicationSecret, Dictionary<string, string> config)
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] initialize");
            // Arguments, including config, are passed through without checks here; any validation
            // is left to the implementation.
            mPaymentImpl.initialize(applicationId, applicationSecret, config);
            if(Debug.isDebugBuild) Debug.Log("<<<< [C# layer] initialize");
        }

        /// <summary>
        /// payloadを使用してログインをする
        /// </summary>
        /// <param name="payload">認証情報文字列</param>
        /// <param name="onSuccess">認証成功時のコールバック</param>
        /// <param name="onFailure">認証失敗時のコールバック</param>
        public static void authorize(string payload, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] authorize");

            // This method returns nothing, so the outcome is reported only through onSuccess or
            // onFailure.
            mPaymentImpl.authorize(payload, onSuccess, onFailure);
        }

        /// <summary>
        /// xUidを登録する
        /// </summary>
        /// <param name="xUserId">xUserId</param>
        /// <param name="xAppId">xAppId</param>
        /// <param name="onSuccess">登録成功時のコールバック</param>
        /// <param name="onFailure">登録失敗時のコールバック</param>
        public static void registerXuId(string xUserId, string xAppId, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] registerXUserId");

            // xUserId and xAppId are forwarded as given. Success carries no data; only onSuccess
            // is invoked.
            mPaymentImpl.registerXuId(xUserId, xAppId, onSuccess, onFailure);
        }

        /// <summary>
        /// 年齢情報を登録する
        /// </summary>
        public static void registerAge(bool isMinor, string birthDay, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] registerAge start-----");

            // isMinor and birthDay are forwarded as two separate values.
            mPaymentImpl.registerAge(isMinor, birthDay, onSuccess, onFailure);
        }


        /// <summary>
        /// 年齢認証を行う
        /// </summary>
        /// <param name="onSuccess">コールバック 課金可能な場合は、AgeVerificationを取得できる</param>
        /// <param name="onFailure">コールバック 課金不可な場合</param>
        public static void verifyAge(System.Action<AgeVerification> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] verifyAge start-----");
            // Success delivers an AgeVerification; failure arrives through onFailure with a code
            // that getError accepts.
            mPaymentImpl.verifyAge(onSuccess, onFailure);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static string getUUID()
        {
            // Synchronous; the identifier string comes straight from the implementation.
            return mPaymentImpl.getUUID();
        }

        /// <summary>
        /// ログイン済みかの判定を行う
        /// </summary>
        /// <returns>ログインしてる場合true してない場合false</returns>
        public static bool isAuthorized()
        {
            // Synchronous, unlike authorize: the answer comes directly from the implementation
            // instead of through a callback.
            return mPaymentImpl.isAuthorized();
        }

        /// <summary>
        /// 永続的ユーザ識別ID取得
        /// </summary>
        /// <param name="onSuccess">コールバック XuIdを返す</param>
        /// <param name="onFailure">コールバック XuIdの取得に失敗</param>
        public static void queryXuid(System.Action<Xuid> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryXuid start-----");
            // Single attempt; queryXUserIdWithRetry forwards a retry count for the same Xuid
            // result.
            mPaymentImpl.queryXuid(onSuccess, onFailure);
        }

        /// <summary>
        /// ログインのためのパラメータのクリア
        /// </summary>
        public static void resetAuthorization()
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] resetAuthorization");

            mPaymentImpl.resetAuthorization();

            if(Debug.isDebugBuild) Debug.Log("<<<< [C# layer] resetAuthorization");
        }

        /// <summary>
        /// リクエストの署名
        /// </summary>
        public static string sign(string data)
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] sign");

            // The implementation's result is returned unchanged, and debug-build log lines bracket
            // the call.
            string ret = mPaymentImpl.sign(data);

            if(Debug.isDebugBuild) Debug.Log("<<<< [C# layer] signingRequest");

            return ret;
        }

        /// <summary>
        /// queryXUserIdの再施行
        /// </summary>
        /// <param name="onSuccess">queryXUserIdの成功時の処理</param>
        /// <param name="onFailure">queryXUserIdの失敗時の処理</param>
        /// <param name="retryCount">再施行数</param>
        public static void queryXUserIdWithRetry(System.Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryXUserIdWithRetry start-----");

            // retryCount defaults to 4 and is forwarded unchanged; the implementation decides how
            // it limits the attempts.
            mPaymentImpl.queryXUserIdWithRetry(onSuccess, onFailure, retryCount);
        }

        /// <summary>
        /// 引継ぎコードを作成する
        /// </summary>
        /// <param name="renew">
        /// 0: 現在のコードを再表示
        /// 1: 新規コードを取得
        /// </param>
        /// <param name="onSuccess">コールバック 引継ぎコードを返す</param>
        /// <param name="onFailure">コールバック 引継ぎコードの取得に失敗</param>
        public static void requestMigrationCode(int renew, System.Action<string> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("---[C# layer] reqeustMigrationCode start-----");

            // renew is passed through as an int with no range check here, so values other than 0
            // and 1 reach the implementation.
            mPaymentImpl.requestMigrationCode(renew, onSuccess, onFailure);
        }

        /// <summary>
        /// 引継ぎ用パスワードを登録する
        /// </summary>
        /// <param name="password">ユーザーが入力したパスワード</param>
        /// <param name="onSuccess">コールバック 終了通知</param>
        /// <param name="onFailure">コールバック パスワードの更新に失敗</param>
        public static void registerMigrationPassword(string password, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("---[C# layer] registerMigrationPassword start-----");

            // The password is forwarded unchanged, and onSuccess receives no data.
            mPaymentImpl.registerMigrationPassword(password, onSuccess , onFailure);
        }

        /// <summary>
        /// 引継ぎ用コードを検証し、情報を返す
        /// </summary>
        /// <param name="code">引継ぎコード</param>
        /// <param name="password">引継ぎパスワード</param>
        /// <param name="onSuccess">コールバック 検証した結果の情報 MigrationCodeVerifyResultを返す</param>
        /// <param name="onFailure">コールバック 検証失敗時</param>
        public static void verifyMigrationCode(string code, string password, System.Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("---[C# layer] verifyMigrationCode start-----");

            // Success delivers a MigrationCodeVerifyResult, which is also a MigrationVerifyResult
            // and can therefore be handed to requestMigration.
            mPaymentImpl.verifyMigrationCode(code, password, onSuccess, onFailure);
        }


        /// <summary>
        /// Gmailのアカウント一覧を取得
        /// </summary>
        public static string[] getGoogleAccountNames()
        {
            // Synchronous; the array comes straight from the implementation, with no callback.
            return mPaymentImpl.getGoogleAccountNames();
        }

        /// <summary>
        /// 引継ぎ用のアカウント情報を登録する
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="onSuccess">コールバック 終了通知</param>
        /// <param name="onFailure">コールバック アカウント登録に失敗</param>
        public static void registerMigrationUserAccount(string account, string password, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("---[C# layer] registerMigrationUserAccount start-----");

            // account and password are forwarded as given, and verifyMigrationUserAccount later
            // takes the same pair.
            mPaymentImpl.registerMigrationUserAccount(account, password, onSuccess, onFailure);
        }

        /// <summary>
        /// 引継ぎ用のアカウントを検証し、情報を返す
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <param name="onSuccess"></param>
        /// <param name="onFailure"></param>
        public static void verifyMigrationUserAccount(string account, string password, System.Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("---[C# layer] verifyMigrationUserAccount start-----");

            // Success yields a MigrationVerifyResult, which is the instance requestMigration
            // expects.
            mPaymentImpl.verifyMigrationUserAccount(account, password, onSuccess, onFailure);
        }

        /// <summary>
        /// アカウントの引継ぎを行う
        /// </summary>
        /// <param name="result">検証成功時に受け取ったMigrationVerifyResultインスタンス</param>
        /// <param name="onSuccess">コールバック 終了通知</param>
        /// <param name="onFailure">コールバック アカウントの引継ぎに失敗</param>
        public static void requestMigration(MigrationVerifyResult result, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("---[C# layer] requestMigration start-----");

            // result is passed as an object, so the token, source ids and balance it parsed travel
            // with it to the implementation.
            mPaymentImpl.requestMigration(result, onSuccess, onFailure);
        }

        /// <summary>
        /// 製品一覧
        /// </summary>
        /// <param name="onSuccess">コールバック 製品一覧</param>
        /// <param name="onFailure">コールバック 一覧取得失敗</param>
        public static void queryProductList(System.Action<ProductList> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryProductList start-----");

            mPaymentImpl.queryProductList(onSuccess, onFailure);
        }

        /// <summary>
        /// 購入につながる情報を取得
        /// </summary>
        /// <param name="productId">受け取る製品のID</param>
        /// <param name="onSuccess">コールバック 購入情報を取得出来たら渡す</param>
        /// <param name="onFailure">コールバック 情報取得失敗</param>
        /// <param name="onSuccessNeedCaution">コールバック 要警告の場合</param>
        public static void queryOrder(string productId, System.Action<Order> onSuccess, System.Action<int, string> onFailure, System.Action<Order> onSuccessNeedCaution)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryOrder start-----");

            // This overload identifies the product by its id string. onSuccessNeedCaution is a
            // third callback alongside onSuccess, and the implementation chooses which success
            // callback runs.
            mPaymentImpl.queryOrder(productId, onSuccess, onFailure, onSuccessNeedCaution);
        }

        /// <summary>
        /// Same as the id overload, but it forwards the Product object itself, and the
        /// implementation decides what it reads from it.
        /// </summary>
        public static void queryOrder(Product product, System.Action<Order> onSuccess, System.Action<int, string> onFailure, System.Action<Order> onSuccessNeedCaution)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryOrder start-----");

            mPaymentImpl.queryOrder(product, onSuccess, onFailure, onSuccessNeedCaution);
        }

        /// <summary>
        /// 未完了の注文情報
        /// </summary>
        /// <param name="onSuccess">コールバック 未完了の注文情報を受け取る</param>
        /// <param name="onFailure">コールバック 注文情報なしの場合等</param>
        public static void queryUnfinishedOrder(System.Action<Order> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryUnfinishedOrder start-----");

            mPaymentImpl.queryUnfinishedOrder(onSuccess, onFailure);
        }

        /// <summary>
        /// 製品の購入
        /// <p>
        /// 事前にqueryOrderで受け取るOrderインスタンスが必要
        /// </p>
        /// </summary>
        /// <param name="order">受け取ったOrderインスタンス</param>
        /// <param name="onSuccess">コールバック 購入成功時の処理</param>
        /// <param name="onFailure">コールバック 購入失敗時の処理</param>
        public static void submit(Order order, System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] submit start-----");

            // The Order carries the purchase id, receipt and signature parsed from its JSON, and
            // all of them are forwarded with it.
            mPaymentImpl.submit(order, onSuccess, onFailure);
        }

        /// <summary>
        /// 購入取引確認を送る
        /// </summary>
        /// <param name="onSuccess">コールバック 確認結果</param>
        /// <param name="onFailure">コールバック 送信処理失敗時の処理</param>
        public static void confirmPurchaseTransaction(System.Action<bool> onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] confirmPurchaseTransaction");

            // onSuccess receives a bool, so a call can succeed while reporting false; check the
            // value as well as which callback ran.
            mPaymentImpl.confirmPurchaseTransaction(onSuccess, onFailure);
        }

        /// <summary>
        /// 過去の注文情報を復元する
        /// </summary>
        /// <param name="onSuccess">コールバック 注文情報取得完了</param>
        /// <param name="onFailure">コールバック 失敗</param>
        public static void restoreOrder(System.Action onSuccess, Action<int, string> onFailure)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] restoreOrder start-----");

            // Success carries no data; restored orders are not delivered through this callback.
            mPaymentImpl.restoreOrder(onSuccess, onFailure);
        }

        /// <summary>
        /// 残高情報を取得
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFailure"></param>
        public static void queryBalance(System.Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryBalance start-----");

            // days defaults to -1 and is forwarded unchanged; the implementation decides its
            // meaning, including for -1.
            mPaymentImpl.queryBalance(onSuccess, onFailure, days);
        }

        /// <summary>
        /// Paged variant: offset and limit are forwarded as given. The BalanceList delivered on
        /// success carries offset, limit and has_next from the response for requesting further
        /// pages.
        /// </summary>
        public static void queryBalanceList(System.Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryBalance start-----");

            mPaymentImpl.queryBalanceList(onSuccess, onFailure, offset, limit, days);
        }

        /// <summary>
        /// 課金履歴
        /// </summary>
        /// <param name="onSuccess">購入情報を返却するコールバック</param>
        /// <param name="onFailure">情報取得失敗</param>
        public static void queryTransactionHistory(System.Action<TransactionHistory> onSuccess, Action<int, string> onFailure, int offset, int limit)
        {
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryTransactionHistory start-----");

            // offset and limit are forwarded without validation, so negative or zero values reach
            // the implementation unchanged.
            mPaymentImpl.queryTransactionHistory(onSuccess, onFailure, offset, limit);
        }

        /// <summary>
        /// 利用者の国籍情報を取得
        /// </summary>
        /// <param name="onSuccess">国籍情報の返却</param>
        /// <param name="onFailure">国籍情報取得失敗等</param>
        [System.Obsolete]
        public static void queryCountry(System.Action<string> onSuccess, Action<int, string> onFailure)
        {
            // Marked Obsolete, so each call site gets a compiler warning, but the call still
            // forwards normally.
            if(Debug.isDebugBuild) Debug.Log("-----[C# layer] queryCountry start-----");

            mPaymentImpl.queryCountry(onSuccess, onFailure);
        }

        /// <summary>
        /// "デバイスの変更"を確認するときに使用する
        /// </summary>
        /// <returns>変更されている場合: true</returns>
        public static bool isDeviceChanged()
        {
            // Synchronous; the flag comes straight from the implementation.
            return mPaymentImpl.isDeviceChanged();
        }

        /// <summary>
        /// ユーザートークンの更新
        /// </summary>
        /// <param name="onSuccess">コールバック 更新成功</param>
        /// <param name="onFailure">コールバック 更新失敗</param>
        public static void updateUserToken(System.Action onSuccess, System.Action<int, string> onFailure)
        {
            // Success carries no data, and failure reports an int code and a message like the
            // other operations.
            mPaymentImpl.updateUserToken(onSuccess, onFailure);
        }

        /// <summary>
        /// 端末が改造済みかどうかを判定する
        /// </summary>
        /// <returns>改造済みの場合: true</returns>
        public static bool isDeviceCompromised()
        {
            // Synchronous check answered directly by the implementation, like isDeviceChanged.
            return mPaymentImpl.isDeviceCompromised();
        }
        /// <summary>
        /// ゲームのIDを取得
        /// </summary>
        /// <returns>アプリケーションID</returns>
        public static string getAppId()
        {
            if(Debug.isDebugBuild) Debug.Log(">>>> [C# layer] getAppId");

            // The id comes from the implementation, not from a value this class cached during
            // initialize.
            string ret = mPaymentImpl.getAppId();

            if(Debug.isDebugBuild) Debug.Log("<<<< [C# layer] getAppId");

            return ret;
        }

        /// <summary>
        /// 購入前アラームを取得
        /// </summary>
        /// <param name="product">購入を予定している商品情報</param>
        /// <param name="onSuccess">成功時の処理</param>
        /// <param name="onFailure">失敗時の処理</param>
        public static void queryPurchaseAlert(Product product, System.Action<PurchaseAlert> onSuccess, Action<int, string> onFailure)
        {
            // product is the same Product type that the queryOrder overload accepts, so one object
            // can serve both the alert query and the order.
            mPaymentImpl.queryPurchaseAlert(product, onSuccess, onFailure);
        }

        /// <summary>
        /// 購入アラーム設定を取得
        /// </summary>
        /// <param name="onSuccess">成功時の処理</param>
        /// <param name="onFailure">失敗時の処理</param>
        public static void queryPurchaseAlertSetting(System.Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure)
        {
            // Success delivers a PurchaseAlertSetting that can be passed back to
            // updatePurchaseAlertSetting.
            mPaymentImpl.queryPurchaseAlertSetting(onSuccess, onFailure);
        }

        /// <summary>
        /// 購入アラーム設定を保存
        /// </summary>
        /// <param name="setting">保存する購入アラーム情報</param>
        /// <param name="onSuccess">成功時の処理</param>
        /// <param name="onFailure">失敗時の処理</param>
        public static void updatePurchaseAlertSetting(PurchaseAlertSetting setting, System.Action onSuccess, Action<int, string> onFailure)
        {
            // setting is forwarded as the object given.
            mPaymentImpl.updatePurchaseAlertSetting(setting, onSuccess, onFailure);
        }

        /// <summary>
        /// ユーザのチケット情報を取得
        /// </summary>
        /// <param name="onSuccess">成功時の処理</param>
        /// <param name="onFailure">失敗時の処理</param>
        public static void queryTicketStatus(System.Action<List<Ticket>> onSuccess, Action<int, string> onFailure)
        {
            // Success delivers a List of Ticket objects, not a single result.
            mPaymentImpl.queryTicketStatus(onSuccess, onFailure);
        }

        /// <summary>
        /// エラー情報を取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns></returns>
        public static PaymentError getError(int errorCode)
        {
            // Synchronous lookup: pass the int code received by an onFailure callback to obtain
            // its PaymentError.
            return mPaymentImpl.getError(errorCode);
        }
    }
}
