/*
 * Checks ZenriTo's string extensions, PathUtility.PathCombine, ProcessUtility.Open and weighted
 * picking in LotteryParamaterUtility. It also checks IntMemoryScrambler, whose conversions and
 * operators act like an int while a change to its stored bytes makes reads and writes throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using ZenriTo;

namespace Tests.Utilities
{
    public class TextAndValueTests
    {
        public TextAndValueTests() { EngineHost.Reset(); }

        [Fact]
        public void StringExtensionsRepeatMatchPrefixesAndReplace()
        {
            Assert.Equal("ababab", "ab".Repeat(3));
            // StartsWith with an array is true when any prefix matches. Replace with an array
            // swaps each listed piece for the same text.
            Assert.True("hello".StartsWith(new[] { "x", "he" }));
            Assert.False("hello".StartsWith(new[] { "x", "lo" }));
            Assert.True("abc".StartsWithEx("ab"));
            // StartsWithEx is false for a mismatch and for a prefix longer than the string.
            Assert.False("abd".StartsWithEx("abc"));
            Assert.False("ab".StartsWithEx("abc"));
            Assert.Equal("a b c", "a-b_c".Replace(new[] { "-", "_" }, " "));
        }

        [Theory]
        [InlineData("Attach", "a.png", "Attach/a.png")]
        [InlineData("Attach/", "a.png", "Attach/a.png")]
        public void PathCombineJoinsWithOneSlash(string left, string right, string expected)
        {
            Assert.Equal(expected, PathUtility.PathCombine(left, right));
        }

        [Fact]
        public void OpenHandsABackslashedFolderToTheDesktopOpener()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(dir, "Save Data");
            Directory.CreateDirectory(folder);
            // A shell script named xdg-open, put first on PATH, records the argument it gets. It
            // writes to a side file and renames it, so the poll below never reads a half-written
            // mark. The test needs a Unix system for the script and SetUnixFileMode.
            string opener = Path.Combine(dir, "xdg-open"), mark = Path.Combine(dir, "mark");
            File.WriteAllText(opener, "#!/bin/sh\nprintf '%s' \"$1\" > '" + mark + ".new' && mv '" + mark + ".new' '" + mark + "'\n");
            File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);

            // Open is given the folder with backslashes, yet the opener receives the slash form.
            // PATH is restored even if Open throws.
            try { ProcessUtility.Open(folder.Replace("/", "\\")); }
            finally { Environment.SetEnvironmentVariable("PATH", path); }

            // The opener can finish after Open returns, so the test polls for the mark up to 100 ×
            // 50 ms = 5 s.
            for (int i = 0; i < 100 && !File.Exists(mark); ++i) Thread.Sleep(50);
            Assert.Equal(folder, File.ReadAllText(mark));
            Directory.Delete(dir, true);
        }

        class Prize
        {
            public string name;
            public int weight;
        }

        [Fact]
        public void LotteryPicksByWeightNeverWeightZeroAndNullFromNothing()
        {
            var prizes = new[] { new Prize { name = "none", weight = 0 }, new Prize { name = "common", weight = 3 },
                                 new Prize { name = "never", weight = 0 }, new Prize { name = "rare", weight = 1 } };
            // Weights 0, 3, 0, 1 total 4, so about a quarter of 4000 picks, 1000, should be rare.
            // The range 700 to 1300 allows for chance, and zero weights never win.
            var picks = Enumerable.Range(0, 4000).Select(_ => LotteryParamaterUtility.LotteryParamater(prizes, p => p.weight).name).ToList();

            Assert.DoesNotContain("none", picks);
            Assert.DoesNotContain("never", picks);
            Assert.InRange(picks.Count(n => n == "rare"), 700, 1300);
            Assert.Null(LotteryParamaterUtility.LotteryParamater(new Prize[0], p => p.weight));
        }

        [Fact]
        public void ScrambledIntKeepsItsValueAndComputesWithIntsAndScramblers()
        {
            var gold = new IntMemoryScrambler();
            var bonus = new IntMemoryScrambler();
            // v × 42,000,000 spans ±2,100,000,000, inside the int range, so round trips are
            // checked for large and negative values.
            for (int v = -50; v <= 50; ++v)
            {
                gold.value = v * 42000000;
                Assert.Equal(v * 42000000, (int)gold);
            }
            gold.value = 12;
            bonus.value = 4;

            // Mixed operators act as int arithmetic: 12 / 5 = 2 and 100 / 12 = 8 truncate, and 3 −
            // 12 = −9 shows an int on the left works too.
            Assert.Equal(new[] { 15, 9, 24, 2, -9, 8 }, new[] { gold + 3, gold - 3, gold * 2, gold / 5, 3 - gold, 100 / gold });
            Assert.Equal(new[] { 16, 8, 48, 3 }, new[] { gold + bonus, gold - bonus, gold * bonus, gold / bonus });
            Assert.Equal("12", gold.ToString());
            Assert.Equal(0, (int)(IntMemoryScrambler)null);
        }

        [Fact]
        public void TamperedScramblerMemoryRaisesUnityException()
        {
            var gold = new IntMemoryScrambler();
            gold.value = 500;
            // _memorySpace is private on the MemoryScrambler<int> base, so reflection reaches it.
            // Flipping one byte makes both reading and writing throw UnityException.
            var memory = (byte[][])typeof(MemoryScrambler<int>).GetField("_memorySpace", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gold);
            memory[0][0] ^= 0xFF;

            Assert.Throws<UnityException>(() => gold.GetValue());
            Assert.Throws<UnityException>(() => gold.value = 7);
        }
    }
}
