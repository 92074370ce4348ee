/*
 * Builds the payload of a kind 39 record from a CellReference4 in two passes. The first pass adds
 * up the exact byte size, and the second allocates Payload and fills it in the same field order.
 * Each string is counted as a 4-byte prefix plus two bytes per char, and a null string takes a
 * 4-byte 0xFF marker. The four trailing strings are counted and written only when aafs() is true
 * and aafd() is false, so both passes must test that condition the same way.
 */
using System;
using System.Text;

internal class NameRecordWriter : SerializableRecord
{
	internal NameRecordWriter()
	{
		Kind = 39;
	}

	internal void WriteName(CellReference4 reference)
	{
		// The 9-byte header holds a 4-byte int, one byte and a second 4-byte int. For example,
		// name "AB" with a null block, null aaff() and aafs() false gives 9 + 8 + 8 + 4 = 29
		// bytes.
		int size = 9;
		string name = reference.aafj();
		if (name != null)
		{
			size += name.Length * 2 + 4;
		}
		else
		{
			size += 4;
		}
		byte[] source = reference.aaew();
		byte[] copy = null;
		if (source != null)
		{
			copy = new byte[source.Length];
			Array.Copy(source, 0, copy, 0, source.Length);
			size += copy.Length;
		}
		else
		{
			// A null block still reserves 8 bytes, so the fields after it keep the same offsets.
			size += 8;
		}
		if (reference.aaff() != null)
		{
			size += reference.aaff().Length * 2 + 4;
		}
		else
		{
			size += 4;
		}
		if (reference.aafs() && !reference.aafd())
		{
			if (reference.aaey() != null)
			{
				size += reference.aaey().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
			if (reference.aafa() != null)
			{
				size += reference.aafa().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
			if (reference.aafc() != null)
			{
				size += reference.aafc().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
			if (reference.aafe() != null)
			{
				size += reference.aafe().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
		}
		Payload = new byte[size];
		Array.Copy(BitConverter.GetBytes((int)reference.aaeu()), 0, Payload, 0, 4);
		Payload[4] = reference.aafh();
		// Stores aaft() minus one, so aaft() returning 1 writes 0.
		Array.Copy(BitConverter.GetBytes(reference.aaft() - 1), 0, Payload, 5, 4);
		int offset = 9;
		// Four 0xFF bytes stand in for a null string and read back as -1 when taken as an int.
		byte[] emptyMarker = new byte[4] { 255, 255, 255, 255 };
		if (name != null)
		{
			BinarySerializer.WriteString(Payload, ref offset, name);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (copy != null)
		{
			Array.Copy(copy, 0, Payload, offset, copy.Length);
			offset += copy.Length;
		}
		else
		{
			// Nothing is written here, so these 8 bytes stay zero from the array allocation.
			offset += 8;
		}
		if (reference.aaff() != null)
		{
			BinarySerializer.WriteString(Payload, ref offset, reference.aaff());
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (reference.aafs() && !reference.aafd())
		{
			if (reference.aaey() != null)
			{
				BinarySerializer.WriteString(Payload, ref offset, reference.aaey());
			}
			else
			{
				Array.Copy(emptyMarker, 0, Payload, offset, 4);
				offset += 4;
			}
			if (reference.aafa() != null)
			{
				BinarySerializer.WriteString(Payload, ref offset, reference.aafa());
			}
			else
			{
				Array.Copy(emptyMarker, 0, Payload, offset, 4);
				offset += 4;
			}
			if (reference.aafc() != null)
			{
				BinarySerializer.WriteString(Payload, ref offset, reference.aafc());
			}
			else
			{
				Array.Copy(emptyMarker, 0, Payload, offset, 4);
				offset += 4;
			}
			if (reference.aafe() != null)
			{
				BinarySerializer.WriteString(Payload, ref offset, reference.aafe());
			}
			else
			{
				Array.Copy(emptyMarker, 0, Payload, offset, 4);
				offset += 4;
			}
		}
	}
}
