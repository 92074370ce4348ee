/// <summary>
/// A color list whose Kind is Effect; its private constructor also sets ListKind to Effect.
/// </summary>
internal class EffectColorList : ColorListBase
{
	internal const string ElementName = "effectClrLst";

	[System.Runtime.CompilerServices.SpecialName]
	internal override ColorKind Kind()
	{
		return ColorKind.Effect;
	}

	private EffectColorList()
	{
		base.ListKind = ColorKind.Effect;
	}
}
