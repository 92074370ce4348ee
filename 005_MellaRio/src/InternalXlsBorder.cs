/// <summary>
/// Subclass of XlsBorder that passes every constructor argument to the base; ApplyCellBorder copies
/// settings from a CellBorder's Wrapped object through CopyFrom.
/// </summary>
internal class InternalXlsBorder : MellaRio.Core.Spreadsheet.XlsBorder
{
    internal InternalXlsBorder(ExcelObjectFactory application, object parent, MellaRio.Core.Interfaces.IInternalAddtionalFormat format, MellaRio.BordersLineType borderIndex) : base(application, parent, format, borderIndex)
    {
    }

    public void ApplyCellBorder(MellaRio.CellBorder border)
    {
        this.CopyFrom(border.Wrapped);
    }
}
