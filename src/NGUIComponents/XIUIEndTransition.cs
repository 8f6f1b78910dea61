/*
 * Runs a tween and calls a callback once AnimationSeconds have passed since Play.
 */
using UnityEngine;

namespace NGUIComponents
{
  public class XIUIEndTransition : MonoBehaviour
  {
    public XIUIPlayTween Target;
    public float         AnimationSeconds;

    private float deltaTime;
    private bool  isTransitionEnded;


    private System.Action endCallback;
    public  void Awake()
    {
      if (null == Target)
      {
        Target = gameObject.GetComponent<XIUIPlayTween>();
        if (null == Target)
        {
          //This object can not use
        }
      }
    }
    public void Update()
    {
      // Once ended, the timer stops until Play resets it.
      if (false != isTransitionEnded)
      {
        return;
      }

      // The timer also runs before Play is called, but with no callback set nothing happens.
      deltaTime += Time.deltaTime;
      // For example, AnimationSeconds 0.5 at 60 fps ends after about 30 frames.
      if (deltaTime < AnimationSeconds)
      {
        return;
      }

      isTransitionEnded = true;

      if (null != endCallback)
      {
        endCallback();
      }
    }

    public void Play(System.Action end_callback = null)
    {
      endCallback       = end_callback;
      deltaTime         = 0f;
      isTransitionEnded = false;

      Target.Play(true);
    }
  }
}
