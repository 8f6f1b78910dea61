// Jobs 23, 27-29: components that act some frames or seconds after they are enabled or played.
using NGUIComponents;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
    public class TimedTests
    {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so every test starts from a
        /// reset EngineHost.
        /// </summary>
        public TimedTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void TweenAnimatorStartsAfterItsDelayAndGoesToFinish()
        {
            // The object starts inactive, so every field is set before SetActive(true) enables the
            // components.
            GameObject go = Scene.Inactive("Panel");
            var tween = go.AddComponent<TweenPosition>();
            tween.enabled = false;
            tween.to = new Vector3(100, 0, 0);
            var animator = go.AddComponent<XIUITweenAnimator>();
            animator.PositionAnimator = tween;
            animator.StartDelay = 0.5f;
            go.SetActive(true);
            animator.Init(2);
            // Three 0.25 s frames make 0.75 s, still short of the start. The fourth frame, at 1.0
            // s, has switched the tween on.
            EngineHost.Frames(3, 0.25f);
            Assert.False(tween.enabled);
            EngineHost.Frame(0.25f);
            Assert.True(tween.enabled);
            animator.GoFinish();
            Assert.Equal(new Vector3(100, 0, 0), go.transform.localPosition);
            // Deactivating turns the tween off. Reactivating without a new Init does not restart
            // it within 0.75 s.
            go.SetActive(false);
            Assert.False(tween.enabled);
            go.SetActive(true);
            EngineHost.Frames(3, 0.25f);
            Assert.False(tween.enabled);
        }

        [Fact]
        public void EndTransitionPlaysAndCallsBackAfterAnimationSeconds()
        {
            GameObject go = Scene.Inactive("Dialog");
            go.AddComponent<XIUIPlayTween>();
            var tween = go.AddComponent<TweenAlpha>();
            tween.enabled = false;
            var transition = go.AddComponent<XIUIEndTransition>();
            transition.AnimationSeconds = 0.5f;
            go.SetActive(true);
            // Five 0.2 s frames pass before Play, and the callback still waits its full time
            // afterwards, so time since enable does not count toward AnimationSeconds.
            EngineHost.Frames(5, 0.2f);
            int calls = 0;
            transition.Play(() => calls++);
            Assert.True(tween.enabled);
            // At 0.4 s after Play the 0.5 s have not passed. By 1.0 s the callback has run exactly
            // once.
            EngineHost.Frames(2, 0.2f);
            Assert.Equal(0, calls);
            EngineHost.Frames(3, 0.2f);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void ResetPositionResetsItsScrollViewOneFrameAfterEnable()
        {
            GameObject go = Scene.Inactive("List");
            go.AddComponent<XIUIResetPosition>();
            UIPanel panel = go.GetComponent<UIPanel>();
            panel.clipOffset = new Vector2(0, -200);
            go.SetActive(true);
            // Enabling alone leaves the offset at -200; the reset lands on the next frame.
            Assert.Equal(-200f, panel.clipOffset.y);
            EngineHost.Frame();
            Assert.Equal(0f, panel.clipOffset.y);
        }

        [Fact]
        public void DisplaceMovesTallObjectsDown0_3SecondsAfterEnable()
        {
            GameObject tall = Scene.Inactive("Tall");
            GameObject plain = Scene.Inactive("Plain");
            tall.transform.localScale = new Vector3(1, 1.25f, 1);
            tall.transform.localPosition = new Vector3(0, 10, 0);
            plain.transform.localScale = new Vector3(1, 0.5f, 1);
            foreach (GameObject go in new[] { tall, plain })
            {
                go.AddComponent<XIUIDisplace>();
                go.SetActive(true);
            }
            // At 0.2 s nothing has moved. At 0.4 s the 0.3 s delay has passed, and the tall object
            // (y scale 1.25) is 0.25 × 568 = 142 lower, at y −132, while the plain one (y scale
            // 0.5) stays at the origin.
            EngineHost.Frame(0.2f);
            Assert.Equal(new Vector3(0, 10, 0), tall.transform.localPosition);
            EngineHost.Frame(0.2f);
            Assert.Equal(new Vector3(0, 10 - 0.25f * 568, 0), tall.transform.localPosition);
            Assert.Equal(Vector3.zero, plain.transform.localPosition);
            // Re-enabling and waiting 0.4 s again does not shift the tall object a second time.
            tall.SetActive(false);
            tall.SetActive(true);
            EngineHost.Frame(0.4f);
            Assert.Equal(new Vector3(0, 10 - 0.25f * 568, 0), tall.transform.localPosition);
        }
    }
}
