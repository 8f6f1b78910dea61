// Jobs 55-56: the Atlas SDK's calls, answered by its plugin stand-in through AtlasCallbacker on
// the next frame.
using System.Collections.Generic;
using AtlasNS;
using UnityEngine;
using Xunit;

namespace Tests.SDK
{
    public class AtlasTests : SdkTest
    {
        [Fact]
        public void DeviceInfoComesFromThePluginOnceInitializedElseTheFallback()
        {
            Assert.False(Atlas.isInitialized());
            DeviceInfo fallback = Atlas.getDeviceInfo();
            // Before initialize the fallback gives empty app id and undi, the Google store and no
            // compromise.
            Assert.Equal(("", "", Atlas.STORE_GOOGLE, false), (fallback.getAppId(), fallback.getUndi(), fallback.getStore(), fallback.isCompromised()));
            Atlas.initialize("app-1", "secret-1", Atlas.STORE_AMAZON);
            Assert.True(Atlas.isInitialized());
            DeviceInfo info = Atlas.getDeviceInfo();
            // After initialize the given app id and store come back, with a 32-character undi.
            Assert.Equal(("app-1", Atlas.STORE_AMAZON, 32), (info.getAppId(), info.getStore(), info.getUndi().Length));
        }

        [Fact]
        public void SendsAnswerTheirOwnHandlersWithSuccessOrTheErrorCodeAndMessage()
        {
            var seen = new List<string>();
            Atlas.initialize("app-1", "secret-1");
            Atlas.sendInitialInfo(() => seen.Add("too early"), (code, text) => seen.Add(code + " " + text));
            // This frame delivers the refusal of the send made before any base URL was set, hence
            // code 2002 first in the expected list.
            EngineHost.Frame();
            Atlas.setBaseUrl("http://localhost/atlas");
            Atlas.sendInitialInfo(() => seen.Add("initial"), (code, text) => seen.Add(code + " " + text));
            // An empty user id is refused with 2003.
            Atlas.sendDeviceInfo("", () => seen.Add("no user"), (code, text) => seen.Add(code + " " + text));
            Atlas.sendDeviceInfo("user-1", () => seen.Add("device"));
            EngineHost.Frame();
            // The three later answers all arrive in one frame, in the order of their sends.
            Assert.Equal(new[] { "2002 base URL is not set", "initial", "2003 user id is empty", "device" }, seen);
        }

        [Fact]
        public void AGuidFiresOnceAndAReplyWithAnUnknownGuidOrNoTypeIsIgnored()
        {
            var seen = new List<string>();
            AtlasCallbacker callbacker = AtlasCallbacker.Instance;
            string guid = callbacker.registerCallback("test", text => seen.Add("ok " + text), (code, text) => seen.Add(code + " " + text));
            callbacker.callback("unknown-guid##success##x");
            // A bare guid with no type fires nothing and keeps the callback registered, as the
            // error reply below still reaches it.
            callbacker.callback(guid);
            callbacker.callback(guid + "##error##500##timeout");
            // Once the error has fired the guid is dropped, so this late success is ignored.
            callbacker.callback(guid + "##success##late");
            Assert.Equal(new[] { "500 timeout" }, seen);
        }

        [Theory]
        [InlineData("##success", "ok ")]
        [InlineData("##success##a##b", "ok a")]
        [InlineData("##error####no code", " no code")]
        public void AReplyIsSplitAtItsMarks(string reply, string expected)
        {
            var seen = new List<string>();
            AtlasCallbacker callbacker = AtlasCallbacker.Instance;
            string guid = callbacker.registerCallback("test", text => seen.Add("ok " + text), (code, text) => seen.Add(code + " " + text));
            callbacker.callback(guid + reply);
            Assert.Equal(new[] { expected }, seen);
        }
    }
}
