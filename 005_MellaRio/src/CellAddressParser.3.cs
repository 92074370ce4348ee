/*
 * Encodes a pair of cell addresses on a sheet range into an 11-byte reference token. The sheet
 * range is resolved against the workbook's sheet list, and a reference index is looked up or
 * obtained for that book and range. Each address is parsed with TryParseCellAddress and written as
 * a two-byte x, a one-byte y and a flag byte, with x and y stored as offsets from LowBound and
 * HighBound when mcq() is true and that part is not absolute.
 */
using System;

internal partial class CellAddressParser
{
    #region Read Methods

    /// <summary>
    /// Byte layout: 0 holds 59, 1-2 the reference index, 3-4 and 5-6 the x of the first and second
    /// cell, 7 and 9 their y, and 8 and 10 their flags (0x80 means x is not absolute, 0x40 means y
    /// is not absolute).
    /// </summary>
    private byte[] EncodeCellReference(RecordNode node, String firstSheet, String lastSheet, String firstCell, String lastCell, TextAlignment2 thisbook)
    {
        // Find the first relative path of the workbook
        int book = 0;
        // Picks the index of the first entry in tel() whose path IsRelative; book stays 0 when the
        // list is null, empty or has no relative entry.
        if (workbook.tel() != null && workbook.tel().Count != 0)
            for (int j = 0; j < workbook.tel().Count; j++)
            {
                FilePath path = workbook.tel().ajyu(j);
                if (path.IsRelative())
                {
                    book = j;
                    break;
                }
            }

        byte[] res;
        try
        {
            // Find the first sheet
            String name = UnquoteText(firstSheet).ToUpper();
            // Sheet names are matched after UnquoteText and ToUpper on both sides, so the match
            // ignores case and the first matching sheet wins.
            bool found = false;
            int first = 0, last = 0;
            for (int j = 0; j < workbook.Count; j++)
            {
                if (workbook.tdj(j).loo().ToUpper() == name)
                {
                    found = true;
                    first = j;
                    break;
                }
            }
            if (!found)
                throw new FormulaException(ErrorCode3.kbl, "Sheet not found: " + node.Name);

            // Find the last sheet
            name = UnquoteText(lastSheet).ToUpper();
            found = false;
            for (int j = 0; j < workbook.Count; j++)
            {
                if (workbook.tdj(j).loo().ToUpper() == name)
                {
                    last = j;
                    found = true;
                    break;
                }
            }
            // The last sheet must exist and must not come before the first, so for example first=2
            // and last=1 is rejected.
            if (!found || last < first)
                throw new FormulaException(ErrorCode3.kbl, "Invalid sheet range: " + host);

            // A result of -1 from mez means no index was returned for this book and sheet range,
            // and mfa is then asked for one using ushort values.
            int ixti = workbook.tds().mez(book, first, last);
            if (ixti == -1)
                ixti = workbook.tds().mfa((ushort)book, (ushort)first, (ushort)last);

            // create new byte[] and copy data to it
            res = new byte[11];
            // BitConverter writes in machine byte order, and only the two low bytes of ixti are
            // kept.
            Array.Copy(BitConverter.GetBytes((ushort)ixti), 0, res, 1, 2);

            #region Append Data

            try
            {
                int x, y;
                bool fabsx = false, fabsy = false, rowRange = false, colRange = false;
                // fabsx and fabsy come back true for absolute parts, and rowRange and colRange
                // mark an address that names only x or only y.
                TryParseCellAddress(firstCell, out x, out y, true, ref fabsx, ref fabsy, ref rowRange, ref colRange);

                // When only x is given, y spans the whole range: byte 9 becomes 0xFF here and the
                // second cell fills only its x.
                if (rowRange)
                {
                    // X
                    if (mcq() && !fabsx)
                    {
                        // A negative offset wraps to 16 bits: x=3 and LowBound=5 give 0xFFFF-5+3+1
                        // = 0xFFFE, which is -2.
                        if (!(x >= LowBound))
                            Array.Copy(BitConverter.GetBytes((ushort)(0xFFFF - LowBound + x + 1)), 0, res, 3, 2);
                        else
                            Array.Copy(BitConverter.GetBytes((ushort)(x - LowBound)), 0, res, 3, 2);
                    }
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, res, 3, 2);

                    res[9] = 0xFF;
                    if (!fabsx)
                        res[8] |= 0x80;
                }
                else if (colRange)
                {
                    // When only y is given, bytes 5-6 are set to 0xFFFF for the second cell's x,
                    // and only y is encoded.
                    res[5] = 0xFF;
                    res[6] = 0xFF;

                    // Y
                    if (mcq() && !fabsy)
                    {
                        // The same wrap in 8 bits: y=2 and HighBound=4 give 0xFF-4+2+1 = 0xFE,
                        // which is -2.
                        if (!(y >= HighBound))
                            res[7] = (byte)(0xFF - HighBound + y + 1);
                        else
                            res[7] = (byte)(y - HighBound);
                    }
                    else
                        res[7] = (byte)y;

                    if (!fabsy)
                        res[8] |= 0x40;
                }
                else
                {
                    // X
                    if (mcq() && !fabsx)
                    {
                        if (!(x >= LowBound))
                            Array.Copy(BitConverter.GetBytes((ushort)(0xFFFF - LowBound + x + 1)), 0, res, 3, 2);
                        else
                            Array.Copy(BitConverter.GetBytes((ushort)(x - LowBound)), 0, res, 3, 2);
                    }
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, res, 3, 2);

                    // Y
                    if (mcq() && !fabsy)
                    {
                        if (!(y >= HighBound))
                            res[7] = (byte)(0xFF - HighBound + y + 1);
                        else
                            res[7] = (byte)(y - HighBound);
                    }
                    else
                        res[7] = (byte)y;

                    if (!fabsx)
                        res[8] |= 0x80;
                    if (!fabsy)
                        res[8] |= 0x40;
                }

                // Second cell
                bool firstRowRange = rowRange;
                bool firstColRange = colRange;
                // The ref flags are reset because TryParseCellAddress takes them by ref, so values
                // from the first cell would otherwise reach the second parse.
                fabsx = false;
                fabsy = false;
                rowRange = false;
                colRange = false;
                TryParseCellAddress(lastCell, out x, out y, true, ref fabsx, ref fabsy, ref rowRange, ref colRange);
                // Both addresses must be of the same kind, either both x-only, both y-only or both
                // full cells.
                if (firstRowRange != rowRange || firstColRange != colRange)
                    throw new FormulaException(ErrorCode3.kbl, "Relative and absolute reference to one cell in one defined name.");

                if (rowRange)
                {
                    // X2
                    if (mcq() && !fabsx)
                    {
                        if (!(x >= LowBound))
                            Array.Copy(BitConverter.GetBytes((ushort)(0xFFFF - LowBound + x + 1)), 0, res, 5, 2);
                        else
                            Array.Copy(BitConverter.GetBytes((ushort)(x - LowBound)), 0, res, 5, 2);
                    }
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, res, 5, 2);

                    if (!fabsx)
                        res[10] |= 0x80;
                }
                else if (colRange)
                {
                    // Y2
                    if (mcq() && !fabsy)
                    {
                        if (!(y >= HighBound))
                            res[9] = (byte)(0xFF - HighBound + y + 1);
                        else
                            res[9] = (byte)(y - HighBound);
                    }
                    else
                        res[9] = (byte)y;

                    if (!fabsy)
                        res[10] |= 0x40;
                }
                else
                {
                    // X2
                    if (mcq() && !fabsx)
                    {
                        if (!(x >= LowBound))
                            Array.Copy(BitConverter.GetBytes((ushort)(0xFFFF - LowBound + x + 1)), 0, res, 5, 2);
                        else
                            Array.Copy(BitConverter.GetBytes((ushort)(x - LowBound)), 0, res, 5, 2);
                    }
                    else
                        Array.Copy(BitConverter.GetBytes((ushort)x), 0, res, 5, 2);

                    // Y2
                    if (mcq() && !fabsy)
                    {
                        if (!(y >= HighBound))
                            res[9] = (byte)(0xFF - HighBound + y + 1);
                        else
                            res[9] = (byte)(y - HighBound);
                    }
                    else
                        res[9] = (byte)y;

                    // The second cell's flags use the same bits in byte 10 as byte 8 does for the
                    // first cell.
                    if (!fabsx)
                        res[10] |= 0x80;
                    if (!fabsy)
                        res[10] |= 0x40;
                }
            }
            catch (Exception)
            {
                // Any failure while parsing or encoding, including the mismatch above, is reported
                // with the shared errorMessage.
                throw new FormulaException(ErrorCode3.kbl, errorMessage);
            }

            #endregion

            // The token id is written last, after the rest of the buffer has been filled.
            res[0] = (byte)59;
        }
        catch (Exception)
        {
            // This catch also catches the FormulaExceptions thrown by the sheet checks, so callers
            // get errorMessage in place of the sheet-specific text.
            throw new FormulaException(ErrorCode3.kbl, errorMessage);
        }

        return res;
    }
    #endregion
}
