/*
 * Record of type 4010 that turns bytes into a list of run-length EffectEntry objects and applies
 * their style and color to the text runs of its ItemContainer2. It also writes a fixed, short
 * entry list whose run lengths come from that container. Parsing happens in the constructor that
 * takes bytes, which also keeps an unchanged copy in RawData. ApplyEffects does nothing unless
 * both Document and Effects are set. Writing and sizing read only Document, and the two must use
 * the same five item-type checks.
 */
using System;
using System.Collections;

internal class EffectListRecord : BinaryRecord
{
	internal const int TypeCode = 4010;

	internal ItemContainer2 Document;
	internal EffectEntry[] Effects;

	internal byte[] RawData;

	internal EffectListRecord()
	{
		this.RecordType = 4010;
	}
	internal EffectListRecord(ItemContainer2 document)
	{
		this.RecordType = 4010;
		this.Document = document;
		this.Owner = document.Container.Owner;
	}
	internal EffectListRecord(object owner, int recordType, int offset, int length, byte[] data,
		ItemContainer2 document)
	{
		this.RecordType = recordType;
		this.Document = document;
		this.Owner = owner;
		this.RawData = new byte[length];
		Array.Copy(data, offset, this.RawData, 0, length);
		this.__n5feceb66ffc86f38d952786c(data, offset, length);
	}

