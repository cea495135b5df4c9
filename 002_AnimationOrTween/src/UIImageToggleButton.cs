using UnityEngine;

/// <summary>
/// Switches the target sprite between an on and an off image each time the button is released.
/// If no target is set, the first sprite found in the children is used.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Image Toggle Button")]
public class UIImageToggleButton : MonoBehaviour
{
    public UISprite target;
    public string onSprite;
    public string offSprite;

    private bool on;

    /// <summary>
    /// Sets the state directly. Ignored when the component is disabled or has no target.
    /// </summary>
    public void Toggle(bool toggle)
    {
        if (enabled && target != null)
        {
            on = toggle;
            target.spriteName = toggle ? onSprite : offSprite;
            target.MakePixelPerfect();
        }
    }

    void OnEnable()
    {
        if (target != null)
        {
            // On enable, the sprite follows the highlight state rather than the stored on flag.
            target.spriteName = UICamera.IsHighlighted(gameObject) ? onSprite : offSprite;
        }
    }

    void Start()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
    }

    /// <summary>
    /// Flips on release only (toggle false), so one full tap toggles once.
    /// </summary>
    void OnPress(bool toggle)
    {
        if (enabled && target != null && !toggle)
        {
            on = !on;
            target.spriteName = on ? onSprite : offSprite;
            target.MakePixelPerfect();
        }
    }
}
