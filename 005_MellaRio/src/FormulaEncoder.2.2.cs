/*
 * Encodes cell and area references from formula text into compact byte tokens that hold row,
 * column and relative-or-absolute flags. EncodeFormula2 splits the token's qqr text at colons and
 * picks one of several encoders: EncodeReference2, BuildLinkedRecord, EncodeReference or
 * EncodeAreaRef, the last run once per pair of parts. Relative rows and columns are stored as
 * offsets from BaseRow and BaseColumn, wrapped into 16-bit and 8-bit ranges. ParseCellAddress and
 * UnquoteSheetName are small string helpers.
 */
using System;
using System.Text;

internal partial class FormulaEncoder 
{
    /// <summary>
    /// Writes four bytes at _Offset: two row bytes, one column byte, then flags ORed into the
    /// fourth byte, so that byte must already be zero. A relative row below BaseRow wraps, e.g.
    /// BaseRow 10 and row 7 give 65535-10+7+1 = 65533, while row 12 gives 2; columns wrap the same
    /// way within 255. Bit 6 marks a relative column and bit 7 a relative row.
    /// </summary>
    internal void WriteReference(Byte[] _Buffer, int _Offset, int _Row, int _Col, Boolean _IfRef, Boolean _IfCol)
    {
        // For an absolute row, the first two bytes of BitConverter's output for the int are copied
        // unchanged.
        if (_IfRef)
            Array.Copy(BitConverter.GetBytes(_Row)
                , 0, _Buffer, _Offset, 2);
        else if (_Row < this.BaseRow)
            Array.Copy(BitConverter.GetBytes((UInt16)(65535 - this.BaseRow + _Row + 1))
                , 0, _Buffer, _Offset, 2);
        else
            Array.Copy(BitConverter.GetBytes((UInt16)(_Row - this.BaseRow))
                , 0, _Buffer, _Offset, 2);

        if (_IfCol)
            _Buffer[_Offset + 2] = (Byte)_Col;
        else if (_Col < this.BaseColumn)
            _Buffer[_Offset + 2] = (Byte)(255 - this.BaseColumn + _Col + 1);
        else
            _Buffer[_Offset + 2] = (Byte)(_Col - this.BaseColumn);

        if (!_IfCol)
            _Buffer[_Offset + 3] |= (Byte)(1 << 6);
        if (!_IfRef)
            _Buffer[_Offset + 3] |= (Byte)(1 << 7);
    }

    /// <summary>
    /// Text without a colon is one reference. With one colon it is an area, or a linked record if
    /// '!' comes before the colon. With more colons and a '!' it is split into four parts.
    /// Otherwise the parts are paired into areas.
    /// </summary>
    private Byte[] EncodeFormula2(FormulaNode2 _Token, BindingOptions _PtgType)
    {
        int iFirstColon = _Token.qqr().IndexOf(':');
        if (iFirstColon == -1)
            return this.EncodeReference2(_Token, _Token.qqr(), _PtgType);
        int iLastColon = _Token.qqr().LastIndexOf(':');
        // A backslash right after the first colon makes the code treat the last colon as the only
        // split point, which sends the text down the one-colon path.
        if (iFirstColon != _Token.qqr().Length - 1 &&
            _Token.qqr()[iFirstColon + 1] == '\\')
            iFirstColon = iLastColon;

        int iExcl = _Token.qqr().LastIndexOf('!');
        if (iFirstColon == iLastColon)
        {
            String sCell1 = _Token.qqr().Substring(0, iFirstColon);
            String sCell2 = _Token.qqr().Substring(iFirstColon + 1).TrimEnd();

            // Only the part before the colon is searched for '!' here, replacing the value found
            // across the whole text.
            iExcl = sCell1.LastIndexOf('!');
            if (iExcl != -1)
                return this.BuildLinkedRecord(_Token, sCell1, sCell2, iExcl, _PtgType);
            return this.EncodeAreaRef(_Token, sCell1, sCell2, _PtgType);
        }

        // The four Substring calls need the '!' to lie between the first and last colon, or a
        // length goes negative.
        if (iExcl != -1)
        {
            String sExNamei = _Token.qqr().Substring(0, iFirstColon);
            String sCellRef = _Token.qqr().Substring(iFirstColon + 1, iExcl - iFirstColon - 1);
            String sSheetName = _Token.qqr().Substring(iExcl + 1, iLastColon - iExcl - 1);
            String sLastRef = _Token.qqr().Substring(iLastColon + 1);
            return this.EncodeReference(_Token, sExNamei, sCellRef, sSheetName, sLastRef, _PtgType);
        }

        // Parts are taken in pairs, e.g. "A1:B2:C3" gives an area for A1 and B2 plus a single
        // reference for C3; an odd final part becomes a lone reference.
        String[] sRefs = _Token.qqr().Split(':');
        System.Collections.ArrayList alReftkns = new System.Collections.ArrayList();
        int iBufferLng = 0;
        for (int i = 0; i < sRefs.Length; i += 2)
        {
            Byte[] bRenewal;
            if (i + 1 < sRefs.Length)
                bRenewal = this.EncodeAreaRef(_Token, sRefs[i], sRefs[i+1], _PtgType);    // Form the reference tokens
            else
                bRenewal = this.EncodeReference2(_Token, sRefs[i], _PtgType);

            alReftkns.Add(bRenewal);              // Add them to an ArrayList
            iBufferLng += bRenewal.Length;        
            // Each token after the first needs one extra byte for the 17 that follows it in the
            // output.
            if (i != 0)
                iBufferLng++;
        }

        Byte[] bData = new Byte[iBufferLng];
        int iDest = 0;
        for (int j = 0; j < alReftkns.Count; j++)
        {
            Byte[] bCurr = (Byte[])alReftkns[j];
            Array.Copy(bCurr, 0, bData, iDest, bCurr.Length);
            iDest += bCurr.Length;
            // Byte 17 is written after each token from the second on, so for "A1:B2:C3" the layout
            // is area, reference, 17.
            if (j != 0)
                bData[iDest++] = 17;
        }

        return bData;
    }

