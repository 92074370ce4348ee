/*
 * Formats values into FormatResult objects through one FormatContext2 that holds the current
 * FontTransition. The constructor builds settings from the calendar and then installs a font, so a
 * font exists before any value is formatted.
 */
using System.Drawing;
using System.Security.Cryptography;
internal partial class TextStyler
{
	private FormatSettings settings;
	private FormatContext2 context = new FormatContext2();
	public TextStyler(CalendarSetting calendar, string fontName, int fontSize, FontStyle fontStyle)
	{
		settings = new FormatSettings(calendar);
		Format(fontName, fontSize, fontStyle);
	}
	public void Format(string fontName, int fontSize, FontStyle fontStyle)
	{
		// Builds a new FontTransition on every call and passes it to context.
		axcm = new FontTransition(fontName, fontSize, fontStyle, false);
		context.aose(axcm);
	}
	public FormatResult Format(object value, string format, bool option)
	{
		return settings.ohp(format, option).__n5feceb66ffc86f38d952786c(context, value);
	}
	public FormatResult Format(object value, string format, string fontName, int fontSize, FontStyle fontStyle, double progress, bool option)
	{
		// Changes the existing axcm in place rather than creating a new one.
		axcm.SetFont(fontName, fontSize, fontStyle);
		axcm.SetProgress(progress);
		return settings.ohp(format, option).__n5feceb66ffc86f38d952786c(context, value);
	}
}
