namespace DOE
{
	// Each value is the index of its maker in DOETweenCreators.Makers and is saved in DOEData.
	public enum DOETweenCreatorTypes
	{
		RandMove,
		RandLocalMove,
		RandRotate,
		RandLocalRotate,
		RandScale,
		RandFade,
		Fade,
		Scale
	}
}
