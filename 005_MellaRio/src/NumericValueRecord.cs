/*
 * Builds the 42-byte body of a chart axis value-range record from a CellData. The constructor sets
 * the record code and length, and marks every value as automatic through the low five bits of byte
 * 40. EncodeFrom then writes each explicitly set value as an 8-byte double and clears that value's
 * bit. When tyl() is true, values are converted to base-10 logarithms, and the bounds are widened
 * to whole powers by RoundDown and RoundUp.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Rows;

/// <summary>
/// Represents the value range record of a chart axis.
/// </summary>
internal class NumericValueRecord : PacketBase
{
    #region	Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    internal NumericValueRecord()
    {
        // Set the record code and size and prepare the data buffer
        fye((short)0x101F);
        fya(42);
        fxw = new byte[42];

        // Bits 0 to 4 of byte 40 start set, and EncodeFrom clears one of them for each value it
        // writes.
        fxw[40] = 0x1f;
        fxw[41] = 0x01;
    }


    #endregion

    internal void EncodeFrom(CellData data)
    {
        try
        {
            // The minimum goes to bytes 0-7, and a DateTime bound is stored as its OLE Automation
            // date number.
            if (!data.txm())
            {
                double minimum;
                if (data.txp() is double)
                    minimum = (double)data.txp();
                else
                    minimum = ((DateTime)data.txp()).ToOADate();

                if (data.tyl())
                {
                    // For example, a minimum of 0.05 gives a log10 of about -1.30, which RoundDown
                    // lowers to -2.
                    minimum = Math.Log10(minimum);
                    minimum = RoundDown(minimum);
                }

                Array.Copy(BitConverter.GetBytes(minimum), fxw, 8);
                fxw[40] &= 254;
            }

            if (!data.txu())
            {
                double maximum;
                if (data.txv() is double)
                    maximum = (double)data.txv();
                else
                    maximum = ((DateTime)data.txv()).ToOADate();

                if (data.tyl())
                {
                    maximum = Math.Log10(maximum);
                    maximum = RoundUp(maximum);
                }

                // The maximum occupies bytes 8-15, directly after the minimum.
                Array.Copy(BitConverter.GetBytes(maximum), 0, fxw, 8, 8);
                fxw[40] &= 253;
            }

            if (!data.txt())
            {
                double majorUnit = data.txx();
                if (data.tyl())
                    majorUnit = Math.Log10(majorUnit);

                Array.Copy(BitConverter.GetBytes(majorUnit), 0, fxw, 16, 8);
                fxw[40] &= 251;
            }

            if (!data.txr())
            {
                double minorUnit = data.txz();
                if (data.tyl())
                    minorUnit = Math.Log10(minorUnit);

                Array.Copy(BitConverter.GetBytes(minorUnit), 0, fxw, 24, 8);
                fxw[40] &= 247;
            }

            // A custom crossing value fills bytes 32-39 and clears bit 4, while Maximum instead
            // sets bit 7 and leaves those bytes zero.
            if (data.tyi() == ValueKind5.Custom)
            {
                double crossValue = data.tyg();
                if (data.tyl())
                    crossValue = Math.Log10(crossValue);

                Array.Copy(BitConverter.GetBytes(crossValue), 0, fxw, 32, 8);
                fxw[40] &= 239;
            }
            else if (data.tyi() == ValueKind5.Maximum)
            {
                fxw[40] |= 128;
            }

            if (data.tyl())
                fxw[40] |= 32;

            if (data.tym())
                fxw[40] |= 64;
        }
        catch (Exception ex)
        {
            // Any failure, such as a bound that is neither a double nor a DateTime, is rethrown
            // with the original exception as its inner exception.
            throw new Exception(RecordTableEnumerator.b("spr15320", 6), ex);
        }
    }

    /// <summary>
    /// Returns the ceiling: 2.3 becomes 3, while -2.5 is truncated toward zero to -2.
    /// </summary>
    private double RoundUp(double value)
    {
        bool isPositive = true;
        if (value < 0d)
            isPositive = false;

        value = Math.Abs(value);

        if (!isPositive)
        {
            double truncated = (int)Math.Floor(value);
            return -truncated;
        }

        double result = (int)Math.Floor(value);
        if (result != value)
            result++;
        return result;
    }

    /// <summary>
    /// Returns the floor: 2.7 becomes 2, while -2.5 has its magnitude raised to 3 and becomes -3.
    /// </summary>
    private static double RoundDown(double value)
    {
        bool isPositive = true;
        if (value < 0d)
            isPositive = false;

        value = Math.Abs(value);

        if (isPositive)
        {
            double truncated = (int)Math.Floor(value);
            return truncated;
        }

        double result = (int)Math.Floor(value);
        if (result != value)
            result++;
        return -result;
    }
}
