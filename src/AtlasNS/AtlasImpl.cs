/*
 * Performs the Java side of each SDK call on Android. Every call opens a fresh handle to the
 * plugin class, invokes a static method of the same name with the given arguments, and disposes
 * the handle. Asynchronous calls first register their handlers with AtlasCallbacker and pass the
 * resulting GUID as the last argument, so the plugin's reply can be routed back.
 */
using UnityEngine;
using System;

namespace AtlasNS
{
	internal class AtlasImpl
	{
		public static void initialize (string appId, string consumerSecret, string store)
		{
			// Passes the current activity, read from the player's static field, as the first
			// argument, ahead of the caller's values.
			using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
					callStaticVoidMethod("initialize", activity, appId, consumerSecret, store);
				}
			}
		}
		
		public static bool isInitialized ()
		{
			bool initialized = callStaticMethod(false, "isInitialized");
			return initialized;
		}
		
		public static void setBaseUrl (string baseUrl)
		{
			callStaticVoidMethod("setBaseUrl", baseUrl);
		}

		public static DeviceInfo getDeviceInfo ()
		{
			// A using block on a null reference skips disposal, so a null result falls through to
			// the default below.
			using (AndroidJavaObject jInfo = callStaticMethod<AndroidJavaObject>(null, "getDeviceInfo")) {
				if (jInfo != null) {
					string appId = jInfo.Call<string>("getAppId");
					string undi = jInfo.Call<string>("getUndi");
					string store = jInfo.Call<string>("getStore");
					bool compromised = jInfo.Call<bool>("isCompromised");
					return new DeviceInfo(appId, undi, store, compromised);
				}
			}
			// This fallback applies when the plugin returns no object: empty id and undi, store
			// STORE_GOOGLE, not compromised.
			return new DeviceInfo(string.Empty, string.Empty, Atlas.STORE_GOOGLE, false);
		}
		
		public static void sendInitialInfo ( Action onSuccess, Action<string, string> onError)
		{
			// The wrappers drop the success payload and tolerate null handlers. Registration
			// happens before the Java call, so the GUID is already in the table when the reply
			// arrives.
			string callbackGuid = AtlasCallbacker.Instance.registerCallback("sendInitialInfo", delegate (string str) {
					if (onSuccess != null) {
						onSuccess();
					}
				}, delegate(string code, string message) {
					if (onError != null) {
						onError(code, message);
					}
				});
			
			callStaticVoidMethod("sendInitialInfo", callbackGuid);
		}
		
		public static void sendDeviceInfo (string userId, Action onSuccess, Action<string, string> onError)
		{
			string callbackGuid = AtlasCallbacker.Instance.registerCallback("sendDeviceInfo", delegate (string str) {
					if (onSuccess != null) {
						onSuccess();
					}
				}, delegate(string code, string message) {
					if (onError != null) {
						onError(code, message);
					}
				});
			
			callStaticVoidMethod("sendDeviceInfo", userId, callbackGuid);
		}
		
		static void callStaticVoidMethod(string method, params object[] args)
		{
			using(AndroidJavaClass cls_Atlas = new AndroidJavaClass(ATLAS_PLUGIN_CLASS)) {
				cls_Atlas.CallStatic(method, args);
			}
			if (Debug.isDebugBuild) Debug.Log("Atlas " + method + " called in java");
		}

		static T callStaticMethod<T>(T defaultReturnValue, string method, params object[] args)
		{
			T retVal = defaultReturnValue;
			using(AndroidJavaClass cls_Atlas = new AndroidJavaClass(ATLAS_PLUGIN_CLASS)) {
				retVal = cls_Atlas.CallStatic<T>(method, args);
			}
			if (Debug.isDebugBuild) Debug.Log("Atlas " + method + " called in java");
			return retVal;
		}
		
		const string ATLAS_PLUGIN_CLASS = "net.gree.atlas.unity.AtlasUnityPlugin";
	}
}
