/*
 * Turns one formula operand into the byte tokens of a parsed formula, choosing the form from the
 * operand's text: a quoted string, a number, a name, a workbook name, or a cell, area or
 * sheet-qualified reference. WriteValue reads the operand text from the ByteWriter3 record and
 * stores the finished bytes back on it. Reference text goes through EncodeExpression, which splits
 * on colons and passes single cells to EncodeReference2 and pairs of ends to EncodeArea. In most
 * reference tokens the first byte depends on the CellFormat8 value and on IsSharedFormula(), and
 * column and row fields are written relative to firstOffset and secondOffset.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;

internal partial class CellReferenceParser
{
	/// <summary>
	/// The tests run in order and the first match wins, so quoted text is never read as a number or
	/// a name. The operand text must be non-empty, because its first character is read at once.
	/// </summary>
	private void WriteValue(ByteWriter3 A_0/* Record */, CellFormat8 A_1)
	{
		string text = A_0.qqp();
		
		// Example: "ab" (quotes included) has length 4, so the payload length is 2 and the buffer
		// is 7 bytes: 0x17, 02 00, then the UTF-16 bytes 61 00 62 00.
		if( text[0] == '\"' && text[text.Length-1] == '\"' )
		{
			//string literal
			int length;
			try{
				length = text.Length - 2;
				// The payload length is counted without the two quotes and may not pass 0xFF
				// characters.
				if( length > 0xFF )
					throw new FormulaException(ErrorCode3.SAFEARRAY_LAYOUT_INVALID_ELEMENT_BYTES, ErrorMessage);
				// An empty literal still needs the 3-byte header, with its length bytes left at
				// zero.
				if( length == 0 )
				{
					A_0.qqp(new byte[3]);
					A_0.qqq()[0] = 0x17;
					return;
				}
				if( formulaContext.srt().aemp().ysd )
				{
					// The mapping can change the text, so the length is taken again from the
					// mapped result.
					text = CodeMapper.amcm(text);
					length = text.Length - 2;
				}
				// Copying starts at byte 2 of the UTF-16 bytes so that the opening quote is
				// skipped; the closing quote falls past the copied range.
				byte[] txtBin = Encoding.Unicode.GetBytes(text);
				A_0.qqp(new byte[3 + length*2]);
				A_0.qqq()[0] = 0x17;  //ptgStr
				Array.Copy(BitConverter.GetBytes(length), 0, A_0.qqq(), 1, 2);
				//the double quote ignored
				Array.Copy(txtBin, 2, A_0.qqq(), 3, length+length);
			}
			catch{
				// Every exception in the block, the length-limit one included, comes out as this
				// FormulaException.
				throw new FormulaException(ErrorCode3.SAFEARRAY_LAYOUT_INVALID_ELEMENT_BYTES, ">>>>>OTHER.PARSER.SPR807.4");
			}
			return;
		}
		
		if( SpreadsheetMetrics.IsNumericLiteral(text) )
		{
			double dblVal = double.Parse(text, CultureInfo.InvariantCulture);
			// Only whole values from 0 to 65535 take the short integer form. For example, 42 gives
			// 1E 2A 00, while 3.5 (3.5 - 3 = 0.5) or -1 gives the 9-byte double form.
			if( dblVal < 0 || dblVal > 65535 || dblVal - (ushort)dblVal > double.Epsilon )
			{
				//normal double num byte structure
				A_0.qqp(new byte[9]);
				A_0.qqq()[0] = 0x1F;  //ptgNum
				Array.Copy(BitConverter.GetBytes(dblVal), 0, A_0.qqq(), 1, 8);
				return;
			}
			//it's an integer
			ushort usVal = (ushort)dblVal;
			A_0.qqp(new byte[3]);
			A_0.qqq()[0] = 0x1E;//ptgInt
			Array.Copy(BitConverter.GetBytes(usVal), 0, A_0.qqq(), 1, 2);
			return;
		}
		
		if( IsValidName(A_0.qqp()) )
		{
			//name references
			int[] idx = BlockList.aiuq(formulaContext, A_0.qqp());
			// The two ushorts taken from idx go to offsets 1 and 3; bytes 5 and 6 stay zero.
			A_0.qqp(new byte[7]);
			
			switch(A_1)
			{
				case CellFormat8.EXCEL:
					A_0.qqq()[0] = 0x39;  //ptgNameX, ref class = reference
					break;
				case CellFormat8.ABSOLUTE:
					A_0.qqq()[0] = 0x59;  //ptgNameX, ref class = value
					break;
				case CellFormat8.RELATIVE_ROW:
					A_0.qqq()[0] = 0x79;  //ptgNameX, ref class = array
					break;
			}
			Array.Copy(BitConverter.GetBytes((ushort)idx[0]), 0, A_0.qqq(), 1, 2);
			Array.Copy(BitConverter.GetBytes((ushort)idx[1]), 0, A_0.qqq(), 3, 2);
			return;
		}
		
		// This branch is used only when sqw() returns null. When there is no parseContext, the
		// sheet index passed on is -1.
		if( formulaContext.sqw() == null && IsWorkbookName(A_0.qqp()) )
		{
			int contextSheetIndex = -1;
			if( parseContext != null )
				contextSheetIndex = parseContext.tpj().afoo().lhu();
			bool hasExternal;
			A_0.qqp(FormulaRecordCodec.EncodeExternalReference(formulaContext, contextSheetIndex, firstOffset, secondOffset, A_0.qqp(), A_1, out hasExternal));
			if( hasExternal )
				SetHasExternalReference(true);
			return;
		}
		
		// Text carrying a sheet qualifier is encoded as one reference; any other text may still
		// hold colons and goes through EncodeExpression.
		if( HasSheetQualifier(A_0.qqp()) )
			A_0.qqp(EncodeReference2(A_0, A_0.qqp(), A_1));
		else
			A_0.qqp(EncodeExpression(A_0, A_1));
	}
	
	
	/// <summary>
	/// Encodes one cell reference, with or without a "sheet!" prefix, split at the last '!' outside
	/// quotes. Any exception falls back to EncodeReference.
	/// </summary>
	internal byte[] EncodeReference2(ByteWriter3 A_0/*postoffice.Record*/, string A_1/*string*/, CellFormat8 A_2/*QuoteType*/)
	{
		byte[] v;
		
		int col = 0, row = 0;
		bool rowRelative = false;
		bool colRelative = false;
		bool wholeColumn = false;
		bool wholeRow = false;
		
		try{
			//bang
			int idxB = CellValueHelper.LastIndexOfUnquoted(A_1, '!');
			// A trailing '!' with nothing after it yields the 2-byte error token.
			if( idxB == A_1.Length - 1 )
			{
				v = new byte[2];
				v[0] = 0x1C;//ptgErr
				v[1] = 0x17;
				return v;
			}
			
			if( idxB == -1 )
			{
				if( !TryParseCellReference(A_1, out col, out row, false, ref colRelative, ref rowRelative, ref wholeColumn, ref wholeRow) )
					return EncodeReference(A_0, A_1, A_2);
				
				// The column is written at offset 1 and the row at offset 5. Byte 6 then gets bit
				// 64 for an absolute row and bit 128 for an absolute column.
				v = new byte[7];
				ValueCodec2.anrx(v, 1, col, firstOffset, colRelative, IsSharedFormula());
				ValueCodec2.anrv(v, 5, row, secondOffset, rowRelative, IsSharedFormula());
				if( !rowRelative )
					v[6] |= 64;
				if( !colRelative )
					v[6] |= 128;
				
				// The three CellFormat8 values choose the 0x20, 0x40 or 0x60 class bits, added to
				// base 0x0C for shared formulas or 0x04 otherwise.
				if( IsSharedFormula() )
				{
					switch(A_2)
					{
						case CellFormat8.EXCEL:
							v[0] = 0x2C; //ptgRefN
							break;
						case CellFormat8.ABSOLUTE:
							v[0] = 0x4C; //ptgRefN
							break;
						case CellFormat8.RELATIVE_ROW:
							v[0] = 0x6C; //ptgRefN
							break;
					}
				}
				else
				{
					switch(A_2)
					{
						case CellFormat8.EXCEL:
							v[0] = 0x24; //ptgRef
							break;
						case CellFormat8.ABSOLUTE:
							v[0] = 0x44; //ptgRef
							break;
						case CellFormat8.RELATIVE_ROW:
							v[0] = 0x64; //ptgRef
							break;
					}
				}
				return v;
			}
			
			// A leading '!' leaves the sheet name empty.
			string sheetN = "";//sheet name, delivered by bang
			if( idxB != 0 )
				sheetN = A_1.Substring(0, idxB);
			
			// ResolveReference returns the sheet index at position 0; positions 1 and 2 are passed
			// on only to EncodeExternalName.
			int[] iarr = CellValueHelper.ResolveReference(formulaContext, sheetN);
			int sheetIdx = iarr[0];
			int r1 = iarr[1];
			int r2 = iarr[2];
			
			string cRef = A_1.Substring(idxB+1);
			
			if( sheetIdx == -1 )
				return EncodeReference(A_0, A_1, A_2);
			
			if( TryParseCellReference(cRef, out col, out row, false, ref colRelative, ref rowRelative, ref wholeColumn, ref wholeRow) )
			{
				// The 3D form puts the sheet index at 1, the column at 3 and the row at 7, with
				// the absolute flags in byte 8.
				v = new byte[9];
				ValueCodec2.anrx(v, 3, col, firstOffset, colRelative, IsSharedFormula());
				ValueCodec2.anrv(v, 7, row, secondOffset, rowRelative, IsSharedFormula());
				if( !rowRelative )
					v[8] |= 64;
				if( !colRelative )
					v[8] |= 128;
				
				switch(A_2)
				{
					case CellFormat8.EXCEL:
						v[0] = 0x3A; //ptgRef3d
						break;
					case CellFormat8.ABSOLUTE:
						v[0] = 0x5A; //ptgRef3d
						break;
					case CellFormat8.RELATIVE_ROW:
						v[0] = 0x7A; //ptgRef3d
						break;
				}
				Array.Copy(BitConverter.GetBytes((ushort)sheetIdx), 0, v, 1, 2);
				return v;
			}
			
			if( cRef != "[unreadable]" )
				return EncodeExternalName(formulaContext, r1, sheetIdx, r2, cRef, A_0.qqt(), A_2);
			
			// Here only the sheet index is filled in; the bytes after it stay zero.
			v = new byte[9];
			switch(A_2)
			{
				case CellFormat8.EXCEL:
					v[0] = 0x3C; //ptgRefErr3d
					break;
				case CellFormat8.ABSOLUTE:
					v[0] = 0x5C; //ptgRefErr3d
					break;
				case CellFormat8.RELATIVE_ROW:
					v[0] = 0x7C; //ptgRefErr3d
					break;
			}
			Array.Copy(BitConverter.GetBytes((ushort)sheetIdx), 0, v, 1, 2);
			return v;
		}
		catch (Exception){
			return EncodeReference(A_0, A_1, A_2);
		}
	}
	
	/// <summary>
	/// Splits the record's operand text on ':' to build a single reference, one area, a
	/// sheet-qualified range or a chain of ranges.
	/// </summary>
	private byte[] EncodeExpression(ByteWriter3 A_0, CellFormat8 A_1)
	{
		int idxF_C = A_0.qqp().IndexOf(':');
		if( idxF_C == -1 )
			return EncodeReference2(A_0, A_0.qqp(), A_1);
		
		int idxL_C = A_0.qqp().LastIndexOf(':');
		// If a backslash follows the first colon, the text is treated as having one split point,
		// at the last colon.
		if( idxF_C != A_0.qqp().Length - 1 && A_0.qqp()[idxF_C+1] == '\\' )
			idxF_C = idxL_C;
		
		int idxB = A_0.qqp().LastIndexOf('!');
		
		// With a single split point, the end is trimmed of trailing spaces, and a '!' in the start
		// sends the pair to EncodeSubstring.
		if( idxF_C == idxL_C )
		{
			string start = A_0.qqp().Substring(0, idxF_C);
			string end = A_0.qqp().Substring(idxF_C+1).TrimEnd();
			
			idxB = start.LastIndexOf('!');
			if( idxB != -1 )
				return EncodeSubstring(A_0, start, end, idxB, A_1);
			return EncodeArea(A_0, start, end, A_1);
		}
		
		// The sheet name runs up to the last '!', and the two ends lie on either side of the last
		// colon.
		if( idxB != -1 )
		{
			//sheet name
			string sheetN = A_0.qqp().Substring(0, idxB);
			string r1 = A_0.qqp().Substring(idxB+1, idxL_C-idxB-1);
			string r2 = A_0.qqp().Substring(idxL_C+1);
			
			return EncodeNamedRef(A_0, sheetN, r1, r2, A_1);
		}
		
		//parser cell areas
		string[] s = A_0.qqp().Split(':');
		ArrayList parsings = new ArrayList();
		int cbUsed = 0;
		// Parts are paired into areas, and an odd last part becomes a single reference. Each part
		// after the first adds one byte for the range operator. Example: "A1:B2:C3" gives 13 + 7 +
		// 1 = 21 bytes.
		for(int i=0; i<s.Length; i+=2)
		{
			byte[] tmp;
			if( i+1 < s.Length )
				tmp = EncodeArea(A_0, s[i], s[i+1], A_1);
			else
				tmp = EncodeReference2(A_0, s[i], A_1);
			parsings.Add(tmp);
			cbUsed += tmp.Length;
			if( i != 0 )
				cbUsed++;
		}
		
		byte[] v = new byte[cbUsed];
		int cbCurr = 0;
		for(int j=0; j<parsings.Count; j++)
		{
			byte[] vv = (byte[])parsings[j];
			Array.Copy(vv, 0, v, cbCurr, vv.Length);
			cbCurr += vv.Length;
			// The operator is written after its second operand, so the output is area, reference,
			// 0x11.
			if( j != 0 )
				v[cbCurr++] = 0x11; //ptgRange
		}
		return v;
	}

	/// <summary>
	/// Encodes "start:end" as one 13-byte area token. The columns go at 1 and 5 and the rows at 9
	/// and 11, and the absolute flags (128 for column, 64 for row) go in bytes 10 and 12.
	/// </summary>
	internal byte[] EncodeArea(ByteWriter3 A_0, string A_1/*start*/, string A_2/*end*/, CellFormat8 A_3/*QuoteType*/)
	{
		byte[] v = new byte[13];
		
		int c1=0, c2=0;
		int r1=0, r2=0;
		
		bool c1ColR=false, c1RowR=false, c1WholeCol=false, c1WholeRow=false;
		bool c2ColR=false, c2RowR=false, c2WholeCol=false, c2WholeRow=false;
		
		try{
			// Both ends are parsed with the fourth argument true.
			bool m1Validated = TryParseCellReference(A_1, out c1, out r1, true, ref c1ColR, ref c1RowR, ref c1WholeCol, ref c1WholeRow);
			bool m2Validated = TryParseCellReference(A_2, out c2, out r2, true, ref c2ColR, ref c2RowR, ref c2WholeCol, ref c2WholeRow);
			
			//special cases
			if( !m1Validated || !m2Validated || c1WholeCol != c2WholeCol || c1WholeRow != c2WholeRow )
			{
				//encode both ends separately and join them by the range operator
				if( A_3 != CellFormat8.RELATIVE_ROW )
					A_3 = CellFormat8.EXCEL;
				
				// If either end fails to parse, or the two ends differ in whole-column or
				// whole-row kind, each end is encoded alone and 0x11 is appended. ABSOLUTE is
				// changed to EXCEL for this.
				A_0.qqq(A_1);
				A_0.qqp((byte[])null);
				byte[] first = EncodeReference2(A_0, A_0.qqp(), A_3);
				A_0.qqq(A_2);
				A_0.qqp((byte[])null);
				byte[] second = EncodeReference2(A_0, A_0.qqp(), A_3);
				
				v = new byte[first.Length + second.Length + 1];
				Array.Copy(first, 0, v, 0, first.Length);
				Array.Copy(second, 0, v, first.Length, second.Length);
				v[v.Length - 1] = 0x11; //ptgRange
				return v;
			}
			
			if( c1WholeCol )
			{
				ValueCodec2.anrx(v, 1, c1, firstOffset, c1ColR, IsSharedFormula());
				ValueCodec2.anrx(v, 5, c2, firstOffset, c2ColR, IsSharedFormula());
				// For whole columns the first row slot stays zero and the constant 16383 fills the
				// second row slot, so only the column flags are set.
				Array.Copy(BitConverter.GetBytes(16383), 0, v, 11, 2);
				if( !c1ColR )
					v[10] |= 128;
				if( !c2ColR )
					v[12] |= 128;
			}
			else if( c1WholeRow )
			{
				// For whole rows the column slots hold zero and the constant 1048575, so only the
				// row flags are set.
				Array.Copy(BitConverter.GetBytes(1048575), 0, v, 5, 4);
				ValueCodec2.anrv(v, 9, r1, secondOffset, c1RowR, IsSharedFormula());
				ValueCodec2.anrv(v, 11, r2, secondOffset, c2RowR, IsSharedFormula());
				if( !c1RowR )
					v[10] |= 64;
				if( !c2RowR )
					v[12] |= 64;
			}
			else
			{
				ValueCodec2.anrx(v, 1, c1, firstOffset, c1ColR, IsSharedFormula());
				ValueCodec2.anrx(v, 5, c2, firstOffset, c2ColR, IsSharedFormula());
				ValueCodec2.anrv(v, 9, r1, secondOffset, c1RowR, IsSharedFormula());
				ValueCodec2.anrv(v, 11, r2, secondOffset, c2RowR, IsSharedFormula());
				if( !c1ColR )
					v[10] |= 128;
				if( !c1RowR )
					v[10] |= 64;
				if( !c2ColR )
					v[12] |= 128;
				if( !c2RowR )
					v[12] |= 64;
			}
		}
		catch (Exception){
			// Any parse or write failure is reported with the parser's ErrorMessage.
			throw new FormulaException(ErrorCode3.SAFEARRAY_LAYOUT_INVALID_ELEMENT_BYTES, ErrorMessage);
		}
		
		// The class byte follows the same pattern as single references, with base 0x0D for shared
		// formulas and 0x05 otherwise.
		if( IsSharedFormula() )
		{
			switch(A_3)
			{
				case CellFormat8.EXCEL:
					v[0] = 0x2D;  //ptgAreaN
					break;
				case CellFormat8.ABSOLUTE:
					v[0] = 0x4D;  //ptgAreaN
					break;
				case CellFormat8.RELATIVE_ROW:
					v[0] = 0x6D;  //ptgAreaN
					break;
			}
		}
		else
		{
			switch(A_3)
			{
				case CellFormat8.EXCEL:
					v[0] = 0x25;  //ptgArea
					break;
				case CellFormat8.ABSOLUTE:
					v[0] = 0x45;  //ptgArea
					break;
				case CellFormat8.RELATIVE_ROW:
					v[0] = 0x65;  //ptgArea
					break;
			}
		}
		return v;
	}

	private static string UnquoteText(string A_0)
	{
		// Only text wrapped in single quotes at both ends is changed. The text must be non-empty,
		// and a lone quote character makes Substring throw.
		if( A_0[0] == '\'' && A_0[A_0.Length-1] == '\'' )
		{
			A_0 = A_0.Substring(1, A_0.Length - 2);
			A_0 = A_0.Replace("[unreadable]", "[unreadable]");
		}
		return A_0;
	}
}
