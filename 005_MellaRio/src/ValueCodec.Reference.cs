using System;
using System.Text;
using Math = System.Math;

internal partial class ValueCodec
{
    internal static string BuildReference(int referenceIndex, Workbook2 workbook, int style, System.Collections.Hashtable bookNames)
    {
        int stringKey = 0;
        AddressInfo info = workbook.ExternSheets().GetEntry(referenceIndex);
        int bookIndex = info.BookIndex;
        int firstSheet = info.FirstSheet;
        int lastSheet = info.LastSheet;
        if (bookIndex == workbook.InternalBookIndex())
        {
            if ((firstSheet < 0) || (firstSheet >= workbook.Count))
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            }
            string name = workbook.GetSheet(firstSheet).GetName();
            if (firstSheet != lastSheet)
            {
                name = name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + workbook.GetSheet(lastSheet).GetName();
            }
            if (name.IndexOf('\'') != -1)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            }
            if (NameValidator.RequiresQuotes(name))
            {
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            }
            return name;
        }
        StringBuilder stringBuilder1 = new StringBuilder();
        FilePath path = workbook.ExternalBooks().GetBook(bookIndex);
        if (path.Mode() == ValueKind6.AddIn)
        {
            return "";
        }
        if ((path.Segments() == null) || (firstSheet < 0) || (firstSheet >= path.Segments().Length))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        string sheetName = path.Segments()[firstSheet];
        stringBuilder1.Append('\'');
        if (style == 1)
        {
            stringBuilder1.Append('[');
            stringBuilder1.Append(bookNames[bookIndex]);
        }
        else
        {
            string input = path.FormatPath(workbook.FileSettings()).Replace('/', '\\');
            int length = input.LastIndexOf('\\');
            if (length != -1)
            {
                stringBuilder1.Append(input.Substring(0, length + 1));
                stringBuilder1.Append('[');
                stringBuilder1.Append(input.Substring(length + 1));
            }
            else if ((input.Length > 2) && (input[1] == ':'))
            {
                stringBuilder1.Append(input.Substring(0, 3));
                stringBuilder1.Append('[');
                stringBuilder1.Append(input.Substring(3));
            }
            else
            {
                stringBuilder1.Append('[');
                stringBuilder1.Append(input);
            }
        }
        stringBuilder1.Append(']');
        if (sheetName.IndexOf('\'') != -1)
        {
            sheetName = sheetName.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        stringBuilder1.Append(sheetName);
        if (firstSheet != lastSheet)
        {
            stringBuilder1.Append(':');
            string b = path.Segments()[lastSheet];
            if (b.IndexOf('\'') != -1)
            {
                b = b.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
            }
            stringBuilder1.Append(b);
        }
        stringBuilder1.Append('\'');
        return stringBuilder1.ToString();
    }
}
