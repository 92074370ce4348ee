/*
 * Serializes an archive into a MemoryStream by building a fixed sequence of record objects and
 * calling hsy on each with the shared _stream, then passes the stream to ArchiveContext.kgr.
 * WriteArchive stores the archive in _wb, which every helper reads, so it must come first.
 * WriteRecords brackets the content between EncoderFlagsBase(129) and EncoderFlagsBase(130), with
 * the link group, the sheet group and up to five optional records in between. Once WriteArchive
 * ends, _stream is closed and null.
 */
#pragma warning disable
using System.IO;

internal partial class ArchiveWriter2
{
    private PackageDocument _workbook;
    private Workbook3 _workbookData;
    private MemoryStream _stream;
    private ArchiveContext _storageWriter;
    private Archive _wb;
    internal ArchiveWriter2(ArchiveContext storageWriter, PackageDocument workbook)
    {
        _workbook = workbook;
        _storageWriter = storageWriter;
        _workbookData = workbook.aayw;
        _stream = new MemoryStream();
    }
    internal void WriteArchive(Archive archive, string fileName, ArchiveStream target)
    {
        _wb = archive;
        WriteRecords();
        // Every record must already be in _stream when kgr receives it; closing and clearing the
        // stream come only afterwards.
        ArchiveContext.kgr(fileName, _stream, target);
        _stream.Close();
        _stream = null;
    }
    private void WriteRecords()
    {
        SheetModel sheet = _wb.agno;
        EncoderFlagsBase header = new EncoderFlagsBase(129);
        header.hsy((Stream)_stream);
        PropertyRecord properties = new PropertyRecord();
        properties.oxf(sheet);
        properties.hsy((Stream)_stream);
        WriteLinks();
        WriteSheet(sheet);
        // Each optional record below is written only when its source is non-null, and nothing is
        // put in place of a skipped one.
        if (sheet.lhk() != null)
        {
            NameRecord2 names = new NameRecord2(sheet.lhj());
            names.hsy((Stream)_stream);
        }
        if (_wb.agob.agpm != null)
        {
            TableRecord table = new TableRecord(_wb.agob.agpm);
            table.hsy((Stream)_stream);
        }
        if (_wb.agoc.kkc != null)
        {
            IndexRecord index = new IndexRecord(_wb.agoc.kkc);
            index.hsy((Stream)_stream);
        }
        if (_wb.agoa.kkc != null)
        {
            StringRecord3 strings = new StringRecord3(_wb.agoa.kkc);
            strings.hsy((Stream)_stream);
        }
        if (_wb.agog != null)
        {
            ListRecord list = new ListRecord(_wb.agog);
            list.hsy((Stream)_stream);
        }
        EncoderFlagsBase footer = new EncoderFlagsBase(130);
        footer.hsy((Stream)_stream);
    }
    /// <summary>
    /// The link group is start marker 139, one ArchiveLink filled from the sheet, then markers 142
    /// and 140 in that order.
    /// </summary>
    private void WriteLinks()
    {
        EncoderFlagsBase linksStart = new EncoderFlagsBase(139);
        linksStart.hsy((Stream)_stream);
        ArchiveLink link = new ArchiveLink();
        link.aubk(_wb.agno);
        link.hsy((Stream)_stream);
        EncoderFlagsBase linksSeparator = new EncoderFlagsBase(142);
        linksSeparator.hsy((Stream)_stream);
        EncoderFlagsBase linksEnd = new EncoderFlagsBase(140);
        linksEnd.hsy((Stream)_stream);
    }
    private void WriteSheet(SheetModel sheet)
    {
        // hash keeps the first lji result for WriteHash, which runs after the size and offset
        // records so the signature group follows them.
        EntryHash hash = sheet.lji();
        SizeRecord size = new SizeRecord(sheet.lji());
        size.hsy((Stream)_stream);
        OffsetRecord offset = new OffsetRecord(sheet.lji());
        offset.hsy((Stream)_stream);
        WriteHash(hash);
    }
    private void WriteHash(EntryHash hash)
    {
        SignatureRecord signature = new SignatureRecord();
        signature.hta(hash);
        signature.hsy((Stream)_stream);
        EncoderFlagsBase hashEnd = new EncoderFlagsBase(480);
        hashEnd.hsy((Stream)_stream);
    }
}
