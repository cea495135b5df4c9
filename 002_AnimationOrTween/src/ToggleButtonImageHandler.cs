/*
 * Mirrors a child UICheckbox on a toggle button. The checked state shows the pressed icon, tints
 * the label with _textPressedColor and turns the button's UIButtonMessage off. The unchecked state
 * shows the released icon, a white label and an enabled message. ToggleButton reads the state from
 * the checkbox and CheckButton takes it as an argument. Both only set _buttonEnabled, and Update
 * copies that value onto the UIButtonMessage each frame.
 */
using UnityEngine;

public class ToggleButtonImageHandler : MonoBehaviour {
	
	public GameObject _releasedIconState;
	public GameObject _pressedIconState;
	
	public UILabel _textLabel;
	
	public Color _textPressedColor;
	
	public UIButtonMessage _buttonMessage;

	public bool _buttonEnabled = false;
	
	UICheckbox _checkBox;

	// Use this for initialization
	void Start () {
		_checkBox = gameObject.GetComponentInChildren<UICheckbox>();
		
		// Replaces any reference set in the Inspector with the first UIButtonMessage found in the
		// children.
		_buttonMessage = gameObject.GetComponentInChildren<UIButtonMessage>();
		
		ToggleButton();
		
	}
	
	// Update is called once per frame
	void Update () {
		if(_buttonMessage.enabled != _buttonEnabled)
			_buttonMessage.enabled = _buttonEnabled;
	}
	
	public void ToggleButton()
	{
		if(_checkBox != null)
		{
			if(_checkBox.isChecked)
			{
				_pressedIconState.SetActive(true);
				_releasedIconState.SetActive(false);
				
				_textLabel.color = _textPressedColor;
				_buttonEnabled = false;
				
			}
			else
			{
				_pressedIconState.SetActive(false);
				_releasedIconState.SetActive(true);
				
				_textLabel.color = Color.white;
				_buttonEnabled = true;
			}
		}
	}
	
	public void CheckButton(bool check)
	{
		// Does nothing when there is no child checkbox, and never changes the checkbox's own
		// checked state.
		if(_checkBox != null)
		{
			if(check)
			{
				_pressedIconState.SetActive(true);
				_releasedIconState.SetActive(false);
				
				_textLabel.color = _textPressedColor;
				_buttonEnabled = false;
				
			}
			else
			{
				_pressedIconState.SetActive(false);
				_releasedIconState.SetActive(true);
				
				_textLabel.color = Color.white;
				_buttonEnabled = true;
			}
		}
	}
}
