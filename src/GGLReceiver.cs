/*
 * Routes JSON results to C# callbacks that callers registered beforehand. InitPaymentCallback
 * stores up to three handlers per event type string in a static table. Each public one-string
 * method then passes its JSON and a fixed type string to doCallback. doCallback asks
 * GetResultAndMessage to decode the RESULT and DATA fields. ExecCallback then picks the handler
 * whose array slot matches the result and calls it with DATA re-encoded as JSON text. One
 * persistent GameObject holds the component, and the Receiver property creates it lazily.
 */
using QuaviNex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GGL のコールバック受け取り部
/// </summary>
public class GGLReceiver : MonoBehaviour
{
    #region private constant
    /// <summary>
    /// Event type names used by the methods below. Each method passes one of these to doCallback,
    /// and it must equal the type string given to InitPaymentCallback, or ExecCallback finds no
    /// handlers for it.
    /// </summary>
    private const string keyPayment = "payment";
    private const string keyPaymentInitialized = "payment_initialized";
    private const string keyRegisterXUserID = "registerXUserID";
    private const string keyRegisterAge = "registerAge";
    private const string keyVerifyAge = "verifyAge";
    private const string keyQueryForLiftLimit = "queryForLiftLimit";
    private const string keyQueryXUserId = "queryXUserId";
    private const string keyRequestMigrationCode = "requestMigrationCode";
    private const string keyRegisterMigrationPassword = "registerMigrationPassword";
    private const string keyVerifyMigrationCode = "verifyMigrationCode";
    private const string keyRegisterMigrationUserAccount = "registerMigrationUserAccount";
    private const string keyVerifyMigrationUserAccount = "verifyMigrationUserAccount";
    private const string keyRequestMigration = "requestMigration";
    private const string keyUpdateUserToken = "updateUserToken";
    private const string keyQueryForProductList = "queryForProductList";
    private const string keyQueryForOrder = "queryForOrder";
    private const string keyQueryForProduct = "queryForProduct";
    private const string keyPurchase = "purchase";
    private const string keyConfirmPurchaseTransaction = "confirmPurchaseTransaction";
    private const string keyRestoreOrder = "restoreOrder";
    private const string keyForceCommit = "forceCommit";
    private const string keyQueryUnfinishedOrder = "queryUnfinishedOrder";
    private const string keyQueryCountry = "queryCountry";
    private const string keyQueryBalance = "queryBalance";
    private const string keyQueryBalanceUntilExpireDate = "queryBalanceUntilExpireDate";
    private const string keyQueryTransactionHistory = "queryTransactionHistory";
    /// <summary>
    /// JSON field names and values read by GetResultAndMessage. A RESULT value other than these two
    /// exact, case-sensitive strings leads to no callback at all.
    /// </summary>
    private const string keyResult = "RESULT";
    private const string resultSuccess = "SUCCESS";
    private const string resultFail = "FAILED";
    private const string keyMessage = "DATA";
    private const string keyDescription = "description";
    /// <summary>
    /// Holds a copy of the JSON being handled, used only for logging inside doCallback, and reset
    /// to empty when doCallback finishes.
    /// </summary>
    private string response = string.Empty;

    /// <summary>
    /// Member order matters because the integer value indexes the handler array built in
    /// InitPaymentCallback: Success is slot 0, Failure slot 1 and Cancel slot 2. Max is a sentinel
    /// meaning no recognized result and has no slot.
    /// </summary>
    enum Result
    {
        Success,
        Failure,
        Cancel,
        Max
    }
    #endregion

    #region singleton
    /// <summary>
    /// Read once when the class is initialized; it gates the verbose Debug.Log output in this
    /// class.
    /// </summary>
    private static bool IS_DEBUG = UnityEngine.Debug.isDebugBuild;
    private static GGLReceiver _instance = null;

    public static GGLReceiver Receiver
    {
        get
        {
            // The first access builds a GameObject and attaches the component, and later accesses
            // return that same instance. Awake also calls DontDestroyOnLoad, so the object
            // survives scene loads.
            if (_instance == null)
            {
                GGLLog.d("Create GGLReceiver");

                GameObject obj = new GameObject("GGLReceiver");
                UnityEngine.Object.DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<GGLReceiver>();
                return _instance;
            }
            else
            {
                return _instance;
            }
        }
    }
    #endregion

    /// <summary>
    /// Static, so registrations are shared by every instance and outlive any one of them. Each
    /// value is a three-element array indexed by Result, and a handler that was not supplied is
    /// stored as a null slot.
    /// </summary>
    private static Dictionary<string, Action<string>[]> _cbTable = new Dictionary<string, Action<string>[]>();

