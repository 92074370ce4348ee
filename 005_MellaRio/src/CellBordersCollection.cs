/// <summary>
/// Exposes an inherited border collection for a cell format and wraps its entries, looked up by
/// line type, in CellBorder objects.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class CellBordersCollection : MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection
{
    internal CellBordersCollection(ObjectHandle application, object parent, MellaRio.Core.Interfaces.IInternalAddtionalFormat format)
        : base((ApplicationHost)application, parent, format)
    {
    }

    public MellaRio.CellBorder GetCellBorder(MellaRio.BordersLineType lineType)
    {
        // Each call builds a new CellBorder around the entry that the inherited indexer returns
        // for lineType.
        return new MellaRio.CellBorder(this[lineType]);
    }
}
