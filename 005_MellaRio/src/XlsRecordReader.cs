/*
 * Reads one pivot view's block of records from a binary record stream into a new WorkbookContext,
 * which it adds to the workbook's pivot table list. ReadRecords parses the leading view record
 * first. It then dispatches on each following record code to a parser, and stops at the first code
 * it does not handle by rewinding two bytes so the caller reads that code next. Each parser reads
 * codes with ReadUInt16 into the shared two-byte buffer and loads bodies through ReadRecordData
 * into m_recordData; it consumes an expected follow-up record or rewinds on an unexpected one.
 * Counts taken from the view record are kept in fields and later size the line-item lists and
 * steer the field-index records. When the view's cache mode is unsupported, the block is stored as
 * raw records instead of being parsed.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Holds per-call state in fields, so one instance parses one view at a time; ReadRecords must run
/// first because it sets the reader, calculator, sheet and context that every private parser uses.
/// </summary>
internal class XlsRecordReader
{
    #region Constants
    /// <summary>
    /// Record type codes compared with each two-byte code read from the stream; the reader
    /// dispatches to a parser or stops on these values.
    /// </summary>
    private const ushort EndOfFileCode = 10;
    private const ushort ContinueCode = 60;
    private const ushort ViewCode = 176;
    private const ushort ViewFieldCode = 177;
    private const ushort ViewItemCode = 178;
    private const ushort FieldIndexesCode = 180;
    private const ushort LineItemsCode = 181;
    private const ushort PageItemsCode = 182;
    private const ushort DataItemCode = 197;
    private const ushort RuleCode = 240;
    private const ushort ExtendedInfoCode = 241;
    private const ushort FilterCode = 242;
    private const ushort DifferentialFormatCode = 244;
    private const ushort FilterItemsCode = 245;
    private const ushort FormatCode = 251;
    private const ushort FieldExtensionCode = 256;
    private const ushort WindowCode = 574;
    private const ushort QsiTagCode = 2050;
    private const ushort ViewEx9Code = 2064;
    private const ushort AdditionalInfoCode = 2148;
    /// <summary>
    /// Length value meaning no string follows; a name length equal to it skips the name read.
    /// </summary>
    private const ushort NoString = 0xFFFF;
    #endregion

    #region Fields
    ByteOffsetCalculator m_calculator;
    /// <summary>
    /// Two-byte scratch buffer passed to every ReadUInt16 call that reads a record code.
    /// </summary>
    byte[] m_curBuffer;
    BinaryRecordReader m_reader;
    /// <summary>
    /// Code of the record last read; CollectRemainingRecords and ReadRawRecord rely on it matching
    /// the record whose body is being handled.
    /// </summary>
    ushort m_curCode;
    /// <summary>
    /// Body of the most recent record, replaced by each ReadRecordData or ReadRawRecord call, so a
    /// parser must take every value it needs before reading the next record.
    /// </summary>
    byte[] m_recordData;
    ushort m_curBufferSize;
    WorkbookContext m_context;
    SheetContext3 m_sheet;
    Workbook2 m_workbook;
    /// <summary>
    /// Extra field standing for the data fields when the view has more than one; it stays null
    /// otherwise, and ParseDataItem only adds keys to it when it exists.
    /// </summary>
    BlockNode m_dataRoot;
    /// <summary>
    /// Counts read from the view record by ParseView; they size the row and column item lists and
    /// decide where the first field-index record goes.
    /// </summary>
    private int rowItemCount;
    private int columnItemCount;
    private int rowFieldIndexCount;
    private int columnFieldIndexCount;
    private int pageFieldIndexCount;
    private int dataFieldCount;
    #endregion

    #region Constructors
    internal XlsRecordReader()
    {
        m_curBuffer = new byte[2];
    }
    #endregion

    #region Methods
    /// <summary>
    /// Expects the reader positioned just after the view record's code, since ParseView reads the
    /// body without reading a code. The new context is added to the workbook's pivot list before
    /// parsing, so it is registered even when the view turns out to be unsupported.
    /// </summary>
    internal void ReadRecords(SheetContext3 sheet, Workbook2 workbook, ByteOffsetCalculator calculator, BinaryRecordReader reader)
    {
        m_workbook = workbook;
        m_sheet = sheet;
        m_reader = reader;
        m_calculator = calculator;
        m_context = new WorkbookContext(workbook.PivotTables());
        m_context.IsParsed = true;
        workbook.PivotTables().Add(m_context);

        // When ParseView reports an unsupported cache, the view body is still in m_recordData, so
        // the code is reset to ViewCode and the whole block is kept as raw records.
        if (!ParseView())
        {
            m_curCode = ViewCode;
            CollectRemainingRecords();
            return;
        }

        // The first field-index and line-item records feed the row side and later ones the column
        // side, so these flags track whether each kind has been seen.
        bool firstFieldIndexes = true;
        bool firstLineItems = true;
        while (true)
        {
            // Each pass reads the next record code; every handled code loops again.
            m_curCode = reader.ReadUInt16(m_curBuffer);
            switch (m_curCode)
            {
                case ViewFieldCode:
                    ParseViewField();
                    continue;

                case FieldIndexesCode:
                    ParseFieldIndexes(firstFieldIndexes);
                    firstFieldIndexes = false;
                    continue;

                case LineItemsCode:
                    ParseLineItems(firstLineItems);
                    firstLineItems = false;
                    continue;

                case PageItemsCode:
                    ParsePageItems();
                    continue;

                case DataItemCode:
                    ParseDataItem();
                    continue;

                case ExtendedInfoCode:
                    ParseExtendedInfo();
                    continue;

                case QsiTagCode:
                    ParseQsiTag();
                    continue;

                case ViewEx9Code:
                    ParseViewEx9();
                    continue;

                case AdditionalInfoCode:
                    ParseAdditionalInfo();
                    continue;
            }
            // Any other code ends the block; seeking back two bytes leaves it unread for the
            // caller.
            reader.SeekRelative(-2);
            return;
        }
    }

    /// <summary>
    /// Builds a format entry from a format record and its optional chain: one rule record, up to
    /// filterCount filter records each with an optional item list, then a differential-format
    /// record. Any missing link rewinds the code and returns early. Only a chain that reaches the
    /// differential-format record gets to the final Add into m_context.Formats.
    /// </summary>
    private void ParsePivotFormat()
    {
        ReadRecordData();
        DrawingRecord format = new DrawingRecord(m_context.Formats);
        // Only the low four bits of the first byte are kept as the action.
        format.Action = (byte)(m_recordData[0] & 15);

        m_curCode = m_reader.ReadUInt16(m_curBuffer);
        if (m_curCode != RuleCode)
        {
            m_reader.SeekRelative(-2);
            return;
        }
        ReadRecordData();
        ExtendedFormat rule = new ExtendedFormat();
        format.Rule = rule;
        rule.Dimension = m_recordData[0];
        rule.FieldIndex = m_recordData[1];
        rule.Options = BitConverter.ToUInt16(m_recordData, 2);
        // Number of filter records expected after the rule.
        int filterCount = BitConverter.ToUInt16(m_recordData, 6);
        // Alignment bytes are read only for a pivot rule whose body is exactly 12 bytes; other
        // lengths leave them unset.
        if (rule.IsPivot() && m_recordData.Length == 12)
        {
            rule.Rotation = m_recordData[8];
            rule.VerticalAlign = m_recordData[9];
            rule.HorizontalAlign = m_recordData[10];
            rule.Indent = m_recordData[11];
        }

        for (int i = 0; i < filterCount; i++)
        {
            m_curCode = m_reader.ReadUInt16(m_curBuffer);
            if (m_curCode != FilterCode)
            {
                m_reader.SeekRelative(-2);
                return;
            }
            ReadRecordData();
            CellArray filter = new CellArray();
            rule.Filters.Add(filter);
            filter.Options = BitConverter.ToUInt16(m_recordData, 0);
            filter.Function = BitConverter.ToUInt16(m_recordData, 2);
            filter.SetFieldIndex(BitConverter.ToUInt16(m_recordData, 4));
            int itemCount = BitConverter.ToUInt16(m_recordData, 6);
            // A filter with no items has no items record, so the next filter is read straight
            // away.
            if (itemCount <= 0)
                continue;

            m_curCode = m_reader.ReadUInt16(m_curBuffer);
            if (m_curCode != FilterItemsCode)
            {
                m_reader.SeekRelative(-2);
                return;
            }
            ReadRecordData();
            int offset = 0;
            // Values are two bytes each, and the loop stops at itemCount or at the end of the
            // body, whichever comes first. For example itemCount 5 with a 6-byte body yields three
            // values.
            for (int n = 0; n < itemCount && offset < m_recordData.Length; n++)
            {
                filter.Values.Add((int)BitConverter.ToUInt16(m_recordData, offset));
                offset += 2;
            }
        }

        m_curCode = m_reader.ReadUInt16(m_curBuffer);
        if (m_curCode != DifferentialFormatCode)
        {
            m_reader.SeekRelative(-2);
            return;
        }
        ReadRecordData();
        int position = 0;
        CellStyle4 style = new CellStyle4(m_sheet);
        // The style is decoded from position 0 and applied only when a body is present.
        if (m_recordData != null)
        {
            ParseDifferentialFormat(m_recordData, ref position, style);
            format.SetStyle(style);
        }
        m_context.Formats.Add(format);
    }

    /// <summary>
    /// Decodes a differential format starting at offset: a four-byte flag word and a two-byte
    /// options word, then optional blocks for number format, font, alignment, borders, fill and
    /// protection, in that fixed order. Each block is present only when its high flag bit is set.
    /// offset is advanced past each block so the next one is read from the right place. In the
    /// alignment, border, fill and protection blocks, a clear low flag bit means the matching
    /// property is applied, while a set bit leaves the style's value unchanged.
    /// </summary>
    private void ParseDifferentialFormat(byte[] data, ref int offset, CellStyle4 style)
    {
        uint flags = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort options = BitConverter.ToUInt16(data, offset);
        // The user-format switch is the low bit of the options' first byte.
        bool userFormat = (data[offset] & 1) != 0;
        offset += 2;
        // With no flags set nothing else is read, and offset is left just past the six header
        // bytes.
        if (flags == 0)
            return;

        if ((flags & 0x2000000) != 0)
        {
            if (userFormat)
            {
                // A user format carries a total length and then a character count before the
                // string; both must be positive for the format string to be read.
                int totalLength = BitConverter.ToInt16(m_recordData, offset);
                offset += 2;
                if (totalLength > 0)
                {
                    int formatLength = BitConverter.ToInt16(m_recordData, offset);
                    offset += 2;
                    if (formatLength > 0)
                        style.SetNumberFormat(ReadString(ref offset, formatLength));
                }
            }
            else
            {
                // Otherwise the format index is the second byte of a two-byte block. The sheet's
                // string records are scanned for a matching code, and the first match's non-empty
                // text becomes the number format.
                int formatIndex = data[offset + 1];
                for (int i = 0; i < m_sheet.StringRecords().Count; i++)
                {
                    StringRecord record = (StringRecord)m_sheet.StringRecords()[i];
                    if (record.ReadCode() != formatIndex)
                        continue;
                    if (record.ReadText() != null && record.ReadText() != "")
                        style.SetNumberFormat(record.ReadText());
                    break;
                }
                // The index is stored whether or not a match was found; for index 14 any matched
                // text is then cleared to an empty string.
                style.SetNumberFormatIndex(formatIndex);
                if (style.GetNumberFormatIndex() == 14)
                    style.SetNumberFormat("");
                offset += 2;
            }
        }

        // The font block is read at fixed offsets from its start and is always skipped as 118
        // bytes, whatever the name length. A zero in the word at +92, +96 or +100, or a clear bit
        // in the byte at +88, marks the matching property as present.
        if ((flags & 0x4000000) != 0)
        {
            int nameLength = data[offset];
            if (nameLength > 0)
            {
                int nameOffset = offset + 1;
                // nameOffset is a copy, so reading the name leaves offset at the block start,
                // where the fixed offsets below are measured from.
                style.Font().SetName(ReadString(ref nameOffset, nameLength));
            }
            bool escapementSet = BitConverter.ToInt32(data, offset + 92) == 0;
            bool underlineSet = BitConverter.ToInt32(data, offset + 96) == 0;
            bool weightSet = BitConverter.ToInt32(data, offset + 100) == 0;
            bool italicSet = (data[offset + 88] & 2) == 0;
            bool strikeoutSet = (data[offset + 88] & 128) == 0;
            int height = BitConverter.ToInt32(data, offset + 64);
            // A height of -1 means unset; other values are divided by 20, so 240 gives size 12.
            if (height != -1)
                style.Font().SetSize((int)(short)(height / 20));
            if (italicSet)
                style.Font().SetItalic((data[offset + 68] & 2) != 0);
            if (weightSet)
                style.Font().SetWeight((int)BitConverter.ToUInt16(data, offset + 72));
            if (strikeoutSet)
                style.Font().SetStrikeout((data[offset + 68] & 128) != 0);
            if (escapementSet)
            {
                short escapement = BitConverter.ToInt16(data, offset + 74);
                // Only values 1 and 2 change the font; other values leave superscript and
                // subscript as they were.
                switch (escapement)
                {
                    case 1:
                        style.Font().SetSuperscript(true);
                        break;
                    case 2:
                        style.Font().SetSubscript(true);
                        break;
                }
            }
            if (underlineSet)
            {
                // Underline codes not listed leave the underline unchanged.
                switch (data[offset + 76])
                {
                    case 0:
                        style.Font().SetUnderline(ValueKind4.None);
                        break;
                    case 1:
                        style.Font().SetUnderline(ValueKind4.Single);
                        break;
                    case 2:
                        style.Font().SetUnderline(ValueKind4.Double);
                        break;
                    case 33:
                        style.Font().SetUnderline(ValueKind4.SingleAccounting);
                        break;
                    case 34:
                        style.Font().SetUnderline(ValueKind4.DoubleAccounting);
                        break;
                }
            }
            int color = BitConverter.ToInt32(data, offset + 80);
            // A color of -1 means none; other values are looked up in the sheet palette.
            if (color != -1)
                style.Font().SetColor(m_sheet.Palette().GetColor(color));
            offset += 118;
        }

        // The eight-byte alignment block packs horizontal alignment in bits 0-2, wrap in bit 3 and
        // vertical alignment in bits 4-6 of its first byte, with rotation in the second byte.
        if ((flags & 0x8000000) != 0)
        {
            if ((flags & 1) == 0)
                style.SetHorizontalAlignment(TextHelper.ToAlignment(data[offset] & 7, false));
            if ((flags & 2) == 0)
                style.SetVerticalAlignment(TextHelper.ToAlignment((data[offset] & 112) >> 4, true));
            if ((flags & 4) == 0)
                style.SetWrapText((data[offset] & 8) != 0);
            if ((flags & 8) == 0)
                style.SetRotation((int)data[offset + 1]);
            if ((flags & 32) == 0)
            {
                // The four-bit indent is used only when the byte at +4 is 255; otherwise that byte
                // is the indent. For example 255 there with low bits 3 gives indent 3, while 7
                // there gives 7.
                int indent = data[offset + 2] & 15;
                int extendedIndent = data[offset + 4];
                if (extendedIndent == 255)
                    style.SetIndent(indent);
                else
                    style.SetIndent(extendedIndent);
            }
            if ((flags & 64) == 0)
                style.SetShrinkToFit((data[offset + 2] & 16) != 0);
            if ((flags & 0x80000000) == 0)
            {
                // Reading order is the top two bits of the third byte; value 3 is not mapped and
                // changes nothing.
                switch ((data[offset + 2] & 192) >> 6)
                {
                    case 0:
                        style.SetReadingOrder(BorderKind.Context);
                        break;
                    case 1:
                        style.SetReadingOrder(BorderKind.LeftToRight);
                        break;
                    case 2:
                        style.SetReadingOrder(BorderKind.RightToLeft);
                        break;
                }
            }
            offset += 8;
        }

        // The border block holds four-bit line styles for left, right, top and bottom in one
        // 16-bit word, followed by two words of seven-bit palette indexes. The diagonal borders
        // share one style and one color, and each diagonal is applied only when its bit in the
        // first color word is set.
        if ((flags & 0x10000000) != 0)
        {
            if ((options & 4) != 0)
                style.Borders().HasNewBorder = true;
            ushort lineStyles = BitConverter.ToUInt16(data, offset);
            // First color word: left index in bits 0-6, right in bits 7-13, and the diagonal-down
            // and diagonal-up switches in bits 14 and 15. For example 0x0408 gives left 8 and
            // right 8.
            uint colors = BitConverter.ToUInt16(data, offset + 2);
            int colorIndex;
            bool diagonalDown = false;
            bool diagonalUp = false;
            if ((flags & 1024) == 0)
            {
                style.Borders().GetBorder(PropertyKind3.Left).SetLineStyle((BorderKind2)(lineStyles & 15));
                colorIndex = (int)colors & 127;
                style.Borders().GetBorder(PropertyKind3.Left).SetColor(m_sheet.Palette().GetColor(colorIndex));
            }
            if ((flags & 2048) == 0)
            {
                style.Borders().GetBorder(PropertyKind3.Right).SetLineStyle((BorderKind2)((lineStyles & 240) >> 4));
                colorIndex = ((int)colors & 16256) >> 7;
                style.Borders().GetBorder(PropertyKind3.Right).SetColor(m_sheet.Palette().GetColor(colorIndex));
            }
            diagonalDown = (colors & 16384) != 0;
            diagonalUp = (colors & 32768) != 0;
            // The next four bytes are read as one 32-bit word: top in bits 0-6, bottom in bits
            // 7-13, diagonal color in bits 14-20 and diagonal style in bits 21-24.
            colors = BitConverter.ToUInt32(data, offset + 4);
            if ((flags & 4096) == 0)
            {
                style.Borders().GetBorder(PropertyKind3.Top).SetLineStyle((BorderKind2)((lineStyles & 3840) >> 8));
                colorIndex = (int)colors & 127;
                style.Borders().GetBorder(PropertyKind3.Top).SetColor(m_sheet.Palette().GetColor(colorIndex));
            }
            if ((flags & 8192) == 0)
            {
                style.Borders().GetBorder(PropertyKind3.Bottom).SetLineStyle((BorderKind2)((lineStyles & 61440) >> 12));
                colorIndex = ((int)colors & 16256) >> 7;
                style.Borders().GetBorder(PropertyKind3.Bottom).SetColor(m_sheet.Palette().GetColor(colorIndex));
            }
            if ((flags & 16384) == 0 && diagonalDown)
            {
                style.Borders().GetBorder(PropertyKind3.DiagonalDown).SetLineStyle((BorderKind2)(int)((colors & 0x1E00000) >> 21));
                colorIndex = ((int)colors & 0x1FC000) >> 14;
                style.Borders().GetBorder(PropertyKind3.DiagonalDown).SetColor(m_sheet.Palette().GetColor(colorIndex));
            }
            if ((flags & 32768) == 0 && diagonalUp)
            {
                style.Borders().GetBorder(PropertyKind3.DiagonalUp).SetLineStyle((BorderKind2)(int)((colors & 0x1E00000) >> 21));
                colorIndex = ((int)colors & 0x1FC000) >> 14;
                style.Borders().GetBorder(PropertyKind3.DiagonalUp).SetColor(m_sheet.Palette().GetColor(colorIndex));
            }
            offset += 8;
        }

        // The fill pattern is the top six bits of the block's second byte; pattern and background
        // colors are seven-bit indexes in bits 0-6 and 7-13 of the word at +2.
        if ((flags & 0x20000000) != 0)
        {
            if ((flags & 65536) == 0)
                style.SetFillPattern((Mode)(data[offset + 1] >> 2));
            int colorIndex = 0;
            if ((flags & 131072) == 0)
            {
                colorIndex = data[offset + 2] & 127;
                style.SetPatternColor(m_sheet.Palette().GetColor(colorIndex));
            }
            if ((flags & 262144) == 0)
            {
                colorIndex = (BitConverter.ToUInt16(data, offset + 2) & 16256) >> 7;
                style.SetBackgroundColor(m_sheet.Palette().GetColor(colorIndex));
            }
            offset += 4;
        }

        // Locked is bit 0 and formula-hidden is bit 1 of the two-byte protection block.
        if ((flags & 0x40000000) != 0)
        {
            if ((flags & 256) == 0)
                style.SetLocked((data[offset] & 1) != 0);
            if ((flags & 512) == 0)
                style.SetFormulaHidden((data[offset] & 2) != 0);
            offset += 2;
        }
    }

    /// <summary>
    /// Stores each additional-info body, minus its first four bytes, in m_context.AdditionalInfo.
    /// It then interprets a few kinds chosen by bytes 4 and 5 of the body; other kinds are only
    /// stored.
    /// </summary>
    private void ParseAdditionalInfo()
    {
        ReadRecordData();
        byte[] payload = new byte[m_recordData.Length - 4];
        Array.Copy(m_recordData, 4, payload, 0, payload.Length);
        m_context.AdditionalInfo.AddRecord(payload);

        if (m_recordData[4] == 0)
        {
            if (m_recordData[5] == 30)
            {
                // The table style name is a plain UTF-16 string whose character count sits at byte
                // 14.
                int offset = 14;
                int length = BitConverter.ToInt16(m_recordData, offset);
                if (length > 0)
                {
                    offset += 2;
                    m_context.SetTableStyleName(ReadUnicodeString(ref offset, length));
                }
            }
            else if (m_recordData[5] == 2)
            {
                // The version flag is true when bit 2 of byte 7 is clear.
                m_context.SetVersionFlag((m_recordData[7] & 4) == 0);
            }
        }
        else if (m_recordData[4] == 23)
        {
            // This kind names a field and expects a second additional-info record whose settings
            // apply to that field; a missing follow-up is rewound and left for ReadRecords.
            BlockNode field = null;
            if (m_recordData[5] != 0)
                return;
            int offset = 12;
            int length = BitConverter.ToInt16(m_recordData, offset);
            if (length > 0)
            {
                offset += 2;
                string name = ReadUnicodeString(ref offset, length);
                field = m_context.Fields().FindByName(name);
            }

            m_curCode = m_reader.ReadUInt16(m_curBuffer);
            if (m_curCode != AdditionalInfoCode)
            {
                m_reader.SeekRelative(-2);
                return;
            }
            ReadRecordData();
            payload = new byte[m_recordData.Length - 4];
            Array.Copy(m_recordData, 4, payload, 0, payload.Length);
            m_context.AdditionalInfo.AddRecord(payload);
            // Settings are applied only when the follow-up's sub-kind byte is 25 and the earlier
            // name matched a field.
            if (m_recordData[5] != 25 || field == null)
                return;
            // Compact form is on when bit 5 of byte 6 is clear, and subtotals at top when bit 3 is
            // set.
            field.SetCompactForm((m_recordData[6] & 32) == 0);
            field.SetSubtotalsAtTop((m_recordData[6] & 8) != 0);
        }
        else if (m_recordData[4] == 29)
        {
            if (m_recordData[5] == 56)
            {
                int offset = 6;
                int index = BitConverter.ToInt32(m_recordData, offset);
                // Remembers the field that later value records of this kind apply to; the state
                // lives on the context, so record order matters.
                m_context.CurrentFilterField = m_context.Fields().GetByIndex(index);
            }
            else if (m_recordData[5] == 60)
            {
                // The double sits at byte 26 and is truncated to an int for the remembered field;
                // it is dropped when no field was set first.
                int offset = 20;
                offset += 6;
                double value = BitConverter.ToDouble(m_recordData, offset);
                if (m_context.CurrentFilterField != null)
                    m_context.CurrentFilterField.FilterValue = (int)value;
            }
        }
    }

    /// <summary>
    /// Keeps 14 raw header bytes from offset 2, then reads a length-prefixed string at 16 and the
    /// status word right after it. ReadString advances offset, so status follows the string
    /// whichever encoding it used.
    /// </summary>
    private void ParseQsiTag()
    {
        ReadRecordData();
        StreamEntry tag = new StreamEntry();
        m_context.QsiTag = tag;
        tag.header = new byte[14];
        Array.Copy(m_recordData, 2, tag.header, 0, 14);
        int offset = 16;
        int length = BitConverter.ToInt16(m_recordData, offset);
        offset += 2;
        tag.label = ReadString(ref offset, length);
        tag.status = BitConverter.ToUInt16(m_recordData, offset);
    }

    /// <summary>
    /// Fills the context's view extension: option bits at byte 8, an auto-format value at 12, and a
    /// grand-total caption at 16 only when its length at 14 is positive.
    /// </summary>
    private void ParseViewEx9()
    {
        ReadRecordData();
        SheetHeader extension = m_context.ViewExtension;
        extension.Options = BitConverter.ToInt32(m_recordData, 8);
        extension.SetAutoFormat(ValueConverter2.ToAutoFormat(BitConverter.ToUInt16(m_recordData, 12)));
        int captionLength = BitConverter.ToInt16(m_recordData, 14);
        if (captionLength > 0)
        {
            int offset = 16;
            extension.GrandTotalCaption = ReadString(ref offset, captionLength);
        }
    }

    /// <summary>
    /// Reads the item lines for the row axis on the first call and the column axis on later calls,
    /// using the counts taken by ParseView. Each line is 4 plus the field count 16-bit values; for
    /// example two row fields give six values, 12 bytes per line. When a line would run past the
    /// body, the values left in this record are taken and the rest come from a following continue
    /// record.
    /// </summary>
    private void ParseLineItems(bool isFirst)
    {
        ReadRecordData();
        int lineCount;
        ArrayList lines;
        int fieldCount;
        if (isFirst)
        {
            lineCount = rowItemCount;
            m_context.RowItems = lines = new ArrayList(lineCount);
            fieldCount = rowFieldIndexCount;
        }
        else
        {
            lineCount = columnItemCount;
            m_context.ColumnItems = lines = new ArrayList(lineCount);
            fieldCount = columnFieldIndexCount;
        }

        int offset = 0;
        int size = 4 + fieldCount;
        int[] item = null;
        for (int i = 0; i < lineCount; i++)
        {
            // Compares the next line's byte length with what remains of the body.
            if (offset + size * 2 > m_recordData.Length)
            {
                item = new int[size];
                lines.Add(item);
                int index = 0;
                while (offset < m_recordData.Length)
                {
                    item[index++] = BitConverter.ToInt16(m_recordData, offset);
                    offset += 2;
                }

                m_curCode = m_reader.ReadUInt16(m_curBuffer);
                // Without a continue record the split line keeps zeros in its unread slots and
                // reading stops.
                if (m_curCode != ContinueCode)
                {
                    m_reader.SeekRelative(-2);
                    return;
                }
                ReadRecordData();
                // The continue body is read from its start to finish the split line.
                offset = 0;
                while (index < size)
                {
                    item[index] = BitConverter.ToInt16(m_recordData, offset);
                    offset += 2;
                    index++;
                }
            }

            item = new int[size];
            lines.Add(item);
            for (int n = 0; n < item.Length; n++)
            {
                item[n] = BitConverter.ToInt16(m_recordData, offset);
                offset += 2;
            }
        }
    }

    /// <summary>
    /// Rebuilds the current record as code, 16-bit length and body, and stores it as the first raw
    /// entry. It then adds each later record until a code for end of file, a new view or a window
    /// record, which is rewound for the caller.
    /// </summary>
    private void CollectRemainingRecords()
    {
        // Four extra bytes hold the code and the length, written in the byte order BitConverter
        // uses on this machine.
        byte[] record = new byte[m_recordData.Length + 4];
        Array.Copy(BitConverter.GetBytes(m_curCode), 0, record, 0, 2);
        Array.Copy(BitConverter.GetBytes((short)m_recordData.Length), 0, record, 2, 2);
        Array.Copy(m_recordData, 0, record, 4, m_recordData.Length);
        ArrayList records = new ArrayList();
        records.Add(record);
        m_context.RawRecords = records;

        while (true)
        {
            m_curCode = m_reader.ReadUInt16(m_curBuffer);
            if (m_curCode == EndOfFileCode || m_curCode == ViewCode || m_curCode == WindowCode)
            {
                m_reader.SeekRelative(-2);
                return;
            }
            ReadRawRecord();
            records.Add(m_recordData);
        }
    }

    /// <summary>
    /// Reads the view record, resolves its pivot cache, and stores the view's area, counts, name
    /// and data caption. Returns false when the cache mode is neither Worksheet nor Consolidation,
    /// so ReadRecords keeps the block raw.
    /// </summary>
    private bool ParseView()
    {
        ReadRecordData();
        bool unsupported = false;
        // The cache index is at byte 14; the cache is resolved only when the sheet has any caches.
        int cacheIndex = BitConverter.ToUInt16(m_recordData, 14);
        if (m_sheet.PivotCaches().Count > 0)
        {
            ColumnTable cache = m_sheet.PivotCaches().GetCache(cacheIndex);
            // The cache cursor is advanced for each view that uses the cache.
            cache.Cursor++;
            ColumnMode mode = cache.Mode;
            if (mode == ColumnMode.Worksheet || mode == ColumnMode.Consolidation)
            {
                RecordSheetLoader loader = new RecordSheetLoader();
                loader.LoadSheetData(cache, m_workbook, m_calculator);
                m_context.Cache = cache;
                // The cache index is also recorded as the cache's revision number.
                m_context.Cache.RevisionNumber = cacheIndex;
            }
            else
            {
                RecordSheetLoader loader = new RecordSheetLoader();
                loader.LoadSheet(cache, m_workbook, m_calculator);
                // An unsupported cache is still loaded, and its stream is then removed from the
                // document.
                RemoveCacheStream(cache);
                unsupported = true;
            }
        }

        m_context.FirstRow = BitConverter.ToUInt16(m_recordData, 0);
        m_context.LastRow = BitConverter.ToUInt16(m_recordData, 2);
        m_context.FirstColumn = m_recordData[4];
        m_context.LastColumn = m_recordData[6];
        m_context.FirstHeaderRow = BitConverter.ToUInt16(m_recordData, 8);
        m_context.FirstDataRow = BitConverter.ToUInt16(m_recordData, 10);
        m_context.FirstDataColumn = m_recordData[12];
        // These counts drive ParseFieldIndexes and ParseLineItems, and dataFieldCount decides
        // whether a data root is made.
        rowFieldIndexCount = BitConverter.ToUInt16(m_recordData, 24);
        columnFieldIndexCount = BitConverter.ToUInt16(m_recordData, 26);
        pageFieldIndexCount = BitConverter.ToUInt16(m_recordData, 28);
        dataFieldCount = BitConverter.ToUInt16(m_recordData, 30);
        rowItemCount = BitConverter.ToUInt16(m_recordData, 32);
        columnItemCount = BitConverter.ToUInt16(m_recordData, 34);
        m_context.ViewInfo.Options = BitConverter.ToUInt16(m_recordData, 36);
        m_context.ViewInfo.AutoFormat = BitConverter.ToInt16(m_recordData, 38);
        int nameLength = BitConverter.ToUInt16(m_recordData, 40);
        int captionLength = BitConverter.ToUInt16(m_recordData, 42);
        int offset = 44;

        // A non-zero flag byte marks UTF-16 text; otherwise each single-byte character is widened
        // by placing it in the low byte of a UTF-16 pair. For example a 3-character name takes 7
        // bytes in the first case and 4 in the second.
        if (m_recordData[offset] != 0)
        {
            m_context.ViewInfo.Name = Encoding.Unicode.GetString(m_recordData, offset + 1, nameLength * 2);
            offset += nameLength * 2 + 1;
        }
        else
        {
            byte[] wide = new byte[2 * nameLength];
            for (int i = 0; i < nameLength; i++)
                wide[2 * i] = m_recordData[offset + 1 + i];
            m_context.ViewInfo.Name = Encoding.Unicode.GetString(wide, 0, wide.Length);
            offset += nameLength + 1;
        }

        if (m_recordData[offset] != 0)
        {
            m_context.ViewInfo.DataCaption = Encoding.Unicode.GetString(m_recordData, offset + 1, captionLength * 2);
            offset += captionLength * 2 + 1;
        }
        else
        {
            // The caption's single-byte form is decoded as ASCII instead of being widened like the
            // name.
            m_context.ViewInfo.DataCaption = Encoding.ASCII.GetString(m_recordData, offset + 1, captionLength);
            offset += captionLength + 1;
        }

        // With more than one data field, a root with index -2 is created, owned by the context and
        // set as its own parent; ParseFieldIndexes and ParseDataItem add to it.
        if (dataFieldCount > 1)
        {
            m_dataRoot = new BlockNode();
            m_dataRoot.Index = -2;
            m_dataRoot.Owner = m_context;
            m_dataRoot.Collection = m_context.Fields();
            m_dataRoot.ParentField = m_dataRoot;
            m_context.DataRoot = m_dataRoot;
        }
        return !unsupported;
    }

    /// <summary>
    /// Deletes the cache's stream, whose name comes from the cache position, from the storage
    /// opened in the root storage; it does nothing when that storage or stream is absent.
    /// </summary>
    private void RemoveCacheStream(ColumnTable cache)
    {
        CompoundDocument document = m_calculator.Document;
        PackageWriter storage = document.RootStorage().OpenStorage("");
        if (storage == null)
            return;
        string streamName = NumberFormatter.ToStreamName(cache.Position);
        MemoryStream stream = storage.OpenStream(streamName);
        if (stream != null)
            storage.Remove(streamName);
    }

    /// <summary>
    /// Reads counts and six optional strings, each skipped when its length is -1 and read in order,
    /// so each ReadString call starts where the previous one ended. When the format or selection
    /// count is non-zero it then loops: format records are parsed in place, stopping codes are
    /// rewound, and any other record is kept raw in SelectionRecords.
    /// </summary>
    private void ParseExtendedInfo()
    {
        ReadRecordData();
        SheetFormatInfo info = m_context.ExtendedInfo;
        info.FormatCount = BitConverter.ToInt16(m_recordData, 0);
        short errorLength = BitConverter.ToInt16(m_recordData, 2);
        short nullLength = BitConverter.ToInt16(m_recordData, 4);
        short tagLength = BitConverter.ToInt16(m_recordData, 6);
        info.SelectionCount = BitConverter.ToInt16(m_recordData, 8);
        info.OptionsLow = BitConverter.ToUInt16(m_recordData, 14);
        info.OptionsHigh = BitConverter.ToUInt16(m_recordData, 16);
        short pageStyleLength = BitConverter.ToInt16(m_recordData, 18);
        short tableStyleLength = BitConverter.ToInt16(m_recordData, 20);
        short vacateStyleLength = BitConverter.ToInt16(m_recordData, 22);
        int offset = 24;

        if (errorLength != -1)
            info.ErrorString = ReadString(ref offset, (int)errorLength);
        if (nullLength != -1)
            info.NullString = ReadString(ref offset, (int)nullLength);
        if (tagLength != -1)
            info.Tag = ReadString(ref offset, (int)tagLength);
        if (pageStyleLength != -1)
            info.PageFieldStyle = ReadString(ref offset, (int)pageStyleLength);
        if (tableStyleLength != -1)
            info.TableStyle = ReadString(ref offset, (int)tableStyleLength);
        if (vacateStyleLength != -1)
            info.VacateStyle = ReadString(ref offset, (int)vacateStyleLength);

        // With both counts zero nothing follows, and SelectionRecords is left untouched.
        if (info.FormatCount + info.SelectionCount == 0)
            return;

        ArrayList records = new ArrayList();
        info.SelectionRecords = records;
        while (true)
        {
            m_curCode = m_reader.ReadUInt16(m_curBuffer);
            if (m_curCode == FormatCode)
            {
                ParsePivotFormat();
                continue;
            }
            // These codes belong to the caller or to ReadRecords, so the loop stops on them.
            if (m_curCode == EndOfFileCode || m_curCode == ViewCode || m_curCode == WindowCode || m_curCode == QsiTagCode)
            {
                m_reader.SeekRelative(-2);
                return;
            }
            ReadRawRecord();
            records.Add(m_recordData);
        }
    }

    /// <summary>
    /// Appends one field to an axis list for each 16-bit index in the body. The first record goes
    /// to the row list unless the view has no row fields, in which case it goes to the column list;
    /// later records go to the column list. A negative index stands for the data root, whose axis
    /// is then set from the list's current state.
    /// </summary>
    private void ParseFieldIndexes(bool isFirst)
    {
        ReadRecordData();
        RecordList2 fields;
        if (!isFirst)
            fields = m_context.ColumnFields();
        else if (rowFieldIndexCount == 0)
            fields = m_context.ColumnFields();
        else
            fields = m_context.RowFields();

        for (int offset = 0; offset < m_recordData.Length; offset += 2)
        {
            int index = BitConverter.ToInt16(m_recordData, offset);
            if (index >= 0)
            {
                BlockNode field = m_context.Fields().GetByIndex(index);
                fields.AddItem(field);
            }
            else
            {
                fields.AddItem(m_dataRoot);
                m_dataRoot.Axis = fields.CurrentState;
            }
        }
    }

    /// <summary>
    /// Each six-byte entry holds a field index, the selected item and an object id. The field is
    /// added to the page list and given page info, and the id is registered with the workbook.
    /// </summary>
    private void ParsePageItems()
    {
        ReadRecordData();
        int offset = 0;
        while (offset < m_recordData.Length)
        {
            BlockNode field = m_context.Fields().GetByIndex((int)BitConverter.ToUInt16(m_recordData, offset));
            m_context.PageFields().AddItem(field);
            field.PageInfo = new ObjectLinkInfo(field);
            // The selected item is read as signed, unlike the field index.
            field.PageInfo.SelectedItem = BitConverter.ToInt16(m_recordData, offset + 2);
            int objectId = BitConverter.ToUInt16(m_recordData, offset + 4);
            m_workbook.ObjectIds().Register(objectId);
            offset += 6;
        }
    }

    /// <summary>
    /// Creates a data field node at the end of the context's data list, linked to its source field.
    /// It also builds a data item whose function, display mode, base field, base item and number
    /// format come from the body.
    /// </summary>
    private void ParseDataItem()
    {
        ReadRecordData();
        RecordList2 dataFields = m_context.DataFields();
        BlockNode node = new BlockNode();
        node.Collection = dataFields;
        node.SetPosition(dataFields.Count());
        dataFields.AddItem(node);
        int fieldIndex = BitConverter.ToUInt16(m_recordData, 0);
        node.ParentField = m_context.Fields().GetByIndex(fieldIndex);
        CellFormat2 item = new CellFormat2();
        node.DataItem = item;
        item.Field = node;

        // Function codes 0 through 10 are mapped; other codes leave the item's default function.
        switch (m_recordData[2])
        {
            case 0:
                item.Function = ObjectType.Sum;
                break;
            case 1:
                item.Function = ObjectType.Count;
                break;
            case 2:
                item.Function = ObjectType.Average;
                break;
            case 3:
                item.Function = ObjectType.Max;
                break;
            case 4:
                item.Function = ObjectType.Min;
                break;
            case 5:
                item.Function = ObjectType.Product;
                break;
            case 6:
                item.Function = ObjectType.CountNumbers;
                break;
            case 7:
                item.Function = ObjectType.StdDev;
                break;
            case 8:
                item.Function = ObjectType.StdDevP;
                break;
            case 9:
                item.Function = ObjectType.Var;
                break;
            case 10:
                item.Function = ObjectType.VarP;
                break;
        }

        item.ShowDataAs = (ShapeType2)m_recordData[4];
        item.BaseField = BitConverter.ToInt16(m_recordData, 6);
        item.BaseItem = BitConverter.ToInt16(m_recordData, 8);
        item.NumberFormatIndex = BitConverter.ToInt16(m_recordData, 10);
        // The number format string is looked up from the sheet by index.
        item.NumberFormat = m_sheet.GetFormatString((int)item.NumberFormatIndex);
        ushort nameLength = BitConverter.ToUInt16(m_recordData, 12);
        // The name's encoding flag is byte 14 and its text starts at byte 15.
        if (nameLength != NoString)
        {
            if (m_recordData[14] != 0)
                item.Name = Encoding.Unicode.GetString(m_recordData, 15, nameLength * 2);
            else
                item.Name = Encoding.ASCII.GetString(m_recordData, 15, (int)nameLength);
        }

        // When a data root exists, each data field is also listed under it as a key whose cache
        // index is the field's position.
        if (m_dataRoot != null)
        {
            CellKey2 key = new CellKey2(m_dataRoot.ItemList);
            m_dataRoot.ItemList.Add(key);
            key.SetCacheIndex(node.GetPosition());
            key.Field = node;
        }
    }

    /// <summary>
    /// Adds a field at the next index, linked to the cache column with the same index when the
    /// cache has one. It then reads the field's flags and name, up to itemCount item records, and
    /// an optional extension record. A record with a different code ends the items early and is
    /// left for the next read.
    /// </summary>
    private void ParseViewField()
    {
        BlockNode field = new BlockNode(m_context.Fields());
        field.Owner = m_context;
        field.Index = m_context.Fields().Count();
        // Index equals the count before AddItem, so it matches the cache column read on the next
        // line.
        if (m_context.Cache != null && m_context.Cache.Columns != null && field.Index < m_context.Cache.Columns.Count)
        {
            field.CacheField = (ColumnInfo4)m_context.Cache.Columns[m_context.Fields().Count()];
        }
        m_context.Fields().AddItem(field);
        ReadRecordData();
        field.SetIsDataField((m_recordData[0] & 8) != 0);
        // Only the lowest set axis bit counts: 3 gives Row and 6 gives Column.
        int axis = m_recordData[0] & 15;
        if ((axis & 1) != 0)
            field.Axis = LayoutMode.Row;
        else if ((axis & 2) != 0)
            field.Axis = LayoutMode.Column;
        else if ((axis & 4) != 0)
            field.Axis = LayoutMode.Page;
        else if ((axis & 8) != 0)
            field.Axis = LayoutMode.Data;

        field.Header.SubtotalFlags = BitConverter.ToUInt16(m_recordData, 4);
        int itemCount = BitConverter.ToUInt16(m_recordData, 6);
        ushort nameLength = BitConverter.ToUInt16(m_recordData, 8);
        if (nameLength != NoString)
        {
            if (m_recordData[10] != 0)
                field.Header.Name = Encoding.Unicode.GetString(m_recordData, 11, nameLength * 2);
            else
                field.Header.Name = Encoding.ASCII.GetString(m_recordData, 11, (int)nameLength);
        }

        for (int i = 0; i < itemCount; i++)
        {
            m_curCode = m_reader.ReadUInt16(m_curBuffer);
            if (m_curCode != ViewItemCode)
            {
                m_reader.SeekRelative(-2);
                break;
            }
            ReadRecordData();
            // Item records with a non-zero first byte are consumed but not added, yet still count
            // toward itemCount.
            if (m_recordData[0] != 0)
                continue;
            CellKey2 item = new CellKey2(field.GetItems());
            field.GetItems().Add(item);
            item.ItemType = BitConverter.ToUInt16(m_recordData, 2);
            item.SetCacheIndex((int)BitConverter.ToUInt16(m_recordData, 4));
            ushort itemNameLength = BitConverter.ToUInt16(m_recordData, 6);
            if (itemNameLength == NoString)
                continue;
            if (m_recordData[8] != 0)
                item.Name = Encoding.Unicode.GetString(m_recordData, 9, itemNameLength * 2);
            else
                item.Name = Encoding.ASCII.GetString(m_recordData, 9, (int)itemNameLength);
        }

        m_curCode = m_reader.ReadUInt16(m_curBuffer);
        if (m_curCode != FieldExtensionCode)
        {
            m_reader.SeekRelative(-2);
            return;
        }
        ReadRecordData();
        RecordEntry3 extension = field.Extension;
        extension.Flags = BitConverter.ToUInt16(m_recordData, 0);
        extension.Kind = m_recordData[2];
        extension.Weight = m_recordData[3];
        extension.Column = BitConverter.ToInt16(m_recordData, 4);
        extension.Row = BitConverter.ToInt16(m_recordData, 6);
        extension.Offset = BitConverter.ToInt16(m_recordData, 8);
        extension.Name = m_sheet.GetFormatString((int)extension.Offset);
        // A body of ten bytes or fewer has no path.
        if (m_recordData.Length <= 10)
            return;
        short pathLength = BitConverter.ToInt16(m_recordData, 10);
        if (pathLength == -1)
            return;
        // When the single-byte path would not fit after byte 21, the path is read as UTF-16 from
        // byte 20 instead.
        if (pathLength + 21 > m_recordData.Length)
        {
            extension.Path = Encoding.Unicode.GetString(m_recordData, 20, pathLength * 2);
            return;
        }
        // Otherwise the single-byte path is widened into UTF-16 pairs.
        byte[] wide = new byte[2 * pathLength];
        for (int i = 0; i < pathLength; i++)
            wide[2 * i] = m_recordData[21 + i];
        extension.Path = Encoding.Unicode.GetString(wide, 0, wide.Length);
        // A leading '?' is replaced with the field's header name.
        if (extension.Path.Length > 0 && extension.Path[0] == '?')
            extension.Path = field.Header.Name + extension.Path.Substring(1);
    }
    #endregion

    #region Helper
    /// <summary>
    /// Reads a string whose first byte is an encoding flag: non-zero means length UTF-16
    /// characters, zero means length ASCII bytes. offset ends just after the text, so length 4
    /// moves it by 9 or by 5.
    /// </summary>
    private string ReadString(ref int offset, int length)
    {
        string result = null;
        if (m_recordData[offset] != 0)
        {
            result = Encoding.Unicode.GetString(m_recordData, offset + 1, length * 2);
            offset += length * 2 + 1;
        }
        else
        {
            result = Encoding.ASCII.GetString(m_recordData, offset + 1, length);
            offset += length + 1;
        }
        return result;
    }

    /// <summary>
    /// Reads length UTF-16 characters with no flag byte, moving offset by twice the length.
    /// </summary>
    private string ReadUnicodeString(ref int offset, int length)
    {
        string result = Encoding.Unicode.GetString(m_recordData, offset, length * 2);
        offset += length * 2;
        return result;
    }

    /// <summary>
    /// Loads the next record through the calculator, which reads from the reader; both the data and
    /// the size are replaced.
    /// </summary>
    private void ReadRecordData()
    {
        m_calculator.ReadRecord(m_reader);
        m_recordData = m_calculator.GetData();
        m_curBufferSize = m_calculator.GetSize();
    }

    /// <summary>
    /// Reads the body of a record whose code is already in m_curCode, passing that code to the
    /// calculator.
    /// </summary>
    private void ReadRawRecord()
    {
        m_calculator.ReadRecordBody(m_reader, (int)m_curCode);
        m_recordData = m_calculator.GetData();
    }
    #endregion
}
