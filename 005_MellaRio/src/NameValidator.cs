using System.Globalization;
using System.Text;

/// <summary>
/// Checks on names and values that the formula, record and XML writers make, and the bytes of a
/// BIFF8 string. Only the members whose meaning their callers show are written: a string's bytes
/// (one byte a character when every character fits in one, else UTF-16; the callers tell the two
/// apart by comparing the byte count with the character count), whether a text is a number, and
/// whether a sheet name must be quoted in a reference (NeedsQuotes, bbkh).
/// </summary>
internal static class NameValidator
{
    internal static byte[] GetStringBytes(string text)
    {
        foreach (char c in text)
        {
            if (c > 0xFF)
            {
                return Encoding.Unicode.GetBytes(text);
            }
        }
        byte[] bytes = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            bytes[i] = (byte)text[i];
        }
        return bytes;
    }

    internal static byte[] GetBytes(string text) { return GetStringBytes(text); }

    internal static byte[] GetCompressedBytes(string text) { return GetStringBytes(text); }

    internal static bool IsNumber(string text)
    {
        double value;
        return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    internal static bool IsNumeric(string text) { return IsNumber(text); }

    /// <summary>
    /// A sheet name is quoted in a reference ('Sheet 1'!A1) unless it is letters, digits, '_' and
    /// '.', does not start with a digit, and does not read as a cell reference (A1, R1C1).
    /// </summary>
    internal static bool NeedsQuotes(string name)
    {
        if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]))
        {
            return true;
        }
        foreach (char c in name)
        {
            if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
            {
                return true;
            }
        }
        return System.Text.RegularExpressions.Regex.IsMatch(name, @"^([A-Za-z]{1,3}\d+|[Rr]\d*[Cc]\d*)$");
    }

    internal static bool bbkh(string name) { return NeedsQuotes(name); }
}
