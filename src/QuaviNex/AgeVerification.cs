/*
 * Holds one age record decoded from JSON. The JSON constructor parses the string with MiniJSON
 * into the inherited mJsonData table and copies the group, birthday and limit into fields, which
 * the getters return as they are. The parameterless constructor gives group 0, an empty birthday
 * and a limit of 0.
 */
using UnityEngine;
using System.Collections;

using GGLVendor;

namespace QuaviNex
{
	public class AgeVerification : PluginObjectBase
	{
        /// <summary>
        /// Named group values; 0 matches the group the parameterless constructor sets.
        /// </summary>
        public const int AGE_GROUP_UNSUBMITTED = 0;
        public const int AGE_GROUP_MINOR_JUNIOR = 1;
        public const int AGE_GROUP_MINOR_SENIOR = 2;
        public const int AGE_GROUP_ADULT = 3;

        private const string KEY_GROUP    = "age_group";
        private const string KEY_BIRTHDAY = "birthday";
        private const string KEY_LIMIT    = "limit";

        private int    mAgeGroup;
        private string mBirthday;
        private double mLimit;

        public AgeVerification ()
        {
            mAgeGroup = 0;
            mBirthday = string.Empty;
            mLimit    = 0;
        }

        public AgeVerification (string json)
        {
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;

            if( Debug.isDebugBuild )
            {
                Debug.Log(">>>> [C# layer] AgeVerification json[" + json + "]");
            }

            mAgeGroup = readAsInt(KEY_GROUP);
            // The birthday is read with an "as string" cast, so a missing key or a non-string
            // value stores null, not the empty string the default constructor uses.
            mBirthday = mJsonData[KEY_BIRTHDAY] as string;
            mLimit    = readAsDouble(KEY_LIMIT);
        }

        public int getGroup()
        {
            return mAgeGroup;
        }

        public string getBirthday()
        {
            return mBirthday;
        }

        public double getLimit()
        {
            return mLimit;
        }
	}
}
