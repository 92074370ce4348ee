/// <summary>
/// Builds a CellFormat from a parent object and a source object, adding no members of its own.
/// </summary>
internal class ProxyHandler : CellFormat {
    /// <summary>
    /// The parent must be an Application, or the cast throws InvalidCastException.
    /// </summary>
    internal ProxyHandler(ExcelObject parent, object source) : base((Application)parent, source) {
    }
}
