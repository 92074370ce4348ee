/*
 * Builds a record of type 4109 whose body holds a 4-byte header followed by the text as UTF-16
 * bytes.
 */
using System;

internal class UnicodeStringRecord : BaseRecord
{
    #region Methods

    /// <summary>
    /// Initializes the record with the given text.
    /// </summary>
    /// <param name="stream">Owning stream.</param>
    /// <param name="value">Text value.</param>
    internal UnicodeStringRecord(BiffStream stream, string value)
    {
        fyn((short)4109);
        fye = stream;

        if (value == null || value == "")
        {
            fyj(4);
            fyf = new byte[4];
            return;
        }

        // The character count is stored in the single byte fyf[2], so text longer than 255
        // characters is rejected.
        if (value.Length > 255)
            throw new SpreadsheetException2(ErrorCode2.StringTooLong, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        byte[] strData = System.Text.Encoding.Unicode.GetBytes(value);

        // UTF-16 uses 2 bytes per character, so "abc" gives a 10-byte body with fyf[2] = 3; bytes
        // 0 and 1 stay zero.
        fyj((short)(4 + strData.Length));
        fyf = new byte[(int)fyi()];

        fyf[2] = (byte)(value.Length);
        fyf[3] = 1;

        Array.Copy(strData, 0, fyf, 4, strData.Length);
    }

    #endregion
}
