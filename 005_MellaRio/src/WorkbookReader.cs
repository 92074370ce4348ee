using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Reads the records of a BIFF8 workbook stream into the workbook model.
/// </summary>
internal class WorkbookReader
{
    #region Fields
    /// <summary>
    /// Caller-supplied context; the workbook model and the password settings are taken from it.
    /// </summary>
    private EvaluationContext fContext;
    /// <summary>
    /// Workbook model being filled; its sheet list is cleared in the constructor and grows as
    /// sheet-list records are read.
    /// </summary>
    private SheetContext3 fWorkbook;
    /// <summary>
    /// Cell grid of the sheet whose substream is being read; ReadSheets sets it before
    /// ReadSheetCells, and every cell reader writes into it.
    /// </summary>
    private CellGrid fCells;
    /// <summary>
    /// Sheet whose substream is being read, paired with fCells; ReadWindow2 writes its view
    /// settings here.
    /// </summary>
    private WorkbookContext fActiveSheet;
    /// <summary>
    /// Id of the most recently read record header, shared by all readers; when a peeked id does not
    /// match, the stream is rewound two bytes but this field still holds the peeked id.
    /// </summary>
    private ushort currentop;
    /// <summary>
    /// Payload length of the most recently read record; ReadArrayFormula, ReadSharedFormula,
    /// ReadMulRk, ReadSupBook and ReadWindow2 derive sizes from it, so it must belong to the record
    /// whose bytes are in firstRecordData.
    /// </summary>
    private ushort datalen;
    /// <summary>
    /// Two-byte scratch buffer passed to every ReadUInt16 call.
    /// </summary>
    private byte[] recorddata;
    /// <summary>
    /// Payload of the most recently read record, or header plus payload after ReadRawRecord; it is
    /// replaced on every read, so readers take what they need before reading on.
    /// </summary>
    private byte[] firstRecordData;
    private ParseOptions fOptions;
    /// <summary>
    /// Raw payloads held until ReadBoundSheets, where fonts, then extended formats, then styles
    /// become model objects.
    /// </summary>
    private ArrayList xfRecords;
    private ArrayList styleRecords;
    private ArrayList fontRecords;
    /// <summary>
    /// Decryptor built from the encryption record; while it is null, payloads are used exactly as
    /// read.
    /// </summary>
    private CredentialInfo rc4;
    /// <summary>
    /// ReadBOFRecord assigns this only after the version check passes; ReadFormula passes it to
    /// each cell along with the formula bytes.
    /// </summary>
    private Connection m_formatType = Connection.Biff8;
    /// <summary>
    /// Size of a record header: a 2-byte id followed by a 2-byte length.
    /// </summary>
    const int record_header_len = 4;

    /// <summary>
    /// Format reported for the stream; Biff8 by default and set again by ReadBOFRecord.
    /// </summary>
    internal Connection FormatType
    {
        get { return this.m_formatType; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Clears the sheet list of the context's workbook immediately, so constructing a reader
    /// discards any sheets that workbook already holds.
    /// </summary>
    internal WorkbookReader(EvaluationContext context, ParseOptions options)
    {
        fContext = context;
        fWorkbook = fContext.Workbook();
        fWorkbook.ClearSheets();
        // The scratch buffer holds exactly the two bytes of one id or length field.
        recorddata = new byte[2];
        fOptions = options;
    }

    /// <summary>
    /// Fetches the workbook stream from the container's storage and parses it; a missing stream
    /// raises RecordException with StreamNotFound instead of parsing.
    /// </summary>
    internal void Load(RecordContainer container)
    {
        MemoryStream stream = container.Storage().OpenStream("");
        if (stream == null)
            stream = container.Storage().OpenStream("");
        if (stream == null)
            throw new RecordException(ErrorCode.StreamNotFound, "");
        Parse(stream);
    }

    /// <summary>
    /// Replaces every stream in the container's record table with the copy produced by
    /// RewriteRecords; a missing table leaves the container untouched.
    /// </summary>
    private void NormalizeStreams(RecordContainer container)
    {
        RecordTable streams = container.Storage().OpenTable("");
        if (streams == null)
            return;
        for (int i = 0; i < streams.Count; i++)
        {
            MemoryStream source = (MemoryStream)streams.GetByIndex(i);
            MemoryStream copy = RewriteRecords(source);
            streams.SetByIndex(i, copy);
        }
    }

    /// <summary>
    /// Copies the source record by record into a new stream, rebuilding each 4-byte header in front
    /// of its payload; because ReadRawRecord goes through ReadRecordBody, every payload except 2057
    /// comes out decrypted whenever rc4 is set. The loop ends only when the reader position equals
    /// the stream length exactly.
    /// </summary>
    private MemoryStream RewriteRecords(MemoryStream source)
    {
        MemoryStream result = new MemoryStream();
        RecordStream2 rd = new RecordStream2(source);
        while (rd.Position() != source.Length)
        {
            ReadRawRecord(rd);
            result.Write(firstRecordData, 0, firstRecordData.Length);
        }
        return result;
    }

    /// <summary>
    /// Reads the globals first, because sheet substreams follow them and the cell readers depend on
    /// the sheets, fonts and formats they create; then it ties the workbook's own sheets to the
    /// reference list, resolves names, reads the sheets and finally rebuilds the calculator.
    /// </summary>
    private void Parse(MemoryStream stream)
    {
        RecordStream2 rd = new RecordStream2(stream);
        fWorkbook.PrepareLoad();
        ReadGlobalSection(rd);
        if (fOptions.GlobalsOnly())
            return;
        // Index of the first reference whose IsRelative is true, or 0 when there are no references
        // or none matches; e.g. references [external, relative, relative] give 1.
        int selfIndex = 0;
        if (fWorkbook.References() != null && fWorkbook.References().Count != 0)
        {
            for (int i = 0; i < fWorkbook.References().Count; i++)
            {
                PathValue reference = fWorkbook.References().Item(i);
                if (reference.IsRelative())
                {
                    selfIndex = i;
                    break;
                }
            }
        }
        // Registers one extern-sheet entry per sheet, mapping sheet i to the range i..i within
        // reference selfIndex; with three sheets and selfIndex 1 this registers (1,0,0), (1,1,1)
        // and (1,2,2).
        for (int i = 0; i < fWorkbook.Count; i++)
        {
            fWorkbook.ExternSheets().Register((ushort)selfIndex, (ushort)i, (ushort)i);
        }
        // Names are resolved against the reference list gathered in the globals before any cell
        // record is read.
        fWorkbook.NameResolver().Resolve(fWorkbook.References());
        ReadSheets(rd);
        // Rebuilt once, after every selected sheet's cells and formulas are in place.
        fWorkbook.Calculator.Rebuild();
    }

    /// <summary>
    /// Skips whole records until one whose id equals maxid and leaves the stream just after that
    /// id, so the caller reads its length next; the loop has no other exit, so maxid must occur.
    /// </summary>
    private void RecordReader(ushort maxid, RecordStream2 rd)
    {
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop == maxid)
                return;
            datalen = rd.ReadUInt16(recorddata);
            rd.Skip(datalen);
        }
    }

