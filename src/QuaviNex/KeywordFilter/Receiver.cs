/*
 * Routes results to C# callbacks registered by name. Callers store a success/failure pair with
 * SetCallback. Each public keywordfilter_* method takes a message string and forwards it to
 * ProcessCallback under its own name. ProcessCallback decodes RESULT and DATA and runs one handler
 * of the stored pair. One Receiver lives on a GameObject named GGLKReceiver that persists across
 * scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GGLVendor;

namespace QuaviNex.KeywordFilter
{
    public class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Maps a callback name to a two-slot array: index 0 is the success handler and index 1 is
        /// the failure handler. Either slot may be null.
        /// </summary>
        private Dictionary<string, System.Action<string>[]> _cbTable = new Dictionary<string, System.Action<string>[]>();
        private static Receiver _instance = null;
        public static Receiver Instance {
            get {
                // The first access creates the GameObject, keeps it across scene loads and
                // attaches the component. Later accesses return that same component.
                if (_instance == null) {
                    GameObject go = new GameObject("GGLKReceiver");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Receiver>();
                    return _instance;
                }
                return _instance;
            }
        }

        public void SetCallback(string callbackname, System.Action<string> onSuccess, System.Action<string> onFailed = null)
        {
            System.Action<string>[] callbackArray = new System.Action<string>[] {onSuccess, onFailed};
            // Registering a name again replaces the earlier pair, so only the latest caller for
            // that name is notified.
            if (_cbTable.ContainsKey(callbackname)) {
                _cbTable.Remove(callbackname);
            }
            _cbTable.Add(callbackname, callbackArray);
        }

        private void ProcessCallback(string name, string json)
        {
            Debug.Log(">>> " + name + " json : " + json);

            System.Action<string>[] callback = null;

            var param = MiniJSON.JsonDecode(json) as Hashtable;
            var result = param["RESULT"] as string;
            var data   = param["DATA"]   as Hashtable;
            string dataJson = string.Empty;

            if (data != null) {
                // Encode は DATA キーに値が存在する場合のみ行う
                dataJson = MiniJSON.JsonEncode(data);
            }

            // Find callback
            if (_cbTable.TryGetValue(name, out callback)) {
                // Only the exact string "OK" counts as success. Any other RESULT, including a
                // missing one, goes to the failure slot. Both handlers receive DATA re-encoded as
                // JSON, or an empty string when DATA is absent or not an object. A name with no
                // registered pair is only logged.
                if (result == "OK") {
                    if (callback[0] != null) {
                        callback[0](dataJson);
                    }
                }
                else {
                    if (callback[1] != null) {
                        callback[1](dataJson);
                    }
                }
            }
        }

        public void keywordfilter_authorize(string msg)
        {
            ProcessCallback("keywordfilter_authorize", msg);
        }

        public void keywordfilter_registerXUID(string msg)
        {
            ProcessCallback("keywordfilter_registerXUID", msg);
        }

        public void keywordfilter_queryXUID(string msg)
        {
            ProcessCallback("keywordfilter_queryXUID", msg);
        }

        public void keywordfilter_updateKeywordList(string msg)
        {
            ProcessCallback("keywordfilter_updateKeywordList", msg);
        }

        public void keywordfilter_filter(string msg)
        {
            ProcessCallback("keywordfilter_filter", msg);
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
