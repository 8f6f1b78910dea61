// Job 51 and the reply reading the payment jobs rest on: GGLReceiver's dispatch, MiniJSON, and
// the balance sums of BalanceList.
using System.Collections;
using System.Collections.Generic;
using GGLVendor;
using QuaviNex;
using UnityEngine;
using Xunit;

namespace Tests.SDK
{
    /// <summary>
    /// Each test starts from the engine reset done by the SdkTest constructor, and drives replies
    /// either through SdkTest's frame helpers or by sending a message straight to GGLReceiver's
    /// game object.
    /// </summary>
    public class PaymentReplyTests : SdkTest
    {
        /// <summary>
        /// Two queryCountry calls are queued before any frame runs, so the test shows which
        /// registered handler the replies of one type are given to.
        /// </summary>
        [Fact]
        public void AReplyReachesTheLatestHandlersOfItsType()
        {
            Payment.initialize("app-1", "secret-1", new Dictionary<string, string>());
            // Reply runs the frame that delivers the authorize reply, so only the two country
            // replies are pending when the next frame runs.
            Reply<bool>(ok => Payment.authorize("player-1", () => ok(true), null));
            var first = new List<string>();
            var second = new List<string>();
#pragma warning disable 612
            Payment.queryCountry(first.Add, null);
            Payment.queryCountry(second.Add, null);
#pragma warning restore 612
            // One frame delivers both queued replies.
            EngineHost.Frame();
            Assert.Empty(first);
            // The later handler replaced the earlier one, so both replies reach it and the first
            // list gets none.
            Assert.Equal(new[] { "JP", "JP" }, second);
        }

        /// <summary>
        /// The three cases are a lowercase RESULT value, text that is not JSON, and a well-formed
        /// reply whose type has no registered handler.
        /// </summary>
        [Theory]
        [InlineData("queryBalance", "{\"RESULT\":\"success\",\"DATA\":{}}", "[Error] failed to call callback due to no result")]
        [InlineData("queryBalance", "RESULT=SUCCESS", "[Error] failed to call callback due to no result")]
        [InlineData("forceCommit", "{\"RESULT\":\"SUCCESS\",\"DATA\":{}}", "[Error] Callback Not Found: forceCommit")]
        public void AReplyWithAnUnknownResultNonJsonTextOrNoHandlerIsLoggedAndDropped(string type, string reply, string error)
        {
            int calls = 0;
            // No frame runs in this test, so queryBalance's own reply never arrives, and the
            // counter only moves if the hand-sent message reaches a handler.
            Payment.queryBalance(balance => calls++, (code, text) => calls++);
            // SendMessage calls the receiver method named by type with the reply text as its
            // argument.
            GGLReceiver.Receiver.gameObject.SendMessage(type, reply);
            Assert.Equal(0, calls);
            Assert.Contains(EngineHost.Logs, line => line.StartsWith(error));
        }

        /// <summary>
        /// The decoded tree holds numbers as double, arrays as ArrayList and objects as Hashtable,
        /// and encoding it gives the exact input back: -2 stays "-2", the quote, backslash and
        /// newline escapes come out the same, and the empty object stays {}.
        /// </summary>
        [Fact]
        public void MiniJsonRoundTripsItsKinds()
        {
            const string text = "{\"a\":[1.5,-2,\"q\\\"\\\\\\n\",true,false,null,{}]}";
            object decoded = MiniJSON.JsonDecode(text);
            Assert.Equal(1.5, ((ArrayList)((Hashtable)decoded)["a"])[0]);
            Assert.Equal(text, MiniJSON.JsonEncode(decoded));
        }

        /// <summary>
        /// The cases are null, empty text, an unclosed object, a trailing comma, text after a
        /// complete value, and a bare word; each gives null and none throws.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("{\"a\":1")]
        [InlineData("[1,]")]
        [InlineData("{\"a\":1} x")]
        [InlineData("yes")]
        public void MiniJsonGivesNullForTextThatIsNotJson(string text)
        {
            Assert.Null(MiniJSON.JsonDecode(text));
        }

        [Fact]
        public void BalanceListSumsTheChargeAndFreeOfItsEntries()
        {
            // Amounts arrive as JSON strings and are summed as numbers: entry 0 is 100 + 20 = 120,
            // and the list total adds 50 + 0 more for 170.
            var list = new BalanceList("{\"offset\":\"0\",\"limit\":\"2\",\"has_next\":false,\"balances\":[" +
                "{\"amount_charge\":\"100\",\"amount_free\":\"20\"},{\"amount_charge\":\"50\",\"amount_free\":\"0\"}]}");
            Assert.Equal(120, list.getBalances()[0].getTotal());
            Assert.Equal(170, list.getTotalBalance());
        }
    }
}
