/*
 * Reads binary chunk records from the record stream into cell, format, style and page-position
 * objects. Each reader calls LoadChunk first and then decodes fixed byte offsets of recordData.
 * ReadRecords and ReadEntryAt walk nested blocks by counting 4147 and 4148 ids and skip records
 * they do not handle by their length. ReadEntries either applies a link to an entry already in
 * agnd or queues it for LinkEntries to resolve once every owner exists.
 */
using System;
using System.IO;
using System.Drawing;

internal partial class SheetRecordReader
{
	/// <summary>
	/// Picks one of two scalings by agmo.roc().ftz() and subtracts the Int32 offsets at bytes 12
	/// and 16. For example, in the first branch rla() = 2000, pageWidth = 8 and tel() = 96 give
	/// 2000 / 4000 * 8 * 72 / 96 = 3 before the subtraction.
	/// </summary>
	private void WritePageOffsets(CellValueWriter writer)
	{
		this.LoadChunk();
		writer.rks(this.recordData[2] == 2);
		if (writer.rkr())
		{
			return;
		}
		if (!this.agmo.roc().ftz())
		{
			writer.abbv((int)(writer.rla() / 4000f * this.pageWidth * 72f / this.styleTable.tel() - System.BitConverter.ToInt32(this.recordData, 12)));
			writer.abbw((int)(writer.__n6b51d431df5d7f141cbececc() / 4000f * this.agnk * 72f / this.styleTable.tem() - System.BitConverter.ToInt32(this.recordData, 16)));
			return;
		}
		writer.abbv((int)(writer.rlc() * this.pageWidth * 72f / (this.styleTable.tel() * 4000) - System.BitConverter.ToInt32(this.recordData, 12)));
		writer.abbw((int)(writer.rkz() * this.agnk * 72f / (this.styleTable.tel() * 4000) - System.BitConverter.ToInt32(this.recordData, 16)));
	}

	/// <summary>
	/// With no data the 22 payload bytes are skipped so the stream stays aligned on the next record
	/// id. Otherwise four Int16 values are read at offsets 4, 8, 12 and 16.
	/// </summary>
	private void WriteWindowState(RecordBase5 record, bool hasData)
	{
		if (!hasData)
		{
			this.recordStream.bbkr(22);
			return;
		}
		this.LoadChunk();
		record.rkv((int)System.BitConverter.ToInt16(this.recordData, 4));
		record.rkx((int)System.BitConverter.ToInt16(this.recordData, 8));
		record.rlb((int)System.BitConverter.ToInt16(this.recordData, 12));
		record.rla((int)System.BitConverter.ToInt16(this.recordData, 16));
	}

