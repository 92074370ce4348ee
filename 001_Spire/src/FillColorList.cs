/// <summary>
/// A color list whose Kind is Fill; its private constructor also sets ListKind to Fill.
/// </summary>
internal class FillColorList : ColorListBase
{
	internal const string ElementName = "fillClrLst";

	[System.Runtime.CompilerServices.SpecialName]
	internal override ColorKind Kind()
	{
		return ColorKind.Fill;
	}

	private FillColorList()
	{
		base.ListKind = ColorKind.Fill;
	}
}
