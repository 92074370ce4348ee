/*
 * Builds a kind 479 payload from a CellFormat11. Six strings are each formed by joining parts 0 to
 * 2 of one accessor. The payload holds a flags byte, one unused byte, and then the six strings,
 * each length-prefixed or replaced by a 4-byte 0xFF marker when empty.
 */
using System;

internal class ThreePartStringWriter : SerializableRecord
{
	internal ThreePartStringWriter()
	{
		Kind = 479;
	}

	internal void WriteExtended(CellFormat11 format)
	{
		string firstValue = format.wik(0) + format.wik(1) + format.wik(2);
		string secondValue = format.wic(0) + format.wic(1) + format.wic(2);
		string thirdValue = format.whp(0) + format.whp(1) + format.whp(2);
		string fourthValue = format.wix(0) + format.wix(1) + format.wix(2);
		string fifthValue = format.whg(0) + format.whg(1) + format.whg(2);
		string sixthValue = format.wht(0) + format.wht(1) + format.wht(2);

		// The 24 covers six 4-byte prefixes or markers. For example, firstValue "ab" with the rest
		// empty gives 2 + 24 + 4 = 30 bytes.
		int size = 2 + 24 + firstValue.Length * 2 + secondValue.Length * 2 + thirdValue.Length * 2 + fourthValue.Length * 2 + fifthValue.Length * 2 + sixthValue.Length * 2;
		Payload = new byte[size];

		byte flags = 0;
		if (firstValue.Length == 0 && secondValue.Length == 0 && thirdValue.Length == 0
			&& fourthValue.Length == 0 && fifthValue.Length == 0 && sixthValue.Length == 0)
		{
			// Payload is already allocated, so when all six strings are empty the result is 26
			// zero bytes, with no flags even if the format's flag methods return true.
			return;
		}
		// The bits are 1 for wiy(), 2 for wiz(), 4 for wie() and 8 for wig(). Byte 1 is never
		// written.
		if (format.wiy())
		{
			flags |= (byte)(1);
		}
		if (format.wiz())
		{
			flags |= (byte)(2);
		}
		if (format.wie())
		{
			flags |= (byte)(0x4);
		}
		if (format.wig())
		{
			flags |= (byte)(0x8);
		}
		Payload[0] = flags;
		int offset = 2;

		byte[] emptyMarker = new byte[4] { 255, 255, 255, 255 };

		// Strings are written in the order fifth, sixth, third, fourth, first, second, and
		// reordering them changes the byte layout. An empty string uses the marker, which costs 4
		// bytes just as the size formula counts.
		if (fifthValue.Length > 0)
		{
			BinarySerializer.WriteString(Payload, ref offset, fifthValue);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (sixthValue.Length > 0)
		{
			BinarySerializer.WriteString(Payload, ref offset, sixthValue);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (thirdValue.Length > 0)
		{
			BinarySerializer.WriteString(Payload, ref offset, thirdValue);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (fourthValue.Length > 0)
		{
			BinarySerializer.WriteString(Payload, ref offset, fourthValue);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (firstValue.Length > 0)
		{
			BinarySerializer.WriteString(Payload, ref offset, firstValue);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
		if (secondValue.Length > 0)
		{
			BinarySerializer.WriteString(Payload, ref offset, secondValue);
		}
		else
		{
			Array.Copy(emptyMarker, 0, Payload, offset, 4);
			offset += 4;
		}
	}
}
