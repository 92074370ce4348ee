/*
 * Copies an extended format and its colors but keeps a separate font created from the source's
 * font, which GetFont returns; the font index becomes -1.
 */
using MellaRio.Core;

internal class ProxyFont : XlsExtendedFormat
{
	private IFont font;

	public ProxyFont(XlsExtendedFormat format) : base((AppHost) format.AppImplementation, format.Parent)
	{
		format.CopyFormatTo(this);
		this.font = AppImplementation.CreateFont(format.GetFont());
		this.SetFontIndex(-1);
		this.CreateColorObjects();
		this.CopyColorsFrom(format);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override IFont GetFont() => this.font;
}