	/// <summary>
	/// Returns nine bytes whose layout is given in the comment below; any exception while parsing
	/// or writing is rethrown as a FormulaException with ParseError.
	/// </summary>
	internal Byte[] EncodeAreaRef(FormulaNode2 _Token, String _Cell1, String _Cell2, BindingOptions _PtgType)
    {
        byte[] retval = new byte[9];
        bool IfRef1D = false, IfCol1D = false, IfRef1N = false, IfCol1N = false
                , IfRef2D = false, IfCol2D = false, IfRef2N = false, IfCol2N = false;

		int FirstRow;
		int FirstCol;
		int NextRow;
		int NextCol;
        try
        {
            /* retval [0] = area token
             * retval [1-2] = first row
             * retval [3-4] = last row
             * retval [5-6] = first column and relative flags of the first cell
             * retval [7-8] = last column and relative flags of the second cell
             */

            // Analyze the both cell references ...
            bool bValid1 = this.TryParseCellReference(_Cell1, out FirstRow, out FirstCol, true, ref IfRef1D, ref IfCol1D, ref IfRef1N, ref IfCol1N);
            bool bValid2 = this.TryParseCellReference(_Cell2, out NextRow, out NextCol, true, ref IfRef2D, ref IfCol2D, ref IfRef2N, ref IfCol2N);

            // If either cell fails to parse or the two cells disagree in their N flags, no area is
            // built. Each cell is encoded alone as a Ref (or Array) reference, and the results are
            // joined with a trailing 17. Along the way each cell string is passed to qqs and qqr
            // is cleared, so this path changes the token.
            if (!bValid1 || !bValid2 || IfRef1N != IfRef2N || IfCol1N != IfCol2N)
            {
                if (_PtgType != BindingOptions.Array)
                    _PtgType = BindingOptions.Ref;

                _Token.qqs(_Cell1);
                _Token.qqr((byte[])null);
                Byte[] bFirst = this.EncodeReference2(_Token, _Token.qqr(), _PtgType);
                _Token.qqs(_Cell2);
                _Token.qqr((byte[])null);
                Byte[] bNext = this.EncodeReference2(_Token, _Token.qqr(), _PtgType);

                retval = new byte[bFirst.Length + bNext.Length + 1];
                Array.Copy(bFirst, 0, retval, 0, bFirst.Length);
                Array.Copy(bNext, 0, retval, bFirst.Length, bNext.Length);
                retval[retval.Length - 1] = 17;
                return retval;
            }

            // ... and write bitfields:
            if (IfRef1N)
            {
                // With IfRef1N only the row is written at bytes 1-2, and byte 7 is set to 255 in
                // place of a last column.
                if (IfRef1D)
                    Array.Copy(BitConverter.GetBytes(FirstRow), 0, retval, 1, 2);
                else if (FirstRow < this.BaseRow)
                    Array.Copy(BitConverter.GetBytes((UInt16)(65535 - this.BaseRow + FirstRow + 1)), 0, retval, 1, 2);
                else
                    Array.Copy(BitConverter.GetBytes((UInt16)(FirstRow - this.BaseRow)), 0, retval, 1, 2);
                retval[7] = 255;
                if (!IfRef1D)
                    retval[6] |= 128;
            }
            else if (IfCol1N)
            {
                // With IfCol1N both last-row bytes are set to 255 and only the column is written.
                // The second-cell branch below writes just the column, so these 255s stay.
                retval[3] = 255;
                retval[4] = 255;
                if (IfCol1D)
                    retval[5] = (Byte)FirstCol;
                else if (FirstCol < this.BaseColumn)
                    retval[5] = (Byte)(255 - this.BaseColumn + FirstCol + 1);
                else
                    retval[5] = (Byte)(FirstCol - this.BaseColumn);
                if (!IfCol1D)
                    retval[6] |= 64;
            }
            else
            {
                if (IfRef1D)
                    Array.Copy(BitConverter.GetBytes(FirstRow), 0, retval, 1, 2);
                else if (FirstRow < this.BaseRow)
                    Array.Copy(BitConverter.GetBytes((UInt16)(65535 - this.BaseRow + FirstRow + 1)), 0, retval, 1, 2);
                else
                    Array.Copy(BitConverter.GetBytes((UInt16)(FirstRow - this.BaseRow)), 0, retval, 1, 2);
                if (IfCol1D)
                    retval[5] = (Byte)FirstCol;
                else if (FirstCol < this.BaseColumn)
                    retval[5] = (Byte)(255 - this.BaseColumn + FirstCol + 1);
                else
                    retval[5] = (Byte)(FirstCol - this.BaseColumn);
                if (!IfRef1D)
                    retval[6] |= 128;
                if (!IfCol1D)
                    retval[6] |= 64;
            }

            // The second-cell branch always matches the first, because unequal N flags returned
            // above. With IfRef2N, bytes 3-4 get the row and byte 7 keeps its 255.
            if (IfRef2N)
            {
                if (IfRef2D)
                    Array.Copy(BitConverter.GetBytes(NextRow), 0, retval, 3, 2);
                else if (NextRow < this.BaseRow)
                    Array.Copy(BitConverter.GetBytes((UInt16)(65535 - this.BaseRow + NextRow + 1)), 0, retval, 3, 2);
                else
                    Array.Copy(BitConverter.GetBytes((UInt16)(NextRow - this.BaseRow)), 0, retval, 3, 2);
                if (!IfRef2D)
                    retval[8] |= 128;
            }
            else if (IfCol2N)
            {
                if (IfCol2D)
                    retval[7] = (Byte)NextCol;
                else if (NextCol < this.BaseColumn)
                    retval[7] = (Byte)(255 - this.BaseColumn + NextCol + 1);
                else
                    retval[7] = (Byte)(NextCol - this.BaseColumn);
                if (!IfCol2D)
                    retval[8] |= 64;
            }
            else
            {
                if (IfRef2D)
                    Array.Copy(BitConverter.GetBytes(NextRow), 0, retval, 3, 2);
                else if (NextRow < this.BaseRow)
                    Array.Copy(BitConverter.GetBytes((UInt16)(65535 - this.BaseRow + NextRow + 1)), 0, retval, 3, 2);
                else
                    Array.Copy(BitConverter.GetBytes((UInt16)(NextRow - this.BaseRow)), 0, retval, 3, 2);
                if (IfCol2D)
                    retval[7] = (Byte)NextCol;
                else if (NextCol < this.BaseColumn)
                    retval[7] = (Byte)(255 - this.BaseColumn + NextCol + 1);
                else
                    retval[7] = (Byte)(NextCol - this.BaseColumn);
                if (!IfRef2D)
                    retval[8] |= 128;
                if (!IfCol2D)
                    retval[8] |= 64;
            }
        }
		catch (Exception)
        {
            throw new FormulaException(ErrorCode2.ParseError, ErrorMessage);
        }

        // Only the second cell's flags are checked: if either is false the first byte is 45,
        // otherwise it depends on _PtgType. Any _PtgType other than the three cases leaves it 0.
        if (!IfCol2D || !IfRef2D)
        {
            retval[0] = 45;
        }
        else
        {
            switch (_PtgType)
            {
                case BindingOptions.Ref: // reference `Type
                    retval[0] = 37;
                    break;
                case BindingOptions.Value: // reference `Type
                    retval[0] = 69;
                    break;
                case BindingOptions.Array: // reference `Type
                    retval[0] = 101;
                    break;
            }
        }

        return retval;
    }

