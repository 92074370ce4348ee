/// <summary>
/// Binary record of type 1007 whose fixed 24-byte body is read by nbl and written by nbm in the
/// same layout. The layout is an Int32 level at offset 0, eight single preset bytes at offsets 4
/// through 11, width and height as 32-bit values at 12 and 16, a 16-bit flag word at 20 and a
/// 16-bit reserved value at 22. The accessor pairs expose these fields, and three of the flag bits
/// are read and set individually. The reserved value has no accessor but is carried from read to
/// write, so a round trip keeps it.
/// </summary>
internal class ShapeRecord : BinaryRecord
{
	internal const int RecordType2 = 1007;

	private int level;

	private byte[] presets = new byte[8];

	private uint width;

	private uint height;

	private int flags;

	private short reserved;

	internal ShapeRecord()
	{
		// Matches the type that nbk reports, so a record built in code identifies itself as 1007.
		RecordType = RecordType2;
	}

	internal ShapeRecord(object container, int recordType, int instance, int length, byte[] data)
		: base(container, recordType, instance, length, data)
	{
	}

	internal ParagraphLevel GetCategory()
	{
		return (ParagraphLevel)level;
	}

	internal void SetCategory(ParagraphLevel value)
	{
		level = (int)value;
	}

	internal PresetShape GetPreset(int index)
	{
		// Index must be 0 through 7, because the array has exactly eight slots.
		return (PresetShape)presets[index];
	}

	internal void SetPreset(int index, PresetShape value)
	{
		presets[index] = (byte)value;
	}

	internal uint GetWidth()
	{
		return width;
	}

	internal void SetWidth(uint value)
	{
		width = value;
	}

	internal uint GetHeight()
	{
		return height;
	}

	internal void SetHeight(uint value)
	{
		height = value;
	}

	internal bool GetIsVisible()
	{
		return (flags & 1) == 1;
	}

	internal void SetIsVisible(bool value)
	{
		if (value)
		{
			flags |= 1;
			return;
		}
		// The masks -2, -3 and -5 are the complements of bits 1, 2 and 4, so each clears only its
		// own bit and leaves the others intact.
		flags &= -2;
	}

	internal bool GetIsSelected()
	{
		return (flags & 2) == 2;
	}

	internal void SetIsSelected(bool value)
	{
		if (value)
		{
			flags |= 2;
			return;
		}
		flags &= -3;
	}

	internal bool GetIsFixed()
	{
		return (flags & 4) == 4;
	}

	internal void SetIsFixed(bool value)
	{
		if (value)
		{
			flags |= 4;
			return;
		}
		flags &= -5;
	}

	internal override int nbk()
	{
		return 1007;
	}

	protected override void nbl(byte[] data, int offset, int length)
	{
		level = EndianBinaryCodec.ReadInt32At(data, offset);
		presets[0] = data[offset + 4];
		presets[1] = data[offset + 5];
		presets[2] = data[offset + 6];
		presets[3] = data[offset + 7];
		presets[4] = data[offset + 8];
		presets[5] = data[offset + 9];
		presets[6] = data[offset + 10];
		presets[7] = data[offset + 11];
		width = (uint)EndianBinaryCodec.ReadInt32At(data, offset + 12);
		height = (uint)EndianBinaryCodec.ReadInt32At(data, offset + 16);
		// Only 16 bits are read, so the upper bits of flags are always 0 after parsing.
		flags = (ushort)EndianBinaryCodec.ReadUInt16At(data, offset + 20);
		reserved = EndianBinaryCodec.ReadInt16At(data, offset + 22);
	}

	internal override int nbm(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, level);
		buffer[4 + offset] = presets[0];
		buffer[5 + offset] = presets[1];
		buffer[6 + offset] = presets[2];
		buffer[7 + offset] = presets[3];
		buffer[8 + offset] = presets[4];
		buffer[9 + offset] = presets[5];
		buffer[10 + offset] = presets[6];
		buffer[11 + offset] = presets[7];
		// The uint-to-int casts keep the 32-bit pattern, so widths and heights above int.MaxValue
		// survive a round trip together with the (uint) casts in nbl.
		EndianBinaryCodec.WriteInt32At(buffer, 12 + offset, (int)width);
		EndianBinaryCodec.WriteInt32At(buffer, 16 + offset, (int)height);
		EndianBinaryCodec.WriteUInt16At(buffer, 20 + offset, flags);
		EndianBinaryCodec.WriteInt16At(buffer, 22 + offset, reserved);
		// The returned byte count is the body size from nbt, which is 24.
		return nbt();
	}

	internal override int nbt()
	{
		return 24;
	}
}
