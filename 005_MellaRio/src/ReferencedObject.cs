/// <summary>
/// Adds only a constructor to ExtendedFormatCollection, passing the workbook and value through.
/// </summary>
internal class ReferencedObject : ExtendedFormatCollection
{
    #region .ctor

    internal ReferencedObject(XlsWorkbook parent, object value) :
        base(parent, value)
    { }

    #endregion
}
