/// <summary>
/// Turns an extern-sheet entry into the sheet prefix text of a formula cell reference. It uses the
/// context's own sheet names for the local book, or a bracketed book name or path plus a sheet name
/// for an external book. Two readers return 16-bit or 8-bit values that, when a flag bit is set,
/// are offsets from a base value and wrap past the type's maximum.
/// </summary>
internal class FormulaUtil2 {

    internal static string FormatCellReference(int referenceIndex, ReferenceContext context, int mode, System.Collections.Hashtable bookNames) {
        int t = 1;
        CellAddress entry = context.GetExternSheets().GetEntry(referenceIndex);
        int bookIndex = entry.BookIndex;
        int firstSheet = entry.FirstSheet;
        int lastSheet = entry.LastSheet;
        // Entries pointing at the local book take their names from the context's sheets; any other
        // book index goes to the external form below.
        if (bookIndex == context.GetLocalBookIndex()) {
            // An index outside the local sheet count yields the fixed text from
            // RecordTableEnumerator.b instead of a name.
            if (firstSheet < 0) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t);
            }
            if (firstSheet >= context.Count) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t);
            }
            string name = context.GetSheet(firstSheet).GetName();
            // A sheet range joins the first and last names with the text from
            // RecordTableEnumerator.b between them.
            if (firstSheet != lastSheet) {
                name = name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t) + context.GetSheet(lastSheet).GetName();
            }
            // A name containing an apostrophe is rewritten and wrapped here and returned at once,
            // so it never reaches the RequiresQuotes check.
            if (name.IndexOf('\'') != -1) {
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t) + name.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t)) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t);
                return name;
            }
            if (NameValidator.RequiresQuotes(name)) {
                name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t) + name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t);
            }
            return name;
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        SheetNameList book = context.GetExternBooks().GetBook(bookIndex);
        // A book with no sheet list, or an index outside it, yields the fixed text instead of a
        // reference.
        if (book.GetSheetNames() == null || firstSheet < 0 || firstSheet >= book.GetSheetNames().Length) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", t);
        }
        string sheetName = book.GetSheetNames()[firstSheet];
        builder.Append('\'');
        // Mode 1 takes the book name from bookNames by index instead of a path; a missing key
        // gives null, which Append adds as nothing.
        if (mode == 1) {
            builder.Append('[');
            builder.Append(bookNames[bookIndex]);
        } else {
            string path = book.GetPath(context.GetBasePath());
            // For "C:\data\book.xls" and sheet "Sheet1" the result is
            // "'C:\data\[book.xls]Sheet1'": the folder stays outside the brackets.
            int separator = path.LastIndexOf('\\');
            if (separator != -1) {
                builder.Append(path.Substring(0, separator + 1));
                builder.Append('[');
                builder.Append(path.Substring(separator + 1));
            } else if (path.Length > 2 && path[1] == ':') {
                builder.Append(path.Substring(0, 3));
                builder.Append('[');
                builder.Append(path.Substring(3));
            } else {
                builder.Append('[');
                builder.Append(path);
            }
        }
        builder.Append(']');
        builder.Append(sheetName);
        builder.Append('\'');
        return builder.ToString();
    }

    internal static int ReadExtendedUInt16(byte[] data, int offset, int baseValue, byte flags) {
        // With bit 128 clear the two bytes are an absolute unsigned value; with it set they are a
        // signed offset added to baseValue.
        if ((flags & 128) == 0) {
            return System.BitConverter.ToUInt16(data, offset);
        }
        int value = System.BitConverter.ToInt16(data, offset) + baseValue;
        // Sums above 65535 wrap by 65536: offset 32767 with base 40000 gives 72767, returned as
        // 7231.
        if (value > 65535) {
            value = value - 65535 - 1;
        }
        return value;
    }

    internal static int ReadExtendedByte(byte[] data, int offset, int baseValue, byte flags) {
        // Bit 64 plays the same part for the single-byte form: byte 250 with base 10 gives 260,
        // wrapped to 4.
        if ((flags & 64) == 0) {
            return data[offset] & 255;
        }
        int value = (data[offset] & 255) + baseValue;
        if (value > 255) {
            value = value - 255 - 1;
        }
        return value;
    }
}
