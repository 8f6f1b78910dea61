/*
 * Routes payment and account requests to handlers registered with GGLReceiver.Receiver under fixed
 * names. Success JSON becomes a typed result, and failure JSON becomes a code and description
 * through the inherited PaymentImpl helpers. Most methods pass a name and a small transform to
 * registerCallback or registerCallback<T>. The order query builds its own handlers because its
 * success splits into two callbacks. A static product cache, filled when a product list result
 * arrives, must already hold an id before an order can be asked for by that id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GGLVendor;

using QuaviNex;

namespace QuaviNex {
	/// <summary>
	/// Members not overridden here, such as initialize, sign or getError, keep the base's
	/// unimplemented behaviour unless a subclass overrides them.
	/// </summary>
	internal abstract class NativePaymentImpl : PaymentImpl {
		/// <summary>
		/// Reported through onFailure by queryOrder(string) when the id is not in mProducts, paired
		/// with the message below.
		/// </summary>
		private const int ERROR_CODE_INVALID_PRODUCT_ID = 17213;
		private const string ERROR_MSG_INVALID_PRODUCT_ID = "ProductIdentifier is invalid";

		protected NativePaymentImpl () {
		}

		/// <summary>
		/// Static, so every instance shares the same contents. Only the queryProductList transform
		/// writes it, clearing it first, so it holds the last list received. Until one has arrived,
		/// every queryOrder by id fails.
		/// </summary>
		static Dictionary<string, Product> mProducts = new Dictionary<string, Product> ();

		public override void authorize (string payload, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("payment_initialized", onSuccess, onFailure);
		}

		public override void queryXuid (Action<Xuid> onSuccess, Action<int, string> onFailure) {
			// queryXUserIdWithRetry below registers under this same handler name and builds the
			// same Xuid from the JSON.
			registerCallback<Xuid> ("queryXUserId", onSuccess, onFailure, delegate(string json) {
				return new Xuid (json);
			});
		}

		public override void queryXUserIdWithRetry (Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4) {
			registerCallback<Xuid> ("queryXUserId", onSuccess, onFailure, delegate(string json) {
				return new Xuid (json);
			});
		}

		public override void registerXuId (string xUserId, string xAppId, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("registerXUserID", onSuccess, onFailure);
		}

		public override void registerAge (bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("registerAge", onSuccess, onFailure);
		}

		public override void verifyAge (Action<AgeVerification> onSuccess, Action<int, string> onFailure) {
			registerCallback<AgeVerification> ("verifyAge", onSuccess, onFailure, delegate(string json) {
				return new AgeVerification (json);
			});
		}

		public override void requestMigrationCode (int renew, Action<string> onSuccess, Action<int, string> onFailure) {
			registerCallback<string> ("requestMigrationCode", onSuccess, onFailure, delegate (string json) {
				// The success JSON is expected to be an object; a missing or non-string
				// migration_code passes null to onSuccess.
				Hashtable result = MiniJSON.JsonDecode (json) as Hashtable;
				string code = result ["migration_code"] as string;
				return code;
			});
		}

		public override void registerMigrationPassword (string password, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("registerMigrationPassword", onSuccess, onFailure);
		}

		public override void verifyMigrationCode (string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure) {
			registerCallback<MigrationCodeVerifyResult> ("verifyMigrationCode", onSuccess, onFailure, delegate(string json) {
				return new MigrationCodeVerifyResult (json);
			});
		}

		public override void verifyMigrationUserAccount (string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure) {
			registerCallback<MigrationVerifyResult> ("verifyMigrationUserAccount", onSuccess, onFailure, delegate(string json) {
				return new MigrationVerifyResult (json);
			});
		}

		public override void requestMigration (MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("requestMigration", onSuccess, onFailure);
		}

		public override void queryProductList (Action<ProductList> onSuccess, Action<int, string> onFailure) {
			// registerCallback<T> skips the transform when onSuccess is null, so such a call
			// leaves the cache unchanged.
			registerCallback<ProductList> ("queryForProductList", onSuccess, onFailure, delegate(string json) {
				ProductList productList = new ProductList (json);
				// Emptied first so ids from an earlier list do not survive. Ids must be unique
				// within one list: Dictionary.Add throws ArgumentException on a repeated id,
				// leaving the cache cleared and only partly refilled.
				mProducts.Clear ();
				for (int i = 0; i < productList.getProductCount (); i++) {
					mProducts.Add (productList.getProduct (i).getProductId (), productList.getProduct (i));
				}
				return productList;
			});
		}

		public override void queryOrder (string productId, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) {
			// TryGetValue overwrites this placeholder, setting product to its default on a miss.
			Product product = new Product ();
			// A miss reports the invalid-id error and returns without registering any handler.
			if (!mProducts.TryGetValue (productId, out product)) {
				if (onFailure != null) {
					onFailure (ERROR_CODE_INVALID_PRODUCT_ID, ERROR_MSG_INVALID_PRODUCT_ID);
				}
				return;
			}
			queryOrder (product, onSuccess, onFailure, onSuccessNeedCaution);
		}

		/// <summary>
		/// Builds its own handlers instead of using registerCallback&lt;T&gt;, because success
		/// picks a callback by the order's caution flag; the failure path matches the base helpers.
		/// </summary>
		public override void queryOrder (Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) {
			string name = "queryForOrder";
			GGLReceiver.Receiver.InitPaymentCallback (name, delegate(string json) {
				if (Debug.isDebugBuild) {
					Debug.Log (String.Format ("[Callback] {0}#onSuccess", name));
				}
				Order order = new Order (json);
				bool needCaution = order.getNeedCaution ();
				// A flagged order goes only to onSuccessNeedCaution and never falls back to
				// onSuccess, so with that callback null it is dropped. An unflagged order goes
				// only to onSuccess.
				if (needCaution) {
					if (onSuccessNeedCaution != null) {
						if (Debug.isDebugBuild) {
							Debug.Log (String.Format ("[Callback] {0}#onSuccessNeedCaution", name));
						}
						onSuccessNeedCaution (order);
					}
				} else {
					if (onSuccess != null) {
						onSuccess (order);
					}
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

		public override void queryUnfinishedOrder (Action<Order> onSuccess, Action<int, string> onFailure) {
			registerCallback<Order> ("queryUnfinishedOrder", onSuccess, onFailure, delegate(string json) {
				return new Order (json);
			});
		}

		public override void submit (Order order, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("purchase", onSuccess, onFailure);
		}

		public override void confirmPurchaseTransaction (Action<bool> onSuccess, Action<int, string> onFailure) {
			registerCallback<bool> ("confirmPurchaseTransaction", onSuccess, onFailure, delegate(string json) {
				// Only a status that is exactly the string "true" gives true; a missing key,
				// "TRUE", or a non-string value gives false, since as string yields null for
				// non-strings.
				Hashtable result = MiniJSON.JsonDecode (json) as Hashtable;
				string status = result ["status"] as string;
				return (status == "true");
			});
		}

		public override void restoreOrder (Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("restoreOrder", onSuccess, onFailure);
		}

		public override void queryBalance (Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1) {
			registerCallback<Balance> ("queryBalance", onSuccess, onFailure, delegate(string json) {
				return new Balance (json);
			});
		}

		public override void queryBalanceList (Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1) {
			// The handler name differs from the method name; the success JSON becomes a
			// BalanceList.
			registerCallback<BalanceList> ("queryBalanceUntilExpireDate", onSuccess, onFailure, delegate(string json) {
				return new BalanceList (json);
			});
		}

		public override void queryTransactionHistory (Action<TransactionHistory> onSuccess, 
			Action<int, string> onFailure, int offset, int limit) {

			registerCallback<TransactionHistory> ("queryTransactionHistory", onSuccess, onFailure, delegate(string json) {
				return new TransactionHistory (json);
			});
		}

		public override void queryCountry (Action<string> onSuccess, 
			Action<int, string> onFailure) {

			registerCallback<string> ("queryCountry", onSuccess, onFailure, delegate(string json) {
				Hashtable result = MiniJSON.JsonDecode (json) as Hashtable;
				// A missing or non-string country_code passes null to onSuccess.
				string country = result ["country_code"] as string;
				return country;
			});
		}

		public override void queryPurchaseAlert (Product product,  Action<PurchaseAlert> onSuccess, Action<int, string> onFailure) {
			registerCallback<PurchaseAlert> ("queryPurchaseAlert", onSuccess, onFailure, delegate(string json) {
				return new PurchaseAlert(json);
			});
		}

		public override void queryPurchaseAlertSetting (Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure) {
			registerCallback<PurchaseAlertSetting> ("queryPurchaseAlertSetting", onSuccess, onFailure, delegate(string json) {
				return new PurchaseAlertSetting(json);
			});
		}

		public override void updatePurchaseAlertSetting (PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure) {
			registerCallback ("updatePurchaseAlertSetting", onSuccess, onFailure);
		}

		public override void queryTicketStatus (Action<List<Ticket>> onSuccess, Action<int, string> onFailure) {
			registerCallback<List<Ticket>> ("queryTicketStatus", onSuccess, onFailure, delegate(string json) {
				return Ticket.parseList(json);
			});
		}
	}
}
