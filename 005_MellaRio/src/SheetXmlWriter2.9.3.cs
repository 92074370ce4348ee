internal partial class SheetXmlWriter2 {
    /// <summary>
    /// Returns the reference unchanged unless it starts with the value b gives for key 12; in that
    /// case the first character is dropped and every later occurrence of that value is removed
    /// before the result is returned.
    /// </summary>
    private static string ExtractRecordValue(string reference) {
        int stringKey = 12;
        // Inputs without that leading value take this early return, so the steps below run only
        // for prefixed references.
        if (!reference.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
            return reference;
        }
        // Exactly one character is cut here, whatever the length of the value b returns; the
        // Replace below then removes any remaining occurrences.
        reference = reference.Substring(1);
        reference = reference.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), "");
        if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) < 0) {
            return reference;
        }
        string[] parts = reference.Split(new char[] { '!' });
        string sheetName = parts[0];
        string[] cells = parts[1].Split(new char[] { ':' });
        string result = "";
        string separator = "";
        for (int index = 0; index < cells.Length; index++) {
            result = string.Concat(new string[] {
                result,
                separator,
                sheetName,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey),
                cells[index]
            });
            separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        return result;
    }
}
