/*
 * Produces records for a RecordSource: a title record plus three typed value records. Each one has
 * an id byte, a kind byte (1 for an empty or literal entry, 2 when formula bytes follow a six-byte
 * header) and optional format fields. The Initialize methods and WriteCell fill the object's own
 * buffer for later writing, whereas WriteValue and WriteTypedValue emit straight to a stream
 * writer. WriteCellRecords fixes the order: title, values (id 1), categories (id 2), then id 3.
 */
using System;

internal class FormulaRecord5 : PacketBase
{
    internal FormulaRecord5()
    {
        SetRecordId((short)0x1051);
    }
    internal void InitializeEmpty()
    {
        SetLength(8);
        m_data = new byte[8];
        m_data[1] = 0x01;
        // Unlike InitializeDefault, this also sets byte 2, the same flag WriteCell sets when a
        // number format applies.
        m_data[2] = 0x01;
    }
    internal void InitializeWithCode(int linkId)
    {
        SetLength(8);
        m_data = new byte[8];
        // Only the low byte of linkId is kept, so 0x105 is stored as 0x05.
        m_data[0] = (byte)linkId;
        m_data[1] = 0x01;
    }
    internal void InitializeDefault()
    {
        SetLength(8);
        m_data = new byte[8];
        m_data[1] = 0x01;
    }
    internal void InitializeWithData(byte[] formula)
    {
        // A null formula yields the same eight-byte payload as InitializeDefault.
        if (formula == null)
        {
            SetLength(8);
            m_data = new byte[8];
            m_data[1] = 0x01;
            return;
        }
        // The payload is the six-byte header plus the formula: a 10-byte formula gives length 16,
        // with the formula copied in from offset 6.
        SetLength((short)(formula.Length + 6));
        m_data = new byte[(int)GetLength()];
        m_data[1] = 0x02;
        Array.Copy(formula, 0, m_data, 6, formula.Length);
    }
    internal void WriteCell(CellRecord2 cell, Workbook2 book, ExportMode mode, byte[] formula)
    {
        // Length starts at the six-byte header. With no formula, two zero bytes make it 8;
        // otherwise the formula length is added, e.g. 6 + 12 = 18.
        SetLength(6);
        if (formula == null || formula.Length == 0)
            SetLength((short)(GetLength() + 2));
        else
            SetLength((short)(GetLength() + formula.Length));
        m_data = new byte[(int)GetLength()];
        m_data[1] = 0x01;

        // Format fields are written only for cells not linked to their source, or for percentage
        // cells, which get a format even when linked.
        if (!cell.IsSourceLinked() || cell.IsPercentage())
        {
            string numberFormat = cell.GetNumberFormat();
            if (numberFormat != null && numberFormat != "")
            {
                m_data[2] = 0x01;
                ushort formatIndex = (ushort)cell.GetNumberFormatIndex();
                Array.Copy(BitConverter.GetBytes(formatIndex), 0, m_data, 4, 2);
            }
            else if (cell.GetNumberFormatIndex() > 0)
            {
                // Without a format string but with a positive index, the value from GetFormatId is
                // stored rather than the index itself.
                m_data[2] = 0x01;
                Array.Copy(BitConverter.GetBytes(cell.GetFormatId()), 0, m_data, 4, 2);
            }
            // A percentage cell that matched neither branch falls back to 9 in the low byte of
            // bytes 4-5.
            if (cell.IsPercentage() && m_data[2] != 0x01)
            {
                m_data[2] = 0x01;
                m_data[4] = 0x09;
            }
        }

        // The kind byte becomes 2 only after the format fields are set, so format and formula data
        // share one header.
        if (formula != null && formula.Length != 0)
        {
            m_data[1] = 0x02;
            Array.Copy(formula, 0, m_data, 6, formula.Length);
        }
    }
    internal void WriteValue(SheetRenderer renderer, RecordSource source, Workbook2 book, int sheetIndex, BinaryStreamWriter writer)
    {
        object title = source.GetTitle();
        // A null or empty title gets only a default eight-byte record, with no label after it.
        if (title == null || (title is string && (string)title == ""))
        {
            SetLength(8);
            m_data = new byte[8];
            m_data[1] = 0x01;
            WriteTo(writer);
            return;
        }
        if (title is string)
        {
            SetLength(8);
            m_data = new byte[8];
            m_data[1] = 0x01;
            WriteTo(writer);
            WriteLabel(book.GetExportMode(), (string)title, writer);
            return;
        }
        // A title of any other type writes nothing at all.
        if (!(title is byte[]))
            return;

        byte[] formula = (byte[])title;
        SetLength((short)(6 + formula.Length));
        m_data = new byte[(int)GetLength()];
        m_data[1] = 0x02;
        Array.Copy(formula, 0, m_data, 6, formula.Length);
        WriteTo(writer);

        // The formula is read as a fixed-layout reference: extern index at bytes 3-4, row at 5-6,
        // column at byte 7. For example, bytes 3-4 of 02 00 give extern index 2 on little-endian
        // hardware.
        int offset = 2;
        int externIndex = BitConverter.ToUInt16(formula, offset + 1);
        // The sheetIndex argument is replaced by the sheet resolved here. An index outside the
        // workbook falls back to TitleText, and if that is null no label follows.
        sheetIndex = book.GetExternSheets().GetSheetIndex(externIndex);
        if (sheetIndex >= 0 && sheetIndex < book.Count)
        {
            Workbook4 part = book.GetItem(sheetIndex);
            Worksheet2 sheet = part.GetWorksheet();
            int row = BitConverter.ToUInt16(formula, offset + 3);
            byte column = formula[offset + 5];
            CellRecord3 cell = sheet.GetCell(row, (int)column, false);
            string text = cell.Text();
            WriteLabel(book.GetExportMode(), text, writer);
        }
        else if (source.TitleText != null)
        {
            WriteLabel(book.GetExportMode(), source.TitleText, writer);
        }
    }
    internal void WriteTypedValue(byte id, Archive archive, int sheetIndex, BinaryStreamWriter writer, int formatIndex)
    {
        // Unlike the Initialize methods, this writes the id and length straight to the stream
        // instead of filling m_data.
        writer.WriteInt16(0x1051);
        if (archive == null)
        {
            writer.WriteInt16(8);
            writer.Write(id);
            // With no archive, categories (id 2) get kind 0 and every other id gets kind 1.
            if (id == 2)
                writer.Write((byte)0);
            else
                writer.Write((byte)1);
            writer.WriteInt16(0);
            writer.Write(0);
            return;
        }

        RecordKind2 kind = archive.GetKind();
        switch (kind)
        {
            case RecordKind2.Literal:
            case RecordKind2.Constant:
                writer.WriteInt16(8);
                writer.Write(id);
                writer.Write((byte)1);
                writer.WriteInt16(0);
                writer.Write(0);
                return;
            case RecordKind2.Reference:
                // The declared lengths 15 and 19 are fixed, so GetData must return a payload
                // matching them after the six-byte header.
                writer.WriteInt16(15);
                writer.Write(id);
                writer.Write((byte)2);
                // Only the values entry (id 1) carries formatIndex; other ids write zero in its
                // place.
                if (id == 1)
                {
                    writer.WriteInt16(0);
                    writer.Write((short)formatIndex);
                }
                else
                {
                    writer.Write(0);
                }
                writer.Write(archive.GetData());
                return;
            case RecordKind2.Area:
                writer.WriteInt16(19);
                writer.Write(id);
                writer.Write((byte)2);
                if (id == 1)
                {
                    writer.WriteInt16(0);
                    writer.Write((short)formatIndex);
                }
                else
                {
                    writer.Write(0);
                }
                writer.Write(archive.GetData());
                return;
            case RecordKind2.Formula:
            case RecordKind2.Name:
                byte[] data = archive.GetData();
                // Formula and name payloads vary in size, so the length is the data plus the
                // six-byte header.
                writer.Write((short)(data.Length + 6));
                writer.Write(id);
                writer.Write((byte)2);
                writer.Write(0);
                writer.Write(data);
                return;
            default:
                // Any other kind throws after the record id has already reached the writer.
                throw new Exception();
        }
    }
    internal void WriteCellRecords(SheetRenderer renderer, RecordSource source, Workbook2 book, int sheetIndex, BinaryStreamWriter writer)
    {
        WriteValue(renderer, source, book, sheetIndex, writer);
        WriteTypedValue((byte)1, source.GetValues(), sheetIndex, writer, source.ValuesFormatIndex);
        WriteTypedValue((byte)2, source.GetCategories(), sheetIndex, writer, 0);
        // Id 3 is always written: with bubble sizes for bubble chart types, otherwise as an empty
        // entry.
        if (FlagChecker.IsBubble(source.GetChartType()))
        {
            WriteTypedValue((byte)3, source.GetBubbleSizes(), sheetIndex, writer, 0);
            return;
        }
        WriteTypedValue((byte)3, (Archive)null, sheetIndex, writer, 0);
    }
    private void WriteLabel(ExportMode mode, string text, BinaryStreamWriter writer)
    {
        // Each label goes out as its own record directly after the title record.
        LabelRecord3 label = new LabelRecord3(mode, text);
        label.WriteTo(writer);
    }
}
