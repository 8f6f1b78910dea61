/*
 * Downloads a texture with WWW and shows it on the UITexture of the same object. load starts a
 * request, and Update polls it each frame until it is done. Update then assigns the result or
 * clears the texture on error, and raises OnChange.
 */
using UnityEngine;
using XIUIObjects;

namespace NGUIComponents
{
  public class XIUIAttachment : XIUIData
  {
    /// <summary>
    /// blankTexture is a 1x1 texture created once and shared by every instance.
    /// </summary>
    static Texture2D blankTexture;
    UITexture        attachHolder;


    WWW www;


    public event System.Action<Texture2D> OnChange;

    public Texture Texture
    {
      get
      {
        if (null == attachHolder)
        {
          return null;
        }

        return attachHolder.mainTexture;
      }
    }

    public void Awake()
    {
      if (null == blankTexture)
      {
        blankTexture = new Texture2D(1, 1);
      }

      this.attachHolder = gameObject.GetComponent<UITexture>();
      if (null == attachHolder)
      {
        //This object can not use.
      }
    }

    protected void load(string path)
    {
      // A new request replaces any pending one, so the earlier result is never applied.
      www = new WWW(ZenriTo.PathUtility.PathCombine(XIUISettings.AttachBaseUrl, path));
    }

    public void SetEmptyTexture()
    {
      this.attachHolder.mainTexture = blankTexture;
      this.attachHolder.mainTexture = null;

      if (null != OnChange)
      {
        // Listeners receive null when the texture is cleared.
        OnChange(null);
      }
    }

    public void Update()
    {
      if (false == (null != www && www.isDone && null != attachHolder))
      {
        return;
      }

      if (null != www.error)
      {
        Debug.LogError(www.error);
        this.attachHolder.mainTexture = null;
        www = null;
        return;
      }

      this.attachHolder.mainTexture = www.texture;

      if (null != OnChange)
      {
        OnChange(www.texture);
      }

      // Clearing www means each finished request is handled only once.
      www = null;
    }
  }
}
