/*
 * Object sub-record that carries a macro formula as a Ptg token array. ReadPayload reads a 2-byte
 * formula length, skips 4 bytes, and hands the buffer, offset and length to FormulaUtil.cmz, which
 * produces the tokens. WritePayload mirrors that layout: it serializes the tokens, writes their
 * byte count, writes a zero Int32, then writes the bytes. Clone deep-copies the token array.
 */
using System;

internal class MacroObjSubRecord : ObjSubRecord, ICloneable {
	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_formula;

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Formula {
		get {
			return m_formula;
		}
		set {
			m_formula = value;
		}
	}

	public MacroObjSubRecord()
		: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftMacro) {
	}

	[System.CLSCompliant(false)]
	public MacroObjSubRecord(ushort length, byte[] data)
		: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftMacro, length, data) {
	}

	protected override void ReadPayload(byte[] data) {
		int offset = 0;
		int formulaSize;
		int length = BitConverter.ToUInt16(data, offset);
		offset += 2;
		// Skips the 4 bytes that WritePayload fills with zero, so the formula starts at offset 6.
		offset += 4;
		BiffDataBuffer buffer = new BiffDataBuffer(data);
		m_formula = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(buffer, offset, length, out formulaSize, MellaRio.ExcelVersion.Version97to2003);
	}

	protected override void WritePayload(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset) {
		byte[] array = MellaRio.Core.Spreadsheet.FormulaUtil.cmz(m_formula, MellaRio.ExcelVersion.Version97to2003);
		int size = array.Length;
		provider.WriteUInt16(offset, (ushort)size);
		offset += 2;
		provider.WriteInt32(offset, 0);
		offset += 4;
		provider.WriteBytes(offset, array);
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version) {
		// Formula size plus a fixed 10 bytes, rounded up to an even count; for example, a 7-byte
		// formula gives 17, which is padded to 18.
		int size = FormulaSizeCalculator.babc(m_formula, version, true) + 4 + 2 + 4;
		if (size % 2 != 0)
		{
			size++;
		}
		return size;
	}

	public override object Clone() {
		MacroObjSubRecord obj = (MacroObjSubRecord)base.Clone();
		// Copies the tokens so the clone and the original don't share one array.
		obj.m_formula = CloneHelper.ClonePtgArray(m_formula);
		return obj;
	}
}
