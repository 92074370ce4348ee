using System;
using System.Text;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using System.Collections;

internal partial class ExternalReferenceFormatter
{
    /// <summary>
    /// Get sheet part of a reference
    /// </summary>
    /// <param name="refIndex">reference index</param>
    /// <param name="rows">collection holding the references and sheets</param>
    /// <param name="mode">1 to write the workbook name instead of its path</param>
    /// <param name="workbookNames">workbook names by workbook index</param>
    internal static string FormatExternalReference(int refIndex, RowCollection rows, int mode, Hashtable workbookNames)
    {
        string sheetName;
        string tabName;
        string path;
        int bookIndex, tabFirst, tabLast, slash;
        CellAddress address;
        CellBlock3 book;
        StringBuilder builder;

        address = rows.srz().lwe(refIndex);
        bookIndex = address.jup;
        tabFirst = address.juq;
        tabLast = address.jur;

        if (bookIndex != rows.ssc())
        {
            builder = new StringBuilder();
            book = rows.sro().aiuq(bookIndex);
            if (book.anda() == null || tabFirst < 0 || tabFirst >= book.anda().Length)
            {
                return "";
            }

            tabName = book.anda()[tabFirst];
            builder.Append('\'');
            if (mode == 1)
            {
                builder.Append('[');
                builder.Append(workbookNames[bookIndex]);
            }
            else
            {
                path = book.ancx(rows.srt());
                slash = path.LastIndexOf('\\');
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
            builder.Append(tabName);
            builder.Append('\'');
            return builder.ToString();
        }

        if (tabFirst < 0 || tabFirst >= rows.Count)
        {
            return "";
        }

        sheetName = rows.sru(tabFirst).lft();
        if (tabFirst != tabLast)
        {
            sheetName = sheetName + RecordTableEnumerator.b("", 5) + rows.sru(tabLast).lft();
        }

        if (sheetName.IndexOf('\'') != -1)
        {
            return "'" + sheetName.Replace(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)) + "'";
        }

        if (SpreadsheetMetrics.NeedsQuoting(sheetName))
        {
            sheetName = "'" + sheetName + "'";
        }
        return sheetName;
    }

    internal static int ReadWordVariant(byte[] data, int offset, int baseValue, byte flags)
    {
        if ((flags & 0x80) != 0)
        {
            int value = BitConverter.ToInt16(data, offset) + baseValue;
            if (value > 65535)
            {
                value = value - 65535 - 1;
            }
            return value;
        }
        else
        {
            return BitConverter.ToUInt16(data, offset);
        }
    }

    internal static int ReadByteVariant(byte[] data, int offset, int baseValue, byte flags)
    {
        if ((flags & 0x40) != 0)
        {
            int value = data[offset] + baseValue;
            if (value > 255)
            {
                value = value - 255 - 1;
            }
            return value;
        }
        else
        {
            return data[offset];
        }
    }
}
