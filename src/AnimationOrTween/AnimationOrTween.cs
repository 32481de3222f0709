namespace AnimationOrTween
{
	/// <summary>
	/// Determines the play-direction of the animation or tween.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	};

	/// <summary>
	/// Additional conditions that may prevent the animation from toggling.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// No additional conditions.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enables the animation before playing.
		/// </summary>

		EnableThenPlay = 1,

		/// <summary>
		/// Ignore the enabled/disabled state of the animation.
		/// </summary>

		IgnoreDisabledState = 2,
	};

	/// <summary>
	/// Additional conditions that may disable the animation when it finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Do not disable the animation.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the animation if it finishes in reverse.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Disable the animation if it finishes in a forward direction.
		/// </summary>

		DisableAfterForward = 1,
	};

	/// <summary>
	/// When to initiate animation based on clicks
	/// </summary>
	public enum Trigger
	{
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	};
}
