using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GGLVendor;

using QuaviNex;

namespace QuaviNex {
	/// <summary>
	/// Android版: each call registers its reply handler, then calls the payment plugin's Java
	/// class, which answers through GGLReceiver.
	/// </summary>
	internal class PaymentImplAndroid : NativePaymentImpl {

		public PaymentImplAndroid () {
		}

		public override void initialize (string applicationId, string applicationSecret, Dictionary<string,string> config) {
			// The Java initialize takes the current Unity activity first, and the config as JSON text.
			using (AndroidJavaClass cls = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject> ("currentActivity")) {
					callStaticVoidMethod ("initialize", activity, applicationId, applicationSecret, MiniJSON.JsonEncode (config));
				}
			}
		}

		public override string getAppId () {
			return callStaticMethod<string> (string.Empty, "getAppId");
		}

		public override string getUUID () {
			return callStaticMethod<string> (string.Empty, "getUUID");
		}

		public override bool isAuthorized () {
			return callStaticMethod<bool> (false, "isAuthorized");
		}

		public override void resetAuthorization () {
			callStaticVoidMethod ("resetAuthorization");
		}

		public override string sign (string data) {
			return callStaticMethod<string> (string.Empty, "sign", data);
		}

		public override void authorize (string payload, Action onSuccess, Action<int, string> onFailure) {
			base.authorize (payload, onSuccess, onFailure);
			callStaticVoidMethod ("authorize", payload);
		}

		public override void queryXuid (Action<Xuid> onSuccess, Action<int, string> onFailure) {
			base.queryXuid (onSuccess, onFailure);
			callStaticVoidMethod ("queryXuid");
		}

		public override void queryXUserIdWithRetry (Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4) {
			base.queryXUserIdWithRetry (onSuccess, onFailure, retryCount);
			callStaticVoidMethod ("queryXUserIdWithRetry", retryCount);
		}

		public override void registerXuId (string xUserId, string xAppId, Action onSuccess, Action<int, string> onFailure) {
			base.registerXuId (xUserId, xAppId, onSuccess, onFailure);
			callStaticVoidMethod ("registerXuId", xUserId, xAppId);
		}

		public override void registerAge (bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure) {
			base.registerAge (isMinor, birthDay, onSuccess, onFailure);
			callStaticVoidMethod ("registerAge", isMinor, birthDay);
		}

		public override void verifyAge (Action<AgeVerification> onSuccess, Action<int, string> onFailure) {
			base.verifyAge (onSuccess, onFailure);
			callStaticVoidMethod ("verifyAge");
		}

		public override void requestMigrationCode (int renew, Action<string> onSuccess, Action<int, string> onFailure) {
			base.requestMigrationCode (renew, onSuccess, onFailure);
			callStaticVoidMethod ("requestMigrationCode", renew);
		}

		public override void registerMigrationPassword (string password, Action onSuccess, Action<int, string> onFailure) {
			base.registerMigrationPassword (password, onSuccess, onFailure);
			callStaticVoidMethod ("registerMigrationPassword", password);
		}

		public override void verifyMigrationCode (string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure) {
			base.verifyMigrationCode (code, password, onSuccess, onFailure);
			callStaticVoidMethod ("verifyMigrationCode", code, password);
		}

		public override string[] getGoogleAccountNames () {
			return callStaticMethod<string[]> (new string[] { }, "getGoogleAccountNames");
		}

		public override void registerMigrationUserAccount (string account, string password, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("registerMigrationUserAccount", onSuccess, onFailure);
			callStaticVoidMethod ("registerMigrationUserAccount", account, password);
		}

		public override void verifyMigrationUserAccount (string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure) {
			base.verifyMigrationUserAccount (account, password, onSuccess, onFailure);
			callStaticVoidMethod ("verifyMigrationUserAccount", account, password);
		}

		public override void requestMigration (MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure) {
			base.requestMigration (result, onSuccess, onFailure);
			callStaticVoidMethod ("requestMigration", result.migrationToken);
		}

		public override void queryProductList (Action<ProductList> onSuccess, Action<int, string> onFailure) {
			base.queryProductList (onSuccess, onFailure);
			callStaticVoidMethod ("queryProductList");
		}

		public override void queryOrder (Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) {
			base.queryOrder (product, onSuccess, onFailure, onSuccessNeedCaution);
			callStaticVoidMethod ("queryOrder", product.getProductId ());
		}

