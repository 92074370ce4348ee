/*
 * Walks a byte buffer of instructions, each a one-byte opcode followed by an operand of fixed or
 * self-described size, and moves the row numbers held in reference operands by rowDelta when they
 * are at or past startRow. The buffer is edited in place. Rows are written back as 16-bit values
 * through BitConverter. When a helper returns true, the opcode byte is instead changed to another
 * opcode that the walk skips with the same size. Relative rows are decoded against sourceRow and
 * re-encoded against targetRow, and the walk stops at end or at the first unknown opcode.
 */
using System;
using System.Text;

internal partial class RecordParser
{
	/// <summary>
	/// Passing position -1 makes the method take its bounds from a length header at the start of
	/// data. Otherwise the walk covers the bytes from position up to, but not including, end.
	/// </summary>
	internal static void RewriteInstructions(Worksheet2 context, bool adjust, int startRow, int rowDelta, int sourceRow, int targetRow, int position, int end, byte[] data)
	{
		int row;
		int sheetIndex;
		int lastRow;
		ushort choiceLength;
		byte length;
		byte token;
		byte option;
		bool relative;
		bool firstRelative;
		bool lastRelative;

		// A -1 position means data opens with a 16-bit body length. For example, a header of 10
		// puts the instructions at offsets 2 through 11.
		if (position == -1)
		{
			position = 2;
			end = position + BitConverter.ToUInt16(data, 0);
		}

		while (position < end)
		{
			token = data[position];
			switch (token)
			{
				case 1:
					if (adjust)
					{
						row = BitConverter.ToUInt16(data, position + 1);
						// Rows below startRow keep their value. Moved rows are clamped to 65535 so
						// the ushort cast cannot wrap: 65530 plus 10 is stored as 65535.
						if (row >= startRow)
						{
							row += rowDelta;
							if (row > 65535)
							{
								row = 65535;
							}
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;

				// These opcodes carry no operand and take one byte each.
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
				case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
					position++;
					break;

				case 23:
					length = data[position + 1];
					// A nonzero flag byte means two bytes per character. A length of 5 therefore
					// takes 13 bytes with the flag set and 8 without.
					if (data[position + 2] != 0)
					{
						position += (ushort)(length * 2 + 3);
					}
					else
					{
						position += (ushort)(length + 3);
					}
					break;

				case 25:
					option = data[position + 1];
					// Option 4 gives its own 16-bit size at offset 4, which sets the step. Every
					// other option takes a fixed 4 bytes.
					if (option == 4)
					{
						choiceLength = BitConverter.ToUInt16(data, position + 4);
						position += choiceLength + 4;
					}
					else
					{
						position += 4;
					}
					break;

				case 28: case 29:
					position += 2;
					break;

				case 30: case 33: case 65: case 97:
					position += 3;
					break;

				case 31:
					position += 9;
					break;

				case 32: case 64: case 96:
					position += 8;
					break;

				case 34: case 66: case 98:
					position += 4;
					break;

				case 35: case 67: case 99:
					position += 5;
					break;

				case 36: case 68: case 100:
					if (adjust)
					{
						row = BitConverter.ToUInt16(data, position + 1);
						// On true the opcode is raised by 6 to 42, 74 or 106, which the walk skips
						// with the same 5 bytes. Otherwise the row the helper left is written
						// back.
						if (AdvanceWithinLimit(startRow, rowDelta, ref row, 65535))
						{
							data[position] = (byte)(data[position] + 6);
						}
						else
						{
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;

				case 37: case 69: case 101:
					if (adjust)
					{
						row = BitConverter.ToUInt16(data, position + 1);
						lastRow = BitConverter.ToUInt16(data, position + 3);
						// A range covering rows 0 to 65535 is never moved. Raising by 6 gives 43,
						// 75 or 107, which also take 9 bytes.
						if (row != 0 || lastRow != 65535)
						{
							if (CompareCursorRange(startRow, rowDelta, ref row, ref lastRow, 65535))
							{
								data[position] = (byte)(data[position] + 6);
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
							}
						}
					}
					position += 9;
					break;

				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					position += 7;
					break;

				case 41: case 73: case 105:
					position += 3;
					break;

				case 42: case 74: case 106:
					position += 5;
					break;

				case 43: case 75: case 107:
					position += 9;
					break;

				case 44: case 76: case 108:
					if (adjust)
					{
						// A set high bit in the byte at offset 4 marks the row as a signed offset
						// from sourceRow. For example, an offset of -3 with sourceRow 10 gives row
						// 7.
						relative = IsHighBitSet(data[position + 4]);
						if (relative)
						{
							row = BitConverter.ToInt16(data, position + 1) + sourceRow;
						}
						else
						{
							row = BitConverter.ToUInt16(data, position + 1);
						}
						if (AdvanceWithinLimit(startRow, rowDelta, ref row, 65535))
						{
							// Lowering by 2 gives 42, 74 or 106, which take the same 5 bytes.
							data[position] = (byte)(data[position] - 2);
						}
						else if (relative)
						{
							// Relative rows are stored back as an offset from targetRow, so row 9
							// with targetRow 12 is written as -3.
							Array.Copy(BitConverter.GetBytes((short)(row - targetRow)), 0, data, position + 1, 2);
						}
						else
						{
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;

				case 45: case 77: case 109:
					if (adjust)
					{
						// Each end of the range has its own relative flag, read from the bytes at
						// offsets 6 and 8.
						firstRelative = IsHighBitSet(data[position + 6]);
						lastRelative = IsHighBitSet(data[position + 8]);
						if (firstRelative)
						{
							row = BitConverter.ToInt16(data, position + 1) + sourceRow;
						}
						else
						{
							row = BitConverter.ToUInt16(data, position + 1);
						}
						if (lastRelative)
						{
							lastRow = BitConverter.ToInt16(data, position + 3) + sourceRow;
						}
						else
						{
							lastRow = BitConverter.ToUInt16(data, position + 3);
						}
						if (CompareCursorRange(startRow, rowDelta, ref row, ref lastRow, 65535))
						{
							// Lowering by 2 gives 43, 75 or 107, which take the same 9 bytes.
							data[position] = (byte)(data[position] - 2);
						}
						else
						{
							if (firstRelative)
							{
								Array.Copy(BitConverter.GetBytes((short)(row - targetRow)), 0, data, position + 1, 2);
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
							}
							if (lastRelative)
							{
								Array.Copy(BitConverter.GetBytes((short)(lastRow - targetRow)), 0, data, position + 3, 2);
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
							}
						}
					}
					position += 9;
					break;

				case 57: case 89: case 121:
					position += 7;
					break;

				case 58: case 90: case 122:
					// These forms are edited whatever adjust says. They change only when the sheet
					// index, resolved through context, equals what context.gwu() returns, and
					// other sheets pass unchanged.
					sheetIndex = BitConverter.ToUInt16(data, position + 1);
					if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
					{
						row = BitConverter.ToUInt16(data, position + 3);
						if (AdvanceWithinLimit(startRow, rowDelta, ref row, 65535))
						{
							// Raising by 2 gives 60, 92 or 124, which take the same 7 bytes.
							data[position] = (byte)(data[position] + 2);
						}
						else
						{
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
						}
					}
					position += 7;
					break;

				case 59: case 91: case 123:
					sheetIndex = BitConverter.ToUInt16(data, position + 1);
					if (context.ᜯ().ᜋ().ᜂ(sheetIndex) == context.gwu())
					{
						row = BitConverter.ToUInt16(data, position + 3);
						lastRow = BitConverter.ToUInt16(data, position + 5);
						// Full 0-to-65535 ranges are left as they are. Raising by 2 gives 61, 93
						// or 125, which also take 11 bytes.
						if (row != 0 || lastRow != 65535)
						{
							if (CompareCursorRange(startRow, rowDelta, ref row, ref lastRow, 65535))
							{
								data[position] = (byte)(data[position] + 2);
							}
							else
							{
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 5, 2);
							}
						}
					}
					position += 11;
					break;

				case 60: case 92: case 124:
					position += 7;
					break;

				case 61: case 93: case 125:
					position += 11;
					break;

				default:
					// An unknown opcode has no known length, so the walk ends here and every later
					// byte is left unchanged.
					return;
			}
		}
	}
}
