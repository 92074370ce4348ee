using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Helper methods for conversions, streams and argument checks.
/// </summary>
internal partial class ValueConverter3
{
    #region Consts

    private const long OLE_TICK_OFFSET = 504911232000000000;

    #endregion

    #region ctor

    private ValueConverter3() { }

    #endregion

    #region Conversions

    /// <summary>
    /// Converts byte to presentation in boolean array,
    /// where every separate position corresponds to one bit in the source byte.
    /// </summary>
    /// <param name="bValue">Byte can be interpreted as an array of bits.</param>
    /// <returns>An array of bits.</returns>
    public static bool[] ToBoolArray(byte bValue)
    {
        int iIndex = 0;
        bool[] boolArray = new bool[8];

        while (iIndex < boolArray.Length)
            boolArray[iIndex] = ((bValue & (1 << iIndex++)) != 0);

        return boolArray;
    }

    public static int SwapInt32Bytes(int iValue)
    {
        return (int)(SwapUInt32Bytes((uint)iValue));
    }

    public static uint SwapUInt32Bytes(uint uiValue)
    {
        return ((uiValue & 0x000000FF) << 24) |
               ((uiValue & 0x0000FF00) << 8)  |
               ((uiValue & 0x00FF0000) >> 8)  |
               ((uiValue & 0xFF000000) >> 24);
    }

    public static short SwapInt16Bytes(short iValue)
    {
        return (short)(SwapUInt16Bytes((ushort)iValue));
    }

    public static ushort SwapUInt16Bytes(ushort uiValue)
    {
        return (ushort)(((uiValue & 0x00FF) << 8) |
               ((uiValue & 0xFF00) >> 8));
    }

    /// <summary>
    /// Writes the given value as four little-endian bytes at the given offset.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="buffer">The buffer to write the bytes to.</param>
    /// <param name="offset">The offset to write the bytes at.</param>
    public static void WriteInt32ToBytes(int value, byte[] buffer, int offset)
    {
        for (int i = 0; i < 4; i++)
        {
            buffer[offset + i] = (byte)(value & 0xFF);
            value >>= 8;
        }
    }

