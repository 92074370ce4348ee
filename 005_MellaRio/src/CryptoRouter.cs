/// <summary>
/// Sends record-length checks, formula encoding and reference-token encoding to one of two
/// implementations, picked on each call by whether the rows' book is in native mode; nothing is
/// cached, so a mode change affects the next call.
/// </summary>
internal class CryptoRouter
{
    internal static bool Transform(RowCollection rows, byte[] data, int length)
    {
        if (rows.GetBook().IsNativeMode())
        {
            return NativeCipher.IsValidRecordLength(data, length);
        }
        return FormulaEncoder.IsValidRecordLength(data, length);
    }

    /// <summary>
    /// The two encoding overloads differ only by thirdFlag; this one encodes a formula, the next a
    /// reference token.
    /// </summary>
    internal static byte[] Transform(RowCollection rows, int index, string text, bool firstFlag, bool secondFlag, out bool result)
    {
        if (rows.GetBook().IsNativeMode())
        {
            return NativeCipher.EncodeFormula(rows, index, text, firstFlag, secondFlag, out result);
        }
        return FormulaEncoder.EncodeFormula(rows, index, text, firstFlag, secondFlag, out result);
    }

    internal static byte[] Transform(RowCollection rows, int index, string text, bool firstFlag, bool secondFlag, bool thirdFlag, out bool result)
    {
        if (rows.GetBook().IsNativeMode())
        {
            return NativeCipher.EncodeReferenceToken(rows, index, text, firstFlag, secondFlag, thirdFlag, out result);
        }
        return FormulaEncoder.EncodeReferenceToken(rows, index, text, firstFlag, secondFlag, thirdFlag, out result);
    }
}
