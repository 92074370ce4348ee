/*
 * Walks a length-bounded byte stream of tokens in place and uses each token's leading code to step
 * over its payload. Along the way it rewrites the cell and area references that fall inside or to
 * the right of the column block given by FormulaAry. References with columns past that block are
 * moved left by acpvShift. References inside the block are switched to a sibling code of the same
 * size, and areas are handed to SplitRangeRight to be trimmed or dropped. Three-dimensional
 * references are changed only when their sheet matches acshtShift.
 */
using System;

#pragma warning disable 1591 // xml comments

internal partial class RecordScanner
{
	/// <summary>
	/// Changes ary in place and returns nothing. When AddRange is false, plain references and areas
	/// are skipped, but three-dimensional ones are still checked against the sheet.
	/// </summary>
	internal static void RewriteRecord(belsarel125 FormulaAry, int acpvShift, spr9597 acshtShift, bool AddRange, byte[] ary, int offset, int len)
	{
		// An offset of -1 means ary begins with a two-byte length prefix; with a prefix of 10, the
		// scan covers bytes 2 through 11.
		if (offset == -1)
		{
			offset = 2;
			len = BitConverter.ToUInt16(ary, 0) + offset;
		}
		while (offset < len)
		{
			// Each case must advance offset by exactly the token's size, or every later token
			// would be read from the wrong byte.
			byte token = ary[offset];
			switch (token)
			{
				case 0x01:
					offset += 5;
					break;
				case 0x03:
				case 0x04:
				case 0x05:
				case 0x06:
				case 0x07:
				case 0x08:
				case 0x09:
				case 0x0a:
				case 0x0b:
				case 0x0c:
				case 0x0d:
				case 0x0e:
				case 0x0f:
				case 0x10:
				case 0x11:
				case 0x12:
				case 0x13:
				case 0x14:
				case 0x15:
				case 0x16:
					offset++;
					break;
				case 0x17:
					{
						// The byte after the length is a flag; nonzero means two bytes per
						// character, so a length of 4 with the flag set skips 4*2+3 = 11 bytes.
						byte length = ary[offset + 1];
						if (ary[offset + 2] != 0)
						{
							offset += (ushort)(length * 2 + 3);
						}
						else
						{
							offset += (ushort)(length + 3);
						}
						break;
					}
				case 0x19:
					{
						byte attr = ary[offset + 1];
						// Subtype 4 carries a two-byte count of two-byte entries, so a count of 3
						// skips 3*2+6 = 12 bytes.
						if (attr == 4)
						{
							ushort count = BitConverter.ToUInt16(ary, offset + 2);
							offset += count * 2 + 6;
						}
						else
						{
							offset += 4;
						}
						break;
					}
				case 0x1c:
				case 0x1d:
					offset += 2;
					break;
				case 0x1e:
					offset += 3;
					break;
				case 0x1f:
					offset += 9;
					break;
				case 0x20:
				case 0x40:
				case 0x60:
					offset += 8;
					break;
				case 0x21:
				case 0x41:
				case 0x61:
					offset += 3;
					break;
				case 0x22:
				case 0x42:
				case 0x62:
					offset += 4;
					break;
				case 0x23:
				case 0x43:
				case 0x63:
					offset += 5;
					break;
				case 0x24:
				case 0x44:
				case 0x64:
					{
						if (AddRange)
						{
							// Row is two bytes at +1 and column is one byte at +3. With acpm 2,
							// acpn 4 and acpvShift 3, column 7 becomes 4, column 3 gets its code
							// raised by 6, and column 1 is left untouched.
							int row = BitConverter.ToUInt16(ary, offset + 1);
							int col = ary[offset + 3];
							if (row >= FormulaAry.acpk && row <= FormulaAry.acpl)
							{
								if (col > FormulaAry.acpn)
								{
									col -= acpvShift;
									ary[offset + 3] = (byte)col;
								}
								else if (col >= FormulaAry.acpm)
								{
									// Adding 6 maps 0x24/0x44/0x64 to 0x2a/0x4a/0x6a, which this
									// loop also steps over as five bytes, so the stream length is
									// kept.
									ary[offset] = (byte)(ary[offset] + 6);
								}
							}
						}
						offset += 5;
						break;
					}
				case 0x25:
				case 0x45:
				case 0x65:
				case 0x2b:
				case 0x4b:
				case 0x6b:
					{
						if (AddRange)
						{
							int firstRow = BitConverter.ToUInt16(ary, offset + 1);
							int firstCol = ary[offset + 5];
							int lastRow = BitConverter.ToUInt16(ary, offset + 3);
							int lastCol = ary[offset + 7];
							bool changed;
							bool removed;
							// Rows are at +1 and +3, and columns are at +5 and +7.
							belsarel125 range = SplitRangeRight(FormulaAry, acpvShift, firstRow, firstCol, lastRow, lastCol, out changed, out removed);
							if (removed)
							{
								// An area already in error form keeps its code.
								if ((ary[offset] & 0x1F) == 5)
								{
									ary[offset] = (byte)(ary[offset] + 6);
								}
							}
							else if (changed)
							{
								if (firstRow != range.acpk)
								{
									// Row fields are rewritten only when they differ, while both
									// column bytes are always written back.
									Array.Copy(BitConverter.GetBytes((ushort)range.acpk), 0, ary, offset + 1, 2);
								}
								if (lastRow != range.acpl)
								{
									Array.Copy(BitConverter.GetBytes((ushort)range.acpl), 0, ary, offset + 3, 2);
								}
								ary[offset + 5] = (byte)range.acpm;
								ary[offset + 7] = (byte)range.acpn;
							}
						}
						offset += 9;
						break;
					}
				case 0x26:
				case 0x27:
				case 0x46:
				case 0x47:
				case 0x66:
				case 0x67:
				case 0x28:
				case 0x48:
				case 0x68:
					offset += 7;
					break;
				case 0x29:
				case 0x49:
				case 0x69:
					offset += 3;
					break;
				case 0x2a:
				case 0x4a:
				case 0x6a:
				case 0x2c:
				case 0x4c:
				case 0x6c:
					offset += 5;
					break;
				case 0x2d:
				case 0x4d:
				case 0x6d:
					offset += 9;
					break;
				case 0x39:
				case 0x59:
				case 0x79:
					offset += 7;
					break;
				case 0x3a:
				case 0x5a:
				case 0x7a:
					{
						int sheet = BitConverter.ToUInt16(ary, offset + 1);
						// Only references whose mapped sheet equals acshtShift.kws() are
						// rewritten; the sheet index itself is never changed.
						if (acshtShift.kuf().sft().llb(sheet) == acshtShift.kws())
						{
							int row = BitConverter.ToUInt16(ary, offset + 3);
							int col = ary[offset + 5];
							if (row >= FormulaAry.acpk && row <= FormulaAry.acpl && col >= FormulaAry.acpm)
							{
								if (col > FormulaAry.acpn)
								{
									col -= acpvShift;
									ary[offset + 5] = (byte)col;
								}
								else
								{
									// Adding 2 gives 0x3c/0x5c/0x7c, which this loop steps over as
									// seven bytes like the original.
									ary[offset] = (byte)(ary[offset] + 2);
								}
							}
						}
						offset += 7;
						break;
					}
				case 0x3b:
				case 0x5b:
				case 0x7b:
					{
						int sheet = BitConverter.ToUInt16(ary, offset + 1);
						if (acshtShift.kuf().sft().llb(sheet) == acshtShift.kws())
						{
							int firstRow = BitConverter.ToUInt16(ary, offset + 3);
							int firstCol = ary[offset + 7];
							int lastRow = BitConverter.ToUInt16(ary, offset + 5);
							int lastCol = ary[offset + 9];
							bool changed;
							bool removed;
							belsarel125 range = SplitRangeRight(FormulaAry, acpvShift, firstRow, firstCol, lastRow, lastCol, out changed, out removed);
							if (removed)
							{
								// Adding 2 gives 0x3d/0x5d/0x7d, which are also eleven bytes long.
								ary[offset] = (byte)(ary[offset] + 2);
							}
							else if (changed)
							{
								if (firstRow != range.acpk)
								{
									Array.Copy(BitConverter.GetBytes((ushort)range.acpk), 0, ary, offset + 3, 2);
								}
								if (lastRow != range.acpl)
								{
									Array.Copy(BitConverter.GetBytes((ushort)range.acpl), 0, ary, offset + 5, 2);
								}
								ary[offset + 7] = (byte)range.acpm;
								ary[offset + 9] = (byte)range.acpn;
							}
						}
						offset += 11;
						break;
					}
				case 0x3c:
				case 0x5c:
				case 0x7c:
					offset += 7;
					break;
				case 0x3d:
				case 0x5d:
				case 0x7d:
					offset += 11;
					break;
				default:
					// Any code not listed ends the scan at once and leaves the rest of the stream
					// unchanged.
					return;
			}
		}
	}
}
#pragma warning restore 1591 // xml comments