    /// <summary>
    /// Writes the given value as four little-endian bytes to the stream.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="stream">The stream to write the bytes to.</param>
    public static void WriteUInt32ToStream(uint value, Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            stream.WriteByte((byte)(value & 0xFF));
            value >>= 8;
        }
    }

    /// <summary>
    /// Writes the given string in compressed format to the byte buffer at the given offset;
    /// </summary>
    /// <param name="strValue"></param>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    public static void WriteStringToBytes(string strValue, byte[] buffer, int offset)
    {
        for (int i = 0; i < strValue.Length; i++)
        {
            char chSymbol = strValue[i];

            buffer[offset + i] = (byte)chSymbol;
        }
    }

    /// <summary>
    /// Writes the compressed unicode.
    /// </summary>
    /// <param name="strValue">The value.</param>
    /// <param name="stream">The stream.</param>
    public static void WriteStringToStream(string strValue, Stream stream)
    {
        for (int i = 0; i < strValue.Length; i++)
        {
            char chSymbol = strValue[i];

            stream.WriteByte((byte)chSymbol);
        }
    }

    /// <summary>
    /// Converts ticks counted from the year 1601 to a date.
    /// </summary>
    public static DateTime FromRecordTicks(long lTicks)
    {
        if (lTicks < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));

        return new DateTime(lTicks + OLE_TICK_OFFSET);
    }

    /// <summary>
    /// Converts a date to ticks counted from the year 1601.
    /// </summary>
    public static long ToRecordTicks(DateTime date)
    {
        long lTicks = date.Ticks - OLE_TICK_OFFSET;

        if (lTicks < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));

        return lTicks;
    }

    public static bool TryParseDateInvariant(string strValue, out DateTime result)
    {
        return TryParseDateWithCulture(strValue, CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseDate(string strValue, out DateTime result)
    {
        return TryParseDateWithCulture(strValue, CultureInfo.CurrentCulture, out result);
    }

    public static bool TryParseDateWithCulture(string strValue, CultureInfo culture, out DateTime result)
    {
        try
        {
            result = DateTime.Parse(strValue, culture);
            return true;
        }
        catch (Exception)
        {
            result = DateTime.MinValue;
            return false;
        }
    }

    public static string ToInvariantString(double value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatDouble(double value)
    {
        return value.ToString(RecordTableEnumerator.b("", 1), CultureInfo.InvariantCulture);
    }

    public static string FormatFloat(float value)
    {
        return value.ToString(RecordTableEnumerator.b("", 10), CultureInfo.InvariantCulture);
    }

    public static int RoundToInt32(double value)
    {
        return (int)Math.Round(value);
    }

    /// <summary>
    /// Converts the value to 16.16 fixed point.
    /// </summary>
    public static int ToFixedPoint(double value)
    {
        return RoundToInt32(value * 65536d);
    }

    /// <summary>
    /// Returns the value of a hexadecimal digit.
    /// </summary>
    public static int HexDigitValue(char chSymbol)
    {
        if (chSymbol <= '9')
            return chSymbol - '0';

        if (chSymbol <= 'F')
            return chSymbol - 'A' + 10;

        return chSymbol - 'a' + 10;
    }

    public static bool IsHexDigit(char chSymbol)
    {
        return (chSymbol >= '0' && chSymbol <= '9') ||
               (chSymbol >= 'A' && chSymbol <= 'F') ||
               (chSymbol >= 'a' && chSymbol <= 'f');
    }

    /// <summary>
    /// Returns true for characters from 128 to 255.
    /// </summary>
    public static bool IsLatin1(char chSymbol)
    {
        if (chSymbol <= 127)
            return false;

        return chSymbol < 256;
    }

    #endregion

    #region Streams

    /// <summary>
    /// Compares the contents of two files.
    /// </summary>
    public static bool FilesAreEqual(string strFirstPath, string strSecondPath)
    {
        if (!File.Exists(strFirstPath))
            throw new Exception(string.Format(RecordTableEnumerator.b("", 10), strFirstPath));

        if (!File.Exists(strSecondPath))
            return false;

        using (FileStream first = new FileStream(strFirstPath, FileMode.Open, FileAccess.Read))
        using (FileStream second = new FileStream(strSecondPath, FileMode.Open, FileAccess.Read))
        {
            return StreamsAreEqual(first, second);
        }
    }

    /// <summary>
    /// Compares two streams byte by byte from their current positions.
    /// </summary>
    public static bool StreamsAreEqual(Stream first, Stream second)
    {
        if (first.Length != second.Length)
            return false;

        while (first.Position < first.Length)
        {
            if (first.ReadByte() != second.ReadByte())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Copies the rest of the source stream into the destination stream.
    /// </summary>
    public static void CopyStream(Stream source, Stream destination)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (destination == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        byte[] buffer = new byte[4096];
        int iRead;

        while ((iRead = source.Read(buffer, 0, buffer.Length)) != 0)
            destination.Write(buffer, 0, iRead);
    }

    /// <summary>
    /// Copies the contents of a file into the stream.
    /// </summary>
    public static void CopyFileToStream(string strPath, Stream destination)
    {
        using (Stream source = File.OpenRead(strPath))
        {
            CopyStream(source, destination);
        }
    }

    /// <summary>
    /// Moves the stream position to the next multiple of the alignment,
    /// extending the stream when needed.
    /// </summary>
    public static void AlignStreamPosition(Stream stream, int iAlignment)
    {
        int iPosition = RoundUpToMultiple(stream.Position, iAlignment);

        if (stream.Length < iPosition)
            stream.SetLength(iPosition);

        stream.Position = iPosition;
    }

    #endregion

    #region Other

    /// <summary>
    /// Sets or clears the bits of the mask in the value.
    /// </summary>
    /// <param name="iValue">The value which should be modified.</param>
    /// <param name="iMask">The mask specifies which bits should be changed.</param>
    /// <param name="bAdd">If true the mask bits are set, otherwise they are cleared.</param>
    /// <returns>New value.</returns>
    public static int SelectBits(int iValue, int iMask, bool bAdd)
    {
        if (bAdd)
            return iValue | iMask;

        return iValue & ~iMask;
    }

    /// <summary>
    /// Counts the bits that are set in the value.
    /// </summary>
    /// <param name="iValue">DWORD - Integer.</param>
    /// <returns>Int32 number.</returns>
    public static int CountSetBits(uint iValue)
    {
        iValue = (iValue & 0x55555555) + (iValue >> 1 & 0x55555555);
        iValue = (iValue & 0x33333333) + (iValue >> 2 & 0x33333333);
        iValue = (iValue & 0x0F0F0F0F) + (iValue >> 4 & 0x0F0F0F0F);
        iValue = (iValue & 0x00FF00FF) + (iValue >> 8 & 0x00FF00FF);
        iValue = (iValue & 0x0000FFFF) + (iValue >> 16 & 0x0000FFFF);

        return (int)iValue;
    }

    public static bool IsOdd(long lValue)
    {
        return (lValue & 1L) != 0L;
    }

    /// <summary>
    /// Divides and rounds the result up.
    /// </summary>
    public static int CeilingDivide(long lValue, int iDivisor)
    {
        long lResult = lValue / iDivisor;

        if (lValue % iDivisor != 0L)
            lResult++;

        return (int)lResult;
    }

    /// <summary>
    /// Rounds the value up to a multiple of the given number.
    /// </summary>
    public static int RoundUpToMultiple(long lValue, int iMultiple)
    {
        return CeilingDivide(lValue, iMultiple) * iMultiple;
    }

    public static bool IsNonEmpty(string strValue)
    {
        if (strValue == null)
            return false;

        return strValue != "";
    }

    public static void ThrowIfNull(string strValue, string strParamName)
    {
        if (strValue == null)
            throw new ArgumentNullException(strParamName);
    }

    public static void ThrowIfNullOrEmpty(string strValue, string strParamName)
    {
        if (!IsNonEmpty(strValue))
            throw new ArgumentException(RecordTableEnumerator.b("", 17), strParamName);
    }

    /// <summary>
    /// Keeps the value inside the range, or throws when asked to.
    /// </summary>
    public static double Clamp(double value, double minimum, double maximum, bool bThrow)
    {
        if (value < minimum)
        {
            if (bThrow)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));

            return minimum;
        }

        if (value > maximum)
        {
            if (bThrow)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 5));

            return maximum;
        }

        return value;
    }

    public static bool EqualsIgnoreCase(string strFirst, string strSecond)
    {
        return string.Compare(strFirst, strSecond, true) == 0;
    }

    /// <summary>
    /// Compares two sizes within a tolerance, also with one of them turned by 90 degrees.
    /// </summary>
    public static bool SizesAlmostEqual(SizeF first, SizeF second, double tolerance)
    {
        if (Math.Abs(first.Width - second.Width) <= tolerance &&
            Math.Abs(first.Height - second.Height) <= tolerance)
            return true;

        return Math.Abs(first.Width - second.Height) <= tolerance &&
               Math.Abs(first.Height - second.Width) <= tolerance;
    }

    #endregion
}
