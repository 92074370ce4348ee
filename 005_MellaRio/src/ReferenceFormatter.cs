/*
 * Formats the sheet-name prefix of a formula reference and decodes packed indices from byte data.
 * FormatReference looks up a sheet reference by index. For the workbook's own book it returns the
 * sheet name, or a first:last range, quoted where needed. For another book it builds a quoted
 * '[book]sheet' form, taking the book text from externalNames in mode 1 or from a stored path
 * otherwise. Any failed lookup yields "#REF". DecodeIndex and DecodeByteIndex read a 16-bit or
 * 8-bit value and, when a flag bit is set, add it as an offset to a base and wrap the result.
 */
using System;
using System.Text;
using System.Collections;
internal partial class ReferenceFormatter
{
    internal static string FormatReference(int referenceIndex, Workbook3 workbook, int mode, Hashtable externalNames)
    {
        SheetReference sheetReference;
        int bookIndex;
        int firstSheet;
        int lastSheet;
        string point;
        StringBuilder stringBuilder;
        Cell3 externalBook;
        string value;
        string s;
        int slashIndex;
        sheetReference = workbook.method_45().method_2(referenceIndex);
        if (sheetReference == null)
            return "#REF";
        // The three ushort fields supply the book index and the first and last sheet positions.
        bookIndex = sheetReference.ushort_0;
        firstSheet = sheetReference.ushort_1;
        lastSheet = sheetReference.ushort_2;
        // When the book index equals workbook.method_52(), the names come from this workbook's own
        // sheets through method_35.
        if (bookIndex == workbook.method_52())
        {
            if (firstSheet >= 0 && firstSheet < workbook.Count)
            {
                point = workbook.method_35(firstSheet).method_19();
                if (firstSheet != lastSheet)
                {
                    point = point + ":" + workbook.method_35(lastSheet).method_19();
                }

                // A name containing an apostrophe is quoted with each ' doubled and returned at
                // once, skipping the smethod_25 check; O'Brien becomes 'O''Brien'.
                if (point.IndexOf('\'') != -1)
                {
                    point = "'" + point.Replace("'", "''") + "'";
                    return point;
                }

                // Otherwise the name is quoted only when StringHelper.smethod_25 returns true.
                if (StringHelper.smethod_25(point))
                {
                    point = "'" + point + "'";
                }

                return point;
            }

            return "#REF";
        }
        stringBuilder = new StringBuilder();
        externalBook = workbook.method_88().method_0(bookIndex);
        // Only firstSheet is checked against the external sheet-name array, and only that name is
        // written.
        if (externalBook.method_6() != null && firstSheet >= 0 && firstSheet < externalBook.method_6().Length)
        {
            value = externalBook.method_6()[firstSheet];
            stringBuilder.Append('\'');
            if (mode == 1)
            {
                stringBuilder.Append('[');
                stringBuilder.Append(externalNames[bookIndex]);
            }
            else
            {
                s = externalBook.method_23(workbook.method_34());
                s = ((s != null) ? s : "");
                // The bracket goes after the last backslash, so C:\dir\Book.xls gives
                // 'C:\dir\[Book.xls.
                slashIndex = s.LastIndexOf('\\');
                if (slashIndex != -1)
                {
                    stringBuilder.Append(s.Substring(0, slashIndex + 1));
                    stringBuilder.Append('[');
                    stringBuilder.Append(s.Substring(slashIndex + 1));
                }
                else if (s.Length > 2 && s[1] == ':')
                {
                    // A drive prefix without a backslash, such as D:Book.xls, gives 'D:[Book.xls.
                    stringBuilder.Append(s.Substring(0, 3));
                    stringBuilder.Append('[');
                    stringBuilder.Append(s.Substring(3));
                }
                else
                {
                    stringBuilder.Append('[');
                    stringBuilder.Append(s);
                }
            }

            stringBuilder.Append(']');
            // When no book text was added, the empty "'[]" is dropped, so the result is just
            // 'Sheet'.
            if (stringBuilder.ToString() == "'[]")
            {
                stringBuilder = new StringBuilder();
                stringBuilder.Append('\'');
            }

            stringBuilder.Append(value);
            stringBuilder.Append('\'');
            return stringBuilder.ToString();
        }

        return "#REF";
    }

    internal static int DecodeIndex(byte[] data, int offset, int baseIndex, byte flags)
    {
        int index;
        if ((flags & 128) == 0)
        {
            return BitConverter.ToUInt16(data, offset);
        }

        // The signed offset is added to the base, and a sum above 65535 wraps down: base 65535
        // plus offset 2 gives 65537, which becomes 1.
        index = BitConverter.ToInt16(data, offset) + baseIndex;
        if (index > 65535)
        {
            index = index - 65535 - 1;
        }
        else if (index < 0)
        {
            // A negative result is wrapped the same way, counting back from 65535.
            index = index + 65535 + 1;
        }
        return index;
    }

    internal static int DecodeByteIndex(byte[] data, int offset, int baseIndex, byte flags)
    {
        int index;
        if ((flags & 64) == 0)
        {
            return data[offset] & 255;
        }

        // The byte is read unsigned and added to the base, and only an upward overflow wraps: 200
        // plus 100 gives 300, which becomes 44.
        index = (data[offset] & 255) + baseIndex;
        if (index > 255)
        {
            index = index - 255 - 1;
        }

        return index;
    }
}