    public void InitPaymentCallback(string type, Action<string> onSuccess, Action<string> onFailure = null, Action<string> onCancel = null)
    {
        if (IS_DEBUG) Debug.Log(">>>> [C# layer] InitPaymentCallback type[" + type + "]");

        Action<string>[] _cb = {
              onSuccess
            , onFailure
            , onCancel
        };
        // Registering a type again replaces all three handlers at once. For example,
        // re-registering with only onSuccess resets a previously set onFailure to null. Removing
        // first avoids the duplicate-key exception that Add throws.
        if (_cbTable.ContainsKey(type))
        {
            _cbTable.Remove(type);
        }
        _cbTable.Add(type, _cb);
    }

    private bool GetResultAndMessage(string type, string json, out Result result, out string message)
    {
        if (IS_DEBUG) Debug.Log(">>>> [C# layer] GetResultAndMessage json: " + json);

        // Max stays unless RESULT is exactly SUCCESS or FAILED, and that is what makes the return
        // value false below.
        result = Result.Max;
        message = null;

        // JSON that fails to decode or is not an object leaves ht null, so result stays Max and
        // message stays null.
        Hashtable ht = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
        if (ht != null)
        {
            // result
            if (ht.Contains(keyResult))
            {
                string res = ht[keyResult] as string;
                if (IS_DEBUG) Debug.Log(">>>> [C# layer] GetResultAndMessage res: " + res);
                if (res == resultSuccess)
                {
                    result = Result.Success;
                }
                else if (res == resultFail)
                {
                    result = Result.Failure;
                }
                else
                {
                    GGLLog.d(string.Format("Unexpected result. {0}", res));
                }
            }
            else
            {
                GGLLog.e("no result found.");
            }

            // message
            if (ht.Contains(keyMessage))
            {
                // DATA is re-encoded to a JSON string so handlers receive text. For example,
                // {"RESULT":"FAILED","DATA":{"code":1}} sends the encoded {"code":1} to the
                // failure handler in slot 1. When DATA is absent, message stays null and the
                // handler receives null.
                Hashtable msg = ht[keyMessage] as Hashtable;
                message = GGLVendor.MiniJSON.JsonEncode(msg);
                if (IS_DEBUG) Debug.Log(">>>> [C# layer] GetResultAndMessage message: " + message);
                GGLLog.d(string.Format("message={0}", message));
            }
            else
            {
                GGLLog.d("message is none.");
            }
        }
        else
        {
            GGLLog.e("JsonDecode error");
        }

        // もし、Successでも、FailureでもなければfalseをReturn
        return (result == Result.Max) ? false : true;
    }

    private bool ExecCallback(string type, string message, Result result)
    {
        if (IS_DEBUG) Debug.Log(">>>> [C# layer] ExecCallback type[" + type + "], message[" + message + "]");

        Action<string>[] _cb = null;
        // Reached only after GetResultAndMessage returned true, so result is Success or Failure
        // and the index is 0 or 1, inside the three-element array. Max, with value 3, would be out
        // of range.
        if (_cbTable.TryGetValue(type, out _cb))
        {
            // If the type is registered but its slot for this result is null, nothing runs and the
            // method returns false.
            if (_cb[(int)result] != null)
            {
                _cb[(int)result](message);
                return true;
            }
            else
            {
                GGLLog.e("Callback is not saved for event type: " + type.ToString());
            }
        }
        else
        {
            GGLLog.e("Callback Not Found: " + type);
        }

        return false;
    }

    /// <summary>
    /// 受け取ったjsonを解析して登録済みのコールバックを呼び出す
    /// </summary>
    /// <param name="json"></param>
    /// <param name="type"></param>
    private void doCallback(string json, string type)
    {
        response = string.Copy(json);
        if (IS_DEBUG) Debug.Log(">>[C# layer] GGLReceiver#" + type + " json : " + response);

        Result result;
        string message;
        // When the result is unrecognized, no handler runs, not even the failure handler, so the
        // registered caller gets no notification for that response.
        if (GetResultAndMessage(type, response, out result, out message))
        {
            bool hasExecCallback = ExecCallback(type, message, result);
            if (!hasExecCallback)
            {
                GGLLog.e("failed to call callback.");
            }
        }
        else
        {
            GGLLog.e("failed to call callback due to no result. json[" + response + "]");
        }

        // 後片付け
        response = string.Empty;
    }

    /// <summary>
    /// Paymentの初期化完了
    /// </summary>
    /// <param name="json"></param>
    public void payment_initialized(string json)
    {
        // Each public method of this form receives the raw JSON result for one event type and only
        // forwards it to doCallback with the matching type key.
        doCallback(json, keyPaymentInitialized);
    }