	private void WriteCellFormat(BinaryRecord format)
	{
		this.LoadChunk();
		CellFormat10 bounds = format.adyo();
		bounds.aumb = System.BitConverter.ToInt32(this.recordData, 8);
		bounds.aumc = System.BitConverter.ToInt32(this.recordData, 12);
		bounds.aumd = System.BitConverter.ToInt32(this.recordData, 16);
		bounds.aume = System.BitConverter.ToInt32(this.recordData, 20);
		format.adyf = System.BitConverter.ToUInt16(this.recordData, 24);
		// Bit 0x80 of byte 24 forces Auto, and only then is byte 2 ignored; byte 2 values other
		// than 1 and 2 leave the setting unchanged.
		bool flag = (this.recordData[24] & 128) != 0;
		if (flag)
		{
			format.rjl(AttributeKind.Auto);
		}
		else
		{
			switch (this.recordData[2])
			{
			case 1:
				format.rjl(AttributeKind.Vertical);
				break;
			case 2:
				format.rjl(AttributeKind.Horizontal);
				break;
			}
		}

		// 255 is passed through as is, and 254 sets a flag without changing the angle. Values up
		// to 90 are used directly, while larger values map to negative angles, for example 135
		// gives 90 - 135 = -45.
		ushort rotation = System.BitConverter.ToUInt16(this.recordData, 30);
		if (rotation == 255)
		{
			format.adxe(255);
		}
		else if (rotation == 254)
		{
			format.adye = true;
		}
		else if (rotation <= 90)
		{
			format.adxe((int)rotation);
		}
		else
		{
			format.adxe(90 - rotation);
		}

		// Alignment codes 5, 6 and anything above 7 match no case and leave the alignment
		// unchanged.
		switch (this.recordData[0])
		{
		case 1:
			format.adxa(TextAlignment3.Left);
			break;
		case 2:
			format.adxa(TextAlignment3.Center);
			break;
		case 3:
			format.adxa(TextAlignment3.Right);
			break;
		case 4:
			format.adxa(TextAlignment3.Justify);
			break;
		case 7:
			format.adxa(TextAlignment3.Distributed);
			break;
		}

		switch (this.recordData[1])
		{
		case 1:
			format.adxc(TextAlignment3.Top);
			break;
		case 2:
			format.adxc(TextAlignment3.Center);
			break;
		case 3:
			format.adxc(TextAlignment3.Bottom);
			break;
		case 4:
			format.adxc(TextAlignment3.Justify);
			break;
		case 7:
			format.adxc(TextAlignment3.Distributed);
			break;
		}

		// Bit 0x40 is tested first, so it wins when both 0x40 and 0x80 are set.
		if ((this.recordData[29] & 64) != 0)
		{
			format.adxc(ValueKind2.Primary);
		}
		else if ((this.recordData[29] & 128) != 0)
		{
			format.adxc(ValueKind2.Secondary);
		}

		// Only the low four bits select the kind; code 10 also sets adyh, and codes 0 and 11 to 15
		// change nothing.
		switch (this.recordData[28] & 15)
		{
		case 1:
			format.adyn(ColorKind2.DashDot);
			break;
		case 2:
			format.adyn(ColorKind2.Dot);
			break;
		case 3:
			format.adyn(ColorKind2.Solid);
			break;
		case 4:
			format.adyn(ColorKind2.Dash);
			break;
		case 5:
			format.adyn(ColorKind2.DashDotDot);
			break;
		case 6:
			format.adyn(ColorKind2.None);
			break;
		case 7:
			format.adyn(ColorKind2.DarkGray);
			break;
		case 8:
			format.adyn(ColorKind2.MediumGray);
			break;
		case 9:
			format.adyn(ColorKind2.LightGray);
			break;
		case 10:
			format.adyh = true;
			format.adyn(ColorKind2.Custom);
			break;
		}

		// Bit 0 of byte 24 means no colour, so the palette index at offset 26 is read only when it
		// is clear.
		if ((this.recordData[24] & 1) != 0)
		{
			format.adyn(Color.Empty);
		}
		else
		{
			format.adyn(this.ReadPaletteColor(this.recordData, 26));
		}
		format.adyc = (this.recordData[24] & 2) != 0;
	}

	/// <summary>
	/// depth counts 4147 and 4148 pairs, and the method returns when a 4148 brings the count back
	/// to zero. Ids 10 and 574 end the read with an IOException.
	/// </summary>
	private void ReadRecords(RangeCell cell)
	{
		this.ReadRowIndex(cell);
		int depth = 0;
		string text;
		ushort num2;
		while (true)
		{
			this.agms = this.recordStream.bbkt(this.recordBuffer);
			num2 = this.agms;
			switch (num2)
			{
			case 10:
			case 574:
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			case 4102:
				this.ParseRecordBody(cell);
				continue;
			case 4109:
				// A cell that already holds a value keeps it and gets the text as formula text; an
				// empty cell takes the text as its value.
				text = this.ReadString();
				if (cell.GetValue() != null)
				{
					cell.formulaText = text;
				}
				else
				{
					cell.SetValue(text);
				}
				continue;
			case 4147:
				depth++;
				this.WriteRecordTrailer();
				continue;
			case 4148:
				this.WriteRecordFooter();
				depth--;
				if (depth == 0)
				{
					return;
				}
				continue;
			case 4163:
				// Applies to the entry added last, so at least one entry must exist; with an empty
				// list the index is -1.
				this.ReadEntryAt(this.agnd.Count - 1);
				continue;
			case 4165:
				this.ReadChildRecords(cell);
				this.agmo.rpe().aksb(cell);
				// Kind 0 marks an owner entry that later 4170 records refer to by position in
				// agnd.
				this.agnd.Add(new CellEntry2(cell, 0));
				continue;
			case 4170:
				this.ReadEntries(cell);
				break;
			case 4177:
				this.ParseCellValue(cell);
				continue;
			}
			// Any other id, including 4170 after ReadEntries, is followed by a length that is read
			// and then skipped.
			this.recordLength = this.recordStream.bbkt(this.recordBuffer);
			this.recordStream.bbkr((int)this.recordLength);
		}
	}

