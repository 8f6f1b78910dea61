// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture), UIPanel, UIGrid and
// UIButton, written from their callers here: sizes, pivots and corners, text, texture, a
// panel's clipping offset. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;

    /// <summary>Bottom-left, top-left, top-right, bottom-right, relative to the pivot.</summary>
    public Vector3[] localCorners
    {
        get
        {
            int p = (int)pivot;
            float x0 = -(p % 3) * 0.5f * width;
            float y0 = -(2 - p / 3) * 0.5f * height;
            return new[]
            {
                new Vector3(x0, y0), new Vector3(x0, y0 + height),
                new Vector3(x0 + width, y0 + height), new Vector3(x0 + width, y0)
            };
        }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;

    /// <summary>No atlas here, so a sprite has no native size to take.</summary>
    public void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    public Vector2 clipOffset;
    public float width = 640;
    public float height = 1136;
    public OnClippingMoved onClipMove;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
}

public class UIButton : MonoBehaviour
{
}
