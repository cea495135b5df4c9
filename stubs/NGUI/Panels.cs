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

// Every frame puts its object on the chosen side of widgetContainer's box, or of the screen (seen through uiCamera,
// else the main camera) when no widget is set, moved by relativeOffset times the box's width and height.
public class UIAnchor : MonoBehaviour
{
    public enum Side { Center, Right, Bottom }

    public Camera uiCamera;
    public UIWidget widgetContainer;
    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;

    void Start()
    {
        if (uiCamera == null) uiCamera = Camera.main;
    }

    void Update()
    {
        float w = Screen.width, h = Screen.height, x = w / 2, y = h / 2;
        if (widgetContainer != null)
        {
            // The widget stands on its pivot; its box is relativeSize times its scale.
            Transform box = widgetContainer.transform;
            w = widgetContainer.relativeSize.x * box.localScale.x;
            h = widgetContainer.relativeSize.y * box.localScale.y;
            x = box.localPosition.x + (widgetContainer.pivotOffset.x + 0.5f) * w;
            y = box.localPosition.y + (widgetContainer.pivotOffset.y - 0.5f) * h;
        }
        if (side == Side.Right) x += w / 2;
        if (side == Side.Bottom) y -= h / 2;
        Vector3 p = new Vector3(x + relativeOffset.x * w, y + relativeOffset.y * h, 0f);

        if (widgetContainer != null)
        {
            if (widgetContainer.transform.parent != null) p = widgetContainer.transform.parent.TransformPoint(p);
            p.z = transform.position.z;
        }
        else if (uiCamera != null)
        {
            p.z = uiCamera.WorldToScreenPoint(transform.position).z;
            p = uiCamera.ScreenToWorldPoint(p);
        }
        else return;
        transform.position = p;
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
