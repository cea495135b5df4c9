// Stand-in for NGUI 2's controls: UIButtonMessage, UIImageButton, UICheckbox, UISlider, and UICamera's highlight query.
// They react to the NGUI event messages (OnClick, OnPress(bool), OnHover(bool)) that reach their object by SendMessage.
// Data sets UIButtonMessage target, functionName, trigger, includeChildren; UIImageButton target, normalSprite,
// hoverSprite, pressedSprite; UICheckbox checkSprite, eventReceiver, functionName, startsChecked, radioButtonRoot,
// optionCanBeNone; UISlider foreground, direction, rawValue, fullSize.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The object under the pointer; there is no pointer here, so it is whatever a driver sets.
    public static GameObject hoveredObject;

    public static bool IsHighlighted(GameObject go)
    {
        return go != null && hoveredObject == go;
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnHover(bool isOver)
    {
        if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick) Send();
    }

    // Calls functionName(this button's GameObject) on the target (this object when unset), or on all its children too.
    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        if (includeChildren)
        {
            foreach (Transform t in target.GetComponentsInChildren<Transform>())
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

// Swaps its sprite's image for hover and press.
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void OnEnable()
    {
        if (target == null) target = GetComponentInChildren<UISprite>();
        SetSprite(UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
    }

    void OnHover(bool isOver)
    {
        if (enabled) SetSprite(isOver ? hoverSprite : normalSprite);
    }

    void OnPress(bool pressed)
    {
        if (enabled) SetSprite(pressed ? pressedSprite : UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
    }

    void SetSprite(string spriteName)
    {
        if (target == null) return;
        target.spriteName = spriteName;
        target.MakePixelPerfect();
    }
}

// A toggle: a click flips it; in a radio group (same radioButtonRoot) checking one unchecks the others.
// Each change sends functionName(bool isChecked) to eventReceiver (this object when unset).
public class UICheckbox : MonoBehaviour
{
    public UISprite checkSprite;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    public bool optionCanBeNone;

    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
    }

    void Awake()
    {
        Set(startsChecked);
    }

    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    // Before Start it only changes the starting state; no message is sent.
    void Set(bool state)
    {
        if (mStarted && mChecked == state) return;
        if (!mStarted) startsChecked = state;
        else if (radioButtonRoot != null && state)
        {
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        }
        mChecked = state;
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        if (mStarted && eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
    }
}

// A bar: sliderValue (0..1) sizes the foreground (its fill amount when it is a filled sprite, else its scale
// along the direction).
public class UISlider : MonoBehaviour
{
    public enum Direction { Horizontal, Vertical }

    public Transform foreground;
    public Direction direction = Direction.Horizontal;
    [SerializeField] float rawValue = 1f;
    // The foreground's scale at value 1 (its scale at start when left zero).
    public Vector2 fullSize = Vector2.zero;

    public float sliderValue { get { return rawValue; } set { Set(value, false); } }

    void Start()
    {
        Set(rawValue, true);
    }

    void Set(float input, bool force)
    {
        float val = Mathf.Clamp01(input);
        if (val < 0.001f) val = 0f;
        if (!force && val == rawValue) return;
        rawValue = val;
        if (foreground != null)
        {
            UIFilledSprite filled = foreground.GetComponent<UIFilledSprite>();
            if (filled != null) filled.fillAmount = val;
            else
            {
                if (fullSize == Vector2.zero) fullSize = foreground.localScale;
                Vector3 scale = new Vector3(fullSize.x, fullSize.y, foreground.localScale.z);
                if (direction == Direction.Horizontal) scale.x *= val; else scale.y *= val;
                foreground.localScale = scale;
            }
        }
    }
}
