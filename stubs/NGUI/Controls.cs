// Stand-in for NGUI 2's controls: UIButtonMessage, UIImageButton, UICheckbox, UISlider, and UICamera's highlight query.
// They react to the NGUI event messages (OnClick, OnPress(bool)) that reach their object by SendMessage.
// Data sets UIButtonMessage target, functionName; UIImageButton normalSprite, hoverSprite, pressedSprite;
// UISlider foreground.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // Whether the pointer is over the object; there is no pointer here.
    public static bool IsHighlighted(GameObject go)
    {
        return false;
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    // Calls functionName(this button's GameObject) on the target (this object when unset).
    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

// Swaps its sprite's image for press.
public class UIImageButton : MonoBehaviour
{
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void OnEnable()
    {
        SetSprite(UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
    }

    void OnPress(bool pressed)
    {
        if (enabled) SetSprite(pressed ? pressedSprite : UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
    }

    void SetSprite(string spriteName)
    {
        UISprite target = GetComponentInChildren<UISprite>();
        if (target == null) return;
        target.spriteName = spriteName;
        target.MakePixelPerfect();
    }
}

// A toggle that holds its state: no data wires one, so nothing clicks it and it tells no one.
public class UICheckbox : MonoBehaviour
{
    public bool isChecked { get; set; } = true;
}

// A bar: sliderValue (0..1) sizes the foreground (its fill amount when it is a filled sprite, else its width).
public class UISlider : MonoBehaviour
{
    public Transform foreground;
    [SerializeField] float rawValue = 1f;
    // The foreground's scale at value 1 (its scale when first set).
    Vector2 fullSize = Vector2.zero;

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
                foreground.localScale = new Vector3(fullSize.x * val, fullSize.y, foreground.localScale.z);
            }
        }
    }
}
