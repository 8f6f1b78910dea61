/*
 * Exposes the SDK as static calls that each forward unchanged to AtlasImpl, which relays them to a
 * Java plugin class. Callbacks are optional, and a failure callback receives an error code and
 * then a message.
 */
using UnityEngine;
using System;

namespace AtlasNS
{
	public class Atlas
	{
		public static void initialize (string appId, string consumerSecret, string store = null)
		{
			AtlasImpl.initialize(appId, consumerSecret, store);
		}

		public static bool isInitialized ()
		{
			return AtlasImpl.isInitialized();
		}
		
		public static void setBaseUrl (string url)
		{
			AtlasImpl.setBaseUrl(url);
		}

		public static DeviceInfo getDeviceInfo ()
		{
			return AtlasImpl.getDeviceInfo();
		}

		public static void sendInitialInfo (Action success = null, Action<string, string> failure = null)
		{
			AtlasImpl.sendInitialInfo(success, failure);
		}

		public static void sendDeviceInfo (string userId, Action success = null, Action<string, string> failure = null)
		{
			AtlasImpl.sendDeviceInfo(userId, success, failure);
		}

		public const string SDK_VERSION = "1.0.5";

		/// <summary>
		/// Store identifier strings. STORE_GOOGLE is also what getDeviceInfo reports when the
		/// plugin returns no device info.
		/// </summary>
		public const string STORE_APPLE = "apple";
		public const string STORE_GOOGLE = "google";
		public const string STORE_AMAZON = "amazon";
		public const string STORE_KDDI = "kddi";
	}
}
