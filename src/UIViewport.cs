using UnityEngine;

/// <summary>
/// Simple script that's able to reposition and resize the camera's viewport rect in isolation. Useful if you
/// have no control over the viewport (for example it's a 3D model's camera) but you want to only draw a particular region.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;
    
    void Start ()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }
    
    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            var active = topLeft.gameObject.activeInHierarchy;
            if (active)
            {
                var tl = sourceCamera.WorldToScreenPoint(topLeft.position);
                var br = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Screen points put the viewport's origin bottom-left, so y starts at br.y. E.g.
                // tl (100,500), br (300,200) on 1000x1000 gives x 0.1, y 0.2, w 0.2, h 0.3.
                var rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
                var orthographicSize = fullSize * rect.height;
                
                // Assigns only on change, so a still region writes nothing to the camera each
                // frame.
                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != orthographicSize) mCam.orthographicSize = orthographicSize;
                mCam.enabled = true;
            }
            else
            {
                // The camera draws only while topLeft is active; if either corner is unset, it is
                // left as it is.
                mCam.enabled = false;
            }
        }
    }
}
