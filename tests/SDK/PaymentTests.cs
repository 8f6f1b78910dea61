// Jobs 39-50: the payment SDK's calls as a game makes them, answered by the payment plugin
// stand-in through GGLReceiver on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Android;
using GGLVendor;
using QuaviNex;
using UnityEngine;
using Xunit;

namespace Tests.SDK
{
    /// <summary>
    /// Each payment call registers its handlers and answers on a later frame, so the tests wrap
    /// calls in Reply or Refused, which run that frame and hand back what the success or failure
    /// handler received.
    /// </summary>
    public class PaymentTests : SdkTest
    {
        /// <summary>
        /// Most payment calls refuse with 1002 until authorize has succeeded, so tests that need an
        /// authorized player begin here.
        /// </summary>
        static void Authorized()
        {
            Payment.initialize("app-1", "secret-1", new Dictionary<string, string> { { "env", "test" } });
            Reply<bool>(ok => Payment.authorize("player-1", () => ok(true), null));
        }

        /// <summary>
        /// Re-encodes the reply with toJsonString and decodes it with MiniJSON, so numbers come
        /// back as double, lists as ArrayList and objects as Hashtable.
        /// </summary>
        static object Field(PluginObjectBase reply, string key)
        {
            return ((Hashtable)MiniJSON.JsonDecode(reply.toJsonString()))[key];
        }

        /// <summary>
        /// Exposes readAsString, which PluginObjectBase keeps for its subclasses, so the test can
        /// call it directly.
        /// </summary>
        class Fields : PluginObjectBase
        {
            public Fields(string json) : base(json) { }
            public string Text(string key) { return readAsString(key); }
        }

        /// <summary>
        /// Each step runs its own frame, and submit only succeeds once UnityPluginPayment.Paid is
        /// set; otherwise it refuses with 3001, as AnUnpaidPurchaseIsRefusedAndNotConfirmed shows.
        /// </summary>
        static Order Buy(string productId)
        {
            Order order = Reply<Order>(ok => Payment.queryOrder(productId, ok, null, null));
            Reply<bool>(ok => Payment.submit(order, () => ok(true), null));
            return order;
        }

        [Fact]
        public void InitializeGivesTheAppIdAndTheDeviceUuid()
        {
            Assert.Equal("1.5.8", Payment.SDKVersion());
            Payment.initialize("app-1", "secret-1", new Dictionary<string, string>());
            Assert.Equal("app-1", Payment.getAppId());
            // The UUID only has to parse as a Guid, because its value differs from run to run.
            Assert.True(Guid.TryParse(Payment.getUUID(), out _));
        }

        [Fact]
        public void AuthorizeAnswersOnTheNextFrameAndResetAuthorizationUndoesIt()
        {
            // Before initialize, authorize fails with 1001, and the failure also arrives on the
            // frame.
            Assert.Equal((1001, "Not initialized"), Refused(no => Payment.authorize("player-1", null, no)));
            Payment.initialize("app-1", "secret-1", new Dictionary<string, string>());
            bool done = false;
            Payment.authorize("player-1", () => done = true, null);
            // The success handler has not run yet because the reply is only delivered by the
            // frame.
            Assert.False(done);
            EngineHost.Frame();
            Assert.True(done);
            Assert.True(Payment.isAuthorized());
            Payment.resetAuthorization();
            Assert.False(Payment.isAuthorized());
            // After resetAuthorization, calls that need an authorized player refuse with 1002
            // again.
            Assert.Equal((1002, "Not authorized"), Refused(no => Payment.verifyAge(null, no)));
        }

        [Fact]
        public void SignIsTheMacOfTheDataUnderTheSecret()
        {
            Payment.initialize("app-1", "secret-1", new Dictionary<string, string>());
            // The expected value is HMAC-SHA256 keyed with the UTF-8 app secret over the UTF-8
            // data, then Base64-encoded.
            byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes("secret-1"), Encoding.UTF8.GetBytes("amount=120"));
            Assert.Equal(Convert.ToBase64String(mac), Payment.sign("amount=120"));
        }

