/// <summary>
/// Derives a format from another, holding a font created once from that format's font and returned
/// by GetFont.
/// </summary>
internal class FontWrapper : ExtendedFormat
{
	private MellaRio.Core.IFont wrappedFont;

	public FontWrapper(ExtendedFormat format)
		: base(format.AppImplementation, format.Parent)
	{
		format.CopyStateFrom(this);
		wrappedFont = AppImplementation.CreateFont(format.GetFont());
		SetFontIndex(-1);
		InitializeColors();
		CopyBorderColors(format);
	}

	public override MellaRio.Core.IFont GetFont()
	{
		return wrappedFont;
	}
}
