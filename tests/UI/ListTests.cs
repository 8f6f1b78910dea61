// Job 20: the recycling list, on a screen with a scroll view, a container and item prefabs.
using System.Collections.Generic;
using System.Linq;
using NGUIComponents;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
    /// <summary>
    /// The list is built in code over a scroll view and a container set up like a loaded screen,
    /// then driven through Init, scrolling and clicks.
    /// </summary>
    public class ListTests
    {
        public ListTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void ListPlacesOnlyVisibleItemsReusesThemAndRebuilds()
        {
            TestScreen screen = Scene.NewScreen();
            // The list root stays inactive while it is being wired and is activated together with
            // the screen.
            GameObject root = Scene.Inactive("ListRoot");
            var scroll = Scene.Child("Scroll", root).AddComponent<UIScrollView>();
            var container = Scene.Child("Container", scroll.gameObject).AddComponent<UIWidget>();
            container.width = 220;
            container.height = 130;
            GameObject prefab = EngineHost.NewPrefab("Item");
            var widget = prefab.AddComponent<UIWidget>();
            widget.width = 100;
            widget.height = 50;
            widget.pivot = UIWidget.Pivot.TopLeft;
            var fade = prefab.AddComponent<TweenAlpha>();
            fade.enabled = false;
            var animator = prefab.AddComponent<XIUITweenAnimator>();
            animator.AlphaAnimator = fade;
            animator.StartDelay = 1;
            Scene.Child("Button", prefab).AddComponent<XIUIButtonEventString>().EventName = "OnItem";
            // The row pitch is 50 high plus a RowMargin of 20, 70 in all; the column pitch is 100
            // wide plus a ColumnMargin of 10, 110 in all; StartRowMargin 5 is the first row's y
            // offset.
            var list = new XIListComponent<UIWidget>
            {
                Scroll = scroll, Container = container, ItemPrefab = widget, FooterPrefab = EngineHost.NewPrefab("Footer"),
                ColumnCount = 2, ColumnMargin = 10, RowMargin = 20, StartRowMargin = 5, EndRowMargin = 15, EventReceiver = screen
            };
            screen.gameObject.SetActive(true);
            root.SetActive(true);
            EngineHost.Frame();
            var inits = new List<int>();
            Transform Child(int i) => container.transform.GetChild(i);

            // 130 high shows ceil(130 / 70) + 1 = 3 rows of 2; x = column * 110 - 110, y = -row * 70 - 5.
            list.Init(12, (i, item) => inits.Add(i));
            // Only the six visible items are initialized out of twelve.
            Assert.Equal(Enumerable.Range(0, 6), inits);
            // Six items plus the footer.
            Assert.Equal(7, container.transform.childCount);
            // Item 3 is row 1, column 1: x = 110 - 110 = 0, y = -70 - 5 = -75.
            Assert.Equal(new Vector3(0, -75, 0), Child(3).localPosition);
            Assert.Equal(new Vector3(-110, -145, 0), Child(4).localPosition);
            Transform footer = Child(6);
            // The footer takes the slot after the last item, slot 12, which is row 6, column 0:
            // (-110, -6 * 70 - 5 = -425).
            Assert.Equal(new Vector3(-110, -425, 0), footer.localPosition);
            // Six rows of 70 plus the start and end margins give 440; the footer adds no row of
            // its own.
            Assert.Equal(70 * 6 + 5 + 15, container.height);
            EngineHost.Frame(0.5f);
            // With StartDelay set, item 0 is already fading after 0.5 s while item 3 has not
            // started yet.
            Assert.Equal((true, false), (Child(0).GetComponent<TweenAlpha>().enabled, Child(3).GetComponent<TweenAlpha>().enabled));
            // The item's button fires OnItem with the item's index, 3, as its parameter.
            Child(3).GetChild(0).gameObject.SendMessage("OnClick");

            // Two rows down, the items of rows 0 and 1 show rows 3 and 4.
            scroll.MoveRelative(new Vector3(0, 140));
            // The four items from rows 0 and 1 are initialized again as indices 6 to 9, and no new
            // objects are made.
            Assert.Equal(Enumerable.Range(0, 10), inits);
            Assert.Equal(7, container.transform.childCount);
            // Child 3 now shows index 9, row 4 column 1: y = -4 * 70 - 5 = -285.
            Assert.Equal(new Vector3(0, -285, 0), Child(3).localPosition);
            Child(0).GetChild(0).gameObject.SendMessage("OnClick");
            // Child 0 now shows index 6, so its click reports 6.
            Assert.Equal(new[] { "OnItem:3", "OnItem:6" }, screen.Got);

            list.Init(3, (i, item) => { });
            // Rebuilding with three items leaves three items and the footer.
            Assert.Equal(4, container.transform.childCount);
            // The footer moves to slot 3, which is row 1, column 1: (0, -75).
            Assert.Equal(new Vector3(0, -75, 0), footer.localPosition);
            // ceil(3 / 2) = 2 rows give 2 * 70 + 5 + 15 = 160.
            Assert.Equal(70 * 2 + 5 + 15, container.height);
        }
    }
}