        [Fact]
        public void RegisteredXuidIsQueriedWithAndWithoutRetry()
        {
            Authorized();
            // queryXuid refuses with 1004 until registerXuId has run.
            Assert.Equal((1004, "X user id is not registered"), Refused(no => Payment.queryXuid(null, no)));
            Reply<bool>(ok => Payment.registerXuId("x-1", "xapp-1", () => ok(true), null));
            Assert.Equal("x-1", Field(Reply<Xuid>(ok => Payment.queryXuid(ok, null)), "x_uid"));
            // The retry variant returns the same registered record; here it is given a retry count
            // of 2.
            Assert.Equal("xapp-1", Field(Reply<Xuid>(ok => Payment.queryXUserIdWithRetry(ok, null, 2)), "x_app_id"));
        }

        [Fact]
        public void RegisteredAgeIsVerifiedWithItsGroupAndLimit()
        {
            Authorized();
            // With the flag true, registerAge refuses with 3004 when the birthday is many years
            // older than fifteen.
            Assert.Equal((3004, "Age does not match the birthday"), Refused(no => Payment.registerAge(true, "19900101", null, no)));
            // A birthday exactly fifteen years ago in yyyyMMdd form is accepted.
            string birthday = DateTime.Today.AddYears(-15).ToString("yyyyMMdd");
            Reply<bool>(ok => Payment.registerAge(true, birthday, () => ok(true), null));
            AgeVerification age = Reply<AgeVerification>(ok => Payment.verifyAge(ok, null));
            // A fifteen-year-old falls in AGE_GROUP_MINOR_JUNIOR with a limit of 5000, and the
            // birthday comes back as it was given.
            Assert.Equal((AgeVerification.AGE_GROUP_MINOR_JUNIOR, birthday, 5000.0), (age.getGroup(), age.getBirthday(), age.getLimit()));
        }

        [Fact]
        public void PluginObjectsReadTextAsItIsAndNumbersAsDigits()
        {
            var fields = new Fields("{\"name\":\"gem pack\",\"count\":12}");
            // readAsString gives text unchanged and gives the JSON number 12 as its digits "12".
            Assert.Equal(("gem pack", "12"), (fields.Text("name"), fields.Text("count")));
        }

        [Fact]
        public void MigrationByCodeRefusesAWrongPasswordAndTakesItsTokenOnce()
        {
            Authorized();
            string code = Reply<string>(ok => Payment.requestMigrationCode(1, ok, null));
            // Asking again with argument 0 returns the code already issued instead of a new one.
            Assert.Equal(code, Reply<string>(ok => Payment.requestMigrationCode(0, ok, null)));
            Reply<bool>(ok => Payment.registerMigrationPassword("pw-1", () => ok(true), null));
            // A wrong password gives 2001 and does not use up the code, because the right password
            // is accepted afterwards.
            Assert.Equal((2001, "Wrong password"), Refused(no => Payment.verifyMigrationCode(code, "pw-2", null, no)));
            MigrationCodeVerifyResult result = Reply<MigrationCodeVerifyResult>(ok => Payment.verifyMigrationCode(code, "pw-1", ok, null));
            // The verify result names this device's UUID as the source.
            Assert.Equal(Payment.getUUID(), result.sourceUUID);
            Reply<bool>(ok => Payment.requestMigration(result, () => ok(true), null));
            // The migration token works once; using the same result again gives 2003.
            Assert.Equal((2003, "Migration token is invalid or used"), Refused(no => Payment.requestMigration(result, null, no)));
        }

        [Fact]
        public void MigrationByAccountUsesADeviceAccount()
        {
            Authorized();
            // The plugin reports two account names for the device, and the test migrates with the
            // second.
            string[] accounts = Payment.getGoogleAccountNames();
            Assert.Equal(new[] { "player@example.com", "player.sub@example.com" }, accounts);
            Reply<bool>(ok => Payment.registerMigrationUserAccount(accounts[1], "pw-1", () => ok(true), null));
            MigrationVerifyResult result = Reply<MigrationVerifyResult>(ok => Payment.verifyMigrationUserAccount(accounts[1], "pw-1", ok, null));
            Reply<bool>(ok => Payment.requestMigration(result, () => ok(true), null));
        }

