/*
 * Holds a parsed formula token list for an object sub-record. ReadData reads a 16-bit used length,
 * skips a four-byte field, checks that the length fits, and parses the tokens from offset 6 in the
 * 97–2003 format. WriteBody writes the length, four zero bytes, the tokens and one trailing zero
 * byte. GetSize adds fixed parts to the token size.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;

class ObjectFormulaSubRecord : ObjSubRecord, IFormulaSubRecord
{
	Ptg[] m_ptgList;

	public ObjectFormulaSubRecord(): base(TObjSubRecordType.ftCblsFmla)
	{}

	public ObjectFormulaSubRecord(TObjSubRecordType type, ushort size, byte[] array)
		: base(type, size, array)
	{}

	public Ptg[] Formulas
	{
		get
		{
			return m_ptgList;
		}
		set
		{
			m_ptgList = value;
		}
	}

	protected override void ReadData(byte[] bytes)
	{
		int offset = 0;
		int cbUsed = BitConverter.ToInt16(bytes, offset); offset += 2;
		BitConverter.ToInt32(bytes, offset); offset += 4;

		// Rejects a negative length, or one that runs past the data, before any tokens are parsed.
		if (cbUsed < 0 || cbUsed > bytes.Length - offset)
		{
			throw new ArgumentOutOfRangeException("bytes", "Formula length exceeds sub-record data.");
		}

		ArrayDataProvider provider = new ArrayDataProvider(bytes);
		int iLen;
		// Parsing starts at offset 6, just past the length word and the skipped four-byte field.
		m_ptgList = FormulaUtil.ParseExpression(provider, offset, cbUsed, out iLen, ExcelVersion.Version97to2003);
	}

	protected override void WriteBody(DataProvider provider, int offset)
	{
		byte[] arrayData = FormulaUtil.ComputeExpressionArray(m_ptgList, MellaRio.ExcelVersion.Version97to2003);
		int cbUsed = arrayData.Length;

		provider.WriteInt16(offset, (short)cbUsed);
		offset += 2;

		provider.WriteInt32(offset, 0);
		offset += 4;

		provider.WriteBytes(offset, arrayData);
		offset += cbUsed;
		provider.WriteByte(offset, 0);
	}

	public override int GetSize(ExcelVersion version)
	{
		// Of the fixed parts, 2 + 4 + 1 match the length word, zero field and trailing byte that
		// WriteBody writes, and a further 4 is added on top.
		return FormulaSizeHelper.ComputeExpresionArraySize(m_ptgList, version, true) + 4 + sizeof(ushort) + sizeof(int) + 1;
	}
}
