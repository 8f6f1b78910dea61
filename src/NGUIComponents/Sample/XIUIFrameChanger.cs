/*
 * Cycles through the frames marked visible and shows one of them each second. Update watches the
 * wall-clock second and starts the updateVisible coroutine when it changes. The coroutine
 * activates only the frame at index nowSec % visible count and deactivates all the others. The
 * inUpdateVisible flag stops Update from starting another pass while one is still running.
 * Visibility changes by key or by SetInVisibleAll redraw at once, while SetFrameVisible by index
 * waits for the next second tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NGUIComponents.Sample
{
  [ExecuteInEditMode]
  public class XIUIFrameChanger : XIUIData
  {
    [SerializeField]
    private List<FrameGameObject> frameKeys;

    /// <summary>
    /// nowSec holds the last seen DateTime second, 0 to 59, and starts at 0, so the first pass from
    /// Start shows the first visible frame.
    /// </summary>
    private int  nowFrameIndex = 0;
    private int  nowSec = 0;
    private bool inUpdateVisible = false;
    

    public void Start()
    {
      StartCoroutine(updateVisible());
    }

    public void SetFrameVisible(int i, bool is_visible)
    {
      frameKeys[i].IsVisible = is_visible;
    }

    public void SetFrameVisible(string key, bool is_visible)
    {
      // Every entry whose GameObject name equals key is changed, so duplicate names all switch
      // together.
      foreach (var game_object in frameKeys)
      {
        if (game_object.FrameObject.name == key)
        {
          game_object.IsVisible = is_visible;
        }
      }
      // StartCoroutine is only called while active in the hierarchy, because Unity cannot start
      // coroutines on an inactive object.
      if (gameObject.activeInHierarchy)
      {
        StartCoroutine(this.updateVisible());
      }
    }

    public void SetInVisibleAll()
    {
      foreach (var game_object in frameKeys)
      {
        game_object.IsVisible = false;
      }

      if (gameObject.activeInHierarchy)
      {
        StartCoroutine(this.updateVisible());
      }
    }

    private IEnumerator updateVisible()
    {
      this.inUpdateVisible = true;

      List<GameObject> visible_frame_list = this.GetVisibleFrame();

      // With no visible frames, every frame is hidden.
      if (0 == visible_frame_list.Count)
      {
        foreach (var game_object in frameKeys)
        {
          game_object.FrameObject.SetActive(false);
        }
        yield return null;
      }
      else
      {
        // For example, with 3 visible frames at second 47, 47 % 3 = 2, so the third visible frame
        // is shown.
        nowFrameIndex = nowSec % visible_frame_list.Count;

        foreach (var game_object in frameKeys)
        {
          game_object.FrameObject.SetActive(game_object.FrameObject == visible_frame_list[nowFrameIndex]);
        }
      }

      // The flag stays set until the next frame, so Update cannot start a second pass in the same
      // frame.
      yield return null;

      this.inUpdateVisible = false;
    }

    public void Update()
    {
      if (false == this.inUpdateVisible)
      {
        if (this.nowSec != System.DateTime.Now.Second)
        {
          this.nowSec = System.DateTime.Now.Second;
          StartCoroutine(updateVisible());
        }
      }
    }

    private List<GameObject> GetVisibleFrame()
    {
      List<GameObject> ret = new List<GameObject>();
      foreach (var game_object in frameKeys)
      {
        if (false == game_object.IsVisible)
        {
          continue;
        }

        ret.Add(game_object.FrameObject);
      }
      return ret;
    }

    [Serializable]
    public class FrameGameObject
    {
      public bool       IsVisible;
      public GameObject FrameObject;
    }
  }
}
