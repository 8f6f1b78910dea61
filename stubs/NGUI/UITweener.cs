// Stand-in for NGUI's tweens, written from their callers here: while enabled, a tween moves its
// factor over its duration (forward or in reverse) and samples its value; at the end it stops.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float factor;
    float direction = 1f;

    public float tweenFactor { get { return factor; } }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void ResetToBeginning()
    {
        factor = direction < 0 ? 1f : 0f;
        Sample(factor, false);
    }

    public void Sample(float value, bool isFinished)
    {
        factor = value < 0 ? 0 : value > 1 ? 1 : value;
        OnUpdate(factor, isFinished);
    }

    void Update()
    {
        // Advances linearly with no delay, animation curve, Loop or PingPong style or onFinished
        // delegates, so every tween here runs once and stops; NGUI's tween has all of these.
        float next = duration > 0 ? factor + direction * Time.deltaTime / duration : (direction > 0 ? 1 : 0);
        bool finished = direction > 0 ? next >= 1 : next <= 0;
        Sample(next, finished);
        if (finished) enabled = false;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    protected static Vector3 Lerp(Vector3 from, Vector3 to, float f) { return from + (to - from) * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Vector3 value;

    /// <summary>
    /// Only stores the angles, where NGUI's TweenRotation sets the transform's rotation.
    /// </summary>
    protected override void OnUpdate(float f, bool isFinished) { value = Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public Color value;

    protected override void OnUpdate(float f, bool isFinished)
    {
        value = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value;

    protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }
}
