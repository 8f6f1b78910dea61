/*
 * Small checks on assorted helpers: the handler lists of XIUIEventDelegate and
 * EventDelegateCollection, XIUIListMarker and XIUIButton setup, and UIViewport fitting a camera
 * between two corner transforms. They also cover the Go spline solvers' points, lengths and gizmo
 * lines, and the CriAtomCueSheet and BackgroundTask defaults. Screen, frames and gizmo lines come
 * from EngineHost, and vector checks go through Near.
 */
using System.Collections.Generic;
using NGUIComponents;
using UnityEngine;
using Xunit;

namespace Tests.Utilities
{
    public class SmallScriptTests
    {
        public SmallScriptTests() { EngineHost.Reset(); }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Passes when Vector3 == holds, and shows both vectors on failure.
            Assert.True(expected == actual, expected + " != " + actual);
        }

        [Fact]
        public void EventDelegateComponentRunsItsHandlers()
        {
            var runs = 0;
            var ev = new GameObject("Button").AddComponent<XIUIEventDelegate>();
            EventDelegate.Add(ev.onEvent, () => runs++);
            ev.Event();
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ListMarkerBringsItsScrollViewAndAButtonHolderKeepsItsButtonInCopies()
        {
            Assert.NotNull(new GameObject("List").AddComponent<XIUIListMarker>().GetComponent<UIScrollView>());

            var prefab = EngineHost.NewPrefab("Button");
            var holder = prefab.AddComponent<XIUIButton>();
            holder.button = prefab.AddComponent<UIButton>();
            // Instantiating the holder returns the copy's XIUIButton, whose button field points at
            // the copy's own UIButton, not the prefab's.
            var copy = Object.Instantiate(holder);
            Assert.Same(copy.GetComponent<UIButton>(), copy.button);
        }

        [Fact]
        public void CollectionSwitchesItsHandlersOffAndOnTogetherAndClearsThem()
        {
            var got = new List<string>();
            var ev = new GameObject("Button").AddComponent<XIUIEventDelegate>();
            var handlers = new EventDelegateCollection();
            handlers.Add(ev.onEvent, () => got.Add("a"));
            ev.Event();

            // Switching the collection off silences every handler it holds, even one added while
            // off. Switching it on brings back both, and Clear removes them, so the events give a,
            // then a and b, then nothing.
            handlers.isEnabled = false;
            handlers.Add(ev.onEvent, () => got.Add("b"));
            ev.Event();
            handlers.isEnabled = true;
            ev.Event();
            handlers.Clear();
            ev.Event();

            Assert.Equal(new[] { "a", "a", "b" }, got);
        }

        [Fact]
        public void ViewportFitsTheCornersAndIsOffWhileTopLeftIsInactive()
        {
            // The rect is asserted as text rounded to two decimals, for a 1000 × 1000 screen.
            EngineHost.SetScreen(1000, 1000);
            new GameObject("Main").AddComponent<Camera>();
            var topLeft = new GameObject("TopLeft").transform;
            var bottomRight = new GameObject("BottomRight").transform;
            var go = new GameObject("Viewport");
            go.SetActive(false);
            var viewport = go.AddComponent<UIViewport>();
            viewport.topLeft = topLeft;
            viewport.bottomRight = bottomRight;
            viewport.fullSize = 2;
            go.SetActive(true);
            var cam = go.GetComponent<Camera>();

            topLeft.position = new Vector3(-4, 3);
            bottomRight.position = new Vector3(-2, -3);
            EngineHost.Frame();
            Assert.Equal("(x:0.10, y:0.20, width:0.20, height:0.60)", cam.rect.ToString());
            // orthographicSize is the rect height times fullSize in both cases: 0.6 × 2 = 1.2 and
            // 0.1 × 2 = 0.2.
            Assert.Equal(1.2f, cam.orthographicSize, 4);

            topLeft.position = new Vector3(0, 1);
            bottomRight.position = new Vector3(5, 0);
            EngineHost.Frame();
            Assert.Equal("(x:0.50, y:0.50, width:0.50, height:0.10)", cam.rect.ToString());
            Assert.Equal(0.2f, cam.orthographicSize, 4);

            // Deactivating the TopLeft object switches the camera off by the next frame, and
            // reactivating switches it back on.
            topLeft.gameObject.SetActive(false);
            EngineHost.Frame();
            Assert.False(cam.enabled);
            topLeft.gameObject.SetActive(true);
            EngineHost.Frame();
            Assert.True(cam.enabled);
        }

        [Fact]
        public void CatmullRomGoesThroughItsNodesAndClosesIntoALoop()
        {
            // The first and last nodes only shape the curve, so t from 0 to 1 runs from node 1 to
            // node 3. With evenly spaced nodes the run is linear, and 0.25 gives x 1.5.
            var line = new GoSplineCatmullRomSolver(new List<Vector3> { new Vector3(0, 0), new Vector3(1, 0), new Vector3(2, 0), new Vector3(3, 0), new Vector3(4, 0) });
            Near(new Vector3(1, 0), line.getPoint(0));
            Near(new Vector3(1.5f, 0), line.getPoint(0.25f));
            Near(new Vector3(2, 0), line.getPoint(0.5f));
            Near(new Vector3(3, 0), line.getPoint(1));

            var a = new Vector3(0, 0); var b = new Vector3(2, 0); var c = new Vector3(2, 2); var d = new Vector3(0, 2);
            // After closePath the loop meets a, b, c and d at each quarter of t and returns to a
            // at 1. The midpoints (1, −0.25) and (−0.25, 1) are what a uniform Catmull-Rom gives
            // with d before a and b after d, so (9, 9) and (7, 7) do not shape the loop.
            var loop = new GoSplineCatmullRomSolver(new List<Vector3> { new Vector3(9, 9), a, b, c, d, new Vector3(7, 7) });
            loop.closePath();
            Near(a, loop.getPoint(0));
            Near(new Vector3(1, -0.25f), loop.getPoint(0.125f));
            Near(b, loop.getPoint(0.25f));
            Near(c, loop.getPoint(0.5f));
            Near(d, loop.getPoint(0.75f));
            Near(new Vector3(-0.25f, 1), loop.getPoint(0.875f));
            Near(a, loop.getPoint(1));
        }

        [Fact]
        public void BeziersGiveTheirPointsAtT()
        {
            var cubic = new GoSplineCubicBezierSolver(new List<Vector3> { new Vector3(0, 0), new Vector3(0, 1), new Vector3(1, 1), new Vector3(1, 0) });
            Near(new Vector3(0, 0), cubic.getPoint(0));
            // Cubic at 0.5 uses weights 1, 3, 3, 1 over 8: x = (0 + 0 + 3 + 1)/8 = 0.5 and y = (0
            // + 3 + 3 + 0)/8 = 0.75.
            Near(new Vector3(0.5f, 0.75f), cubic.getPoint(0.5f));
            Near(new Vector3(1, 0), cubic.getPoint(1));

            var quadratic = new GoSplineQuadraticBezierSolver(new List<Vector3> { new Vector3(0, 0), new Vector3(1, 2), new Vector3(2, 0) });
            Near(new Vector3(0, 0), quadratic.getPoint(0));
            // Quadratic at 0.5: 0.25·(0,0) + 0.5·(1,2) + 0.25·(2,0) = (1, 1).
            Near(new Vector3(1, 1), quadratic.getPoint(0.5f));
            Near(new Vector3(2, 0), quadratic.getPoint(1));
            // With the control point on the end, the curve is the straight segment from (0, 0) to
            // (2, 0), so its length is 2.
            Assert.Equal(2, new QuadraticLength().Of(new Vector3(0, 0), new Vector3(2, 0), new Vector3(2, 0)), 4);
        }

        /// <summary>
        /// Subclass built with null nodes that only reaches the protected quadBezierLength.
        /// </summary>
        class QuadraticLength : GoSplineQuadraticBezierSolver
        {
            public QuadraticLength() : base(null) { }
            public float Of(Vector3 start, Vector3 control, Vector3 end) { return quadBezierLength(start, control, end); }
        }

        [Fact]
        public void SplinesDrawTheirGuideLines()
        {
            Vector3 p0 = new Vector3(0, 0), p1 = new Vector3(1, 0), p2 = new Vector3(2, 1), p3 = new Vector3(3, 0);
            var nodes = new List<Vector3> { p0, p1, p2, p3 };
            Color red = Color.red, faint = new Color(1, 1, 1, 0.3f);
            new GoSplineCubicBezierSolver(nodes).drawGizmos();
            new GoSplineQuadraticBezierSolver(nodes).drawGizmos();
            new GoSplineCatmullRomSolver(nodes).drawGizmos();

            // Cubic and quadratic draw their control legs in red, the quadratic only from p0
            // through p2. Catmull-Rom draws its outer legs p0–p1 and p3–p2 in faint white, and the
            // gizmo colour ends up white.
            Assert.Equal(new[] { (p0, p1, red), (p2, p3, red), (p0, p1, red), (p1, p2, red), (p0, p1, faint), (p3, p2, faint) }, EngineHost.GizmoLines);
            Assert.Equal(Color.white, Gizmos.color);
        }

        [Fact]
        public void CueSheetIsLoadingUntilAnAcbIsAssigned()
        {
            var sheet = new CriAtomCueSheet();
            Assert.True(sheet.IsLoading);
            sheet.acb = new CriAtomExAcb();
            Assert.False(sheet.IsLoading);
        }

        [Fact]
        public void BackgroundTaskBeginsAs0AndEndsQuietly()
        {
            Assert.Equal(0UL, BackgroundTask.BeginTask());
            BackgroundTask.EndTask(0);
        }
    }
}
