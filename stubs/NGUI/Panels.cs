// Stand-in for NGUI 2's panels and layout: UIPanel (clip area), UIAnchor (places its object against a widget or
// the screen), UIDraggablePanel and UIDragPanelContents (drag-scrolled lists; nothing drags here), UIScrollBar.
// Data sets UIPanel clipRange.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    // Centre x, y and size z, w of the visible area, in the panel's local units.
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera;
    public UIWidget widgetContainer;
    public Side side = Side.Center;
    // Offset in fractions of the container's (or screen's) width and height.
    public Vector2 relativeOffset = Vector2.zero;

    void Start()
    {
        // As NGUI: the first camera that draws this object's layer (every camera draws every layer here).
        if (uiCamera == null && Camera.allCameras.Length > 0) uiCamera = Camera.allCameras[0];
        Update();
    }

    // Every frame, like NGUI 2: the object is put on the chosen side of the widget, or of the screen when no widget is set.
    void Update()
    {
        Rect r;
        if (widgetContainer != null)
        {
            Transform wt = widgetContainer.transform;
            Vector3 ls = wt.localScale, lp = wt.localPosition;
            Vector2 size = widgetContainer.relativeSize, off = widgetContainer.pivotOffset;
            float w = size.x * ls.x, h = size.y * ls.y;
            r = new Rect(lp.x + off.x * w, lp.y + (off.y - 1f) * h, w, h);
        }
        else if (uiCamera != null) r = new Rect(0f, 0f, Screen.width, Screen.height);
        else return;

        Vector3 v = new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, 0f);
        if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) v.x = r.x + r.width;
        else if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) v.x = r.x;
        if (side == Side.Top || side == Side.TopRight || side == Side.TopLeft) v.y = r.y + r.height;
        else if (side == Side.Bottom || side == Side.BottomRight || side == Side.BottomLeft) v.y = r.y;
        v.x = Mathf.Round(v.x + relativeOffset.x * r.width);
        v.y = Mathf.Round(v.y + relativeOffset.y * r.height);

        if (widgetContainer != null)
        {
            Transform parent = widgetContainer.transform.parent;
            if (parent != null) v = parent.TransformPoint(v);
            v.z = transform.position.z;
        }
        else
        {
            v.z = uiCamera.WorldToScreenPoint(transform.position).z;
            v = uiCamera.ScreenToWorldPoint(v);
        }
        if (transform.position != v) transform.position = v;
    }
}

// The game hands it the callback for the end of a drag.
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;
}

// The game puts one on list items.
public class UIDragPanelContents : MonoBehaviour { }

// The game only keeps a reference to one.
public class UIScrollBar : MonoBehaviour { }
