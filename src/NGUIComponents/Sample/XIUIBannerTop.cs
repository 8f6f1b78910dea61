/*
 * A UITexture attachment whose asset name is fixed to BannerTop.
 */
using UnityEngine;

namespace NGUIComponents.Sample
{
  [RequireComponent(typeof(UITexture))]
  [ExecuteInEditMode]
  public class XIUIBannerTop : XIUIIdAttachment
  {
    public override string GetAssetName()
    {
      return "BannerTop";
    }
  }
}
