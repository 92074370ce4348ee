/*
 * Makes a copy of an element that holds its own font object, built from the source element's font
 * and returned by GetFont.
 */
namespace MellaRio.Core;

internal class CachedFontStyle : ApplicationElement
{
	public CachedFontStyle(ApplicationElement A_0)
		: base((ApplicationImplementation)A_0.AppImplementation, A_0.Parent)
	{
		A_0.RegisterDependent((ApplicationElement)this);
		// The font is created here, before CopyFrom runs, so GetFont already has a value during
		// the copy.
		innerFont = AppImplementation.CreateFont(A_0.GetFont());
		this.SetFontIndex(-1);
		Initialize();
		this.CopyFrom(A_0);
	}

	public override IFont GetFont()
	{
		return innerFont;
	}
}
