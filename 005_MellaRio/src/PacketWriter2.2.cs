/*
 * Serializes a field set into a byte packet: WriteHeader sizes the buffer with MeasureBody, fills
 * a 20-byte header and calls WriteBody, which writes one fixed-layout record per field and hands
 * descriptors to WriteDescriptor. MeasureBody and WriteBody must agree on every record's length,
 * since one sizes the array and the other fills it. Multi-byte values go through BitConverter, so
 * they follow the platform's byte order.
 */
using System;

internal class PacketWriter2 : PacketBase
{

    internal PacketWriter2()
	{
		fwl((short)2173);
	}

	internal void WriteHeader(int id, FieldSet fields)
	{
		fwh(20);
		// The measured body length is added to fwg()'s current value, and the array is then
		// allocated to fwg() bytes; the header fills bytes 0–19 and the body starts at 20.
		fwh((short)(fwg() + (short)MeasureBody(fields)));
		fwd = new byte[(int)fwg()];
		fwd[0] = 125;
		fwd[1] = 8;
		// id and the field count are cast to ushort, so only their low 16 bits are written.
		Array.Copy(BitConverter.GetBytes((ushort)id), 0, fwd, 14, 2);
		Array.Copy(BitConverter.GetBytes((ushort)fields.Count), 0, fwd, 18, 2);
		WriteBody(fields, fwd, 20);
	}

	/// <summary>
	/// Sizes per field are 20 for the color keys, 5 for kwl, 6 for kwn, 52 + 22 per stop for kwe,
	/// and nothing for any other key. Example: a kwl, a kwc and a kwe with 3 stops give 5 + 20 +
	/// 118 = 143.
	/// </summary>
	internal static int MeasureBody(FieldSet fields)
	{
		int size = 0;
		for (int index = 0; index < fields.Count; index++)
		{
			FieldKey key;
			key = fields.oea(index).oec;
		    switch (key) {
				case FieldKey.kwc:
				case FieldKey.kwd:
				case FieldKey.kwf:
				case FieldKey.kwg:
				case FieldKey.kwh:
				case FieldKey.kwi:
				case FieldKey.kwj:
				case FieldKey.kwm:
					size += 20;
					continue;
				case FieldKey.kwe:
					size += (short)(52 + 22 * ((Descriptor)fields.oea(index).oed).tjy().Count);
					continue;
				case FieldKey.kwl:
					size += 5;
					continue;
				case FieldKey.kwn:
					size += 6;
					continue;
			}
		}
		return size;
	}

	/// <summary>
	/// Returns the offset just past the last record. Each record holds its key in byte 0 and its
	/// length in byte 2. A key with no case gets its key byte but no advance, so the next record
	/// overwrites it.
	/// </summary>
	internal static int WriteBody(FieldSet fields, byte[] buffer, int offset)
	{
		int index = 0;
		while (index < fields.Count)
		{
			ItemRef item;
			item = fields.oea(index);
			if (offset < buffer.Length) {
				buffer[offset + 0] = (byte)item.oec;
			}
			FieldKey key;
			key = fields.oea(index).oec;
			switch (key) {
				case FieldKey.kwl:
				{
					buffer[offset + 2] = 5;
					buffer[offset + 4] = (byte)item.oed;
					offset += 5;
					break;
				}
				case FieldKey.kwc:
				case FieldKey.kwd:
				case FieldKey.kwf:
				case FieldKey.kwg:
				case FieldKey.kwh:
				case FieldKey.kwi:
				case FieldKey.kwj:
				case FieldKey.kwm:
				{
					buffer[offset + 2] = 20;
					ColorSpec color = (ColorSpec)item.oed;
					// Byte 4 holds the kind code: 0 for kti and ktj, 1 for ktl, 2 for ktk, 3 for
					// ktm.
					switch (color.Kind()) {
						case BorderSide2.kti:
						case BorderSide2.ktj:
							buffer[offset + 4] = 0;
							break;
						
						case BorderSide2.ktk:
							buffer[offset + 4] = 2;
							int rgb = color.GetRgb();
							buffer[offset + 8] = (byte)((rgb >> 16) & 255);
							buffer[offset + 9] = (byte)((rgb >> 8) & 255);
							buffer[offset + 10] = (byte)(rgb & 255);
							buffer[offset + 11] = 255;
							break;
						
						case BorderSide2.ktl:
							buffer[offset + 4] = 1;
							Array.Copy(BitConverter.GetBytes(color.GetRgb()), 0, buffer, offset + 8, 4);
							break;
						
						case BorderSide2.ktm:
							buffer[offset + 4] = 3;
							// Tint is scaled by 32767 and truncated to a short, so 0.5 becomes
							// 16383.
							Array.Copy(BitConverter.GetBytes((short)(color.Tint() * 32767.0)), 0, buffer, offset + 6, 2);
							Array.Copy(BitConverter.GetBytes(color.GetRgb()), 0, buffer, offset + 8, 4);
							break;
					}
					offset += 20;
					break;
				}
				case FieldKey.kwe:
				{
					offset = WriteDescriptor(buffer, offset, (Descriptor)item.oed);
					break;
				}
				case FieldKey.kwn:
				{
					buffer[offset + 2] = 6;
					Array.Copy(BitConverter.GetBytes((short)item.oed), 0, buffer, offset + 4, 2);
					offset += 6;
					break;
				}
			}
			index++;
		}
		return offset;
	}

