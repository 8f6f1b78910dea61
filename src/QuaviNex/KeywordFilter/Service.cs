/*
 * Static C# front end to an Android keyword-filter library reached through JNI. Each native step
 * looks up the library instance via getInstance on GGL_LIBRARY_IF_CLASS and calls one Java method.
 * On other platforms that step is skipped, and methods return false, null or true as written.
 * Asynchronous operations first register a named success/failure pair on Receiver and then call
 * Java; the result arrives later through the Receiver method of the same name. Synchronous queries
 * return the Java value directly. Failure payloads are JSON whose code and description are decoded
 * by getErrorCode and getErrorDescription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GGLVendor;

namespace QuaviNex.KeywordFilter
{
    public class Service : MonoBehaviour
    {
        /// <summary>
        /// Fully qualified Java class whose static getInstance supplies the object every native
        /// call goes through.
        /// </summary>
        public static readonly string GGL_LIBRARY_IF_CLASS = "net.jalsato.gamelib.moderation.unity.UnityPluginKeywordFilter";

        private const string VERSION = "1.2.4";

        public static string Version()
        {
            return VERSION;
        }

        public const string RestrictionNameChat = "chat";

        /// <summary>
        /// Both fields are reassigned inside using blocks on each call and disposed when the block
        /// ends. They carry no usable state from one call to the next.
        /// </summary>
        private static AndroidJavaClass gameLibIf         = null;
        private static AndroidJavaObject _gameLibObj      = null;

        /// <summary>
        /// Returns true on every platform; nothing from the Java initialize call feeds the result.
        /// </summary>
        public static bool InitializeService(string appid, string appsecret, Dictionary<string, string> config)
        {
            Debug.Log(">>> InitializeService : " + appid);

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        using (AndroidJavaClass  UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        using (AndroidJavaObject activity    = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                        using (AndroidJavaObject configMap   = new AndroidJavaObject("java.util.HashMap")) {
                            // Looks up HashMap.put once. Each config pair is then wrapped as two
                            // Java Strings and inserted with a raw JNI call that reuses the same
                            // two-slot argument array.
                            IntPtr mapPut = AndroidJNIHelper.GetMethodID(configMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
                            object[] args = new object[2];

                            foreach (KeyValuePair<string, string> config_data in config) {
                                using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", config_data.Key))
                                using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", config_data.Value)) {
                                    args[0] = k;
                                    args[1] = v;
                                    // The C# wrappers for key and value are disposed after each
                                    // put.
                                    AndroidJNI.CallObjectMethod(configMap.GetRawObject(), mapPut, AndroidJNIHelper.CreateJNIArgArray(args));
                                }
                            }

                            // Java initialize receives the current Unity activity, the app id and
                            // secret, and the filled map.
                            _gameLibObj.Call("initialize", activity, appid, appsecret, configMap);
                        }
                    }
                }
            }

            return true;
        }

        public static void Authorize(string payload, Action onSuccess, Action<int, string> onFailure)
        {
            Debug.Log(">>> Authorize : " + payload);

            // The success handler ignores its payload. The failure handler decodes the error JSON
            // into a numeric code and a description.
            Receiver.Instance.SetCallback(
                "keywordfilter_authorize",
                (msg) => {
                    Debug.Log(">>>>  Authorize#onSuccess");
                    if (onSuccess != null) {
                        onSuccess();
                    }
                },
                (error) => {
                    Debug.Log(">>>>  Authorize#onFailure");
                    if (onFailure != null) {
                        onFailure(getErrorCode(error), getErrorDescription(error));
                    }
                }
            );

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log("----- authorize is going to call-----");
                        _gameLibObj.Call("authorize", payload);
                    }
                }
            }
        }

        public static void RegisterXUID(string x_uid, string x_app_id, Action onSuccess, Action<int, string> onFailure)
        {
            Debug.Log(">>> RegisterXUID : " + x_uid + ", " + x_app_id);

            // Registered before the Java call so that the reply under "keywordfilter_registerXUID"
            // finds this pair.
            Receiver.Instance.SetCallback(
                "keywordfilter_registerXUID",
                (dummy) => {
                    Debug.Log(">>>> RegisterXUID#onSuccess");
                    if (onSuccess != null) {
                        onSuccess();
                    }
                },
                (error) => {
                    Debug.Log(">>>> RegisterXUID#onFailure");
                    if (onFailure != null) {
                        onFailure(getErrorCode(error), getErrorDescription(error));
                    }
                }
            );

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log("----- registerXuid is going to call-----");
                        _gameLibObj.Call("registerXuid", x_uid, x_app_id);
                    }
                }
            }
        }

        /// <summary>
        /// retryCount defaults to 4 and is passed to queryXuid unchanged.
        /// </summary>
        public static void QueryXUID(Action<string, string> onSuccess, Action<int, string> onFailure, int retryCount = 4)
        {
            Debug.Log(">>> QueryXUID : " + retryCount);

            Receiver.Instance.SetCallback(
                "keywordfilter_queryXUID",
                (json) => {
                    Debug.Log(">>>> QueryXUID#onSuccess : [" + json + "]");
                    if (onSuccess != null) {
                        // The success payload is decoded here. A missing x_uid or x_app_id, or a
                        // non-string value, reaches onSuccess as null.
                        var data = MiniJSON.JsonDecode(json) as Hashtable;
                        string x_uid       = data["x_uid"] as string;
                        string x_app_id    = data["x_app_id"] as string;
                        onSuccess(x_uid, x_app_id);
                    }
                },
                (error) => {
                    Debug.Log(">>>> QueryXUID#onFailure");
                    if (onFailure != null) {
                        onFailure(getErrorCode(error), getErrorDescription(error));
                    }
                }
            );

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log("----- queryXuid is going to call-----");
                        _gameLibObj.Call("queryXuid", retryCount);
                    }
                }
            }
        }

        public static void ResetAuthorization()
        {
            Debug.Log(">>> ResetAuthorization");

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        _gameLibObj.Call("resetAuthorization");
                    }
                }
            }
        }

        public static bool isAuthorized()
        {
            Debug.Log(">>> isAuthorized");

            // Stays false off Android.
            bool isAuthorized = false;

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        isAuthorized = _gameLibObj.Call<bool>("isAuthorized");
                    }
                }
            }

            return isAuthorized;
        }

        public static string GetUUID()
        {
            Debug.Log(">>> GetUUID");

            // Stays null off Android.
            string uuid = null;

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        uuid = _gameLibObj.Call<string>("getUuid");
                    }
                }
            }

            return uuid;
        }

        public static string Sign(string input)
        {
            Debug.Log(">>> Sign");

            // Null off Android; otherwise whatever Java sign returns for the input.
            string output = null;

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        output = _gameLibObj.Call<string>("sign", input);
                    }
                }
            }

            return output;
        }

        public static void Filter(string targetString, Action<Result> onCompleted)
        {
            Debug.Log(">>> Filter : " + targetString);

            // Only a success handler is registered, so the failure slot is null. A non-OK result
            // is therefore dropped by Receiver, and onCompleted is not called for it.
            Receiver.Instance.SetCallback(
                "keywordfilter_filter",
                (json) => {
                    Debug.Log(">>>> Filter#onComplete : [" + json + "]");

                    if (onCompleted != null) {
                        var data   = MiniJSON.JsonDecode(json) as Hashtable;
                        // The decoded value is unboxed as double and then truncated to int.
                        // Unboxing the boxed double straight to int would throw.
                        int status = (int)(double)data["filter_status"];
                        Debug.Log(">>> status : " + status);

                        // Maps the status code: 0 gives BLACK, 1 gives GRAY, 2 gives OK, and any
                        // other value, such as 3, stays ERROR.
                        Result r = Result.ERROR;
                        if (status == 0) {
                            r = Result.BLACK;
                        }
                        else if (status == 1) {
                            r = Result.GRAY;
                        }
                        else if (status == 2) {
                            r = Result.OK;
                        }
                        onCompleted(r);
                    }
                }
            );

            if (Application.platform == RuntimePlatform.Android) {
                // The text is sent as Base64 of its UTF-8 bytes. For example, "hi" becomes bytes
                // 0x68 0x69 and is sent as "aGk=".
                byte[] b = System.Text.Encoding.UTF8.GetBytes(targetString);
                string encodedString = System.Convert.ToBase64String(b);

                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log("----- filter is going to call-----");
                        _gameLibObj.Call("filterWithBase64EncodedString", encodedString);
                    }
                }
            }
        }

        public static void UpdateKeywordList(Action onSuccess, Action<int, string> onFailed)
        {
            Debug.Log(">>> UpdateKeywordList");

            // The reply comes back under "keywordfilter_updateKeywordList", although the Java
            // method called below is queryKeywordList.
            Receiver.Instance.SetCallback(
                "keywordfilter_updateKeywordList",
                (json) => {
                    Debug.Log(">>>> UpdateKeywordList#onSuccess");
                    if (onSuccess != null) {
                        onSuccess();
                    }
                },
                (json) => {
                    Debug.Log(">>>> UpdateKeywordList#onFailed [" + json + "]");
                    if (onFailed != null) {
                        onFailed(getErrorCode(json), getErrorDescription(json));
                    }
                }
            );

            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log("----- queryKeywordList is going to call-----");
                        _gameLibObj.Call("queryKeywordList");
                    }
                }
            }
        }

        public static void SetCacheEnabled(bool enabled)
        {
            Debug.Log(">>> SetCacheEnabled");

            // Does nothing off Android.
            if (Application.platform == RuntimePlatform.Android) {
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        _gameLibObj.Call("setCacheEnabled", enabled);
                    }
                }
            }
        }

        /// <summary>
        /// The restriction name defaults to "chat"; off Android the result is always false.
        /// </summary>
        public static bool isRestricted(string restrictionName=RestrictionNameChat)
        {
            Debug.Log(">>> isRestricted");

            bool restricted = false;

            if (Application.platform == RuntimePlatform.Android) {

                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        restricted = _gameLibObj.Call<bool>("isRestricted", restrictionName);
                    }
                }
            }
            
            return restricted;
        }

        /// <summary>
        /// The code is read as a string and converted with Convert.ToInt32. "401" gives 401. A
        /// missing key gives null, which converts to 0, and non-numeric text throws
        /// FormatException.
        /// </summary>
        private static int getErrorCode(string error)
        {
            var data = MiniJSON.JsonDecode(error) as Hashtable;
            string codeString = data["code"] as string;
            int code = Convert.ToInt32(codeString);
            return code;
        }

        private static string getErrorDescription(string error)
        {
            // A missing or non-string description yields null.
            var data = MiniJSON.JsonDecode(error) as Hashtable;
            string description = data["description"] as string;
            return description;
        }
    }
}
