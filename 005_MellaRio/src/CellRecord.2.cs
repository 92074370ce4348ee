internal class CellRecord : ExternalName {
    internal CellRecord(ExcelApplication application, object parent, ExternNameOptions options, int index) : base(application, parent, options, index) {}
}
