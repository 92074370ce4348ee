/*
 * Scientific-notation number formatting: MinimalFormat walks a format pattern and fills a
 * FormatBuffer, FormatNumber scales a value to a mantissa of 1 to 10 and passes it to
 * MathUtil.xvg, and AutomaticFormat finds positions in a produced digit string and may insert an
 * exponent sign. MinimalFormat sets two fields that the other two methods read. alkv feeds
 * FormatNumber. alkw tells AutomaticFormat whether to insert '+' after the exponent letter. So for
 * a pattern's current settings to apply, MinimalFormat must run before the other two methods.
 */
using System;

internal class NumberFormatter2 : NumberFormatBase
{
    internal NumberFormatter2(FormatContext sheet, string strFormat)
        : base(sheet, strFormat)
    {
    }

    protected override double FormatNumber(double dblValue)
    {
        // The early return also keeps Math.Log10 from receiving 0, whose result is negative
        // infinity.
        if (dblValue == 0.0)
            return 0.0;

        bool bIsNegative = false;
        // The sign is removed so that Log10 gets a positive argument, and it is put back on the
        // final result.
        if (dblValue < 0)
        {
            bIsNegative = true;
            dblValue = -dblValue;
        }

        // Example: 12345 gives nPowOf10 = 4 and dblDivider = 10000, so the mantissa becomes
        // 1.2345. 0.05 gives -2, a divider of 0.01 and a mantissa of 5.
        int nPowOf10 = (int)Math.Floor(Math.Log10(dblValue));
        double dblDivider = Math.Pow(10, nPowOf10);
        dblValue /= dblDivider;
        // The mantissa always lies in [1, 10), so this fixed bias of 5E-15 has the same scale
        // relative to the value whatever its magnitude.
        dblValue += 5E-015;

        // alkv comes from hwp.aamp() in MinimalFormat. The result is multiplied back by the same
        // divider, so the original magnitude is restored.
        dblValue = MathUtil.xvg(dblValue, alkv);
        dblValue *= dblDivider;

        return bIsNegative ? -dblValue : dblValue;
    }

    /// <summary>
    /// Scans the digit string once and records positions for the caller. pIndeces[1] and
    /// pCounters[1] describe the character returned by acvk(). pIndeces[2] and pCounters[2]
    /// describe the exponent. pIndeces[3] is set only when a '+' is inserted. Only the first 'e' or
    /// 'E' is handled, because each exponent branch returns.
    /// </summary>
    protected override char[] AutomaticFormat(char[] number, int[] pIndeces, int[] pCounters)
    {
        // -1 marks "not seen yet", so the exponent branch and the tail can tell whether the acvk()
        // character appeared.
        pIndeces[1] = -1;

        int pos = 0;
        while (pos < number.Length)
        {
            // If this character occurs more than once, the last occurrence before the exponent
            // wins.
            if (number[pos] == acvk())
            {
                pIndeces[1] = pos;
                pCounters[1] = 1;
                pos++;
                continue;
            }

            if (number[pos] != 'e' && number[pos] != 'E')
            {
                pos++;
                continue;
            }

            // When the acvk() character has not appeared, its position is set to the exponent
            // letter, with a count of 0.
            if (pIndeces[1] < 0)
            {
                pIndeces[1] = pos;
                pCounters[1] = 0;
            }

            pIndeces[2] = pos;

            // An exponent letter at the very end returns with pCounters[2] left as the caller
            // passed it.
            if (pos + 1 >= number.Length)
                return number;

            // A sign already present counts as two characters: the letter plus the sign.
            if (number[pos + 1] == '-' || number[pos + 1] == '+')
            {
                pCounters[2] = 2;
                return number;
            }

            // alkw is false when MinimalFormat read a '-' after the exponent letter. In that case
            // no '+' is inserted, and the exponent counts as one character.
            if (!alkw)
            {
                pCounters[2] = 1;
                return number;
            }

            // Example: with alkw true, "1E10" becomes "1E+10", with pIndeces[1] = pIndeces[2] = 1,
            // pCounters[2] = 2 and pIndeces[3] = 5 (assuming acvk() is neither '1' nor 'E').
            char[] res = new char[number.Length + 1];

            Array.Copy(number, 0, res, 0, pos + 1);
            res[pos + 1] = '+';
            Array.Copy(number, pos + 1, res, pos + 2, number.Length - pos - 1);
            number = res;
            pCounters[2] = 2;
            pIndeces[3] = number.Length;
            return number;
        }

        // When no exponent letter is found, both positions default to the end of the string with
        // zero counts.
        if (pIndeces[1] < 0)
        {
            pIndeces[1] = number.Length;
            pCounters[1] = 0;
        }

        pIndeces[2] = number.Length;
        pCounters[2] = 0;

        return number;
    }

