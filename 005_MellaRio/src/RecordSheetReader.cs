/*
 * Reads a binary workbook record stream in the BIFF8 layout into the book supplied by the context:
 * one pass over the globals, then one pass per sheet substream into that sheet's cell table. Each
 * record is a 2-byte code and a 2-byte length followed by a body. The reader methods share m_code,
 * len and m_DataBytes, so each leaves the last record's code, length and body there for the next
 * step. Fonts, cell formats and styles are buffered raw and only turned into objects when the
 * sheet list arrives. Once a 0x002F record has been read, bodies fetched through ReadRecord are
 * decrypted using their stream position.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Every ReadXxx method except ReadHeader is entered just after its caller consumed the 2-byte
/// record code, so it begins by reading the length. Readers that gather runs of records read the
/// next code to look ahead and use Skip(-2) to hand a non-matching code back to the dispatch loop.
/// </summary>
internal class RecordSheetReader
{
    /// <summary>
    /// Supplies the book and the settings that hold the decryption password.
    /// </summary>
    private WorkbookContext m_context;
    /// <summary>
    /// Target of every parsed global and sheet; initialized in the constructor and reset again at
    /// the start of ReadWorkbook.
    /// </summary>
    private RowCollection book;
    /// <summary>
    /// Cell table of the sheet ReadSheets is currently loading; the per-cell readers write through
    /// it, so it is only meaningful during a sheet pass.
    /// </summary>
    private Workbook2 m_table;
    /// <summary>
    /// Sheet currently being loaded; ReadWindow2 writes view settings to it.
    /// </summary>
    private WorksheetRecord m_worksheet;
    /// <summary>
    /// Code of the last record header read, overwritten by nearly every method.
    /// </summary>
    private ushort m_code;
    /// <summary>
    /// Length of the last body read; ReadArrayFormula, ReadSharedFormula, ReadMulRk, ReadWindow2
    /// and ReadSupBook rely on it still describing m_DataBytes.
    /// </summary>
    private ushort len;
    /// <summary>
    /// Two-byte scratch buffer passed to each ReadUInt16 call.
    /// </summary>
    private byte[] m_bytes;
    /// <summary>
    /// Body of the current record, replaced by each read and holding plaintext after decryption.
    /// </summary>
    private byte[] m_DataBytes;
    /// <summary>
    /// Load filter; when null, ReadCells keeps formulas and ReadSheets loads every sheet.
    /// </summary>
    private LoadOptions m_options;
    /// <summary>
    /// Raw cell-format bodies waiting for ReadBoundSheets.
    /// </summary>
    private ArrayList m_xfRecords;
    /// <summary>
    /// Raw style bodies waiting for ReadBoundSheets; may stay null when no style records occur.
    /// </summary>
    private ArrayList m_styleRecords;
    /// <summary>
    /// Raw font bodies waiting for ReadBoundSheets, set to null once they are parsed.
    /// </summary>
    private ArrayList m_fontRecords;
    /// <summary>
    /// Null until a 0x002F record is parsed; once set, ReadRecord and ReadBoundSheets decrypt the
    /// bodies they read.
    /// </summary>
    private CryptoSettings m_crypto;
    private Session m_state = Session.Biff8;

    /// <summary>
    /// Returns the format version that ReadHeader sets; ReadFormula hands the same value to each
    /// cell it parses.
    /// </summary>
    internal Session GetState()
    {
        return m_state;
    }

    /// <summary>
    /// The book is fetched and initialized here, before any stream is read.
    /// </summary>
    internal RecordSheetReader(WorkbookContext context, LoadOptions options)
    {
        m_context = context;
        book = m_context.GetBook();
        book.Initialize();
        m_bytes = new byte[2];
        m_options = options;
    }

    /// <summary>
    /// Reads the first record of the stream itself, code included: the code must be 0x0809 and the
    /// second body byte must be 6, otherwise it throws. The body is read directly, without
    /// decryption.
    /// </summary>
    private void ReadHeader(RecordCursor reader)
    {
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code != 0x0809)
            throw new Exception("");
        len = reader.ReadUInt16(m_bytes);
        m_DataBytes = new byte[len];
        reader.Read(m_DataBytes);
        if (m_DataBytes[1] != 6)
            throw new Exception("");
        m_state = Session.Biff8;
    }

    /// <summary>
    /// Reads records until the given code is read. The cursor is then left after that code but
    /// before its length, so the caller still has to read the body. There is no end-of-stream
    /// check, so the code must occur.
    /// </summary>
    private void SkipRecord(ushort recordCode, RecordCursor reader)
    {
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code == recordCode)
                return;
            len = reader.ReadUInt16(m_bytes);
            reader.Skip(len);
        }
    }

    /// <summary>
    /// Same scan for either of two codes: it returns true just after recordCode1, or returns false
    /// with the cursor rewound to before recordCode2, so that record can be dispatched normally.
    /// </summary>
    private bool SkipRecord(ushort recordCode1, ushort recordCode2, RecordCursor reader)
    {
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code == recordCode1)
                return true;
            if (m_code == recordCode2)
            {
                reader.Skip(-2);
                return false;
            }
            len = reader.ReadUInt16(m_bytes);
            reader.Skip(len);
        }
    }

    /// <summary>
    /// Parses the 0x041E record whose code was just consumed and every 0x041E record that directly
    /// follows it into number formats. It stops at the first other code and rewinds it for
    /// ReadGlobals.
    /// </summary>
    private void ReadNumberFormats(RecordCursor reader)
    {
        while (true)
        {
            ReadRecord(reader);
            CellStyle4 format = new CellStyle4();
            format.Parse(m_DataBytes);
            book.GetNumberFormats().Add(format);
            // The first two body bytes are the format index; only the largest is kept. For
            // example, indexes 164, 166 and 165 leave the maximum at 166.
            ushort index = BitConverter.ToUInt16(m_DataBytes, 0);
            if (index > book.GetMaxFormatIndex())
                book.SetMaxFormatIndex(index);
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x041E)
            {
                reader.Skip(-2);
                return;
            }
        }
    }

    /// <summary>
    /// Reads the length and body of a record whose code is already consumed, then decrypts the body
    /// when m_crypto is set. A zero length sets m_DataBytes to null, so callers that index into the
    /// body expect non-empty records.
    /// </summary>
    private int ReadRecord(RecordCursor reader)
    {
        len = reader.ReadUInt16(m_bytes);
        if (len == 0)
        {
            m_DataBytes = null;
            return len;
        }
        m_DataBytes = new byte[len];
        reader.Read(m_DataBytes);
        DecryptRecord(reader);
        return len;
    }

    /// <summary>
    /// Variant that can skip decryption. On a zero length it returns at once and does not touch
    /// m_DataBytes, which keeps the previous body.
    /// </summary>
    private int ReadRecord(RecordCursor reader, bool decrypt)
    {
        len = reader.ReadUInt16(m_bytes);
        if (len == 0)
            return len;
        m_DataBytes = new byte[len];
        reader.Read(m_DataBytes);
        if (decrypt)
            DecryptRecord(reader);
        return len;
    }

    /// <summary>
    /// Buffers the body of the first cell-format record and those of every 0x00E0 record directly
    /// after it. Parsing waits until ReadBoundSheets, once fonts are in place.
    /// </summary>
    private void ReadXfRecords(RecordCursor reader)
    {
        // A new list is made on each call, so if cell-format records occur in separate runs, only
        // the last run is kept.
        m_xfRecords = new ArrayList();
        ReadRecord(reader);
        m_xfRecords.Add(m_DataBytes);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x00E0)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            m_xfRecords.Add(m_DataBytes);
        }
    }

    /// <summary>
    /// Formats are appended in stream order, so a format's list position is the index ApplyStyle
    /// later passes to GetAt.
    /// </summary>
    private void AddCellFormat(byte[] data)
    {
        CellFormat7 format = new CellFormat7(book);
        format.Parse(data);
        book.GetCellFormats().Add(format);
    }

    /// <summary>
    /// Applies one sheet-list body that the caller has already read, and decrypted from byte 4 on.
    /// The name starts at offset 8 and byte 7 selects its encoding. Byte 5 selects the sheet kind
    /// and byte 4 is stored as the visibility state. The sheet is found by name, so the book must
    /// already hold a sheet of that name. Any exception on the way is rethrown as InvalidSheet.
    /// </summary>
    private void ReadBoundSheet(RecordCursor reader)
    {
        try
        {
            string name;
            int index;
            // Byte 7 zero means one byte per character; each byte becomes the low byte of a UTF-16
            // code unit.
            if (m_DataBytes[7] == 0)
            {
                // Example: a 14-byte body has 6 name bytes, giving a 12-byte buffer with the name
                // bytes at even positions and zeros at odd ones.
                byte[] chars = new byte[2 * m_DataBytes.Length - 16];
                for (int i = 0; i < m_DataBytes.Length - 8; i++)
                    chars[2 * i] = m_DataBytes[8 + i];
                name = Encoding.Unicode.GetString(chars);
                index = book.IndexOf(name);
                // Kind 0 maps to Worksheet, 2 to Chart and 6 to Module, and anything else to
                // Other. The UTF-16 branch below has no Module case.
                if (m_DataBytes[5] == 0)
                    book.GetSheet(index).SetVisibility(ReadState.Worksheet);
                else if (m_DataBytes[5] == 2)
                    book.GetSheet(index).SetVisibility(ReadState.Chart);
                else if (m_DataBytes[5] == 6)
                    book.GetSheet(index).SetVisibility(ReadState.Module);
                else
                    book.GetSheet(index).SetVisibility(ReadState.Other);
            }
            else
            {
                // Two bytes per character: every byte after offset 8 is decoded as UTF-16
                // little-endian.
                name = Encoding.Unicode.GetString(m_DataBytes, 8, m_DataBytes.Length - 8);
                index = book.IndexOf(name);
                if (m_DataBytes[5] == 0)
                    book.GetSheet(index).SetVisibility(ReadState.Worksheet);
                else if (m_DataBytes[5] == 2)
                    book.GetSheet(index).SetVisibility(ReadState.Chart);
                else
                    book.GetSheet(index).SetVisibility(ReadState.Other);
            }
            // Byte 4 is stored whichever encoding the name used.
            book.GetSheet(index).SetVisibilityState(m_DataBytes[4]);
        }
        catch
        {
            throw new FormulaException(ErrorCode3.InvalidSheet, "");
        }
    }

    /// <summary>
    /// Collects the body of the first shared-string record and the bodies of all 0x003C records
    /// right after it, then gives the whole list to DrawingLoader2.Load in one call.
    /// </summary>
    private void ReadSharedStrings(RecordCursor reader)
    {
        ArrayList records = new ArrayList();
        ReadRecord(reader);
        records.Add(m_DataBytes);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x003C)
                break;
            ReadRecord(reader);
            records.Add(m_DataBytes);
        }
        // Rewinds the non-continuation code that ended the loop so ReadGlobals sees it.
        reader.Skip(-2);
        DrawingLoader2.Load(records, book);
    }

    /// <summary>
    /// Skips records up to code 0x000A, then skips 2 more bytes for its length field. The cursor
    /// lands on the next record only if that record's body is empty.
    /// </summary>
    private void SkipToEof(RecordCursor reader)
    {
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code == 0x000A)
                break;
            len = reader.ReadUInt16(m_bytes);
            reader.Skip(len);
        }
        reader.Skip(2);
    }

    /// <summary>
    /// Main globals loop: ReadHeader must succeed first, then each iteration consumes one code and
    /// dispatches on it. Cases read their own length and body, and readers of record runs rewind
    /// the first code that is not theirs. It returns only at code 0x000A.
    /// </summary>
    private void ReadGlobals(RecordCursor reader)
    {
        ReadHeader(reader);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            switch (m_code)
            {
                // End of the globals: consumes the 2-byte length, then gives every sheet a default
                // column width derived from the book's digit width and padding.
                case 0x000A:
                    {
                        reader.Skip(2);
                        // Pads the eight-digit pixel width up to the next multiple of 8. Example:
                        // digit width 7 and padding 5 give (56+5)/8 = 7 in integer arithmetic,
                        // then (7+1)*8 = 64 pixels, and (64-5)/7 ≈ 8.43 characters.
                        int width = ((book.GetMaxDigitWidth() * 8 + book.GetCellPadding()) / 8 + 1) * 8;
                        double columnWidth = (double)(width - book.GetCellPadding()) / (double)book.GetMaxDigitWidth();
                        // A sheet's own default-width record, read later in ReadCells, replaces
                        // this value for that sheet.
                        for (int i = 0; i < book.Count; i++)
                        {
                            Workbook2 table = book.GetSheet(i).GetCellTable();
                            table.SetDefaultColumnWidth(columnWidth);
                        }
                        return;
                    }
                case 0x0017:
                    ReadExternSheets(reader);
                    break;
                case 0x0018:
                    ReadNames(reader);
                    break;
                // Decryption header, read without decryption. Byte 4 must be 1 and the first two
                // bytes must not both be zero. Three 16-byte fields sit at offsets 6, 22 and 38,
                // so the body needs at least 54 bytes.
                case 0x002F:
                    {
                        len = reader.ReadUInt16(m_bytes);
                        m_DataBytes = new byte[len];
                        reader.Read(m_DataBytes);
                        if (m_DataBytes[0] == 0 && m_DataBytes[1] == 0)
                            throw new FormulaException(ErrorCode3.UnsupportedEncryption, "");
                        if (m_DataBytes[4] != 1)
                            throw new FormulaException(ErrorCode3.UnsupportedEncryption, "");
                        byte[] salt = new byte[16];
                        byte[] verifier = new byte[16];
                        byte[] verifierHash = new byte[16];
                        Array.Copy(m_DataBytes, 6, salt, 0, 16);
                        Array.Copy(m_DataBytes, 22, verifier, 0, 16);
                        Array.Copy(m_DataBytes, 38, verifierHash, 0, 16);
                        try
                        {
                            // A null or empty password is replaced by an empty one, so
                            // CryptoSettings is built in both cases.
                            string password = m_context.GetSettings().GetPassword();
                            if (password != null && password != "")
                                m_crypto = new CryptoSettings(password, salt, verifier, verifierHash);
                            else
                                m_crypto = new CryptoSettings("", salt, verifier, verifierHash);
                            // From here on, m_crypto is non-null and every ReadRecord call
                            // decrypts its body.
                            book.SetCrypto(m_crypto);
                        }
                        catch
                        {
                            // Any exception from building or storing the settings is reported as
                            // InvalidPassword.
                            throw new FormulaException(ErrorCode3.InvalidPassword, "");
                        }
                        break;
                    }
                case 0x0031:
                    ReadFontRecords(reader);
                    break;
                case 0x003D:
                    ReadWindow1(reader);
                    break;
                case 0x0085:
                    ReadBoundSheets(reader);
                    break;
                case 0x0092:
                    ReadPalette(reader);
                    break;
                case 0x00E0:
                    ReadXfRecords(reader);
                    break;
                case 0x00FC:
                    ReadSharedStrings(reader);
                    break;
                case 0x01AE:
                    ReadSupBook(reader);
                    break;
                case 0x0293:
                    ReadStyleRecords(reader);
                    break;
                case 0x041E:
                    ReadNumberFormats(reader);
                    break;
                default:
                    // Records with other codes are skipped whole by their length.
                    len = reader.ReadUInt16(m_bytes);
                    reader.Skip(len);
                    break;
            }
        }
    }

    /// <summary>
    /// Clamps a character count to what fits between start and the end of data. Example: a 10-byte
    /// array, start 5 and 2-byte characters give 5/2 = 2 available, so a requested 4 becomes 2. A
    /// negative result is turned into 0.
    /// </summary>
    private static int FitLength(byte[] data, int start, int length, int charSize)
    {
        int available = (data.Length - start) / charSize;
        if (available < 0)
            return 0;
        return Math.Min(length, available);
    }

    /// <summary>
    /// Rebuilds the extern-sheet list from scratch. Each entry is three ushorts (6 bytes) after a
    /// 2-byte count.
    /// </summary>
    private void ReadExternSheets(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort count = BitConverter.ToUInt16(m_DataBytes, 0);
        book.GetExternSheets().Clear();
        // When count*6+2 is at most 8224, all entries are taken to fit in this one body. Example:
        // a count of 10 needs 62 bytes.
        if (count * 6 + 2 <= 8224)
        {
            // The count is clamped to the whole entries actually present, so a short body cannot
            // push reads past its end.
            int available = Math.Min((int)count, (m_DataBytes.Length - 2) / 6);
            for (int i = 0; i < available; i++)
            {
                book.GetExternSheets().Add(BitConverter.ToUInt16(m_DataBytes, 6 * i + 2),
                    BitConverter.ToUInt16(m_DataBytes, 6 * i + 4),
                    BitConverter.ToUInt16(m_DataBytes, 6 * i + 6));
            }
            return;
        }
        // Otherwise the entries spill into 0x003C records. Example: a count of 1500 needs 9002
        // bytes, so the whole entries in the first body are read and then each continuation is
        // read.
        int entries = (m_DataBytes.Length - 2) / 6;
        for (int i = 0; i < entries; i++)
        {
            book.GetExternSheets().Add(BitConverter.ToUInt16(m_DataBytes, 6 * i + 2),
                BitConverter.ToUInt16(m_DataBytes, 6 * i + 4),
                BitConverter.ToUInt16(m_DataBytes, 6 * i + 6));
        }
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x003C)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            // Continuation bodies have no count prefix, so their entries start at offset 0.
            entries = m_DataBytes.Length / 6;
            for (int i = 0; i < entries; i++)
            {
                book.GetExternSheets().Add(BitConverter.ToUInt16(m_DataBytes, 6 * i),
                    BitConverter.ToUInt16(m_DataBytes, 6 * i + 2),
                    BitConverter.ToUInt16(m_DataBytes, 6 * i + 4));
            }
        }
    }

    /// <summary>
    /// Builds one external-book block. A 4-byte body marks it as internal or add-in by its bytes. A
    /// longer body holds a sheet count, a length-prefixed address string and that many
    /// length-prefixed sheet names. The block then collects every following 0x0023 name record and
    /// 0x0059 cache record.
    /// </summary>
    private void ReadSupBook(RecordCursor reader)
    {
        ReadRecord(reader);
        // The external-book list is created on the first such record.
        if (book.GetExternalBooks() == null)
            book.SetExternalBooks(new BlockList());
        CellBlock3 block = new CellBlock3();
        if (m_DataBytes.Length == 4 && m_DataBytes[2] == 1 && m_DataBytes[3] == 4)
        {
            block.Kind = BlockKind.Internal;
            // The internal index is taken before the block is added at the end, so it equals the
            // block's position in the list.
            book.SetInternalBookIndex(book.GetExternalBooks().Count);
        }
        else if (m_DataBytes.Length == 4)
        {
            if (m_DataBytes[0] == 1 && m_DataBytes[2] == 1 && m_DataBytes[3] == 0x3A)
                block.Kind = BlockKind.AddIn;
        }
        else
        {
            int sheetCount = BitConverter.ToUInt16(m_DataBytes, 0);
            // A sheet count of zero makes the block Dde; a non-zero count makes it External.
            block.Kind = sheetCount == 0 ? BlockKind.Dde : BlockKind.External;
            int pos = 2;
            // Strings are a ushort length, then a flag byte where 1 means UTF-16 and anything else
            // means one byte per character, then the characters. Example: an 8-bit address of
            // length 5 occupies bytes 5 to 9 and moves pos to 10.
            int length = BitConverter.ToUInt16(m_DataBytes, pos);
            if (m_DataBytes[pos + 2] != 1)
            {
                length = FitLength(m_DataBytes, pos + 3, length, 1);
                block.Address = Encoding.ASCII.GetString(m_DataBytes, pos + 3, length);
                pos += 3 + length;
            }
            else
            {
                length = FitLength(m_DataBytes, pos + 3, length, 2);
                block.Address = Encoding.Unicode.GetString(m_DataBytes, pos + 3, length * 2);
                pos += 3 + length * 2;
            }
            if (sheetCount != 0)
            {
                string[] sheetNames = new string[sheetCount];
                for (int i = 0; i < sheetCount; i++)
                {
                    // Stops when fewer than 3 bytes remain for the next name header; any sheet
                    // names not read stay null.
                    if (pos + 3 > m_DataBytes.Length)
                        break;
                    length = BitConverter.ToUInt16(m_DataBytes, pos);
                    if (m_DataBytes[pos + 2] != 1)
                    {
                        length = FitLength(m_DataBytes, pos + 3, length, 1);
                        sheetNames[i] = Encoding.ASCII.GetString(m_DataBytes, pos + 3, length);
                        pos += 3 + length;
                    }
                    else
                    {
                        length = FitLength(m_DataBytes, pos + 3, length, 2);
                        sheetNames[i] = Encoding.Unicode.GetString(m_DataBytes, pos + 3, length * 2);
                        pos += 3 + length * 2;
                    }
                    // len is the length of the body now in m_DataBytes. When it is used up before
                    // the last name, the next 0x003C body is read and pos restarts at 0. Any other
                    // code is rewound and ends the loop.
                    if (pos >= len && i != sheetCount - 1)
                    {
                        m_code = reader.ReadUInt16(m_bytes);
                        if (m_code != 0x003C)
                        {
                            reader.Skip(-2);
                            break;
                        }
                        ReadRecord(reader);
                        pos = 0;
                    }
                }
                block.PathParts = sheetNames;
            }
        }
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0023)
            {
                reader.Skip(-2);
                break;
            }
            ReadRecord(reader);
            DefinedName name = new DefinedName(block);
            name.SetOptions(BitConverter.ToUInt16(m_DataBytes, 0));
            name.SetReserved(BitConverter.ToInt32(m_DataBytes, 2));
            // Each name record holds options at offset 0, a 32-bit field at 2, the name length at
            // byte 6 and the encoding flag at byte 7. The name starts at 8 and any bytes after it
            // are kept as formula data.
            int offset = 8;
            if (m_DataBytes[7] != 0)
            {
                int nameLength = FitLength(m_DataBytes, 8, m_DataBytes[6], 2);
                name.SetName(Encoding.Unicode.GetString(m_DataBytes, 8, nameLength * 2));
                offset += nameLength * 2;
            }
            else
            {
                int nameLength = FitLength(m_DataBytes, 8, m_DataBytes[6], 1);
                name.SetName(Encoding.ASCII.GetString(m_DataBytes, 8, nameLength));
                offset += nameLength;
            }
            if (m_DataBytes.Length - offset > 0)
            {
                byte[] formula = new byte[m_DataBytes.Length - offset];
                Array.Copy(m_DataBytes, offset, formula, 0, formula.Length);
                name.SetFormulaData(formula);
            }
            // A Dde block whose first name record is exactly 9 bytes long is reclassified as Ole.
            if (block.Kind == BlockKind.Dde && block.Entries.Count == 0 && m_DataBytes.Length == 9)
                block.Kind = BlockKind.Ole;
            block.Entries.Add(name);
        }
        // The block is added only after all its names, so these come before any 0x0059 cache
        // records are attached to it.
        book.GetExternalBooks().Add(block);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0059)
            {
                reader.Skip(-2);
                return;
            }
            ReadExternalCache(reader, block);
        }
    }

    /// <summary>
    /// Reads one cached sheet of an external book: a count of row records at offset 0 and a sheet
    /// index at 2. Then come the row records, each holding column bounds, a row number and a typed
    /// value for each column. Values may run on into 0x003C continuation bodies.
    /// </summary>
    private void ReadExternalCache(RecordCursor reader, CellBlock3 block)
    {
        ReadRecord(reader);
        int count = BitConverter.ToUInt16(m_DataBytes, 0);
        int sheetIndex = BitConverter.ToUInt16(m_DataBytes, 2);
        // With a zero count the header body has been consumed but no sub-item is created.
        if (count == 0)
            return;
        CellEntry2 sheet = block.GetOrCreateSubItem(sheetIndex);
        for (int i = 0; i < count; i++)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x005A && m_code != 0x003C)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            // Byte 1 is read as the first column and byte 0 as the last; if the first is greater
            // than the last, the row gets no values.
            int firstColumn = m_DataBytes[1];
            int lastColumn = m_DataBytes[0];
            int row = BitConverter.ToUInt16(m_DataBytes, 2);
            ValueMap values = sheet.GetRow(row);
            int pos = 4;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // Once a body is used up mid-row, reading goes on in the next continuation body
                // from offset 0.
                if (pos >= m_DataBytes.Length)
                {
                    m_code = reader.ReadUInt16(m_bytes);
                    if (m_code != 0x003C)
                    {
                        reader.Skip(-2);
                        break;
                    }
                    ReadRecord(reader);
                    pos = 0;
                }
                // A non-string value needs 9 bytes. If fewer remain, the leftover tail is joined
                // with the next continuation body. Example: a 20-byte body with pos 15 and a
                // 30-byte continuation give a 35-byte buffer whose first 5 bytes are the old tail.
                if (m_DataBytes[pos] != 2 && pos + 9 > m_DataBytes.Length)
                {
                    byte[] previous = m_DataBytes;
                    m_code = reader.ReadUInt16(m_bytes);
                    if (m_code != 0x003C)
                    {
                        reader.Skip(-2);
                        break;
                    }
                    ReadRecord(reader);
                    byte[] next = m_DataBytes;
                    m_DataBytes = new byte[next.Length + previous.Length - pos];
                    Array.Copy(previous, pos, m_DataBytes, 0, previous.Length - pos);
                    Array.Copy(next, 0, m_DataBytes, previous.Length - pos, next.Length);
                    pos = 0;
                }
                // Type 0 is skipped and types 1, 4 and 16 take a double, a boolean or an error
                // code; each uses 9 bytes. Type 2 is a string: a ushort length, a flag byte, then
                // the characters.
                byte type = m_DataBytes[pos];
                switch (type)
                {
                    case 0:
                        pos += 9;
                        break;
                    case 1:
                        values.SetValue(column, BitConverter.ToDouble(m_DataBytes, pos + 1));
                        pos += 9;
                        break;
                    case 2:
                        {
                            int length = BitConverter.ToUInt16(m_DataBytes, pos + 1);
                            if (m_DataBytes[pos + 3] != 0)
                            {
                                values.SetValue(column, Encoding.Unicode.GetString(m_DataBytes, pos + 4, length * 2));
                                pos += 4 + length * 2;
                            }
                            else
                            {
                                values.SetValue(column, Encoding.ASCII.GetString(m_DataBytes, pos + 4, length));
                                pos += 4 + length;
                            }
                            break;
                        }
                    case 4:
                        values.SetValue(column, m_DataBytes[pos + 1] == 1);
                        pos += 9;
                        break;
                    case 16:
                        values.SetValue(column, ValueConverter.CellKindFromByte(m_DataBytes[pos + 1]));
                        pos += 9;
                        break;
                    default:
                        // An unknown type ends the whole cache. Any later row records stay in the
                        // stream, where ReadSupBook stops at them and ReadGlobals skips them as
                        // unknown.
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Buffers the bodies of consecutive 0x0293 records. Unlike fonts and cell formats, the list is
    /// created only once, so separate runs add up.
    /// </summary>
    private void ReadStyleRecords(RecordCursor reader)
    {
        ReadRecord(reader);
        if (m_styleRecords == null)
            m_styleRecords = new ArrayList();
        m_styleRecords.Add(m_DataBytes);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0293)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            m_styleRecords.Add(m_DataBytes);
        }
    }

    /// <summary>
    /// Runs when the first sheet-list record arrives. It parses the buffered fonts, then the cell
    /// formats, then the styles, and calls ApplyStyles. Font and cell-format records must therefore
    /// already have been buffered, or the loops meet a null list.
    /// </summary>
    private void ReadBoundSheets(RecordCursor reader)
    {
        for (int i = 0; i < m_fontRecords.Count; i++)
            AddFont((byte[])m_fontRecords[i]);
        m_fontRecords = null;
        for (int i = 0; i < m_xfRecords.Count; i++)
            AddCellFormat((byte[])m_xfRecords[i]);
        if (m_styleRecords != null)
        {
            for (int i = 0; i < m_styleRecords.Count; i++)
                ApplyStyle((byte[])m_styleRecords[i]);
        }
        book.ApplyStyles();
        m_xfRecords = null;
        // The body is read without ReadRecord, so it is not decrypted in full; the loop below
        // decrypts it from byte 4 onward.
        len = reader.ReadUInt16(m_bytes);
        m_DataBytes = new byte[len];
        reader.Read(m_DataBytes);
        while (true)
        {
            if (m_crypto != null)
            {
                // The body started at the current position minus its length, and decryption starts
                // 4 bytes into it. Example: a 20-byte body read up to position 1000 started at
                // 980, so 984 is passed.
                uint position = (uint)(reader.GetPosition() - m_DataBytes.Length + 4L);
                byte[] decrypted = m_crypto.Decrypt(m_DataBytes, 4, (ushort)(m_DataBytes.Length - 4), position);
                Array.Copy(decrypted, 0, m_DataBytes, 4, decrypted.Length);
            }
            ReadBoundSheet(reader);
            // Handles each directly following 0x0085 record the same way and rewinds the first
            // other code.
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0085)
            {
                reader.Skip(-2);
                return;
            }
            len = reader.ReadUInt16(m_bytes);
            m_DataBytes = new byte[len];
            reader.Read(m_DataBytes);
        }
    }

    /// <summary>
    /// Names the cell format given by the low 12 bits of the first ushort and adds it to the book's
    /// styles. Bit 0x8000 marks a built-in style, whose name comes from a fixed table keyed by byte
    /// 2. Other styles read their own name from byte 5 on, with byte 4 as the encoding flag.
    /// </summary>
    private void ApplyStyle(byte[] data)
    {
        int index = BitConverter.ToUInt16(data, 0);
        // Example: 0x8010 sets the built-in bit and selects format 0x010, which is 16.
        int builtIn = index & 0x8000;
        index &= 0x0FFF;
        string name = "";
        if (builtIn != 0)
        {
            switch (data[2])
            {
                case 0:
                    name = "";
                    break;
                case 1:
                    // For keys 1 and 2, the decimal value of byte 3 is appended to the name.
                    name = "" + data[3].ToString();
                    break;
                case 2:
                    name = "" + data[3].ToString();
                    break;
                case 3:
                    name = "";
                    break;
                case 4:
                    name = "";
                    break;
                case 5:
                    name = "";
                    break;
                case 6:
                    name = "";
                    break;
                case 7:
                    name = "";
                    break;
                case 8:
                    name = "";
                    break;
                case 9:
                    name = "";
                    break;
            }
        }
        else
        {
            // A user-defined style with byte 2 equal to zero is ignored.
            if (data[2] == 0)
                return;
            if (data[4] != 0)
            {
                name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
            }
            else
            {
                // One byte per character: each byte is widened into a UTF-16 code unit with a zero
                // high byte, as in ReadBoundSheet.
                byte[] chars = new byte[2 * data.Length - 10];
                for (int i = 0; i < data.Length - 5; i++)
                    chars[2 * i] = data[i + 5];
                name = Encoding.Unicode.GetString(chars);
            }
        }
        // Only a non-empty name registers the format, so the index must be a valid position in the
        // cell-format list.
        if (name != null && name != "")
        {
            CellFormat7 format = book.GetCellFormats().GetAt(index);
            book.GetStyles().Add(format);
            format.SetStyleName(name);
        }
    }

    /// <summary>
    /// Does nothing until encryption settings exist. Otherwise the body's start offset (current
    /// position minus body length) is passed to Decrypt, and the returned array replaces
    /// m_DataBytes.
    /// </summary>
    private void DecryptRecord(RecordCursor reader)
    {
        if (m_crypto == null)
            return;
        uint position = (uint)(reader.GetPosition() - m_DataBytes.Length);
        m_DataBytes = m_crypto.Decrypt(m_DataBytes, 0, (ushort)m_DataBytes.Length, position);
    }

    private void ReadFontRecords(RecordCursor reader)
    {
        // A new list is made on each call, so only the last run of font records is parsed.
        m_fontRecords = new ArrayList();
        ReadRecord(reader);
        m_fontRecords.Add(m_DataBytes);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0031)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            m_fontRecords.Add(m_DataBytes);
        }
    }

    /// <summary>
    /// Parses one font and gives it an index equal to the current font count, except that from the
    /// fifth font on the index is count+1. Example: fonts 0 to 3 get indexes 0 to 3, and the fifth
    /// font, when the count is 4, gets index 5.
    /// </summary>
    private void AddFont(byte[] data)
    {
        FontInfo2 font = new FontInfo2(book, null, false);
        font.Parse(data);
        if (book.GetFonts().Count <= 3)
            font.SetIndex(book.GetFonts().Count);
        else
            font.SetIndex(book.GetFonts().Count + 1);
        book.GetFonts().Add(font);
    }

    private void ReadWindow1(RecordCursor reader)
    {
        ReadRecord(reader);
        // Bits 0x08, 0x10 and 0x20 of byte 8 toggle the horizontal scroll bar, the vertical scroll
        // bar and the sheet tabs. The active sheet and the first visible tab are the ushorts at
        // offsets 10 and 12.
        byte options = m_DataBytes[8];
        book.GetContext().GetSettings().SetShowHorizontalScrollBar((options & 0x08) != 0);
        book.GetContext().GetSettings().SetShowVerticalScrollBar((options & 0x10) != 0);
        book.GetContext().GetSettings().SetShowSheetTabs((options & 0x20) != 0);
        book.SetActiveSheet((int)BitConverter.ToUInt16(m_DataBytes, 10));
        book.SetFirstVisibleTab((int)BitConverter.ToUInt16(m_DataBytes, 12));
    }

    /// <summary>
    /// Parses the 0x0018 record just read and each one directly after it through AddName, then
    /// rewinds the first other code.
    /// </summary>
    private void ReadNames(RecordCursor reader)
    {
        ReadRecord(reader);
        AddName();
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0018)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            AddName();
        }
    }

    /// <summary>
    /// Every name is added to the book's name list. A name that also reports a built-in name can
    /// set a sheet's print area or print titles.
    /// </summary>
    private void AddName()
    {
        AreaReference name = new AreaReference(book);
        name.Parse(m_DataBytes);
        book.GetNames().Add(name, false);
        string builtInName = name.GetBuiltInName();
        if (builtInName == null)
            return;
        string first;
        string second;
        if (builtInName == "")
        {
            // The sheet index is one-based, hence the -1 below. Names with index 0 or less, or
            // flagged invalid, change no print settings.
            if (name.GetSheetIndex() <= 0 || name.IsInvalid())
                return;
            // Only the first resolved string is used, as the print area, and automatic print-area
            // detection is turned off for that sheet.
            RangeResolver.Resolve(name, true, out first, out second);
            book.GetSheet(name.GetSheetIndex() - 1).GetRenderPlanSource().SetPrintArea(first);
            book.GetSheet(name.GetSheetIndex() - 1).GetRenderPlanSource().SetAutoPrintArea(false);
            return;
        }
        if (builtInName == "")
        {
            if (name.GetSheetIndex() <= 0 || name.IsInvalid())
                return;
            RangeResolver.Resolve(name, false, out first, out second);
            book.GetSheet(name.GetSheetIndex() - 1).GetRenderPlanSource().SetPrintTitleRows(first);
            book.GetSheet(name.GetSheetIndex() - 1).GetRenderPlanSource().SetPrintTitleColumns(second);
            book.GetSheet(name.GetSheetIndex() - 1).GetRenderPlanSource().SetAutoPrintTitles(false);
        }
    }

    /// <summary>
    /// Reads a formula record for cached values only, used when formulas are not kept. It stores
    /// the row, column, format index and cached result on the cell. Then it looks at the next
    /// record for a string result, which is stored as the cell's text.
    /// </summary>
    private void ReadFormulaValue(RecordCursor reader)
    {
        string text;
        ReadRecord(reader);
        m_DataBytes[14] |= 2;
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        ushort column = BitConverter.ToUInt16(m_DataBytes, 2);
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        object value = null;
        // When bytes 12 and 13 are both 0xFF, byte 6 is a type tag: 0 and 3 leave no value, 1 is a
        // boolean in byte 8 and 2 is an error code in byte 8. Any other tag is read as an 8-byte
        // double.
        if (m_DataBytes[12] == 255 && m_DataBytes[13] == 255)
        {
            switch (m_DataBytes[6])
            {
                case 0:
                    break;
                case 1:
                    if (m_DataBytes[8] == 0)
                        value = BlankValue.FalseValue;
                    else
                        value = BlankValue.TrueValue;
                    break;
                case 2:
                    value = ValueConverter.FormatByteCode(m_DataBytes[8]);
                    break;
                case 3:
                    value = null;
                    break;
                default:
                    {
                        double number = BitConverter.ToDouble(m_DataBytes, 6);
                        if (number == 0d)
                            value = BlankValue.ZeroValue;
                        else
                            value = number;
                        break;
                    }
            }
        }
        else
        {
            // Otherwise bytes 6 to 13 are the cached double; zero is stored as
            // BlankValue.ZeroValue rather than as a plain 0.
            double number = BitConverter.ToDouble(m_DataBytes, 6);
            if (number == 0d)
                value = BlankValue.ZeroValue;
            else
                value = number;
        }
        cell.StorePayload(value);
        // An immediately following 0x0207 record carries the text. Its flag is at byte 2 and its
        // characters start at byte 3; one-byte characters are widened as in ReadBoundSheet.
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code == 0x0207)
        {
            ReadRecord(reader);
            if (m_DataBytes[2] != 0)
            {
                text = Encoding.Unicode.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * m_DataBytes.Length - 6];
                for (int i = 0; i < m_DataBytes.Length - 3; i++)
                    chars[2 * i] = m_DataBytes[i + 3];
                text = Encoding.Unicode.GetString(chars);
            }
            cell.SetText2(text);
            return;
        }
        // A 0x0221 or 0x04BC record between the formula and its string is skipped whole. In that
        // case a one-byte-per-character string is decoded as ASCII instead of widened.
        if (m_code != 0x0221 && m_code != 0x04BC)
        {
            reader.Skip(-2);
            return;
        }
        len = reader.ReadUInt16(m_bytes);
        reader.Skip(len);
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code != 0x0207)
        {
            reader.Skip(-2);
            return;
        }
        ReadRecord(reader);
        if (m_DataBytes[2] != 0)
            text = Encoding.Unicode.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
        else
            text = Encoding.ASCII.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
        cell.SetText2(text);
    }

    /// <summary>
    /// Like ReadFormulaValue, but the whole body goes to the cell, which parses it for the given
    /// version. Any follow-up array, shared-formula or string records are read in turn, and the
    /// string result is stored as the payload.
    /// </summary>
    private void ReadFormula(RecordCursor reader)
    {
        string text;
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        ushort column = BitConverter.ToUInt16(m_DataBytes, 2);
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        cell.ReadRecord(m_DataBytes, m_state);
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code == 0x0207)
        {
            ReadRecord(reader);
            if (m_DataBytes[2] != 0)
            {
                text = Encoding.Unicode.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * m_DataBytes.Length - 6];
                for (int i = 0; i < m_DataBytes.Length - 3; i++)
                    chars[2 * i] = m_DataBytes[i + 3];
                text = Encoding.Unicode.GetString(chars);
            }
            cell.StorePayload(text);
            return;
        }
        if (m_code == 0x0221)
        {
            // After an array formula, a single string record may follow.
            ReadArrayFormula(cell, reader);
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code != 0x0207)
            {
                reader.Skip(-2);
                return;
            }
            ReadRecord(reader);
            if (m_DataBytes[2] != 0)
                text = Encoding.Unicode.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
            else
                text = Encoding.ASCII.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
            cell.StorePayload(text);
            return;
        }
        if (m_code == 0x04BC)
        {
            // After a shared formula, either a string record or an array formula may follow, but
            // not both.
            ReadSharedFormula(cell, reader);
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code == 0x0207)
            {
                ReadRecord(reader);
                if (m_DataBytes[2] != 0)
                    text = Encoding.Unicode.GetString(m_DataBytes, 3, m_DataBytes.Length - 3);
                else
                    text = LengthPrefixWriter.Decode(m_DataBytes, 3, m_DataBytes.Length - 3);
                cell.StorePayload(text);
                return;
            }
            if (m_code == 0x0221)
            {
                ReadArrayFormula(cell, reader);
                return;
            }
            reader.Skip(-2);
            return;
        }
        reader.Skip(-2);
    }

    /// <summary>
    /// Body layout: first and last row as ushorts at offsets 0 and 2, first and last column as
    /// bytes 4 and 5, and formula bytes from offset 12. Example: a 30-byte body yields 18 formula
    /// bytes. The cell's current record is marked as an array formula.
    /// </summary>
    private void ReadArrayFormula(Cell3 cell, RecordCursor reader)
    {
        ReadRecord(reader);
        CellRange4 range = default(CellRange4);
        range.FirstRow = BitConverter.ToUInt16(m_DataBytes, 0);
        range.LastRow = BitConverter.ToUInt16(m_DataBytes, 2);
        range.FirstColumn = m_DataBytes[4];
        range.LastColumn = m_DataBytes[5];
        byte[] formula = new byte[len - 12];
        Array.Copy(m_DataBytes, 12, formula, 0, formula.Length);
        cell.Items(new BlockBody(range, true, formula));
        cell.CurrentCellRecord().SetArrayFormula(true);
    }

    /// <summary>
    /// Same range layout as the array formula, but the formula bytes start at offset 8, so a
    /// 30-byte body yields 22 of them.
    /// </summary>
    private void ReadSharedFormula(Cell3 cell, RecordCursor reader)
    {
        ReadRecord(reader);
        CellRange4 range = default(CellRange4);
        range.FirstRow = BitConverter.ToUInt16(m_DataBytes, 0);
        range.LastRow = BitConverter.ToUInt16(m_DataBytes, 2);
        range.FirstColumn = m_DataBytes[4];
        range.LastColumn = m_DataBytes[5];
        byte[] formula = new byte[len - 8];
        Array.Copy(m_DataBytes, 8, formula, 0, formula.Length);
        cell.Items(new BlockBody(range, false, formula));
    }

    /// <summary>
    /// Byte 6 holds the value. A non-zero byte 7 makes it an error code stored as the payload;
    /// otherwise any non-zero value is true.
    /// </summary>
    private void ReadBoolErr(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte column = m_DataBytes[2];
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        byte value = m_DataBytes[6];
        byte isError = m_DataBytes[7];
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        if (isError != 0)
            cell.StorePayload(ValueConverter.FormatByteCode(value));
        else
            cell.SetBoolean(value != 0);
    }

    /// <summary>
    /// Creates the cell only to set its format index; no value is stored.
    /// </summary>
    private void ReadBlank(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte column = m_DataBytes[2];
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
    }

    /// <summary>
    /// The body is the row, the first column, one format index per cell and a trailing 2-byte
    /// field, so the cell count is length/2 - 3. Example: a 12-byte body gives 3 cells with format
    /// indexes at offsets 4, 6 and 8.
    /// </summary>
    private void ReadMulBlank(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte firstColumn = m_DataBytes[2];
        for (int i = 0; i < m_DataBytes.Length / 2 - 3; i++)
        {
            ushort xf = BitConverter.ToUInt16(m_DataBytes, 4 + 2 * i);
            Cell3 cell = m_table.GetCells().GetCell((int)row, firstColumn + i, false, false, false);
            cell.SetIndex((int)xf);
        }
    }

    /// <summary>
    /// Row, column and format index, then an 8-byte double at offset 6.
    /// </summary>
    private void ReadNumber(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte column = m_DataBytes[2];
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        double value = BitConverter.ToDouble(m_DataBytes, 6);
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        cell.SetNumber(value);
    }

    /// <summary>
    /// Decodes a packed 32-bit number at offset 6. With bit 1 set, the value is the signed integer
    /// in the upper 30 bits. Otherwise the upper 30 bits are the high half of a double whose low
    /// half is zero. With bit 0 set, the result is divided by 100. Example: 402 has bit 1 set and
    /// gives 402&gt;&gt;2 = 100; 403 gives 100/100 = 1.
    /// </summary>
    private void ReadRk(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte column = m_DataBytes[2];
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        int rk = BitConverter.ToInt32(m_DataBytes, 6);
        double value = 0d;
        if ((rk & 2) != 0)
        {
            value = rk >> 2;
        }
        else
        {
            // Clears the two flag bits and copies the rest into bytes 4 to 7 of the buffer, which
            // BitConverter reads as the high-order half of the double.
            int bits = rk - (rk & 3);
            byte[] buffer = new byte[8];
            Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
            value = BitConverter.ToDouble(buffer, 0);
        }
        if ((rk & 1) != 0)
            value /= 100d;
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        cell.SetNumber(value);
    }

    /// <summary>
    /// Each cell takes 6 bytes (a format index and a packed number) after a 4-byte row and column
    /// header, with a 2-byte field at the end, so the count is (len-6)/6. Example: an 18-byte body
    /// gives 2 cells. Values are stored with SetNumberRaw rather than SetNumber.
    /// </summary>
    private void ReadMulRk(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        ushort firstColumn = BitConverter.ToUInt16(m_DataBytes, 2);
        int count = (len - 6) / 6;
        for (int i = 0; i < count; i++)
        {
            ushort xf = BitConverter.ToUInt16(m_DataBytes, 4 + 6 * i);
            int rk = BitConverter.ToInt32(m_DataBytes, 6 + 6 * i);
            double value = 0d;
            if ((rk & 2) != 0)
            {
                value = rk >> 2;
            }
            else
            {
                int bits = rk - (rk & 3);
                byte[] buffer = new byte[8];
                Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
                value = BitConverter.ToDouble(buffer, 0);
            }
            if ((rk & 1) != 0)
                value /= 100d;
            Cell3 cell = m_table.GetCells().GetCell((int)row, firstColumn + i, false, false, false);
            cell.SetIndex((int)xf);
            cell.SetNumberRaw(value);
        }
    }

    private void ReadLabelSst(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte column = m_DataBytes[2];
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        // A 32-bit index into the shared strings, resolved by the table's shared-string store.
        int index = BitConverter.ToInt32(m_DataBytes, 6);
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        m_table.GetSharedStrings().SetString(cell, index);
    }

    /// <summary>
    /// Skips a 0x00EC record. If a 0x005D record follows and its byte 4 equals 5, a directly
    /// following substream that starts with 0x0809 is skipped as well, up to and including its
    /// 0x000A record.
    /// </summary>
    private void SkipDrawing(RecordCursor reader)
    {
        len = reader.ReadUInt16(m_bytes);
        reader.Skip(len);
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code != 0x005D)
        {
            reader.Skip(-2);
            return;
        }
        ReadRecord(reader);
        // For any other value the 0x005D body has been consumed and reading resumes at the next
        // record.
        if (m_DataBytes[4] != 5)
            return;
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code != 0x0809)
        {
            // When no substream follows, the record found there is skipped whole.
            len = reader.ReadUInt16(m_bytes);
            reader.Skip(len);
            return;
        }
        // Skips the header's 2-byte length plus a 16-byte body, so this expects that header body
        // to be exactly 16 bytes.
        reader.Skip(18);
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code == 0x000A)
            {
                reader.Skip(2);
                return;
            }
            len = reader.ReadUInt16(m_bytes);
            reader.Skip(len);
        }
    }

    /// <summary>
    /// Skips a whole substream while counting depth: each 0x0809 adds one and each 0x000A removes
    /// one, returning when the depth falls back to zero. Nested header/end pairs are thus skipped
    /// together with their parent.
    /// </summary>
    private void SkipSubstream(RecordCursor reader)
    {
        int depth = 0;
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            if (m_code == 0x000A)
            {
                reader.Skip(2);
                depth--;
                if (depth == 0)
                    return;
            }
            else
            {
                len = reader.ReadUInt16(m_bytes);
                reader.Skip(len);
                if (m_code == 0x0809)
                    depth++;
            }
        }
    }

    /// <summary>
    /// Dispatch loop for one sheet substream. It returns after consuming the 0x000A code and its
    /// 2-byte length; unknown records, including the substream's own header, are skipped by length.
    /// </summary>
    private void ReadCells(RecordCursor reader)
    {
        while (true)
        {
            m_code = reader.ReadUInt16(m_bytes);
            switch (m_code)
            {
                case 0x0006:
                case 0x0406:
                    // With no options, or with KeepFormulas set, full formulas are parsed;
                    // otherwise only cached results are kept.
                    if (m_options == null || m_options.KeepFormulas())
                        ReadFormula(reader);
                    else
                        ReadFormulaValue(reader);
                    break;
                case 0x000A:
                    reader.Skip(2);
                    return;
                case 0x0055:
                    ReadDefaultColumnWidth(reader);
                    break;
                case 0x007D:
                    ReadColumnInfo(reader);
                    break;
                case 0x00BD:
                    ReadMulRk(reader);
                    break;
                case 0x00BE:
                    ReadMulBlank(reader);
                    break;
                case 0x00EC:
                    SkipDrawing(reader);
                    break;
                case 0x00FD:
                    ReadLabelSst(reader);
                    break;
                case 0x0201:
                    ReadBlank(reader);
                    break;
                case 0x0203:
                    ReadNumber(reader);
                    break;
                case 0x0205:
                    ReadBoolErr(reader);
                    break;
                case 0x0208:
                    ReadRow(reader);
                    break;
                case 0x0225:
                    ReadDefaultRowHeight(reader);
                    break;
                case 0x023E:
                    ReadWindow2(reader);
                    break;
                case 0x027E:
                    ReadRk(reader);
                    break;
                default:
                    len = reader.ReadUInt16(m_bytes);
                    reader.Skip(len);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the row height from bytes 6 and 7 unless the top bit of byte 7 is set, in which case
    /// the table's default is used. The 32-bit options at offset 12 are normalized before being
    /// stored on the row. The table's maximum outline level is kept up to date.
    /// </summary>
    private void ReadRow(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        ushort height = (ushort)m_table.GetDefaultRowHeight();
        if ((m_DataBytes[7] & 0x80) == 0)
            height = BitConverter.ToUInt16(m_DataBytes, 6);
        CellCursor cursor = m_table.GetCells().GetRow((int)row, false, false);
        cursor.SetHeight(height);
        uint options = BitConverter.ToUInt32(m_DataBytes, 12);
        // Any top nibble is moved down 16 bits and the top nibble itself is dropped. Example:
        // 0x10000001 becomes 0x00001000 | 0x00000001 = 0x00001001.
        if ((options & 0xF0000000u) != 0u)
            options = (options & 0xF0000000u) >> 16 | options & 0x0FFFFFFFu;
        // When bit 0x100 is clear, the low nibble is cleared and 0x100 is set.
        if ((options & 0x100u) == 0u)
        {
            options &= 0xFFFFFFF0u;
            options |= 0x100u;
        }
        // An all-zero field in bits 16 to 27 is set to 0xF0000.
        if ((options & 0x0FFF0000u) == 0u)
            options |= 0xF0000u;
        // Height is unsigned, so only a height of 0 sets bit 0x20.
        if (height <= 0)
            options |= 0x20u;
        cursor.SetOptions((int)options);
        if (cursor.GetOutlineLevel() > m_table.GetMaxRowLevel())
            m_table.SetMaxRowLevel(cursor.GetOutlineLevel());
    }

    /// <summary>
    /// Byte 0 holds the options and offset 2 the height. They are applied only when the next record
    /// is not 0x0080; that next code is always rewound for ReadCells.
    /// </summary>
    private void ReadDefaultRowHeight(RecordCursor reader)
    {
        ReadRecord(reader);
        byte options = m_DataBytes[0];
        ushort height = BitConverter.ToUInt16(m_DataBytes, 2);
        ushort next = reader.ReadUInt16(m_bytes);
        if (next != 0x0080)
        {
            m_table.SetDefaultRowOptions(options);
            m_table.DefaultRowHeight = height;
        }
        reader.Skip(-2);
    }

    /// <summary>
    /// A ushort of 8 leaves the width inherited from ReadGlobals. Otherwise the width is taken
    /// times 8 pixels and converted. Example: 10 gives 80 pixels and (80-5)/7 ≈ 10.71, while 1
    /// gives 8 pixels, under 12, so 8/12 ≈ 0.67.
    /// </summary>
    private void ReadDefaultColumnWidth(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort width = BitConverter.ToUInt16(m_DataBytes, 0);
        if (width != 8)
        {
            int pixels = width * 8;
            double columnWidth = 0d;
            if (pixels < 12)
                columnWidth = pixels / 12d;
            else
                columnWidth = (pixels - 5) / 7d;
            m_table.SetDefaultColumnWidth(columnWidth);
        }
        // A directly following 0x0200 record is read and its body discarded.
        m_code = reader.ReadUInt16(m_bytes);
        if (m_code != 0x0200)
        {
            reader.Skip(-2);
            return;
        }
        ReadRecord(reader);
    }

    /// <summary>
    /// Each column from the first to the last ushort gets a layout item that parses the same body.
    /// The loop stops at column 256, and the table's maximum column outline level is updated.
    /// </summary>
    private void ReadColumnInfo(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort firstColumn = BitConverter.ToUInt16(m_DataBytes, 0);
        ushort lastColumn = BitConverter.ToUInt16(m_DataBytes, 2);
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (column > 255)
                return;
            LayoutItem item = m_table.GetColumns().GetOrCreate(column);
            item.Parse(m_DataBytes);
            if (item.GetOutlineLevel() > m_table.GetMaxColumnLevel())
                m_table.SetMaxColumnLevel(item.GetOutlineLevel());
        }
    }

    private void ReadWindow2(RecordCursor reader)
    {
        ReadRecord(reader);
        // Only the low 10 flag bits are kept. Bit 0x08 of byte 1 also switches the sheet to
        // page-break preview.
        m_worksheet.SetFlags((ushort)(BitConverter.ToUInt16(m_DataBytes, 0) & 0x03FF));
        if ((m_DataBytes[1] & 8) != 0)
            m_worksheet.SetLayout(PageLayout3.PageBreakPreview);
        m_worksheet.SetFirstRow((int)BitConverter.ToUInt16(m_DataBytes, 2));
        m_worksheet.SetFirstColumn(m_DataBytes[4] & 0xFF);
        m_worksheet.SetPaletteIndex((int)m_DataBytes[6]);
        // Bodies of 10 bytes or less end here. Longer ones carry two ushorts at offsets 10 and 12,
        // and each non-zero one is stored in slot 1 or slot 0 of the sheet's margins.
        if (len <= 10)
            return;
        int zoom = BitConverter.ToUInt16(m_DataBytes, 10);
        if (zoom != 0)
            m_worksheet.GetMargins()[1] = zoom;
        zoom = BitConverter.ToUInt16(m_DataBytes, 12);
        if (zoom != 0)
            m_worksheet.GetMargins()[0] = zoom;
    }

    /// <summary>
    /// Reads the code and then the whole record, leaving the complete record in m_DataBytes for
    /// RewriteStream.
    /// </summary>
    private void ReadNextRecord(RecordCursor reader)
    {
        m_code = reader.ReadUInt16(m_bytes);
        ReadRawRecord(reader, (int)m_code);
    }

    /// <summary>
    /// Rebuilds a record as code, length and body. A 0x0809 body is not decrypted; any other body
    /// goes through ReadRecord and thus through decryption when settings exist. An empty body
    /// yields a 4-byte record with a zero length.
    /// </summary>
    private void ReadRawRecord(RecordCursor reader, int code)
    {
        if (code == 0x0809)
            ReadRecord(reader, false);
        else
            ReadRecord(reader);
        if (m_DataBytes == null || m_DataBytes.Length == 0)
        {
            m_DataBytes = new byte[4];
            Array.Copy(BitConverter.GetBytes((ushort)code), 0, m_DataBytes, 0, 2);
            return;
        }
        byte[] record = new byte[m_DataBytes.Length + 4];
        Array.Copy(BitConverter.GetBytes((ushort)code), 0, record, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)m_DataBytes.Length), 0, record, 2, 2);
        Array.Copy(m_DataBytes, 0, record, 4, m_DataBytes.Length);
        m_DataBytes = record;
    }

    /// <summary>
    /// Visits the sheets in book order, so the sheet substreams must appear in the stream in that
    /// order.
    /// </summary>
    private void ReadSheets(RecordCursor reader)
    {
        for (int i = 0; i < book.Count; i++)
        {
            bool load;
            // Load rules: with no options, every sheet is loaded. With SheetNames set, names are
            // matched ignoring case and SheetIndexes is ignored. With neither set, every sheet is
            // loaded; otherwise the zero-based position must be listed.
            if (m_options == null)
            {
                load = true;
            }
            else
            {
                load = false;
                if (m_options.SheetNames != null)
                {
                    for (int j = 0; j < m_options.SheetNames.Length; j++)
                    {
                        if (book.GetSheet(i).GetSheetName().ToUpper() == m_options.SheetNames[j].ToUpper())
                        {
                            load = true;
                            break;
                        }
                    }
                }
                else if (m_options.SheetIndexes == null)
                {
                    load = true;
                }
                else
                {
                    for (int j = 0; j < m_options.SheetIndexes.Length; j++)
                    {
                        if (i == m_options.SheetIndexes[j])
                        {
                            load = true;
                            break;
                        }
                    }
                }
            }
            if (!load)
            {
                // Sheets that are not loaded are skipped with their whole substream, nested
                // substreams included.
                SkipSubstream(reader);
                continue;
            }
            m_worksheet = book.GetSheet(i);
            m_table = m_worksheet.GetCellTable();
            if (m_worksheet.GetVisibility() != ReadState.Chart)
            {
                ReadCells(reader);
                continue;
            }
            // A sheet marked as a chart is reclassified as a worksheet. Its records are skipped up
            // to the first 0x000A record and its 2-byte length.
            m_worksheet.SetVisibility(ReadState.Worksheet);
            m_code = reader.ReadUInt16(m_bytes);
            while (m_code != 0x000A)
            {
                len = reader.ReadUInt16(m_bytes);
                reader.Skip(len);
                m_code = reader.ReadUInt16(m_bytes);
            }
            reader.Skip(2);
        }
    }

    /// <summary>
    /// Takes the workbook stream from the root storage, trying a second stream name if the first is
    /// missing, and throws InvalidFile when neither exists.
    /// </summary>
    internal void OpenEntryStreams(IPropertyBag storage)
    {
        MemoryStream stream = storage.GetRoot().GetStream("");
        if (stream == null)
            stream = storage.GetRoot().GetStream("");
        if (stream == null)
            throw new FormulaException(ErrorCode3.InvalidFile, "");
        ReadWorkbook(stream);
    }

    /// <summary>
    /// Replaces each stream in a child storage with a copy re-read through ReadNextRecord. When
    /// decryption settings exist, the copies hold decrypted bodies with their headers rebuilt.
    /// </summary>
    private void RewriteStreams(IPropertyBag storage)
    {
        IPropertyProbe streams = storage.GetRoot().GetStorage("");
        if (streams == null)
            return;
        for (int i = 0; i < streams.Count; i++)
        {
            MemoryStream source = (MemoryStream)streams.GetByIndex(i);
            MemoryStream result = RewriteStream(source);
            streams.SetByIndex(i, result);
        }
    }

    /// <summary>
    /// Copies records one at a time until the cursor reaches the end of the source. The stream
    /// length must therefore fall on a record boundary, or the last read runs past the end.
    /// </summary>
    private MemoryStream RewriteStream(MemoryStream source)
    {
        MemoryStream result = new MemoryStream();
        RecordCursor reader = new RecordCursor(source);
        while (reader.GetPosition() != source.Length)
        {
            ReadNextRecord(reader);
            result.Write(m_DataBytes, 0, m_DataBytes.Length);
        }
        return result;
    }

    /// <summary>
    /// Resets the book and reads the globals, stopping there when only the globals are wanted.
    /// Otherwise it adds an extern-sheet entry for each sheet pointing into the first file-based
    /// external book (book 0 if there is none). Then it reads the sheets and completes the shared
    /// strings.
    /// </summary>
    private void ReadWorkbook(MemoryStream stream)
    {
        RecordCursor reader = new RecordCursor(stream);
        book.Reset();
        ReadGlobals(reader);
        if (m_options.GlobalsOnly())
            return;
        int bookIndex = 0;
        if (book.GetExternalBooks() != null && book.GetExternalBooks().Count != 0)
        {
            for (int i = 0; i < book.GetExternalBooks().Count; i++)
            {
                CellBlock3 block = book.GetExternalBooks().GetAt(i);
                if (block.IsFile)
                {
                    bookIndex = i;
                    break;
                }
            }
        }
        // Entries already present are left alone, so only sheets without an entry gain one mapping
        // sheet i to itself.
        for (int i = 0; i < book.Count; i++)
            book.GetExternSheets().AddIfMissing((ushort)bookIndex, (ushort)i, (ushort)i);
        book.GetReferences().SetExternalBooks(book.GetExternalBooks());
        ReadSheets(reader);
        book.SharedStrings.Complete();
    }

    /// <summary>
    /// Colors are 32-bit values after a 2-byte count, clamped to what the body holds. They are
    /// stored from palette slot 8 upward, so the first color goes to slot 8.
    /// </summary>
    private void ReadPalette(RecordCursor reader)
    {
        ReadRecord(reader);
        ushort count = BitConverter.ToUInt16(m_DataBytes, 0);
        int available = Math.Min((int)count, (m_DataBytes.Length - 2) / 4);
        for (int i = 0; i < available; i++)
        {
            int color = BitConverter.ToInt32(m_DataBytes, 4 * i + 2);
            book.GetPalette().SetColor(color, i + 8);
        }
    }

    /// <summary>
    /// The text length is the ushort at offset 6, the encoding flag is byte 8 and the characters
    /// start at offset 9; a non-zero flag means UTF-16.
    /// </summary>
    private void ReadLabel(RecordCursor reader)
    {
        string text;
        ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(m_DataBytes, 0);
        byte column = m_DataBytes[2];
        ushort xf = BitConverter.ToUInt16(m_DataBytes, 4);
        int length = BitConverter.ToUInt16(m_DataBytes, 6);
        if (m_DataBytes[8] != 0)
            text = Encoding.Unicode.GetString(m_DataBytes, 9, length * 2);
        else
            text = LengthPrefixWriter.Decode(m_DataBytes, 9, length);
        Cell3 cell = m_table.GetCells().GetCell((int)row, (int)column, false, false, false);
        cell.SetIndex((int)xf);
        cell.SetText2(text);
    }
}
