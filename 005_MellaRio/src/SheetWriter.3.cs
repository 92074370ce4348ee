internal partial class SheetWriter
{
    private BookContext book;
    private WorkbookContext2 workbook;
    /// <summary>
    /// The stream is created only in the constructor and set to null after the first WriteSheet, so
    /// each instance writes one sheet. A second call would hand a null stream to the record
    /// writers.
    /// </summary>
    private System.IO.MemoryStream stream;
    private ArchiveWriter2 archive;
    private Document2 document;

    internal SheetWriter(ArchiveWriter2 archive, BookContext bookContext)
    {
        book = bookContext;
        this.archive = archive;
        workbook = bookContext.siu;
        stream = new System.IO.MemoryStream();
    }

    internal void WriteSheet(Document2 sheet, string entryName, ArchiveWriter writer)
    {
        document = sheet;
        WriteRecords();
        // The whole sheet is buffered in memory and passed to ArchiveWriter2.mnr under entryName
        // only after every record has been written.
        ArchiveWriter2.mnr(entryName, stream, writer);
        stream.Close();
        stream = null;
    }

    /// <summary>
    /// The order is fixed: record 129, the header built from gpg, the layout block, the cell block,
    /// then the optional blocks, each written only when its source is non-null, and record 130
    /// last.
    /// </summary>
    private void WriteRecords()
    {
        CellFormat3 format = document.gpg;
        RecordBase beginRecord = new RecordBase(129);
        beginRecord.gla(stream);
        DocumentHeader header = new DocumentHeader();
        header.akzh(format);
        header.gla(stream);
        WriteLayoutRecords();
        WriteCellRecords(format);

        if (document.gpg.fer() != null)
        {
            FormulaRecord2 formula = new FormulaRecord2(format.feq());
            formula.gla(stream);
        }

        if (document.gpt.kcm != null)
        {
            Comments comments = new Comments(document.gpt.kcm);
            comments.gla(stream);
        }

        if (document.gpu.adni != null)
        {
            Hyperlinks hyperlinks = new Hyperlinks(document.gpu.adni);
            hyperlinks.gla(stream);
        }

        if (document.gps.adni != null)
        {
            Bookmarks bookmarks = new Bookmarks(document.gps.adni);
            bookmarks.gla(stream);
        }

        if (document.gpy != null)
        {
            ColumnRecord columns = new ColumnRecord(document.gpy);
            columns.gla(stream);
        }

        RecordBase endRecord = new RecordBase(130);
        endRecord.gla(stream);
    }

    private void WriteLayoutRecords()
    {
        // The layout block is framed by records 139 and 140, with a bare 142 record after the
        // layout record.
        RecordBase startRecord = new RecordBase(139);
        startRecord.gla(stream);
        SheetLayoutRecord layout = new SheetLayoutRecord();
        layout.azhd(document.gpg);
        layout.gla(stream);
        RecordBase middleRecord = new RecordBase(142);
        middleRecord.gla(stream);
        RecordBase endRecord = new RecordBase(140);
        endRecord.gla(stream);
    }

    private void WriteCellRecords(CellFormat3 format)
    {
        // fgp is called three times, and only the first result is kept and passed on to
        // WriteFormatRecords.
        CellFormat cellFormat = format.fgp();
        CellRecord2 cell = new CellRecord2(format.fgp());
        cell.gla(stream);
        CellValueRecord value = new CellValueRecord(format.fgp());
        value.gla(stream);
        WriteFormatRecords(cellFormat);
    }

    private void WriteFormatRecords(CellFormat cellFormat)
    {
        CellFormatRecord formatRecord = new CellFormatRecord();
        formatRecord.aqgv(cellFormat);
        formatRecord.gla(stream);
        // Record 480 follows the format record and closes the cell block.
        RecordBase endRecord = new RecordBase(480);
        endRecord.gla(stream);
    }
}