    /// <summary>
    /// Works like the one-argument scan but also stops at id: it returns true right after consuming
    /// maxid, or false after rewinding so the caller reads the id record again. maxid is tested
    /// first, so when both ids are equal the result is true.
    /// </summary>
    private bool RecordReader(ushort maxid, ushort id, RecordStream2 rd)
    {
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop == maxid)
                return true;
            if (currentop == id)
            {
                rd.Skip(-2);
                return false;
            }
            datalen = rd.ReadUInt16(recorddata);
            rd.Skip(datalen);
        }
    }

    /// <summary>
    /// Skips records up to the one with id 10, then steps over that record's 2-byte length field;
    /// the stream lands after that record only when its payload is empty.
    /// </summary>
    private void SkipToEndOfSection(RecordStream2 rd)
    {
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop == 10)
                break;
            datalen = rd.ReadUInt16(recorddata);
            rd.Skip(datalen);
        }
        rd.Skip(2);
    }

    /// <summary>
    /// Reads the length field and payload of the record whose id was just consumed, decrypting when
    /// rc4 is set. An empty record sets firstRecordData to null, so callers that index into it rely
    /// on the record having a payload.
    /// </summary>
    private int ReadRecordBody(RecordStream2 rd)
    {
        datalen = rd.ReadUInt16(recorddata);
        if (datalen == 0)
        {
            firstRecordData = null;
        }
        else
        {
            firstRecordData = new byte[datalen];
            rd.Read(firstRecordData);
            DecryptRecord(rd);
        }
        return datalen;
    }

    /// <summary>
    /// Works like the one-argument form, but decryption is optional and an empty record leaves
    /// firstRecordData holding the previous payload instead of null.
    /// </summary>
    private int ReadRecordBody(RecordStream2 rd, bool decrypt)
    {
        datalen = rd.ReadUInt16(recorddata);
        if (datalen != 0)
        {
            firstRecordData = new byte[datalen];
            rd.Read(firstRecordData);
            if (decrypt)
                DecryptRecord(rd);
        }
        return datalen;
    }

    /// <summary>
    /// Called right after the payload is read, so the stream position minus the payload length is
    /// the payload's own offset, which is passed to Decrypt; e.g. a 20-byte payload read up to
    /// position 1044 is decrypted as starting at 1024.
    /// </summary>
    private void DecryptRecord(RecordStream2 rd)
    {
        if (rc4 != null)
        {
            uint position = (uint)(rd.Position() - firstRecordData.Length);
            firstRecordData = rc4.Decrypt(firstRecordData, (ushort)0, (ushort)firstRecordData.Length, position);
        }
    }

    /// <summary>
    /// Reads the next id and passes it to the two-argument form.
    /// </summary>
    private void ReadRawRecord(RecordStream2 rd)
    {
        currentop = rd.ReadUInt16(recorddata);
        ReadRawRecord(rd, (int)currentop);
    }

    /// <summary>
    /// Leaves firstRecordData holding a complete record: 2-byte id, 2-byte length, then the
    /// payload. A record with id 2057 is read without decryption. An empty record becomes the
    /// 4-byte header alone, whose length bytes stay zero from array initialisation; on a
    /// little-endian machine, id 10 with no payload yields 0A 00 00 00.
    /// </summary>
    private void ReadRawRecord(RecordStream2 rd, int id)
    {
        if (id != 2057)
            ReadRecordBody(rd);
        else
            ReadRecordBody(rd, false);
        if (firstRecordData == null || firstRecordData.Length == 0)
        {
            firstRecordData = new byte[record_header_len];
            Array.Copy(BitConverter.GetBytes((ushort)id), 0, firstRecordData, 0, 2);
            return;
        }
        // Example: id 515 with a 14-byte payload becomes an 18-byte array with the id at 0, the
        // value 14 at 2 and the payload from 4.
        byte[] record = new byte[firstRecordData.Length + record_header_len];
        Array.Copy(BitConverter.GetBytes((ushort)id), 0, record, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)firstRecordData.Length), 0, record, 2, 2);
        Array.Copy(firstRecordData, 0, record, record_header_len, firstRecordData.Length);
        firstRecordData = record;
    }
    #endregion

    #region Read

    // Read section of BOFRecord
    private void ReadBOFRecord(RecordStream2 rd)
    {
        // Consumes the stream's opening record, id included; any id other than 2057, or a payload
        // whose byte 1 is not 6, throws. This payload is never decrypted.
        currentop = rd.ReadUInt16(recorddata);
        if (currentop != 2057)
            throw new Exception("");
        datalen = rd.ReadUInt16(recorddata);
        firstRecordData = new byte[datalen];
        rd.Read(firstRecordData);
        if (firstRecordData[1] != 6)
            throw new Exception("");
        m_formatType = Connection.Biff8;
    }

    ///Read global records from global section
    private void ReadGlobalSection(RecordStream2 rd)
    {
        // Dispatches on each record id until the one with id 10 ends the section; readers that
        // gather runs rewind the last peeked id, so the next loop turn reads it again.
        ReadBOFRecord(rd);
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            switch (currentop)
            {
                // Steps over the terminating record's length, then derives a default column width
                // from the workbook's digit width and padding. Example: MaxDigitWidth 7 and
                // CellPadding 5 give ((56+5)/8+1)*8 = (7+1)*8 = 64 pixels with integer division,
                // and (64-5)/7 ≈ 8.43 is applied to every sheet's grid.
                case 10:
                    {
                        rd.Skip(2);
                        int width = ((fWorkbook.MaxDigitWidth() * 8 + fWorkbook.CellPadding()) / 8 + 1) * 8;
                        double columnWidth = (double)(width - fWorkbook.CellPadding()) / (double)fWorkbook.MaxDigitWidth();
                        // Covers every sheet that ReadBoundSheets has added by this point.
                        for (int i = 0; i < fWorkbook.Count; i++)
                        {
                            CellGrid grid = fWorkbook.GetSheet(i).Grid();
                            grid.ApplyWidth(columnWidth);
                        }
                        return;
                    }
                case 23:
                    ReadExternSheet(rd);
                    break;
                case 24:
                    ReadNames(rd);
                    break;
                // The record is rejected as unsupported when bytes 0 and 1 are both zero or byte 4
                // is not 1; otherwise three 16-byte blocks are copied from offsets 6, 22 and 38,
                // ending at 54, to build rc4.
                case 47:
                    {
                        datalen = rd.ReadUInt16(recorddata);
                        firstRecordData = new byte[datalen];
                        rd.Read(firstRecordData);
                        if (firstRecordData[0] == 0 && firstRecordData[1] == 0)
                            throw new RecordException(ErrorCode.UnsupportedEncryption, "");
                        if (firstRecordData[4] != 1)
                            throw new RecordException(ErrorCode.UnsupportedEncryption, "");
                        byte[] salt = new byte[16];
                        byte[] verifier = new byte[16];
                        byte[] verifierHash = new byte[16];
                        Array.Copy(firstRecordData, 6, salt, 0, 16);
                        Array.Copy(firstRecordData, 22, verifier, 0, 16);
                        Array.Copy(firstRecordData, 38, verifierHash, 0, 16);
                        // The configured password is used when one is set, and construction is
                        // still attempted when none is. Any exception from building the decryptor
                        // or handing it to the workbook becomes InvalidPassword; from here on,
                        // ReadRecordBody decrypts every payload.
                        try
                        {
                            if (fContext.Settings().Password() != null && fContext.Settings().Password() != "")
                                rc4 = new CredentialInfo(fContext.Settings().Password(), salt, verifier, verifierHash);
                            else
                                rc4 = new CredentialInfo("", salt, verifier, verifierHash);
                            fWorkbook.SetEncryption(rc4);
                        }
                        catch
                        {
                            if (fContext.Settings().Password() != null && fContext.Settings().Password() != "")
                                throw new RecordException(ErrorCode.InvalidPassword, "");
                            throw new RecordException(ErrorCode.InvalidPassword, "");
                        }
                        break;
                    }
                case 49:
                    ReadFonts(rd);
                    break;
                case 61:
                    ReadWindow1(rd);
                    break;
                case 133:
                    ReadBoundSheets(rd);
                    break;
                case 146:
                    ReadPalette(rd);
                    break;
                case 224:
                    ReadExtendedFormats(rd);
                    break;
                case 252:
                    ReadSharedStrings(rd);
                    break;
                case 430:
                    ReadSupBook(rd);
                    break;
                case 659:
                    ReadStyles(rd);
                    break;
                case 1054:
                    ReadFormats(rd);
                    break;
                // Records without a handler in the globals are skipped by their length.
                default:
                    datalen = rd.ReadUInt16(recorddata);
                    rd.Skip(datalen);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a run of consecutive 1054 records: each payload becomes a StringRecord in the
    /// number-format list, and the workbook's maximum format index rises to the largest 16-bit
    /// index at offset 0 (indexes 164, 170, 165 leave it at 170 if it was lower). The do-while
    /// relies on the dispatcher having consumed the first id, and the final non-matching id is
    /// rewound.
    /// </summary>
    private void ReadFormats(RecordStream2 rd)
    {
        do
        {
            ReadRecordBody(rd);
            StringRecord format = new StringRecord();
            format.Parse(firstRecordData);
            fWorkbook.NumberFormats().Add(format);
            ushort index = BitConverter.ToUInt16(firstRecordData, 0);
            if (index > fWorkbook.MaxFormatIndex())
                fWorkbook.SetMaxFormatIndex(index);
            currentop = rd.ReadUInt16(recorddata);
        }
        while (currentop == 1054);
        rd.Skip(-2);
    }

    /// <summary>
    /// Buffers the raw payloads of a run of 224 records in file order, starting a new list on each
    /// call; ReadBoundSheets parses them after the fonts.
    /// </summary>
    private void ReadExtendedFormats(RecordStream2 rd)
    {
        xfRecords = new ArrayList();
        ReadRecordBody(rd);
        xfRecords.Add(firstRecordData);
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 224)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            xfRecords.Add(firstRecordData);
        }
    }

    /// <summary>
    /// Parses one buffered payload and appends the resulting format to the workbook's list.
    /// </summary>
    private void AddExtendedFormat(byte[] data)
    {
        CellStyle5 format = new CellStyle5(fWorkbook);
        format.Parse(data);
        fWorkbook.ExtendedFormats().AddFormat(format);
    }

    /// <summary>
    /// Decodes the sheet-list payload that ReadBoundSheets has already read and decrypted into
    /// firstRecordData. Byte 4 is the visibility, byte 5 selects the kind, byte 7 flags a 16-bit
    /// name, and the name runs from byte 8 to the end. Any exception, such as from a payload
    /// shorter than 8 bytes, becomes CorruptedFile.
    /// </summary>
    private void ReadBoundSheet(RecordStream2 rd)
    {
        try
        {
            string name;
            int index;
            // An 8-bit name is widened by putting each byte in the low half of a UTF-16 unit, so
            // the buffer is twice the Length-8 name bytes; e.g. bytes 0x53 0x31 become "S1".
            if (firstRecordData[7] == 0)
            {
                byte[] chars = new byte[2 * firstRecordData.Length - 16];
                for (int i = 0; i < firstRecordData.Length - 8; i++)
                {
                    chars[2 * i] = firstRecordData[8 + i];
                }
                name = Encoding.Unicode.GetString(chars);
                index = fWorkbook.AddSheet(name);
                // Byte 5 values 0, 2 and 6 map to worksheet, chart and module; every other value
                // becomes a macro sheet.
                if (firstRecordData[5] == 0)
                    fWorkbook.GetSheet(index).SetKind(SheetKind.Worksheet);
                else if (firstRecordData[5] == 2)
                    fWorkbook.GetSheet(index).SetKind(SheetKind.Chart);
                else if (firstRecordData[5] == 6)
                    fWorkbook.GetSheet(index).SetKind(SheetKind.Module);
                else
                    fWorkbook.GetSheet(index).SetKind(SheetKind.MacroSheet);
            }
            else
            {
                name = Encoding.Unicode.GetString(firstRecordData, 8, firstRecordData.Length - 8);
                index = fWorkbook.AddSheet(name);
                // In the 16-bit branch, 6 has no module case and becomes a macro sheet like any
                // value other than 0 and 2.
                if (firstRecordData[5] == 0)
                    fWorkbook.GetSheet(index).SetKind(SheetKind.Worksheet);
                else if (firstRecordData[5] == 2)
                    fWorkbook.GetSheet(index).SetKind(SheetKind.Chart);
                else
                    fWorkbook.GetSheet(index).SetKind(SheetKind.MacroSheet);
            }
            fWorkbook.GetSheet(index).SetVisibility(firstRecordData[4]);
        }
        catch
        {
            throw new RecordException(ErrorCode.CorruptedFile, "");
        }
    }

    /// <summary>
    /// Collects the 252 payload and every immediately following 60 payload, then parses them
    /// together, because SheetLinker receives the whole list rather than one record at a time; the
    /// id that ends the run is rewound.
    /// </summary>
    private void ReadSharedStrings(RecordStream2 rd)
    {
        ArrayList records = new ArrayList();
        ReadRecordBody(rd);
        records.Add(firstRecordData);
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 60)
                break;
            ReadRecordBody(rd);
            records.Add(firstRecordData);
        }
        rd.Skip(-2);
        SheetLinker.ParseSharedStrings(records, fWorkbook);
    }

    /// <summary>
    /// Replaces the extern-sheet table with this record's entries: a 16-bit count at offset 0, then
    /// 6-byte entries of book, first sheet and last sheet starting at offset 2.
    /// </summary>
    private void ReadExternSheet(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort count = BitConverter.ToUInt16(firstRecordData, 0);
        fWorkbook.ExternSheets().Clear();
        // When count*6+2 fits in 8224 bytes, all entries are read straight from this payload; e.g.
        // 100 entries need 602 bytes.
        if (count * 6 + 2 <= 8224)
        {
            for (int i = 0; i < count; i++)
            {
                ushort book = BitConverter.ToUInt16(firstRecordData, 6 * i + 2);
                ushort firstSheet = BitConverter.ToUInt16(firstRecordData, 6 * i + 4);
                ushort lastSheet = BitConverter.ToUInt16(firstRecordData, 6 * i + 6);
                fWorkbook.ExternSheets().Add(book, firstSheet, lastSheet);
            }
            return;
        }
        // Otherwise this payload yields as many whole entries as it holds, and the rest come from
        // following 60 records whose entries start at offset 0; e.g. count 1500 needs 9002 bytes,
        // and a first payload of 8224 bytes gives (8224-2)/6 = 1370 entries. The first non-60 id
        // ends the loop and is rewound.
        int entries = (firstRecordData.Length - 2) / 6;
        for (int i = 0; i < entries; i++)
        {
            ushort book = BitConverter.ToUInt16(firstRecordData, 6 * i + 2);
            ushort firstSheet = BitConverter.ToUInt16(firstRecordData, 6 * i + 4);
            ushort lastSheet = BitConverter.ToUInt16(firstRecordData, 6 * i + 6);
            fWorkbook.ExternSheets().Add(book, firstSheet, lastSheet);
        }
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 60)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            entries = firstRecordData.Length / 6;
            for (int i = 0; i < entries; i++)
            {
                ushort book = BitConverter.ToUInt16(firstRecordData, 6 * i);
                ushort firstSheet = BitConverter.ToUInt16(firstRecordData, 6 * i + 2);
                ushort lastSheet = BitConverter.ToUInt16(firstRecordData, 6 * i + 4);
                fWorkbook.ExternSheets().Add(book, firstSheet, lastSheet);
            }
        }
    }

    /// <summary>
    /// Builds one PathValue for a supporting-book record, attaches the following 35 records as its
    /// names and the 89 records after those as cached values, then appends it to the reference
    /// list, creating that list on first use.
    /// </summary>
    private void ReadSupBook(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        if (fWorkbook.References() == null)
            fWorkbook.SetReferences(new DefinedNameCollection());
        PathValue book = new PathValue();
        // A 4-byte payload with bytes 2-3 equal to 1, 4 gets kind Internal and stores its future
        // position in the reference list as the self-reference index, taken before the book is
        // added. Bytes 0, 2, 3 equal to 1, 1, 58 give AddIn, and any other 4-byte payload keeps
        // the default kind.
        if (firstRecordData.Length == 4)
        {
            if (firstRecordData[2] == 1 && firstRecordData[3] == 4)
            {
                book.Kind(ReferenceKind3.Internal);
                fWorkbook.SetSelfReferenceIndex(fWorkbook.References().Count);
            }
            else if (firstRecordData[0] == 1 && firstRecordData[2] == 1 && firstRecordData[3] == 58)
            {
                book.Kind(ReferenceKind3.AddIn);
            }
        }
        else
        {
            // A sheet count of 0 at offset 0 gives kind Dde and any other count External. The book
            // path follows as a 16-bit character count, a flag byte (1 for 16-bit characters) and
            // the characters; e.g. count 5 with flag 0 reads 5 bytes and moves offset from 2 to
            // 10.
            int sheetCount = BitConverter.ToUInt16(firstRecordData, 0);
            book.Kind(sheetCount == 0 ? ReferenceKind3.Dde : ReferenceKind3.External);
            int offset = 2;
            int length = BitConverter.ToUInt16(firstRecordData, offset);
            if (firstRecordData[offset + 2] != 1)
            {
                book.Value(Encoding.ASCII.GetString(firstRecordData, offset + 3, length));
                offset += 3 + length;
            }
            else
            {
                book.Value(Encoding.Unicode.GetString(firstRecordData, offset + 3, length * 2));
                offset += 3 + length * 2;
            }
            // Each sheet name uses the same layout. When offset reaches datalen with names still
            // to read, the next 60 record supplies the rest and offset restarts at 0, and datalen
            // then holds that record's length. If no continuation follows, the loop stops and the
            // remaining array slots stay null.
            if (sheetCount != 0)
            {
                string[] sheetNames = new string[sheetCount];
                for (int i = 0; i < sheetCount; i++)
                {
                    length = BitConverter.ToUInt16(firstRecordData, offset);
                    if (firstRecordData[offset + 2] != 1)
                    {
                        sheetNames[i] = Encoding.ASCII.GetString(firstRecordData, offset + 3, length);
                        offset += 3 + length;
                    }
                    else
                    {
                        sheetNames[i] = Encoding.Unicode.GetString(firstRecordData, offset + 3, length * 2);
                        offset += 3 + length * 2;
                    }
                    if (offset >= datalen && i != sheetCount - 1)
                    {
                        currentop = rd.ReadUInt16(recorddata);
                        if (currentop != 60)
                        {
                            rd.Skip(-2);
                            break;
                        }
                        ReadRecordBody(rd);
                        offset = 0;
                    }
                }
                book.Segments(sheetNames);
            }
        }
        // Each following 35 record adds a name: options at 0, a 32-bit value at 2, the name length
        // at 6, a 16-bit flag at 7 and the name from 8, with any bytes after the name kept as its
        // formula. Example: a 3-character 8-bit name in a 15-byte payload ends at 11 and leaves a
        // 4-byte formula.
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 35)
                break;
            ReadRecordBody(rd);
            DefinedName name = new DefinedName(book);
            name.SetOptions(BitConverter.ToUInt16(firstRecordData, 0));
            name.SetExtraData(BitConverter.ToInt32(firstRecordData, 2));
            int position = 8;
            if (firstRecordData[7] != 0)
            {
                name.SetName(Encoding.Unicode.GetString(firstRecordData, 8, firstRecordData[6] * 2));
                position += firstRecordData[6] * 2;
            }
            else
            {
                name.SetName(Encoding.ASCII.GetString(firstRecordData, 8, (int)firstRecordData[6]));
                position += firstRecordData[6];
            }
            if (firstRecordData.Length - position > 0)
            {
                byte[] formula = new byte[firstRecordData.Length - position];
                Array.Copy(firstRecordData, position, formula, 0, formula.Length);
                name.SetFormula(formula);
            }
            // A Dde book whose first name record is exactly 9 bytes long is reclassified as Ole.
            if (book.Kind() == ReferenceKind3.Dde && book.Entries().Count == 0 && firstRecordData.Length == 9)
                book.Kind(ReferenceKind3.Ole);
            book.Entries().Add(name);
        }
        // Rewinds the id that ended the name run; the book joins the reference list only after all
        // its names are attached.
        rd.Skip(-2);
        fWorkbook.References().AddName(book);
        // Every immediately following 89 record is read as a cache block for this book.
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 89)
            {
                rd.Skip(-2);
                return;
            }
            ReadExternalCache(rd, book);
        }
    }

    /// <summary>
    /// Reads one 89 record, with the row count at 0 and the sheet index at 2, then up to that many
    /// 90 or 60 records, storing each cached value under the sheet node for that index. A zero row
    /// count returns before the node is created, and any other id is rewound and ends the whole
    /// cache.
    /// </summary>
    private void ReadExternalCache(RecordStream2 rd, PathValue book)
    {
        ReadRecordBody(rd);
        int rowCount = BitConverter.ToUInt16(firstRecordData, 0);
        int sheetIndex = BitConverter.ToUInt16(firstRecordData, 2);
        if (rowCount == 0)
            return;
        EntryCollection2 sheet = book.EnsureNode(sheetIndex);
        for (int i = 0; i < rowCount; i++)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 90 && currentop != 60)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            // Each row record gives the last column in byte 0, the first in byte 1, the row at 2
            // and values from offset 4; e.g. bytes 5 and 2 cover columns 2 to 5.
            int firstColumn = firstRecordData[1];
            int lastColumn = firstRecordData[0];
            int row = BitConverter.ToUInt16(firstRecordData, 2);
            ValueRow values = sheet.GetOrAddEntry(row);
            int offset = 4;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // A payload used up before the last column continues in a following 60 record,
                // read from offset 0.
                if (offset >= firstRecordData.Length)
                {
                    currentop = rd.ReadUInt16(recorddata);
                    if (currentop != 60)
                    {
                        rd.Skip(-2);
                        break;
                    }
                    ReadRecordBody(rd);
                    offset = 0;
                }
                // A non-string value needs 9 bytes, so when fewer remain the leftover bytes are
                // joined with the next 60 payload and the value is read whole. Example: offset 16
                // in a 20-byte payload leaves 4 bytes, and a 30-byte continuation gives a 34-byte
                // buffer read from offset 0.
                if (firstRecordData[offset] != 2 && offset + 9 > firstRecordData.Length)
                {
                    byte[] rest = firstRecordData;
                    currentop = rd.ReadUInt16(recorddata);
                    if (currentop != 60)
                    {
                        rd.Skip(-2);
                        break;
                    }
                    ReadRecordBody(rd);
                    byte[] next = firstRecordData;
                    firstRecordData = new byte[next.Length + rest.Length - offset];
                    Array.Copy(rest, offset, firstRecordData, 0, rest.Length - offset);
                    Array.Copy(next, 0, firstRecordData, rest.Length - offset, next.Length);
                    offset = 0;
                }
                // Type 0 is an empty slot, 1 a double at +1, 2 a string (length at +1, flag at +3,
                // characters from +4), 4 a boolean that is true when byte +1 equals 1, and 16 an
                // error mapped by RecordCodeLookup; 3 and unknown types end the cache. Non-string
                // values advance 9 bytes, and strings advance 4 plus their byte length.
                byte type = firstRecordData[offset];
                switch (type)
                {
                    case 0:
                        offset += 9;
                        break;
                    case 1:
                        values.SetValue(column, BitConverter.ToDouble(firstRecordData, offset + 1));
                        offset += 9;
                        break;
                    case 2:
                        {
                            int length = BitConverter.ToUInt16(firstRecordData, offset + 1);
                            if (firstRecordData[offset + 3] != 0)
                            {
                                values.SetValue(column, Encoding.Unicode.GetString(firstRecordData, offset + 4, length * 2));
                                offset += 4 + length * 2;
                            }
                            else
                            {
                                values.SetValue(column, Encoding.ASCII.GetString(firstRecordData, offset + 4, length));
                                offset += 4 + length;
                            }
                            break;
                        }
                    case 3:
                        return;
                    case 4:
                        values.SetValue(column, firstRecordData[offset + 1] == 1);
                        offset += 9;
                        break;
                    case 16:
                        values.SetValue(column, RecordCodeLookup.ByteToRecordKind(firstRecordData[offset + 1]));
                        offset += 9;
                        break;
                    default:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Buffers the payloads of a run of 659 records; unlike the font and format buffers, this list
    /// is created only once, so later runs append to it.
    /// </summary>
    private void ReadStyles(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        if (styleRecords == null)
            styleRecords = new ArrayList();
        styleRecords.Add(firstRecordData);
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 659)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            styleRecords.Add(firstRecordData);
        }
    }

    /// <summary>
    /// Runs when the first sheet-list record is reached. It turns the buffered fonts, extended
    /// formats and styles into model objects in that order, since AddStyle looks formats up by
    /// index, then lets the workbook finish its styles and drops the font and format buffers. Both
    /// buffers must have been filled earlier in the globals.
    /// </summary>
    private void ReadBoundSheets(RecordStream2 rd)
    {
        for (int i = 0; i < fontRecords.Count; i++)
        {
            byte[] font = (byte[])fontRecords[i];
            AddFont(font);
        }
        fontRecords = null;
        for (int i = 0; i < xfRecords.Count; i++)
        {
            byte[] format = (byte[])xfRecords[i];
            AddExtendedFormat(format);
        }
        if (styleRecords != null)
        {
            for (int i = 0; i < styleRecords.Count; i++)
            {
                byte[] style = (byte[])styleRecords[i];
                AddStyle(style);
            }
        }
        fWorkbook.FinishStyles();
        xfRecords = null;
        // The dispatcher has already consumed the first id, so each turn starts at the length
        // field and reads the next id at its end, rewinding the first id that is not 133.
        while (true)
        {
            datalen = rd.ReadUInt16(recorddata);
            firstRecordData = new byte[datalen];
            rd.Read(firstRecordData);
            // The first four payload bytes stay as read and only the rest is decrypted, with the
            // offset of payload byte 4 as the position; e.g. a 14-byte payload ending at stream
            // position 300 starts at 286, so bytes 4 to 13 decrypt from 290.
            if (rc4 != null)
            {
                uint position = (uint)(rd.Position() - firstRecordData.Length + 4L);
                byte[] plain = rc4.Decrypt(firstRecordData, (ushort)4, (ushort)(firstRecordData.Length - 4), position);
                Array.Copy(plain, 0, firstRecordData, 4, plain.Length);
            }
            ReadBoundSheet(rd);
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 133)
            {
                rd.Skip(-2);
                return;
            }
        }
    }

    /// <summary>
    /// Bit 15 of the 16-bit field at offset 0 marks a built-in style, and the low 12 bits give the
    /// extended-format index; e.g. 0x800F is built-in and refers to format 15. Built-in names come
    /// from the identifier in byte 2, with identifiers 1 and 2 appending the number in byte 3. A
    /// user style whose byte 2 is 0 is ignored; otherwise its name starts at byte 5 and is 16-bit
    /// when byte 4 is nonzero.
    /// </summary>
    private void AddStyle(byte[] data)
    {
        int index = BitConverter.ToUInt16(data, 0);
        int builtIn = index & 0x8000;
        index &= 0xFFF;
        string name = "";
        if (builtIn != 0)
        {
            switch (data[2])
            {
                case 0:
                    name = "";
                    break;
                case 1:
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
            if (data[2] == 0)
                return;
            if (data[4] != 0)
            {
                name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
            }
            else
            {
                // Widened the same way as 8-bit sheet names, starting at byte 5.
                byte[] chars = new byte[2 * data.Length - 10];
                for (int i = 0; i < data.Length - 5; i++)
                {
                    chars[2 * i] = data[i + 5];
                }
                name = Encoding.Unicode.GetString(chars);
            }
        }
        // Only a non-empty name puts the format into the style list and names it.
        if (name != null && name != "")
        {
            CellStyle5 style = fWorkbook.ExtendedFormats().GetFormat(index);
            fWorkbook.Styles().Add(style);
            style.SetName(name);
        }
    }

    /// <summary>
    /// Buffers the payloads of a run of 49 records, replacing any earlier buffer; ReadBoundSheets
    /// parses them.
    /// </summary>
    private void ReadFonts(RecordStream2 rd)
    {
        fontRecords = new ArrayList();
        ReadRecordBody(rd);
        fontRecords.Add(firstRecordData);
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 49)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            fontRecords.Add(firstRecordData);
        }
    }

    /// <summary>
    /// Font indexes skip 4: the first four fonts get 0 to 3 and each later one its list position
    /// plus one, so the fifth font (count 4) is numbered 5 and the sixth 6.
    /// </summary>
    private void AddFont(byte[] data)
    {
        CellData3 font = new CellData3(fWorkbook, null, false);
        font.Parse(data);
        if (fWorkbook.Fonts().Count <= 3)
            font.SetIndex(fWorkbook.Fonts().Count);
        else
            font.SetIndex(fWorkbook.Fonts().Count + 1);
        fWorkbook.Fonts().Add(font);
    }

    /// <summary>
    /// Takes display settings from the window payload: bits 8, 16 and 32 of byte 8 switch the
    /// horizontal scroll bar, the vertical scroll bar and the sheet tabs, and the 16-bit values at
    /// 10 and 12 give the active sheet and first visible tab. Example: options 0x38 turn all three
    /// on.
    /// </summary>
    private void ReadWindow1(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        byte options = firstRecordData[8];
        fWorkbook.Context().Settings().SetShowHorizontalScrollBar((options & 8) != 0);
        fWorkbook.Context().Settings().SetShowVerticalScrollBar((options & 16) != 0);
        fWorkbook.Context().Settings().SetShowTabs((options & 32) != 0);
        fWorkbook.SetActiveSheetIndex((int)BitConverter.ToUInt16(firstRecordData, 10));
        fWorkbook.SetFirstVisibleSheet((int)BitConverter.ToUInt16(firstRecordData, 12));
    }

    /// <summary>
    /// Adds the current record and each immediately following 24 record as a name, rewinding the
    /// first other id.
    /// </summary>
    private void ReadNames(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        AddName();
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 24)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            AddName();
        }
    }

    /// <summary>
    /// Parses firstRecordData, so it must follow a ReadRecordBody of a 24 record. Every parsed name
    /// is added to the workbook, a null text stops there, and some names also update the page setup
    /// of the sheet that SheetIndex refers to.
    /// </summary>
    private void AddName()
    {
        Formula3 name = new Formula3(fWorkbook);
        name.Parse(firstRecordData);
        fWorkbook.Names().Add(name, false);
        string text = name.Name();
        if (text == null)
            return;
        string first;
        string second;
        if (text == "")
        {
            // SheetIndex is 1-based and values of 0 or less refer to no sheet, so index 3 updates
            // GetSheet(2); macro names are never applied. Only the first area becomes the print
            // area, and the modified flag is reset right after it is set.
            if (name.SheetIndex() <= 0 || name.IsMacro())
                return;
            FormulaEvaluator3.ParseAreas(name, true, out first, out second);
            fWorkbook.GetSheet(name.SheetIndex() - 1).PageSetup().SetPrintArea(first);
            fWorkbook.GetSheet(name.SheetIndex() - 1).PageSetup().SetPrintAreaModified(false);
            return;
        }
        if (text == "")
        {
            if (name.SheetIndex() <= 0 || name.IsMacro())
                return;
            FormulaEvaluator3.ParseAreas(name, false, out first, out second);
            fWorkbook.GetSheet(name.SheetIndex() - 1).PageSetup().SetPrintTitleRows(first);
            fWorkbook.GetSheet(name.SheetIndex() - 1).PageSetup().SetPrintTitleColumns(second);
            fWorkbook.GetSheet(name.SheetIndex() - 1).PageSetup().SetPrintTitlesModified(false);
        }
    }

    /// <summary>
    /// Reads a 16-bit count and that many 4-byte colours from offset 2, putting colour i into
    /// palette slot i+8; e.g. a count of 56 fills slots 8 to 63.
    /// </summary>
    private void ReadPalette(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort count = BitConverter.ToUInt16(firstRecordData, 0);
        for (int i = 0; i < count; i++)
        {
            int color = BitConverter.ToInt32(firstRecordData, 4 * i + 2);
            fWorkbook.Palette().SetColor(color, i + 8);
        }
    }

    ///Read the cell records of every selected sheet
    private void ReadSheets(RecordStream2 rd)
    {
        // Walks the sheet list in order and consumes one substream per sheet, so substreams must
        // follow in the same order as the sheet-list records; a sheet that is not selected is
        // still skipped over to keep the stream aligned.
        for (int i = 0; i < fWorkbook.Count; i++)
        {
            // Without options every sheet is selected. When SheetNames is set it overrides
            // SheetIndexes and is compared case-insensitively through ToUpper, and with neither
            // list set every sheet is selected; e.g. SheetNames {"data"} selects a sheet named
            // "Data" whatever SheetIndexes holds.
            bool selected = false;
            if (fOptions == null)
            {
                selected = true;
            }
            else if (fOptions.SheetNames == null)
            {
                if (fOptions.SheetIndexes == null)
                {
                    selected = true;
                }
                else
                {
                    for (int j = 0; j < fOptions.SheetIndexes.Length; j++)
                    {
                        if (i == fOptions.SheetIndexes[j])
                        {
                            selected = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < fOptions.SheetNames.Length; j++)
                {
                    if (fWorkbook.GetSheet(i).Name().ToUpper() == fOptions.SheetNames[j].ToUpper())
                    {
                        selected = true;
                        break;
                    }
                }
            }
            if (!selected)
            {
                SkipSubstream(rd);
                continue;
            }
            fActiveSheet = fWorkbook.GetSheet(i);
            fCells = fActiveSheet.Grid();
            // Non-chart sheets are read record by record. A chart sheet is relabelled as a
            // worksheet, and its substream is skipped through the first record with id 10 without
            // reading any cells.
            if (fActiveSheet.Kind() != SheetKind.Chart)
            {
                ReadSheetCells(rd);
                continue;
            }
            fActiveSheet.SetKind(SheetKind.Worksheet);
            currentop = rd.ReadUInt16(recorddata);
            while (currentop != 10)
            {
                datalen = rd.ReadUInt16(recorddata);
                rd.Skip(datalen);
                currentop = rd.ReadUInt16(recorddata);
            }
            rd.Skip(2);
        }
    }

    /// <summary>
    /// Skips one substream, nested ones included, starting at its 2057 record: each 2057 raises
    /// depth and each 10 lowers it, and the method returns when depth is back to 0. Example: 2057,
    /// 2057, 10, 10 returns after the second 10. Only the length field of a 10 record is skipped,
    /// so its payload is taken to be empty.
    /// </summary>
    private void SkipSubstream(RecordStream2 rd)
    {
        int depth = 0;
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            ushort id = currentop;
            if (id == 10)
            {
                rd.Skip(2);
                depth--;
                if (depth == 0)
                    return;
            }
            else if (id == 2057)
            {
                datalen = rd.ReadUInt16(recorddata);
                rd.Skip(datalen);
                depth++;
            }
            else
            {
                datalen = rd.ReadUInt16(recorddata);
                rd.Skip(datalen);
            }
        }
    }

    /// <summary>
    /// Dispatches each record of a selected sheet's substream to its reader until id 10, whose
    /// length field is skipped before returning; the opening 2057 record and unhandled ids are
    /// skipped by their length.
    /// </summary>
    private void ReadSheetCells(RecordStream2 rd)
    {
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            switch (currentop)
            {
                case 6:
                case 1030:
                    // With no options, or when ReadFormulas is set, formula records keep their
                    // formula bytes; otherwise only the cached result is stored.
                    if (fOptions == null || fOptions.ReadFormulas())
                        ReadFormula(rd);
                    else
                        ReadFormulaValue(rd);
                    break;
                case 10:
                    rd.Skip(2);
                    return;
                case 85:
                    ReadDefaultColumnWidth(rd);
                    break;
                case 125:
                    ReadColumnInfo(rd);
                    break;
                case 189:
                    ReadMulRk(rd);
                    break;
                case 190:
                    ReadMulBlank(rd);
                    break;
                case 236:
                    SkipDrawing(rd);
                    break;
                case 253:
                    ReadLabelSst(rd);
                    break;
                case 513:
                    ReadBlank(rd);
                    break;
                case 515:
                    ReadNumber(rd);
                    break;
                case 517:
                    ReadBoolErr(rd);
                    break;
                case 520:
                    ReadRow(rd);
                    break;
                case 549:
                    ReadDefaultRowHeight(rd);
                    break;
                case 574:
                    ReadWindow2(rd);
                    break;
                case 638:
                    ReadRk(rd);
                    break;
                default:
                    datalen = rd.ReadUInt16(recorddata);
                    rd.Skip(datalen);
                    break;
            }
        }
    }

    /// <summary>
    /// Skips the drawing record and peeks at the next id, rewinding it unless it is 93. A 93 record
    /// whose byte 4 is not 5 ends the step. Otherwise the next record is examined: a non-2057
    /// record is skipped whole, while for a 2057 record 18 bytes (length field plus 16 payload
    /// bytes) are skipped and then everything through the next id-10 record.
    /// </summary>
    private void SkipDrawing(RecordStream2 rd)
    {
        datalen = rd.ReadUInt16(recorddata);
        rd.Skip(datalen);
        currentop = rd.ReadUInt16(recorddata);
        if (currentop != 93)
        {
            rd.Skip(-2);
            return;
        }
        ReadRecordBody(rd);
        if (firstRecordData[4] != 5)
            return;
        currentop = rd.ReadUInt16(recorddata);
        if (currentop != 2057)
        {
            datalen = rd.ReadUInt16(recorddata);
            rd.Skip(datalen);
            return;
        }
        rd.Skip(18);
        while (true)
        {
            currentop = rd.ReadUInt16(recorddata);
            if (currentop == 10)
            {
                rd.Skip(2);
                return;
            }
            datalen = rd.ReadUInt16(recorddata);
            rd.Skip(datalen);
        }
    }

    /// <summary>
    /// Stores a formula cell's cached result instead of its formula; row, column and format index
    /// are at 0, 2 and 4, and the 8-byte result is at 6. When bytes 12 and 13 are both 255, byte 6
    /// chooses: 0 leaves the value null, 1 is a boolean from byte 8, 2 an error from byte 8 and 3
    /// empty, while other types fall back to the double. An exact 0 result uses the shared boxed
    /// zero.
    /// </summary>
    private void ReadFormulaValue(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        firstRecordData[14] |= 2;
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        ushort column = BitConverter.ToUInt16(firstRecordData, 2);
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        object value = null;
        if (firstRecordData[12] == 255 && firstRecordData[13] == 255)
        {
            switch (firstRecordData[6])
            {
                case 0:
                    break;
                case 1:
                    if (firstRecordData[8] == 0)
                        value = AmPmMarkers.BoxedFalse;
                    else
                        value = AmPmMarkers.BoxedTrue;
                    break;
                case 2:
                    value = RecordCodeLookup.ByteToRecordName(firstRecordData[8]);
                    break;
                case 3:
                    value = null;
                    break;
                default:
                    {
                        double number = BitConverter.ToDouble(firstRecordData, 6);
                        if (number == 0d)
                            value = AmPmMarkers.BoxedZero;
                        else
                            value = number;
                        break;
                    }
            }
        }
        else
        {
            double number = BitConverter.ToDouble(firstRecordData, 6);
            if (number == 0d)
                value = AmPmMarkers.BoxedZero;
            else
                value = number;
        }
        cell.SetValue(value);
        // The record after the formula may carry its text result: either 519 directly, or 545 or
        // 1212 followed by 519. The 545 or 1212 record itself is skipped, and any id that does not
        // fit is rewound.
        currentop = rd.ReadUInt16(recorddata);
        ushort next = currentop;
        string text;
        if (next == 519)
        {
            ReadRecordBody(rd);
            // The text payload has a 16-bit length at 0, a flag at 2 and characters from 3 to the
            // end; a nonzero flag means UTF-16, otherwise each byte is widened to one UTF-16 unit.
            if (firstRecordData[2] != 0)
            {
                text = Encoding.Unicode.GetString(firstRecordData, 3, firstRecordData.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * firstRecordData.Length - 6];
                for (int i = 0; i < firstRecordData.Length - 3; i++)
                {
                    chars[2 * i] = firstRecordData[i + 3];
                }
                text = Encoding.Unicode.GetString(chars);
            }
            cell.SetText(text);
            return;
        }
        if (next == 545 || next == 1212)
        {
            datalen = rd.ReadUInt16(recorddata);
            rd.Skip(datalen);
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 519)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            if (firstRecordData[2] != 0)
                text = Encoding.Unicode.GetString(firstRecordData, 3, firstRecordData.Length - 3);
            else
                text = Encoding.ASCII.GetString(firstRecordData, 3, firstRecordData.Length - 3);
            cell.SetText(text);
            return;
        }
        rd.Skip(-2);
    }

    /// <summary>
    /// Creates or fetches the cell at the row and column at offsets 0 and 2, applies the format
    /// index at 4 and hands the whole payload to the cell with the current format type. It then
    /// attaches any following records: a 519 text result, a 545 array formula optionally followed
    /// by 519, or a 1212 shared formula followed by 519 or 545. Any other next id is rewound for
    /// the dispatcher.
    /// </summary>
    private void ReadFormula(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        ushort column = BitConverter.ToUInt16(firstRecordData, 2);
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        cell.SetFormulaData(firstRecordData, m_formatType);
        currentop = rd.ReadUInt16(recorddata);
        ushort next = currentop;
        string text;
        if (next == 519)
        {
            ReadRecordBody(rd);
            if (firstRecordData[2] != 0)
                text = Encoding.Unicode.GetString(firstRecordData, 3, firstRecordData.Length - 3);
            else
                text = TextDecoder.Decode(firstRecordData, 3, firstRecordData.Length - 3);
            cell.SetValue(text);
            return;
        }
        if (next == 545)
        {
            ReadArrayFormula(cell, rd);
            currentop = rd.ReadUInt16(recorddata);
            if (currentop != 519)
            {
                rd.Skip(-2);
                return;
            }
            ReadRecordBody(rd);
            if (firstRecordData[2] != 0)
                text = Encoding.Unicode.GetString(firstRecordData, 3, firstRecordData.Length - 3);
            else
                text = Encoding.ASCII.GetString(firstRecordData, 3, firstRecordData.Length - 3);
            cell.SetValue(text);
            return;
        }
        if (next == 1212)
        {
            ReadSharedFormula(cell, rd);
            currentop = rd.ReadUInt16(recorddata);
            ushort following = currentop;
            if (following == 519)
            {
                ReadRecordBody(rd);
                if (firstRecordData[2] != 0)
                {
                    text = Encoding.Unicode.GetString(firstRecordData, 3, firstRecordData.Length - 3);
                }
                else
                {
                    byte[] chars = new byte[2 * firstRecordData.Length - 6];
                    for (int i = 0; i < firstRecordData.Length - 3; i++)
                    {
                        chars[2 * i] = firstRecordData[i + 3];
                    }
                    text = Encoding.Unicode.GetString(chars);
                }
                cell.SetValue(text);
                return;
            }
            if (following == 545)
            {
                ReadArrayFormula(cell, rd);
                return;
            }
            rd.Skip(-2);
            return;
        }
        rd.Skip(-2);
    }

    /// <summary>
    /// Reads the range record that follows: first and last row as 16-bit values at 0 and 2, first
    /// and last column as bytes 4 and 5, and formula tokens from offset 12; e.g. datalen 20 leaves
    /// 8 token bytes. The block is stored as the cell's shared formula with the array flag true,
    /// and the cell's formula is marked as an array formula.
    /// </summary>
    private void ReadArrayFormula(CellValue8 cell, RecordStream2 rd)
    {
        ReadRecordBody(rd);
        CellRange4 range = default(CellRange4);
        range.FirstRow = BitConverter.ToUInt16(firstRecordData, 0);
        range.LastRow = BitConverter.ToUInt16(firstRecordData, 2);
        range.FirstColumn = firstRecordData[4];
        range.LastColumn = firstRecordData[5];
        byte[] tokens = new byte[datalen - 12];
        Array.Copy(firstRecordData, 12, tokens, 0, tokens.Length);
        cell.SetSharedFormula(new BlobBuffer(range, true, tokens));
        cell.Formula().SetArrayFormula(true);
    }

    /// <summary>
    /// Uses the same layout as ReadArrayFormula, but the tokens start at offset 8 and the block is
    /// flagged as not an array; e.g. datalen 18 leaves 10 token bytes.
    /// </summary>
    private void ReadSharedFormula(CellValue8 cell, RecordStream2 rd)
    {
        ReadRecordBody(rd);
        CellRange4 range = default(CellRange4);
        range.FirstRow = BitConverter.ToUInt16(firstRecordData, 0);
        range.LastRow = BitConverter.ToUInt16(firstRecordData, 2);
        range.FirstColumn = firstRecordData[4];
        range.LastColumn = firstRecordData[5];
        byte[] tokens = new byte[datalen - 8];
        Array.Copy(firstRecordData, 8, tokens, 0, tokens.Length);
        cell.SetSharedFormula(new BlobBuffer(range, false, tokens));
    }

    /// <summary>
    /// Byte 6 holds the value and byte 7 tells whether it is an error: a nonzero byte 7 stores the
    /// error that RecordCodeLookup maps byte 6 to, otherwise any nonzero byte 6 means true. The
    /// column is the single byte at 2.
    /// </summary>
    private void ReadBoolErr(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte column = firstRecordData[2];
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        byte value = firstRecordData[6];
        byte isError = firstRecordData[7];
        if (isError != 0)
        {
            CellValue8 errorCell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
            errorCell.SetStatus((int)xf);
            errorCell.SetValue(RecordCodeLookup.ByteToRecordName(value));
            return;
        }
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        bool flag;
        if (value != 0)
            flag = true;
        else
            flag = false;
        cell.SetBoolean(flag);
    }

    /// <summary>
    /// A blank cell gets only its format index; no value is set.
    /// </summary>
    private void ReadBlank(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte column = firstRecordData[2];
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
    }

    /// <summary>
    /// The payload holds the row at 0, the first column as byte 2, one 16-bit format index per cell
    /// from offset 4 and a final 2-byte field, so the cell count is Length/2 - 3; e.g. a 12-byte
    /// payload covers 3 cells at firstColumn, firstColumn+1 and firstColumn+2.
    /// </summary>
    private void ReadMulBlank(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte firstColumn = firstRecordData[2];
        for (int i = 0; i < firstRecordData.Length / 2 - 3; i++)
        {
            ushort xf = BitConverter.ToUInt16(firstRecordData, 4 + 2 * i);
            CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, firstColumn + i, false, false, false);
            cell.SetStatus((int)xf);
        }
    }

    /// <summary>
    /// Stores the double at offset 6 as the cell's number.
    /// </summary>
    private void ReadNumber(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte column = firstRecordData[2];
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        double value = BitConverter.ToDouble(firstRecordData, 6);
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        cell.SetNumber(value);
    }

    /// <summary>
    /// Decodes a 32-bit RK value from offset 6. With bit 1 clear, the value with its two low bits
    /// cleared becomes the upper 32 bits of a double whose lower half is zero, so 0x3FF00000 gives
    /// 1.0. With bit 1 set, the value shifted right by two is an integer, the arithmetic shift
    /// keeping negatives negative, so 502 gives 125. Bit 0 then divides by 100, so 503 gives 1.25.
    /// </summary>
    private void ReadRk(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte column = firstRecordData[2];
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        int rk = BitConverter.ToInt32(firstRecordData, 6);
        double value = 0d;
        if ((rk & 2) == 0)
        {
            int bits = rk - (rk & 3);
            byte[] buffer = new byte[8];
            // The four bytes go to positions 4 to 7 of a zeroed buffer, which on a little-endian
            // machine are the high half of the double.
            Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
            value = BitConverter.ToDouble(buffer, 0);
        }
        else
        {
            value = rk >> 2;
        }
        if ((rk & 1) != 0)
            value /= 100d;
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        cell.SetNumber(value);
    }

    /// <summary>
    /// Decodes one RK value per 6-byte entry (16-bit format index, 32-bit RK) from offset 4 using
    /// ReadRk's rules, for consecutive columns starting at the first column at offset 2, and stores
    /// each through SetRkNumber. Row plus first column (4 bytes) and a final 2-byte field make up
    /// the rest, so the count is (datalen-6)/6; e.g. datalen 24 gives 3 cells.
    /// </summary>
    private void ReadMulRk(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        ushort firstColumn = BitConverter.ToUInt16(firstRecordData, 2);
        int count = (datalen - 6) / 6;
        for (int i = 0; i < count; i++)
        {
            ushort xf = BitConverter.ToUInt16(firstRecordData, 4 + 6 * i);
            int rk = BitConverter.ToInt32(firstRecordData, 6 + 6 * i);
            double value = 0d;
            if ((rk & 2) == 0)
            {
                int bits = rk - (rk & 3);
                byte[] buffer = new byte[8];
                Array.Copy(BitConverter.GetBytes(bits), 0, buffer, 4, 4);
                value = BitConverter.ToDouble(buffer, 0);
            }
            else
            {
                value = rk >> 2;
            }
            if ((rk & 1) != 0)
                value /= 100d;
            CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, firstColumn + i, false, false, false);
            cell.SetStatus((int)xf);
            cell.SetRkNumber(value);
        }
    }

    /// <summary>
    /// The 32-bit value at 6 is a position in the shared-string list built by ReadSharedStrings,
    /// and the grid's shared-string list assigns that entry to the cell.
    /// </summary>
    private void ReadLabelSst(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte column = firstRecordData[2];
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        int index = BitConverter.ToInt32(firstRecordData, 6);
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        fCells.SharedStrings().Assign(cell, index);
    }

    /// <summary>
    /// Reads a cell with inline text: the length at 6, a flag at 8 that is nonzero for UTF-16, and
    /// the characters from 9; e.g. length 4 with flag 1 reads 8 bytes.
    /// </summary>
    private void ReadLabel(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        byte column = firstRecordData[2];
        ushort xf = BitConverter.ToUInt16(firstRecordData, 4);
        int length = BitConverter.ToUInt16(firstRecordData, 6);
        string text;
        if (firstRecordData[8] != 0)
            text = Encoding.Unicode.GetString(firstRecordData, 9, length * 2);
        else
            text = TextDecoder.Decode(firstRecordData, 9, length);
        CellValue8 cell = fCells.Records().GetOrCreateCell((int)row, (int)column, false, false, false);
        cell.SetStatus((int)xf);
        cell.SetText(text);
    }

    /// <summary>
    /// Sets a row's height and options: the 16-bit height at 6 is used only when its bit 15 is
    /// clear, otherwise the grid's standard height is kept. The options word at 12 is adjusted by
    /// the steps below before it is stored.
    /// </summary>
    private void ReadRow(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort row = BitConverter.ToUInt16(firstRecordData, 0);
        ushort height = (ushort)fCells.StandardHeight();
        if ((firstRecordData[7] & 0x80) == 0)
            height = BitConverter.ToUInt16(firstRecordData, 6);
        CellInfo4 info = fCells.Records().GetOrCreateRow((int)row, false, false);
        info.SetHeight(height);
        uint options = BitConverter.ToUInt32(firstRecordData, 12);
        // A nonzero top nibble is moved down to bits 12-15 and cleared from the top, so 0x10000100
        // becomes 0x00001100.
        if ((options & 0xF0000000u) != 0u)
            options = (options & 0xF0000000u) >> 16 | options & 0x0FFFFFFFu;
        // When bit 8 is clear, the low four bits are cleared and bit 8 is set; e.g. 0x00000003
        // becomes 0x00000100.
        if ((options & 0x100u) == 0u)
        {
            options &= 0xFFFFFFF0u;
            options |= 0x100u;
        }
        // When bits 16-27 are all zero, 15 is written into bits 16-19 (0xF0000); a zero height
        // also sets bit 5 (0x20).
        if ((options & 0x0FFF0000u) == 0u)
            options |= 0xF0000u;
        if (height == 0)
            options |= 0x20u;
        info.SetOptions((int)options);
        // The largest row outline level seen so far is kept on the grid through
        // SetColumnOutlineLevel.
        if (info.OutlineLevel() > fCells.ColumnOutlineLevel())
            fCells.SetColumnOutlineLevel(info.OutlineLevel());
    }

    /// <summary>
    /// Reads the option byte at 0 and the height at 2, then peeks at the next id: the grid takes
    /// both values only when that id is not 128. The peeked id is rewound either way, so the
    /// dispatcher reads it next.
    /// </summary>
    private void ReadDefaultRowHeight(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        byte options = firstRecordData[0];
        ushort height = BitConverter.ToUInt16(firstRecordData, 2);
        ushort next = rd.ReadUInt16(recorddata);
        if (next != 128)
        {
            fCells.SetOptionFlags(options);
            fCells.DefaultRowHeight = height;
        }
        rd.Skip(-2);
    }

    /// <summary>
    /// A default of 8 characters leaves the grid width alone. Any other value becomes pixels at 8
    /// per character, then a width of pixels/12 below 12 pixels and (pixels-5)/7 otherwise; e.g. 10
    /// characters give 80 pixels and 75/7 ≈ 10.71, while 1 character gives 8/12 ≈ 0.67.
    /// </summary>
    private void ReadDefaultColumnWidth(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort characters = BitConverter.ToUInt16(firstRecordData, 0);
        if (characters != 8)
        {
            int pixels = characters * 8;
            double width = 0d;
            if (pixels < 12)
                width = pixels / 12d;
            else
                width = (pixels - 5) / 7d;
            fCells.ApplyWidth(width);
        }
        // If the next record is 512 it is read and its payload is discarded; any other id is
        // rewound.
        currentop = rd.ReadUInt16(recorddata);
        if (currentop != 512)
        {
            rd.Skip(-2);
            return;
        }
        ReadRecordBody(rd);
    }

    /// <summary>
    /// Applies the whole payload to every column from the first (offset 0) to the last (offset 2),
    /// creating column entries as needed. Columns above 255 end the loop, so a range of 250 to 300
    /// touches only 250 to 255, and a first column above the last changes nothing. The largest
    /// outline level seen is kept on the grid through SetRowOutlineLevel.
    /// </summary>
    private void ReadColumnInfo(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        ushort firstColumn = BitConverter.ToUInt16(firstRecordData, 0);
        ushort lastColumn = BitConverter.ToUInt16(firstRecordData, 2);
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            if (column > 255)
                return;
            BlockInfo info = fCells.Cells().GetOrCreate(column);
            info.Parse(firstRecordData);
            if (info.OutlineLevel() > fCells.RowOutlineLevel())
                fCells.SetRowOutlineLevel(info.OutlineLevel());
        }
    }

    /// <summary>
    /// Sets the sheet's view: the low 10 bits of the options at 0 (mask 1023), page-break preview
    /// when bit 3 of byte 1 (bit 11 of the options) is set, the top row at 2, the left column from
    /// byte 4 and the grid-line colour from byte 6.
    /// </summary>
    private void ReadWindow2(RecordStream2 rd)
    {
        ReadRecordBody(rd);
        fActiveSheet.SetWindowOptions((ushort)(BitConverter.ToUInt16(firstRecordData, 0) & 1023));
        if ((firstRecordData[1] & 8) != 0)
            fActiveSheet.SetViewMode(CellType2.PageBreakPreview);
        fActiveSheet.SetTopRow((int)BitConverter.ToUInt16(firstRecordData, 2));
        fActiveSheet.SetLeftColumn(firstRecordData[4] & 255);
        fActiveSheet.SetGridLineColor((int)firstRecordData[6]);
        // A record of 10 bytes or less stops here; otherwise nonzero 16-bit values at 10 and 12 go
        // to zoom slots 1 and 0, and a zero keeps that slot's existing level.
        if (datalen <= 10)
            return;
        int zoom = BitConverter.ToUInt16(firstRecordData, 10);
        if (zoom != 0)
            fActiveSheet.ZoomLevels()[1] = zoom;
        zoom = BitConverter.ToUInt16(firstRecordData, 12);
        if (zoom != 0)
            fActiveSheet.ZoomLevels()[0] = zoom;
    }
    #endregion
}
