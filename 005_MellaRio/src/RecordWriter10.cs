/*
 * Builds a 5-byte payload: the four bytes of rax, then a kind byte mapped from ray by EncodeKind.
 */
using System;

internal class RecordWriter10 : BiffRecordBase
{
	internal void WriteRecord(CellRecord6 record)
	{
		this.hsb = new byte[5];
		Array.Copy(BitConverter.GetBytes(record.rax), 0, this.hsb, 0, 4);
		byte kind = EncodeKind(record.ray);
		this.hsb[4] = kind;
	}

	internal static byte EncodeKind(FormulaToken2 token)
	{
		switch (token)
		{
		case FormulaToken2.ayen:
			return 7;
		case FormulaToken2.aycv:
			return 29;
		case FormulaToken2.aydj:
			return 23;
		case FormulaToken2.ayda:
			return 15;
		case FormulaToken2.ayhg:
			return 0;
		case FormulaToken2.ayak:
			return 42;
		case FormulaToken2.asav:
			return 36;
		}
		// Tokens without a case fall through to 0, the same byte ayhg gets.
		return 0;
	}

	internal RecordWriter10()
	{
		this.hsc = 370;
	}
}
