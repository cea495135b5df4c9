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

// A bar: sliderValue (0..1) is shown as the fill amount of its foreground (a filled sprite) when it has one.
public class UISlider : MonoBehaviour
{
    public Transform foreground;
    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set
        {
            mValue = Mathf.Clamp01(value);
            if (foreground != null) foreground.GetComponent<UIFilledSprite>().fillAmount = mValue;
        }
    }
}
