/*
 * Provides the significant-digit path of a number format. One overload scales a value into the
 * single-digit range before rounding. Another parses the exponent part of a pattern into the
 * DigitBuffer and FormatState. The third locates the separator and exponent in a formatted
 * character buffer, inserting a '+' after 'E' when alnw is still set. The parse overload sets alnv
 * and alnw, which the other two read, so it must run before them.
 */
using System;

internal class SignificantDigitRounder : NumberFormatBase
{
    internal SignificantDigitRounder(FormatContext wbook, string sLine) : base(wbook, sLine) { }

    protected override double __n5feceb66ffc86f38d952786c(double number)
    {
        int iExp;
        double iPow10;
        bool isNeg = false;
        // Zero returns early because Math.Log10(0) is negative infinity, which would break the
        // exponent cast below.
        if (number == 0) return 0.0;
        if (number < 0)
        {
            isNeg = true;
            number = -number;
        }

        // For 1234.5, Log10 gives about 3.09, so iExp is 3 and iPow10 is 1000. The value becomes
        // 1.2345, gets the small 5E-15 nudge, passes through DoubleRounding.xxv with alnv, and is
        // scaled back by 1000.
        iExp = (int)Math.Floor(Math.Log10(number));

        iPow10 = Math.Pow(10, iExp);
        number /= iPow10;
        number += 5E-15;
        number = DoubleRounding.xxv(number, alnv) * iPow10;

        if (isNeg) return -number;  else return number;
    }

    protected override char[] __n5feceb66ffc86f38d952786c(
        char[] chBuf,
        int[] pos,
        int[] length)
    {
        // pos[1] starts at -1 to mean no separator seen yet. A later match of acyb() before the
        // exponent overwrites an earlier one.
        pos[1] = -1;

        for (int i = 0; i < chBuf.Length; i++)
        {
            if (chBuf[i] == acyb())
            {
                pos[1] = i;
                length[1] = 1;
                continue;
            }
            if (chBuf[i] != 'e' && chBuf[i] != 'E')
            {
                continue;
            }
            // With no separator before the exponent, the separator slot becomes an empty span at
            // the 'E'.
            if (pos[1] < 0)
            {
                pos[1] = i;
                length[1] = 0;
            }
            pos[2] = i;
            // An 'E' in the last slot returns at once, leaving length[2] unset.
            if (i + 1 >= chBuf.Length)
            {
                return chBuf;
            }
            if (chBuf[i + 1] == '-' || chBuf[i + 1] == '+')
            {
                length[2] = 2;
            }
            else if (!alnw)
            {
                length[2] = 1;
            }
            else
            {
                // Insert a '+'
                char[] tmpBuf = new char[chBuf.Length + 1];
                System.Array.Copy(chBuf, 0, tmpBuf, 0, i + 1);
                tmpBuf[i + 1] = '+';
                System.Array.Copy(chBuf, i + 1, tmpBuf, i + 2, chBuf.Length - i - 1);
                chBuf = tmpBuf;

                length[2] = 2;
                pos[3] = chBuf.Length;
            }
            return chBuf;
        }
        // With no 'E' found, both the separator and the exponent become empty spans at the
        // buffer's end.
        if (pos[1] < 0)
        {
            pos[1] = chBuf.Length;
            length[1] = 0;
        }
        pos[2] = chBuf.Length;
        length[2] = 0;
        return chBuf;
    }

    protected override void __n5feceb66ffc86f38d952786c(
        char[] sCharKeeper,
        int iIndex,
        int iEnd,
        DigitBuffer sbf2Type)
    {
        bool isNum = false;
        bool hasExp = false;
        // alnw starts true; only a '-' taken as the exponent sign clears it, which stops the '+'
        // insertion when formatting.
        alnw = true;
        alnv = FormatState.aape();
        FormatState.aapc(-1);
        FormatState.aaph(-1);

        while (iIndex < iEnd)
        {
            char ch = sCharKeeper[iIndex];
            if (ch != 'E' && ch != 'e')
            {
                iIndex = acyb(sCharKeeper, iIndex, iEnd, sbf2Type);
                continue;
            }
            // Once FormatState.aapi() is non-negative, an 'E' is copied literally into axin
            // instead of starting an exponent.
            if (FormatState.aapi() >= 0)
            {
                sbf2Type.axin().Append(sCharKeeper[iIndex]);
                iIndex++;
                continue;
            }
            if (FormatState.aapf() >= 0)
            {
                alnu = FormatState.aapf();
                sbf2Type.axim(false, FormatState.aapf() + 1);
            }
            else
            {
                alnu = sbf2Type.axio().Length;
                sbf2Type.axim(true, alnu);
                sbf2Type.axim(true, alnu);
            }
            // aaph records where the 'E' sits in axio before it is appended.
            FormatState.aaph(sbf2Type.axio().Length);
            sbf2Type.axio().Append('E');
            isNum = false;
            hasExp = true;
            iIndex++;

            while (iIndex < iEnd)
            {
                char cur = sCharKeeper[iIndex];

                switch (cur)
                {
                    case '#':
                        sbf2Type.axil();
                        sbf2Type.axio().Append(isNum ? '0' : '#');
                        iIndex++;
                        continue;
                    case '?':
                        sbf2Type.axim(false);
                        sbf2Type.axil();
                        sbf2Type.axio().Append(isNum ? '0' : '#');
                        iIndex++;
                        continue;
                    case '0':
                        sbf2Type.axil();
                        isNum = true;
                        sbf2Type.axio().Append('0');
                        iIndex++;
                        continue;
                    // hasExp is cleared only by a sign, so the first '+' or '-' after 'E' is
                    // consumed as the exponent sign even if '#', '0' or '?' came before it. Any
                    // later sign goes to acyb.
                    case '+':
                        if (hasExp)
                        {
                            hasExp = false;
                            iIndex++;
                        }
                        else
                        {
                            iIndex = acyb(sCharKeeper, iIndex, iEnd, sbf2Type);
                        }
                        continue;
                    case '-':
                        if (hasExp)
                        {
                            hasExp = false;
                            alnw = false;
                            iIndex++;
                        }
                        else
                        {
                            iIndex = acyb(sCharKeeper, iIndex, iEnd, sbf2Type);
                        }
                        continue;
                    case '.':
                        sbf2Type.axin().Append(acyb());
                        iIndex++;
                        // After a '.', this loop consumes the rest of the pattern, dropping '#'
                        // and passing everything else to eol.
                        while (iIndex < iEnd)
                        {
                            if (sCharKeeper[iIndex] == '#')
                            {
                                iIndex++;
                            }
                            else
                            {
                                iIndex = eol(sCharKeeper, iIndex, iEnd, sbf2Type.axin());
                            }
                        }
                        continue;
                    default:
                        iIndex = acyb(sCharKeeper, iIndex, iEnd, sbf2Type);
                        continue;
                }
            }
        }

        sbf2Type.axim(true, sbf2Type.axio().Length);
        // Scanning from the end removes every '#' above index aapi() without shifting indexes
        // still to be checked. If aapi() is 1 and axio is "0E##", the result is "0E". That length
        // equals aapi() + 1, so a '0' is appended, giving "0E0".
        for (int dataCount = sbf2Type.axio().Length - 1; dataCount > FormatState.aapi(); dataCount--)
        {
            if (sbf2Type.axio()[dataCount] == '#')
            {
                sbf2Type.axio().Remove(dataCount, 1);
            }
        }
        if (FormatState.aapi() + 1 == sbf2Type.axio().Length)
        {
            sbf2Type.axio().Append('0');
        }
    }
}