    /// <summary>
    /// Consumes format characters from iPosition. It hands non-exponent characters to the acvk
    /// overload, which returns the next position. At the first 'E' or 'e', it switches to an inner
    /// loop that reads the exponent part until the end of the pattern, so the outer loop ends with
    /// it.
    /// </summary>
    protected override void MinimalFormat(char[] number, int iPosition, int iValueLength, FormatBuffer buffer)
    {
        bool bDigitWritten = false;
        bool bSignAllowed = false;
        // These fields are reset on every call, so AutomaticFormat and FormatNumber see only this
        // pattern's settings.
        alkw = true;
        alkv = hwp.aamp();
        hwp.aamn(-1);
        hwp.aams(-1);

        while (iPosition < iValueLength)
        {
            char symbol = number[iPosition];

            if (symbol != 'E' && symbol != 'e')
            {
                iPosition = acvk(number, iPosition, iValueLength, buffer);
                continue;
            }

            // When hwp.aamt() is non-negative, the letter is copied into axfh() as plain text, and
            // scanning continues.
            if (hwp.aamt() >= 0)
            {
                buffer.axfh().Append(number[iPosition]);
                iPosition++;
                continue;
            }

            if (hwp.aamq() >= 0)
            {
                alku = hwp.aamq();
                buffer.axfg(false, hwp.aamq() + 1);
            }
            else
            {
                // With no hwp.aamq() position, the current axfi() length is used both as alku and
                // as the argument to both axfg calls.
                alku = buffer.axfi().Length;
                buffer.axfg(true, alku);
                buffer.axfg(true, alku);
            }

            // Stores the index the 'E' is about to occupy in axfi().
            hwp.aams(buffer.axfi().Length);
            buffer.axfi().Append('E');
            bDigitWritten = false;
            bSignAllowed = true;
            iPosition++;

            // bDigitWritten turns a later '#' or '?' into '0' once a '0' has appeared. So "E0#"
            // writes "E00", while "E#0" writes "E#0".
            while (iPosition < iValueLength)
            {
                char cInsert = number[iPosition];

                switch (cInsert)
                {
                    case '#':
                        buffer.axff();
                        buffer.axfi().Append(bDigitWritten ? '0' : '#');
                        iPosition++;
                        break;

                    // Only the first '+' or '-' is taken as the exponent sign, even after digits.
                    // Any later sign goes to the acvk overload.
                    case '+':
                        if (bSignAllowed)
                        {
                            bSignAllowed = false;
                            iPosition++;
                        }
                        else
                        {
                            iPosition = acvk(number, iPosition, iValueLength, buffer);
                        }
                        break;

                    case '-':
                        if (bSignAllowed)
                        {
                            bSignAllowed = false;
                            // Clearing alkw stops AutomaticFormat from inserting '+' for positive
                            // exponents.
                            alkw = false;
                            iPosition++;
                        }
                        else
                        {
                            iPosition = acvk(number, iPosition, iValueLength, buffer);
                        }
                        break;

                    // Everything after '.' goes into axfh(). '#' characters are skipped, and all
                    // others pass through emn. The loop runs to the end of the pattern, which also
                    // ends both outer loops.
                    case '.':
                        buffer.axfh().Append(acvk());
                        iPosition++;
                        while (iPosition < iValueLength)
                        {
                            if (number[iPosition] == '#')
                                iPosition++;
                            else
                                iPosition = emn(number, iPosition, iValueLength, buffer.axfh());
                        }
                        break;

                    case '0':
                        buffer.axff();
                        bDigitWritten = true;
                        buffer.axfi().Append('0');
                        iPosition++;
                        break;

                    // '?' differs from '#' only by the extra axfg(false) call first.
                    case '?':
                        buffer.axfg(false);
                        buffer.axff();
                        buffer.axfi().Append(bDigitWritten ? '0' : '#');
                        iPosition++;
                        break;

                    default:
                        iPosition = acvk(number, iPosition, iValueLength, buffer);
                        break;
                }
            }
        }

        buffer.axfg(true, buffer.axfi().Length);

        // Scans backwards, so each Remove shifts only characters that have already been checked.
        // It drops every '#' after index hwp.aamt().
        for (int pos = buffer.axfi().Length - 1; pos > hwp.aamt(); pos--)
        {
            if (buffer.axfi()[pos] == '#')
                buffer.axfi().Remove(pos, 1);
        }

        // If nothing is left after that index, a single '0' is appended so the exponent always has
        // at least one digit.
        if (hwp.aamt() + 1 == buffer.axfi().Length)
            buffer.axfi().Append('0');
    }
}
