/*
 * Holds a drawing anchor as four 32-bit integers (left, top, right, bottom) and moves them to and
 * from a stream in that fixed order. Read and Write must keep the same order, and the stored size
 * is a constant 16 bytes, which Write sets in m_iLength and GetStoreSize returns.
 */
using System.IO;
using System.Collections.Generic;

[System.CLSCompliant(false)]
[RecordTypeAttribute2(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtAnchor)]
internal class ClientAnchorRecord : BiffRecord4 {
	private int m_left;
	private int m_top;
	private int m_right;
	private int m_bottom;

	public int Left {
		get {
			return m_left;
		}
		set {
			m_left = value;
		}
	}

	public int Top {
		get {
			return m_top;
		}
		set {
			m_top = value;
		}
	}

	public int Right {
		get {
			return m_right;
		}
		set {
			m_right = value;
		}
	}

	public int Bottom {
		get {
			return m_bottom;
		}
		set {
			m_bottom = value;
		}
	}

	public ClientAnchorRecord(BiffRecord4 parent)
		: base(parent) {
	}

	public ClientAnchorRecord(BiffRecord4 parent, byte[] data, int offset)
		: base(parent, data, offset) {
	}

	public override void Write(Stream stream, int offset, List<int> offsets, List<List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw>> recordLists) {
		// 16 is four Int32 values of 4 bytes each, matching GetStoreSize.
		m_iLength = 16;
		BiffRecord4.WriteInt32(stream, m_left);
		BiffRecord4.WriteInt32(stream, m_top);
		BiffRecord4.WriteInt32(stream, m_right);
		BiffRecord4.WriteInt32(stream, m_bottom);
	}

	public override void Read(Stream stream) {
		// Fields are read in the same order Write emits them; changing one order without the other
		// swaps coordinates.
		m_left = BiffRecord4.ReadInt32(stream);
		m_top = BiffRecord4.ReadInt32(stream);
		m_right = BiffRecord4.ReadInt32(stream);
		m_bottom = BiffRecord4.ReadInt32(stream);
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version) {
		return 16;
	}
}
