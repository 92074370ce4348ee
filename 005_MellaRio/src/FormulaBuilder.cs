/*
 * Turns a value into a FormatResult for a format string, using a font setting held in a shared
 * value context. SetFont, which the constructor also runs, creates that setting and hands it to
 * the context, and both build methods pass the context and the value on.
 */
using System.Drawing;

internal partial class FormulaBuilder
{
	private FormatVisitor formatVisitor;

	private ValueContext valueContext = new ValueContext();

	public FormulaBuilder(Application application, string fontName, int fontSize, FontStyle fontStyle)
	{
		formatVisitor = new FormatVisitor(application);
		SetFont(fontName, fontSize, fontStyle);
	}

	public void SetFont(string fontName, int fontSize, FontStyle fontStyle)
	{
		axbu = new FontSetting(fontName, fontSize, fontStyle, false);
		valueContext.aoro(axbu);
	}

	public FormatResult BuildExpression(object value, string format, bool flag)
	{
		return formatVisitor.oha(format, flag).__n5feceb66ffc86f38d952786c(valueContext, value);
	}

	public FormatResult BuildFormattedExpression(object value, string format, string fontName, int fontSize, FontStyle fontStyle, double zoom, bool flag)
	{
		// Alters the current setting in place instead of creating a new one as SetFont does.
		axbu.SetFont(fontName, fontSize, fontStyle);
		axbu.SetZoom(zoom);
		return formatVisitor.oha(format, flag).__n5feceb66ffc86f38d952786c(valueContext, value);
	}
}
