/*
 * Turns the gap between the local clock and a deadline into display text and TimeSpans. The text
 * can be remaining days, hours, minutes or seconds in Japanese, a clock-style format within one
 * day, or dotted hours, minutes, seconds and hundredths. Every remaining-time helper goes through
 * CalcTimeSpan, so the deadline is read as local time.
 */
using System;
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// タイマー機能を提供するクラス
    /// </summary>
    public static class TimerUtility
    {
        /// <summary>
        /// イベントの開始日時・制限日時から、DateTime型で日数・
        /// 時間・分を表す形式の日数で表現する
        /// </summary>
        /// <param name="limitTime">制限時間(DateTimeオブジェクトで指定)</param>
        /// <returns>string型の、日数で残り時間を表現する形式を返す</returns>
        public static string GetRemainDayOrTime(DateTime limitTime)
        {
            // Positive while limitTime is in the future; once it has passed, every component is
            // zero or negative and the result falls through to "終了".
            TimeSpan remain = CalcTimeSpan(limitTime);

            int days = remain.Days;
            int hours = remain.Hours;
            int minutes = remain.Minutes;
            int seconds = remain.Seconds;

            // 60秒以上ある場合でも、シーン遷移までに内部的に更新されないので
            // 59秒以下時間情報は正常な値が入らない
            if (minutes == 59)
            {
                // Trace for 1 h 59 m 30 s: hours becomes 2 and minutes -1, so the shown minutes+1
                // is 0 and the text is "あと2時間0分".
                minutes = -1;
                hours++;
            }

            string resultTimeStr = string.Empty;

            if (days > 0)
            {
                // Days are shown one higher, so 1 day 5 hours gives "あと2日".
                resultTimeStr = "あと" + (days + 1) + "日";
            }
            else if (hours > 0)
            {
                // Minutes are likewise shown one higher, so 2 h 10 m 30 s gives "あと2時間11分".
                resultTimeStr = "あと" + hours + "時間" + (minutes + 1) + "分";
            }
            else if (minutes > 0)
            {
                // 分単位以内の場合は、
                resultTimeStr = "あと" + (minutes + 1) + "分";
            }
            // 59秒まで参照可能(残り秒数表現)
            else if (seconds > 0)
            {
                resultTimeStr = "あと" + seconds + "秒";
            }
            else
            {
                resultTimeStr = "終了";
            }

            return resultTimeStr;
        }

        /// <summary>
        /// サーバ上で設定された文字列型の内容から取得対象の日時を取得
        /// </summary>
        /// <param name="limitTime">取得時間(string型)</param>
        /// <returns>取得時間(DateTime型)</returns>
        public static DateTime GetLimitDateTime(string limitTime)
        {
            // Only the time-of-day part of the parsed text is used: its hours, minutes and seconds
            // are added to UTC now and the sum converted to local time. "01:30:00" therefore means
            // one hour thirty minutes from now.
            TimeSpan remain = new TimeSpan(DateTime.Parse(limitTime).Ticks);
            var result = DateTime.UtcNow
                                 .AddHours(remain.Hours)
                                 .AddMinutes(remain.Minutes)
                                 .AddSeconds(remain.Seconds)
                                 .ToLocalTime();

            return result;
        }

        /// <summary>
        /// 引数で受けたフォーマットの文字列形式で、日を
        /// 跨がず24時間表現で残り時間を取得する。
        /// </summary>
        /// <param name="format">文字フォーマット</param>
        /// <param name="limitTime">制限時間</param>
        /// <returns>フォーマット情報に合わせた"00:00:00"形式文字列</returns>
        public static string GetRemainTimeByFormat(string format, DateTime limitTime)
        {
            TimeSpan remain = CalcTimeSpan(limitTime);

            // The fallback is midnight in the requested format, "00:00:00" for "HH:mm:ss", and it
            // is kept whenever any component is negative.
            string resultTimeStr = DateTime.Parse("00:00:00").ToString(format);
            // カウントダウンが 0 になった時にマイナス値を返すのを防ぎたい
            if (remain.Hours >= 0 && remain.Minutes >= 0 && remain.Seconds >= 0)
            {
                // Days are dropped, and the hours, minutes and seconds sit on limitTime's date
                // only for formatting; 1 day 2 h 3 m 4 s with "HH:mm:ss" gives "02:03:04".
                resultTimeStr = new DateTime(limitTime.Year,
                                             limitTime.Month,
                                             limitTime.Day,
                                             remain.Hours,
                                             remain.Minutes,
                                             remain.Seconds
                                             ).ToString(format);
            }

            return resultTimeStr;
        }

        /// <summary>
        /// <para>指定した日時と現在時刻の間隔を算出して返す</para>
        /// </summary>
        /// <param name="limitTime"></param>
        /// <returns></returns>
        public static TimeSpan GetRemainTimeSpan(DateTime limitTime)
        {
            TimeSpan remain = CalcTimeSpan(limitTime);
            return remain;
        }

        /// <summary>
        /// 現在時刻からのTimeSpan情報取得
        /// 目標値
        /// </summary>
        /// <param name="limitTime"></param>
        /// <returns></returns>
        static TimeSpan CalcTimeSpan(DateTime limitTime)
        {
            // Ticks ignore DateTime.Kind, so limitTime must already be in local time for the span
            // to match the deadline.
            DateTime now = DateTime.UtcNow.ToLocalTime();
            long tickNow = now.Ticks;
            long tickLimit = limitTime.Ticks;
            TimeSpan result = new TimeSpan(tickLimit - tickNow);

            return result;
        }


        /// <summary>
        /// フレーム更新を行うタイプの秒数計算であり、
        /// ネットワーク依存ではなくフレームベースにしたい場合に使う。
        /// </summary>
        /// <param name="sec"></param>
        /// <returns></returns>
        public static TimeSpan GetTimeSpanFromSeconds(float sec)
        {
            // Rounds down to whole milliseconds, so 2.5 seconds gives 2500 ms.
            return new TimeSpan(0, 0, 0, 0, Mathf.FloorToInt(sec * 1000f));
        }

        /// <summary>
        /// タイマー情報を文字列化する
        /// 使い方. 
        /// sample) TimeSpan ts = new TimeSpan(0, 0, 0, 0, (int)timer.Time);
        ///         Console.WriteLine(ConvertTimeSpanToString(ts));
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static string ConvertTimeSpanToString(TimeSpan ts)
        {
            // x日以上あるなら
            if (ts.Hours > 0 || ts.Days > 0)
            {
                return string.Format("{0}.{1:D2}.{2:D2}.{3}",
                    ts.Days * 24 + ts.Hours,
                    ts.Minutes,
                    ts.Seconds,
                    ts.Milliseconds.ToString("000").Substring(0, 2));
            }
            else
            {
                // Under one hour the hour part is left out, so 3 m 4 s 567 ms gives "03.04.56".
                return string.Format("{0:D2}.{1:D2}.{2:D2}",
                    ts.Minutes,
                    ts.Seconds,
                    ts.Milliseconds.ToString("000").Substring(0, 2));
            }
        }
    }
}
