/*
 * Serializes one list object as a sequence of records into an in-memory buffer and hands that
 * buffer to PackageWriter.smethod_1 under a given name. WriteMethod emits a header record, an
 * optional auto filter, the columns between types 345 and 346, a method record, and the closing
 * type 344 that SheetReader.Read stops at.
 */
using System.IO;

internal partial class SheetWriter
{
    private ListObject2 listObject;

    private MemoryStream buffer;

    private PackageWriter packageWriter;

    internal SheetWriter(PackageWriter writer, ListObject2 list)
    {
        packageWriter = writer;
        listObject = list;
        buffer = new MemoryStream();
    }
    /// <summary>
    /// Closes the buffer and sets it to null after handing it over, so an instance can be saved
    /// only once.
    /// </summary>
    internal void Save(string name, OutputStream output)
    {
        WriteMethod();
        PackageWriter.smethod_1(name, buffer, output);
        buffer.Close();
        buffer = null;
    }
    internal void WriteMethod()
    {
        MethodHeaderRecord headerRecord = new MethodHeaderRecord(listObject);
        headerRecord.method_0(buffer);
        // The cached auto filter is written only when it exists and its method_34 is above zero.
        if (listObject.GetCachedAutoFilter() != null && listObject.GetCachedAutoFilter().method_34() > 0)
        {
            SheetRecordWriter.smethod_0(listObject.GetCachedAutoFilter(), buffer);
        }
        WriteColumns();
        WriteMethodRecord();
        RecordHeader sheetEnd = new RecordHeader(344);
        sheetEnd.method_0(buffer);
    }
    private void WriteColumns()
    {
        int count = listObject.GetColumns().Count;
        // The begin record carries the column count, and the columns follow in index order.
        RecordHeader columnsBegin = new RecordHeader(345, count);
        columnsBegin.method_0(buffer);
        for (int i = 0; i < count; i++)
        {
            AttributeItem column = listObject.GetColumns().method_2(i);
            WriteColumn(column);
        }
        RecordHeader columnsEnd = new RecordHeader(346);
        columnsEnd.method_0(buffer);
    }
    private void WriteColumn(AttributeItem column)
    {
        ParameterRecord parameterRecord = new ParameterRecord(column);
        parameterRecord.method_0(buffer);
        // byte_0 is written as a ConstantRecord and byte_1 as a MarshalRecord, each only when it
        // is not null. Both come before the 348 record that SheetReader.ReadColumn reads up to.
        if (column.byte_0 != null)
        {
            ConstantRecord constantRecord = new ConstantRecord(column);
            constantRecord.method_0(buffer);
        }
        if (column.byte_1 != null)
        {
            MarshalRecord marshalRecord = new MarshalRecord(column);
            marshalRecord.method_0(buffer);
        }
        RecordHeader columnEnd = new RecordHeader(348);
        columnEnd.method_0(buffer);
    }
    private void WriteMethodRecord()
    {
        MethodRecord methodRecord = new MethodRecord(listObject);
        methodRecord.method_0(buffer);
    }
}
