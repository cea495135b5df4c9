namespace AnimationOrTween
{
	/// <summary>
	/// Enumerations used by the classes in this script.
	/// NOTE: Never change the order of these enumerations as they are used by the internal engine.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Whether the tween will be disabled when the tweening operation is complete.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signed values follow Direction: -1 for reverse, 1 for forward, and 0 to keep the
		/// tween enabled.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Whether a disabled tween will need to be enabled before it will play.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Picks whether a disabled tween is enabled first or stays as it is.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Direction that the tween should play (and whether it passes the direction to its children).
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction, and 0 flips whatever direction the tween currently
		/// has.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
