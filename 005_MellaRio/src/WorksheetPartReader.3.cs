/*
 * Reads a worksheet part from a package entry with a forward-only XML reader and hands recognized
 * child elements to code that writes into the owning WorksheetModel. Load walks the root's
 * children, sending one kind to ReadGroup and others to sheet, cell and row record readers that
 * share the same reader instance; anything else is skipped. ReadGroup and ReadEntry collect
 * key/value attributes into the owner's NamedValues.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;


internal partial class WorksheetPartReader
{
    // Fields
    private WorksheetModel owner;
    private System.Xml.XmlTextReader reader;

    // Methods
    internal WorksheetPartReader(WorksheetModel owner)
    {
        this.owner = owner;
    }

    internal void Load(PackageEntry entry)
    {
        // A null reader is treated as fatal and raises an exception instead of leaving the sheet
        // empty.
        this.reader = XmlReaderFactory.Create(entry, RecordTableEnumerator.b("", 0x13));
        if (this.reader == null)
        {
            throw new Exception(RecordTableEnumerator.b("", 0x13));
        }
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        if (!ReaderHelper.IsNotEnd(this.reader))
        {
            return;
        }
        this.reader.Read();
        string str = null;
        while (ReaderHelper.IsNotEnd(this.reader))
        {
            // Names are lowercased before comparison here, unlike ReadGroup and ReadEntry, which
            // compare LocalName as it is.
            str = this.reader.LocalName.ToLower();
            if (str == RecordTableEnumerator.b("", 0x13))
            {
                this.ReadGroup();
            }
            else if (str == RecordTableEnumerator.b("", 0x13))
            {
                // Each record reader consumes from the shared reader, so this loop continues from
                // wherever that reader leaves the position.
                SheetRecordReader sheetReader = new SheetRecordReader(this.owner, true);
                sheetReader.Read(this.reader);
            }
            else if (str == RecordTableEnumerator.b("", 0x13))
            {
                CellRecordReader cellReader = new CellRecordReader(this.owner);
                cellReader.Read(this.reader);
            }
            else if (str == RecordTableEnumerator.b("", 0x13))
            {
                RowRecordReader rowReader = new RowRecordReader(this.owner);
                rowReader.Read(this.reader);
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadGroup()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (ReaderHelper.IsNotEnd(this.reader))
        {
            if (this.reader.LocalName == RecordTableEnumerator.b("", 0x11))
            {
                this.ReadEntry();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadEntry()
    {
        string key = null;
        string value = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName;
                if (name == RecordTableEnumerator.b("", 0x11))
                {
                    key = this.reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 0x11))
                {
                    value = this.reader.Value;
                }
            }
        }
        // An entry is added only when a key attribute was found and NamedValues[key] gives null;
        // value stays null if its attribute is absent.
        if ((key != null) && (this.owner.NamedValues[key] == null))
        {
            this.owner.NamedValues.Add(key, value);
        }
        // Skip moves the reader on from this entry, which the loop in ReadGroup relies on to reach
        // the next child.
        this.reader.Skip();
    }
}
