using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record stores Rk; Binary-Number
/// </summary>
[System.CLSCompliant(false)]
[RecordType(TBIFFRecord.RK)]
internal partial class ScaledNumberRecord : IndexRangeRecord, IScaledValue, IValueContainer
{
    public ScaledNumberRecord()
    {
    }

    #region Properties

    /// <summary>
    /// Gets or sets RK value
    /// </summary>
    public int Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
            isPercent = (value & 1) != 0;
            isExtended = (value & 2) != 0;
        }
    }

    /// <remarks>
    /// Value of this property is usually stored within the RK number
    /// in its efficient form, so this property needs to decode it
    /// and create a valid Double.
    /// </remarks>
    public double Value
    {
        get
        {
            double res;

            Int64 tempRes = flags >> 2;

            if (IsExtended)
            {
                res = tempRes;
            }
            else
            {
                res = DoubleBits.Convert(tempRes << 34);
            }

            if (IsPercent)
                return res / 100.0;

            return res;
        }
        set
        {
            EncodeValue(value);
        }
    }

    public override int MinimumSize
    {
        get { return 10; }
    }

    public override int MaximumSize
    {
        get { return 10; }
    }

    public override int StoredLength
    {
        get { return 10; }
    }

    /// <summary>
    /// Gets or sets whether the stored value is an integer
    /// </summary>
    public bool IsExtended
    {
        get { return isExtended; }
        set { isExtended = value; }
    }

    /// <summary>
    /// Gets or sets whether the stored value is divided by 100
    /// </summary>
    public bool IsPercent
    {
        get { return isPercent; }
        set { isPercent = value; }
    }
    #endregion

    protected override void InnerPreDataLoad(DataProvider container, int iOffset, ExcelVersion version)
    {
        flags = container.ReadInt32(iOffset);
        isExtended = container.ReadBit(iOffset, 1);
        isPercent = container.ReadBit(iOffset, 0);
    }

    protected override void WriteFields(DataProvider container, int iOffset, ExcelVersion version)
    {
        container.WriteInt32(iOffset, flags);
        container.WriteBit(iOffset, isExtended, 1);
        container.WriteBit(iOffset, isPercent, 0);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                return 10;

            default:
                return 14;
        }
    }

    #region Parsing

    public void ParseValue(string value)
    {
        double dbVal;
        if (Double.TryParse(value, System.Globalization.NumberStyles.Any, null, out dbVal))
            EncodeValue(dbVal);

        return;
    }

    #endregion

    #region Public members
    /// <summary>
    /// Encodes a double into the RK number
    /// </summary>
    /// <param name="dbValue"></param>
    public void EncodeValue(double dbValue)
    {
        flags = RkToNumber(dbValue);
        isPercent = (flags & 1) != 0;
        isExtended = (flags & 2) != 0;
    }

    public void ApplyFlags(int value)
    {
        flags = value;
        isPercent = (flags & 1) != 0;
        isExtended = (flags & 2) != 0;
    }
    #endregion

    public void Convert(NumberCodec.EncodedValue str)
    {
        count = str.GetCount();
        flags = str.GetFlags();
        isExtended = (flags & 2) == 2;
        isPercent = (flags & 1) == 1;
    }

    public NumberCodec.EncodedValue ToCodec()
    {
        if (isExtended)
            flags |= 2;

        if (isPercent)
            flags |= 1;

        return new NumberCodec.EncodedValue(count, flags);
    }

    public static int RkToNumber(string value)
    {
        double dDoubleValue;
        if (value == null)
            throw new ArgumentNullException("value");

        if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out dDoubleValue))
            return RkToNumber(dDoubleValue);

        return int.MaxValue;
    }

    public static int RkToNumber(double dbVal)
    {
        int iRes = 0;
        Int64 iLongValue;

        bool bNotConverted = true;

        if (dbVal > 536870912.0 || dbVal < -536870912.0)
            return Int32.MaxValue;

        iLongValue = DoubleBits.Convert(dbVal);
        if ((iLongValue & 0x3FFFFFFFFL) == 0)
        {
            iRes = GetRkFromNumber(iLongValue, false);
            bNotConverted = false;
        }

        if (bNotConverted)
        {
            int intValue = (int)Math.Round(dbVal, 0);
            if (dbVal - intValue == 0.0 && intValue > 0 && intValue <= 0x3FFFFFFF)
            {
                iRes = intValue << 2;
                iRes |= 2;
                bNotConverted = false;
            }
        }

        if (bNotConverted)
        {
            dbVal *= 100.0;
            iLongValue = DoubleBits.Convert(dbVal);
            if ((iLongValue & 0x3FFFFFFFFL) == 0)
            {
                iRes = GetRkFromNumber(iLongValue, true);
                bNotConverted = false;
            }
        }

        if (bNotConverted)
        {
            int intValue = (int)Math.Round(dbVal, 0);
            if (dbVal - intValue == 0.0 && intValue > 0 && intValue <= 0x3FFFFFFF)
            {
                iRes = intValue << 2;
                iRes |= 3;
                bNotConverted = false;
            }
        }

        if (bNotConverted)
            return Int32.MaxValue;

        return iRes;
    }

    public static double DecodeRk(int iNum)
    {
        double dValue;
        bool bIsMultiplyable, bResultIsInteger;

        bIsMultiplyable = (iNum & 0x00000001) != 0;

        bResultIsInteger = (iNum & 2) != 0;

        Int64 iLongValue;
        iLongValue = iNum >> 2;
        if (bResultIsInteger)
        {
            dValue = iLongValue;
        }
        else
        {
            dValue = DoubleBits.Convert(iLongValue << 34);
        }

        if (bIsMultiplyable)
            dValue /= 100.0;
        return dValue;
    }

    public static double DecodeValue(int iRk)
    {
        double res;

        if ((iRk & 2) > 0)
            res = iRk >> 2;
        else if (UnitConverter.IsNativeRuntime())
            res = EvaluateRkNumberNative(iRk);
        else
            res = EvaluateRkNumberMono(iRk);

        if ((iRk & 1) > 0)
            res /= 100.0;

        return res;
    }

    unsafe static double EvaluateRkNumberNative(int iRk)
    {
        double res = 0;
        int* pData = (int*)(&res);

        *((int*)((byte*)pData + 4)) = (int)(iRk & 0xFFFFFFFC);

        *((int*)pData) = 0;
        return res;
    }

    static double EvaluateRkNumberMono(int iRk)
    {
        byte[] res = new byte[8];
        byte[] arr = BitConverter.GetBytes(iRk & 0xFFFFFFFC);

        Buffer.BlockCopy(arr, 0, res, 4, 4);
        return BitConverter.ToDouble(res, 0);
    }

    static int GetRkFromNumber(Int64 iLongValue, bool bNullExtension)
    {
        int iRes = (int)(iLongValue >> 32);
        if (bNullExtension)
            iRes |= 1;

        return iRes;
    }

    public static int ReadStoredInt(DataProvider container, int iOffset, ExcelVersion version)
    {
        iOffset += 10;
        if (version != ExcelVersion.Version97to2003)
            iOffset += 4;

        return container.ReadInt32(iOffset);
    }

    #region Value access
    public double DisplayValue
    {
        get
        {
            return Value;
        }
    }

    public object BoxedValue
    {
        get
        {
            return Value;
        }
        set
        {
            Value = (double)value;
        }
    }
    #endregion
}
