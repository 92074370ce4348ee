/// <summary>
/// Reads records until id 629. Strings from 632 records are collected in order into a list. A 635
/// record places a listed string into a cell found from its bounds, and a 637 record restores data
/// into the cell found most recently. Unknown kinds are skipped by length, and one byte is skipped
/// after the end id.
/// </summary>
internal class StringListReader
{
    private ParseContext3 context;
    private WorkbookContext3 workbookContext;
    private RecordTable6 recordTable;
    private ByteStreamReader reader;
    private int recordId;
    private byte[] buffer;
    private int length;
    /// <summary>
    /// Strings are indexed by arrival order, so a 635 record can only refer to strings from earlier
    /// 632 records.
    /// </summary>
    private System.Collections.ArrayList strings;
    private FileIndex fileIndex;
    private Worksheet2 worksheet;
    internal StringListReader(ParseContext3 parseContext)
    {
        context = parseContext;
        workbookContext = parseContext.hrk;
        recordTable = parseContext.hrl;
        strings = new System.Collections.ArrayList();
    }
    internal void ReadStrings(FileIndex index, ByteStreamReader stream)
    {
        int stringIndex, id;
        CellValue4 cell;
        CellBounds bounds;
        int cellIndex;
        string text;
        reader = stream;
        fileIndex = index;
        worksheet = index.RootNode;
        cell = null;
        recordId = reader.ReadCompressedInt();
        id = recordId;
        while (id != 629)
        {
            switch (id)
            {
                case 632:
                    buffer = context.hrn(reader);
                    text = BinarySerializer.ReadSizedString(buffer, 0);
                    strings.Add((object)text);
                    break;
                case 635:
                    buffer = context.hrn(reader);
                    stringIndex = System.BitConverter.ToInt32(buffer, 4);
                    bounds = BinarySerializer.ReadBounds(buffer, 4);
                    cellIndex = worksheet.loh().oer(bounds.Left, bounds.aees);
                    cell = worksheet.loh().oeq(cellIndex);
                    // An out-of-range index, for example 5 when only 3 strings have been read,
                    // leaves the cell unchanged.
                    if (stringIndex < strings.Count && stringIndex >= 0)
                    {
                        cell.tjo((string)strings[stringIndex]);
                    }
                    break;
                case 637:
                    buffer = context.hrn(reader);
                    // Restores into the cell chosen by the latest 635 record, so each 637 record
                    // relies on one coming before it.
                    BinarySerializer.RestoreRecords(workbookContext.afos(), recordTable.CacheTable, cell.tjr(), buffer, 0);
                    break;
                default:
                    length = reader.ReadVarLong();
                    reader.Skip((long)length);
                    break;
            }
            // The next id is read at the bottom of the loop, so the while test checks for 629
            // before any dispatch.
            recordId = reader.ReadCompressedInt();
            id = recordId;
        }
        // Skips the end record's remaining byte so the caller starts at the next record.
        reader.Skip(1L);
    }
}
