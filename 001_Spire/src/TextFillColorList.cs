/*
 * Names txFillClrLst and reports spr᳞.ᜄ from its override and at construction.
 */
using Spire.Presentation.Drawing;

internal class TextFillColorList : chn
{
	internal const string XmlName = "txFillClrLst";

	internal override spr᳞ ᜀ()
	{
		return spr᳞.ᜄ;
	}

	private TextFillColorList()
	{
		base.ᜃ = spr᳞.ᜄ;
	}
}
