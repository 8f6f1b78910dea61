/*
 * Holds device details read from the plugin. The constructor fixes the values, and getters are the
 * only way to read them.
 */
using UnityEngine;

namespace AtlasNS
{
	public class DeviceInfo
	{	
		public DeviceInfo(string appId, string undi, string store, bool compromised)
		{
			_appId = appId;
			_undi = undi;
			_store = store;
			_compromised = compromised;
		}
		
		public string getAppId() {
			return _appId;
		}
		
		public string getUndi() {
			return _undi;
		}
		
		public string getStore() {
			return _store;
		}
		
		public bool isCompromised() {
			return _compromised;
		}

		string _appId;
		string _undi;
		string _store;
		bool _compromised;
	}
}
