/*
 * Formats a date or number through a reference block built with full-width or half-width text
 * encoding. The result is appended to the output whole, or as just its last character.
 */
using System;
using System.Text;

internal class TextExporter : Fragment
{
	internal TextExporter(FormatContext context, string name, string pattern, bool fullWidth)
		: base(context, name, pattern)
	{
		referenceBlock = new ReferenceBlock(context, fullWidth ? TextEncodings.GetFullWidth() : TextEncodings.GetHalfWidth(), false);
		if (!fullWidth)
		{
			// When the context's language id is 0, the settings' default language id is used
			// instead.
			if (CultureHelper.IsLanguage(2052, context.GetLanguageId() == 0 ? context.GetSettings().GetDefaultLanguageId() : context.GetLanguageId()))
			{
				useLastCharOnly = true;
				return;
			}
		}
		useLastCharOnly = false;
	}

	protected override void Format(FormatSpec spec, DateTime date, double value, StringBuilder result)
	{
		ResultWriter writer = referenceBlock.Format(spec, date, value, false);
		char[] array = writer.GetChars();
		// Null or empty output appends nothing.
		if (array == null || array.Length < 1)
		{
			return;
		}
		if (useLastCharOnly)
		{
			result.Append(array[array.Length - 1]);
			return;
		}
		result.Append(array);
	}
}
