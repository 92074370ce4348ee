using System;
using System.Globalization;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// RK class, that define RK record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.RK)]
internal partial class RkRecord : BiffValueBase, IValueHolder, IRecordText
{
    /// <summary>
    /// Creates an empty RK record.
    /// </summary>
    public RkRecord()
    {
    }

    /// <summary>
    /// Gets or sets the encoded RK number, stored in the record.
    /// </summary>
    /// <value></value>
    public int RawValue
    {
        get { return m_iValue; }
        set
        {
            m_iValue = value;

            m_bIsX100 = ((m_iValue & 0x1) == 0x01);
            m_bIsInteger = ((m_iValue & 0x2) == 0x02);
        }
    }

    /// <summary>
    /// Gets or sets double property of this record.
    /// </summary>
    /// <value></value>
    public double Value
    {
        get
        {
            long value = m_iValue >> 2;
            double res;
            if (IsInteger)
            {
                res = value;
            }
            else
            {
                res = NumericConverter.ReinterpretBits(value << 34);
            }

            if (IsScaled)
            {
                res /= 100;
            }

            return res;
        }
        set
        {
            SetValue(value);
        }
    }

    /// <summary>
    /// Gets the size of the record.
    /// </summary>
    public override int RecordSize
    {
        get { return 10; }
    }

    /// <summary>
    /// Gets the default size of the record.
    /// </summary>
    public override int DefaultSize
    {
        get { return 10; }
    }

