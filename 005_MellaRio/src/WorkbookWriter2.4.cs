/*
 * Builds one workbook part in memory by writing records in a fixed order: an ExtendedHeader, an
 * optional spr91 block, a 345…346 bracketed run of per-value records, the spr2658 trailer and a
 * closing 344 record. WriteEntry then hands the filled stream to ArchiveWriter.klz under the given
 * name. WriteEntry closes and releases the stream, so an instance serves a single write.
 */
using System.IO;

internal partial class WorkbookWriter2
{
    private CellEntry2 entry;
    private MemoryStream stream;
    private ArchiveWriter archive;

    internal WorkbookWriter2(ArchiveWriter A_0, CellEntry2 A_1)
    {
        this.archive = A_0;
        this.entry = A_1;
        this.stream = new MemoryStream();
    }

    internal void WriteEntry(string A_0, WriteOptions2 A_1)
    {
        // The stream has to be complete before klz receives it.
        this.WriteWorkbook();
        ArchiveWriter.klz(A_0, this.stream, A_1);
        this.stream.Close();
        this.stream = null;
    }

    internal void WriteWorkbook()
    {
        ExtendedHeader header = new ExtendedHeader(this.entry);
        header.hsd((Stream)this.stream);
        // The spr91 block is written only when qsk() exists and agrm() is above zero.
        if (this.entry.qsk() != null && this.entry.qsk().agrm() > 0)
        {
            spr91.kmt(this.entry.qsk(), this.stream);
        }
        this.WriteCellValues();
        this.WriteTrailer();
        BiffRecordBase endRecord = new BiffRecordBase(344);
        endRecord.hsd((Stream)this.stream);
    }

    private void WriteCellValues()
    {
        int count = this.entry.qre().Count;
        // The opening record carries the value count, which is read once from qre().
        BiffRecordBase beginRecord = new BiffRecordBase(345, count);
        beginRecord.hsd((Stream)this.stream);
        for (int i = 0; i < count; i++)
        {
            CellValue6 value = this.entry.qre().atsz(i);
            this.WriteCellValue(value);
        }
        BiffRecordBase endRecord = new BiffRecordBase(346);
        endRecord.hsd((Stream)this.stream);
    }

    private void WriteCellValue(CellValue6 A_0)
    {
        // Each value is written as an spr4416 record, then spr10757 when aahw is set, then spr6273
        // when aahx is set, and is always closed by a 348 record.
        spr4416 valueRecord = new spr4416(A_0);
        valueRecord.hsd((Stream)this.stream);
        if (A_0.aahw != null)
        {
            spr10757 firstExtra = new spr10757(A_0);
            firstExtra.hsd((Stream)this.stream);
        }
        if (A_0.aahx != null)
        {
            spr6273 secondExtra = new spr6273(A_0);
            secondExtra.hsd((Stream)this.stream);
        }
        BiffRecordBase endRecord = new BiffRecordBase(348);
        endRecord.hsd((Stream)this.stream);
    }

    private void WriteTrailer()
    {
        spr2658 trailer = new spr2658(this.entry);
        trailer.hsd((Stream)this.stream);
    }
}
