/*
 * Keeps a record's child records in an ordered list, fills it by reading records from a stream,
 * writes them back in that order, and copies them when the container is cloned. ReadFrom reads
 * children until the stream passes its start position plus m_iLength, so m_iLength must hold the
 * body length before reading. SerializeChildren writes each child in order and then stores the
 * bytes written back into m_iLength. GetChildList returns the live list, while GetChildArray
 * returns a separate array.
 */
using System.Collections.Generic;
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;

[System.CLSCompliant(false)]
internal abstract class BiffRecordContainer : BiffRecordBase2
{

	private List<BiffRecordBase2> m_children = new List<BiffRecordBase2>();
	public BiffRecordContainer(BiffRecordBase2 parent)
		: base(parent)
	{
	}

	public BiffRecordContainer(BiffRecordBase2 parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}
	public BiffRecordContainer(BiffRecordBase2 parent, byte[] data, int offset, BiffReadContext context)
		: base(parent, data, offset, context)
	{

	}

	private void ReadChildren(Stream stream, int offset)
	{
		// The end bound is fixed before reading. For example, at position 100 with length 20,
		// children are read until the position reaches 120 or more.
		long a = stream.Position + m_iLength;
		BiffRecordBase2 rec;
		while (stream.Position < a)
		{
			// The factory overload depends on whether Container() returns null.
			if (Container() == null)
			{
				rec = RecordFactory.CreateRecord(this, stream);
			}
			else
			{
				rec = RecordFactory.CreateRecord(this, stream, Container());
			}
			m_children.Add(rec);
		}
	}

	/// <summary>
	/// Null is rejected. The same record can be added more than once.
	/// </summary>
	public void AddChild(BiffRecordBase2 record)
	{
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		m_children.Add(record);
	}

	public void AddChildren(ICollection<BiffRecordBase2> records)
	{
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		m_children.AddRange(records);
	}

	/// <summary>
	/// Gets array of <see cref="BiffRecordBase2"/> objects.
	/// </summary>
	public BiffRecordBase2[] GetChildArray() { return m_children.ToArray(); }

	internal List<BiffRecordBase2> GetChildList() { return m_children; }

	#region SpreadSheetRecord Members

	public override void ReadFrom(Stream stream)
	{
		ReadChildren(stream, 0);
	}

	public override void SerializeChildren(Stream stream, int position, List<int> offset, List<List<BiffRecordRaw>> continueList)
	{
		long lLastPos = stream.Position;
		for (int i = 0, len = m_children.Count; i < len; i++)
		{
			BiffRecordBase2 rec = (BiffRecordBase2)m_children[i];
			rec.WriteRecord(stream, (int)stream.Position, offset, continueList);
		}

		// The length counts only child bytes. For example, writing from 0 to 48 gives 48.
		m_iLength = (int)(stream.Position - lLastPos);
	}

	protected override object InternalClone()
	{
		BiffRecordContainer retValue = (BiffRecordContainer)base.InternalClone();

		if (retValue.m_children != null)
		{
			int count = m_children.Count;
			List<BiffRecordBase2> list = new List<BiffRecordBase2>(count);
			for (int i = 0; i < count; i++)
			{
				// Each child is cloned with the new container as its parent, so the copies do not
				// refer back to the original.
				BiffRecordBase2 val = ((BiffRecordBase2)m_children[i]).CloneWithParent(retValue);
				list.Add(val);
			}
			retValue.m_children = list;
		}

		return retValue;
	}
	#endregion
}