    /// <summary>
    /// Gets the fixed size of the record.
    /// </summary>
    public override int FixedSize
    {
        get { return 10; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the stored value is an integer.
    /// </summary>
    /// <value></value>
    public bool IsInteger
    {
        get { return m_bIsInteger; }
        set { m_bIsInteger = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the stored value is multiplied by 100.
    /// </summary>
    /// <value></value>
    public bool IsScaled
    {
        get { return m_bIsX100; }
        set { m_bIsX100 = value; }
    }

    /// <summary>
    /// Reads the RK number from the data provider.
    /// </summary>
    /// <param name="provider">The data provider.</param>
    /// <param name="offset">The offset of the value.</param>
    /// <param name="version">The excel version.</param>
    protected override void ReadFrom(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iValue = provider.ReadInt32(offset);
        m_bIsInteger = provider.ReadBit(offset, 1);
        m_bIsX100 = provider.ReadBit(offset, 0);
    }

    /// <summary>
    /// Writes the RK number to the data provider.
    /// </summary>
    /// <param name="provider">The data provider.</param>
    /// <param name="offset">The offset of the value.</param>
    /// <param name="version">The excel version.</param>
    protected override void WriteTo(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, m_iValue);
        provider.WriteBit(offset, m_bIsInteger, 1);
        provider.WriteBit(offset, m_bIsX100, 0);
    }

    /// <summary>
    /// Gets number of bytes, that record occupies.
    /// </summary>
    /// <returns>Number of bytes, that record occupies</returns>
    public override int GetSize(ExcelVersion version)
    {
        int size = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    /// <summary>
    /// Sets RK number double value.
    /// </summary>
    /// <param name="strValue">The string value.</param>
    public void SetFromString(string strValue)
    {
        double value;
        if (double.TryParse(strValue, NumberStyles.Any, null, out value))
        {
            SetValue(value);
        }
    }

    /// <summary>
    /// sets number value.
    /// </summary>
    /// <param name="value">The double value.</param>
    public void SetValue(double value)
    {
        m_iValue = EncodeRk(value);
        m_bIsX100 = (m_iValue & 0x1) != 0;
        m_bIsInteger = (m_iValue & 0x02) != 0;
    }

    /// <summary>
    /// sets rk value.
    /// </summary>
    /// <param name="value">The value.</param>
    public void LoadRaw(int value)
    {
        m_iValue = value;
        m_bIsX100 = (m_iValue & 0x1) != 0;
        m_bIsInteger = (m_iValue & 0x02) != 0;
    }

    /// <summary>
    /// Loads the format index and the RK number from a pair.
    /// </summary>
    /// <param name="pair">The pair.</param>
    public void LoadPair(RkPair pair)
    {
        m_iXFIndex = pair.XFIndex;
        m_iValue = pair.RkNumber;
        m_bIsInteger = (m_iValue & 0x02) == 0x02;
        m_bIsX100 = (m_iValue & 0x1) == 0x1;
    }

    /// <summary>
    /// Creates a pair of the format index and the RK number.
    /// </summary>
    /// <returns></returns>
    public RkPair ToPair()
    {
        if (m_bIsX100)
        {
            m_iValue |= 0x1;
        }
        if (m_bIsInteger)
        {
            m_iValue |= 0x02;
        }
        return new RkPair(m_iXFIndex, m_iValue);
    }

    /// <summary>
    /// Gets the int32 as rk number.
    /// </summary>
    /// <param name="strValue">The string value.</param>
    /// <returns></returns>
    public static int ParseRk(string strValue)
    {
        if (strValue == null)
        {
            throw new ArgumentNullException("strValue");
        }

        double value;
        if (!double.TryParse(strValue, NumberStyles.Any, null, out value))
        {
            return int.MaxValue;
        }

        return EncodeRk(value);
    }

    /// <summary>
    /// Gets the int32 as rk number.
    /// </summary>
    /// <param name="value">The double value.</param>
    /// <returns>The RK number, or int.MaxValue when the value can't be stored as RK number.</returns>
    public static int EncodeRk(double value)
    {
        if (value > 536870912 || value < -536870912)
        {
            return int.MaxValue;
        }

        long multiValue = NumericConverter.ReinterpretBits(value);
        if ((multiValue & 0x3FFFFFFFF) == 0)
        {
            return GetIntRKFromLong(multiValue, false);
        }

        int noMultiValue = (int)Math.Round(value, 0);
        if (value - noMultiValue == 0 && noMultiValue > 0 && noMultiValue <= 1073741823)
        {
            return (noMultiValue << 2) | 0x2;
        }

        value *= 100;
        multiValue = NumericConverter.ReinterpretBits(value);
        if ((multiValue & 0x3FFFFFFFF) == 0)
        {
            return GetIntRKFromLong(multiValue, true);
        }

        return int.MaxValue;
    }

    /// <summary>
    /// Gets the double value of the RK number.
    /// </summary>
    /// <param name="maybeNumber">The RK number.</param>
    /// <returns></returns>
    public static double DecodeRk(int maybeNumber)
    {
        bool isX100 = (maybeNumber & 1) != 0;
        bool isInteger = (maybeNumber & 2) != 0;
        long value = maybeNumber >> 2;

        double res;
        if (isInteger)
        {
            res = value;
        }
        else
        {
            res = NumericConverter.ReinterpretBits(value << 34);
        }

        if (isX100)
        {
            res /= 100;
        }

        return res;
    }

    private static int GetIntRKFromLong(long longValue, bool isX100)
    {
        int int32Value = (int)(longValue >> 32);
        if (isX100)
        {
            int32Value |= 0x1;
        }
        return int32Value;
    }

    /// <summary>
    /// Gets the double as RK number.
    /// </summary>
    /// <param name="maybeNumber">The RK number.</param>
    /// <returns></returns>
    public static double DecodeRkValue(int maybeNumber)
    {
        double multiValue;
        if ((maybeNumber & 2) > 0)
        {
            multiValue = maybeNumber >> 2;
        }
        else if (FeatureFlags.IsUnsafeCodeAllowed())
        {
            multiValue = GetDoubleMostSignificantBits(maybeNumber);
        }
        else
        {
            multiValue = GetDoubleMostSignificantBitsAlt(maybeNumber);
        }

        if ((maybeNumber & 1) > 0)
        {
            multiValue /= 100;
        }

        return multiValue;
    }

    private static unsafe double GetDoubleMostSignificantBits(int number)
    {
        double result = 0;
        int* value = (int*)&result;
        value[1] = (int)(number & 0xFFFFFFFCL);
        value[0] = 0;
        return result;
    }

    private static double GetDoubleMostSignificantBitsAlt(int number)
    {
        byte[] bytes = new byte[8];
        byte[] longBytes = BitConverter.GetBytes((number & 0xFFFFFFFCL));
        Buffer.BlockCopy(longBytes, 0, bytes, 4, 4);
        return BitConverter.ToDouble(bytes, 0);
    }

    /// <summary>
    /// Reads the RK number of the record, stored at the specified offset.
    /// </summary>
    public static int ReadRkOffset(DataProvider provider, int offset, ExcelVersion version)
    {
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }

        return provider.ReadInt32(offset);
    }

    /// <summary>
    /// Gets the double value of the record.
    /// </summary>
    public double DoubleValue
    {
        get { return Value; }
    }

    /// <summary>
    /// Gets or sets the value of the record as object.
    /// </summary>
    public object ObjectValue
    {
        get { return Value; }
        set { Value = (double)value; }
    }
}
