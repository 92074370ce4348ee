/*
 * Formats numbers with an exponent pattern. One override splits a value into a power of ten and a
 * mantissa that it passes to NumericHelper.yaa. One scans a format for the separator and E
 * positions, and may insert a '+'. One walks a format section and fills the writer's buffers for
 * the E and its exponent digits. The builder sets alql from NumberFormatInfo.aark() and resets
 * alqm, which the other two read, so it must run first for them to see values from the current
 * format.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;

internal class NumberFormatParser2 : NumberFormatBase
{

    internal NumberFormatParser2(FormatContext context, string format) : base(context, format) {
    }

    /// <summary>
    /// Example: -12345 becomes 12345, iPow is 4, mantissa 1.2345 goes to yaa, and the result is
    /// multiplied by 10000 and negated.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Zero returns early because Math.Log10(0) is negative infinity, which would break the
        // power-of-ten scaling.
        if (value == 0)
            return 0d;

        bool bIsNeg = false;

        if (value < 0)
        {
            bIsNeg = true;
            value = -value;
        }

        int iPow = (int)Math.Floor(Math.Log10(value));
        double dblPow = Math.Pow(10, iPow);

        value /= dblPow;
        // The tiny bias lifts mantissas whose binary form lies just below a decimal digit before
        // yaa sees them.
        value += 5e-15;
        value = NumericHelper.yaa(value, alql);
        value *= dblPow;

        return bIsNeg ? -value : value;
    }

    /// <summary>
    /// Fills slots 1 to 3 of arrPositions: separator, E, and the new length after a '+' is
    /// inserted. arrFlags[1] is 1 when a separator was found. arrFlags[2] is 0 without E, 1 for an
    /// unsigned E and 2 for a signed one.
    /// </summary>
    protected override char[] __n5feceb66ffc86f38d952786c(char[] format, int[] arrPositions, int[] arrFlags)
    {
        arrPositions[1] = -1;
        int iIndex = 0;

        while (iIndex < format.Length)
        {
            char cAct = format[iIndex];

            // A later separator overwrites an earlier one, so the last one before E counts.
            if (cAct == adak())
            {
                arrPositions[1] = iIndex;
                arrFlags[1] = 1;
            }
            else if (cAct == 'e' || cAct == 'E')
            {
                // Without a separator before E, the E position stands in for it, as in "0E+00".
                if (arrPositions[1] < 0)
                {
                    arrPositions[1] = iIndex;
                    arrFlags[1] = 0;
                }

                arrPositions[2] = iIndex;

                if (iIndex + 1 >= format.Length)
                    return format;

                if (format[iIndex + 1] == '-' || format[iIndex + 1] == '+')
                {
                    arrFlags[2] = 2;
                    return format;
                }

                if (!alqm)
                {
                    arrFlags[2] = 1;
                    return format;
                }

                // Example: "0.00E00" becomes "0.00E+00", and arrPositions[3] becomes 8.
                char[] cCorr = new char[format.Length + 1];

                Array.Copy(format, 0, cCorr, 0, iIndex + 1);
                cCorr[iIndex + 1] = '+';
                Array.Copy(format, iIndex + 1, cCorr, iIndex + 2, format.Length - iIndex - 1);

                format = cCorr;
                arrFlags[2] = 2;
                arrPositions[3] = format.Length;

                return format;
            }

            iIndex++;
        }

        // With no E, the separator and exponent positions both default to the end of the format.
        if (arrPositions[1] < 0)
        {
            arrPositions[1] = format.Length;
            arrFlags[1] = 0;
        }

        arrPositions[2] = format.Length;
        arrFlags[2] = 0;

        return format;
    }

    /// <summary>
    /// Handles only E and its exponent digits here. Every other character goes to adak, which
    /// returns the next index. NumberFormatInfo.aarn records where 'E' lands in axlq.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] format, int iStart, int iEnd, FormatWriter writer) {
        bool bHash0 = false, bSign = false;
        char cAct;

        alqm = true;

        alql = NumberFormatInfo.aark();
        NumberFormatInfo.aari(-1);
        NumberFormatInfo.aarn(-1);

        while (iStart < iEnd) {
            cAct = format[iStart];

            if (cAct != 'E' && cAct != 'e') {
                iStart = adak(format, iStart, iEnd, writer);
                continue;
            }

            // Once aaro() is non-negative, a further E is copied into axlp as text instead of
            // starting a second exponent.
            if (NumberFormatInfo.aaro() >= 0) {
                writer.axlp().Append(format[iStart]);
                iStart++;
                continue;
            }

            if (NumberFormatInfo.aarl() >= 0) {
                alqk = NumberFormatInfo.aarl();
                writer.axlo(false, NumberFormatInfo.aarl() + 1);
            }
            else {
                alqk = writer.axlq().Length;
                writer.axlo(true, alqk);
                writer.axlo(true, alqk);
            }

            NumberFormatInfo.aarn(writer.axlq().Length);
            writer.axlq().Append('E');

            // A '#' is written as '0' once a '0' has been seen. The first '+' or '-' is consumed
            // as the sign, and a '-' clears alqm so the scanner inserts no '+'. Later signs go to
            // adak.
            bHash0 = false;
            bSign = true;

            iStart++;

            while (iStart < iEnd) {
                cAct = format[iStart];

                switch (cAct) {
                    case '#':
                        writer.axln();
                        writer.axlq().Append(bHash0 ? '0' : '#');
                        iStart++;
                        break;

                    case '?':
                        writer.axlo(false);
                        writer.axln();
                        writer.axlq().Append(bHash0 ? '0' : '#');
                        iStart++;
                        break;

                    case '0':
                        writer.axln();
                        bHash0 = true;
                        writer.axlq().Append('0');
                        iStart++;
                        break;

                    case '+':
                        if (bSign) {
                            bSign = false;
                            iStart++;
                        }
                        else iStart = adak(format, iStart, iEnd, writer);
                        break;

                    case '-':
                        if (bSign) {
                            bSign = false;
                            alqm = false;
                            iStart++;
                        }
                        else iStart = adak(format, iStart, iEnd, writer);
                        break;

                    // After '.', '#' is dropped and the rest goes through eqn up to iEnd, which
                    // also ends the exponent loop.
                    case '.':
                        writer.axlp().Append(adak());
                        iStart++;

                        while (iStart < iEnd) {
                            if (format[iStart] == '#')
                                iStart++;
                            else
                                iStart = eqn(format, iStart, iEnd, writer.axlp());
                        }
                        break;

                    default:
                        iStart = adak(format, iStart, iEnd, writer);
                        break;
                }
            }
        }

        writer.axlo(true, writer.axlq().Length);

        // Walks backwards so each removal never shifts an index still to be visited.
        for (int iIndex = writer.axlq().Length - 1; iIndex > NumberFormatInfo.aaro(); iIndex--) {
            if (writer.axlq()[iIndex] == '#')
                writer.axlq().Remove(iIndex, 1);
        }

        // Example: with aaro() at -1 and axlq "##", both characters are removed and axlq becomes
        // "0".
        if (NumberFormatInfo.aaro() + 1 == writer.axlq().Length)
            writer.axlq().Append('0');
    }
}
