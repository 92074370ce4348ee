/*
 * Walks a record stream, collecting strings from type 632 records and attaching them by index to
 * cells located through type 635 records. Type 637 records are applied to the most recently
 * located cell. The string list lives on the instance, so indices can reach strings gathered in
 * earlier Transfer calls.
 */
using System;
using System.Collections;

internal class StringTableCodec
{
	private ReadSource source;

	private Workbook3 workbook;

	private LinkTable linkTable;

	private IRecordCursor cursor;

	private int recordType;

	private byte[] recordData;

	private int recordLength;

	/// <summary>
	/// Only grows; the index read from a 635 record is a position in this list.
	/// </summary>
	private ArrayList strings;

	private ParseContext context;

	private Workbook2 targetWorkbook;

	internal StringTableCodec(ReadSource source)
	{
		this.source = source;
		this.workbook = source.hqa;
		this.linkTable = source.hqb;
		this.strings = new ArrayList();
	}

	internal void Transfer(ParseContext context, IRecordCursor cursor)
	{
		this.cursor = cursor;
		this.context = context;
		this.targetWorkbook = context.hvb;
		CellCursor lDefn = null;
		while (true)
		{
			this.recordType = this.cursor.uou();
			// Type 629 ends the loop after advancing the cursor by one.
			if (this.recordType == 629)
			{
				this.cursor.uox(1L);
				return;
			}
			if (this.recordType == 632)
			{
				this.recordData = this.source.hqd(this.cursor);
				this.strings.Add(BinaryHelper2.avga(this.recordData, 0));
			}
			else if (this.recordType == 635)
			{
				this.recordData = this.source.hqd(this.cursor);
				int num = BitConverter.ToInt32(this.recordData, 4);
				CellRange4 lFtg = BinaryHelper2.avfx(this.recordData, 4);
				int lIndex = this.targetWorkbook.lmw().odh(lFtg.FirstColumn, lFtg.FirstRow);
				lDefn = this.targetWorkbook.lmw().odg(lIndex);
				// An out-of-range index, such as 5 with three strings stored, leaves the cell's
				// string unset.
				if (num < this.strings.Count && num >= 0)
				{
					lDefn.tie((string)this.strings[num]);
				}
			}
			else if (this.recordType == 637)
			{
				this.recordData = this.source.hqd(this.cursor);
				BinaryHelper2.avfw(this.workbook.afnh(), this.linkTable.PendingMap(), lDefn.tih(), this.recordData, 0);
			}
			else
			{
				// Unrecognized records are skipped by their length.
				this.recordLength = this.cursor.uov();
				this.cursor.uox((long)this.recordLength);
			}
		}
	}
}
