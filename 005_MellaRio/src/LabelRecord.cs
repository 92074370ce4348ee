/*
 * Builds a cell text record body: row, column and format index, then the character count, a
 * one-byte encoding flag at offset 8, and the text encoded by StringHelper.smethod_19.
 */
using System;

internal class LabelRecord : RecordBase
{
	internal LabelRecord()
	{
		this.method_5(516);
	}

	internal void WriteKeyedString(ushort row, ushort column, ushort formatIndex, string text)
	{
		// Empty text gives a 9-byte body in which the count and the flag stay zero.
		if (text == "")
		{
			this.method_1(9);
			this.byte_0 = new byte[(int)this.method_0()];
			Array.Copy(BitConverter.GetBytes(row), 0, this.byte_0, 0, 2);
			Array.Copy(BitConverter.GetBytes(column), 0, this.byte_0, 2, 2);
			Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.byte_0, 4, 2);
			return;
		}
		byte[] encoded = StringHelper.smethod_19(text);
		this.method_1((short)(9 + encoded.Length));
		this.byte_0 = new byte[(int)this.method_0()];
		Array.Copy(BitConverter.GetBytes(row), 0, this.byte_0, 0, 2);
		Array.Copy(BitConverter.GetBytes(column), 0, this.byte_0, 2, 2);
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.byte_0, 4, 2);
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, this.byte_0, 6, 2);
		// The flag becomes 1 when the encoded byte count differs from the character count.
		if (text.Length != encoded.Length)
		{
			this.byte_0[8] = 1;
		}
		Array.Copy(encoded, 0, this.byte_0, 9, encoded.Length);
	}

	/// <summary>
	/// Overwrites bytes 2 and 3, the column slot written by WriteKeyedString.
	/// </summary>
	internal void SetSecondValue(ushort value)
	{
		Array.Copy(BitConverter.GetBytes(value), 0, this.byte_0, 2, 2);
	}
}
