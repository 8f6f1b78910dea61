// Job 30: a banner loading its image from the attachment base URL (here a file:// folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NGUIComponents.Sample;
using UnityEngine;
using XIUIObjects;
using Xunit;

namespace Tests.UI
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so each test gets its
    /// own folder and leaves no base URL behind.
    /// </summary>
    public class AttachmentTests : IDisposable
    {
        readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public AttachmentTests()
        {
            EngineHost.Reset();
        }

        public void Dispose()
        {
            // AttachBaseUrl is static, so it is cleared here to keep other tests from reading this
            // test's folder.
            XIUISettings.AttachBaseUrl = string.Empty;
            Directory.Delete(folder, true);
        }

        static void RunUntil(Func<bool> done)
        {
            // Runs frames with 10 ms sleeps until the condition holds or five seconds pass, for
            // work that does not finish within a fixed number of frames.
            for (DateTime end = DateTime.Now.AddSeconds(5); !done() && DateTime.Now < end; Thread.Sleep(10)) EngineHost.Frame();
        }

        [Fact]
        public void BannerLoadsItsPngClearsAtZeroAndLogsAMissingFile()
        {
            // The test expects asset 12 to be found at Attach/BannerTop/bannertop_00012.png under
            // the base URL, with the id padded to five digits.
            string dir = Directory.CreateDirectory(Path.Combine(folder, "Attach", "BannerTop")).FullName;
            // A PNG's signature and the start of its IHDR: 3 x 2 pixels.
            File.WriteAllBytes(Path.Combine(dir, "bannertop_00012.png"), new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2 });
            XIUISettings.AttachBaseUrl = new Uri(folder).AbsoluteUri;
            GameObject go = Scene.Inactive("Banner");
            var banner = go.AddComponent<XIUIBannerTop>();
            // The component is added while the object is inactive and activated afterwards, the
            // way a scene load sets it up.
            go.SetActive(true);
            var changes = new List<Texture2D>();
            banner.OnChange += changes.Add;
            banner.AssetID = 12;
            RunUntil(() => changes.Count > 0);
            // The size is read from the image header alone.
            Assert.Equal((3, 2), (banner.Texture.width, banner.Texture.height));
            banner.AssetID = 0;
            // Setting AssetID to 0 clears the texture at once, with no frame needed.
            Assert.Null(banner.Texture);
            Assert.Equal(2, changes.Count);
            // Clearing fires OnChange a second time, with null.
            Assert.Null(changes[1]);
            banner.AssetID = 13;
            RunUntil(() => EngineHost.Logs.Count > 0);
            Assert.StartsWith("[Error]", EngineHost.Logs[0]);
            // A missing file is logged as an error that names the expected file.
            Assert.Contains("bannertop_00013.png", EngineHost.Logs[0]);
            EngineHost.Frame();
            // The error is logged only once, and a later frame adds nothing.
            Assert.Single(EngineHost.Logs);
        }
    }
}
