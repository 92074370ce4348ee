/*
 * Holds a type code and an optional byte payload, and writes them to a stream as a varint type
 * code, a varint length and then the payload bytes. Subclasses fill the payload. The helpers place
 * color values into eight-byte slots of a buffer, with a marker byte at the slot start and color
 * bytes at offsets four to seven.
 */
using System;

using System.IO;

using System.Drawing;

class TaggedPayload
{
	protected byte[] payload;

	protected int typeCode;

	protected TaggedPayload()
	{
	}

	internal TaggedPayload(int typeCode)
	{
		this.typeCode = typeCode;
	}

	internal TaggedPayload(int typeCode, int value)
	{
		this.typeCode = typeCode;
		payload = BitConverter.GetBytes(value);
	}

	internal void WriteTo(Stream stream)
	{
		byte[] header = new byte[8];
		int length = 0;
		WriteVarInt(header, ref length, typeCode);
		if (payload != null)
		{
			WriteVarInt(header, ref length, payload.Length);
			stream.Write(header, 0, length);
			stream.Write(payload, 0, payload.Length);
		}
		else
		{
			// With no payload, the extra byte is the header's unused zero, which reads as a length
			// of zero.
			stream.Write(header, 0, length + 1);
		}
	}

	/// <summary>
	/// Emits seven bits per byte, low bits first, and sets the high bit on every byte except the
	/// last; 300 becomes 0xAC, 0x02.
	/// </summary>
	private void WriteVarInt(byte[] buffer, ref int position, int value)
	{
		int low;
		int high;
		while (true)
		{
			low = value % 0x80;
			high = value / 0x80;
			if (high > 0)
			{
				low |= 0x80;
				buffer[position++] = (byte)low;
				value = high;
				continue;
			}
			break;
		}
		buffer[position++] = (byte)low;
	}

	/// <summary>
	/// An empty color leaves the slot untouched.
	/// </summary>
	protected void WriteColor(byte[] buffer, int offset, Color color)
	{
		if (!color.IsEmpty)
		{
			buffer[offset] = 2;
			buffer[offset + 4] = color.R;
			buffer[offset + 5] = color.G;
			buffer[offset + 6] = color.B;
			buffer[offset + 7] = color.A;
		}
	}

	internal void WriteOperand(byte[] buffer, int offset, ThemeColor color, int index)
	{
		if (color.IsIndexed())
		{
			buffer[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
		}
		else
		{
			buffer[offset] = 4;
			EvaluationContext context = new EvaluationContext();
			int rgb = color.ResolveRgb(context);
			buffer[offset + 4] = (byte)(((rgb & 0xFF0000) >> 16));
			buffer[offset + 5] = (byte)(((rgb & 0xFF00) >> 8));
			buffer[offset + 6] = (byte)(rgb & 0xFF);
			buffer[offset + 7] = byte.MaxValue;
		}
	}

	internal void WriteOperandValue(byte[] buffer, int offset, ThemeColor color, int index, EvaluationContext context)
	{
		if (color.IsIndexed())
		{
			buffer[offset] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
			return;
		}
		AttributeId kind = color.Kind();
		if (kind != AttributeId.Rgb)
		{
			// The marker is the kind code shifted left once, with the low bit set for every kind
			// except Rgb; Theme gives (3 << 1) + 1 = 7.
			buffer[offset] = (byte)((GetKindCode(kind) << 1) + 1);
		}
		else
		{
			buffer[offset] = (byte)(GetKindCode(kind) << 1);
		}
		buffer[offset + 1] = (byte)color.Rgb();
		// Brightness is scaled to a signed 16-bit value, so 1.0 becomes 32767.
		Array.Copy(BitConverter.GetBytes((short)(color.Brightness() * 32767.0)), 0, buffer, offset + 2, 2);
		int rgb = color.ResolveRgb(context);
		buffer[offset + 4] = (byte)(((rgb & 0xFF0000) >> 16));
		buffer[offset + 5] = (byte)(((rgb & 0xFF00) >> 8));
		buffer[offset + 6] = (byte)(rgb & 0xFF);
		buffer[offset + 7] = byte.MaxValue;
	}

	internal byte GetKindCode(AttributeId kind)
	{
		switch (kind)
		{
		case AttributeId.Auto:
			return 0;
		case AttributeId.None:
			return 4;
		case AttributeId.Rgb:
			return 2;
		case AttributeId.Indexed:
			return 1;
		case AttributeId.Theme:
			return 3;
		}
		// Kinds not listed in the switch fall back to the same code as None.
		return 4;
	}
}
