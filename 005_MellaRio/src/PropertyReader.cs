internal partial class PropertyReader
{
    private WorkbookContext3 workbookContext;
    private ParseContext3 context;
    private ByteStreamReader reader;
    private Worksheet2 worksheet;
    private FileIndex fileIndex;
    private RecordTable6 recordTable;
    private int recordId;
    /// <summary>
    /// Holds the payload of the most recent record; every Read helper overwrites it through
    /// context.hrn before decoding, so it is not meaningful across records.
    /// </summary>
    private byte[] buffer;
    private int length;
    private bool firstFlag;
    private bool secondFlag;
    private RecordTable3 table;
    internal PropertyReader(ParseContext3 parseContext)
    {
        context = parseContext;
        workbookContext = parseContext.hrk;
        recordTable = parseContext.hrl;
    }
    /// <summary>
    /// Marks the root sheet as a chart sheet and attaches a fresh context to it. It then loops over
    /// records until the end id 130, sending known kinds to helpers and skipping the rest. The
    /// fields set before the loop are the state every helper reads, so they must be assigned first.
    /// </summary>
    internal void ReadProperties(FileIndex index, ByteStreamReader stream)
    {
        int id;
        fileIndex = index;
        worksheet = index.RootNode;
        table = worksheet.loi();
        worksheet.loa(SheetKind2.Chart);
        worksheet.lpe().amnx(new WorkbookContext2(worksheet));
        reader = stream;
        while (true)
        {
            recordId = reader.ReadCompressedInt();
            id = recordId;
            switch (id)
            {
                case 130:
                    // The end record's remaining byte is skipped, so the caller resumes at the
                    // next record.
                    reader.Skip(1L);
                    return;
                case 139:
                    ReadViews();
                    break;
                case 476:
                    ReadMargins();
                    break;
                case 479:
                    ReadHeaderFooter();
                    break;
                case 550:
                    // Records 550, 551, 552 and 562 each carry one sized string at offset 0,
                    // stored in a different part of the index.
                    buffer = context.hrn(reader);
                    index.FifthPart = BinarySerializer.ReadSizedString(buffer, 0);
                    break;
                case 551:
                    buffer = context.hrn(reader);
                    index.ThirdPart = BinarySerializer.ReadSizedString(buffer, 0);
                    break;
                case 552:
                    buffer = context.hrn(reader);
                    index.FourthPart = BinarySerializer.ReadSizedString(buffer, 0);
                    break;
                case 562:
                    buffer = context.hrn(reader);
                    index.SixthPart = BinarySerializer.ReadSizedString(buffer, 0);
                    break;
                case 651:
                    ReadTabColor();
                    break;
                case 652:
                    ReadPageSetup();
                    break;
                case 669:
                    ReadProtection();
                    break;
                default:
                    // Unknown kinds are passed over by reading their length and skipping that many
                    // bytes, so they never stop the loop.
                    length = reader.ReadVarLong();
                    reader.Skip((long)length);
                    break;
            }
        }
    }
    /// <summary>
    /// Decodes a colour at offset 2 and applies it only when it is neither default nor transparent.
    /// The sized string at offset 10 is applied in every case.
    /// </summary>
    private void ReadTabColor()
    {
        buffer = context.hrn(reader);
        bool isDefault = false;
        ColorValue color = BitCodec.abrs(buffer, 2, out isDefault);
        if (!isDefault && !color.Transparent())
        {
            worksheet.lod(color.GetColor(workbookContext));
        }
        worksheet.lod(BinarySerializer.ReadSizedString(buffer, 10));
    }
    /// <summary>
    /// Reads a nested view block that ends at id 142. For each 141 record it takes a flag from bit
    /// 0x1 of byte 0 and an int from offset 2, and it skips other kinds by length. A 140 record
    /// written after 142 falls to the caller's loop, which skips it as an unknown kind.
    /// </summary>
    private void ReadViews()
    {
        int id;
        // Skips the begin record's one remaining byte before the nested ids start.
        reader.Skip(1L);
        LayerSet layers = new LayerSet(worksheet);
        worksheet.loa(layers);
        while (true)
        {
            recordId = reader.ReadCompressedInt();
            id = recordId;
            if (id == 141)
            {
                buffer = context.hrn(reader);
                worksheet.lpe((buffer[0] & 1) != 0);
                worksheet.loa(System.BitConverter.ToInt32(buffer, 2));
            }
            else if (id == 142)
            {
                reader.Skip(1L);
                return;
            }
            else
            {
                length = reader.ReadVarLong();
                reader.Skip((long)length);
            }
        }
    }
    /// <summary>
    /// Takes a 16-bit value from offset 0. Bytes 2 and 6 are inverted, so a zero byte sets each
    /// option true.
    /// </summary>
    private void ReadProtection()
    {
        buffer = context.hrn(reader);
        SheetOptions2 options = worksheet.lny();
        options.qkl(System.BitConverter.ToUInt16(buffer, 0));
        options.qlm(buffer[2] == 0);
        options.qko(buffer[6] == 0);
    }
    /// <summary>
    /// Six doubles at 8-byte steps, offsets 0 to 40, go to six setters in a fixed order.
    /// </summary>
    private void ReadMargins()
    {
        buffer = context.hrn(reader);
        CellFormat11 format = worksheet.lpz();
        format.wgx(System.BitConverter.ToDouble(buffer, 0));
        format.whi(System.BitConverter.ToDouble(buffer, 8));
        format.whc(System.BitConverter.ToDouble(buffer, 16));
        format.whm(System.BitConverter.ToDouble(buffer, 24));
        format.wgy(System.BitConverter.ToDouble(buffer, 32));
        format.whe(System.BitConverter.ToDouble(buffer, 40));
    }
    /// <summary>
    /// Every choice comes from flag bits in byte 18. Example: 0x11 applies the ints at 0, 4 and 8,
    /// sets Landscape because 0x8 is clear and 0x1 is set, applies the short at offset 16, and
    /// leaves both trailing booleans false.
    /// </summary>
    private void ReadPageSetup()
    {
        buffer = context.hrn(reader);
        CellFormat11 format = worksheet.lpz();
        // When 0x2 is set, the three ints and the orientation are all left untouched.
        if ((buffer[18] & 2) == 0)
        {
            format.wgx((AlignmentKind)System.BitConverter.ToInt32(buffer, 0));
            format.wis(System.BitConverter.ToInt32(buffer, 4));
            format.why(System.BitConverter.ToInt32(buffer, 8));
            if ((buffer[18] & 8) == 0)
            {
                if ((buffer[18] & 1) != 0)
                {
                    format.wgx(HorizontalAlign2.Landscape);
                }
                else
                {
                    format.wgx(HorizontalAlign2.Portrait);
                }
            }
        }
        if ((buffer[18] & 16) != 0)
        {
            format.wid((int)System.BitConverter.ToInt16(buffer, 16));
            format.whe(false);
        }
        format.whi((buffer[18] & 4) != 0);
        format.whp((buffer[18] & 32) != 0);
    }
    /// <summary>
    /// Sets a byte from offset 0, then reads six strings in sequence from offset 2, with each read
    /// advancing offset. A non-empty string is split by TokenSplitter.ayot, and each non-null part
    /// goes with its index to the setter for that position.
    /// </summary>
    private void ReadHeaderFooter()
    {
        string[] parts;
        CellFormat11 format;
        int offset;
        string text;
        buffer = context.hrn(reader);
        format = worksheet.lpz();
        format.wgx(buffer[0]);
        offset = 2;
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "")
        {
            parts = TokenSplitter.ayot(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    format.whc(i, parts[i]);
                }
            }
        }
        // Empty strings are still read, so offset stays aligned for the strings after them; the
        // six setters follow the buffer order.
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "")
        {
            parts = TokenSplitter.ayot(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    format.whi(i, parts[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "")
        {
            parts = TokenSplitter.ayot(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    format.wgx(i, parts[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "")
        {
            parts = TokenSplitter.ayot(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    format.whe(i, parts[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "")
        {
            parts = TokenSplitter.ayot(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    format.wgy(i, parts[i]);
                }
            }
        }
        text = BinarySerializer.ReadString(buffer, ref offset);
        if (text != null && text != "")
        {
            parts = TokenSplitter.ayot(text);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] != null)
                {
                    format.wha(i, parts[i]);
                }
            }
        }
    }
}
