/*
 * Splits a callback message on ## into fields and keeps empty ones. Reading past the end yields an
 * empty string instead of throwing.
 */
using UnityEngine;
using System;

namespace AtlasNS
{
	public class AtlasData
	{
		public AtlasData (string str)
		{
			_data = str.Split (DELIM , StringSplitOptions.None);
		}
		
		public string this [int index] {
			get { 
				if (_data == null || index >= _data.Length) return string.Empty;
				return _data[index];
			}
		}
		
		public int Length {
			get { return (_data == null)? 0 : _data.Length; }
		}
		
		string[] _data;
		public readonly string[] DELIM = {"##"};
	}
}
