/*
 * Holds back a set of NGUI tweens until a delay has passed after enabling, then restarts them all
 * from the beginning. The delay is StartDelay times the factor given to Init; for example
 * StartDelay 0.1 and factor 3 start the tweens after 0.3 seconds. Enabling resets the timer, and
 * disabling stops the tweens.
 */
using UnityEngine;

namespace NGUIComponents
{
    public class XIUITweenAnimator : XIUIData
    {
        public TweenPosition PositionAnimator;
        public TweenColor ColorAnimator;
        public TweenScale ScaleAnimator;
        public TweenRotation RotateAnimator;
        public TweenAlpha AlphaAnimator;

        public float StartDelay = 0;

        private float delaySequence;
        // 時間加總
        private float timeSum;
        // Animator是否已經開始, 如果已經開始的就不需要再次設定為開始
        private bool isAnimStart = false;

        public void Init(float delay_factor)
        {
            // Without a call here the delay stays 0 and the tweens start on the first Update.
            delaySequence = delay_factor * StartDelay;
        }

        public void Update()
        {
            if (!isAnimStart)
            {
                // 累計的時間與乘上順序的delaytime比較, 如果已經到了就開始動畫
                timeSum += Time.deltaTime;
                if (timeSum >= delaySequence)
                {
                    EnableTweenAnim(true);
                }
            }
        }

        public void EnableTweenAnim(bool val)
        {
            isAnimStart = val;
            setEnabled(PositionAnimator, val);
            setEnabled(ColorAnimator, val);
            setEnabled(ScaleAnimator, val);
            setEnabled(RotateAnimator, val);
            setEnabled(AlphaAnimator, val);
        }

        public void GoFinish()
        {
            // Jumps every tween to its end state but leaves isAnimStart unset, so if called before
            // the delay runs out, Update later rewinds and replays them.
            setSample(PositionAnimator, 1, true);
            setSample(ColorAnimator, 1, true);
            setSample(ScaleAnimator, 1, true);
            setSample(RotateAnimator, 1, true);
            setSample(AlphaAnimator, 1, true);
        }

        public void OnEnable()
        {
            timeSum = 0;
            isAnimStart = false;
        }

        public void OnDisable()
        {
            EnableTweenAnim(false);
        }

        private static void setEnabled(UITweener tween, bool val)
        {
            if (tween != null)
            {
                tween.enabled = val;
                // Every enable or disable rewinds the tween; only enabling plays it forward.
                tween.ResetToBeginning();
                if (val)
                {
                    tween.PlayForward();
                }
            }
        }

        private static void setSample(UITweener tween, float factor, bool isFinished)
        {
            if (tween != null)
            {
                tween.Sample(factor, isFinished);
            }
        }
    }
}