	private void ReadEntryAt(int index)
	{
		this.LoadChunk();
		int styleIndex = System.BitConverter.ToUInt16(this.recordData, 0);
		// 65535 means the style index is the entry's own index.
		if (styleIndex == 65535)
		{
			styleIndex = index;
		}
		CellFormat6 style = this.agmo.roi().abbx().rgs(styleIndex);
		CellEntry2 entry = (CellEntry2)this.agnd[index];
		entry.arek = style;
		// When bit 0 of byte 2 is set, no nested block is read and the method returns right away.
		if ((this.recordData[2] & 1) != 0)
		{
			style.ttq(true);
			return;
		}
		BinaryRecord record = new BinaryRecord(this.styleTable, this.agmo);
		int depth = 0;
		while (true)
		{
			this.agms = this.recordStream.bbkt(this.recordBuffer);
			ushort recordId = this.agms;
			switch (recordId)
			{
			case 10:
			case 574:
				throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			case 4133:
				this.WriteWindowState(record, false);
				continue;
			case 4147:
				depth++;
				this.WriteRecordTrailer();
				continue;
			case 4148:
				this.WriteRecordFooter();
				depth--;
				if (depth == 0)
				{
					// The collected record is applied to the style only once the block closes.
					record.adyn(style);
					return;
				}
				continue;
			}
			this.recordLength = this.recordStream.bbkt(this.recordBuffer);
			this.recordStream.bbkr((int)this.recordLength);
		}
	}

	private void ReadEntries(RangeCell cell)
	{
		this.LoadChunk();
		// The stored index is one-based, so 0 becomes -1 and never matches an entry.
		int index = (int)System.BitConverter.ToUInt16(this.recordData, 0) - 1;
		CellEntry2 entry = null;
		if (index >= 0 && index < this.agnd.Count)
		{
			entry = (CellEntry2)this.agnd[index];
			// A link must point at an owner (kind 0); pointing at another link throws a
			// RecordException.
			if (entry.aref != 0)
			{
				throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			}
			RangeCell owner = (RangeCell)entry.aree;
			this.agms = this.recordStream.bbkt(this.recordBuffer);
			ushort recordId = this.agms;
			if (recordId == 4171)
			{
				this.ParseCellRecord(owner, cell, null);
				this.agng++;
				return;
			}
			if (recordId == 4187)
			{
				this.ApplyStyleAttributes(owner, cell, null);
				return;
			}
			// Any other id is unread by stepping back two bytes, so the caller's loop reads it
			// again.
			this.recordStream.bbkr(-2);
			return;
		}

		this.agms = this.recordStream.bbkt(this.recordBuffer);
		ushort nextId = this.agms;
		if (nextId == 4171)
		{
			// A forward reference is queued with kind 1 for 4171 and kind 2 for 4187, matching the
			// cases in LinkEntries.
			entry = new CellEntry2(cell, 1);
			this.LoadChunk();
			entry.areh = this.recordData;
			entry.arei = index;
			this.agnd.Add(entry);
			return;
		}
		if (nextId == 4187)
		{
			entry = new CellEntry2(cell, 2);
			this.LoadChunk();
			entry.areh = this.recordData;
			entry.arei = index;
			this.agnd.Add(entry);
			return;
		}
		this.recordStream.bbkr(-2);
	}

