/*
 * Returns a LayoutContext for WorkbookText and a Worksheet3 for any other kind, each built from
 * the font and color.
 */
using System.Drawing;
internal partial class RendererFactory
{
	public static CellList CreateRenderer(Kind kind, Font font, Color color)
	{
		if (kind == Kind.WorkbookText)
		{
			return new LayoutContext(font, color);
		}
		return new Worksheet3(font, color);
	}
}
