/*
 * Maps a numeric asset ID to a texture path and loads or clears the texture through the base
 * attachment. Setting AssetID to a new positive value builds the path from GetAssetName, and
 * subclasses can override that name.
 */
using UnityEngine;
using System;

namespace NGUIComponents.Sample
{
  public class XIUIIdAttachment : XIUIAttachment
  {
    [HideInInspector]
    [SerializeField]
    int assetId;


    string assetName = string.Empty;

    public int AssetID
    {
      get
      {
        return this.assetId;
      }
      set
      {
        // Assigning the same ID again does nothing, so no reload happens.
        if (this.assetId == value)
        {
          return;
        }

        this.assetId = value;
        // Zero or negative IDs clear the texture instead of loading.
        if (0 >= this.assetId)
        {
          this.SetEmptyTexture();
        }
        else
        {
          this.Load();
        }
      }
    }

    public virtual string GetAssetName()
    {
      return assetName;
    }

    public void SetAssetName(string name)
    {
      this.assetName = name;
    }

    public void Load()
    {
      this.load(this.GetAssetPath());
    }

    public String GetAssetPath()
    {
      // For example, name BannerTop and ID 42 give Attach/BannerTop/bannertop_00042.png.
      return String.Format("Attach/{0}/{1}_{2:D5}.png",
                           this.GetAssetName(),
                           this.GetAssetName().ToLower(),
                           this.AssetID);
    }
  }
}