	/// <summary>
	/// Each entry is a 4-byte run length and 4-byte flags, followed by optional fields in this byte
	/// order. Bits 1, 2, 4 and 64 each add 2 bytes (Level, Style, Color, Mode). Bit 32 adds 4 bytes
	/// for Kind, of which the low 4 bits are kept. Bit 512 adds a count followed by that many
	/// 4-byte values. Example: flags 5 reads Level and then Color, making a 12-byte entry.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset,
		int length)
	{
		int count, index, flags;
		int end = offset + length;
		ArrayList entries = new ArrayList();
		EffectEntry entry;

		while (offset < end)
		{
			entry = new EffectEntry();
			entry.RunLength = EndianBinaryCodec.ReadInt32At(data, offset);
			offset += 4;
			flags = EndianBinaryCodec.ReadInt32At(data, offset);
			offset += 4;
			if ((flags & 1) != 0)
			{
				entry.Level = EndianBinaryCodec.ReadInt16At(data, offset);
				offset += 2;
			}
			if ((flags & 2) != 0)
			{
				entry.Style = EndianBinaryCodec.ReadInt16At(data, offset);
				offset += 2;
			}
			if ((flags & 4) != 0)
			{
				entry.Color = EndianBinaryCodec.ReadInt16At(data, offset);
				offset += 2;
			}
			if ((flags & 64) != 0)
			{
				entry.Mode = (sbyte)EndianBinaryCodec.ReadInt16At(data, offset);
				offset += 2;
			}
			if ((flags & 32) != 0)
			{
				entry.Kind = (sbyte)(EndianBinaryCodec.ReadInt32At(data, offset) & 15);
				offset += 4;
			}
			if ((flags & 512) != 0)
			{
				count = EndianBinaryCodec.ReadInt32At(data, offset);
				offset += 4;
				if (count > 0)
				{
					// A count larger than the remaining 4-byte slots stops parsing, dropping this
					// entry and all entries after it.
					if (count > (end - offset) / 4)
					{
						break;
					}
					entry.Values = new uint[count];
					index = 0;
					while (index < entry.Values.Length)
					{
						entry.Values[index++] = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
						offset += 4;
					}
				}
			}
			// An entry whose fields ran past end is not kept.
			if (offset <= end)
			{
				entries.Add(entry);
			}
		}
		// With no entries, Effects stays null, and ApplyEffects then returns at once.
		if (entries.Count > 0)
		{
			this.Effects = (EffectEntry[])entries.ToArray(typeof(EffectEntry));
		}
	}

	internal void ApplyEffects()
	{
		int lineCount, line, run, effect, remaining;
		string text;
		ShapeStyle4 style;
		if (this.Document == null)
		{
			return;
		}
		if (this.Document.Lines == null)
		{
			return;
		}
		if (this.Effects == null)
		{
			return;
		}
		if (this.Document.Lines.get_Count() < 1)
		{
			return;
		}
		if (this.Effects.Length < 1)
		{
			return;
		}
		lineCount = this.Document.Lines.get_Count();
		line = 0;
		run = 0;
		effect = -1;
		remaining = 0;
		style = null;
		// remaining counts the characters still owed to the current effect, and when it drops
		// below 1 the next effect's RunLength is added. A run longer than remaining is split,
		// while a shorter run is restyled whole; Style goes to the run's level and Color to its
		// order. Each line end uses up one more character. Example: a line holding only the run
		// "ab" is covered exactly by a run length of 3, and the next line starts with the next
		// effect.
		while (line < lineCount)
		{
			if (remaining < 1)
			{
				effect++;
				remaining += this.Effects[effect].RunLength;
			}
			text = this.Document.Lines.fry(line).fux().gyb(run).Name;
			if (remaining > 0)
			{
				// On a split, the new style gets the leading characters and the current effect's
				// values, and the original run keeps the rest. remaining is then cleared, so the
				// next run starts the next effect.
				if (remaining < text.Length)
				{
					style = new ShapeStyle4(this.Document.Lines.fry(line).fux().gyb(run));
					style.Name = text.Substring(0, remaining);
					style.Level = this.Effects[effect].Style;
					style.Order = this.Effects[effect].Color;
					this.Document.Lines.fry(line).fux().gyb(run).Name = text.Substring(remaining,
						text.Length - remaining);
					this.Document.Lines.fry(line).fux().gyb(run, style);
					run++;
					remaining = 0;
				}
				else
				{
					style = this.Document.Lines.fry(line).fux().gyb(run);
					style.level = this.Effects[effect].Style;
					style.order = this.Effects[effect].Color;
					remaining -= this.Document.Lines.fry(line).fux().gyb(run).Name.Length;
					run++;
				}
			}
			if (run >= this.Document.Lines.fry(line).fux().get_Count())
			{
				remaining--;
				line++;
				run = 0;
			}
		}
	}

	/// <summary>
	/// If any of the five item types is present, this writes 18 bytes holding two entries. The
	/// first has run length Serialize().Length, flags 1 and Level 0, and the second has run length
	/// 1 and flags 0. Otherwise it writes 10 bytes holding one entry with run length
	/// Serialize().Length + 1, flags 1 and Level 0.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		if (this.Document.FindItemOfType(typeof(LinkRecord)) != null
			|| this.Document.FindItemOfType(typeof(IntegerRecord2)) != null
			|| this.Document.FindItemOfType(typeof(LinkRecord2)) != null
			|| this.Document.FindItemOfType(typeof(IntegerRecord)) != null
			|| this.Document.FindItemOfType(typeof(ChartItem)) != null)
		{
			EndianBinaryCodec.WriteInt32At(buffer, offset, this.Document.Serialize().Length);
			EndianBinaryCodec.WriteInt32At(buffer, offset + 4, 1);
			EndianBinaryCodec.WriteInt16At(buffer, offset + 8, (short)0);
			EndianBinaryCodec.WriteInt32At(buffer, offset + 10, 1);
			EndianBinaryCodec.WriteInt32At(buffer, offset + 14, 0);
		}
		else
		{
			EndianBinaryCodec.WriteInt32At(buffer, offset, this.Document.Serialize().Length + 1);
			EndianBinaryCodec.WriteInt32At(buffer, offset + 4, 1);
			EndianBinaryCodec.WriteInt16At(buffer, offset + 8, (short)0);
		}
		return this.__n4e07408562bedb8b60ce05c1();
	}

	private ArrayList GetRunLengths(ItemContainer2 container)
	{
		ArrayList lengths = new ArrayList();
		PartCollection lines = container.Lines;
		int line = 0;
		while (line < lines.get_Count())
		{
			RunCollection runs = lines.fry(line).fux();
			if (runs.get_Count() != 0)
			{
				int run = 0, length;
				while (run < runs.get_Count())
				{
					length = runs.gyb(run).Name.Length;
					if (run == runs.get_Count() - 1)
					{
						length++;
					}
					lengths.Add(length);
					run++;
				}
			}
			else
			{
				lengths.Add(1);
			}
			line++;
		}
		return lengths;
	}

	/// <summary>
	/// This must equal the byte count the writer produces: 18 for the two-entry form and 10 for the
	/// single entry.
	/// </summary>
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		if (this.Document.FindItemOfType(typeof(LinkRecord)) != null
			|| this.Document.FindItemOfType(typeof(IntegerRecord2)) != null
			|| this.Document.FindItemOfType(typeof(LinkRecord2)) != null
			|| this.Document.FindItemOfType(typeof(IntegerRecord)) != null
			|| this.Document.FindItemOfType(typeof(ChartItem)) != null)
		{
			return 18;
		}
		return 10;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4010;
	}

	/// <summary>
	/// A field left at -1 was absent from the entry's flags, and Values stays null unless bit 512
	/// came with a positive count.
	/// </summary>
	internal class EffectEntry
	{
		public int RunLength;
		public EffectEntry() { }

		public short Level = -1;
		public uint[] Values;
		public short Style = -1;
		public short Color = -1;
		public sbyte Kind = -1;
		public sbyte Mode = -1;
	}
}
