/*
 * Holds a chart axis value-range record: five 8-byte doubles (minimum, maximum, major unit, minor
 * unit and crossing point) followed by a 16-bit option word. ParseStructure reads them from a
 * DataProvider in order, and InfillInternalData writes them back in the same order. Both keep the
 * raw word and its low eight bits, exposed as bool properties, in step. Every size member reports
 * the same fixed 42-byte length.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ChartValueRange)]
internal class ChartValueRangeRecord : BiffRecordRaw, IChartValueRecord, IRecordStorage
{
    #region Fields

    /// <summary>
    /// 0x2A is 42 bytes: five doubles at offsets 0, 8, 16, 24 and 32, plus the 2-byte word at 40.
    /// RecordLength, GetDataSize and GetStoreSize7 repeat the same literal, so a layout change must
    /// update all of them.
    /// </summary>
    public const int FixedDataSize = 0x2A;

    [FieldLayoutAttribute(0, 8, TFieldType.Float)]
    private double minimum;
    [FieldLayoutAttribute(8, 8, TFieldType.Float)]
    private double maximum;
    [FieldLayoutAttribute(16, 8, TFieldType.Float)]
    private double majorUnit;
    [FieldLayoutAttribute(24, 8, TFieldType.Float)]
    private double minorUnit;
    [FieldLayoutAttribute(32, 8, TFieldType.Float)]
    private double crossesAt;
    [FieldLayoutAttribute(40, 2)]
    private UInt16 flags;
    [FieldLayoutAttribute(40, 0, TFieldType.Bit)]
    private bool autoMinimum = true;
    [FieldLayoutAttribute(40, 1, TFieldType.Bit)]
    private bool autoMaximum = true;
    [FieldLayoutAttribute(40, 2, TFieldType.Bit)]
    private bool autoMajorUnit = true;
    [FieldLayoutAttribute(40, 3, TFieldType.Bit)]
    private bool autoMinorUnit = true;
    [FieldLayoutAttribute(40, 4, TFieldType.Bit)]
    private bool autoCrosses = true;
    [FieldLayoutAttribute(40, 5, TFieldType.Bit)]
    private bool logarithmic;
    [FieldLayoutAttribute(40, 6, TFieldType.Bit)]
    private bool reverseOrder;
    [FieldLayoutAttribute(40, 7, TFieldType.Bit)]
    private bool maxCross;

    #endregion

    #region Members

    public double Minimum
    {
        get { return minimum; }
        set { minimum = value; }
    }
    public double Maximum
    {
        get { return maximum; }
        set { maximum = value; }
    }
    public double MajorUnit
    {
        get { return majorUnit; }
        set { majorUnit = value; }
    }
    public double MinorUnit
    {
        get { return minorUnit; }
        set { minorUnit = value; }
    }
    public double CrossesAt
    {
        get { return crossesAt; }
        set { crossesAt = value; }
    }
    public UInt16 RawFlags
    {
        get { return flags; }
    }
    public bool AutoMinimum
    {
        get { return autoMinimum; }
        set { autoMinimum = value; }
    }
    public bool AutoMaximum
    {
        get { return autoMaximum; }
        set { autoMaximum = value; }
    }
    public bool AutoMajorUnit
    {
        get { return autoMajorUnit; }
        set { autoMajorUnit = value; }
    }
    public bool AutoMinorUnit
    {
        get { return autoMinorUnit; }
        set { autoMinorUnit = value; }
    }
    public bool AutoCrosses
    {
        get { return autoCrosses; }
        set { autoCrosses = value; }
    }
    public bool Logarithmic
    {
        get { return logarithmic; }
        set { logarithmic = value; }
    }

    public bool ReverseOrder
    {
        get {return reverseOrder; }
        set { reverseOrder = value; }
    }
    public bool MaxCross
    {
        get { return maxCross; }
        set { maxCross = value; }
    }

    public override int RecordLength
    {
        get { return 0x2A; }
    }

    public override int GetDataSize()
    {
        return 0x2A;
    }
    #endregion

    #region ctor

    public ChartValueRangeRecord():base()
    {
    }

    public ChartValueRangeRecord(System.IO.Stream additional, out int iPos)
        : base(additional, out iPos)
    {
    }

    public ChartValueRangeRecord(int size):base(size)
    {
    }

    #endregion

    #region Methods

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        minimum = provider.ReadDouble(offset);
        offset += 8;
        maximum = provider.ReadDouble(offset);
        offset += 8;
        majorUnit = provider.ReadDouble(offset);
        offset += 8;
        minorUnit = provider.ReadDouble(offset);
        offset += 8;
        crossesAt = provider.ReadDouble(offset);
        offset += 8;
        // After five 8-byte steps the offset is 40. The raw word is read first and each bit is
        // then read from the same position, so the bool fields match the word after parsing.
        flags = provider.ReadUInt16(offset);
        autoMinimum = provider.ReadBit(offset, 0);
        autoMaximum = provider.ReadBit(offset, 1);
        autoMajorUnit = provider.ReadBit(offset, 2);
        autoMinorUnit = provider.ReadBit(offset, 3);
        autoCrosses = provider.ReadBit(offset, 4);
        logarithmic = provider.ReadBit(offset, 5);
        reverseOrder = provider.ReadBit(offset, 6);
        maxCross = provider.ReadBit(offset, 7);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The stored length is set from the store size before any bytes are written.
        m_iLength = GetStoreSize(version);

        provider.WriteDouble(offset, minimum);
        offset += 8;
        provider.WriteDouble(offset, maximum);
        offset += 8;
        provider.WriteDouble(offset, majorUnit);
        offset += 8;
        provider.WriteDouble(offset, minorUnit);
        offset += 8;
        provider.WriteDouble(offset, crossesAt);
        offset += 8;
        // The raw word is written first and bits 0 to 7 are then overwritten from the bool fields.
        // The properties therefore win over the low byte of flags, and bits 8 to 15 are written as
        // last parsed.
        provider.WriteUInt16(offset, flags);
        provider.WriteBit(offset, autoMinimum, 0);
        provider.WriteBit(offset, autoMaximum, 1);
        provider.WriteBit(offset, autoMajorUnit, 2);
        provider.WriteBit(offset, autoMinorUnit, 3);
        provider.WriteBit(offset, autoCrosses, 4);
        provider.WriteBit(offset, logarithmic, 5);
        provider.WriteBit(offset, reverseOrder, 6);
        provider.WriteBit(offset, maxCross, 7);
    }
    public override int GetStoreSize7(ExcelVersion version)
    {
        return 0x2A;
    }
    #endregion
}
