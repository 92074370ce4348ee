/*
 * Builds the text prefix for a cell reference, and converts packed cell-reference fields in binary
 * formula data to and from integers. The readers mask columns to 14 bits and rows to 20 bits. When
 * a flag bit is set, they add a base position and wrap around. The writers store either the plain
 * value or its difference from the base, cut to the same widths so the readers can restore it. All
 * methods are static and share no state.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;

internal class ExcelBinaryCodec
{
    /// <summary>
    /// Looks up the reference's book and sheet span; a reference into the book that workbook.ssf()
    /// names gets a bare sheet name, and any other book gets a quoted form with the book in square
    /// brackets.
    /// </summary>
    internal static string FormatReference(int referenceIndex, Workbook2 workbook, int nameStyle, Hashtable bookNames)
    {
        int stringKey = 16;
        CellAddress address = workbook.ssb().lwg(referenceIndex);
        int bookIndex = address.juq;
        int firstSheet = address.jur;
        int lastSheet = address.jus;

        if (bookIndex == workbook.ssf())
        {
            // An out-of-range first sheet gives a fixed encoded string instead of a name;
            // lastSheet is not range-checked on this path.
            if (firstSheet < 0 || firstSheet >= workbook.Count)
                return RecordTableEnumerator.b("␆嬈上䬌", stringKey);
            string sheetName = workbook.srt(firstSheet).lfv();
            // A span of sheets joins the first and last names with an encoded separator.
            if (firstSheet != lastSheet)
                sheetName = sheetName + RecordTableEnumerator.b("㴆", stringKey) + workbook.srt(lastSheet).lfv();
            if (sheetName.IndexOf('\'') != -1)
            {
                sheetName = RecordTableEnumerator.b("\u2006", stringKey)
                    + sheetName.Replace(RecordTableEnumerator.b("\u2006", stringKey), RecordTableEnumerator.b("\u2006⸈", stringKey))
                    + RecordTableEnumerator.b("\u2006", stringKey);
                // Returns before the AddressValidator.azzs check, because the name has already
                // been wrapped.
                return sheetName;
            }
            if (AddressValidator.azzs(sheetName))
                sheetName = RecordTableEnumerator.b("\u2006", stringKey) + sheetName + RecordTableEnumerator.b("\u2006", stringKey);
            return sheetName;
        }

        StringBuilder builder = new StringBuilder();
        CellCursor book = workbook.sru().aiuv(bookIndex);
        // Add-in books produce no prefix at all.
        if (book.andb() == ItemKind.AddIn)
            return "";
        if (book.andf() == null || firstSheet < 0 || firstSheet >= book.andf().Length)
            return RecordTableEnumerator.b("␆嬈上䬌", stringKey);

        string name = book.andf()[firstSheet];
        builder.Append('\'');
        // Style 1 takes the book label from bookNames; a missing key gives null from the
        // Hashtable, and Append writes nothing for null.
        if (nameStyle == 1)
        {
            builder.Append('[');
            builder.Append(bookNames[bookIndex]);
        }
        else
        {
            string path = book.andc(workbook.srs());
            // Converting to backslashes lets one LastIndexOf split the directory from the file
            // name, so "C:/data/Book1.xlsx" becomes "C:\data\[Book1.xlsx".
            path = path.Replace('/', '\\');
            int slash = path.LastIndexOf('\\');
            if (slash != -1)
            {
                builder.Append(path.Substring(0, slash + 1));
                builder.Append('[');
                builder.Append(path.Substring(slash + 1));
            }
            else if (path.Length > 2 && path[1] == ':')
            {
                builder.Append(path.Substring(0, 3));
                builder.Append('[');
                builder.Append(path.Substring(3));
            }
            else
            {
                builder.Append('[');
                builder.Append(path);
            }
        }
        builder.Append(']');

        if (name.IndexOf('\'') != -1)
            name = name.Replace(RecordTableEnumerator.b("\u2006", stringKey), RecordTableEnumerator.b("\u2006⸈", stringKey));
        builder.Append(name);

        // For a span the result looks like 'C:\data\[Book1.xlsx]Sheet1:Sheet3'.
        if (firstSheet != lastSheet)
        {
            builder.Append(':');
            name = book.andf()[lastSheet];
            if (name.IndexOf('\'') != -1)
                name = name.Replace(RecordTableEnumerator.b("\u2006", stringKey), RecordTableEnumerator.b("\u2006⸈", stringKey));
            builder.Append(name);
        }

        builder.Append('\'');
        return builder.ToString();
    }

    internal static int ReadUInt14(byte[] data, int offset)
    {
        return BitConverter.ToUInt16(data, offset) & 16383;
    }

    internal static int ReadUInt20(byte[] data, int offset)
    {
        // Reads four bytes, so offset plus 4 must lie within data.
        return BitConverter.ToInt32(data, offset) & 1048575;
    }

    internal static int ReadPackedRow(byte[] data, int offset, int baseRow, byte flags)
    {
        // Without flag bit 128 the stored int is returned unmasked.
        if ((flags & 128) == 0)
            return BitConverter.ToInt32(data, offset);
        int value = BitConverter.ToInt32(data, offset);
        // A sum past 1048575 wraps by 1048576, so a stored 1048575 with base 5 gives 1048580 −
        // 1048576 = 4, one below the base.
        if (value + baseRow <= 1048575)
            return value + baseRow;
        return value + baseRow - 1048575 - 1;
    }

    internal static void WriteRelativeOffset(byte[] data, int offset, int value, int baseValue, bool isAbsolute, bool isRelative)
    {
        if (isAbsolute || !isRelative)
        {
            Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 4);
            return;
        }
        int difference = value - baseValue;
        byte[] bytes = BitConverter.GetBytes(difference);
        // A negative difference keeps only its low 20 bits, so −1 is stored as 0x000FFFFF =
        // 1048575, which ReadPackedRow turns back into base − 1.
        if (difference < 0)
        {
            bytes[3] = 0;
            bytes[2] &= 15;
        }
        Array.Copy(bytes, 0, data, offset, 4);
    }

    internal static void WriteColumnRef(byte[] data, int offset, int value, int baseValue, bool isAbsolute, bool isRelative)
    {
        byte[] bytes;
        if (!isAbsolute && isRelative)
            bytes = BitConverter.GetBytes((short)(value - baseValue));
        else
            bytes = BitConverter.GetBytes((short)value);
        data[offset] = bytes[0];
        // Only the low 14 bits of the value are written, and the top two bits of the second byte
        // keep whatever data held. For example, value 3 with base 5 gives short −2 (0xFFFE), which
        // is stored as 16382.
        data[offset + 1] = (byte)((bytes[1] & 63) | (data[offset + 1] & 192));
    }

    internal static void WriteRowRef(byte[] data, int offset, int value, int baseValue, bool isAbsolute, bool isRelative)
    {
        byte[] bytes;
        if (!isAbsolute && isRelative)
            bytes = BitConverter.GetBytes((short)(value - baseValue));
        else
            bytes = BitConverter.GetBytes((short)value);
        data[offset] = bytes[0];
        // Same layout as WriteColumnRef: 14 bits of value, with the existing top two bits kept.
        data[offset + 1] = (byte)((bytes[1] & 63) | (data[offset + 1] & 192));
    }

    internal static int ReadColumnIndex(byte[] data, int offset, int baseColumn, byte flags)
    {
        // Flag bit 64 turns on wrapping by 16384, so a stored 16382 with base 5 gives 16387 −
        // 16384 = 3.
        if ((flags & 64) == 0)
            return BitConverter.ToUInt16(data, offset) & 16383;
        int value = BitConverter.ToUInt16(data, offset) & 16383;
        if (value + baseColumn <= 16383)
            return value + baseColumn;
        return value + baseColumn - 16383 - 1;
    }
}
