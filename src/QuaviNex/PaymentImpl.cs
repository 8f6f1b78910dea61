/*
 * Supplies the fallback behaviour for every payment operation and the shared helpers its
 * subclasses use to receive results. Each virtual method here only reports itself unimplemented.
 * Asynchronous ones call onFailure with code 0 and a fixed message; synchronous ones return a
 * default such as an empty string, false, an empty array or null. Subclasses override operations
 * and use registerCallback or registerCallback<T> to attach handlers to GGLReceiver.Receiver by
 * name. Failures arriving there are decoded by getErrorCode and getErrorDescription from a JSON
 * object with code and description fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GGLVendor;

using QuaviNex;

namespace QuaviNex{
	/// <summary>
	/// Can be instantiated directly; an instance of this exact type answers every call as
	/// unimplemented.
	/// </summary>
	internal class PaymentImpl {

		/// <summary>
		/// Passed to onFailure by unimplemented. getErrorCode can also yield 0 for a native error
		/// without a usable code, so 0 alone does not identify this case.
		/// </summary>
		private const int ERROR_CODE_UNIMPLEMENTED_METHOD = 0;
		private const string ERROR_MSG_UNIMPLEMENTED_METHOD = "Unimplemented method";

		public PaymentImpl () {
		}

		public virtual void initialize (string applicationId, string applicationSecret, Dictionary<string,string> config) {
			unimplemented ();
		}

		public virtual string getAppId () {
			// Synchronous members pass no onFailure to unimplementedReturn, so they only log in
			// debug builds and return the given default.
			return unimplementedReturn<string> (string.Empty);
		}

		public virtual string getUUID () {
			return unimplementedReturn<string> (string.Empty);
		}

		public virtual bool isAuthorized () {
			return unimplementedReturn<bool> (false);
		}

		public virtual void resetAuthorization () {
			unimplemented ();
		}

		public virtual string sign (string data) {
			return unimplementedReturn (string.Empty);
		}

		public virtual void authorize (string payload, Action onSuccess, Action<int, string> onFailure) {
			// Asynchronous members call a non-null onFailure right away, before returning, and
			// never call onSuccess.
			unimplemented (onFailure);
		}

		public virtual void queryXuid (Action<Xuid> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void queryXUserIdWithRetry (Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4) {
			unimplemented (onFailure);
		}


		public virtual void registerXuId (string xUserId, string xAppId, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void registerAge (bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void verifyAge (Action<AgeVerification> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void requestMigrationCode (int renew, Action<string> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void registerMigrationPassword (string password, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void verifyMigrationCode (string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual string[] getGoogleAccountNames () {
			return unimplementedReturn<string[] > (new string[] { });
		}

		public virtual void registerMigrationUserAccount (string account, string password, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void verifyMigrationUserAccount (string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void requestMigration (MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void queryProductList (Action<ProductList> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void queryOrder (string productId, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) {
			unimplemented (onFailure);
		}

		public virtual void queryOrder (Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) {
			unimplemented (onFailure);
		}

		public virtual void queryUnfinishedOrder (Action<Order> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void submit (Order order, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void confirmPurchaseTransaction (Action<bool> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void restoreOrder (Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void queryBalance (Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1) {
			unimplemented (onFailure);
		}

		public virtual void queryBalanceList (Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1) {
			unimplemented (onFailure);
		}


		public virtual void queryTransactionHistory (Action<TransactionHistory> onSuccess, 
			Action<int, string> onFailure, int offset, int limit) {
			unimplemented (onFailure);
		}

		public virtual void queryCountry (Action<string> onSuccess, 
			Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual bool isDeviceChanged () {
			return unimplementedReturn<bool> (false);
		}

		public virtual void updateUserToken (Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual bool isDeviceCompromised () {
			return unimplementedReturn<bool> (false);
		}

		public virtual void queryPurchaseAlert (Product product, Action<PurchaseAlert> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void queryPurchaseAlertSetting (Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void updatePurchaseAlertSetting (PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}

		public virtual void queryTicketStatus (Action<List<Ticket>> onSuccess, Action<int, string> onFailure) {
			unimplemented (onFailure);
		}
			
		public virtual PaymentError getError (int errorCode) {
			// The base returns null here, so callers must check the result before using it.
			return unimplementedReturn<PaymentError> (null);
		}

		/// <summary>
		/// The success handler ignores its JSON payload and calls the parameterless onSuccess; the
		/// failure handler decodes the error JSON. Either callback may be null and is then skipped.
		/// </summary>
		protected static void registerCallback (string name, Action onSuccess, Action<int, string> onFailure) {
			GGLReceiver.Receiver.InitPaymentCallback (name, delegate(string json) {
				if (Debug.isDebugBuild) {
					Debug.Log (String.Format ("[Callback] {0}#onSuccess", name));
				}
				if (onSuccess != null) {
					onSuccess ();
				}
			}, delegate(string error) {
				if (Debug.isDebugBuild) {
					Debug.Log (String.Format ("[Callback] {0}#onFailure", name));
				}
				if (onFailure != null) {
					onFailure (getErrorCode (error), getErrorDescription (error));
				}
			});
		}

		/// <summary>
		/// Like the overload above, but the success JSON goes through transform and its result is
		/// passed to onSuccess. The transform runs only when onSuccess is non-null, so side effects
		/// inside it, such as filling a cache, happen only then. A null transform logs in debug
		/// builds and drops the result.
		/// </summary>
		protected static void registerCallback<T> (string name, Action<T> onSuccess, Action<int, string> onFailure, Func<string, T> transform) {
			GGLReceiver.Receiver.InitPaymentCallback (name, delegate(string json) {
				if (Debug.isDebugBuild) {
					Debug.Log (String.Format ("[Callback] {0}#onSuccess", name));
				}
				if (onSuccess != null) {
					if (transform == null) {
						if (Debug.isDebugBuild) {
							Debug.Log (String.Format ("[Callback] {0}#onSuccess transform is not specified", name));
						}
						return;
					}
					onSuccess (transform (json));
				}
			}, delegate(string error) {
				if (Debug.isDebugBuild) {
					Debug.Log (String.Format ("[Callback] {0}#onFailure", name));
				}
				if (onFailure != null) {
					onFailure (getErrorCode (error), getErrorDescription (error));
				}
			});
		}

		/// <summary>
		/// Reads code as a string and converts it: {"code":"17213"} gives 17213. A missing or
		/// non-string code yields null, which Convert.ToInt32 turns into 0, while a non-numeric
		/// string makes it throw FormatException.
		/// </summary>
		protected static int getErrorCode (string error) {
			Hashtable json = MiniJSON.JsonDecode (error) as Hashtable;
			string errorCode = json ["code"] as string;
			int iErrorCode = Convert.ToInt32 (errorCode);
			return iErrorCode;
		}

		protected static string getErrorDescription (string error) {
			Hashtable json = MiniJSON.JsonDecode (error) as Hashtable;
			// A missing or non-string description yields null, which reaches onFailure as the
			// message.
			string errorDescription = json ["description"] as string;
			return errorDescription;
		}

		/// <summary>
		/// onFailure defaults to null, so a call without it only logs, and only in debug builds.
		/// </summary>
		protected static void unimplemented (Action<int, string> onFailure = null) {
			if (Debug.isDebugBuild) {
				Debug.Log (ERROR_MSG_UNIMPLEMENTED_METHOD);
			}
			if (onFailure != null) {
				onFailure (ERROR_CODE_UNIMPLEMENTED_METHOD, ERROR_MSG_UNIMPLEMENTED_METHOD);
			}
		}

		/// <summary>
		/// Returns defaultReturnValue unchanged after reporting, so synchronous members can report
		/// and return in one expression.
		/// </summary>
		protected static T unimplementedReturn<T> (T defaultReturnValue, Action<int, string> onFailure = null) {
			unimplemented (onFailure);
			return defaultReturnValue;
		}
	}
}
