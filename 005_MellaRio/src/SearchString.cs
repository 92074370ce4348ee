/*
 * Builds the byte payloads of typed records. Each record class derives from TaggedPayload, sets
 * typeCode and fills a payload array sized from its inputs, writing strings through
 * PacketSerializer.WriteString at a running offset. Cell records start with a 4-byte column and a
 * 4-byte index looked up in a caller-supplied Hashtable, followed by a kind-specific value and
 * then the cell's own record bytes. RecordBinder holds one CellFormat7 and an optional owner node
 * and copies both onto several kinds of target. The remaining classes only hold lists, text or a
 * style handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordWriter : TaggedPayload
{
	internal RecordWriter()
	{
		typeCode = 147;
	}

	internal void WriteHeader(WorkbookContext context)
	{
		string name = context.lqn();
		// The name starts at offset 19, so 4 of the 23 fixed bytes plus two per character are left
		// for it; a 5-character name gives 33 bytes.
		int size = 23;
		if (name != null)
		{
			size += name.Length * 2;
		}
		payload = new byte[size];
		// Bit 0 is set when lpe().whd() is false and bit 2 when loh() is true; bit 1 is never set
		// here.
		int flags = 0;
		if (!context.lpe().whd())
		{
			flags |= 1;
		}
		if (context.loh())
		{
			flags |= 4;
		}
		payload[0] = 201;
		payload[1] = (byte)flags;
		WriteColor(payload, 3, context.lod());
		// WriteColor starts at byte 3, and bytes 11 through 18 are then filled with 255 before the
		// name.
		for (int i = 11; i <= 18; i++)
		{
			payload[i] = 255;
		}
		int offset = 19;
		PacketSerializer.WriteString(payload, ref offset, name);
	}
}

internal partial class FlagsRecord2 : TaggedPayload
{
	internal FlagsRecord2(CellIterator iterator)
	{
		typeCode = 513;
		// Six fixed bytes plus two per character; byte 1 stays zero and the string, when present,
		// starts at byte 2.
		int size = 6;
		if (iterator.qto() != null)
		{
			size += iterator.qto().Length * 2;
		}
		payload = new byte[size];
		// qte, qtf, qth and qti map to bits 1, 2, 4 and 8 of byte 0.
		byte flags = 0;
		if (iterator.qte())
		{
			flags |= 1;
		}
		if (iterator.qtf())
		{
			flags |= 2;
		}
		if (iterator.qth())
		{
			flags |= 4;
		}
		if (iterator.qti())
		{
			flags |= 8;
		}
		payload[0] = flags;
		int offset = 2;
		if (iterator.qto() != null)
		{
			PacketSerializer.WriteString(payload, ref offset, iterator.qto());
		}
	}
}

internal partial class PlaceholderRecord
{
	public PlaceholderRecord()
	{
	}
}

internal class SheetRecordWriter : TaggedPayload
{
	internal SheetRecordWriter()
	{
	}

	internal void WriteRecord(CellValue8 cell, Hashtable indexes)
	{
		// Layout is column in bytes 0-3, index in 4-7, the value from byte 8, then a marker byte
		// at offset, one spare byte, and the cell's record bytes from offset+2. For a boolean that
		// is 8 + 1 + 2 = 11 fixed bytes, and for a number 8 + 8 + 2 = 18.
		int offset = 0;
		byte[] data = cell.BuildRecordBytes();
		int dataLength = data.Length;
		object value = cell.ReadValue();
		switch (cell.ValueKind())
		{
			case CellKind5.Boolean:
				typeCode = 10;
				payload = new byte[11 + dataLength];
				// A false value leaves byte 8 at its default zero.
				if ((bool)value)
				{
					payload[8] = 1;
				}
				offset = 9;
				break;
			case CellKind5.Number:
			case CellKind5.DateTime:
				typeCode = 9;
				payload = new byte[18 + dataLength];
				double number = cell.uba();
				// BitConverter.GetBytes uses the machine's byte order.
				Array.Copy(BitConverter.GetBytes(number), 0, payload, 8, 8);
				offset = 16;
				break;
			case CellKind5.Error:
				typeCode = 11;
				payload = new byte[11 + dataLength];
				string errorText = (string)value;
				// Null or unmatched error text leaves byte 8 at zero. The lookup is built on first
				// use and cached in a static field, so later records reuse it; its value picks one
				// of seven byte codes below.
				if (errorText != null)
				{
					if (LookupTables2.bcbp == null)
					{
						int key = 9;
						Dictionary<string, int> lookup = new Dictionary<string, int>(7);
						lookup.Add(RecordTableEnumerator.b("", key), 0);
						lookup.Add(RecordTableEnumerator.b("", key), 1);
						lookup.Add(RecordTableEnumerator.b("", key), 2);
						lookup.Add(RecordTableEnumerator.b("", key), 3);
						lookup.Add(RecordTableEnumerator.b("", key), 4);
						lookup.Add(RecordTableEnumerator.b("", key), 5);
						lookup.Add(RecordTableEnumerator.b("", key), 6);
						LookupTables2.bcbp = lookup;
					}
					int code;
					if (LookupTables2.bcbp.TryGetValue(errorText, out code))
					{
						switch (code)
						{
							case 0:
								payload[8] = 0;
								break;
							case 1:
								payload[8] = 7;
								break;
							case 2:
								payload[8] = 15;
								break;
							case 3:
								payload[8] = 23;
								break;
							case 4:
								payload[8] = 29;
								break;
							case 5:
								payload[8] = 36;
								break;
							case 6:
								payload[8] = 42;
								break;
						}
					}
				}
				offset = 9;
				break;
			case CellKind5.String:
			case CellKind5.Text:
				typeCode = 8;
				string text = (string)value;
				// Null text is written as an empty string, giving a 14-byte fixed part.
				if (text == null)
				{
					text = "";
				}
				payload = new byte[14 + text.Length * 2 + dataLength];
				offset = 8;
				PacketSerializer.WriteString(payload, ref offset, text);
				break;
		}
		Array.Copy(BitConverter.GetBytes(cell.Column()), 0, payload, 0, 4);
		// Every cell's ComputeIndex() key must be present, because a missing key yields null and
		// unboxing it to int throws NullReferenceException.
		int index = (int)indexes[cell.ComputeIndex()];
		Array.Copy(BitConverter.GetBytes(index), 0, payload, 4, 4);
		// Without this check passing, the marker byte stays zero.
		if (cell.Sheet().agqu().tcn().afnp().zqk())
		{
			payload[offset] = 2;
		}
		Array.Copy(data, 0, payload, offset + 2, data.Length);
	}
}

internal class ColumnRecordWriter : TaggedPayload
{
	internal ColumnRecordWriter()
	{
	}

	/// <summary>
	/// Writes a fixed 9-byte record: column, index, then a code in byte 8. It returns early,
	/// leaving byte 8 zero, when FormatText is null or not found in its own separately cached
	/// table.
	/// </summary>
	internal void WriteRecordBody(CellValue8 cell, Hashtable indexes)
	{
		typeCode = 3;
		payload = new byte[9];
		Array.Copy(BitConverter.GetBytes(cell.Column()), 0, payload, 0, 4);
		int index = (int)indexes[cell.ComputeIndex()];
		Array.Copy(BitConverter.GetBytes(index), 0, payload, 4, 4);
		string text = cell.FormatText();
		if (text == null)
		{
			return;
		}
		if (LookupTables2.bcbq == null)
		{
			int key = 1;
			Dictionary<string, int> lookup = new Dictionary<string, int>(7);
			lookup.Add(RecordTableEnumerator.b("", key), 0);
			lookup.Add(RecordTableEnumerator.b("", key), 1);
			lookup.Add(RecordTableEnumerator.b("", key), 2);
			lookup.Add(RecordTableEnumerator.b("", key), 3);
			lookup.Add(RecordTableEnumerator.b("", key), 4);
			lookup.Add(RecordTableEnumerator.b("", key), 5);
			lookup.Add(RecordTableEnumerator.b("", key), 6);
			LookupTables2.bcbq = lookup;
		}
		int code;
		if (!LookupTables2.bcbq.TryGetValue(text, out code))
		{
			return;
		}
		switch (code)
		{
			case 0:
				payload[8] = 0;
				break;
			case 1:
				payload[8] = 7;
				break;
			case 2:
				payload[8] = 15;
				break;
			case 3:
				payload[8] = 23;
				break;
			case 4:
				payload[8] = 29;
				break;
			case 5:
				payload[8] = 36;
				break;
			case 6:
				payload[8] = 42;
				break;
		}
	}
}

internal class PageSetupRecord : TaggedPayload
{
	internal PageSetupRecord()
	{
		typeCode = 46;
	}

	internal void WritePageSetup(BorderStyle3 border)
	{
		// One flags byte is followed by five 10-byte slots at 1, 11, 21, 31 and 41; the diagonal
		// slot stays all zeros unless a diagonal flag is set.
		payload = new byte[51];
		int flags = 0;
		if (border.DiagonalDown)
		{
			flags |= 2;
		}
		if (border.DiagonalUp)
		{
			flags |= 1;
		}
		payload[0] = (byte)flags;
		WriteBorderLine(1, border.Top);
		WriteBorderLine(11, border.Bottom);
		WriteBorderLine(21, border.Left);
		WriteBorderLine(31, border.Right);
		if (border.DiagonalDown || border.DiagonalUp)
		{
			WriteBorderLine(41, border.Diagonal);
		}
	}

	private void WriteBorderLine(int offset, BorderLine line)
	{
		// Byte 0 of a slot comes from Checksum.bble, byte 1 is left zero, and the operand is
		// written from byte 2 with 64 passed as its last argument.
		payload[offset] = (byte)Checksum.bble(line.apqx);
		WriteOperand(payload, offset + 2, line.apqw, 64);
	}
}

internal class ShapeHolder
{
	internal bool Active;

	internal CellStyle5 Handler;

	internal ShapeHolder(SheetContext3 context)
	{
		Handler = new CellStyle5(context);
	}

	internal CellData3 Content
	{
		// Read through Handler on every access.
		get { return Handler.apcl(); }
	}
}

internal class CollectionLists
{
	internal ArrayList Names = new ArrayList();

	internal ArrayList Values = new ArrayList();

	internal ArrayList Tags = new ArrayList();

	internal ArrayList Notes = new ArrayList();

	public CollectionLists()
	{
	}
}

internal class RecordBinder
{
	private CellFormat7 target;

	internal AttributeNode Owner;

	internal bool IsLinked;

	internal RecordBinder(WorkbookContext2 context, object source)
	{
		target = new CellFormat7(context, source);
	}

	internal CellFormat7 Target
	{
		get { return target; }
	}

	internal void SetTarget(CellFormat7 value)
	{
		target = value;
	}

	internal BorderStyle8 State
	{
		get { return target.oqx(); }
	}

	internal void SetState(BorderStyle8 value)
	{
		target.oqu(value);
	}

	/// <summary>
	/// The state is always copied. Fill details are copied only for the Custom state, choosing the
	/// branch from the source's fill mode: pattern, texture and gradient each copy their own
	/// sub-object, and any other mode falls to the solid branch.
	/// </summary>
	private void CopyFormatTo(CellFormat7 destination)
	{
		destination.oqu(target.oqx());
		if (target.oqx() != BorderStyle8.Custom)
		{
			return;
		}
		FillMode mode = target.oqz().bbej();
		if (mode == FillMode.Pattern)
		{
			destination.oqz().bbeg(FillMode.Pattern);
			destination.oqz().bbek().tup(target.oqz().bbek());
		}
		else if (mode == FillMode.Texture)
		{
			destination.oqz().bbeg(FillMode.Texture);
			destination.oqz().bben().abbe(target.oqz().bben());
		}
		else if (mode == FillMode.Gradient)
		{
			destination.oqz().bbeg(FillMode.Gradient);
			destination.oqz().bbel().aghj(target.oqz().bbel());
		}
		else
		{
			destination.oqz().bbeg(CellTypeKind.Solid);
			destination.oqz().bbem().auhf(target.oqz().bbem());
		}
	}

	/// <summary>
	/// The Write methods share one sequence: copy the format, apply the owner, and where the target
	/// accepts it pass IsLinked.
	/// </summary>
	internal void WriteRange(RecordBase5 range)
	{
		CopyFormatTo(range.rkf());
		WriteOwner(range.rkd());
		range.rle(IsLinked);
	}

	internal void WriteNode(RangeCell cell)
	{
		CopyFormatTo(cell.GetFormatting());
		WriteOwner(cell.GetPrimaryStyle());
		cell.SetLocked(IsLinked);
	}

	internal void WriteBounds(BoundsSource bounds)
	{
		CopyFormatTo(bounds.abdl());
		WriteOwner(bounds.abdj());
		bounds.abde(IsLinked);
	}

	internal void WriteLink(ExtraSection link)
	{
		CopyFormatTo(link);
		WriteOwner(link.orh());
	}

	internal void WriteCell(AttributeRecord record, EvaluationContext context)
	{
		CopyFormatTo(record.agie());
		WriteOwner(record.agid());
	}

	internal void WriteOwner(AttributeNode node)
	{
		// With no Owner set, the node is left unchanged.
		if (Owner != null)
		{
			node.aret(Owner);
		}
	}

	internal void WriteCellSource(CellBorderInfo info)
	{
		CopyFormatTo(info.abck());
		WriteOwner(info.abch());
	}
}

internal partial class TextHolder
{
	internal string Text;

	public TextHolder()
	{
	}
}
