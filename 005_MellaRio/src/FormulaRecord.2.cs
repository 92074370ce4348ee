/*
 * Turns a FormulaPart into this record's payload. It first sums the length, then allocates fxh. It
 * writes a kind byte, a type code from GetTypeCode, two 16-bit lengths, the apfw block or six zero
 * bytes, the formula bytes and, for value kinds 0 or 7, the value bytes.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class FormulaRecord : RecordBase
{
	internal FormulaRecord()
	{
		this.fxp((short)433);
	}

	internal void Serialize(FormulaPart part)
	{
		CellRecord7 cell = part.apft;
		// With no apfw the base is 12: six header bytes plus a six-byte zero gap.
		int length = part.apfw == null ? 12 : part.apfw.fxk() + 6;
		int firstLength = 0;
		int secondLength = 0;
		CellKind4 kind = cell.resultKind;
		CellKind2 valueKind = cell.valueKind;
		byte[] firstFormula;
		if (part.apfy == null)
		{
			cell.SyncBytesFromText();
			firstFormula = cell.FormulaBytes();
		}
		else
		{
			// Supplied apfy bytes force result kind 1, which in turn forces value kind 6 below.
			kind = (CellKind4)1;
			firstFormula = part.apfy;
		}
		if (kind == (CellKind4)1)
		{
			valueKind = (CellKind2)6;
		}
		// The first two bytes of each array are skipped when copied, so only Length minus 2
		// counts.
		length += firstFormula.Length - 2;
		firstLength = firstFormula.Length - 2;
		if (kind == 0 && cell.ValueBytes() != null && (valueKind == 0 || valueKind == (CellKind2)7))
		{
			length += cell.ValueBytes().Length - 2;
			secondLength = cell.ValueBytes().Length - 2;
		}

		fxl((short)length);
		fxh = new byte[(int)fxk()];
		int offset = 0;
		// Any other result kind leaves byte 0 at zero.
		switch (kind)
		{
			case (CellKind4)0:
				fxh[offset] = 1;
				break;
			case (CellKind4)1:
				fxh[offset] = 2;
				break;
		}
		fxh[offset + 1] = GetTypeCode(valueKind);
		offset += 2;
		Array.Copy(BitConverter.GetBytes((short)firstLength), 0, fxh, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)secondLength), 0, fxh, offset + 2, 2);
		offset += 4;
		if (part.apfw == null)
		{
			offset += 6;
		}
		else
		{
			Array.Copy(part.apfw.fxn(), 0, fxh, offset, (int)part.apfw.fxk());
			offset += part.apfw.fxk();
		}
		Array.Copy(firstFormula, 2, fxh, offset, firstFormula.Length - 2);
		offset += firstFormula.Length - 2;
		if (valueKind == 0 || valueKind == (CellKind2)7)
		{
			byte[] value = cell.ValueBytes();
			Array.Copy(value, 2, fxh, offset, value.Length - 2);
			offset += value.Length - 2;
		}
	}

	internal static byte GetTypeCode(CellKind2 kind)
	{
		switch ((int)kind)
		{
			case 0:
				return 1;
			case 1:
				return 3;
			case 2:
				return 5;
			case 3:
				return 7;
			case 4:
				return 6;
			case 5:
				return 8;
			case 6:
				return 0;
			case 7:
				return 2;
			case 8:
				return 4;
			default:
				// Unlisted values give 0, the same code as kind 6.
				return 0;
		}
	}
}
