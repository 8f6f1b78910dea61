// Stand-in for the Java side of the keyword filter plugin
// (net.jalsato.gamelib.moderation.unity.UnityPluginKeywordFilter). There is no moderation
// server: the black and gray keyword lists and the restricted features come from
// keyword_lists.json beside it, and every reply goes to GGLKReceiver through UnitySendMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Android
{
    [JavaClass("net.jalsato.gamelib.moderation.unity.UnityPluginKeywordFilter")]
    internal sealed class UnityPluginKeywordFilter
    {
        const string ReceiverObject = "GGLKReceiver";

        internal const string CodeNotInitialized = "1001";
        internal const string CodeNotAuthorized = "1002";
        internal const string CodeNoXuid = "1003";
        internal const string CodeListUnavailable = "1004";
        internal const string CodeNotBase64 = "1005";

        static UnityPluginKeywordFilter instance = new UnityPluginKeywordFilter();

        string appId;
        string appSecret;
        string uuid;
        bool authorized;
        string xUid;
        string xAppId;
        bool cacheEnabled = true;
        List<string> blackWords;
        List<string> grayWords;
        Dictionary<string, bool> restricted = new Dictionary<string, bool>();

        public static UnityPluginKeywordFilter getInstance()
        {
            return instance;
        }

        static void ResetStandIn()
        {
            instance = new UnityPluginKeywordFilter();
        }

        public void initialize(Activity activity, string appid, string appsecret, HashMap configMap)
        {
            appId = appid;
            appSecret = appsecret;
            if (uuid == null)
            {
                uuid = Guid.NewGuid().ToString();
            }
        }

        public void authorize(string payload)
        {
            if (uuid == null)
            {
                Fail("keywordfilter_authorize", CodeNotInitialized, "initialize has not been called");
                return;
            }
            authorized = true;
            Reply("keywordfilter_authorize", new Dictionary<string, object> { ["app_id"] = appId, ["uuid"] = uuid });
        }

        public void registerXuid(string x_uid, string x_app_id)
        {
            if (!authorized)
            {
                Fail("keywordfilter_registerXUID", CodeNotAuthorized, "not authorized");
                return;
            }
            xUid = x_uid;
            xAppId = x_app_id;
            Reply("keywordfilter_registerXUID", Xuid());
        }

        public void queryXuid(int retryCount)
        {
            if (!authorized)
            {
                Fail("keywordfilter_queryXUID", CodeNotAuthorized, "not authorized");
                return;
            }
            if (xUid == null)
            {
                Fail("keywordfilter_queryXUID", CodeNoXuid, "no XUID registered");
                return;
            }
            Reply("keywordfilter_queryXUID", Xuid());
        }

        public void resetAuthorization()
        {
            authorized = false;
        }

        public bool isAuthorized()
        {
            return authorized;
        }

        public string getUuid()
        {
            return uuid;
        }

        public string sign(string input)
        {
            if (appSecret == null)
            {
                return null;
            }
            byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(appSecret), Encoding.UTF8.GetBytes(input));
            return Convert.ToBase64String(mac);
        }

        public void queryKeywordList()
        {
            if (!authorized)
            {
                Fail("keywordfilter_updateKeywordList", CodeNotAuthorized, "not authorized");
                return;
            }
            if (!Load())
            {
                Fail("keywordfilter_updateKeywordList", CodeListUnavailable, "keyword list could not be read");
                return;
            }
            Reply("keywordfilter_updateKeywordList", new Dictionary<string, object> { ["black_count"] = blackWords.Count, ["gray_count"] = grayWords.Count });
        }

        public void filterWithBase64EncodedString(string encoded)
        {
            if (!cacheEnabled && blackWords != null)
            {
                Load();
            }
            string text;
            try
            {
                text = Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
            }
            catch (FormatException)
            {
                Fail("keywordfilter_filter", CodeNotBase64, "text is not Base64");
                return;
            }
            int status = blackWords == null ? 3 : Holds(text, blackWords) ? 0 : Holds(text, grayWords) ? 1 : 2;
            Reply("keywordfilter_filter", new Dictionary<string, object> { ["filter_status"] = status });
        }

        public void setCacheEnabled(bool enabled)
        {
            cacheEnabled = enabled;
        }

        public bool isRestricted(string name)
        {
            bool value;
            return restricted.TryGetValue(name, out value) && value;
        }

        Dictionary<string, object> Xuid()
        {
            return new Dictionary<string, object> { ["x_uid"] = xUid, ["x_app_id"] = xAppId };
        }

        static bool Holds(string text, List<string> words)
        {
            return words.Exists(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Reads the lists and restrictions from the data file; false leaves the old ones.</summary>
        bool Load()
        {
            try
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Android", "keyword_lists.json");
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = doc.RootElement;
                    var black = new List<string>();
                    var gray = new List<string>();
                    var features = new Dictionary<string, bool>();
                    foreach (JsonElement word in root.GetProperty("black").EnumerateArray())
                    {
                        black.Add(word.GetString());
                    }
                    foreach (JsonElement word in root.GetProperty("gray").EnumerateArray())
                    {
                        gray.Add(word.GetString());
                    }
                    foreach (JsonProperty feature in root.GetProperty("restricted").EnumerateObject())
                    {
                        features[feature.Name] = feature.Value.GetBoolean();
                    }
                    blackWords = black;
                    grayWords = gray;
                    restricted = features;
                    return true;
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                return false;
            }
        }

        static void Reply(string method, Dictionary<string, object> data)
        {
            Send(method, "OK", data);
        }

        static void Fail(string method, string code, string description)
        {
            Send(method, "NG", new Dictionary<string, object> { ["code"] = code, ["description"] = description });
        }

        static void Send(string method, string result, Dictionary<string, object> data)
        {
            var message = new Dictionary<string, object> { ["RESULT"] = result, ["DATA"] = data };
            UnityPlayer.UnitySendMessage(ReceiverObject, method, JsonSerializer.Serialize(message));
        }
    }
}
