/*
 * Holds an RK-encoded number as a 32-bit raw value in which bit 0 means "divide by 100", bit 1
 * means "integer payload", and the upper 30 bits carry the payload. Two booleans mirror those low
 * bits; every setter of the raw value recomputes them, and writing or converting to fields pushes
 * them back into the raw value. Static helpers encode a double into this form, with int.MaxValue
 * as the "cannot encode" result, and decode it back, either through RkMath or by rebuilding the
 * high half of a double. The instance properties and accessors go through the same decoding as the
 * static helpers.
 */
#region Using directives

using System;
using System.Text;

using MellaRio;
using MellaRio.Core;

#endregion


[CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)]
internal class RkRecord : RecordBase2, INumericValue, IBiffRecord
{
    #region Properties
    public int Flags
    {
        get { return m_iRKValue; }
        // Replaces the whole raw value, not only its flag bits, then derives both booleans from
        // bits 0 and 1.
        set
        {
            m_iRKValue = value;
            m_bMul100 = ((m_iRKValue & 0x1) != 0);
            m_bInt = ((m_iRKValue & 0x2) != 0);
        }
    }

    public double Value
    {
        get
        {
            // The arithmetic shift drops the two flag bits and keeps the payload's sign.
            long lValue = m_iRKValue >> 2;
            if (!IsSecondFlag)
            {
                double dbValue = RkMath.amyg(lValue << 34);
                return IsFirstFlag ? dbValue / 100 : dbValue;
            }
            double dbInt = lValue;
            return IsFirstFlag ? dbInt / 100 : dbInt;
        }
        set
        {
            SetRawFromDouble(value);
        }
    }

    public override int RecordSize
    {
        get
        {
            return 10;
        }
    }

    public override int GetDataSize
    {
        get
        {
            return 10;
        }
    }

    public override int GetRecordSize
    {
        get
        {
            return 10;
        }
    }

    public bool IsSecondFlag
    {
        get { return m_bInt; }
        set { m_bInt = value; }
    }

    public bool IsFirstFlag
    {
        get { return m_bMul100; }
        set { m_bMul100 = value; }
    }
    #endregion


    #region Constructor
    public RkRecord()
    {
    }
    #endregion

    #region Override methods
    /// <summary>
    /// Bits 1 and 0 are read from the same offset as the integer, so the booleans start equal to
    /// the raw value's low bits.
    /// </summary>
    protected override void ReadFields(MellaRio.Core.Parser.Biff_Records.DataProvider data, int offset, ExcelVersion version)
    {
        m_iRKValue = data.ReadInt32(offset);
        m_bInt = data.ReadBit(offset, 1);
        m_bMul100 = data.ReadBit(offset, 0);
    }

    /// <summary>
    /// The integer is written first and then bits 1 and 0 are overwritten from the booleans, so the
    /// booleans win if they differ from the raw value.
    /// </summary>
    protected override void WriteFields(MellaRio.Core.Parser.Biff_Records.DataProvider data, int offset, ExcelVersion version)
    {
        data.WriteInt32(offset, m_iRKValue);
        data.WriteBit(offset, m_bInt, 1);
        data.WriteBit(offset, m_bMul100, 0);
    }

    public override int GetVersionSize(ExcelVersion version)
    {
        int len = 10;
        // Every version other than 97-2003 adds 4 bytes, giving 14 instead of 10.
        if (version != ExcelVersion.Version97to2003)
        {
            len += 4;
        }
        return len;
    }
    #endregion

    public void ParseValue(string data)
    {
        double dbValue;
        // If the text does not parse, the record keeps its previous value.
        if (double.TryParse(data, System.Globalization.NumberStyles.Any, null, out dbValue))
        {
            this.SetRawFromDouble(dbValue);
        }
    }

    public void SetRawFromDouble(double dbValue)
    {
        m_iRKValue = EncodeRk(dbValue);
        m_bMul100 = ((m_iRKValue & 0x1) != 0);
        m_bInt = ((m_iRKValue & 0x2) != 0);
    }

    public void SetRawValue(int value)
    {
        m_iRKValue = value;
        m_bMul100 = ((m_iRKValue & 0x1) != 0);
        m_bInt = ((m_iRKValue & 0x2) != 0);
    }

    public void LoadFromFields(RkCodec.RkFields fields)
    {
        hen = fields.wtx();
        m_iRKValue = fields.wty();
        m_bInt = ((m_iRKValue & 2) == 2);
        m_bMul100 = ((m_iRKValue & 1) == 1);
    }

    /// <summary>
    /// The flags are only ORed in, so a false boolean never clears a bit that is already set in the
    /// raw value.
    /// </summary>
    public RkCodec.RkFields ToFields()
    {
        if (m_bMul100)
        {
            m_iRKValue |= 1;
        }
        if (m_bInt)
        {
            m_iRKValue |= 2;
        }
        return new RkCodec.RkFields(hen, m_iRKValue);
    }

