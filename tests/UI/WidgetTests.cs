// Jobs 21, 22, 24-26, 31: what the display components show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using NGUIComponents;
using NGUIComponents.Sample;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
    public class WidgetTests : IDisposable
    {
        /// <summary>
        /// Holds the culture in effect before the test, and Dispose puts it back after each test.
        /// The constructor switches to the invariant culture so separators and formats read as the
        /// asserts expect.
        /// </summary>
        readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public WidgetTests()
        {
            EngineHost.Reset();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = culture;
        }

        [Fact]
        public void LabelCounterCountsUpAndDownToItsTarget()
        {
            GameObject go = Scene.Inactive("Score");
            var counter = go.AddComponent<XIUILabelCounter>();
            counter.Label = go.AddComponent<UILabel>();
            counter.WithCommma = true;
            counter.FormatText = "{0} pts";
            int stops = 0;
            counter.OnCounterStop = () => stops++;
            // On enable the label already shows the current value 0 through FormatText.
            go.SetActive(true);
            Assert.Equal("0 pts", counter.Label.text);
            counter.CountTo = 2000;
            // Counting 0→2000 reads 1,500 after 0.75 s, which fits a linear count over one second
            // of frame time. Reaching the target calls OnCounterStop once.
            EngineHost.Frame(0.75f);
            Assert.Equal("1,500 pts", counter.Label.text);
            EngineHost.Frame(0.5f);
            Assert.Equal(("2,000 pts", 1), (counter.Label.text, stops));
            // Counting down fits the same one-second count: 2000→500 has covered 750 of its 1,500
            // after 0.5 s.
            counter.CountTo = 500;
            EngineHost.Frame(0.5f);
            Assert.Equal("1,250 pts", counter.Label.text);
            EngineHost.Frame(0.5f);
            Assert.Equal(("500 pts", 2), (counter.Label.text, stops));
            // Further frames at the target call OnCounterStop no more.
            EngineHost.Frames(2, 0.5f);
            Assert.Equal(2, stops);
            // SetCurrent after a new target holds Current at 7 through the next frame, with no
            // extra stop call.
            counter.CountTo = 9000;
            counter.SetCurrent(7);
            EngineHost.Frame();
            Assert.Equal((7, 2), (counter.Current, stops));
        }

        [Fact]
        public void TextFormatsAndNumReadsSeparators()
        {
            GameObject go = Scene.Inactive("Gold");
            var label = go.AddComponent<UILabel>();
            label.text = "old";
            var text = go.AddComponent<XIUIText>();
            text.FormatText = "{0:#,0}";
            // Enabling clears the label's old text. Num then formats with group separators and
            // reads the number back from that text.
            go.SetActive(true);
            Assert.Equal("", label.text);
            text.Num = 1234567;
            Assert.Equal(("1,234,567", 1234567), (label.text, text.Num));
            text.FormatText = "[{0}]";
            text.Text = "abc";
            Assert.Equal("[abc]", label.text);
        }

        [Fact]
        public void ImageButtonShowsItsFourStates()
        {
            GameObject go = Scene.Inactive("Button");
            Collider collider = go.AddComponent<Collider>();
            var button = go.AddComponent<XIUIImageButton>();
            UISprite bg = Scene.Child("Bg", go).AddComponent<UISprite>();
            UISprite text = Scene.Child("Text", go).AddComponent<UISprite>();
            (button.NormalBgSprite, button.HoverBgSprite, button.PressedBgSprite, button.DisabledBgSprite) = ("bn", "bh", "bp", "bd");
            (button.NormalTextSprite, button.HoverTextSprite, button.PressedTextSprite, button.DisabledTextSprite) = ("tn", "th", "tp", "td");
            // Shown joins the background and text sprite names, so "bntn" is the normal background
            // plus the normal text.
            string Shown() => bg.spriteName + text.spriteName;
            go.SetActive(true);
            Assert.Equal("bntn", Shown());
            go.SendMessage("OnHover", true);
            Assert.Equal("bhth", Shown());
            go.SendMessage("OnPress", true);
            Assert.Equal("bptp", Shown());
            // With UICamera.hoveredObject on this button, releasing the press goes back to the
            // hover sprites.
            UICamera.hoveredObject = go;
            go.SendMessage("OnPress", false);
            Assert.Equal("bhth", Shown());
            UICamera.hoveredObject = null;
            // Disabling shows the disabled sprites, ignores hover and switches the collider off.
            // Re-enabling with nothing hovered shows the normal sprites.
            button.IsEnabled = false;
            go.SendMessage("OnHover", true);
            Assert.Equal(("bdtd", false), (Shown(), collider.enabled));
            button.IsEnabled = true;
            Assert.Equal("bntn", Shown());
        }

        [Fact]
        public void FrameButtonShowsItsFourStates()
        {
            GameObject go = Scene.Inactive("Button");
            Collider collider = go.AddComponent<Collider>();
            var button = go.AddComponent<XIUIFrameButton>();
            GameObject[] frames = { Scene.Child("Normal", go), Scene.Child("Hover", go), Scene.Child("Pressed", go), Scene.Child("Disabled", go) };
            (button.Normal, button.Hover, button.Pressed, button.Disabled) = (frames[0], frames[1], frames[2], frames[3]);
            // Shown lists the active frame children; each assert expects exactly one of the four.
            string Shown() => string.Join(",", frames.Where(f => f.activeSelf).Select(f => f.name));
            go.SetActive(true);
            Assert.Equal("Normal", Shown());
            go.SendMessage("OnHover", true);
            Assert.Equal("Hover", Shown());
            go.SendMessage("OnPress", true);
            Assert.Equal("Pressed", Shown());
            // Nothing sets UICamera.hoveredObject before this release, and the button lands on
            // Normal rather than Hover.
            go.SendMessage("OnPress", false);
            Assert.Equal("Normal", Shown());
            button.IsEnabled = false;
            go.SendMessage("OnHover", true);
            Assert.Equal(("Disabled", false), (Shown(), collider.enabled));
            // Re-enabling picks its state from UICamera.hoveredObject: with this button hovered it
            // shows Hover, not Normal.
            UICamera.hoveredObject = go;
            button.IsEnabled = true;
            Assert.Equal("Hover", Shown());
        }

        [Fact]
        public void VisibleShowsAndHidesItself()
        {
            GameObject go = Scene.Inactive("Badge");
            var visible = go.AddComponent<XIUIVisible>();
            go.SetActive(true);
            // The setter acts on the component's own object: false deactivates it and true
            // reactivates it, though the component sits on that inactive object.
            visible.IsVisible = false;
            Assert.False(go.activeSelf);
            visible.IsVisible = true;
            Assert.True(go.activeSelf);
        }

        [Fact]
        public void FrameChangerShowsFramesByIndexAndName()
        {
            GameObject go = Scene.Inactive("Changer");
            var changer = go.AddComponent<XIUIFrameChanger>();
            // frameKeys is private, so reflection fetches the list and the test fills it: A is
            // flagged hidden, B and C are flagged visible.
            var keys = (List<XIUIFrameChanger.FrameGameObject>)typeof(XIUIFrameChanger).GetField("frameKeys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(changer);
            GameObject[] frames = { Scene.Child("A", go), Scene.Child("B", go), Scene.Child("C", go) };
            foreach (GameObject frame in frames) keys.Add(new XIUIFrameChanger.FrameGameObject { FrameObject = frame, IsVisible = frame.name != "A" });
            string Shown() => string.Join(",", frames.Where(f => f.activeSelf).Select(f => f.name));
            go.SetActive(true);
            // After one frame only B shows, although C is flagged too. Hiding B by name hands the
            // display to C at once.
            EngineHost.Frame();
            Assert.Equal("B", Shown());
            changer.SetFrameVisible("B", false);
            Assert.Equal("C", Shown());
            changer.SetInVisibleAll();
            Assert.Equal("", Shown());
            // By index only the flags change; the frames follow, one a clock second in turn.
            changer.SetFrameVisible(0, true);
            changer.SetFrameVisible(2, true);
            Assert.Equal("", Shown());
            var seen = new HashSet<string>();
            // The loop sleeps 20 ms between frames and stops once two different displays are seen.
            // It gives up after 5 s of wall-clock time.
            for (DateTime end = DateTime.Now.AddSeconds(5); seen.Count < 2 && DateTime.Now < end; Thread.Sleep(20))
            {
                EngineHost.Frame();
                if (Shown() != "") seen.Add(Shown());
            }
            // The set is sorted because HashSet order is unspecified. Each entry is a single name,
            // so A and C take turns rather than show together.
            Assert.Equal(new[] { "A", "C" }, seen.OrderBy(f => f));
        }
    }
}
