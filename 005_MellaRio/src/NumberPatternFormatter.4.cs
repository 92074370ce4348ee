using System;

/// <summary>
/// Class to implement numeric formatting using scientific notation.
/// </summary>
internal class NumberPatternFormatter : NumberFormatBase2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NumberPatternFormatter"/> class.
    /// </summary>
    /// <param name="oInfo">Numeric format data.</param>
    /// <param name="strFormat">format string.</param>
    internal NumberPatternFormatter(FormatContext oInfo, string strFormat) : base(oInfo, strFormat) { }

    /// <summary>Rounds the value according to the scientific format.</summary>
    /// <param name="dValue">Value to round.</param>
    /// <returns>Rounded value.</returns>
    protected override double Round(double dValue)
    {
        if (dValue == 0) return 0;

        // Rounds the magnitude and restores the sign, so negatives round the same way as
        // positives.
        if (dValue < 0)
            return -Round(-dValue);

        // Log10 needs a positive value, so zero and negatives are handled above. For 12345 the
        // exponent is 4 and the power 10000, so the mantissa is 1.2345 before rounding.
        int iExponent = (int)Math.Floor(Math.Log10(dValue));

        double dPower = Math.Pow(10, iExponent);
        dValue = dValue / dPower;

        // The value is normalized into [1, 10) here, so this fixed nudge has the same relative
        // size for any magnitude.
        dValue += 0.000000000000005; // round for ULPS errors
        dValue = NumberUtil.RoundToMantissa(dValue, iMantLength);

        dValue = dValue * dPower;
        return dValue;
    }

    /// <summary>
    /// Locates the decimal separator and the exponent in a formatted value and
    /// inserts the exponent's plus sign when it is required.
    /// </summary>
    /// <param name="chValue">String to update.</param>
    /// <param name="aiPos">Positions: [1] decimal separator, [2] exponent, [3] new length.</param>
    /// <param name="aiFlags">Flags: [1] separator found, [2] exponent sign state.</param>
    /// <returns>Modified string.</returns>
    protected override char[] HandleMantissa(char[] chValue, int[] aiPos, int[] aiFlags)
    {
        aiPos[1] = -1;

        for (int i = 0; i < chValue.Length; i++)
        {
            char ch = chValue[i];

            if (ch == GetDecimalSeparator())
            {
                aiPos[1] = i;
                aiFlags[1] = 1;
                continue;
            }

            if (ch != 'e' && ch != 'E') continue;

            // Without a separator, the separator position is set to the exponent position, so the
            // mantissa has no fraction digits.
            if (aiPos[1] < 0) // No separator before the exponent
            {
                aiPos[1] = i;
                aiFlags[1] = 0;
            }

            aiPos[2] = i;

            if (i + 1 >= chValue.Length) return chValue;

            // aiFlags[2] is 2 when the exponent has a sign, 1 when it has none and no plus is
            // wanted, and 0 when there is no exponent.
            if (chValue[i + 1] == '-' || chValue[i + 1] == '+')
            {
                aiFlags[2] = 2;
                return chValue;
            }

            if (!bExpPlus)
            {
                aiFlags[2] = 1;
                return chValue;
            }

            // Inserts '+' right after the exponent letter and shifts the tail one place, so the
            // new length is reported in aiPos[3].
            var chResult = new char[chValue.Length + 1];
            Array.Copy(chValue, 0, chResult, 0, i + 1);

            chResult[i + 1] = '+';
            Array.Copy(chValue, i + 1, chResult, i + 2, chValue.Length - i - 1);
            chValue = chResult;

            aiFlags[2] = 2;
            aiPos[3] = chValue.Length;
            return chValue;
        }

        // With no exponent and no separator, both positions fall at the end of the string.
        if (aiPos[1] < 0)
        {
            aiPos[1] = chValue.Length;
            aiFlags[1] = 0;
        }

        aiPos[2] = chValue.Length;
        aiFlags[2] = 0;
        return chValue;
    }

    /// <summary>
    /// Scientific implementation of FormatPureNumber logic.
    /// </summary>
    /// <param name="chFormat">Format string trimmed from numeric formatting characters.</param>
    /// <param name="iStart">Current segment start index.</param>
    /// <param name="iEnd">Current segment end index.</param>
    /// <param name="oBuilders">FormatBuffer instance.</param>
    protected override void FormatPureNumber(char[] chFormat, int iStart, int iEnd, FormatBuffer oBuilders)
    {
        bool bZero = false; // Flag that indicates that a '0' exponent mask is found
        bool bSign = false; // Flag that indicates that the exponent sign is still expected
        char ch;

        // Reset for every segment; only a '-' used as the exponent sign turns it off.
        bExpPlus = true;
        iMantLength = PatternState.GetMantissaLength();
        PatternState.SetDecimalPosition(-1);
        PatternState.SetExponentPosition(-1);

        while (iStart < iEnd)
        {
            ch = chFormat[iStart];

            if (ch != 'E' && ch != 'e')
            {
                iStart = HandleFormatChar(chFormat, iStart, iEnd, oBuilders);
                continue;
            }

            // Only the first E starts the exponent; any later E is copied as literal text.
            if (PatternState.GetExponentPosition() >= 0) // Exponent already found
            {
                oBuilders.GetText().Append(chFormat[iStart]);
                iStart++;
                continue;
            }

            if (PatternState.GetDecimalPosition() >= 0)
            {
                iPeriodPos = PatternState.GetDecimalPosition();
                oBuilders.MarkPart(false, PatternState.GetDecimalPosition() + 1);
            }
            else
            {
                iPeriodPos = oBuilders.GetDigits().Length;
                oBuilders.MarkPart(true, iPeriodPos);
                oBuilders.MarkPart(true, iPeriodPos);
            }

            PatternState.SetExponentPosition(oBuilders.GetDigits().Length);
            oBuilders.GetDigits().Append('E');

            bZero = false;
            bSign = true;
            iStart++;

            while (iStart < iEnd)
            {
                ch = chFormat[iStart];
                switch (ch)
                {
                    case '#':
                        oBuilders.BeginDigit();
                        // Once a '0' mask has been seen, any later '#' also becomes '0', so only
                        // '#' placed before the first '0' stay optional.
                        oBuilders.GetDigits().Append(bZero ? '0' : '#');
                        iStart++;
                        break;
                    case '0':
                        oBuilders.BeginDigit();
                        bZero = true;
                        oBuilders.GetDigits().Append('0');
                        iStart++;
                        break;
                    case '+':
                        // Only the first '+' or '-' after the E is taken as the exponent sign;
                        // later ones go through normal handling.
                        if (bSign)
                        {
                            bSign = false;
                            iStart++;
                        }
                        else
                        {
                            iStart = HandleFormatChar(chFormat, iStart, iEnd, oBuilders);
                        }
                        break;
                    case '-':
                        if (bSign)
                        {
                            bSign = false;
                            bExpPlus = false;
                            iStart++;
                        }
                        else
                        {
                            iStart = HandleFormatChar(chFormat, iStart, iEnd, oBuilders);
                        }
                        break;
                    case '.':
                        oBuilders.GetText().Append(GetDecimalSeparator());
                        iStart++;

                        // After a '.' in the exponent, '#' marks are dropped and the rest of the
                        // segment is read as text or currency.
                        while (iStart < iEnd)
                        {
                            if (chFormat[iStart] == '#')
                                iStart++;
                            else
                                iStart = CheckCurrency(chFormat, iStart, iEnd, oBuilders.GetText());
                        }
                        break;
                    case '?':
                        oBuilders.MarkPart(false);
                        oBuilders.BeginDigit();
                        oBuilders.GetDigits().Append(bZero ? '0' : '#');
                        iStart++;
                        break;
                    default:
                        iStart = HandleFormatChar(chFormat, iStart, iEnd, oBuilders);
                        break;
                }
            }
        }

        oBuilders.MarkPart(true, oBuilders.GetDigits().Length);

        // Walks backwards so that removing a character does not shift positions not yet visited.
        // For E##0 this leaves E0.
        for (int i = oBuilders.GetDigits().Length - 1; i > PatternState.GetExponentPosition(); i--)
        {
            if (oBuilders.GetDigits()[i] == '#') oBuilders.GetDigits().Remove(i, 1);
        }

        if (PatternState.GetExponentPosition() + 1 == oBuilders.GetDigits().Length)
            oBuilders.GetDigits().Append('0'); // Exponent needs at least one digit
    }
}
