// Jobs 17-19: buttons, toggles and drag scroll views firing their events on the screen, driven by
// the messages NGUI's UICamera sends.
using System.Collections.Generic;
using System.Linq;
using NGUIComponents;
using UnityEngine;
using Xunit;
using Trigger = NGUIComponents.XIUIButtonEventString.Trigger;

namespace Tests.UI
{
    /// <summary>
    /// Each test builds an inactive screen, adds components under it and activates it, then sends
    /// the messages NGUI's UICamera would send and reads back the events the screen recorded.
    /// </summary>
    public class EventTests
    {
        public EventTests()
        {
            EngineHost.Reset();
        }

        /// <summary>
        /// All eight touch messages, with the argument each is sent with, so a test can check that
        /// only one of them fires a given trigger.
        /// </summary>
        static readonly (string name, object arg)[] Touches =
        {
            ("OnClick", null), ("OnHover", true), ("OnHover", false), ("OnPress", true), ("OnPress", false),
            ("OnDoubleClick", null), ("OnDragOver", null), ("OnDragOut", null)
        };

        // A button two levels under its screen, its EventTarget left unset.
        static XIUIButtonEventString Button(TestScreen screen, string eventName, Trigger trigger)
        {
            // The button sits two levels below the screen, yet events reach the screen because
            // EventTarget is left unset.
            var button = Scene.Child("Button", Scene.Child("Panel", screen.gameObject)).AddComponent<XIUIButtonEventString>();
            button.EventName = eventName;
            button.EventTrigger = trigger;
            button.Paramater = new[] { "a", "b" };
            return button;
        }

        static void Activate(TestScreen screen)
        {
            // Sets the screen active and runs one frame before any message is sent.
            screen.gameObject.SetActive(true);
            EngineHost.Frame();
        }

        /// <summary>
        /// Each trigger fires on exactly one of the eight touches and on no others.
        /// </summary>
        [Theory]
        [InlineData(Trigger.OnClick, "OnClick")]
        [InlineData(Trigger.OnMouseOver, "OnHover True")]
        [InlineData(Trigger.OnMouseOut, "OnHover False")]
        [InlineData(Trigger.OnPress, "OnPress True")]
        [InlineData(Trigger.OnRelease, "OnPress False")]
        [InlineData(Trigger.OnDoubleClick, "OnDoubleClick")]
        [InlineData(Trigger.OnDragOver, "OnDragOver")]
        [InlineData(Trigger.OnDragOut, "OnDragOut")]
        public void ButtonFiresOnItsScreenForItsTriggerOnly(Trigger trigger, string touch)
        {
            TestScreen screen = Scene.NewScreen();
            GameObject button = Button(screen, "OnTap", trigger).gameObject;
            Activate(screen);
            var firedBy = new List<string>();
            foreach ((string name, object arg) in Touches)
            {
                int before = screen.Got.Count;
                button.SendMessage(name, arg);
                // A touch sent without an argument gives "OnClick " here, and Trim turns it into
                // "OnClick" to match the inline data.
                if (screen.Got.Count > before) firedBy.Add((name + " " + arg).Trim());
            }
            Assert.Equal(new[] { touch }, firedBy);
            // The button's two parameters are recorded joined by a comma.
            Assert.Equal("OnTap:a,b", screen.Got[0]);
        }

        [Fact]
        public void ButtonWithoutEventNameFiresNothing()
        {
            TestScreen screen = Scene.NewScreen();
            GameObject button = Button(screen, "", Trigger.OnClick).gameObject;
            Activate(screen);
            button.SendMessage("OnClick");
            Assert.Empty(screen.Got);
            // An empty event name fires nothing and logs nothing.
            Assert.Empty(EngineHost.Logs);
        }

        [Fact]
        public void SelectHoversOnlyForController()
        {
            TestScreen screen = Scene.NewScreen();
            GameObject button = Button(screen, "OnTap", Trigger.OnMouseOver).gameObject;
            Activate(screen);
            // With the default control scheme, OnSelect does not count as a hover.
            button.SendMessage("OnSelect", true);
            Assert.Empty(screen.Got);
            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            // Once UICamera.currentScheme is Controller, OnSelect(true) fires the OnMouseOver
            // event.
            button.SendMessage("OnSelect", true);
            Assert.Single(screen.Got);
        }

