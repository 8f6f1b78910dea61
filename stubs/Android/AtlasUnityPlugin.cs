// Stand-in for the Java side of the Atlas plugin (net.gree.atlas.unity.AtlasUnityPlugin) and of
// the device it reads. No server is contacted: a send answers AtlasCallbacker.callback with
// "guid##success##<what would be sent>" or "guid##error##<code>##<message>" through
// UnitySendMessage. The device has one id for the whole run and is not compromised.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Android
{
    [JavaClass("net.gree.atlas.unity.AtlasUnityPlugin")]
    internal static class AtlasUnityPlugin
    {
        internal const string CodeNotInitialized = "2001";
        internal const string CodeNoBaseUrl = "2002";
        internal const string CodeNoUserId = "2003";

        static readonly string undi = Guid.NewGuid().ToString("N");

        static DeviceInfo device;
        static string baseUrl;

        /// <summary>What the plugin reports about the device.</summary>
        internal sealed class DeviceInfo
        {
            readonly string appId;
            readonly string store;

            public DeviceInfo(string appId, string store)
            {
                this.appId = appId;
                this.store = store;
            }

            public string getAppId() { return appId; }

            public string getUndi() { return undi; }

            public string getStore() { return store; }

            public bool isCompromised() { return false; }
        }

        static void ResetStandIn()
        {
            device = null;
            baseUrl = null;
        }

        public static void initialize(Activity activity, string appId, string consumerSecret, string store)
        {
            device = new DeviceInfo(appId, store ?? "google");
        }

        public static bool isInitialized()
        {
            return device != null;
        }

        public static void setBaseUrl(string url)
        {
            baseUrl = url;
        }

        public static DeviceInfo getDeviceInfo()
        {
            return device;
        }

        public static void sendInitialInfo(string guid)
        {
            Send(guid, null);
        }

        public static void sendDeviceInfo(string userId, string guid)
        {
            if (device != null && !string.IsNullOrEmpty(baseUrl) && string.IsNullOrEmpty(userId))
            {
                Answer(guid + "##error##" + CodeNoUserId + "##user id is empty");
                return;
            }
            Send(guid, userId);
        }

        static void Send(string guid, string userId)
        {
            if (device == null)
            {
                Answer(guid + "##error##" + CodeNotInitialized + "##Atlas is not initialized");
                return;
            }
            if (string.IsNullOrEmpty(baseUrl))
            {
                Answer(guid + "##error##" + CodeNoBaseUrl + "##base URL is not set");
                return;
            }
            var sent = new Dictionary<string, object>
            {
                ["base_url"] = baseUrl,
                ["app_id"] = device.getAppId(),
                ["undi"] = undi,
                ["store"] = device.getStore(),
            };
            if (userId != null)
            {
                sent["user_id"] = userId;
            }
            Answer(guid + "##success##" + JsonSerializer.Serialize(sent));
        }

        static void Answer(string message)
        {
            UnityPlayer.UnitySendMessage("AtlasCallbacker", "callback", message);
        }
    }
}
