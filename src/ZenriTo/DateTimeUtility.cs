/*
 * Converts between DateTime values, or strings DateTime.Parse can read, and whole seconds counted
 * from the epoch that GetUnixEpoch builds. It also formats such second counts back into date and
 * time strings. Both directions measure from that same epoch value, so changing GetUnixEpoch
 * shifts every result.
 */
using System;
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// <para>日付と時刻を表現する機能を提供する、構造体DateTimeの拡張</para>
    /// </summary>
    public class DateTimeUtility
    {
        /// <summary>
        /// <para>Unix元期からの現在時刻の秒数取得</para>
        /// </summary>
        /// <returns>今日までのUnix元期での秒数</returns>
        public static int GetUnixTimeStampNow()
        {
            // DateTime subtraction ignores Kind, so UTC is used here to keep the count on the same
            // clock as the epoch instead of shifted by the local offset.
            DateTime now = DateTime.UtcNow;
            return GetUnixTimeStamp(now);
        }

        /// <summary>
        /// <para>Unix元期から指定日時までの秒数取得</para>
        /// </summary>
        /// <param name="dateTime">指定日時</param>
        /// <returns>今日までのUnix元期での秒数</returns>
        public static int GetUnixTimeStamp(DateTime dateTime)
        {
            DateTime unixEpoch = GetUnixEpoch();

            // The cast truncates toward zero, so an input 1.9 seconds after the epoch gives 1.
            return (int)(dateTime.Subtract(unixEpoch).TotalSeconds);
        }

        /// <summary>
        /// <para>Unix元期から指定日時までの秒数取得</para>
        /// </summary>
        /// <param name="dateTimeStr">指定日時(文字列型で使用)</param>
        /// <returns>今日までのUnix元期での秒数</returns>
        public static int GetUnixTimeStamp(string dateTimeStr)
        {
            DateTime unixEpoch = GetUnixEpoch();

            // DateTime.Parse reads the text with the current culture and throws FormatException
            // when it cannot; the parsed value is then measured exactly like the DateTime
            // overload.
            return (int)(DateTime.Parse(dateTimeStr).Subtract(unixEpoch).TotalSeconds);
        }

        /// <summary>
        /// <para>Unix元期の取得</para>
        /// </summary>
        /// <returns>タイマー機能で処理する中での計算基準</returns>
        public static DateTime GetUnixEpoch()
        {
            // Built with Kind Unspecified; every conversion in this class adds seconds to, or
            // subtracts from, this value directly.
            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return unixEpoch;
        }

        /// <summary>
        /// <para>Unix元期からの秒数から日付と時間を取得</para>
        /// </summary>
        /// <param name="time">Unix元期からの秒数</param>
        /// <returns>日付と時間</returns>
        public static string GetDateTimeString(int time)
        {
            // Each half recomputes the epoch offset separately, and the halves are joined by a
            // single space.
            return GetDateString(time) + " " + GetTimeString(time);
        }

        /// <summary>
        /// <para>Unix元期からの秒数から日付取得</para>
        /// </summary>
        /// <param name="time">Unix元期からの秒数</param>
        /// <returns>日付</returns>
        public static string GetDateString(int time)
        {
            // Negative counts step back before the epoch; no time-zone conversion happens before
            // formatting.
            DateTime unixEpoch = GetUnixEpoch().AddSeconds(time);
            return unixEpoch.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// <para>Unix元期からの秒数から時間取得</para>
        /// </summary>
        /// <param name="time">Unix元期からの秒数</param>
        /// <returns>時間</returns>
        public static string GetTimeString(int time)
        {
            DateTime unixEpoch = GetUnixEpoch().AddSeconds(time);
            // Only the time of day is formatted, in 24-hour form, so whole days drop out: 90061
            // seconds (one day, one hour, one minute, one second) gives "01:01:01".
            return unixEpoch.ToString("HH:mm:ss");
        }
    }
}