        [Fact]
        public void LongPressFiresAfterLongPressTimeAndKeepsClickFromFiring()
        {
            TestScreen screen = Scene.NewScreen();
            GameObject button = Button(screen, "OnTap", Trigger.OnClick).gameObject;
            // Both components sit on the same object, so every SendMessage reaches the click
            // button and the long-press button alike.
            var hold = button.AddComponent<XIUIButtonEventString>();
            hold.EventName = "OnLong";
            hold.EventTrigger = Trigger.OnLongPress;
            hold.LongPressTime = 0.6f;
            Activate(screen);
            button.SendMessage("OnPress", true);
            // Two frames of 0.25 s make 0.5 s, which is still short of the 0.6 s LongPressTime.
            EngineHost.Frames(2, 0.25f);
            Assert.Empty(screen.Got);
            // A third frame brings the hold to 0.75 s, past 0.6, so OnLong fires while the press
            // is still down.
            EngineHost.Frame(0.25f);
            button.SendMessage("OnPress", false);
            // The click that follows a long press does not fire OnTap.
            button.SendMessage("OnClick");
            // The long-press component has no parameters set, so it records an empty list after
            // the colon.
            Assert.Equal(new[] { "OnLong:" }, screen.Got);
            // A short press clicks again.
            button.SendMessage("OnPress", true);
            EngineHost.Frame(0.25f);
            button.SendMessage("OnPress", false);
            button.SendMessage("OnClick");
            // A 0.25 s press stays under LongPressTime, so its click fires OnTap.
            Assert.Equal(new[] { "OnLong:", "OnTap:a,b" }, screen.Got);
        }

        static XIUIToggle Toggle(GameObject parent, TestScreen screen, string eventName, bool startValue)
        {
            GameObject go = Scene.Child(eventName, parent);
            var toggle = go.AddComponent<XIUIToggle>();
            toggle.EventTarget = screen;
            toggle.EventName = eventName;
            toggle.StartValue = startValue;
            // The On and Off widgets are children of the toggle, and the group test checks which
            // of them is active.
            toggle.ToggleOnWidget = Scene.Child("On", go).AddComponent<UIWidget>();
            toggle.ToggleOffWidget = Scene.Child("Off", go).AddComponent<UIWidget>();
            return toggle;
        }

        [Fact]
        public void ToggleFlipsAndFiresItsValueOnClick()
        {
            TestScreen screen = Scene.NewScreen();
            GameObject toggle = Toggle(screen.gameObject, screen, "OnA", false).gameObject;
            Activate(screen);
            toggle.SendMessage("OnClick");
            toggle.SendMessage("OnClick");
            // Each click flips the value and fires the new value: false becomes True, then False.
            Assert.Equal(new[] { "OnA:True", "OnA:False" }, screen.Got);
        }

        /// <summary>
        /// In the first case only B starts on; in the second none does and the test expects the
        /// first toggle, A, to be turned on.
        /// </summary>
        [Theory]
        [InlineData(false, true, true, 1)]
        [InlineData(false, false, false, 0)]
        public void ToggleGroupKeepsOneOnAndClickSwitchesIt(bool a, bool b, bool c, int firstOn)
        {
            TestScreen screen = Scene.NewScreen();
            GameObject group = Scene.Child("Tabs", screen.gameObject);
            group.AddComponent<XIUIToggleGroup>();
            XIUIToggle[] toggles = { Toggle(group, screen, "OnA", a), Toggle(group, screen, "OnB", b), Toggle(group, screen, "OnC", c) };
            Activate(screen);
            Assert.Equal(new[] { 0, 1, 2 }.Select(i => i == firstOn), toggles.Select(t => t.Value));
            // Settling the group's start values fires no events.
            Assert.Empty(screen.Got);
            toggles[2].gameObject.SendMessage("OnClick");
            // The second click on C, which is already on, fires nothing, because the group keeps
            // one toggle on.
            toggles[2].gameObject.SendMessage("OnClick");
            // The toggle that was on fires False before C fires True.
            Assert.Equal(new[] { toggles[firstOn].EventName + ":False", "OnC:True" }, screen.Got);
            Assert.Equal(new[] { false, false, true }, toggles.Select(t => t.Value));
            // The selected toggle shows its On widget and hides its Off widget.
            Assert.Equal((true, false), (toggles[2].ToggleOnWidget.gameObject.activeSelf, toggles[2].ToggleOffWidget.gameObject.activeSelf));
        }

