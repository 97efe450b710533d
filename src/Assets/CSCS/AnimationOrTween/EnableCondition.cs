namespace AnimationOrTween
{
/// <summary>
/// Whether the object will be enabled prior to playing the animation.
/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, so an unset field of this type means DoNothing.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
