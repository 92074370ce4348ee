/*
 * Moves a workbook through the Windows Forms clipboard as a compound document, and stores a record
 * as a list of 6-byte entries. SaveToStream serializes the workbook's records for the current
 * worksheet into a named stream inside an in-memory compound document. SetDataObject and
 * GetDataObject offer that result under the format chosen in the constructor, and ReadWorkbook
 * reverses the process by opening such a stream as a workbook. PageBreakRecord2 turns raw bytes
 * into entries in SyncLength and back into bytes in BuildData, and Clone copies each entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

internal class WorkbookDataObject : XlsDataObjectBase
{
    public WorkbookDataObject()
        : this((XlsDataObjectBase)null)
    {
    }

    public WorkbookDataObject(XlsDataObjectBase parent)
        : base((IWorkbook)null, parent)
    {
        int key = 15;
        // The format set here is what GetFormat later returns, and it is the format that
        // SetDataObject and GetDataObject use.
        SetFormat(RecordTableEnumerator.b("", key));
    }

    public WorkbookDataObject(IWorksheet worksheet, XlsDataObjectBase parent)
        : base(worksheet, parent)
    {
        int key = 3;
        SetFormat(RecordTableEnumerator.b("", key));
    }

    protected override IWorkbook ReadWorkbook(System.Windows.Forms.IDataObject dataObject, IWorkbooks workbooks)
    {
        int key = 13;
        // A missing object, an absent format or a null payload each return null instead of
        // throwing. The true arguments let GetDataPresent and GetData accept data that can be
        // converted to the format.
        if (dataObject == null)
        {
            return null;
        }
        if (!dataObject.GetDataPresent(RecordTableEnumerator.b("", key), true))
        {
            return null;
        }
        object data = dataObject.GetData(RecordTableEnumerator.b("", key), true);
        if (data == null)
        {
            return null;
        }
        // A payload that is not a Stream throws InvalidCastException here.
        Stream stream = (Stream)data;
        return workbooks.Open(stream, ExcelParseOptions.Default);
    }

    protected override void SetDataObject(System.Windows.Forms.IDataObject dataObject)
    {
        int key = 15;
        if (dataObject == null)
        {
            // A null target throws instead of silently storing nothing.
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        dataObject.SetData(GetFormat(), (object)SaveToStream());
    }

    protected override void SetDataObject(System.Windows.Forms.IDataObject dataObject, IXLSRange range)
    {
    }

    private MemoryStream SaveToStream()
    {
        int key = 17;
        // The casts require the concrete XlsWorkbook and XlsWorksheet types; any other
        // implementation throws InvalidCastException.
        XlsWorkbook workbook = (XlsWorkbook)(object)GetWorkbook();
        RecordArrayList records = new RecordArrayList();
        workbook.SerializeForClipboard(records, (XlsWorksheet)(object)GetWorksheet());
        // Offsets are updated only after every record has been collected and before writing, so
        // the written records carry their final positions.
        records.UpdateBiffRecordsOffsets();
        MemoryStream result = new MemoryStream();
        using (DocumentBase document = workbook.AppImplementation.CreateCompoundDocument())
        {
            DataSource root = document.GetRootStorage();
            using (NamedStream stream = root.CreateStream(RecordTableEnumerator.b("", key)))
            {
                using (BiffStreamWriter writer = new BiffStreamWriter((Stream)stream, false))
                {
                    // A null encryptor means the records are written without encryption.
                    writer.WriteRecords(records, (IEncryptor)null);
                }
                // The stream is flushed inside its using block, before document.Save, so the
                // written bytes are part of the saved document.
                stream.Flush();
            }
            document.Save((Stream)result);
        }
        // The MemoryStream is not disposed here; the caller owns it.
        return result;
    }

    public override System.Windows.Forms.IDataObject GetDataObject()
    {
        // Each call serializes the workbook again into a new stream.
        MemoryStream stream = SaveToStream();
        return new DataObject(GetFormat(), (object)stream);
    }

    public override System.Windows.Forms.IDataObject GetDataObject(IXLSRange range)
    {
        return new DataObject();
    }
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PageItem)]
internal partial class PageBreakRecord2 : RawDataRecord, ICloneable
{
    public PageBreakRecord2()
    {
        m_entries = new List<PageBreakRecord2.PageBreakEntry>();
    }

    public PageBreakRecord2(int length)
        : base(length)
    {
        m_entries = new List<PageBreakRecord2.PageBreakEntry>();
    }

    public List<PageBreakRecord2.PageBreakEntry> Entries
    {
        get
        {
            return m_entries;
        }
    }

    public override void SyncLength()
    {
        int offset = 0;
        // Reads one 6-byte entry per pass until m_iLength is reached. For example, a length of 12
        // gives two entries, at offsets 0 and 6.
        while (offset < m_iLength)
        {
            PageBreakRecord2.PageBreakEntry entry = new PageBreakRecord2.PageBreakEntry();
            entry.ItemIndex = ReadUInt16(offset);
            offset += 2;
            entry.FieldIndex = ReadUInt16(offset);
            offset += 2;
            entry.ObjectId = ReadUInt16(offset);
            offset += 2;
            m_entries.Add(entry);
        }
    }

    public override void BuildData(ExcelVersion version)
    {
        int count = m_entries.Count;
        m_iLength = 0;
        // m_iLength serves as the write cursor. With 3 entries the buffer is 18 bytes, entry i
        // starts at offset 6i, and m_iLength ends at 18.
        RecordBytes = new byte[count * 6];
        for (int i = 0; i < count; i++)
        {
            PageBreakRecord2.PageBreakEntry entry = m_entries[i];
            WriteUInt16(m_iLength, entry.ItemIndex);
            m_iLength += 2;
            WriteUInt16(m_iLength, entry.FieldIndex);
            m_iLength += 2;
            WriteUInt16(m_iLength, entry.ObjectId);
            m_iLength += 2;
        }
    }

    public override object Clone()
    {
        PageBreakRecord2 clone = (PageBreakRecord2)base.Clone();
        // Builds a new list and copies each entry into it, so changes to the clone's entries leave
        // the original untouched.
        clone.m_entries = new List<PageBreakRecord2.PageBreakEntry>();
        int count = m_entries.Count;
        for (int i = 0; i < count; i++)
        {
            clone.m_entries.Add(m_entries[i].Copy());
        }
        return clone;
    }

    internal partial class PageBreakEntry
    {
        internal PageBreakRecord2.PageBreakEntry Copy()
        {
            // Returns a field-by-field copy of the entry.
            return (PageBreakRecord2.PageBreakEntry)MemberwiseClone();
        }
    }
}
