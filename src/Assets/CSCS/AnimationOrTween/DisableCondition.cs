namespace AnimationOrTween
{
/// <summary>
/// Whether the animation will disable the object it's attached to after playing.
/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signs match Direction: -1 goes with Reverse and +1 with Forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
