using System;
using System.Collections;
using UnityEngine;
using GGLVendor;

namespace QuaviNex
{
	/// <summary>
	/// Base class for plugin objects.
	/// </summary>
	public class PluginObjectBase
	{
		protected Hashtable mJsonData = new Hashtable ();

		/// <summary>
		/// Initializes a new instance of the <see cref="QuaviNex.PluginObjectBase"/> class.
		/// </summary>
		public PluginObjectBase () {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuaviNex.PluginObjectBase"/> class.
		/// </summary>
		/// <param name="json">Parse the plugin object from JSON.</param>
		public PluginObjectBase (string json) {
			mJsonData = MiniJSON.JsonDecode (json) as Hashtable;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QuaviNex.PluginObjectBase"/> class.
		/// </summary>
		/// <param name="jsonData">JSON data.</param>
		public PluginObjectBase (Hashtable jsonData) {
			mJsonData = jsonData;
		}

		/// <summary>
		/// Convert this instance to JSON string.
		/// </summary>
		/// <returns>The JSO string.</returns>
		public string toJsonString () {
			string result = MiniJSON.JsonEncode (mJsonData);
			return result;
		}

		/// <summary>
		/// Reads as int.
		/// </summary>
		/// <returns>The as int.</returns>
		/// <param name="str">String.</param>
		protected int readAsInt (string str) {
			try {
				if (mJsonData.Contains (str)) {
					return (int)(double)mJsonData [str];
				}
				return 0;
			} catch (System.InvalidCastException e) {
				// To handle invalid json. str number cast to string
				if (mJsonData [str].GetType () == typeof(string)) {
					return convertToInt(mJsonData [str] as string);
				}
				return 0;
			}
		}

		/// <summary>
		/// Reads as double.
		/// </summary>
		/// <returns>The as double.</returns>
		/// <param name="str">String.</param>
		protected double readAsDouble (string str) {
			try {
				if (mJsonData.Contains (str)) {
					return (double)mJsonData [str];
				}
				return 0;
			} catch (System.InvalidCastException e) {
				// To handle invalid json. str number cast to string
				if (mJsonData [str].GetType () == typeof(string)) {
					return convertToDouble(mJsonData [str] as string);
				}
				return 0;
			}
		}

		/// <summary>
		/// Reads as string.
		/// </summary>
		/// <returns>The as string.</returns>
		/// <param name="str">String.</param>
		protected string readAsString (string str) {
			try {
				if (mJsonData.Contains (str)) {
					double val = (double)mJsonData [str];
					return val.ToString ();
				}
				return string.Empty;
			} catch (System.InvalidCastException e) {
				// A text value is read as it is; other values give an empty string.
				return mJsonData [str] as string ?? string.Empty;
			}
		}

		protected int convertToInt (string str) {
			int result;
			if (Int32.TryParse (str, out result)) {
				return result;
			} else {
				return 0;
			}
		}

		protected double convertToDouble (string str) {
			double result;
			if (Double.TryParse (str, out result)) {
				return result;
			} else {
				return 0;
			}
		}

		protected string optString (string key, string defaultValue = "") {
			if (mJsonData != null && mJsonData.ContainsKey (key)) {
				try {
					return mJsonData[key] as string;
				} catch (Exception e) {
				}
			}
			return defaultValue;
		}

		protected double optDouble (string key, double defaultValue = 0) {
			if (mJsonData != null && mJsonData.ContainsKey (key)) {
				try {
					return (double)mJsonData [key];
				} catch (Exception e) {
					if (Debug.isDebugBuild) {
						Debug.Log ("Cast key=" + key + " to double failed: " + mJsonData [key] + " type=" + mJsonData[key].GetType().Name);
					}
				}
			}
			return defaultValue;
		}

		protected int optInt (string key, int defaultValue = 0) {
			if (mJsonData != null && mJsonData.ContainsKey (key)) {
				try {
					return (int)((double)mJsonData [key]);
				} catch (Exception e) {
					if (Debug.isDebugBuild) {
						Debug.Log ("Cast key=" + key + " to int failed: " + mJsonData [key] + " type=" + mJsonData[key].GetType().Name);
					}
				}
			}
			return defaultValue;
		}

		protected bool optBool (string key, bool defaultValue = false) {
			if (mJsonData != null && mJsonData.ContainsKey (key)) {
				try {
					return (bool)mJsonData [key];
				} catch (Exception e) {
					if (Debug.isDebugBuild) {
						Debug.Log ("Cast key=" + key + " to bool failed: " + mJsonData [key] + " type=" + mJsonData[key].GetType().Name);
					}
				}
			}
			return defaultValue;
		}
	}
}