        [Fact]
        public void OrdersAreMadeForListedProductsByIdOrByProduct()
        {
            Authorized();
            // Before any order exists, queryUnfinishedOrder refuses with 3002.
            Assert.Equal((3002, "No such unfinished order"), Refused(no => Payment.queryUnfinishedOrder(null, no)));
            ProductList list = Reply<ProductList>(ok => Payment.queryProductList(ok, null));
            // The list holds three products, and index 1 is gem_550.
            Assert.Equal((3, "gem_550"), (list.getProductCount(), list.getProduct(1).getProductId()));
            Order byId = Reply<Order>(ok => Payment.queryOrder("gem_100", ok, null, null));
            Order byProduct = Reply<Order>(ok => Payment.queryOrder(list.getProduct(1), ok, null, null));
            Assert.Equal(("gem_100", "gem_550"), (byId.getProductId(), byProduct.getProductId()));
            // Each queryOrder call opens a new purchase with its own id.
            Assert.NotEqual(byId.getPurchaseId(), byProduct.getPurchaseId());
            Assert.False(byProduct.getNeedCaution());
            // The order's signature equals Payment.sign over its receipt, so it uses the same HMAC
            // as SignIsTheMacOfTheDataUnderTheSecret.
            Assert.Equal(Payment.sign(byProduct.getReceipt()), byProduct.getSignature());
            // The most recent order, byProduct, is the one reported as unfinished.
            Assert.Equal(byProduct.getPurchaseId(), Reply<Order>(ok => Payment.queryUnfinishedOrder(ok, null)).getPurchaseId());
        }

        [Fact]
        public void AnUnlistedProductIdFailsAtOnceWithoutANativeCall()
        {
            Authorized();
            // The product list is fetched first so the SDK can tell that gem_999 is not listed.
            Reply<ProductList>(ok => Payment.queryProductList(ok, null));
            var failures = new List<(int, string)>();
            // The failure handler runs during the call itself, before any frame.
            Payment.queryOrder("gem_999", null, (code, text) => failures.Add((code, text)), null);
            Assert.Equal(new[] { (17213, "ProductIdentifier is invalid") }, failures);
            EngineHost.Frame();
            // The extra frame adds no second failure, so no native reply follows the refusal.
            Assert.Single(failures);
        }

        [Fact]
        public void AMinorsOrderGoesToTheNeedCautionHandler()
        {
            Authorized();
            // Seventeen years ago, given in yyyy-MM-dd form, is also accepted by registerAge.
            Reply<bool>(ok => Payment.registerAge(true, DateTime.Today.AddYears(-17).ToString("yyyy-MM-dd"), () => ok(true), null));
            Reply<ProductList>(ok => Payment.queryProductList(ok, null));
            bool plain = false;
            // Reply's handler is passed as the fourth argument, which receives the order for a
            // minor, while the second argument's handler is never called.
            Order order = Reply<Order>(ok => Payment.queryOrder("gem_100", o => plain = true, null, ok));
            Assert.True(order.getNeedCaution());
            Assert.False(plain);
        }

        [Fact]
        public void AnUnpaidPurchaseIsRefusedAndNotConfirmed()
        {
            Authorized();
            Reply<ProductList>(ok => Payment.queryProductList(ok, null));
            Order order = Reply<Order>(ok => Payment.queryOrder("gem_100", ok, null, null));
            // Without UnityPluginPayment.Paid, submit refuses with 3001.
            Assert.Equal((3001, "Payment was not completed"), Refused(no => Payment.submit(order, null, no)));
            Assert.False(Reply<bool>(ok => Payment.confirmPurchaseTransaction(ok, null)));
            Reply<bool>(ok => Payment.restoreOrder(() => ok(true), null));
            // restoreOrder still succeeds, but nothing was credited, so the balance total is 0.
            Assert.Equal(0, Reply<Balance>(ok => Payment.queryBalance(ok, null)).getTotal());
        }

