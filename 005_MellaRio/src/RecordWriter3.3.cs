/*
 * Wraps other records inside this one. Each Emit overload builds a specific inner record and
 * passes it to AppendRecord, which replaces Data with an 8-byte header plus that record's bytes.
 * Each call therefore discards whatever the previous call wrote. WriteStartMarker and
 * WriteEndMarker set a fixed 12-byte body instead, and TryEmit and the font overload may write
 * nothing at all.
 */
using System;

internal class RecordWriter3 : RecordBase
{
	internal RecordWriter3()
	{
		this.SetRecordType(2129);
	}

	internal void Emit(CellInfo3 cell, CellPosition position)
	{
		FormatCollector collector = new FormatCollector();
		collector.Collect(cell, position);
		this.AppendRecord(collector);
	}

	internal void Emit(ColorRecord colorRecord)
	{
		HeaderRecord header = new HeaderRecord();
		header.WriteHeaderFields(colorRecord);
		this.AppendRecord(header);
	}

	internal void Emit(DefinedNameData data, ElementWriter writer, CellPosition position)
	{
		NameRecord2 nameRecord = new NameRecord2(position);
		nameRecord.Load(data, writer);
		this.AppendRecord(nameRecord);
	}

	/// <summary>
	/// These are the same 12 bytes as WriteStartMarker except for byte 4.
	/// </summary>
	internal void WriteEndMarker()
	{
		this.SetLength(12);
		this.Data = new byte[]
		{
			81,
			8,
			0,
			0,
			51,
			16,
			0,
			0,
			0,
			0,
			0,
			0
		};
	}

	internal void Emit(ElementWriter writer)
	{
		BoolRecord boolRecord = new BoolRecord(false);
		boolRecord.Load(writer);
		this.AppendRecord(boolRecord);
	}

	/// <summary>
	/// A non-null cell's own index overrides the argument. An index of -1 returns false and leaves
	/// Data untouched.
	/// </summary>
	internal bool TryEmit(CellInfo3 cell, int index)
	{
		if (cell != null)
		{
			index = cell.GetIndex();
		}
		if (index == -1)
		{
			return false;
		}
		IndexRecord2 indexRecord = new IndexRecord2(index);
		this.AppendRecord(indexRecord);
		return true;
	}

	internal void Emit(byte[] bytes)
	{
		ByteRecord byteRecord = new ByteRecord();
		byteRecord.SetBytes(bytes);
		this.AppendRecord(byteRecord);
	}

	internal void Emit(CellPosition position, string text)
	{
		StringRecord3 stringRecord = new StringRecord3(position, text);
		this.AppendRecord(stringRecord);
	}

	internal void Emit(bool enabled, BorderStyle3 style)
	{
		ModeSelectMessage message;
		if (enabled)
		{
			message = new ModeSelectMessage(3);
		}
		else
		{
			message = new ModeSelectMessage(2);
		}
		message.ApplyModeFlags(style);
		this.AppendRecord(message);
	}

	internal void Emit(ItemBase item, CellPosition position, ColorMapper colors)
	{
		FillRecord fillRecord = new FillRecord(position, colors);
		fillRecord.WriteFillStyle(item, false);
		this.AppendRecord(fillRecord);
	}

	internal void Emit(CellFontInfo font, CellPosition position, ColorMapper colors)
	{
		ColorConfigMessage message = new ColorConfigMessage(position, colors);
		message.ApplySettingsProperty(font);
		this.AppendRecord(message);
	}

	/// <summary>
	/// Returns early without touching Data when the font is null, has no format, or its format kind
	/// is 0. The batch and the writer are appended only after all three checks pass.
	/// </summary>
	internal void Emit(CellFontInfo font, ColorMapper colors, RecordWriter5 writer)
	{
		if (font == null)
		{
			return;
		}
		if (!font.HasFormat())
		{
			return;
		}
		if ((int)font.GetFormat().GetKind() == 0)
		{
			return;
		}
		EntryBatch batch = new EntryBatch();
		batch.Load(font.GetFormat());
		this.AppendRecord(batch);
		this.AppendWriter(writer);
	}

	internal void Emit()
	{
		MarkerRecord marker = new MarkerRecord();
		marker.SetValues(12, 0, 0);
		this.AppendRecord(marker);
	}

	internal void WriteStartMarker()
	{
		this.SetLength(12);
		this.Data = new byte[]
		{
			81,
			8,
			0,
			0,
			52,
			16,
			0,
			0,
			0,
			0,
			0,
			0
		};
	}

	/// <summary>
	/// An inner length below 4 still gets a 12-byte buffer, and the bytes after the copied data
	/// stay zero: length 2 fills only bytes 8 and 9. Otherwise the size is 8 plus the inner length,
	/// so an inner length of 20 gives 28.
	/// </summary>
	private void AppendRecord(RecordBase record)
	{
		if (record.GetLength() < 4)
		{
			this.SetLength(12);
		}
		else
		{
			this.SetLength((short)(8 + record.GetLength()));
		}
		this.Data = new byte[this.GetLength()];
		this.Data[0] = 81;
		this.Data[1] = 8;
		// Bytes 2 and 3 stay zero; the inner type and length follow at offsets 4 and 6.
		Array.Copy(BitConverter.GetBytes(record.GetRecordType()), 0, this.Data, 4, 2);
		Array.Copy(BitConverter.GetBytes(record.GetLength()), 0, this.Data, 6, 2);
		Array.Copy(record.GetData(), 0, this.Data, 8, (int)record.GetLength());
	}
}
