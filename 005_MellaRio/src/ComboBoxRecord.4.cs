/*
 * Reads and writes the list-box data sub-record of an Excel 97-2003 object, holding an optional
 * linked formula, item and column counts, option flags, extra linked data for combo boxes and
 * per-item selection flags. ParseData walks the raw bytes in a fixed order and fills the private
 * fields, which the properties expose or decode bit by bit. GetRecordSize and WriteRecordData
 * rebuild the same layout from those fields, so both must change together with ParseData. A record
 * parsed without the options block is marked by anan and stays in that short form when written.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal partial class ComboBoxRecord : ObjRecordBase, ICloneable
{
    public byte[] RawData
    {
        get
        {
            return anaf;
        }
        set
        {
            anaf = value;
        }
    }

    /// <summary>
    /// Reads and writes bit 3 of the byte at index 10 of the raw copy, so RawData must already hold
    /// at least 11 bytes.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return BiffRecordRaw.GetBit(anaf, 10, 3);
        }
        set
        {
            BiffRecordRaw.SetBit(anaf, 10, value, 3);
        }
    }

    public int ItemCount
    {
        get
        {
            return anag;
        }
        set
        {
            // When multiple selection is on, the flag array is resized to the new count, keeping
            // the first min(old, new) flags; going from 5 to 3 items keeps flags 0 to 2, and going
            // up adds false entries.
            if (value == anag)
                return;

            if (anam != null)
            {
                bool[] arrb = anam;
                this.anam = new bool[value];
                Buffer.BlockCopy(arrb, 0, this.anam, 0, Math.Min(arrb.Length, value));
            }

            anag = value;
        }
    }

    public Ptg[] Formula
    {
        get
        {
            return anah;
        }
        set
        {
            anah = value;
        }
    }

    public int ColumnCount
    {
        get
        {
            return anai;
        }
        set
        {
            anai = value;
        }
    }

    public int Options
    {
        get
        {
            return anaj;
        }
        set
        {
            anaj = value;
        }
    }

    public int ExtraOptions
    {
        get
        {
            return anak;
        }
        set
        {
            anak = value;
        }
    }

    public LinkedFormulaData LinkedData
    {
        get
        {
            return anal;
        }
    }

    public bool IsDropDownVisible
    {
        get
        {
            return (anaj & 1) != 0;
        }
        set
        {
            anaj = value ? (anaj | 1) : (anaj & ~ 0x1);
        }
    }

    public ExcelComboType ComboType
    {
        get
        {
            if (!IsDropDownVisible)
            {
                return ExcelComboType.Regular;
            }
            // The combo type sits in bits 8 to 15 of the options, and it is reported only while
            // bit 0 is set; otherwise the result is Regular whatever those bits hold.
            return (ExcelComboType)((anaj & 65280) >> 8);
        }
        set
        {
            // Setting type 2 clears bits 8 to 15, stores 0x200 there and then sets bit 0, because
            // any type other than Regular needs the drop-down bit on.
            int shiftedType = (int)value << 8;
            anaj &= ~ 65280;
            anaj |= shiftedType;
            IsDropDownVisible = value != ExcelComboType.Regular;
        }
    }

    public bool IsFiltered
    {
        get
        {
            return (anaj & 8) != 0;
        }
        set
        {
            if (value)
                anaj |= 8;
            else
                anaj &= ~ 8;
        }
    }

    public ExcelListSelectionType SelectionType
    {
        get
        {
            // The selection type is held in bits 4 and 5 of the options.
            return (ExcelListSelectionType)((anaj & 48) >> 4);
        }
        set
        {
            if (value == SelectionType)
                return;

            int shiftedType = (int)value << 4;
            anaj &= ~ 48;
            anaj |= shiftedType;

            // Switching to a multiple type allocates a new all-false array of ItemCount flags,
            // dropping earlier selections, and switching to Single drops the array so no selection
            // bytes are sized or written.
            if (value != ExcelListSelectionType.Single)
                anam = new bool[ItemCount];
            else
                anam = null;
        }
    }

    public bool AllowsMultipleSelection
    {
        get
        {
            return SelectionType != ExcelListSelectionType.Single;
        }
    }

    public ComboBoxRecord()
        : base(TObjSubRecordType.ftLbsData)
    {

        anal = new LinkedFormulaData();
        // Set the otComboBox as the default
        this.anao = TObjType.otComboBox;
    }

    public ComboBoxRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType A_0, ushort A_1, byte[] A_2)
        : base(A_0, A_1, A_2)
    {

        anal = new LinkedFormulaData();
        // Set the otComboBox as the default
        this.anao = TObjType.otComboBox;
    }

    /// <summary>
    /// The default object type is set first and then replaced by A_3, so ParseData sees the
    /// caller's type when it decides whether to read the combo-box linked data.
    /// </summary>
    public ComboBoxRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType A_0, ushort A_1, byte[] A_2, MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType A_3)
        : base(A_0)
    {

        anal = new LinkedFormulaData();
        // Set the otComboBox as the default
        this.anao = TObjType.otComboBox;
        fbz(A_1);
        anao = A_3;
        ParseData(A_2);
    }

    protected override void ParseData(byte[] data)
    {
        // The raw copy is what RawData and IsLocked work on, so it is taken before any field is
        // read.
        anaf = (byte[])data.Clone();
        int offset = 0;
        int formulaSize = BitConverter.ToInt16(data, offset);
        offset += 2;

        if (formulaSize > 0)
        {
            int tokensSize = BitConverter.ToInt16(data, offset);
            offset += 2;
            // This four-byte value is read only to step past it; the writer always puts zero
            // there.
            BitConverter.ToInt32(data, offset);
            offset += 4;
            // A token length that is negative or runs past the end of the data is rejected before
            // any copy is made.
            if (tokensSize < 0 || tokensSize > data.Length - offset)
            {
                RaiseDataError(data, offset);
            }
            byte[] tokens = new byte[tokensSize];
            Buffer.BlockCopy(anaf, offset, tokens, 0, tokensSize);
            anah = FormulaUtil.cnu(new ByteArrayDataProvider(tokens), tokensSize, ExcelVersion.Version97to2003);
            // Jumping to formulaSize + 2 skips the whole formula block, including any padding byte
            // after the tokens.
            offset = formulaSize + 2;
        }

        anag = BitConverter.ToInt16(data, offset);
        offset += 2;
        anai = BitConverter.ToInt16(data, offset);
        offset += 2;

        // Data ending right after the column count is the short form: the flag is set and the
        // options, extra options, linked data and selection are all left unread.
        if (offset >= data.Length)
        {
            anan = true;
            return;
        }

        anaj = BitConverter.ToInt16(data, offset);
        offset += 2;
        anak = BitConverter.ToInt16(data, offset);
        offset += 2;

        if (anao == TObjType.otComboBox)
        {
            offset = anal.aego(new ByteArrayDataProvider(data), offset);
        }

        // Selection flags follow only for list types other than Single, one byte per item.
        if (AllowsMultipleSelection)
        {
            ParseSelection(data, offset);
        }
    }

    private int ParseSelection(byte[] data, int offset)
    {
        if (anag < 0)
        {
            RaiseDataError(data, offset);
        }
        anam = new bool[anag];
        int i = 0;
        while (i < anag)
        {
            // If the data ends early, the remaining flags stay false rather than failing.
            if (offset >= data.Length)
            {
                break;
            }
            anam[i] = data[offset] != 0;
            i++;
            offset++;
        }
        return offset;
    }

    private void RaiseDataError(byte[] data, int offset)
    {
        // Always throws, so a bad length stops parsing instead of reading past the buffer.
        throw new Exception(RecordTableEnumerator.b("ഒಒಒတန\x0c铎츎昐\x0e뜐괒댐\x0f䬌ဎ毐\x0e峒ބ䬐\t８۰ݰྴ㸶㷴䳲㷰䓮", 15));
    }

    public override object Clone()
    {
        // The arrays and linked data are copied so the clone and the original do not share mutable
        // state.
        ComboBoxRecord record = (ComboBoxRecord)base.Clone();
        record.anaf = ArrayCloner.smi(anaf);
        record.anah = ArrayCloner.smi(anah);
        record.anal = anal.aegm();
        record.anam = ArrayCloner.smi(anam);
        return record;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        // The token size is padded to an even length and, when there is a formula, grows by eight
        // for the size, length and reserved fields.
        int num = DataValidationRecord.GetTokensSize(anah, ExcelVersion.Version97to2003, false);
        if (num % 2 != 0)
        {
            num++;
        }
        if (num > 0)
        {
            num += 8;
        }
        // The options block counts only when the record was not parsed in short form, matching the
        // early return in WriteRecordData.
        if (!anan)
        {
            num += 6;
        }
        num += 8;
        if (anao == TObjType.otComboBox)
        {
            num += anal.aegq();
        }
        if (anam != null)
        {
            num += anam.Length;
        }
        return num;
    }

    protected override void WriteRecordData(DataProvider dataProvider, int offset)
    {
        byte[] array = anah != null ? FormulaUtil.cnu(anah, ExcelVersion.Version97to2003) : new byte[0];
        int tokensSize = array.Length;
        // The formula block size covers the token length field, the four reserved bytes and the
        // tokens, rounded up to even; seven token bytes give 13, padded to 14.
        int num = tokensSize > 0 ? tokensSize + 2 + 4 : 0;
        bool flag = num % 2 != 0;
        if (flag)
        {
            num++;
        }

        dataProvider.WriteInt16(offset, (short)num);
        offset += 2;

        if (tokensSize > 0)
        {
            dataProvider.WriteInt16(offset, (short)tokensSize);
            offset += 2;
            dataProvider.WriteInt32(offset, 0);
            offset += 4;
            dataProvider.WriteBytes(offset, array);
            offset += tokensSize;
            if (flag)
            {
                // A single byte of value 240 fills the odd formula block out to even length.
                dataProvider.WriteByte(offset, 240);
                offset++;
            }
        }

        dataProvider.WriteInt16(offset, (short)anag);
        offset += 2;
        dataProvider.WriteInt16(offset, (short)anai);
        offset += 2;

        if (anan)
        {
            return;
        }

        dataProvider.WriteInt16(offset, (short)anaj);
        offset += 2;
        dataProvider.WriteInt16(offset, (short)anak);
        offset += 2;

        // For combo boxes the item count is handed to the linked data before it is written, and an
        // AutoFilter combo also passes 2 to aegm.
        if (anao == TObjType.otComboBox)
        {
            anal.aegn((short)anag);
            if (ComboType == ExcelComboType.AutoFilter)
            {
                anal.aegm((short)2);
            }
            anal.aegm(dataProvider, offset);
        }

        if (anam != null)
        {
            offset = WriteSelection(dataProvider, offset);
        }
    }

    private int WriteSelection(DataProvider dataProvider, int offset)
    {
        // Writes one byte per flag, 1 for selected and 0 otherwise, mirroring ParseSelection.
        int count = anam.Length;
        for (int i = 0; i < count; i++)
        {
            byte value = (byte)(anam[i] ? 1 : 0);
            dataProvider.WriteByte(offset, value);
            offset++;
        }
        return offset;
    }

    static ComboBoxRecord()
    {
        // Fills the static anae with a fixed 16-byte table once for the type.
        anae = new byte[16]
            {
            0,
            0,
            8,
            0,
            4,
            0,
            1,
            3,
            0,
            0,
            2,
            0,
            20,
            0,
            162,
            0
            };
    }
}
