/*
 * Date-format token that writes one of two given texts: the first for hours 0 to 11 and the second
 * for hours 12 to 23.
 */
using System;
using System.Text;

internal class AmPmToken : AffixNode
{
	private string amText;

	private string pmText;

	internal AmPmToken(Container container, string prefix, string suffix, string am, string pm)
		: base(container, prefix, suffix)
	{
		amText = am;
		pmText = pm;
	}

	protected override void AppendAmPm(FormatArgs args, DateTime date, double value, StringBuilder builder)
	{
		if (date.Hour < 12)
		{
			builder.Append(amText);
		}
		else
		{
			builder.Append(pmText);
		}
	}
}
