/*
 * Routes replies from native code back to C# handlers. A caller registers a success handler and an
 * error handler and gets a fresh GUID, then sends that GUID with its native request. The reply
 * string later passed to callback names the GUID, so the matching pair is looked up, the right
 * handler runs, and the entry is dropped. Pending pairs live in the dictionary of the single
 * instance, which is created on first use of Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace AtlasNS
{
	public class AtlasCallbacker : MonoBehaviour
	{	
		static AtlasCallbacker _instance = null;
		/// <summary>
		/// Creates a GameObject carrying this component on first access. DontDestroyOnLoad keeps
		/// it, and its pending callbacks, alive across scene loads.
		/// </summary>
		public static AtlasCallbacker Instance {
			get {
				if(_instance == null) {
					GameObject gameObject = new GameObject("AtlasCallbacker");
					DontDestroyOnLoad(gameObject);
					_instance = gameObject.AddComponent<AtlasCallbacker>();
					if (Debug.isDebugBuild) Debug.Log("AtlasCallbacker created");
				}
				return _instance;
			}
		}

		public string registerCallback (string name, Action<string> onSuccess, Action<string, string> onError)
		{
			string guid = System.Guid.NewGuid().ToString();
			_callbacks.Add(guid, new CallbackPair(name, onSuccess, onError));
			if (Debug.isDebugBuild) Debug.Log("Atlas registered callback with guid=" + guid + ",name=" + name);
			return guid;
		}
		
		/// <summary>
		/// Expects fields joined by ##: the guid, the type, then either a payload for success or an
		/// error code and optional message for error. For example, "g1##error##500##timeout" calls
		/// onError("500", "timeout"). A message with fewer than two fields, or an unknown guid,
		/// returns early and leaves the table untouched.
		/// </summary>
		public void callback (string unityMessage)
		{
			AtlasData data = new AtlasData(unityMessage);
			if (2 > data.Length) {
				if (Debug.isDebugBuild) Debug.Log("Invalid Atlas callback message.");
				return;
			}
			string guid = data[0]; 
			if (!_callbacks.ContainsKey(guid)) {
				if (Debug.isDebugBuild) Debug.Log("Callback with guid=" + guid + " not found.");
				return;
			}
			CallbackPair callback = _callbacks[guid];
			
			string messageType = data[1];
			if (MESSAGE_TYPE_SUCCESS == messageType) {
				if (callback.onSuccess == null) {
					if (Debug.isDebugBuild) Debug.Log("Atlas onSuccess callback not specified for guid=" + guid);
				} else {
					string str = (data.Length < 3) ? string.Empty : data[2];
					if (Debug.isDebugBuild) Debug.Log("Atlas callback " + callback.name + " success: " + str);
					callback.onSuccess(str);
				}
			} else if (MESSAGE_TYPE_ERROR == messageType) {
				if (callback.onError == null) {
					if (Debug.isDebugBuild) Debug.Log("Atlas onError callback not specified for guid=" + guid);
				} else if (3 > data.Length) {
					if (Debug.isDebugBuild) Debug.Log("Invalid Atlas error callback message.");
				} else {
					string errcode = data[2];
					string str = (data.Length < 4) ? string.Empty : data[3];
					if (Debug.isDebugBuild) Debug.Log("Atlas callback " + callback.name + " failed: " + errcode + " " + str);
					callback.onError (errcode, str);
				}
			} else {
				if (Debug.isDebugBuild) Debug.Log("Unknown callback type " + messageType);
			}
			
			// This runs after any dispatch attempt, including a missing handler or an unknown
			// type, so each GUID is answered at most once.
			_callbacks.Remove(guid);
			if (Debug.isDebugBuild) Debug.Log("Callback with guid=" + guid + " removed from callback table");
		}
		
		Dictionary<string, CallbackPair> _callbacks = new Dictionary<string, CallbackPair>();
		
		internal struct CallbackPair {
			public string name;
			public Action<string> onSuccess;
			public Action<string, string> onError;
			
			public CallbackPair(string callbackName, Action<string> success, Action<string, string> error) {
				this.name = callbackName;
				this.onSuccess = success;
				this.onError = error;
			}
		}
		
		public const string MESSAGE_TYPE_SUCCESS = "success";
		public const string MESSAGE_TYPE_ERROR = "error";
	}
}
