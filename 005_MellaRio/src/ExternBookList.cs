internal partial class ExternBookList : MellaRio.Core.Spreadsheet.Collections.XlsExternBookCollection {
    /// <summary>
    /// Forwards both arguments unchanged to the base collection and adds no state.
    /// </summary>
    internal ExternBookList(ExcelObjectFactory application, object parent) : base(application, parent) { }
}
