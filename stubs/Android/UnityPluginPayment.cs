// Stand-in for the payment plugin's Java class (net.jalsato.gamelib.payment.unity.UnityPluginPayment):
// a plain billing stand-in for one device and its account. It keeps what the calls build (app id,
// secret, UUID, authorization, x user id, age, migration, the unfinished order, balance lots,
// history, alert setting) and answers GGLReceiver as {"RESULT":"SUCCESS"|"FAILED","DATA":{…}},
// delivered on the next frame. Products, tickets, device facts and error texts come from
// payment_catalogue.json beside it. Purchases are answered unpaid; only tests may set Paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Android
{
    [JavaClass("net.jalsato.gamelib.payment.unity.UnityPluginPayment")]
    internal static class UnityPluginPayment
    {
        /// <summary>Set by tests alone: the store then takes the payment of a submitted order.</summary>
        internal static bool Paid;

        const int NotInitialized = 1001, NotAuthorized = 1002, InvalidArgument = 1003, NoXuid = 1004;
        const int WrongPassword = 2001, UnknownMigration = 2002, BadToken = 2003;
        const int Unpaid = 3001, NoOrder = 3002, LimitReached = 3003, AgeMismatch = 3004, UnknownProduct = 17213;
        /// <summary>Monthly purchase limit by age group (0 unsubmitted, 1 under 16, 2 16-19, 3 adult); 0 is none.</summary>
        static readonly int[] MonthlyLimits = { 0, 5000, 10000, 0 };
        static readonly string[] BirthdayFormats = { "yyyyMMdd", "yyyy-MM-dd", "yyyy/MM/dd" };
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        static JsonDocument catalogue;
        static string appId, secret, uuid, xUserId, xAppId, birthday, migrationCode, migrationPassword;
        static bool authorized, lastPaid;
        static int ageGroup, orderCount;
        static double alertAmount;
        static Dictionary<string, object> order;
        static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        static readonly HashSet<string> tokens = new HashSet<string>();
        static readonly List<(int gems, DateTime expires)> lots = new List<(int, DateTime)>();
        static readonly List<(string purchaseId, string productId, int price, int gems, DateTime date)> history =
            new List<(string, string, int, int, DateTime)>();

        static void ResetStandIn()
        {
            Paid = authorized = lastPaid = false;
            appId = secret = uuid = xUserId = xAppId = birthday = migrationCode = migrationPassword = null;
            ageGroup = orderCount = 0;
            alertAmount = 0;
            order = null;
            accounts.Clear();
            tokens.Clear();
            lots.Clear();
            history.Clear();
        }

        public static void initialize(Activity activity, string applicationId, string applicationSecret, string configJson)
        {
            appId = applicationId;
            secret = applicationSecret;
            if (uuid == null) uuid = Guid.NewGuid().ToString();
        }

        public static string getAppId() { return appId; }

        public static string getUUID() { return uuid; }

        public static bool isAuthorized() { return authorized; }

        public static void resetAuthorization() { authorized = false; }

        public static string sign(string data)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret ?? ""), Encoding.UTF8.GetBytes(data)));
        }

        public static void authorize(string payload)
        {
            if (uuid == null) { Fail("payment_initialized", NotInitialized); return; }
            authorized = true;
            Reply("payment_initialized", Map());
        }

        public static void registerXuId(string xUser, string xApp)
        {
            if (!Authorized("registerXUserID")) return;
            xUserId = xUser;
            xAppId = xApp;
            Reply("registerXUserID", Map());
        }

        public static void queryXuid()
        {
            if (!Authorized("queryXUserId")) return;
            if (xUserId == null) Fail("queryXUserId", NoXuid);
            else Reply("queryXUserId", Map("x_uid", xUserId, "x_app_id", xAppId));
        }

        public static void queryXUserIdWithRetry(int retryCount) { queryXuid(); }

        public static void registerAge(bool isMinor, string birthDay)
        {
            const string method = "registerAge";
            if (!Authorized(method)) return;
            DateTime born;
            if (!DateTime.TryParseExact(birthDay, BirthdayFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out born) || born > DateTime.Today)
            {
                Fail(method, InvalidArgument);
                return;
            }
            int age = DateTime.Today.Year - born.Year;
            if (born > DateTime.Today.AddYears(-age)) age--;
            if (isMinor != age < 20) { Fail(method, AgeMismatch); return; }
            ageGroup = age < 16 ? 1 : age < 20 ? 2 : 3;
            birthday = birthDay;
            Reply(method, Map());
        }

        public static void verifyAge()
        {
            if (!Authorized("verifyAge")) return;
            int limit = MonthlyLimits[ageGroup];
            if (limit > 0 && SpentThisMonth() >= limit) Fail("verifyAge", LimitReached);
            else Reply("verifyAge", Map("age_group", ageGroup, "limit", limit, "birthday", birthday ?? ""));
        }

        public static void requestMigrationCode(int renew)
        {
            if (!Authorized("requestMigrationCode")) return;
            if (renew != 0 || migrationCode == null) migrationCode = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
            Reply("requestMigrationCode", Map("migration_code", migrationCode));
        }

        public static void registerMigrationPassword(string password)
        {
            if (!Authorized("registerMigrationPassword")) return;
            migrationPassword = password;
            Reply("registerMigrationPassword", Map());
        }

        public static void verifyMigrationCode(string code, string password)
        {
            const string method = "verifyMigrationCode";
            if (!Authorized(method)) return;
            if (migrationCode == null || code != migrationCode) Fail(method, UnknownMigration);
            else if (migrationPassword == null || password != migrationPassword) Fail(method, WrongPassword);
            else Reply(method, MigrationResult());
        }

        public static string[] getGoogleAccountNames()
        {
            return Device.GetProperty("google_accounts").EnumerateArray().Select(a => a.GetString()).ToArray();
        }

        public static void registerMigrationUserAccount(string account, string password)
        {
            const string method = "registerMigrationUserAccount";
            if (!Authorized(method)) return;
            if (!getGoogleAccountNames().Contains(account)) { Fail(method, InvalidArgument); return; }
            accounts[account] = password;
            Reply(method, Map());
        }

        public static void verifyMigrationUserAccount(string account, string password)
        {
            const string method = "verifyMigrationUserAccount";
            if (!Authorized(method)) return;
            string registered;
            if (!accounts.TryGetValue(account ?? "", out registered)) Fail(method, UnknownMigration);
            else if (password != registered) Fail(method, WrongPassword);
            else Reply(method, MigrationResult());
        }

        public static void requestMigration(string migrationToken)
        {
            if (!Authorized("requestMigration")) return;
            if (tokens.Remove(migrationToken)) Reply("requestMigration", Map());
            else Fail("requestMigration", BadToken);
        }

        public static void queryProductList()
        {
            if (!Authorized("queryForProductList")) return;
            var products = Catalogue.GetProperty("products").EnumerateArray().Select(p => Map(
                "product_id", p.GetProperty("id").GetString(), "name", p.GetProperty("name").GetString(),
                "price", p.GetProperty("price").GetInt32(), "gems", p.GetProperty("gems").GetInt32())).ToList();
            Reply("queryForProductList", Map("products", products));
        }

        public static void queryOrder(string productId)
        {
            const string method = "queryForOrder";
            if (!Authorized(method)) return;
            if (FindProduct(productId) == null) { Fail(method, UnknownProduct); return; }
            string purchaseId = "order-" + (++orderCount).ToString("D6");
            string receipt = JsonSerializer.Serialize(Map("orderId", purchaseId, "productId", productId,
                "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
            order = Map("purchase_id", purchaseId, "product_id", productId, "need_caution", ageGroup == 1 || ageGroup == 2,
                "receipt", receipt, "signature", sign(receipt));
            lastPaid = false;
            Reply(method, order);
        }

        public static void queryUnfinishedOrder()
        {
            if (!Authorized("queryUnfinishedOrder")) return;
            if (order == null) Fail("queryUnfinishedOrder", NoOrder);
            else Reply("queryUnfinishedOrder", order);
        }

        public static void submit(string purchaseId)
        {
            const string method = "purchase";
            if (!Authorized(method)) return;
            if (order == null || (string)order["purchase_id"] != purchaseId) Fail(method, NoOrder);
            else if (!Paid) Fail(method, Unpaid);
            else
            {
                Complete();
                Reply(method, Map("purchase_id", purchaseId));
            }
        }

        public static void confirmPurchaseTransaction()
        {
            if (!Authorized("confirmPurchaseTransaction")) return;
            Reply("confirmPurchaseTransaction", Map("status", lastPaid ? "true" : "false"));
        }

        /// <summary>Finishes an unfinished order whose payment the store took.</summary>
        public static void restoreOrder()
        {
            if (!Authorized("restoreOrder")) return;
            if (order != null && Paid) Complete();
            Reply("restoreOrder", Map());
        }

        public static void queryBalance(int days)
        {
            if (!Authorized("queryBalance")) return;
            int charge = Lots(days).Sum(l => l.gems);
            Reply("queryBalance", BalanceData(charge));
        }

        public static void queryBalanceList(int offset, int limit, int days)
        {
            if (!Authorized("queryBalanceUntilExpireDate")) return;
            Reply("queryBalanceUntilExpireDate", Page(Lots(days), offset, limit, "balances", l => Map(
                "amount_charge", l.gems.ToString(), "amount_free", "0", "expire_charge", l.expires.ToString(DateFormat), "expire_free", "")));
        }

        public static void queryTransactionHistory(int offset, int limit)
        {
            if (!Authorized("queryTransactionHistory")) return;
            Reply("queryTransactionHistory", Page(history, offset, limit, "transactions", h => Map(
                "purchase_id", h.purchaseId, "product_id", h.productId, "price", h.price, "gems", h.gems, "date", h.date.ToString(DateFormat))));
        }

        public static void queryCountry()
        {
            if (!Authorized("queryCountry")) return;
            Reply("queryCountry", Map("country_code", Device.GetProperty("country_code").GetString()));
        }

        public static bool isDeviceChanged() { return Device.GetProperty("changed").GetBoolean(); }

        public static bool isDeviceCompromised() { return Device.GetProperty("compromised").GetBoolean(); }

        public static void updateUserToken()
        {
            if (Authorized("updateUserToken")) Reply("updateUserToken", Map());
        }

        /// <summary>Whether buying the product would take this month's spending past the alert amount.</summary>
        public static void queryPurchaseAlert(string productId)
        {
            const string method = "queryPurchaseAlert";
            if (!Authorized(method)) return;
            JsonElement? product = FindProduct(productId);
            if (product == null) { Fail(method, UnknownProduct); return; }
            int price = product.Value.GetProperty("price").GetInt32(), spent = SpentThisMonth();
            Reply(method, Map("product_id", productId, "price", price, "spent", spent, "amount", alertAmount,
                "alert", alertAmount > 0 && spent + price > alertAmount));
        }

        public static void queryPurchaseAlertSetting()
        {
            if (Authorized("queryPurchaseAlertSetting")) Reply("queryPurchaseAlertSetting", Map("amount", alertAmount));
        }

        public static void updatePurchaseAlertSetting(string settingJson)
        {
            const string method = "updatePurchaseAlertSetting";
            if (!Authorized(method)) return;
            double amount = -1;
            try
            {
                using (JsonDocument setting = JsonDocument.Parse(settingJson))
                {
                    JsonElement value;
                    if (setting.RootElement.ValueKind == JsonValueKind.Object && setting.RootElement.TryGetProperty("amount", out value)
                        && value.ValueKind == JsonValueKind.Number) amount = value.GetDouble();
                }
            }
            catch (JsonException)
            {
            }
            if (amount < 0) { Fail(method, InvalidArgument); return; }
            alertAmount = amount;
            Reply(method, Map());
        }

        public static void queryTicketStatus()
        {
            if (Authorized("queryTicketStatus")) Reply("queryTicketStatus", Map("tickets", Catalogue.GetProperty("tickets")));
        }

        /// <summary>{"code":"…","description":"…"} for the code, from the catalogue's error table.</summary>
        public static string getError(int code) { return JsonSerializer.Serialize(Error(code)); }

        static JsonElement Catalogue
        {
            get
            {
                if (catalogue == null)
                {
                    catalogue = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Android", "payment_catalogue.json")));
                }
                return catalogue.RootElement;
            }
        }

        static JsonElement Device { get { return Catalogue.GetProperty("device"); } }

        static JsonElement? FindProduct(string productId)
        {
            foreach (JsonElement product in Catalogue.GetProperty("products").EnumerateArray())
            {
                if (product.GetProperty("id").GetString() == productId) return product;
            }
            return null;
        }

        /// <summary>Books the unfinished order as paid: a balance lot of its gems, a history entry.</summary>
        static void Complete()
        {
            string productId = (string)order["product_id"];
            JsonElement product = FindProduct(productId).Value;
            int gems = product.GetProperty("gems").GetInt32();
            lots.Add((gems, DateTime.Now.AddDays(Catalogue.GetProperty("balance_term_days").GetInt32())));
            history.Add(((string)order["purchase_id"], productId, product.GetProperty("price").GetInt32(), gems, DateTime.Now));
            order = null;
            lastPaid = true;
        }

        /// <summary>Unexpired lots; with days of 0 or more, only those expiring within that many days.</summary>
        static List<(int gems, DateTime expires)> Lots(int days)
        {
            DateTime now = DateTime.Now;
            return lots.Where(l => l.expires > now && (days < 0 || l.expires <= now.AddDays(days))).ToList();
        }

        static int SpentThisMonth()
        {
            DateTime now = DateTime.Now;
            return history.Where(h => h.date.Year == now.Year && h.date.Month == now.Month).Sum(h => h.price);
        }

        static Dictionary<string, object> BalanceData(int charge)
        {
            return Map("balance_charge_gem", charge.ToString(), "balance_free_gem", "0", "balance_total_gem", charge.ToString());
        }

        static Dictionary<string, object> MigrationResult()
        {
            string token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            Dictionary<string, object> data = BalanceData(Lots(-1).Sum(l => l.gems));
            data["migration_token"] = token;
            data["src_uuid"] = uuid;
            data["src_x_uid"] = xUserId ?? "";
            return data;
        }

        static Dictionary<string, object> Page<T>(List<T> all, int offset, int limit, string key, Func<T, object> entry)
        {
            return Map("offset", offset.ToString(), "limit", limit.ToString(), "has_next", offset + limit < all.Count,
                key, all.Skip(offset).Take(limit).Select(entry).ToList());
        }

        static Dictionary<string, object> Map(params object[] pairs)
        {
            var map = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2) map[(string)pairs[i]] = pairs[i + 1];
            return map;
        }

        static Dictionary<string, object> Error(int code)
        {
            JsonElement text;
            bool known = Catalogue.GetProperty("errors").TryGetProperty(code.ToString(), out text);
            return Map("code", code.ToString(), "description", known ? text.GetString() : "Unknown error");
        }

        /// <summary>False, after the failure reply, when the call comes before initialize or authorize.</summary>
        static bool Authorized(string method)
        {
            if (uuid == null) Fail(method, NotInitialized);
            else if (!authorized) Fail(method, NotAuthorized);
            return uuid != null && authorized;
        }

        static void Reply(string method, object data) { Send(method, "SUCCESS", data); }

        static void Fail(string method, int code) { Send(method, "FAILED", Error(code)); }

        static void Send(string method, string result, object data)
        {
            UnityPlayer.UnitySendMessage("GGLReceiver", method, JsonSerializer.Serialize(Map("RESULT", result, "DATA", data)));
        }
    }
}