		public override void queryUnfinishedOrder (Action<Order> onSuccess, Action<int, string> onFailure) {
			base.queryUnfinishedOrder (onSuccess, onFailure);
			callStaticVoidMethod ("queryUnfinishedOrder");
		}

		public override void submit (Order order, Action onSuccess, Action<int, string> onFailure) {
			base.submit (order, onSuccess, onFailure);
			callStaticVoidMethod ("submit", order.getPurchaseId ());
		}

		public override void confirmPurchaseTransaction (Action<bool> onSuccess, Action<int, string> onFailure) {
			base.confirmPurchaseTransaction (onSuccess, onFailure);
			callStaticVoidMethod ("confirmPurchaseTransaction");
		}

		public override void restoreOrder (Action onSuccess, Action<int, string> onFailure) {
			base.restoreOrder (onSuccess, onFailure);
			callStaticVoidMethod ("restoreOrder");
		}

		public override void queryBalance (Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1) {
			base.queryBalance (onSuccess, onFailure, days);
			callStaticVoidMethod ("queryBalance", days);
		}

		public override void queryBalanceList (Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1) {
			base.queryBalanceList (onSuccess, onFailure, offset, limit, days);
			callStaticVoidMethod ("queryBalanceList", offset, limit, days);
		}

		public override void queryTransactionHistory (Action<TransactionHistory> onSuccess, 
			Action<int, string> onFailure, int offset, int limit) {
			base.queryTransactionHistory (onSuccess, onFailure, offset, limit);
			callStaticVoidMethod ("queryTransactionHistory", offset, limit);
		}

		public override void queryCountry (Action<string> onSuccess, 
			Action<int, string> onFailure) {
			base.queryCountry (onSuccess, onFailure);
			callStaticVoidMethod ("queryCountry");
		}

		public override bool isDeviceChanged () {
			return callStaticMethod<bool> (false, "isDeviceChanged");
		}

		public override void updateUserToken (Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("updateUserToken", onSuccess, onFailure);
			callStaticVoidMethod ("updateUserToken");
		}

		public override bool isDeviceCompromised () {
			return callStaticMethod<bool> (false, "isDeviceCompromised");
		}

		public override void queryPurchaseAlert (Product product, Action<PurchaseAlert> onSuccess, Action<int, string> onFailure) {
			base.queryPurchaseAlert (product, onSuccess, onFailure);
			callStaticVoidMethod ("queryPurchaseAlert", product.getProductId ());
		}

		public override void queryPurchaseAlertSetting (Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure) {
			base.queryPurchaseAlertSetting (onSuccess, onFailure);
			callStaticVoidMethod ("queryPurchaseAlertSetting");
		}

		public override void updatePurchaseAlertSetting (PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure) {
			base.updatePurchaseAlertSetting (setting, onSuccess, onFailure);
			callStaticVoidMethod ("updatePurchaseAlertSetting", setting.toJsonString ());
		}

		public override void queryTicketStatus (Action<List<Ticket>> onSuccess, Action<int, string> onFailure) {
			base.queryTicketStatus (onSuccess, onFailure);
			callStaticVoidMethod ("queryTicketStatus");
		}

		public override PaymentError getError (int errorCode) {
			// The Java side answers {"code":"…","description":"…"} for the code.
			string json = callStaticMethod<string> (null, "getError", errorCode);
			return new PaymentError (json);
		}

		static void callStaticVoidMethod (string method, params object[] args) {
			using (AndroidJavaClass cls = new AndroidJavaClass (PAYMENT_PLUGIN_CLASS)) {
				cls.CallStatic (method, args);
			}
			if (Debug.isDebugBuild) Debug.Log ("Payment " + method + " called in java");
		}

		static T callStaticMethod<T> (T defaultReturnValue, string method, params object[] args) {
			T retVal = defaultReturnValue;
			using (AndroidJavaClass cls = new AndroidJavaClass (PAYMENT_PLUGIN_CLASS)) {
				retVal = cls.CallStatic<T> (method, args);
			}
			if (Debug.isDebugBuild) Debug.Log ("Payment " + method + " called in java");
			return retVal;
		}

		/// <summary>
		/// Every static call targets this Java class; its methods carry PaymentImpl's names.
		/// </summary>
		const string PAYMENT_PLUGIN_CLASS = "net.jalsato.gamelib.payment.unity.UnityPluginPayment";
	}
}
