/// <summary>
/// A fixed 24-byte record of type 0xfb3 that holds six 32-bit integers. ParseData and WriteData
/// move them through EndianBinaryCodec at offsets 0, 4, 8, 12, 16 and 20, in field order. The
/// parameterless constructor sets version 1 and the defaults 1, 0, 0, 4, 0 and 0xf00. The parsing
/// constructor sets none of these itself. The properties read and write the fields with no checks.
/// </summary>
internal class PropertyBlockRecord : BinaryRecord
{
    internal const int PropertyBlockTypeId = 0xfb3;
    private int firstValue;
    private int secondValue;
    private int thirdValue;
    private int fourthValue;
    private int fifthValue;
    private int sixthValue;

    // constructors
    internal PropertyBlockRecord() : base()
    {
        this.RecordType = PropertyBlockTypeId;
        base.SetVersion(1);
        // These defaults apply only to a newly created record, not to one built from parsed data.
        firstValue = 1;
        secondValue = 0;
        thirdValue = 0;
        fourthValue = 4;
        fifthValue = 0;
        sixthValue = 0xf00;
    }
    
    internal PropertyBlockRecord(object owner, int rn_type, int rn_pos, int rn_size, byte[] rn_data) : base(owner, rn_type, rn_pos, rn_size, rn_data)
    {
    }

    // methods
    protected override void ParseData(byte[] data, int pos, int size)
    {
        // Reads 24 bytes starting at pos and does not use size, so data must hold at least pos +
        // 24 bytes.
        firstValue = EndianBinaryCodec.ReadInt32At(data, pos);
        secondValue = EndianBinaryCodec.ReadInt32At(data, pos + 4);
        thirdValue = EndianBinaryCodec.ReadInt32At(data, pos + 8);
        fourthValue = EndianBinaryCodec.ReadInt32At(data, pos + 12);
        fifthValue = EndianBinaryCodec.ReadInt32At(data, pos + 16);
        sixthValue = EndianBinaryCodec.ReadInt32At(data, pos + 20);
    }

    internal override int WriteData(int pos, byte[] rn_data)
    {
        // Uses the same order and offsets that ParseData reads, so the fields map one-to-one onto
        // the six slots. rn_data needs room up to pos + 24.
        EndianBinaryCodec.WriteInt32At(rn_data, pos, firstValue);
        EndianBinaryCodec.WriteInt32At(rn_data, pos + 4, secondValue);
        EndianBinaryCodec.WriteInt32At(rn_data, pos + 8, thirdValue);
        EndianBinaryCodec.WriteInt32At(rn_data, pos + 12, fourthValue);
        EndianBinaryCodec.WriteInt32At(rn_data, pos + 16, fifthValue);
        EndianBinaryCodec.WriteInt32At(rn_data, pos + 20, sixthValue);
            
        // Returns the fixed size rather than counting what was written; here both are 24.
        return this.GetDataSize();
    }
    
    internal override int GetDataSize()
    {
        // Six 4-byte integers: 6 × 4 = 24.
        return 24;
    }

    internal override int GetRecordType()
    {
        return PropertyBlockTypeId;
    }

    internal int FirstValue
    {
        get
        {
            return firstValue;
        }
        set
        {
            firstValue = value;
        }
    }
    
    internal int SecondValue
    {
        get
        {
            return secondValue;
        }
        set
        {
            secondValue = value;
        }
    }
    
    internal int ThirdValue
    {
        get
        {
            return thirdValue;
        }
        set
        {
            thirdValue = value;
        }
    }
    
    internal int FourthValue
    {
        get
        {
            return fourthValue;
        }
        set
        {
            fourthValue = value;
        }
    }
    
    internal int FifthValue
    {
        get
        {
            return fifthValue;
        }
        set
        {
            fifthValue = value;
        }
    }
    
    internal int SixthValue
    {
        get
        {
            return sixthValue;
        }
        set
        {
            sixthValue = value;
        }
    }
}