	/// <summary>
	/// The record spans 52 + 22 × stops bytes: a 4-byte head, a 12-byte block, four doubles, a
	/// 4-byte count and 22 bytes per stop, matching MeasureBody's figure.
	/// </summary>
	private static int WriteDescriptor(byte[] buffer, int offset, Descriptor descriptor)
	{
		buffer[offset] = 6;
		Array.Copy(BitConverter.GetBytes((ushort)(52 + 22 * descriptor.tjy().Count)), 0, buffer, offset + 2, 2);
		offset += 4;
		TypeCode2 kind;
		kind = descriptor.tke();
		if (kind != TypeCode2.ksa) {
			buffer[offset] = 0;
			double value;
			value = descriptor.tkg();
			Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 4, 8);
			offset += 12;
			// When tkc() is null the four doubles are left unwritten, but offset still moves past
			// them below, so the layout stays fixed.
			if (descriptor.tkc() != null) {
				// Each value is divided by 100000, so 50000 is written as 0.5.
				Array.Copy(BitConverter.GetBytes(descriptor.tkc().mbp / 100000.0), 0, buffer, offset, 8);
				Array.Copy(BitConverter.GetBytes(descriptor.tkc().mbs / 100000.0), 0, buffer, offset + 8, 8);
				Array.Copy(BitConverter.GetBytes(descriptor.tkc().mbq / 100000.0), 0, buffer, offset + 16, 8);
				Array.Copy(BitConverter.GetBytes(descriptor.tkc().mbr / 100000.0), 0, buffer, offset + 24, 8);
			}
		} else {
			buffer[offset] = 1;
			offset += 12;
			Array.Copy(BitConverter.GetBytes(descriptor.tkb().mbp / 100000.0), 0, buffer, offset, 8);
			Array.Copy(BitConverter.GetBytes(descriptor.tkb().mbs / 100000.0), 0, buffer, offset + 8, 8);
			Array.Copy(BitConverter.GetBytes(descriptor.tkb().mbq / 100000.0), 0, buffer, offset + 16, 8);
			Array.Copy(BitConverter.GetBytes(descriptor.tkb().mbr / 100000.0), 0, buffer, offset + 24, 8);
		}
		offset += 32;
		Array.Copy(BitConverter.GetBytes(descriptor.tjy().Count), 0, buffer, offset, 4);
		offset += 4;
		for (int index = 0; index < descriptor.tjy().Count; index++) {
			GradientStop stop;
			stop = descriptor.tjy().aocf(index);
			int rgb;
			rgb = stop.mbh.GetRgb();
			BorderSide2 colorKind;
			colorKind = stop.mbh.Kind();
			switch (colorKind) {
				case BorderSide2.kti:
				case BorderSide2.ktj:
					buffer[offset] = 0;
					break;
				
				case BorderSide2.ktk:
					// For ktk the low and high bytes are swapped before writing, so 0x112233
					// becomes 0x332211.
					int red;
					red = rgb & 255;
					int green;
					green = (rgb & 65280) >> 8;
					int blue;
					blue = (rgb & 16711680) >> 16;
					rgb = (red << 16) + (green << 8) + blue;
					buffer[offset] = 2;
					break;
				
				case BorderSide2.ktl:
					buffer[offset] = 1;
					break;
				
				case BorderSide2.ktm:
					buffer[offset] = 3;
					break;
			}
			Array.Copy(BitConverter.GetBytes(rgb), 0, buffer, offset + 2, 4);
			// mbj() is stored divided by 100, so 50 becomes 0.5.
			Array.Copy(BitConverter.GetBytes((double)stop.mbj() / 100.0), 0, buffer, offset + 6, 8);
			Array.Copy(BitConverter.GetBytes(stop.mbh.Tint()), 0, buffer, offset + 14, 8);
			offset += 22;
		}
		return offset;
	}
}
