/*
 * Reads and writes 14- and 20-bit integer fields in byte buffers in BitConverter's byte order.
 * Readers mask off flag bits and, when a flag bit is set, add a base value and wrap at the field
 * width. Writers store either the value or its offset from cRow, the offset only when the
 * reference is not absolute and relative mode is on.
 */
using System;
using System.Text;

internal partial class ExternalReferenceFormatter
{
	#region ExpressionEncodings

	internal static int ReadUInt14(byte[] data, int offset)
	{
		// Clears the top two bits, leaving a result from 0 to 0x3FFF.
		return BitConverter.ToUInt16(data, offset)&~0xC000;	// clean bitmap
	}

	internal static int ReadInt20(byte[] data, int offset)
	{
		return BitConverter.ToInt32(data, offset)&0xFFFFF;	// clean bitmap
	}

	internal static int ReadPackedInt20(byte[] data, int offset, int baseValue, byte flags)
	{
		int res;
		// With 0x80 clear the full 32-bit value is returned unmasked; otherwise the base is added
		// and wrapped once, so 0xFFFFE plus 3 gives 1.
		if((flags&0x80) == 0)
			res = BitConverter.ToInt32(data, offset);
		else
		{
			int iVal=BitConverter.ToInt32(data, offset);
			if( iVal+baseValue > 0xFFFFF)
				res = iVal+baseValue-0x100000;	// wrap around 2^20
			else
				res = iVal+baseValue;
		}
		return res;
	}

	internal static void WriteInt32Biased(byte[] res, int offset, int value, int cRow, bool bIsAbsolute, bool bUseRelative)
	{
		if (!bIsAbsolute && bUseRelative)
		{
			int val = value-cRow;
			byte[] arrBytes = BitConverter.GetBytes(val);
			// Keeps only the low 20 bits of a negative offset, so -1 is stored as 0xFFFFF.
			if (val<0)
			{
				arrBytes[3] = 0x00;
				arrBytes[2] &= 0x0F;
			}

			Array.Copy(arrBytes, 0, res, offset, 4);
		}
		else
			Array.Copy(BitConverter.GetBytes(value), 0, res, offset, 4);
	}

	internal static void WriteInt16(byte[] res, int offset, int value, int cRow, bool bIsAbsolute, bool bUseRelative)
	{
		byte[] arrBytes;
		if (!bIsAbsolute && bUseRelative)
			arrBytes = BitConverter.GetBytes((Int16)(value-cRow));
		else
			arrBytes = BitConverter.GetBytes((Int16)value);

		res[offset] = arrBytes[0];
		// Keeps the top two bits already in the second byte and overwrites only the low 14 bits.
		res[offset+1] = (byte)((arrBytes[1]&0x3F) | (res[offset+1]&0xC0));
	}

	internal static void WriteInt16Flagged(byte[] res, int offset, int value, int cRow, bool bIsAbsolute, bool bUseRelative)
	{
		byte[] arrBytes;
		if (!bIsAbsolute && bUseRelative)
			arrBytes = BitConverter.GetBytes((Int16)(value-cRow));
		else
			arrBytes = BitConverter.GetBytes((Int16)value);

		res[offset] = arrBytes[0];
		res[offset+1] = (byte)((arrBytes[1]&0x3F) | (res[offset+1]&0xC0));
	}

	internal static int ReadPackedUInt14(byte[] data, int offset, int baseValue, byte flags)
	{
		int res;
		if((flags&0x40) == 0)
			res = BitConverter.ToUInt16(data, offset)&0x3FFF;
		else
		{
			res = BitConverter.ToUInt16(data, offset)&0x3FFF;
			// Wraps once at 2^14, so 0x3FFF plus 2 gives 1.
			if( res+baseValue > 0x3FFF) res = res+baseValue-0x4000;
			else res = res+baseValue;
		}
		return (int)res;
	}

	#endregion //ExpressionEncodings
}

/// <summary>
/// Named integer codes with the values 1 to 5, 9, 15 and 17.
/// </summary>
internal class RecordKinds
{
	internal const int KindOne				= 0x01;
	internal const int KindTwo				= 0x02;
	internal const int KindThree			= 0x03;
	internal const int KindFour				= 0x04;
	internal const int KindFive				= 0x05;
	internal const int KindNine				= 0x09;
	internal const int KindFifteen			= 0x0F;
	internal const int KindSeventeen		= 0x11;
}