        // An item in a grid whose cells are one panel in size, in a scroll view, under the screen.
        static GameObject DragItem(TestScreen screen, UIScrollView.Movement movement)
        {
            GameObject view = Scene.Child("View", screen.gameObject);
            // The test expects the UIPanel on this View object to be the one the drag moves.
            view.AddComponent<UIScrollView>().movement = movement;
            GameObject grid = Scene.Child("Grid", view);
            UIGrid cells = grid.AddComponent<UIGrid>();
            // The cells are 640 x 1136, one whole panel each.
            cells.cellWidth = 640;
            cells.cellHeight = 1136;
            var drag = Scene.Child("Item", grid).AddComponent<XIUIDragScrollView>();
            drag.EventName = "OnLimit";
            // A drag must pass 50 units in total before a limit event fires.
            drag.swipeMargin = 50;
            Activate(screen);
            return drag.gameObject;
        }

        static void Drag(GameObject item, float x, float y)
        {
            // The delta is also set on UICamera.currentTouch, so code that reads the touch sees
            // the same drag as the OnDrag argument.
            UICamera.currentTouch.delta = new Vector2(x, y);
            item.SendMessage("OnDrag", new Vector2(x, y));
        }

        /// <summary>
        /// A negative x drag reports LeftLimit, positive x RightLimit, negative y BottomLimit and
        /// positive y TopLimit.
        /// </summary>
        [Theory]
        [InlineData(UIScrollView.Movement.Horizontal, -30f, 0f, "LeftLimit")]
        [InlineData(UIScrollView.Movement.Horizontal, 30f, 0f, "RightLimit")]
        [InlineData(UIScrollView.Movement.Vertical, 0f, -30f, "BottomLimit")]
        [InlineData(UIScrollView.Movement.Vertical, 0f, 30f, "TopLimit")]
        public void DragFiresEachLimitOnlyPastSwipeMargin(UIScrollView.Movement movement, float x, float y, string limit)
        {
            TestScreen screen = Scene.NewScreen();
            GameObject item = DragItem(screen, movement);
            item.SendMessage("OnPress", true);
            Drag(item, x, y);
            // 30 units is still within the 50-unit margin.
            Assert.Empty(screen.Got);
            Drag(item, x, y);
            // The second drag brings the total to 60, past the margin, and fires the limit exactly
            // once.
            Assert.Equal(new[] { "OnLimit:" + limit }, screen.Got);
        }

        [Fact]
        public void DragForwardsToTheScrollViewUntilReleased()
        {
            TestScreen screen = Scene.NewScreen();
            GameObject item = DragItem(screen, UIScrollView.Movement.Horizontal);
            // Item to Grid to View: the panel read here is on the object that holds the scroll
            // view.
            UIPanel panel = item.transform.parent.parent.GetComponent<UIPanel>();
            item.SendMessage("OnPress", true);
            Drag(item, -20, 0);
            // A -20 drag moves the clip offset by +20.
            Assert.Equal(20f, panel.clipOffset.x);
            item.SendMessage("OnScroll", 0.25f);
            // OnScroll on the item is forwarded to the scroll view and moves the offset to -51.
            Assert.Equal(-51f, panel.clipOffset.x);
            item.GetComponent<XIUIDragScrollView>().Release();
            // The item is marked as pressed again so the test can see Release clear it.
            UICamera.currentTouch.pressed = item;
            Drag(item, -20, 0);
            // After Release the drag no longer reaches the scroll view, so the offset stays at
            // -51.
            Assert.Equal(-51f, panel.clipOffset.x);
            // The drag also clears the pressed object from the current touch.
            Assert.Null(UICamera.currentTouch.pressed);
        }
    }
}
