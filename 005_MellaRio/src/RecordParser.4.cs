/*
 * Reads a workbook stream of typed records, each a two-byte type, a two-byte length and a body,
 * into the SheetData that the BookContext supplies. ReadWorkbook first runs ReadGlobals, which
 * dispatches the global records by type. It buffers font, XF and style bodies until the sheet list
 * arrives, and builds a Decryptor when it meets type 47. ReadSheets then walks each sheet's
 * substream in sheet-list order, reading its cells or skipping it as the RecordFilter decides. All
 * methods share recordType, recordLength, recordData and the reader position: a dispatcher
 * consumes the type, the handler reads on from the length, and a handler that peeks at a following
 * type that isn't its own calls azzk(-2) so the caller sees that type again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordParser
{
    /// <summary>
    /// Source of the SheetData and, through aelq(), of the password that the type 47 branch of
    /// ReadGlobals uses.
    /// </summary>
    private BookContext book;
    /// <summary>
    /// Target of nearly everything parsed here; taken once from book.aelz() in the constructor.
    /// </summary>
    private SheetData workbook;
    /// <summary>
    /// Cell store of the sheet being read; ReadSheets sets it before ReadCells runs, so the cell
    /// readers depend on it being set for the current substream.
    /// </summary>
    private AreaResolver cells;
    /// <summary>
    /// Sheet whose substream is being read; ReadSheets assigns it and ReadWindow2 writes view
    /// settings into it.
    /// </summary>
    private CellReference currentSheet;
    /// <summary>
    /// Scratch value shared by every method and overwritten on each read, so it means something
    /// only right after the read that set it.
    /// </summary>
    private ushort recordType;
    /// <summary>
    /// Length of the latest record, also shared scratch; ReadArray, ReadSharedFormula, ReadMulRk
    /// and ReadWindow2 compute from it after ReadRecord sets it.
    /// </summary>
    private ushort recordLength;
    /// <summary>
    /// Two-byte buffer reused by every azzl call.
    /// </summary>
    private byte[] shortBuffer;
    /// <summary>
    /// Body of the latest record, replaced on each read; the one-argument ReadRecord sets it to
    /// null for a zero-length record.
    /// </summary>
    private byte[] recordData;
    /// <summary>
    /// Sheet and formula filter; null means every sheet is read with full formulas.
    /// </summary>
    private RecordFilter filter;
    /// <summary>
    /// Raw XF bodies kept until ReadBoundSheets turns them into CellData, after the fonts they may
    /// refer to.
    /// </summary>
    private ArrayList xfRecords;
    /// <summary>
    /// Raw style bodies kept for ReadBoundSheets; they are applied after the XFs because AddStyle
    /// looks an XF up by index.
    /// </summary>
    private ArrayList styleRecords;
    /// <summary>
    /// Raw font bodies kept until ReadBoundSheets adds them, before the XFs.
    /// </summary>
    private ArrayList fontRecords;
    /// <summary>
    /// Stays null until a type 47 record is read; from then on Decrypt and ReadBoundSheets decrypt
    /// bodies with it.
    /// </summary>
    private Decryptor decryptor;
    /// <summary>
    /// Starts as Biff8; ReadBof sets it to Biff8 again, and ReadFormula passes it to each formula
    /// cell.
    /// </summary>
    private RecordMode mode = RecordMode.Biff8;

    internal RecordMode Mode
    {
        get { return this.mode; }
    }

    /// <summary>
    /// Takes the SheetData from the context and calls its ssb() before any record is read; the
    /// buffers and the decryptor are filled in later by the readers.
    /// </summary>
    internal RecordParser(BookContext context, RecordFilter recordFilter)
    {
        this.book = context;
        this.workbook = this.book.aelz();
        this.workbook.ssb();
        this.shortBuffer = new byte[2];
        this.filter = recordFilter;
    }

    /// <summary>
    /// Must run at the start of the stream; it reads the type and body directly, not through
    /// ReadRecord, so this record is never decrypted. It throws unless the type is 2057 and body
    /// byte 1 is 6; a body shorter than two bytes throws IndexOutOfRangeException at the byte
    /// check.
    /// </summary>
    private void ReadBof(RecordReader3 reader)
    {
        byte num = 4;
        this.recordType = reader.azzl(this.shortBuffer);
        if ((int)this.recordType != 2057)
        {
            throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (int)num));
        }
        this.recordLength = reader.azzl(this.shortBuffer);
        this.recordData = new byte[(int)this.recordLength];
        reader.azzk(this.recordData);
        if (this.recordData[1] != (byte)6)
        {
            throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", (int)num));
        }
        this.mode = RecordMode.Biff8;
    }

    /// <summary>
    /// Skips whole records by their length until the given type turns up, leaving the reader just
    /// after that type's two bytes so the caller reads the length next; with no match it runs until
    /// the reader fails at the stream's end.
    /// </summary>
    private void SkipTo(ushort type, RecordReader3 reader)
    {
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if ((int)this.recordType == (int)type)
                return;
            this.recordLength = reader.azzl(this.shortBuffer);
            reader.azzk((int)this.recordLength);
        }
    }

    /// <summary>
    /// Like SkipTo but with a stop type: returns true with the reader just past the wanted type, or
    /// false after stepping back so the stop record is read again by the caller.
    /// </summary>
    private bool SeekRecord(ushort wanted, ushort stop, RecordReader3 reader)
    {
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if ((int)this.recordType == (int)wanted)
                return true;
            if ((int)this.recordType == (int)stop)
            {
                reader.azzk(-2);
                return false;
            }
            this.recordLength = reader.azzl(this.shortBuffer);
            reader.azzk((int)this.recordLength);
        }
    }

    /// <summary>
    /// Entered after the dispatcher has consumed the first type 1054, so the loop begins at a
    /// length. Each body becomes a CellRecord2 in ssf(), and the loop goes on while the next type
    /// is 1054.
    /// </summary>
    private void ReadFormats(RecordReader3 reader)
    {
        while (true)
        {
            this.ReadRecord(reader);
            CellRecord2 format = new CellRecord2();
            format.fvk(this.recordData);
            this.workbook.ssf().Add((object)format);
            // The first two bytes of each format body are compared with srx() and passed to sqa
            // when larger; with indexes 5, 164 and 20 in turn, sqa receives 5 and then 164.
            ushort index = BitConverter.ToUInt16(this.recordData, 0);
            if (index > this.workbook.srx())
                this.workbook.sqa(index);
            this.recordType = reader.azzl(this.shortBuffer);
            if ((int)this.recordType != 1054)
                break;
        }
        // The type that ended the group belongs to the next record, so the reader steps back over
        // it.
        reader.azzk(-2);
    }

    /// <summary>
    /// Reads a length and body after the caller has consumed the type and decrypts the body once a
    /// decryptor exists; a zero length yields null recordData and no read, which callers that index
    /// recordData must not meet.
    /// </summary>
    private int ReadRecord(RecordReader3 reader)
    {
        this.recordLength = reader.azzl(this.shortBuffer);
        if (this.recordLength != (ushort)0)
        {
            this.recordData = new byte[(int)this.recordLength];
            reader.azzk(this.recordData);
            this.Decrypt(reader);
        }
        else
            this.recordData = (byte[])null;
        return (int)this.recordLength;
    }

    /// <summary>
    /// Same as the other overload, but decryption is optional, and a zero length leaves recordData
    /// holding the previous body instead of null.
    /// </summary>
    private int ReadRecord(RecordReader3 reader, bool decrypt)
    {
        this.recordLength = reader.azzl(this.shortBuffer);
        if (this.recordLength != (ushort)0)
        {
            this.recordData = new byte[(int)this.recordLength];
            reader.azzk(this.recordData);
            if (decrypt)
                this.Decrypt(reader);
        }
        return (int)this.recordLength;
    }

    /// <summary>
    /// Gathers the first type 224 body and every 224 that follows right after; a new group starts a
    /// new list.
    /// </summary>
    private void ReadXfs(RecordReader3 reader)
    {
        this.xfRecords = new ArrayList();
        this.ReadRecord(reader);
        this.xfRecords.Add((object)this.recordData);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)224)
                break;
            this.ReadRecord(reader);
            this.xfRecords.Add((object)this.recordData);
        }
        // Steps back over the first non-224 type so ReadGlobals dispatches it.
        reader.azzk(-2);
    }

    /// <summary>
    /// Parses one buffered XF body into a CellData and adds it to ssh(); call order fixes each XF's
    /// position there.
    /// </summary>
    private void AddXf(byte[] data)
    {
        CellData xf = new CellData(this.workbook);
        xf.anul(data);
        this.workbook.ssh().aabo(xf);
    }

    /// <summary>
    /// Parses the sheet-list body already in recordData. The name starts at byte 8; byte 7 chooses
    /// 16-bit characters or one byte per character, byte 5 chooses the sheet kind, and byte 4 goes
    /// to the sheet's lek(byte). Any exception, such as a short body, becomes a FormulaException
    /// with InvalidSheet.
    /// </summary>
    private void ReadBoundSheet(RecordReader3 reader)
    {
        int num = 11;
        try
        {
            string name;
            int index;
            if (this.recordData[7] != (byte)0)
            {
                name = Encoding.Unicode.GetString(this.recordData, 8, this.recordData.Length - 8);
                index = this.workbook.squ(name);
                // Byte 5 maps 0 to Worksheet, 2 to Chart and 6 to VbModule; any other value, 1 for
                // example, gives MacroSheet.
                if (this.recordData[5] == (byte)0)
                    this.workbook.squ(index).lek(CellType.Worksheet);
                else if (this.recordData[5] == (byte)2)
                    this.workbook.squ(index).lek(CellType.Chart);
                else if (this.recordData[5] == (byte)6)
                    this.workbook.squ(index).lek(CellType.VbModule);
                else
                    this.workbook.squ(index).lek(CellType.MacroSheet);
            }
            else
            {
                // One-byte names are widened by writing each byte at an even index of a zeroed
                // buffer and decoding UTF-16LE, so byte 0x41 becomes the pair 0x41 0x00, that is
                // 'A'; each byte maps to the code point of the same value.
                byte[] chars = new byte[2 * this.recordData.Length - 16];
                for (int i = 0; i < this.recordData.Length - 8; ++i)
                    chars[2 * i] = this.recordData[8 + i];
                name = Encoding.Unicode.GetString(chars);
                index = this.workbook.squ(name);
                if (this.recordData[5] == (byte)0)
                    this.workbook.squ(index).lek(CellType.Worksheet);
                else if (this.recordData[5] == (byte)2)
                    this.workbook.squ(index).lek(CellType.Chart);
                else if (this.recordData[5] == (byte)6)
                    this.workbook.squ(index).lek(CellType.VbModule);
                else
                    this.workbook.squ(index).lek(CellType.MacroSheet);
            }
            this.workbook.squ(index).lek(this.recordData[4]);
        }
        catch
        {
            throw new FormulaException(ErrorCode.InvalidSheet, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        }
    }

    /// <summary>
    /// Collects the type 252 body and every type 60 record that follows it, in order, then hands
    /// the list to RecordStore.rnl, so a table split across records is parsed as one.
    /// </summary>
    private void ReadSst(RecordReader3 reader)
    {
        ArrayList records = new ArrayList();
        this.ReadRecord(reader);
        records.Add((object)this.recordData);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)60)
                break;
            this.ReadRecord(reader);
            records.Add((object)this.recordData);
        }
        reader.azzk(-2);
        RecordStore.rnl(records, this.workbook);
    }

    /// <summary>
    /// Skips whole records until type 10; the final azzk(2) skips only that record's two-byte
    /// length, not a body.
    /// </summary>
    private void SkipToEof(RecordReader3 reader)
    {
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType == (ushort)10)
                break;
            this.recordLength = reader.azzl(this.shortBuffer);
            reader.azzk((int)this.recordLength);
        }
        reader.azzk(2);
    }

    /// <summary>
    /// Reads the global records from the start of the stream and returns at the first type 10. Each
    /// case is entered with the type consumed; listed types go to their readers and every other
    /// record is skipped by its length, undecrypted.
    /// </summary>
    private void ReadGlobals(RecordReader3 reader)
    {
        int num = 7;
        this.ReadBof(reader);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            ushort type = this.recordType;
            switch (type)
            {
                case 10:
                {
                    // Skips the two-byte length of the type 10 record before the column widths are
                    // set.
                    reader.azzk(2);
                    // Rounds ssr()*8 + sss() up past the next multiple of 8; with ssr() 7 and
                    // sss() 5 that is (61/8 + 1)*8 = 64, and the width passed to each sheet is (64
                    // - 5)/7, about 8.43.
                    int width = ((this.workbook.ssr() * 8 + this.workbook.sss()) / 8 + 1) * 8;
                    double columnWidth = (double)(width - this.workbook.sss()) / (double)this.workbook.ssr();
                    for (int index = 0; index < this.workbook.Count; ++index)
                        this.workbook.squ(index).leq().afnx(columnWidth);
                    return;
                }
                case 23:
                    this.ReadExternSheet(reader);
                    break;
                case 24:
                    this.ReadNames(reader);
                    break;
                case 47:
                {
                    // The body is read directly, not through ReadRecord, so it is never decrypted.
                    this.recordLength = reader.azzl(this.shortBuffer);
                    this.recordData = new byte[(int)this.recordLength];
                    reader.azzk(this.recordData);
                    // A body whose first two bytes are both zero throws UnsupportedEncryption, and
                    // so does one whose byte 4 isn't 1.
                    if (this.recordData[0] == (byte)0 && this.recordData[1] == (byte)0)
                        throw new FormulaException(ErrorCode.UnsupportedEncryption, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    if (this.recordData[4] != (byte)1)
                        throw new FormulaException(ErrorCode.UnsupportedEncryption, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    byte[] salt = new byte[16];
                    byte[] verifier = new byte[16];
                    byte[] verifierHash = new byte[16];
                    // Three 16-byte blocks are copied from offsets 6, 22 and 38, so the body needs
                    // at least 54 bytes.
                    Array.Copy(this.recordData, 6, salt, 0, 16);
                    Array.Copy(this.recordData, 22, verifier, 0, 16);
                    Array.Copy(this.recordData, 38, verifierHash, 0, 16);
                    try
                    {
                        // The password from aelq().yud() is used when it is neither null nor
                        // empty; otherwise another first argument is passed.
                        if (this.book.aelq().yud() != null && this.book.aelq().yud() != "")
                            this.decryptor = new Decryptor(this.book.aelq().yud(), salt, verifier, verifierHash);
                        else
                            this.decryptor = new Decryptor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), salt, verifier, verifierHash);
                        // The decryptor is kept on the workbook as well as in the field that
                        // Decrypt reads.
                        this.workbook.sqa(this.decryptor);
                    }
                    catch
                    {
                        // Any exception while building the Decryptor, whatever its cause, is
                        // reported as WrongPassword.
                        throw new FormulaException(ErrorCode.WrongPassword, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
                    }
                    break;
                }
                case 49:
                    this.ReadFonts(reader);
                    break;
                case 61:
                    this.ReadWindow1(reader);
                    break;
                case 133:
                    this.ReadBoundSheets(reader);
                    break;
                case 146:
                    this.ReadPalette(reader);
                    break;
                case 224:
                    this.ReadXfs(reader);
                    break;
                case 252:
                    this.ReadSst(reader);
                    break;
                case 430:
                    this.ReadSupBook(reader);
                    break;
                case 659:
                    this.ReadStyles(reader);
                    break;
                case 1054:
                    this.ReadFormats(reader);
                    break;
                default:
                    // Unhandled types are skipped by their length; their bodies are not decrypted,
                    // since nothing reads them.
                    this.recordLength = reader.azzl(this.shortBuffer);
                    reader.azzk((int)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the sheet reference table after clearing src(). Entries are six bytes, three ushorts
    /// each, after a two-byte count; when count*6 + 2 exceeds 8224 the table goes on into type 60
    /// records that follow.
    /// </summary>
    private void ReadExternSheet(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort count = BitConverter.ToUInt16(this.recordData, 0);
        this.workbook.src().Clear();
        // For a count of 1000 the table needs 6002 bytes and comes from this body alone; for 1400
        // it needs 8402, so only (Length - 2)/6 entries come from here.
        if (count * 6 + 2 <= 8224)
        {
            for (int i = 0; i < count; ++i)
            {
                ushort supBook = BitConverter.ToUInt16(this.recordData, 6 * i + 2);
                ushort firstSheet = BitConverter.ToUInt16(this.recordData, 6 * i + 4);
                ushort lastSheet = BitConverter.ToUInt16(this.recordData, 6 * i + 6);
                this.workbook.src().lvi(supBook, firstSheet, lastSheet);
            }
            return;
        }
        int entries = (this.recordData.Length - 2) / 6;
        for (int i = 0; i < entries; ++i)
        {
            ushort supBook = BitConverter.ToUInt16(this.recordData, 6 * i + 2);
            ushort firstSheet = BitConverter.ToUInt16(this.recordData, 6 * i + 4);
            ushort lastSheet = BitConverter.ToUInt16(this.recordData, 6 * i + 6);
            this.workbook.src().lvi(supBook, firstSheet, lastSheet);
        }
        // Continuation bodies have no count, so their entries start at offset 0; the first type
        // other than 60 ends the table and is stepped back over.
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)60)
            {
                reader.azzk(-2);
                return;
            }
            this.ReadRecord(reader);
            entries = this.recordData.Length / 6;
            for (int i = 0; i < entries; ++i)
            {
                ushort supBook = BitConverter.ToUInt16(this.recordData, 6 * i);
                ushort firstSheet = BitConverter.ToUInt16(this.recordData, 6 * i + 2);
                ushort lastSheet = BitConverter.ToUInt16(this.recordData, 6 * i + 4);
                this.workbook.src().lvi(supBook, firstSheet, lastSheet);
            }
        }
    }

    /// <summary>
    /// Reads one external book reference and the name and cache records after it, then adds it to
    /// sqv(). sqv() is created empty on first use.
    /// </summary>
    private void ReadSupBook(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        if (this.workbook.sqv() == null)
            this.workbook.sqa(new EmptyRecord());
        Worksheet2 supBook = new Worksheet2();
        // A four-byte body is marked Internal when bytes 2 and 3 are 1 and 4, or AddIn when bytes
        // 0, 2 and 3 are 1, 1 and 58; other four-byte bodies get no kind here.
        if (this.recordData.Length == 4)
        {
            if (this.recordData[2] == (byte)1 && this.recordData[3] == (byte)4)
            {
                supBook.anbz(ArrayKind.Internal);
                // Records the count of sqv() before this reference is added to it.
                this.workbook.srf(this.workbook.sqv().Count);
            }
            else if (this.recordData[0] == (byte)1 && this.recordData[2] == (byte)1 && this.recordData[3] == (byte)58)
            {
                supBook.anbz(ArrayKind.AddIn);
            }
        }
        else
        {
            int count = BitConverter.ToUInt16(this.recordData, 0);
            // A sheet count of zero marks the reference as DdeOle, and any other count as
            // External.
            supBook.anbz(count == 0 ? ArrayKind.DdeOle : ArrayKind.External);
            int offset = 2;
            // Each string is a ushort character count, a flag byte where 1 means 16-bit
            // characters, then the characters; a 5-character one-byte string at offset 2 moves the
            // offset to 2 + 3 + 5 = 10.
            int length = BitConverter.ToUInt16(this.recordData, offset);
            if (this.recordData[offset + 2] != (byte)1)
            {
                supBook.ancg(Encoding.ASCII.GetString(this.recordData, offset + 3, length));
                offset += 3 + length;
            }
            else
            {
                supBook.ancg(Encoding.Unicode.GetString(this.recordData, offset + 3, length * 2));
                offset += 3 + length * 2;
            }
            if (count != 0)
            {
                string[] sheetNames = new string[count];
                int index = 0;
                while (index < count)
                {
                    length = BitConverter.ToUInt16(this.recordData, offset);
                    if (this.recordData[offset + 2] != (byte)1)
                    {
                        sheetNames[index] = Encoding.ASCII.GetString(this.recordData, offset + 3, length);
                        offset += 3 + length;
                    }
                    else
                    {
                        sheetNames[index] = Encoding.Unicode.GetString(this.recordData, offset + 3, length * 2);
                        offset += 3 + length * 2;
                    }
                    // While the offset is inside the body, or for the last name, the loop just
                    // moves on. Otherwise the next names are in a type 60 record read from offset
                    // 0; if no such record follows, the loop ends and the remaining array slots
                    // stay null.
                    if (offset < this.recordLength || index == count - 1)
                    {
                        ++index;
                        continue;
                    }
                    this.recordType = reader.azzl(this.shortBuffer);
                    if (this.recordType != (ushort)60)
                    {
                        reader.azzk(-2);
                        break;
                    }
                    this.ReadRecord(reader);
                    offset = 0;
                    ++index;
                }
                supBook.anbz(sheetNames);
            }
        }
        // Each type 35 record that follows becomes a NamedReference on this reference, in record
        // order.
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)35)
                break;
            this.ReadRecord(reader);
            NamedReference externName = new NamedReference(supBook);
            externName.awjw(BitConverter.ToUInt16(this.recordData, 0));
            externName.awjy(BitConverter.ToInt32(this.recordData, 2));
            // Byte 6 is the name's character count and byte 7 its flag, so a 4-character 16-bit
            // name ends at 8 + 8 = 16.
            int position = 8;
            if (this.recordData[7] != (byte)0)
            {
                externName.awjw(Encoding.Unicode.GetString(this.recordData, 8, this.recordData[6] * 2));
                position += this.recordData[6] * 2;
            }
            else
            {
                externName.awjw(Encoding.ASCII.GetString(this.recordData, 8, (int)this.recordData[6]));
                position += this.recordData[6];
            }
            // Any bytes after the name are copied out and passed to awjy as an array.
            if (this.recordData.Length - position > 0)
            {
                byte[] rest = new byte[this.recordData.Length - position];
                Array.Copy(this.recordData, position, rest, 0, rest.Length);
                externName.awjy(rest);
            }
            // A DdeOle reference whose first name record is exactly 9 bytes long becomes
            // OleObject.
            if (supBook.anby() == ArrayKind.DdeOle && supBook.anca().Count == 0 && this.recordData.Length == 9)
                supBook.anbz(ArrayKind.OleObject);
            supBook.anca().Add((object)externName);
        }
        reader.azzk(-2);
        // The reference is added only after its names, and before its cache records are read.
        this.workbook.sqv().aitt(supBook);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)89)
                break;
            this.ReadCrn(reader, supBook);
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// Reads one type 89 cache record: a ushort value-record count and a sheet index, then that
    /// many type 90 records, each with a column range, a row and typed values, into
    /// supBook.anca(sheetIndex). A count of zero returns at once.
    /// </summary>
    private void ReadCrn(RecordReader3 reader, Worksheet2 supBook)
    {
        this.ReadRecord(reader);
        int count = BitConverter.ToUInt16(this.recordData, 0);
        int sheetIndex = BitConverter.ToUInt16(this.recordData, 2);
        if (count == 0)
            return;
        Accumulator cache = supBook.anca(sheetIndex);
        for (int i = 0; i < count; ++i)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            // A type other than 90 or 60 ends the read early, and the reader steps back over it.
            if (this.recordType != (ushort)90 && this.recordType != (ushort)60)
            {
                reader.azzk(-2);
                return;
            }
            this.ReadRecord(reader);
            int firstColumn = this.recordData[1];
            int lastColumn = this.recordData[0];
            int row = BitConverter.ToUInt16(this.recordData, 2);
            CellValueTable values = cache.acsi(row);
            int position = 4;
            // The loop covers firstColumn to lastColumn inclusive; if firstColumn is the larger,
            // the row gets no values.
            for (int column = firstColumn; column <= lastColumn; ++column)
            {
                // When the body is used up, the values go on in a type 60 record read from offset
                // 0; with no such record, the rest of this row is dropped.
                if (position >= this.recordData.Length)
                {
                    this.recordType = reader.azzl(this.shortBuffer);
                    if (this.recordType != (ushort)60)
                    {
                        reader.azzk(-2);
                        break;
                    }
                    this.ReadRecord(reader);
                    position = 0;
                }
                // A non-string value needs 9 bytes; if fewer remain, the tail of this body and the
                // next type 60 body are joined. With a 20-byte body at offset 15 and a 30-byte
                // continuation, the joined buffer is 5 + 30 = 35 bytes, read from 0.
                if (this.recordData[position] != (byte)2 && position + 9 > this.recordData.Length)
                {
                    byte[] previous = this.recordData;
                    this.recordType = reader.azzl(this.shortBuffer);
                    if (this.recordType != (ushort)60)
                    {
                        reader.azzk(-2);
                        break;
                    }
                    this.ReadRecord(reader);
                    byte[] next = this.recordData;
                    this.recordData = new byte[next.Length + previous.Length - position];
                    Array.Copy(previous, position, this.recordData, 0, previous.Length - position);
                    Array.Copy(next, 0, this.recordData, previous.Length - position, next.Length);
                    position = 0;
                }
                // The kind byte selects the value: 0 none, 1 a double at +1, 2 a string, 4 a
                // boolean from byte +1, 16 an error code from NumberChecker.xld. Each non-string
                // value takes 9 bytes; kind 3 and unknown kinds end the whole cache read.
                byte kind = this.recordData[position];
                switch (kind)
                {
                    case 0:
                        position += 9;
                        break;
                    case 1:
                        values.tgk(column, (object)BitConverter.ToDouble(this.recordData, position + 1));
                        position += 9;
                        break;
                    case 2:
                    {
                        // A string is a ushort count at +1 and a flag at +3, with characters from
                        // +4; a 3-character one-byte string moves the position by 7.
                        int length = BitConverter.ToUInt16(this.recordData, position + 1);
                        if (this.recordData[position + 3] != (byte)0)
                        {
                            values.tgk(column, (object)Encoding.Unicode.GetString(this.recordData, position + 4, length * 2));
                            position += 4 + length * 2;
                        }
                        else
                        {
                            values.tgk(column, (object)Encoding.ASCII.GetString(this.recordData, position + 4, length));
                            position += 4 + length;
                        }
                        break;
                    }
                    case 3:
                        return;
                    case 4:
                        values.tgk(column, (object)(this.recordData[position + 1] == (byte)1));
                        position += 9;
                        break;
                    case 16:
                        values.tgk(column, (object)NumberChecker.xld(this.recordData[position + 1]));
                        position += 9;
                        break;
                    default:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the font and XF lists, the style list is created only once and keeps growing across
    /// groups of type 659 records.
    /// </summary>
    private void ReadStyles(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        if (this.styleRecords == null)
            this.styleRecords = new ArrayList();
        this.styleRecords.Add((object)this.recordData);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)659)
                break;
            this.ReadRecord(reader);
            this.styleRecords.Add((object)this.recordData);
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// Runs when the first sheet-list record is met: it first turns the buffered fonts, XFs and
    /// styles into workbook objects, so fontRecords and xfRecords must both be filled by then or a
    /// NullReferenceException follows. It then reads every consecutive type 133 record.
    /// </summary>
    private void ReadBoundSheets(RecordReader3 reader)
    {
        for (int i = 0; i < this.fontRecords.Count; ++i)
            this.AddFont((byte[])this.fontRecords[i]);
        this.fontRecords = null;
        for (int i = 0; i < this.xfRecords.Count; ++i)
            this.AddXf((byte[])this.xfRecords[i]);
        if (this.styleRecords != null)
        {
            for (int i = 0; i < this.styleRecords.Count; ++i)
                this.AddStyle((byte[])this.styleRecords[i]);
        }
        // sst() runs after all fonts, XFs and styles are in place, and the font and XF buffers are
        // then released.
        this.workbook.sst();
        this.xfRecords = null;
        while (true)
        {
            this.recordLength = reader.azzl(this.shortBuffer);
            this.recordData = new byte[(int)this.recordLength];
            reader.azzk(this.recordData);
            // Only the bytes from offset 4 on are decrypted, and the first four are kept as read;
            // the offset given is that of body byte 4, so a 20-byte body whose end is at 120 gives
            // 120 - 20 + 4 = 104.
            if (this.decryptor != null)
            {
                uint position = (uint)(reader.azzo() - this.recordData.Length + 4L);
                byte[] plain = this.decryptor.gyd(this.recordData, (ushort)4, (ushort)(this.recordData.Length - 4), position);
                Array.Copy(plain, 0, this.recordData, 4, plain.Length);
            }
            this.ReadBoundSheet(reader);
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)133)
                break;
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// Names the XF a style record points to. Bit 15 of the first ushort marks a built-in style and
    /// the low 12 bits give the XF index, so 0x8010 is built-in with index 16. Built-in names are
    /// chosen by byte 2, and kinds 1 and 2 add byte 3 in decimal.
    /// </summary>
    private void AddStyle(byte[] data)
    {
        int num = 17;
        int xfIndex = BitConverter.ToUInt16(data, 0);
        int builtIn = xfIndex & 32768;
        xfIndex &= 4095;
        string name = "";
        if (builtIn != 0)
        {
            switch (data[2])
            {
                case 0:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 1:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + data[3].ToString();
                    break;
                case 2:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + data[3].ToString();
                    break;
                case 3:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 4:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 5:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 6:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 7:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 8:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
                case 9:
                    name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
                    break;
            }
        }
        else
        {
            // A user style with byte 2 equal to zero is skipped; otherwise byte 4 picks 16-bit
            // characters or the same one-byte widening as ReadBoundSheet, starting at byte 5.
            if (data[2] == (byte)0)
                return;
            if (data[4] != (byte)0)
            {
                name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
            }
            else
            {
                byte[] chars = new byte[2 * data.Length - 10];
                for (int i = 0; i < data.Length - 5; ++i)
                    chars[2 * i] = data[i + 5];
                name = Encoding.Unicode.GetString(chars);
            }
        }
        // Only a non-empty name is applied, so built-in kinds above 9 leave the XF untouched; the
        // XF is handed to srd().wsm before it gets the name.
        if (name != null && name != "")
        {
            CellData xf = this.workbook.ssh().aabn(xfIndex);
            this.workbook.srd().wsm(xf);
            xf.anui(name);
        }
    }

    /// <summary>
    /// Does nothing without a decryptor. The offset passed is that of the body's first byte, found
    /// as the reader position minus the body length, so a 10-byte body ending at 50 is decrypted
    /// from offset 40.
    /// </summary>
    private void Decrypt(RecordReader3 reader)
    {
        if (this.decryptor == null)
            return;
        uint position = (uint)(reader.azzo() - this.recordData.Length);
        this.recordData = this.decryptor.gyd(this.recordData, (ushort)0, (ushort)this.recordData.Length, position);
    }

    /// <summary>
    /// Starts a new list for each group of type 49 records, so only the last group reaches
    /// ReadBoundSheets.
    /// </summary>
    private void ReadFonts(RecordReader3 reader)
    {
        this.fontRecords = new ArrayList();
        this.ReadRecord(reader);
        this.fontRecords.Add((object)this.recordData);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)49)
                break;
            this.ReadRecord(reader);
            this.fontRecords.Add((object)this.recordData);
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// Parses one font and numbers it by its position in sse(); the first four fonts get 0 to 3,
    /// and from the fifth on the number is one higher, so the fifth font gets 5 and 4 is never
    /// given out.
    /// </summary>
    private void AddFont(byte[] data)
    {
        StyleRecord font = new StyleRecord(this.workbook, (object)null, false);
        font.wtd(data);
        if (this.workbook.sse().Count <= 3)
            font.wtj(this.workbook.sse().Count);
        else
            font.wtj(this.workbook.sse().Count + 1);
        this.workbook.sse().Add((object)font);
    }

    /// <summary>
    /// Byte 8 holds three flags, bits 3, 4 and 5 of which go to the options of sqt().aelq(); the
    /// ushorts at offsets 10 and 12 go to spx and src.
    /// </summary>
    private void ReadWindow1(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        byte flags = this.recordData[8];
        this.workbook.sqt().aelq().yud((flags & 8) != 0);
        this.workbook.sqt().aelq().yuf((flags & 16) != 0);
        this.workbook.sqt().aelq().ytc((flags & 32) != 0);
        this.workbook.spx((int)BitConverter.ToUInt16(this.recordData, 10));
        this.workbook.src((int)BitConverter.ToUInt16(this.recordData, 12));
    }

    /// <summary>
    /// Handles the first type 24 record and each one that directly follows, then steps back over
    /// the first other type.
    /// </summary>
    private void ReadNames(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        this.AddName();
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)24)
                break;
            this.ReadRecord(reader);
            this.AddName();
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// Registers every parsed name with sqf() first; only names whose zhl() text equals one of two
    /// strings from RecordTableEnumerator.b and whose zhx() is positive while zhc() is false are
    /// then split by Hyperlink.anra and applied to the sheet at zhx() - 1, so zhx() 1 means the
    /// first sheet.
    /// </summary>
    private void AddName()
    {
        int num = 4;
        FormulaPart name = new FormulaPart(this.workbook);
        name.zhc(this.recordData);
        this.workbook.sqf().qen(name, false);
        string text = name.zhl();
        if (text == null)
            return;
        string first;
        string second;
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
        {
            if (name.zhx() <= 0 || name.zhc())
                return;
            Hyperlink.anra(name, true, out first, out second);
            this.workbook.squ(name.zhx() - 1).lgi().vkg(first);
            this.workbook.squ(name.zhx() - 1).lgi().vlj(false);
        }
        else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
        {
            if (name.zhx() <= 0 || name.zhc())
                return;
            Hyperlink.anra(name, false, out first, out second);
            this.workbook.squ(name.zhx() - 1).lgi().vjv(first);
            this.workbook.squ(name.zhx() - 1).lgi().vjt(second);
            this.workbook.squ(name.zhx() - 1).lgi().vjx(false);
        }
    }

    /// <summary>
    /// Used when the filter asks for values only: it stores a formula cell's cached result and xf
    /// index without its formula. When bytes 12 and 13 are both 0xFF, byte 6 tells the kind;
    /// otherwise the eight bytes at 6 are a double. A directly following type 519 record supplies
    /// the text result.
    /// </summary>
    private void ReadFormulaValue(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        this.recordData[14] |= 2;
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        ushort column = BitConverter.ToUInt16(this.recordData, 2);
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        object value = null;
        if (this.recordData[12] == (byte)255 && this.recordData[13] == (byte)255)
        {
            switch (this.recordData[6])
            {
                case 0:
                    break;
                case 1:
                    // Byte 8 equal to zero gives Markers.lzr, and any other value gives
                    // Markers.lzq.
                    if (this.recordData[8] == (byte)0)
                        value = Markers.lzr;
                    else
                        value = Markers.lzq;
                    break;
                case 2:
                    value = NumberChecker.xlg(this.recordData[8]);
                    break;
                case 3:
                    value = null;
                    break;
                default:
                    // A result of exactly zero is stored as Markers.lzs instead of 0.0, here and
                    // in the other branch.
                    double result = BitConverter.ToDouble(this.recordData, 6);
                    if (result == 0d)
                        value = Markers.lzs;
                    else
                        value = result;
                    break;
            }
        }
        else
        {
            double number = BitConverter.ToDouble(this.recordData, 6);
            if (number == 0d)
                value = Markers.lzs;
            else
                value = number;
        }
        cell.toh(value);
        this.recordType = reader.azzl(this.shortBuffer);
        ushort next = this.recordType;
        string text;
        if (next == (ushort)519)
        {
            this.ReadRecord(reader);
            if (this.recordData[2] != (byte)0)
            {
                text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * this.recordData.Length - 6];
                for (int i = 0; i < this.recordData.Length - 3; ++i)
                    chars[2 * i] = this.recordData[i + 3];
                text = Encoding.Unicode.GetString(chars);
            }
            cell.tol(text);
            return;
        }
        // Types 545 and 1212 are skipped whole, and a type 519 right after them still supplies the
        // text; any other following type is left for ReadCells.
        if (next != (ushort)545 && next != (ushort)1212)
        {
            reader.azzk(-2);
            return;
        }
        this.recordLength = reader.azzl(this.shortBuffer);
        reader.azzk((int)this.recordLength);
        this.recordType = reader.azzl(this.shortBuffer);
        if (this.recordType != (ushort)519)
        {
            reader.azzk(-2);
            return;
        }
        this.ReadRecord(reader);
        if (this.recordData[2] != (byte)0)
            text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
        else
            text = Encoding.ASCII.GetString(this.recordData, 3, this.recordData.Length - 3);
        cell.tol(text);
    }

    /// <summary>
    /// Reads a full formula cell: tok gets the xf index and then the whole body with the mode. Text
    /// results come from a following type 519 record, and types 545 and 1212 hand their bodies to
    /// ReadArray or ReadSharedFormula first, each possibly followed by a 519.
    /// </summary>
    private void ReadFormula(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        ushort column = BitConverter.ToUInt16(this.recordData, 2);
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        cell.tok(this.recordData, this.mode);
        this.recordType = reader.azzl(this.shortBuffer);
        ushort next = this.recordType;
        string text;
        if (next == (ushort)519)
        {
            this.ReadRecord(reader);
            if (this.recordData[2] != (byte)0)
            {
                text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * this.recordData.Length - 6];
                for (int i = 0; i < this.recordData.Length - 3; ++i)
                    chars[2 * i] = this.recordData[i + 3];
                text = Encoding.Unicode.GetString(chars);
            }
            cell.toh((object)text);
            return;
        }
        if (next == (ushort)545)
        {
            this.ReadArray(cell, reader);
            this.recordType = reader.azzl(this.shortBuffer);
            if (this.recordType != (ushort)519)
            {
                reader.azzk(-2);
                return;
            }
            this.ReadRecord(reader);
            // A one-byte text after an array record is decoded as ASCII, while after a
            // shared-formula record StringDecoder.akbo decodes it.
            if (this.recordData[2] != (byte)0)
                text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
            else
                text = Encoding.ASCII.GetString(this.recordData, 3, this.recordData.Length - 3);
            cell.toh((object)text);
            return;
        }
        if (next == (ushort)1212)
        {
            this.ReadSharedFormula(cell, reader);
            this.recordType = reader.azzl(this.shortBuffer);
            ushort following = this.recordType;
            if (following == (ushort)519)
            {
                this.ReadRecord(reader);
                if (this.recordData[2] != (byte)0)
                    text = Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3);
                else
                    text = StringDecoder.akbo(this.recordData, 3, this.recordData.Length - 3);
                cell.toh((object)text);
                return;
            }
            if (following == (ushort)545)
            {
                this.ReadArray(cell, reader);
                return;
            }
            reader.azzk(-2);
            return;
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// Builds an array block from the record body: the two ushorts at 0 and 2 and the bytes at 4
    /// and 5 fill AreaInfo, and formula bytes start at offset 12. A body shorter than 12 bytes
    /// gives a negative array size and throws OverflowException.
    /// </summary>
    private void ReadArray(Cell2 cell, RecordReader3 reader)
    {
        this.ReadRecord(reader);
        AreaInfo area = default(AreaInfo);
        area.adbz = BitConverter.ToUInt16(this.recordData, 0);
        area.adca = BitConverter.ToUInt16(this.recordData, 2);
        area.adcb = this.recordData[4];
        area.adcc = this.recordData[5];
        byte[] formula = new byte[this.recordLength - 12];
        Array.Copy(this.recordData, 12, formula, 0, formula.Length);
        cell.tok(new CellBlock(area, true, formula));
        cell.toy().aeyp(true);
    }

    /// <summary>
    /// Same layout as ReadArray, but the formula bytes start at offset 8 and the block is built
    /// with false; a body under 8 bytes throws OverflowException.
    /// </summary>
    private void ReadSharedFormula(Cell2 cell, RecordReader3 reader)
    {
        this.ReadRecord(reader);
        AreaInfo area = default(AreaInfo);
        area.adbz = BitConverter.ToUInt16(this.recordData, 0);
        area.adca = BitConverter.ToUInt16(this.recordData, 2);
        area.adcb = this.recordData[4];
        area.adcc = this.recordData[5];
        byte[] formula = new byte[this.recordLength - 8];
        Array.Copy(this.recordData, 8, formula, 0, formula.Length);
        cell.tok(new CellBlock(area, false, formula));
    }

    /// <summary>
    /// The column is the single byte at offset 2; byte 7 nonzero makes byte 6 an error code for
    /// NumberChecker.xlg, and otherwise byte 6 is a boolean, nonzero meaning true.
    /// </summary>
    private void ReadBoolErr(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte column = this.recordData[2];
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        byte value = this.recordData[6];
        byte isError = this.recordData[7];
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        if (isError != (byte)0)
            cell.toh((object)NumberChecker.xlg(value));
        else
            cell.too(value != (byte)0);
    }

    /// <summary>
    /// Creates the cell only to give it its xf index; no value is stored.
    /// </summary>
    private void ReadBlank(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte column = this.recordData[2];
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
    }

    /// <summary>
    /// After the row and the first column, the body holds one ushort xf per cell and then two more
    /// bytes, so the count is Length/2 - 3; a 12-byte body gives 3 cells at columns first, first+1
    /// and first+2.
    /// </summary>
    private void ReadMulBlank(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte firstColumn = this.recordData[2];
        for (int i = 0; i < this.recordData.Length / 2 - 3; ++i)
        {
            ushort xf = BitConverter.ToUInt16(this.recordData, 4 + 2 * i);
            Cell2 cell = this.cells.afno().vft((int)row, firstColumn + i, false, false, false);
            cell.tok((int)xf);
        }
    }

    /// <summary>
    /// The eight bytes at offset 6 are stored as a double with no zero substitution.
    /// </summary>
    private void ReadNumber(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte column = this.recordData[2];
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        double value = BitConverter.ToDouble(this.recordData, 6);
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        cell.toh(value);
    }

    /// <summary>
    /// Decodes a 32-bit compact number. With bit 1 clear the value, low two bits cleared, becomes
    /// the upper half of a double, so 0x3FF00000 gives 1.0; with bit 1 set it is the signed value
    /// shifted right by two, so 406 gives 101. Bit 0 then divides by 100, so 0x3FF00001 gives 0.01.
    /// </summary>
    private void ReadRk(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte column = this.recordData[2];
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        int rk = BitConverter.ToInt32(this.recordData, 6);
        double value = 0d;
        if ((rk & 2) == 0)
        {
            int high = rk - (rk & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(high), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        }
        else
        {
            value = rk >> 2;
        }
        if ((rk & 1) != 0)
            value /= 100d;
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        cell.toh(value);
    }

    /// <summary>
    /// Each entry is a ushort xf and a 32-bit number decoded as in ReadRk, after a row and a first
    /// column, with two trailing bytes; a 24-byte body gives (24 - 6)/6 = 3 cells, and each value
    /// is stored through tol.
    /// </summary>
    private void ReadMulRk(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        ushort firstColumn = BitConverter.ToUInt16(this.recordData, 2);
        int count = (this.recordLength - 6) / 6;
        for (int i = 0; i < count; ++i)
        {
            ushort xf = BitConverter.ToUInt16(this.recordData, 4 + 6 * i);
            int rk = BitConverter.ToInt32(this.recordData, 6 + 6 * i);
            double value = 0d;
            if ((rk & 2) == 0)
            {
                int high = rk - (rk & 3);
                byte[] bytes = new byte[8];
                Array.Copy(BitConverter.GetBytes(high), 0, bytes, 4, 4);
                value = BitConverter.ToDouble(bytes, 0);
            }
            else
            {
                value = rk >> 2;
            }
            if ((rk & 1) != 0)
                value /= 100d;
            Cell2 cell = this.cells.afno().vft((int)row, firstColumn + i, false, false, false);
            cell.tok((int)xf);
            cell.tol(value);
        }
    }

    /// <summary>
    /// The cell gets only its xf index here; its text is bound through afnn().arpp using the 32-bit
    /// index at offset 6.
    /// </summary>
    private void ReadLabelSst(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte column = this.recordData[2];
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        int stringIndex = BitConverter.ToInt32(this.recordData, 6);
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        this.cells.afnn().arpp(cell, stringIndex);
    }

    /// <summary>
    /// Skips a type 236 record. When a type 93 record follows and its byte 4 is 5, the type 2057
    /// substream after it is skipped through its type 10. After that type the reader jumps a fixed
    /// 18 bytes, the length field and a 16-byte body, so the body must be exactly that size.
    /// </summary>
    private void SkipEmbeddedChart(RecordReader3 reader)
    {
        this.recordLength = reader.azzl(this.shortBuffer);
        reader.azzk((int)this.recordLength);
        this.recordType = reader.azzl(this.shortBuffer);
        if (this.recordType != (ushort)93)
        {
            reader.azzk(-2);
            return;
        }
        this.ReadRecord(reader);
        if (this.recordData[4] != (byte)5)
            return;
        this.recordType = reader.azzl(this.shortBuffer);
        if (this.recordType != (ushort)2057)
        {
            this.recordLength = reader.azzl(this.shortBuffer);
            reader.azzk((int)this.recordLength);
            return;
        }
        reader.azzk(18);
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            ushort type = this.recordType;
            if (type == (ushort)10)
                break;
            this.recordLength = reader.azzl(this.shortBuffer);
            reader.azzk((int)this.recordLength);
        }
        reader.azzk(2);
    }

    /// <summary>
    /// Must start at the sheet's type 2057 record. Each 2057 adds one level and each type 10
    /// removes one, so nested substreams are skipped whole: 2057, 2057, 10, 10 returns after the
    /// second 10.
    /// </summary>
    private void SkipSubstream(RecordReader3 reader)
    {
        int depth = 0;
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            ushort type = this.recordType;
            if (type == (ushort)10)
            {
                reader.azzk(2);
                --depth;
                if (depth == 0)
                    return;
            }
            else if (type == (ushort)2057)
            {
                this.recordLength = reader.azzl(this.shortBuffer);
                reader.azzk((int)this.recordLength);
                ++depth;
            }
            else
            {
                this.recordLength = reader.azzl(this.shortBuffer);
                reader.azzk((int)this.recordLength);
            }
        }
    }

    /// <summary>
    /// Reads one sheet's records up to and including its type 10. The leading type 2057 falls into
    /// the default case and is skipped like any unknown record.
    /// </summary>
    private void ReadCells(RecordReader3 reader)
    {
        while (true)
        {
            this.recordType = reader.azzl(this.shortBuffer);
            ushort type = this.recordType;
            switch (type)
            {
                case 6:
                case 1030:
                    // With no filter, or when mow() is true, formulas are kept; otherwise only
                    // their cached values are stored.
                    if (this.filter == null || this.filter.mow())
                        this.ReadFormula(reader);
                    else
                        this.ReadFormulaValue(reader);
                    break;
                case 10:
                    reader.azzk(2);
                    return;
                case 85:
                    this.ReadDefaultColumnWidth(reader);
                    break;
                case 125:
                    this.ReadColumnInfo(reader);
                    break;
                case 189:
                    this.ReadMulRk(reader);
                    break;
                case 190:
                    this.ReadMulBlank(reader);
                    break;
                case 236:
                    this.SkipEmbeddedChart(reader);
                    break;
                case 253:
                    this.ReadLabelSst(reader);
                    break;
                case 513:
                    this.ReadBlank(reader);
                    break;
                case 515:
                    this.ReadNumber(reader);
                    break;
                case 517:
                    this.ReadBoolErr(reader);
                    break;
                case 520:
                    this.ReadRow(reader);
                    break;
                case 549:
                    this.ReadDefaultRowHeight(reader);
                    break;
                case 574:
                    this.ReadWindow2(reader);
                    break;
                case 638:
                    this.ReadRk(reader);
                    break;
                default:
                    this.recordLength = reader.azzl(this.shortBuffer);
                    reader.azzk((int)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Applies a row record. The ushort at offset 6 sets the height only when its bit 15 is clear;
    /// otherwise the default from afnj() is kept. Options are then normalized before aiyr.
    /// </summary>
    private void ReadRow(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort rowIndex = BitConverter.ToUInt16(this.recordData, 0);
        ushort height = (ushort)this.cells.afnj();
        if ((this.recordData[7] & 128) == 0)
            height = BitConverter.ToUInt16(this.recordData, 6);
        Record row = this.cells.afno().vft((int)rowIndex, false, false);
        row.aiyh(height);
        uint options = BitConverter.ToUInt32(this.recordData, 12);
        // Bits 28 to 31 are moved down to bits 12 to 15, so 0x200F0100 becomes 0x000F2100.
        if ((options & 0xF0000000u) != 0u)
            options = ((options & 0xF0000000u) >> 16) | (options & 0x0FFFFFFFu);
        // Without bit 8 the low four bits are cleared and bit 8 is set.
        if ((options & 0x100u) == 0u)
        {
            options &= 0xFFFFFFF0u;
            options |= 0x100u;
        }
        // Bits 16 to 27 become 0xF when all were zero, and a zero height sets bit 5.
        if ((options & 0x0FFF0000u) == 0u)
            options |= 0xF0000u;
        if (height == 0)
            options |= 32u;
        row.aiyr((int)options);
        // When the row's aiyk() exceeds afog(), afoc receives it.
        if (row.aiyk() > this.cells.afog())
            this.cells.afoc(row.aiyk());
    }

    /// <summary>
    /// Peeks at the following type without consuming it: the options and height are applied only
    /// when that type isn't 128, and the reader always steps back so ReadCells reads it.
    /// </summary>
    private void ReadDefaultRowHeight(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        byte options = this.recordData[0];
        ushort height = BitConverter.ToUInt16(this.recordData, 2);
        ushort next = reader.azzl(this.shortBuffer);
        if (next != (ushort)128)
        {
            this.cells.afnq(options);
            this.cells.afmq = height;
        }
        reader.azzk(-2);
    }

    /// <summary>
    /// A width other than 8 becomes width*8 pixels, then a column width: 10 gives (80 - 5)/7, about
    /// 10.71, and 1 gives 8/12, about 0.67. A type 512 record right after is read and not used
    /// here.
    /// </summary>
    private void ReadDefaultColumnWidth(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort width = BitConverter.ToUInt16(this.recordData, 0);
        if (width != (ushort)8)
        {
            int pixels = width * 8;
            double columnWidth = 0d;
            if (pixels < 12)
                columnWidth = pixels / 12d;
            else
                columnWidth = (pixels - 5) / 7d;
            this.cells.afnx(columnWidth);
        }
        this.recordType = reader.azzl(this.shortBuffer);
        if (this.recordType != (ushort)512)
        {
            reader.azzk(-2);
            return;
        }
        this.ReadRecord(reader);
    }

    /// <summary>
    /// Parses the record once per column of its range, with columns above 255 ending the loop; afog
    /// is raised to a column's wyq() when that exceeds afos().
    /// </summary>
    private void ReadColumnInfo(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort firstColumn = BitConverter.ToUInt16(this.recordData, 0);
        ushort lastColumn = BitConverter.ToUInt16(this.recordData, 2);
        for (int column = firstColumn; column <= lastColumn; ++column)
        {
            if (column > 255)
                return;
            ColumnProperties properties = this.cells.afpb().apuv(column);
            properties.wyn(this.recordData);
            if (properties.wyq() > this.cells.afos())
                this.cells.afog(properties.wyq());
        }
    }

    private void ReadWindow2(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        // The low 10 bits of the first ushort go to lek, and bit 3 of byte 1 then adds
        // PageBreakPreview.
        this.currentSheet.lek((ushort)(BitConverter.ToUInt16(this.recordData, 0) & 1023));
        if ((this.recordData[1] & 8) != 0)
            this.currentSheet.lek(ColorIndex.PageBreakPreview);
        this.currentSheet.lel((int)BitConverter.ToUInt16(this.recordData, 2));
        this.currentSheet.lej(this.recordData[4] & 255);
        this.currentSheet.lfb((int)this.recordData[6]);
        // Bodies of 10 bytes or fewer carry no zoom values; zero zoom values leave the stored ones
        // as they were.
        if (this.recordLength <= (ushort)10)
            return;
        int zoom = BitConverter.ToUInt16(this.recordData, 10);
        if (zoom != 0)
            this.currentSheet.lhh()[1] = zoom;
        zoom = BitConverter.ToUInt16(this.recordData, 12);
        if (zoom != 0)
            this.currentSheet.lhh()[0] = zoom;
    }

    /// <summary>
    /// Reads a type and rebuilds the whole record with its header into recordData, so DecryptStream
    /// can copy it out.
    /// </summary>
    private void ReadRawRecord(RecordReader3 reader)
    {
        this.recordType = reader.azzl(this.shortBuffer);
        this.ReadRawRecord(reader, (int)this.recordType);
    }

    private void ReadRawRecord(RecordReader3 reader, int type)
    {
        // Type 2057 records are read without decryption, and every other type goes through the
        // decrypting overload.
        if (type != 2057)
            this.ReadRecord(reader);
        else
            this.ReadRecord(reader, false);
        // A record with no body becomes four bytes: its type and a zero length.
        if (this.recordData == null || this.recordData.Length == 0)
        {
            this.recordData = new byte[4];
            Array.Copy(BitConverter.GetBytes((ushort)type), 0, this.recordData, 0, 2);
            return;
        }
        // Otherwise the result is type, body length and the body after decryption, so Length + 4
        // bytes in all.
        byte[] raw = new byte[this.recordData.Length + 4];
        Array.Copy(BitConverter.GetBytes((ushort)type), 0, raw, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)this.recordData.Length), 0, raw, 2, 2);
        Array.Copy(this.recordData, 0, raw, 4, this.recordData.Length);
        this.recordData = raw;
    }

    /// <summary>
    /// Walks the sheet substreams in the same order as the workbook's sheet list, so the stream
    /// must hold one per sheet in that order. Sheets the filter leaves out are skipped whole.
    /// </summary>
    private void ReadSheets(RecordReader3 reader)
    {
        for (int index = 0; index < this.workbook.Count; ++index)
        {
            // With a filter, a name list takes priority and matches names without regard to case;
            // otherwise a null index list includes every sheet, and a given list includes only the
            // indexes it holds.
            bool include = this.filter == null;
            if (!include)
            {
                if (this.filter.mos != null)
                {
                    for (int i = 0; i < this.filter.mos.Length; ++i)
                    {
                        if (this.workbook.squ(index).ley().ToUpper() == this.filter.mos[i].ToUpper())
                        {
                            include = true;
                            break;
                        }
                    }
                }
                else if (this.filter.mor == null)
                {
                    include = true;
                }
                else
                {
                    for (int i = 0; i < this.filter.mor.Length; ++i)
                    {
                        if (index == this.filter.mor[i])
                        {
                            include = true;
                            break;
                        }
                    }
                }
                if (!include)
                {
                    this.SkipSubstream(reader);
                    continue;
                }
            }
            this.currentSheet = this.workbook.squ(index);
            this.cells = this.currentSheet.leq();
            // Sheets marked Chart are changed to Worksheet and their records skipped through type
            // 10 without reading any cell.
            if (this.currentSheet.lex() != CellType.Chart)
            {
                this.ReadCells(reader);
                continue;
            }
            this.currentSheet.lek(CellType.Worksheet);
            this.recordType = reader.azzl(this.shortBuffer);
            while (this.recordType != (ushort)10)
            {
                this.recordLength = reader.azzl(this.shortBuffer);
                reader.azzk((int)this.recordLength);
                this.recordType = reader.azzl(this.shortBuffer);
            }
            reader.azzk(2);
        }
    }

    /// <summary>
    /// Looks up the record stream under a first name and then a second; when neither is found it
    /// throws StreamNotFound, and otherwise it reads the whole workbook from that stream.
    /// </summary>
    internal void Load(StreamSource source)
    {
        int num = 18;
        MemoryStream stream = source.lpa().vmy(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        if (stream == null)
            stream = source.lpa().vmy(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        if (stream == null)
            throw new FormulaException(ErrorCode.StreamNotFound, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        this.ReadWorkbook(stream);
    }

    /// <summary>
    /// Replaces each stream of the list found in source.lpa() with a rebuilt copy; no list means
    /// nothing is done.
    /// </summary>
    private void DecryptStreams(StreamSource source)
    {
        int num = 19;
        StreamList streams = source.lpa().vmx(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
        if (streams == null)
            return;
        for (int i = 0; i < streams.Count; ++i)
        {
            MemoryStream encrypted = (MemoryStream)streams.GetByIndex(i);
            MemoryStream plain = this.DecryptStream(encrypted);
            streams.SetByIndex(i, (object)plain);
        }
    }

    /// <summary>
    /// Rebuilds records one by one until the reader reaches the stream's length, writing each with
    /// its header; bodies pass through Decrypt, so without a decryptor the output is a plain copy.
    /// </summary>
    private MemoryStream DecryptStream(MemoryStream stream)
    {
        MemoryStream output = new MemoryStream();
        RecordReader3 reader = new RecordReader3(stream);
        while (reader.azzo() != stream.Length)
        {
            this.ReadRawRecord(reader);
            output.Write(this.recordData, 0, this.recordData.Length);
        }
        return output;
    }

    /// <summary>
    /// Reads the globals, and stops there when the filter's mox() is true. Otherwise it links each
    /// sheet to the first reference whose ancf() is true, or to index 0 when there is none, then
    /// reads the sheets and calls sog.arps().
    /// </summary>
    private void ReadWorkbook(MemoryStream stream)
    {
        RecordReader3 reader = new RecordReader3(stream);
        this.workbook.srf();
        this.ReadGlobals(reader);
        if (this.filter != null && this.filter.mox())
            return;
        int internalIndex = 0;
        if (this.workbook.sqv() != null && this.workbook.sqv().Count != 0)
        {
            for (int i = 0; i < this.workbook.sqv().Count; ++i)
            {
                Worksheet2 supBook = this.workbook.sqv().aits(i);
                if (supBook.ancf())
                {
                    internalIndex = i;
                    break;
                }
            }
        }
        // Each sheet i gets a src() entry running from sheet i to sheet i of that reference, so
        // three sheets add three entries.
        for (int i = 0; i < this.workbook.Count; ++i)
            this.workbook.src().lvj((ushort)internalIndex, (ushort)i, (ushort)i);
        this.workbook.sta().qqj(this.workbook.sqv());
        this.ReadSheets(reader);
        this.workbook.sog.arps();
    }

    /// <summary>
    /// After a ushort count, each color is a 32-bit value at 4*i + 2, stored under index i + 8, so
    /// the first goes to 8 and the tenth to 17.
    /// </summary>
    private void ReadPalette(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort count = BitConverter.ToUInt16(this.recordData, 0);
        for (int i = 0; i < count; ++i)
        {
            int color = BitConverter.ToInt32(this.recordData, 4 * i + 2);
            this.workbook.sqs().qqx(color, i + 8);
        }
    }

    /// <summary>
    /// The ushort at 6 is the character count and byte 8 the flag; 16-bit text takes count*2 bytes
    /// from offset 9, and one-byte text is decoded by StringDecoder.akbo.
    /// </summary>
    private void ReadLabel(RecordReader3 reader)
    {
        this.ReadRecord(reader);
        ushort row = BitConverter.ToUInt16(this.recordData, 0);
        byte column = this.recordData[2];
        ushort xf = BitConverter.ToUInt16(this.recordData, 4);
        int length = BitConverter.ToUInt16(this.recordData, 6);
        string text;
        if (this.recordData[8] != (byte)0)
            text = Encoding.Unicode.GetString(this.recordData, 9, length * 2);
        else
            text = StringDecoder.akbo(this.recordData, 9, length);
        Cell2 cell = this.cells.afno().vft((int)row, (int)column, false, false, false);
        cell.tok((int)xf);
        cell.tol(text);
    }
}
