/*
 * Holds three gem balances (charged, free and total) taken from JSON. Each is kept as the raw
 * string found under its key and converted to int by the inherited convertToInt only when its
 * getter is called.
 */
using UnityEngine;
using System.Collections;

using GGLVendor;

namespace QuaviNex
{
    public class Balance : PluginObjectBase
    {
        private const string KEY_CHARGE = "balance_charge_gem";
        private const string KEY_FREE   = "balance_free_gem";
        private const string KEY_TOTAL  = "balance_total_gem";

        private string mCharge;
        private string mFree;
        private string mTotal;

        public Balance ()
        {
            mCharge = string.Empty;
            mFree   = string.Empty;
            mTotal  = string.Empty;
        }

        public Balance (string json)
        {
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;
            // Each value is cast with "as string", so a missing key or a non-string value, such as
            // a decoded JSON number, stores null.
            mCharge = mJsonData[KEY_CHARGE] as string;
            mFree   = mJsonData[KEY_FREE]   as string;
            mTotal  = mJsonData[KEY_TOTAL]  as string;
        }

        public int getCharge()
        {
            return convertToInt(mCharge);
        }

        public int getFree()
        {
            return convertToInt(mFree);
        }

        public int getTotal()
        {
            return convertToInt(mTotal);
        }
    }
}
