// Jobs 52-54: the keyword filter SDK's calls, answered by its plugin stand-in through
// GGLKReceiver on the next frame, and skipped off Android.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using QuaviNex.KeywordFilter;
using UnityEngine;
using Xunit;

namespace Tests.SDK
{
    public class KeywordFilterTests : SdkTest
    {
        static void Authorized()
        {
            Assert.True(Service.InitializeService("app-1", "secret-1", new Dictionary<string, string> { { "env", "test" } }));
            // Authorize answers through its success handler; the error handler is null, as a
            // refusal is not expected here.
            Reply<bool>(ok => Service.Authorize("player-1", () => ok(true), null));
        }

        [Fact]
        public void AuthorizeNeedsInitializeServiceAndThenOpensTheUserCalls()
        {
            Assert.Equal("1.2.4", Service.Version());
            // Authorize before InitializeService is refused with code 1001.
            Assert.Equal((1001, "initialize has not been called"), Refused(no => Service.Authorize("player-1", null, no)));
            Authorized();
            Assert.True(Service.isAuthorized());
            Assert.True(Guid.TryParse(Service.GetUUID(), out _));
            // Sign is expected to be the Base64 HMAC-SHA256 of the text, keyed with the secret
            // passed to InitializeService.
            byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes("secret-1"), Encoding.UTF8.GetBytes("hello"));
            Assert.Equal(Convert.ToBase64String(mac), Service.Sign("hello"));
            // Querying before any RegisterXUID is refused with 1003.
            Assert.Equal((1003, "no XUID registered"), Refused(no => Service.QueryXUID(null, no)));
            Reply<bool>(ok => Service.RegisterXUID("x-1", "xapp-1", () => ok(true), null));
            Assert.Equal(("x-1", "xapp-1"), Reply<(string, string)>(ok => Service.QueryXUID((xUid, xAppId) => ok((xUid, xAppId)), null)));
            // Resetting clears the authorization that Authorized set up.
            Service.ResetAuthorization();
            Assert.False(Service.isAuthorized());
        }

        [Theory]
        [InlineData(true, "this is a SCAM", Result.BLACK)]
        [InlineData(true, "お前はばかだ", Result.GRAY)]
        [InlineData(true, "good game", Result.OK)]
        [InlineData(false, "good game", Result.ERROR)]
        public void FilterGivesTheVerdictOfTheLoadedLists(bool loaded, string text, Result verdict)
        {
            Authorized();
            // Without UpdateKeywordList even clean text gives ERROR, so a real verdict needs the
            // lists loaded.
            if (loaded) Reply<bool>(ok => Service.UpdateKeywordList(() => ok(true), null));
            Assert.Equal(verdict, Reply<Result>(ok => Service.Filter(text, ok)));
        }

        [Fact]
        public void UpdatedListsBringTheRestrictionsAndKeepFilteringWithTheCacheOff()
        {
            // Before authorization the list update is refused with 1002.
            Assert.Equal((1002, "not authorized"), Refused(no => Service.UpdateKeywordList(null, no)));
            Authorized();
            Assert.False(Service.isRestricted("trade"));
            Reply<bool>(ok => Service.UpdateKeywordList(() => ok(true), null));
            // The restriction on trade arrives with the updated lists, while isRestricted with no
            // argument stays false.
            Assert.True(Service.isRestricted("trade"));
            Assert.False(Service.isRestricted());
            Service.SetCacheEnabled(false);
            // With the cache off, filtering still uses the lists loaded above.
            Assert.Equal(Result.BLACK, Reply<Result>(ok => Service.Filter("fraud", ok)));
        }

        [Fact]
        public void OffAndroidEveryCallSkipsTheNativeSide()
        {
            Authorized();
            Reply<bool>(ok => Service.UpdateKeywordList(() => ok(true), null));
            // From here every call runs as on iPhone, after a full setup on Android.
            EngineHost.SetPlatform(RuntimePlatform.IPhonePlayer);
            int replies = 0;
            // InitializeService still returns true off Android.
            Assert.True(Service.InitializeService("app-2", "secret-2", null));
            Service.Authorize("player-2", () => replies++, (code, text) => replies++);
            Service.RegisterXUID("x-2", "xapp-2", () => replies++, (code, text) => replies++);
            Service.QueryXUID((xUid, xAppId) => replies++, (code, text) => replies++);
            Service.UpdateKeywordList(() => replies++, (code, text) => replies++);
            Service.Filter(null, verdict => replies++);
            Service.SetCacheEnabled(false);
            Service.ResetAuthorization();
            EngineHost.Frame();
            // Even after a frame no success or error handler has fired, including Filter's with
            // null text.
            Assert.Equal(0, replies);
            // The queries give false or null, although the lists with the trade restriction were
            // loaded earlier.
            Assert.Equal((false, null, null, false), (Service.isAuthorized(), Service.GetUUID(), Service.Sign("hello"), Service.isRestricted("trade")));
            EngineHost.SetPlatform(RuntimePlatform.Android);
            // Back on Android the earlier authorization still holds, so the ResetAuthorization
            // above did not reach it.
            Assert.True(Service.isAuthorized());
        }
    }
}
