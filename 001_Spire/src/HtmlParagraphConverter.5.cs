/*
 * Returns a dictionary entry's text with surrounding whitespace trimmed, or an empty string when
 * the entry is null.
 */
using System;
using System.Collections;

internal partial class HtmlParagraphConverter : ConverterBase
{
    private string GetTrimmedValue(IDictionary values, string key)
    {
        if (values[key] != null)
        {
            if (values[key].ToString().Trim() != "")
            {
                return values[key].ToString().Trim();
            }
        }
        // Null and whitespace-only entries both land here, so "  " yields "".
        return "";
    }
}
