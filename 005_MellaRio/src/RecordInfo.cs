internal partial class RecordInfo {
    internal string Name;
    internal string Caption;
    internal int Order;
    internal string Source;
    public RecordInfo() {
        int key = 10;
        // Name starts as the result of RecordTableEnumerator.b with key 10, and the other fields
        // keep their defaults.
        Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    }
}
