/*
 * Drawing client-data record that owns a list of BIFF records instead of bytes of its own. The
 * list is filled either from a getter passed to the constructor or from Owner() in Finish. Either
 * way the list is replaced and any run of NoteRecord2 entries at its end is dropped. Write emits
 * no bytes: it sets the length to 0 and, when given the collections, queues the current offset and
 * the record list for the caller to write afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute2(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtClientData)]
[System.CLSCompliant(false)]
internal class RecordList4 : BiffRecord4 {
	private List<BiffRecordRaw> m_records;

	public SpecialRecord ClientRecord {
		get {
			// Returns the first entry only when it is a SpecialRecord; an empty list or any other
			// first record gives null.
			return m_records.Count <= 0 || !(m_records[0] is SpecialRecord) ? null : ((SpecialRecord)m_records[0]);
		}
	}

	public BiffRecordRaw[] Records {
		get {
			// Returns a copy, so edits to the array don't change the list.
			return (m_records == null) ? null : m_records.ToArray();
		}
	}

	public RecordList4(BiffRecord4 parent)
		: base(parent) {
		m_records = new List<BiffRecordRaw>();
	}

	public RecordList4(BiffRecord4 parent, byte[] data, int offset)
		: base(parent, data, offset) {
		m_records = new List<BiffRecordRaw>();
	}

	public RecordList4(BiffRecord4 parent, byte[] data, int offset, BiffRecordGetter recordGetter)
		: base(parent, data, offset, recordGetter) {
		m_records = new List<BiffRecordRaw>();
		BiffRecordRaw[] array = recordGetter();
		if (array == null)
		{
			// A null getter result raises ArgumentException.
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("禰攂敤晥Ⴡ▣⅝☟ⅇⵉ⭋⥍⍏⩑ℓⵕ⭗⁙⅛⥝≟╡⭣⽥√⍧⭩⵫′⵭⭯⭱╳⭵▷ⱹ╻⵽₝♿ⱁ⭃♅ⅇ♉⭋⥍─", 6));
		}
		m_records.Clear();
		m_records.AddRange(array);
		int index = m_records.Count - 1;
		// Trimming walks back from the end and stops at the first record that isn't a NoteRecord2,
		// so [A, Note, B, Note, Note] becomes [A, Note, B].
		while (index >= 0 && m_records[index] is NoteRecord2)
		{
			m_records.RemoveAt(index);
			index--;
		}
	}

	public override void Write(Stream stream, int offset, List<int> offsets, List<List<BiffRecordRaw>> recordLists) {
		m_iLength = 0;
		// If either collection is null, the records are not queued.
		if (offsets != null && recordLists != null)
		{
			offsets.Add(m_iLength + offset);
			recordLists.Add(m_records);
		}
	}

	/// <summary>
	/// Empty because the contents come from the getter or from Finish, not from the stream.
	/// </summary>
	public override void Read(Stream stream) {
	}

	protected override object __nef2d127de37b942baad06145() {
		RecordList4 obj = (RecordList4)base.__nef2d127de37b942baad06145();
		obj.m_records = CloneHelper.CloneBiffRecords(m_records);
		return obj;
	}

	public override void Finish() {
		// A null result from Owner() raises ArgumentException; otherwise the list is rebuilt and
		// trimmed just as in the getter constructor.
		BiffRecordRaw[] array = Owner();
		if (array != null)
		{
			m_records.Clear();
			m_records.AddRange(array);
			int index = m_records.Count - 1;
			while (index >= 0 && m_records[index] is NoteRecord2)
			{
				m_records.RemoveAt(index);
				index--;
			}
			return;
		}
		throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("禰攂敤晥Ⴡ▣⅝☟ⅇⵉ⭋⥍⍏⩑", 15));
	}

	public void AddRecord(BiffRecordRaw record) {
		m_records.Add(record);
	}

	public void AddRecords(ICollection<BiffRecordRaw> records) {
		m_records.AddRange(records);
	}

	public void AddRecordsFrom(IList records) {
		for (int i = 0; i < records.Count; i++)
		{
			// The `as` cast adds null for any element that isn't a BiffRecordRaw instead of
			// throwing.
			m_records.Add(records[i] as BiffRecordRaw);
		}
	}
}
