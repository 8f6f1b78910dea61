// Stand-in for NGUI's UIScrollView, UICamera and NGUITools, written from their callers here.
// The scroll view moves its content by the current touch's delta while pressed and dragged,
// shifting its panel's clipOffset the other way (scrolling down a list makes clipOffset.y
// negative) and telling the panel's onClipMove. UICamera only holds what the host sets.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted
    }

    public Movement movement = Movement.Vertical;
    public float scrollWheelFactor = 0.25f;

    bool pressed;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public bool isDragging { get; private set; }

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    public void Press(bool isPressed)
    {
        pressed = isPressed;
        if (!isPressed) isDragging = false;
    }

    public void Drag()
    {
        if (!pressed || !enabled) return;
        isDragging = true;
        Vector2 d = UICamera.currentTouch.delta;
        MoveRelative(new Vector3(canMoveHorizontally ? d.x : 0, canMoveVertically ? d.y : 0));
    }

    public void Scroll(float delta)
    {
        if (!enabled) return;
        float move = delta * scrollWheelFactor * panel.height;
        MoveRelative(canMoveVertically ? new Vector3(0, -move) : new Vector3(move, 0));
    }

    /// <summary>Moves the content, and the clipping the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        p.clipOffset = p.clipOffset - (Vector2)relative;
        if (p.onClipMove != null) p.onClipMove(p);
    }

    /// <summary>Back to the top of the content.</summary>
    public void ResetPosition()
    {
        Vector2 offset = panel.clipOffset;
        if (offset.x != 0 || offset.y != 0) MoveRelative(offset);
    }
}

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller
    }

    public class MouseOrTouch
    {
        public Vector2 delta;
        public GameObject pressed;
        public GameObject dragged;
    }

    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static GameObject hoveredObject;

    public static bool IsHighlighted(GameObject go)
    {
        return hoveredObject != null && hoveredObject == go;
    }

    static void ResetStandIn()
    {
        currentScheme = ControlScheme.Touch;
        currentTouch = new MouseOrTouch();
        hoveredObject = null;
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static bool GetActive(GameObject go)
    {
        return go && go.activeInHierarchy;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb && mb.enabled && mb.gameObject.activeInHierarchy;
    }
}