    /// <summary>
    /// Handles three forms. Text not starting with A-Z is read as a 1-based row number, so "5"
    /// gives row 4. Text not ending in a digit is read as a column. Anything else goes to atxy for
    /// both. For a missing part, _IfCalc picks 0 or the maximum, 255 or 65535. Empty text throws,
    /// and lowercase text falls to Int32.Parse.
    /// </summary>
    private void ParseCellAddress(String ptgName, out int _Row, out int _Column, bool _IfCalc)
    {
        if (ptgName[0] < 'A' || ptgName[0] > 'Z')
        {
            _Row = Int32.Parse(ptgName);
            _Row -= 1;
            _Column = _IfCalc ? 0 : 255;
        }
        else if (ptgName[ptgName.Length - 1] < '0' || ptgName[ptgName.Length - 1] > '9')
        {
            _Column = DateConverter.atxv(ptgName);   // get the column reference
            _Row = _IfCalc ? 0 : 65535;
        }
        else
        {
            DateConverter.atxy(ptgName, out _Row, out _Column);
        }
    }

    /// <summary>
    /// Only text wrapped in single quotes is changed: the quotes are removed and a Replace is
    /// applied using two strings from RecordTableEnumerator.lp. Empty input throws on the index.
    /// </summary>
    private String UnquoteSheetName(String _Unmodified)
    {
        if (_Unmodified[0] == '\'' && _Unmodified[_Unmodified.Length - 1] == '\'')
        {
            _Unmodified = _Unmodified.Substring(1, _Unmodified.Length - 2);
            _Unmodified = _Unmodified.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.lp(""), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.lp(""));
        }
        return _Unmodified;
    }
}
