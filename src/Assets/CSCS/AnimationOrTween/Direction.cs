namespace AnimationOrTween
{
/// <summary>
/// Direction that the target will play the animation.
/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward sit at -1 and +1 around Toggle at 0; keep these numeric values.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
