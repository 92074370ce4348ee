/*
 * Reads typed records from a stream until an end record, collecting names and attaching them to
 * cell ranges. A 632 record appends a string to the name list, a 635 record locates a range by its
 * start row and column and may name it, and a 637 record applies its payload to the range last
 * located. Any other record is skipped by its size.
 */
using System;
using System.Collections;

internal class ChartLoader
{
    private PackageLoader packageLoader;
    private EvaluationContext evaluationContext;
    private RecordTable2 recordTable;
    private RecordStream3 recordStream;
    private int recordType;
    private byte[] recordData;
    private int recordLength;
    private ArrayList names;
    private PathResolver pathResolver;
    private WorkbookContext workbookContext;
    /// <summary>
    /// The name list is created once per loader, so names from earlier calls to ReadRecords stay
    /// indexable.
    /// </summary>
    internal ChartLoader(PackageLoader A_0) {
        packageLoader = A_0;
        evaluationContext = A_0.workbookContext;
        recordTable = A_0.partTable;
        names = new ArrayList();
    }

    internal void ReadRecords(PathResolver A_0, RecordStream3 A_1) {
        recordStream = A_1;
        pathResolver = A_0;
        workbookContext = A_0.RootDirectory;
        CellRange9 val = (CellRange9)null;
        while (true) {
            recordType = recordStream.ReadRecordId();
            switch (recordType) {
                case 629:
                    recordStream.Skip(1L);
                    return;
                case 635: {
                    recordData = packageLoader.ReadByteArray(recordStream);
                    // The payload starts with a four-byte name index, followed by the region read
                    // from offset 4.
                    int num2 = BitConverter.ToInt32(recordData, 0);
                    CellRange4 val3 = PacketSerializer.ReadScreenRegion(recordData, 4);
                    int num3 = workbookContext.GetRanges().IndexOf(val3.StartRow, val3.StartColumn);
                    val = workbookContext.GetRanges().GetRange(num3);
                    // An index outside the list is ignored, so a name must be read before the
                    // record that refers to it.
                    if (num2 < names.Count && num2 >= 0) {
                        val.AddName((string)names[num2]);
                    }
                    break;
                }
                case 637:
                    recordData = packageLoader.ReadByteArray(recordStream);
                    PacketSerializer.ApplyRecords(evaluationContext.Sheets(), recordTable.Cache(), val.GetRecordTarget(), recordData, 0);
                    break;
                case 632: {
                    recordData = packageLoader.ReadByteArray(recordStream);
                    string item = PacketSerializer.ReadPrefixedString(recordData, 0);
                    names.Add(item);
                    break;
                }
                default:
                    // Reading the size only here lets unknown records be passed over without
                    // parsing their contents.
                    recordLength = recordStream.ReadRecordSize();
                    recordStream.Skip((long)recordLength);
                    break;
            }
        }
    }
}
