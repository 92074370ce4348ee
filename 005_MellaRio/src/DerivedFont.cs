internal partial class DerivedFont : ExtendedFormat
{
	/// <summary>
	/// Registers the source's font; the Font() override returns this registered object instead.
	/// </summary>
	public DerivedFont(ExtendedFormat format)
		: base((AppImplementation2)format.AppImplementation, format.Parent)
	{
		format.CopyTo(this);
		font = AppImplementation.RegisterFont(format.Font());
		SetFontIndex(-1);
		// Color objects are created before CopyColorObjects fills them from the source format.
		CreateColorObjects();
		CopyColorObjects(format);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override MellaRio.Core.IFont Font()
	{
		return font;
	}
}