        [Fact]
        public void PaidPurchasesShowInTheBalanceItsPagesTheHistoryAndAMigration()
        {
            Authorized();
            Reply<ProductList>(ok => Payment.queryProductList(ok, null));
            // With Paid set, every submit after this succeeds.
            UnityPluginPayment.Paid = true;
            Order first = Buy("gem_100");
            Buy("gem_550");
            Buy("gem_1200");
            Assert.True(Reply<bool>(ok => Payment.confirmPurchaseTransaction(ok, null)));
            Balance balance = Reply<Balance>(ok => Payment.queryBalance(ok, null));
            // The three purchases credit 100 + 550 + 1200 = 1850, all as charge and none as free.
            Assert.Equal((1850, 1850, 0), (balance.getTotal(), balance.getCharge(), balance.getFree()));
            BalanceList page = Reply<BalanceList>(ok => Payment.queryBalanceList(ok, null, 0, 1));
            // Offset 0 with limit 1 holds only the first purchase's 100, and more entries remain.
            Assert.Equal((true, 0, 1, 100), (page.hasMore(), page.getOffset(), page.getLimit(), page.getTotalBalance()));
            page = Reply<BalanceList>(ok => Payment.queryBalanceList(ok, null, 1, 2));
            // Offset 1 with limit 2 holds 550 + 1200 = 1750 and reaches the end of the list.
            Assert.Equal((false, 1, 2, 1750), (page.hasMore(), page.getOffset(), page.getLimit(), page.getTotalBalance()));
            ArrayList history = (ArrayList)Field(Reply<TransactionHistory>(ok => Payment.queryTransactionHistory(ok, null, 0, 10)), "transactions");
            // The history lists the purchases in buying order, so the first purchase is at index
            // 0.
            Assert.Equal((3, first.getPurchaseId()), (history.Count, ((Hashtable)history[0])["purchase_id"]));
            string code = Reply<string>(ok => Payment.requestMigrationCode(1, ok, null));
            Reply<bool>(ok => Payment.registerMigrationPassword("pw-1", () => ok(true), null));
            MigrationCodeVerifyResult result = Reply<MigrationCodeVerifyResult>(ok => Payment.verifyMigrationCode(code, "pw-1", ok, null));
            // The migration result carries the whole balance, 1850, along with a non-empty token.
            Assert.Equal(1850, result.balance.getTotal());
            Assert.False(string.IsNullOrEmpty(result.migrationToken));
        }

        [Fact]
        public void CountryDeviceFactsAndUserTokenComeFromThePlugin()
        {
            Authorized();
#pragma warning disable 612
            Assert.Equal("JP", Reply<string>(ok => Payment.queryCountry(ok, null)));
#pragma warning restore 612
            // The plugin reports the device as neither changed nor compromised.
            Assert.False(Payment.isDeviceChanged());
            Assert.False(Payment.isDeviceCompromised());
            Reply<bool>(ok => Payment.updateUserToken(() => ok(true), null));
        }

        [Fact]
        public void PurchaseAlertFollowsTheSavedSettingAndTicketsAreListed()
        {
            Authorized();
            // A negative alert amount is refused with 1003.
            Assert.Equal((1003, "Invalid argument"), Refused(no => Payment.updatePurchaseAlertSetting(new PurchaseAlertSetting("{\"amount\":-1}"), null, no)));
            Reply<bool>(ok => Payment.updatePurchaseAlertSetting(new PurchaseAlertSetting("{\"amount\":500}"), () => ok(true), null));
            // The saved 500 comes back as the double 500.0 because Field decodes with MiniJSON.
            Assert.Equal(500.0, Field(Reply<PurchaseAlertSetting>(ok => Payment.queryPurchaseAlertSetting(ok, null)), "amount"));
            ProductList list = Reply<ProductList>(ok => Payment.queryProductList(ok, null));
            PurchaseAlert alert = Reply<PurchaseAlert>(ok => Payment.queryPurchaseAlert(list.getProduct(1), ok, null));
            // gem_550 is priced at 600 in the alert, above the saved 500, and the alert flag is
            // true.
            Assert.Equal((600.0, true), (Field(alert, "price"), Field(alert, "alert")));
            List<Ticket> tickets = Reply<List<Ticket>>(ok => Payment.queryTicketStatus(ok, null));
            // Exactly one ticket is listed.
            Assert.Equal("welcome_pack", Field(Assert.Single(tickets), "ticket_id"));
        }

        [Fact]
        public void GetErrorGivesTheCodesDescription()
        {
            PaymentError error = Payment.getError(3001);
            // getError needs no initialize, and it reports the code as the string "3001".
            Assert.Equal(("3001", "Payment was not completed"), (Field(error, "code"), Field(error, "description")));
        }
    }
}
