// Repeats of members and classes that are built from other files, moved unchanged out of the files that held
// them beside other code, so that those files and the built copies no longer collide. Listed in Copies.props:
// not built.

// from ValueConverter3.3.cs: its private constructor and FormatFloat (built from ValueConverter3.4.cs)
internal partial class ValueConverter3
{
  private ValueConverter3()
  {
  }

  public static string FormatFloat(float value)
  {
    double number = value;
    return number.ToString(RecordTableEnumerator.b("", 8), CultureInfo.InvariantCulture);
  }

}

// from Md5Hasher.2.cs: its parameterless constructor (built from Md5Hasher.cs)
internal partial class Md5Hasher
{
	private Md5Hasher()
	{
	}
}

// from NamedPacket.2.cs: its constructor (built from NamedPacket.cs)
internal partial class NamedPacket : PacketBase
{
    internal NamedPacket()
    {
        SetRecordType((short)0x800);
    }
}

// from MellaRio.5.2.cs (built from UnexpectedRecordException.2.cs)
[System.Serializable]
internal partial class UnexpectedRecordException : System.ApplicationException {
    public UnexpectedRecordException(string A_0, System.Exception A_1) : base(A_0, A_1) {
    }

    private const string DefaultMessage = "Unexpected record.";

    private const string MessageFormat = "Unexpected record {0}.";
}

// from BiffRecords.2.cs (another version of the record built from ChartDropBarRecord.cs)
#region ChartDropBarRecord

/// <summary>
/// Represents the drop bar record of a chart.
/// </summary>
[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ChartDropBar)]
partial class ChartDropBarRecord : BiffRecordRaw, IRecordStorage
{
    #region Const
    private const int DEF_RECORD_SIZE = 2;
    #endregion

    #region Fields
    [BiffField(0, 2)]
    private UInt16 m_value;
    #endregion

    #region Properties
    /// <summary>
    /// Gets the drop bar value.
    /// </summary>
    public UInt16 GetDropBarValue()
    {
        return m_value;
    }

    /// <summary>
    /// Sets the drop bar value; values above 500 are rejected.
    /// </summary>
    public void SetDropBarValue(UInt16 value)
    {
        if ((value < 0) || (value > 500))
            throw new ArgumentOutOfRangeException();
        m_value = value;
    }
    #endregion
    #region Constructors
    /// <summary>
    /// Creates a new instance of ChartDropBarRecord
    /// </summary>
    public ChartDropBarRecord()
    {
    }

    /// <summary>
    /// Creates a new instance of ChartDropBarRecord and fills it from stream data.
    /// </summary>
    /// <param name="stream">Stream to read record from.</param>
    /// <param name="recordCode">Returns read record code.</param>
    public ChartDropBarRecord(Stream stream, out int recordCode)
        : base(stream, out recordCode)
    {
    }

    /// <summary>
    /// Creates a new instance of ChartDropBarRecord with default sizes.
    /// </summary>
    /// <param name="hotstoreSize">Length of hot data in bytes.</param>
    public ChartDropBarRecord(int hotstoreSize)
        : base(hotstoreSize)
    {
    }

    #endregion

    #region Methods
    /// <summary>
    /// Parses raw data read from stream.
    /// </summary>
    /// <param name="data">Data provider to read from.</param>
    /// <param name="offset">Data provider offset.</param>
    /// <param name="recordCode">Biff record code.</param>
    /// <param name="version">File version as MS Excel version.</param>
    public override void ParseStructure(DataProvider data, int offset,
        int recordCode, ExcelVersion version)
    {
        m_value = data.ReadUInt16(offset);
    }
    /// <summary>
    /// Writes or rewrites in internal storage.
    /// </summary>
    /// <param name="data">Data provider.</param>
    /// <param name="offset">Position in data provider.</param>
    /// <param name="version">Data version as MS Excel version number.</param>
    public override void InfillInternalData(DataProvider data, int offset,
        ExcelVersion version)
    {
        data.WriteUInt16(offset, m_value);
        m_iLength = DEF_RECORD_SIZE;
    }
    /// <summary>
    /// Gets record length in bytes.
    /// </summary>
    /// <param name="version">Excel version to get size for.</param>
    /// <returns>Record size.</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return DEF_RECORD_SIZE;
    }
    #endregion

    #region IRecordStorage Members

    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        return GetStoreSize(version);
    }

    #endregion

}
#endregion

// from RecordPatcher.21.cs: IsHighBitSet and IsBit6Set (built from RecordPatcher.Bits.cs)
internal partial class RecordPatcher
{
    internal static bool IsHighBitSet(byte h)
    {
        return (h & 0x80) != 0;
    }

    internal static bool IsBit6Set(byte h)
    {
        return (h & 0x40) != 0;
    }
}

// from RecordScanner.20.cs: IsBit7Set and IsBit6Set (built from RecordScanner.Bits.cs)
internal partial class RecordScanner
{
    internal static bool IsBit7Set(byte value)
    {
        return (value & 0x80) != 0;
    }

    internal static bool IsBit6Set(byte value)
    {
        return (value & 0x40) != 0;
    }
}
