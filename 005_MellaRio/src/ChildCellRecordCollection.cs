/*
 * Adds no behavior of its own: construction hands the factory and parent straight to the base cell
 * record collection.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ChildCellRecordCollection : XlsCellRecordCollection
{
    internal ChildCellRecordCollection(ExcelObjectFactory factory, object parent)
        : base(factory, parent)
    {
    }
}
