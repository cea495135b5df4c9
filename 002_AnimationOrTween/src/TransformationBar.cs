/*
 * Wraps the UISlider on this object. Awake caches the slider and its foreground sprite, and
 * SetSliderValue writes a fill value only when the slider was found.
 */
using UnityEngine;

public class TransformationBar : MonoBehaviour
{
    public Color[] _colors;

    private int _divisions;

    private UISlider _bar;

    private UISprite _foreground;
    private int _currentDivision;
    private float _divisionPercent;

    void Awake()
    {
        _bar = gameObject.GetComponent<UISlider>();
        _foreground = _bar.foreground.GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetupTransformation()
    {
    }


    void TintBar(int index)
    {
    }

    public void SetSliderValue(float value)
    {
        if (_bar)
        {
            _bar.sliderValue = value;
        }
    }
}
