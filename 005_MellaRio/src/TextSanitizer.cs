/*
 * Turns a value into display text with control characters stripped. Null becomes an empty string,
 * and formula tokens and empty text pass through unchanged. Other values are converted with
 * ToString and filtered character by character.
 */
using System.Text;

internal class TextSanitizer
{
    internal static object SanitizeValue(object value)
    {
        if (value == null)
        {
            return "";
        }
        if (value is FormulaToken2)
        {
            return value;
        }
        string text = value.ToString();
        if (text.Length == 0)
        {
            return text;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            int code = text[i];
            // Every code below 32 is dropped, and the switch drops six more codes. All other
            // characters are copied in their original order.
            if (code < 32)
            {
                continue;
            }
            switch (code)
            {
                case 127:
                case 129:
                case 141:
                case 143:
                case 144:
                case 157:
                    continue;
            }
            stringBuilder.Append(text[i]);
        }
        return stringBuilder.ToString();
    }
}
