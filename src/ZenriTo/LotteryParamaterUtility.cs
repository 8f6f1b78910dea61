/*
 * Picks one element at random, with odds proportional to the weight getWeightFunc reports for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenriTo
{
    /// <summary>
    /// 重みづけされたパラメータテーブルを対象に、
    /// 抽選を行い結果を取得する機能を提供する
    /// </summary>
    public static class LotteryParamaterUtility
    {
        /// <summary>
        /// 抽選
        /// </summary>
        /// <typeparam name="T">抽選を行う対象のパラメータテーブル型</typeparam>
        /// <param name="paramaterList">IEnumerate型の抽選を行う対象のパラメータテーブルのセット</param>
        /// <param name="getWeightFunc">重みづけの要素を取得する関数オブジェクト</param>
        public static T LotteryParamater<T>(IEnumerable<T> paramaterList, Func<T, int> getWeightFunc)
            where T : class
        {
            int allWeight = 0;

            foreach (var param in paramaterList)
            {
                allWeight += getWeightFunc(param);
            }

            // Random.Range with int bounds excludes the maximum, so picked lies in 0..allWeight-1;
            // with weights A=1 and B=3, picked 0 gives A and picked 1–3 gives B.
            int picked = UnityEngine.Random.Range(0, allWeight);
            int totalWeight = 0;

            // The collection is enumerated a second time, so it must yield the same elements in
            // the same order both times.
            foreach (var param in paramaterList)
            {
                totalWeight += getWeightFunc(param);

                if (picked < totalWeight)
                {
                    return param;
                }
            }

            // Reached with an empty collection or a total weight of zero, because the running sum
            // then never exceeds picked.
            return null;
        }
    }
}
