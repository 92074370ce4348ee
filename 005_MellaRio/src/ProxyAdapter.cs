/// <summary>
/// Builds a CellFormat from a ProxyHandle, cast to ApplicationHost, and an enclosing object.
/// </summary>
internal class ProxyAdapter : CellFormat
{
    /// <summary>
    /// Adds no state; the base constructor does all setup.
    /// </summary>
    internal ProxyAdapter(ProxyHandle enumeratorToEnclose, object enclosingObject)
      : base((ApplicationHost) enumeratorToEnclose, enclosingObject)
    {
    }
}