	private void ApplyStyleAttributes(RangeCell source, RangeCell target, CellEntry2 entry)
	{
		this.LoadChunk();
		bool useFill = true;
		AlignmentKind2 kind = AlignmentKind2.Midpoint;
		// Codes 1 and 2 use the border style and codes 3 and 4 the fill style, with 1 and 3
		// meaning Maximum. Any other code returns before an entry is added.
		switch (this.recordData[0])
		{
		case 1:
			useFill = false;
			kind = AlignmentKind2.Maximum;
			break;
		case 2:
			useFill = false;
			kind = AlignmentKind2.Minimum;
			break;
		case 3:
			kind = AlignmentKind2.Maximum;
			break;
		case 4:
			kind = AlignmentKind2.Minimum;
			break;
		default:
			return;
		}

		BorderStyle7 style = useFill ? source.FillStyle() : source.BorderStyle();
		// An entry passed in from LinkEntries is reused, so a deferred link does not add a second
		// entry.
		if (entry != null)
		{
			entry.aree = style;
		}
		else
		{
			entry = new CellEntry2(style, 2);
			this.agnd.Add(entry);
		}
		entry.areg = kind == AlignmentKind2.Maximum;

		// If the style already holds the other kind for the same fill or border choice, it is set
		// to None instead of being overwritten.
		if (style.argr() != AlignmentKind2.Midpoint && style.argr() != kind && style.argv() == useFill)
		{
			style.argq(AlignmentKind2.None);
			if ((int)style.argq() == 0)
			{
				this.ApplyCriterionFormula(style, target, kind);
			}
			return;
		}

		style.argq(kind);
		switch (this.recordData[1])
		{
		case 1:
			style.argq(PatternKind.Lowest);
			break;
		case 2:
			style.argq(PatternKind.Highest);
			break;
		case 3:
			style.argq(PatternKind.Percent);
			break;
		case 4:
			style.argq(PatternKind.Number);
			break;
		case 5:
			style.argq(PatternKind.Percentile);
			break;
		}
		style.argq(this.recordData[2] == 1);
		style.argt(System.BitConverter.ToDouble(this.recordData, 4));
		style.aret(target.GetPrimaryStyle());
		if ((int)style.argq() == 0)
		{
			this.ApplyCriterionFormula(style, target, kind);
		}
	}

	private void ApplyCriterionFormula(BorderStyle7 style, RangeCell target, AlignmentKind2 kind)
	{
		// Minimum sends the formula through argt and Maximum through argq; Midpoint and None do
		// nothing.
		switch (kind)
		{
		case AlignmentKind2.Minimum:
			style.argt(target.GetFormula());
			break;
		case AlignmentKind2.Maximum:
			style.argq(target.GetFormula());
			break;
		}
	}

	/// <summary>
	/// Resolves the links queued by ReadEntries. It skips owners, entries without saved data,
	/// indexes outside the list and targets that are not owners, then passes the entry on so that
	/// it is reused.
	/// </summary>
	private void LinkEntries()
	{
		for (int i = 0; i < this.agnd.Count; i++)
		{
			CellEntry2 entry = (CellEntry2)this.agnd[i];
			if (entry.aref == 0 || entry.areh == null)
			{
				continue;
			}
			if (entry.arei < 0 || entry.arei >= this.agnd.Count)
			{
				continue;
			}
			CellEntry2 owner = (CellEntry2)this.agnd[entry.arei];
			if (owner.aref != 0)
			{
				continue;
			}
			switch (entry.aref)
			{
			case 1:
				this.ParseCellRecord((RangeCell)owner.aree, (RangeCell)entry.aree, entry);
				break;
			case 2:
				this.ApplyStyleAttributes((RangeCell)owner.aree, (RangeCell)entry.aree, entry);
				break;
			}
		}
	}
}