    #region Static methods

    public static int ParseRk(string data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⳦", 6));
        }
        double tester;
        if (!double.TryParse(data, System.Globalization.NumberStyles.Any, null, out tester))
        {
            // int.MaxValue is the same "not encodable" result that EncodeRk returns.
            return int.MaxValue;
        }
        return RkRecord.EncodeRk(tester);
    }

    public static int EncodeRk(double value)
    {
        // Values outside plus or minus 2^29 are rejected before any encoding attempt.
        if (value > 5.36870912E+08 || value < -5.36870912E+08)
        {
            return int.MaxValue;
        }

        int iRes = 0;
        bool bNotEncoded = true;

        long lbValue = RkMath.amyg(value);
        // The mask is 2^34 - 1, so this path applies only when the low 34 bits are zero;
        // IntFromInt64 then keeps the upper 32 bits.
        if ((lbValue & 17179869183L) == 0L)
        {
            iRes = IntFromInt64(lbValue, false);
            bNotEncoded = false;
        }

        if (bNotEncoded)
        {
            int iValue = (int)Math.Round(value, 0);
            // Only positive whole numbers up to 2^30 - 1 fit; for example, 5 becomes 5 << 2 = 20,
            // and setting bit 1 gives 22.
            if (value - iValue == 0.0 && iValue > 0 && iValue <= 1073741823)
            {
                iRes = iValue << 2;
                iRes |= 2;
                bNotEncoded = false;
            }
        }

        if (bNotEncoded)
        {
            // The last two attempts repeat the first two on value × 100 and set bit 0 so that
            // decoding divides by 100.
            value *= 100;
            lbValue = RkMath.amyg(value);
            if ((lbValue & 17179869183L) == 0L)
            {
                iRes = IntFromInt64(lbValue, true);
                bNotEncoded = false;
            }
        }

        if (bNotEncoded)
        {
            int iValue = (int)Math.Round(value, 0);
            if (value - iValue == 0.0 && iValue > 0 && iValue <= 1073741823)
            {
                iRes = iValue << 2;
                // 3 sets both flags; for example, 125 (from 1.25 × 100) becomes 500 | 3 = 503.
                iRes |= 3;
                bNotEncoded = false;
            }
        }

        if (bNotEncoded)
        {
            return int.MaxValue;
        }
        return iRes;
    }

    public static double DecodeRk(int value)
    {
        // For example, 503 has both bits set: 503 >> 2 = 125, and 125 / 100 = 1.25.
        bool bMul100 = ((value & 1) != 0);
        bool bInt = ((value & 2) != 0);
        long lValue = value >> 2;
        if (!bInt)
        {
            double dbValue = RkMath.amyg(lValue << 34);
            return bMul100 ? dbValue / 100 : dbValue;
        }
        double dbInt = lValue;
        return bMul100 ? dbInt / 100 : dbInt;
    }

    public static double ToRkDouble(int value)
    {
        double dbRes;
        if ((value & 2) > 0)
        {
            dbRes = (value >> 2);
        }
        else if (PlatformInfo.sxo())
        {
            dbRes = DoubleFromInt32Ex(value);
        }
        else
        {
            dbRes = DoubleFromInt32Ex2(value);
        }

        if ((value & 1) > 0)
        {
            dbRes /= 100;
        }
        return dbRes;
    }

    private static unsafe double DoubleFromInt32Ex(int value)
    {
        double bRes = 0.0;
        // The flag bits are masked off, and the integer is stored at byte offset 4 of the double.
        byte* pValues = (byte*)&bRes;
        *(int*)(pValues + 4) = value & (~3);
        *(int*)pValues = 0;
        return bRes;
    }

    private static double DoubleFromInt32Ex2(int value)
    {
        byte[] bytes = new byte[8];
        byte[] values = BitConverter.GetBytes(value & (~3));
        Buffer.BlockCopy(values, 0, bytes, 4, 4);
        return BitConverter.ToDouble(bytes, 0);
    }

    private static int IntFromInt64(long value, bool bOut)
    {
        int result = (int)(value >> 32);
        if (bOut)
        {
            result |= 1;
        }
        return result;
    }

    public static int ReadRecordValue(MellaRio.Core.Parser.Biff_Records.DataProvider data, int offset, ExcelVersion version)
    {
        // Skips the 10-byte prefix, or 14 bytes for versions other than 97-2003, to reach the raw
        // value.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return data.ReadInt32(offset);
    }
    #endregion

    #region Fields
    private bool m_bMul100, m_bInt;
    private int m_iRKValue;
    #endregion

    #region Value accessors
    public double Number
    {
        get { return Value; }
    }

    public object ObjectValue
    {
        get { return Value; }
    }

    public void SetObjectValue(object value)
    {
        // The unboxing cast throws InvalidCastException unless the object is a boxed double.
        Value = (double)value;
    }
    #endregion
}
