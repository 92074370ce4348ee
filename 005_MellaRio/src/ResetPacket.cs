/*
 * Keeps a zeroed 6-byte payload with an opcode in byte 0 and two 16-bit values in bytes 2-3 and
 * 4-5. Each setter overwrites only its own bytes.
 */
using System;

internal class ResetPacket : RecordBase
{
	internal ResetPacket()
	{
		base.method_5(4135);
		base.method_1(6);
		this.byte_0 = new byte[6];
	}

	internal void SetFullRange()
	{
		this.byte_0[0] = 4;
		this.byte_0[2] = 1;
		this.byte_0[4] = byte.MaxValue;
		this.byte_0[5] = byte.MaxValue;
	}

	internal void SetOpcode(byte opcode)
	{
		this.byte_0[0] = opcode;
	}

	internal void SetOpcodeWithValues(byte opcode, int firstValue, int secondValue)
	{
		this.byte_0[0] = opcode;
		// Ints are truncated to 16 bits, so 70000 becomes 4464.
		Array.Copy(BitConverter.GetBytes((ushort)firstValue), 0, this.byte_0, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)secondValue), 0, this.byte_0, 4, 2);
	}
}
