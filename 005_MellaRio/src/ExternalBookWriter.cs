/*
 * Serializes an ExternalBook into a single in-memory stream of binary records and passes that
 * stream to PackageWriter.Save. WriteWorkbook sets the order: document properties first, then
 * external link records if the book has a parts array, then one block per sheet reference, then
 * one cell block per part that has cells, then a closing record. Every step appends to the shared
 * output stream. Save closes and releases that stream afterwards, so each instance can be saved
 * only once.
 */
using System;
using System.Collections;
using System.IO;

internal class ExternalBookWriter
{
    private ExternalBook workbook;
    /// <summary>
    /// Created in the constructor and written to by every Write call; Save closes it and sets it to
    /// null once the package has taken its contents.
    /// </summary>
    private MemoryStream output;
    private PackageWriter package;

    internal ExternalBookWriter(PackageWriter A_0, ExternalBook A_1)
    {
        this.package = A_0;
        this.workbook = A_1;
        this.output = new MemoryStream();
    }

    /// <summary>
    /// Builds the whole record stream first, then lets PackageWriter.Save place it under the given
    /// name and target before the stream is closed.
    /// </summary>
    internal void Save(string A_0, OutputTarget A_1)
    {
        this.WriteWorkbook();
        PackageWriter.Save(A_0, this.output, A_1);
        this.output.Close();
        this.output = null;
    }

    private void WriteWorkbook()
    {
        DocumentPropertiesWriter propertiesWriter = new DocumentPropertiesWriter();
        propertiesWriter.Load(this.workbook);
        propertiesWriter.Write(this.output);
        // Link records are written whenever a parts array exists, even an empty one; WriteCells on
        // its own skips null or empty arrays.
        if (this.workbook.Parts() != null)
        {
            ExternalLinkWriter linkWriter = new ExternalLinkWriter(this.workbook);
            linkWriter.Write(this.output);
        }
        this.WriteReferences();
        this.WriteCells();
        // 0x24c is 588, the type at which RecordReader.Read stops, so this record must be the last
        // one written.
        BaseRecord endRecord = new BaseRecord(0x24c);
        endRecord.Write(this.output);
    }

    /// <summary>
    /// Writes one block per child of the book, in list order, each cast to SheetReference: a name
    /// record, an optional raw data record, the items, then an end record.
    /// </summary>
    private void WriteReferences()
    {
        ArrayList list = this.workbook.Children();
        for (int num = 0; num < list.Count; num++)
        {
            SheetReference reference = (SheetReference)list[num];
            EntryNameField nameField = new EntryNameField(reference);
            nameField.Write(this.output);
            if (reference.GetData() != null)
            {
                RawDataRecord rawRecord = new RawDataRecord(reference);
                rawRecord.Write(this.output);
            }
            ItemWriter itemWriter = new ItemWriter(this.workbook, reference);
            itemWriter.Write(this.output);
            // 0x24b is 587, the type on which RecordReader.ReadReferences returns, closing this
            // reference's block.
            BaseRecord endRecord = new BaseRecord(0x24b);
            endRecord.Write(this.output);
        }
    }

    /// <summary>
    /// Makes two passes over the parts. The first only checks whether any part name has a cell
    /// cache, and if none has one, nothing is written. The second writes a block for each part that
    /// has a cache.
    /// </summary>
    private void WriteCells()
    {
        string[] values = this.workbook.Parts();
        if (values == null || values.Length == 0)
        {
            return;
        }
        int count = values.Length;
        bool hasCells = false;
        for (int num = 0; num < count; num++)
        {
            if (this.workbook.GetCellByName(values[num]) != null)
            {
                hasCells = true;
                break;
            }
        }
        if (!hasCells)
        {
            return;
        }
        // The index written is the part's position in the array, not a running count. With parts
        // [A, B, C] where only B has a cache, one block is written, carrying index 1.
        for (int index = 0; index < count; index++)
        {
            BlockCache cache = this.workbook.GetCellByName(values[index]);
            if (cache == null)
            {
                continue;
            }
            bool flag = false;
            object state = cache.Attributes().Get(AttributeKeys.State);
            // The flag is true only when the cache's State attribute is a string equal to the
            // value returned by RecordTableEnumerator.b for 11. RecordReader.ReadCells sets this
            // attribute when bit 0 of the flag byte is set.
            if (state != null && ((string)state).Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
            {
                flag = true;
            }
            FlagRecordWriter flagWriter = new FlagRecordWriter(index, flag);
            flagWriter.Write(this.output);
            if (cache.HasItems())
            {
                ArrayList pages = cache.Items;
                int pageCount = pages.Count;
                for (int num3 = 0; num3 < pageCount; num3++)
                {
                    PageCell page = (PageCell)pages[num3];
                    // Record 366 carries the page's row id; RecordReader.ReadCells reads it back
                    // as an int at offset 0 and passes it to GetPage.
                    BaseRecord rowRecord = new BaseRecord(366, page.RowId);
                    rowRecord.Write(this.output);
                    // Every page gets a row record, but only large pages have their collected cell
                    // values written after it.
                    if (page.IsLarge)
                    {
                        ArrayList records = page.CollectRecords();
                        int recordCount = records.Count;
                        for (int num4 = 0; num4 < recordCount; num4++)
                        {
                            CellValue value = (CellValue)records[num4];
                            this.WriteValue(value);
                        }
                    }
                }
            }
            // 364 closes the cell block; RecordReader.ReadCells returns when it meets this type.
            BaseRecord endRecord = new BaseRecord(364);
            endRecord.Write(this.output);
        }
    }

    /// <summary>
    /// Picks a writer by value kind and writes one record. Number, String, Blank and Formula each
    /// have a writer; Text2, Other and any other kind write nothing.
    /// </summary>
    private void WriteValue(CellValue A_0)
    {
        switch (A_0.GetValueKind())
        {
            case CellKind6.Number:
            {
                NumberCellWriter numberWriter = new NumberCellWriter();
                numberWriter.Load(A_0);
                numberWriter.Write(this.output);
                return;
            }
            case CellKind6.Text2:
            case CellKind6.Other:
                return;

            case CellKind6.String:
            {
                StringCellWriter stringWriter = new StringCellWriter();
                stringWriter.Load(A_0);
                stringWriter.Write(this.output);
                return;
            }
            case CellKind6.Blank:
            {
                BlankCellWriter blankWriter = new BlankCellWriter();
                blankWriter.Load(A_0);
                blankWriter.Write(this.output);
                return;
            }
            case CellKind6.Formula:
            {
                FormulaCellWriter formulaWriter = new FormulaCellWriter();
                formulaWriter.Load(A_0);
                formulaWriter.Write(this.output);
                return;
            }
        }
    }
}
