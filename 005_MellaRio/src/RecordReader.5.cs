/*
 * Parses the record stream of an external book and fills in an ExternalBook. Read loops over
 * record types and hands each known type to a handler. Some handlers (references and cells) run
 * their own inner loops until their end record and then return control to Read. Handlers read a
 * record's payload into the shared buffer through loader.ExtractPartBytes and decode fixed offsets
 * from it with BitConverter. Unknown types are skipped by length, and type 588 ends the whole
 * read.
 */
using System;
using System.Collections;
using System.IO;

internal partial class RecordReader
{
    private ExternalBook workbook;
    private RecordStream stream;
    private BinaryPackageReader loader;
    private int recordType;
    private int recordLength;
    /// <summary>
    /// Holds only the latest payload; every ExtractPartBytes call replaces it, so each handler
    /// decodes it right away.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Maps relationship ids to PartEntry objects; ReadDefinition looks ids up here to get their
    /// Target.
    /// </summary>
    private Hashtable relationships;

    internal RecordReader(BinaryPackageReader A_0, ExternalBook A_1)
    {
        this.loader = A_0;
        this.workbook = A_1;
    }

    /// <summary>
    /// Must be called after construction; it keeps the stream and relationship map in fields for
    /// the handlers and returns only when a 588 record is read.
    /// </summary>
    internal void Read(RecordStream A_0, Hashtable A_1)
    {
        this.stream = A_0;
        this.relationships = A_1;
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            int nType = this.recordType;
            switch (nType)
            {
                case 359:
                    this.ReadParts();
                    break;

                case 360:
                    this.ReadDefinition();
                    break;

                case 363:
                    this.ReadCells();
                    break;

                case 577:
                    this.ReadReferences();
                    break;

                case 588:
                    return;

                // Unknown types are skipped by reading their length and advancing past that many
                // bytes, so new record types do not stop the read.
                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Advance((long)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reached on type 577. Creates a reference named by the string at offset 0, adds it to the
    /// book's children, then reads sub-records until 587.
    /// </summary>
    private void ReadReferences()
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        SheetReference reference = new SheetReference(this.workbook);
        reference.SetName(BiffTextReader.ReadString(this.buffer, 0));
        this.workbook.Children().Add(reference);
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            int nType = this.recordType;
            switch (nType)
            {
                case 585:
                {
                    this.buffer = this.loader.ExtractPartBytes(this.stream);
                    // Payloads of 4 bytes or fewer are ignored and leave the data unset; longer
                    // ones are copied whole, starting at offset 0.
                    if (this.buffer.Length > 4)
                    {
                        int length = this.buffer.Length;
                        reference.SetData(new byte[length]);
                        int sourceIndex = 0;
                        Array.Copy(this.buffer, sourceIndex, reference.GetData(), 0, length);
                    }
                    break;
                }
                case 586:
                    this.buffer = this.loader.ExtractPartBytes(this.stream);
                    // Needs at least 6 bytes: a 16-bit flags value at offset 0 and a 32-bit sheet
                    // id at offset 2.
                    reference.SetFlags(BitConverter.ToUInt16(this.buffer, 0));
                    reference.SetSheetId(BitConverter.ToInt32(this.buffer, 2));
                    break;

                case 587:
                    // Moves one byte past the end record's type before returning to Read;
                    // ReadCells does the same for 364.
                    this.stream.Advance(1L);
                    return;

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Advance((long)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Reached on type 363. The int at offset 0 selects the cell cache, which is created if
    /// missing, and bit 0 of byte 4 sets the State attribute. Row and value records follow until
    /// 364.
    /// </summary>
    private void ReadCells()
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int nType = BitConverter.ToInt32(this.buffer, 0);
        bool flag = (this.buffer[4] & 1) != 0;
        BlockCache cache = this.workbook.GetOrCreateCell(nType);
        if (flag)
        {
            cache.Attributes().Set(AttributeKeys.State, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        // Value records are expected only after a 366 row record; until one arrives, page is null.
        PageCell page = null;
        while (true)
        {
            this.recordType = this.stream.ReadRecordType();
            switch (this.recordType)
            {
                case 364:
                    this.stream.Advance(1L);
                    return;

                case 366:
                {
                    this.buffer = this.loader.ExtractPartBytes(this.stream);
                    int nRow = BitConverter.ToInt32(this.buffer, 0);
                    page = cache.GetPage(nRow);
                    break;
                }
                case 367:
                    this.ReadBlank(page);
                    break;

                case 368:
                    this.ReadNumber(page);
                    break;

                case 369:
                    this.ReadBoolean(page);
                    break;

                case 370:
                    this.ReadError(page);
                    break;

                case 371:
                    this.ReadText(page);
                    break;

                default:
                    this.recordLength = this.stream.ReadRecordLength();
                    this.stream.Advance((long)this.recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Each value reader takes the cell position from the int at offset 0 and stores a value on the
    /// current page: null for blank.
    /// </summary>
    private void ReadBlank(PageCell A_0)
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int num = BitConverter.ToInt32(this.buffer, 0);
        A_0.WriteValue(num, null);
    }

    private void ReadNumber(PageCell A_0)
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int num = BitConverter.ToInt32(this.buffer, 0);
        // The double starts right after the 4-byte position, so this payload needs at least 12
        // bytes.
        double nValue = BitConverter.ToDouble(this.buffer, 4);
        A_0.WriteValue(num, nValue);
    }

    private void ReadBoolean(PageCell A_0)
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int num = BitConverter.ToInt32(this.buffer, 0);
        // Only a byte equal to 1 means true; 0, 2 or any other value gives false.
        bool flag = this.buffer[4] == 1;
        A_0.WriteValue(num, flag);
    }

    private void ReadError(PageCell A_0)
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int num = BitConverter.ToInt32(this.buffer, 0);
        byte nFormulaValue = this.buffer[4];
        ErrorValue errorValue = ClassifyFormat(nFormulaValue);
        A_0.WriteValue(num, errorValue);
    }

    /// <summary>
    /// Maps an error byte to an ErrorValue. Only 0, 7, 15, 23, 29, 36 and 42 have their own
    /// members; for example 7 gives DivisionByZero and 8 gives Unknown.
    /// </summary>
    internal static ErrorValue ClassifyFormat(byte A_0)
    {
        switch (A_0)
        {
            case 0:
                return ErrorValue.Null;

            case 7:
                return ErrorValue.DivisionByZero;

            case 15:
                return ErrorValue.Value;

            case 23:
                return ErrorValue.Reference;

            case 29:
                return ErrorValue.Name;

            case 36:
                return ErrorValue.Number;

            case 42:
                return ErrorValue.NotAvailable;

            default:
                return ErrorValue.Unknown;
        }
    }

    private void ReadText(PageCell A_0)
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int num = BitConverter.ToInt32(this.buffer, 0);
        string str = BiffTextReader.ReadString(this.buffer, 4);
        A_0.WriteValue(num, str);
    }

    private void ReadParts()
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int count = BitConverter.ToInt32(this.buffer, 0);
        int offset = 4;
        // Bounds the count by the bytes left after the 4-byte count, so a negative or oversized
        // count throws before the array is allocated. A 10-byte buffer allows at most 6 entries.
        if (count < 0 || count > this.buffer.Length - offset)
        {
            throw new InvalidDataException();
        }
        string[] values = new string[count];
        for (int index = 0; index < count; index++)
        {
            // ReadPrefixedString moves offset forward, so each string starts where the previous
            // one ended.
            values[index] = BiffTextReader.ReadPrefixedString(this.buffer, ref offset);
        }
        this.workbook.Parts(values);
    }

    /// <summary>
    /// Byte 0 selects the kind and byte 1 is skipped. Two prefixed strings follow from offset 2.
    /// Kinds 0 and 2 treat the first string as a relationship id, which must be a key in
    /// relationships. Kind 0 ignores the second string, and bytes other than 0, 1 or 2 set nothing.
    /// </summary>
    private void ReadDefinition()
    {
        this.buffer = this.loader.ExtractPartBytes(this.stream);
        int offset = 2;
        string str2 = BiffTextReader.ReadPrefixedString(this.buffer, ref offset);
        string str3 = BiffTextReader.ReadPrefixedString(this.buffer, ref offset);
        switch (this.buffer[0])
        {
            case 0:
                this.workbook.Kind(TokenKind2.RelativePath);
                // The id is replaced by its relationship target, which is normalized with
                // BorderKind3.Default and stored as the raw definition.
                str2 = ((PartEntry)this.relationships[str2]).Target;
                this.workbook.SetRawDefinition(ExternalBook.NormalizePath(str2, BorderKind3.Default));
                return;

            case 1:
                this.workbook.Kind(TokenKind2.Direct);
                this.workbook.SetDefinitionNormalized(str3, str2);
                return;

            case 2:
                this.workbook.Kind(TokenKind2.Related);
                str2 = ((PartEntry)this.relationships[str2]).Target;
                this.workbook.SetDefinitionNormalized(str3, str2);
                return;
        }
    }
}
