/// <summary>
/// Holds a macro formula as an array of parsed formula tokens. Parse reads a 16-bit byte length,
/// skips 4 bytes and decodes that many bytes of tokens starting at offset 6. Write reverses this:
/// it serialises the tokens, then writes the length, 4 zero bytes and the token bytes. Clone
/// deep-copies the token array so that copies can be edited independently.
/// </summary>
internal class MacroFormulaSubRecord : ObjSubRecordBase, System.ICloneable
{
	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_formula;

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Formula
	{
		get
		{
			return m_formula;
		}
		set
		{
			m_formula = value;
		}
	}

	public MacroFormulaSubRecord()
		: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftMacro)
	{
	}

	[System.CLSCompliant(false)]
	public MacroFormulaSubRecord(ushort length, byte[] buffer)
		: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftMacro, length, buffer)
	{
	}

	protected override void Parse(byte[] buffer)
	{
		int offset = 0;
		// The length counts formula bytes only, not the 2-byte length field or the 4 skipped bytes
		// that follow it.
		ushort formulaLength = System.BitConverter.ToUInt16(buffer, offset);
		offset += 2;
		offset += 4;
		ByteArrayDataProvider dataProvider = new ByteArrayDataProvider(buffer);
		int bytesRead;
		m_formula = MellaRio.Core.Spreadsheet.FormulaUtil.cmh(dataProvider, offset, formulaLength, out bytesRead, MellaRio.ExcelVersion.Version97to2003);
	}

	protected override void Write(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
	{
		byte[] formulaBytes = MellaRio.Core.Spreadsheet.FormulaUtil.cmh(m_formula, MellaRio.ExcelVersion.Version97to2003);
		int formulaLength = formulaBytes.Length;
		// The length is taken from the serialised bytes rather than from GetStoreSize, so it
		// matches exactly what WriteBytes emits.
		provider.WriteUInt16(offset, (ushort)formulaLength);
		offset += 2;
		provider.WriteInt32(offset, 0);
		offset += 4;
		provider.WriteBytes(offset, formulaBytes);
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		// The formula size from baah is increased by 4 + 2 + 4 bytes of fixed fields, then rounded
		// up to an even total. Example: a formula size of 7 gives 17, which becomes 18. A size of
		// 8 gives 18, which is already even and stays as it is.
		int size = FormulaSizeCalculator.baah(m_formula, version, true) + 4 + 2 + 4;
		if (size % 2 != 0)
		{
			size++;
		}
		return size;
	}

	public override object Clone()
	{
		MacroFormulaSubRecord record = (MacroFormulaSubRecord)base.Clone();
		// Deep-copies the token array so the clone does not share Ptg objects with the original.
		record.m_formula = DeepCopyHelper.ClonePtgArray(m_formula);
		return record;
	}
}