    /// <summary>
    /// registerXUserIDの処理
    /// </summary>
    /// <param name="json"></param>
    public void registerXUserID(string json)
    {
        doCallback(json, keyRegisterXUserID);
    }

    /// <summary>
    /// registerAgeの処理
    /// </summary>
    /// <param name="json"></param>
    public void registerAge(string json)
    {
        doCallback(json, keyRegisterAge);
    }

    /// <summary>
    /// verifyAgeの処理
    /// </summary>
    /// <param name="json"></param>
    public void verifyAge(string json)
    {
        doCallback(json, keyVerifyAge);
    }

    /// <summary>
    /// queryXUserIdの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryXUserId(string json)
    {
        doCallback(json, keyQueryXUserId);
    }

    /// <summary>
    /// requestMigrationCodeの処理
    /// </summary>
    /// <param name="json"></param>
    public void requestMigrationCode(string json)
    {
        doCallback(json, keyRequestMigrationCode);
    }
    public void registerMigrationPassword(string json)
    {
        doCallback(json, keyRegisterMigrationPassword);
    }

    /// <summary>
    /// verifyMigrationCodeの処理
    /// </summary>
    /// <param name="json"></param>
    public void verifyMigrationCode(string json)
    {
        doCallback(json, keyVerifyMigrationCode);
    }
    public void registerMigrationUserAccount(string json)
    {
        doCallback(json, keyRegisterMigrationUserAccount);
    }
    public void verifyMigrationUserAccount(string json)
    {
        doCallback(json, keyVerifyMigrationUserAccount);
    }
    public void requestMigration(string json)
    {
        doCallback(json, keyRequestMigration);
    }
    public void updateUserToken(string json)
    {
        doCallback(json, keyUpdateUserToken);
    }

    /// <summary>
    /// queryForProductListの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryForProductList(string json)
    {
        doCallback(json, keyQueryForProductList);
    }

    /// <summary>
    /// queryForOrderの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryForOrder(string json)
    {
        doCallback(json, keyQueryForOrder);
    }

    /// <summary>
    /// queryForProductの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryForProduct(string json)
    {
        doCallback(json, keyQueryForProduct);
    }

    /// <summary>
    /// 購入処理の結果
    /// </summary>
    /// <param name="json"></param>
    public void purchase(string json)
    {
        doCallback(json, keyPurchase);
    }

    public void confirmPurchaseTransaction(string json)
    {
        doCallback(json, keyConfirmPurchaseTransaction);
    }

    /// <summary>
    /// restoreOrderの処理
    /// </summary>
    /// <param name="json"></param>
    public void restoreOrder(string json)
    {
        doCallback(json, keyRestoreOrder);
    }

    public void forceCommit(string json)
    {
        doCallback(json, keyForceCommit);
    }

    public void queryCountry(string json)
    {
        doCallback(json, keyQueryCountry);
    }

    /// <summary>
    /// 購入前アラームを取得
    /// </summary>
    /// <param name="json"></param>
    public void queryPurchaseAlert(string json)
    {
        // This type string is declared locally instead of as a class constant, so a registration
        // for this event must use the same literal.
        const string type = "queryPurchaseAlert";
        doCallback(json, type);
    }

    /// <summary>
    /// 購入アラーム設定を取得
    /// </summary>
    /// <param name="json"></param>
    public void queryPurchaseAlertSetting(string json)
    {
        const string type = "queryPurchaseAlertSetting";
        doCallback(json, type);
    }

    /// <summary>
    /// 購入アラーム設定を保存
    /// </summary>
    /// <param name="json"></param>
    public void updatePurchaseAlertSetting(string json)
    {
        const string type = "updatePurchaseAlertSetting";
        doCallback(json, type);
    }

    /// <summary>
    /// ユーザーのチケット情報取得
    /// </summary>
    /// <param name="json"></param>
    public void queryTicketStatus(string json)
    {
        const string type = "queryTicketStatus";
        doCallback(json, type);
    }

    /// <summary>
    /// queryUnfinishedOrderの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryUnfinishedOrder(string json)
    {
        doCallback(json, keyQueryUnfinishedOrder);
    }

    /// <summary>
    /// queryBalanceの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryBalance(string json)
    {
        doCallback(json, keyQueryBalance);
    }

    public void queryBalanceUntilExpireDate(string json)
    {
        doCallback(json, keyQueryBalanceUntilExpireDate);
    }

    /// <summary>
    /// queryTransactionHistoryの処理
    /// </summary>
    /// <param name="json"></param>
    public void queryTransactionHistory(string json)
    {
        doCallback(json, keyQueryTransactionHistory);
    }

    #region MonoBehaviour
    /// <summary>
    /// This also covers a component added outside Receiver, keeping its object across scene loads.
    /// </summary>
    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }
    #endregion
}
