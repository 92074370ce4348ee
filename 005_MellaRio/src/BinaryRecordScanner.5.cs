using System;
using System.Collections;

partial class BinaryRecordScanner
{
	/// <summary>
	/// Remaps the name, external name and 3-D reference indices of a formula token buffer
	/// taken from one sheet model so that it fits another one.
	/// Returns false when the buffer holds a token that cannot be carried over.
	/// </summary>
	/// <param name="references">map of old reference indices to new ones.</param>
	/// <param name="nameMap">map of zero-based name indices to their index in the destination.</param>
	/// <param name="source">sheet model the formula comes from.</param>
	/// <param name="destination">sheet model the formula is moved to.</param>
	/// <param name="lookup">table handed on when resolving references across workbooks.</param>
	/// <param name="fallback">index written for references that cannot be resolved.</param>
	/// <param name="pos">start of the token data, or -1 to read it from the length prefix.</param>
	/// <param name="end">end of the token data.</param>
	/// <param name="data">token buffer.</param>
	internal static bool ScanRecords(Hashtable references, Hashtable nameMap, SheetModel source, SheetModel destination, Hashtable lookup, int fallback, int pos, int end, byte[] data)
	{
		WorkbookContext2 sourceContext = source.lho();
		WorkbookContext2 destinationContext = destination.lho();
		// Only when the two models live in different workbook contexts can unmapped names and
		// references be resolved or copied across.
		bool crossBook = !((object)sourceContext == (object)destinationContext);

		if (pos == -1)
		{
			if (!HasBytes(data, 0, 2))
				return false;
			pos = 2;
			// The first two bytes hold the token data length. A prefix of 10 gives pos = 2 and end
			// = 12.
			end = pos + BitConverter.ToUInt16(data, 0);
		}

		int index = 0;
		// Each case must advance pos by the exact token size; a wrong size puts every later token
		// out of step. A token whose size would run past end still ends the loop, because it only
		// checks pos < end.
		while (pos < end)
		{
			if (!HasBytes(data, pos, 1))
				return false;
			byte token = data[pos];
			// operand tokens of the reference, value and array classes share one layout
			int kind = token >= 0x20 && token < 0x80 ? (token & 0x1F) | 0x20 : token;
			switch (kind)
			{
				case 1:
				case 2:
					pos += 7;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					if (!HasBytes(data, pos + 1, 2))
						return false;
					int length = data[pos + 1];
					// The byte after the length marks two-byte characters: length 4 skips 11 bytes
					// when set, 7 when clear.
					if (data[pos + 2] != 0)
						pos += length * 2 + 3;
					else
						pos += length + 3;
					break;
				}
				case 25:
				{
					if (!HasBytes(data, pos + 1, 1))
						return false;
					byte attribute = data[pos + 1];
					if (attribute == 4)
					{
						if (!HasBytes(data, pos + 2, 2))
							return false;
						ushort skip = BitConverter.ToUInt16(data, pos + 2);
						// For attribute 4 the 4-byte header is followed by skip + 1 two-byte offsets: skip 6
						// moves pos on by 18.
						pos += skip * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 0x20:
					pos += 8;
					break;
				case 0x21:
					pos += 3;
					break;
				case 0x22:
					pos += 4;
					break;
				case 0x23:
				{
					if (!HasBytes(data, pos + 1, 2))
						return false;
					int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
					int newIndex = nameIndex + 1;
					if (nameMap[nameIndex] != null)
					{
						// Stored name indices are one-based while nameMap keys and the name list
						// are zero-based, so one is taken off on read and added back on write.
						// Stored 5 reads as key 4; a map value of 9 is written back as 10.
						newIndex = (int)nameMap[nameIndex] + 1;
					}
					else if (crossBook)
					{
						CellRecord2 name = sourceContext.sth().qhr(nameIndex);
						// A name with zlc() other than -1 is not copied, and the whole formula is
						// refused rather than left with a dangling index.
						if (name.zlc() != -1)
							return false;

						int insertAt = destination.ljz();
						// The name is inserted at destination.ljz() only if qhp finds no match for
						// name.zkq(); otherwise insertAt becomes -1.
						if (destinationContext.sth().qhp(name.zkq(), -1, false) == -1)
							insertAt = -1;

						int added = destinationContext.sth().qhr(insertAt, name.zku());
						CellRecord2 copy = destinationContext.sth().qhr(added);
						copy.zkh(name);
						// The new index is recorded so later tokens naming the same source name
						// reuse this copy instead of adding another.
						nameMap.Add(nameIndex, added);
						newIndex = added + 1;
					}
					// A name with no mapping in the same workbook keeps its stored index.
					Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, pos + 1, 2);
					pos += 5;
					break;
				}
				case 0x24:
					pos += 5;
					break;
				case 0x25:
					pos += 9;
					break;
				case 0x28:
					pos += 7;
					break;
				case 0x29:
					pos += 3;
					break;
				case 0x2A:
					pos += 5;
					break;
				case 0x2B:
					pos += 9;
					break;
				case 0x2C:
					pos += 5;
					break;
				case 0x2D:
					pos += 9;
					break;
				case 0x39:
					if (!HasBytes(data, pos + 1, 2))
						return false;
					index = BitConverter.ToUInt16(data, pos + 1);
					if (references[index] != null)
					{
						index = (int)references[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					else if (crossBook)
					{
						int book = sourceContext.suf().lyl(index);
						// A reference whose book is the source workbook itself cannot be carried
						// over, so the formula is refused.
						if (sourceContext.suj() == book)
							return false;

						index = ArrayHelper.jwi(index, sourceContext, destinationContext, references, lookup);
						if (index == -1)
							return false;

						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					pos += 7;
					break;
				case 0x3A:
				case 0x3C:
					if (!HasBytes(data, pos + 1, 2))
						return false;
					index = BitConverter.ToUInt16(data, pos + 1);
					if (references[index] != null)
					{
						index = (int)references[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					else if (crossBook)
					{
						index = ArrayHelper.jwi(index, sourceContext, destinationContext, references, lookup);
						// Unlike 0x39 tokens, a failed cross-book lookup here does not refuse the
						// formula; the reference gets the fallback index instead.
						if (index == -1)
							index = fallback;

						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					pos += 7;
					break;
				case 0x3B:
				case 0x3D:
					if (!HasBytes(data, pos + 1, 2))
						return false;
					index = BitConverter.ToUInt16(data, pos + 1);
					if (references[index] != null)
					{
						index = (int)references[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					else if (crossBook)
					{
						index = ArrayHelper.jwi(index, sourceContext, destinationContext, references, lookup);
						if (index == -1)
							index = fallback;

						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					pos += 11;
					break;
				default:
					// An unknown token has no known size, so the scan cannot go on and the formula
					// is refused.
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Rewrites the 3-D reference indices of a formula token buffer through the given map.
	/// References missing from the map get the fallback index unless they are to be kept.
	/// </summary>
	/// <param name="references">map of old reference indices to new ones.</param>
	/// <param name="keepUnmapped">whether references missing from the map stay as they are.</param>
	/// <param name="fallback">index written for references missing from the map.</param>
	/// <param name="pos">start of the token data, or -1 to read it from the length prefix.</param>
	/// <param name="end">end of the token data.</param>
	/// <param name="data">token buffer.</param>
	internal static void RewriteRecords(Hashtable references, bool keepUnmapped, int fallback, int pos, int end, byte[] data)
	{
		if (pos == -1)
		{
			if (!HasBytes(data, 0, 2))
				return;
			pos = 2;
			end = pos + BitConverter.ToUInt16(data, 0);
		}

		int index = 0;
		while (pos < end)
		{
			if (!HasBytes(data, pos, 1))
				return;
			byte token = data[pos];
			// operand tokens of the reference, value and array classes share one layout
			int kind = token >= 0x20 && token < 0x80 ? (token & 0x1F) | 0x20 : token;
			switch (kind)
			{
				case 1:
					pos += 5;
					break;
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					if (!HasBytes(data, pos + 1, 2))
						return;
					// Here the string length is a single byte, as in ScanRecords.
					byte length = data[pos + 1];
					// The byte after the length marks two-byte characters: length 4 skips 11 bytes
					// when set, 7 when clear.
					if (data[pos + 2] != 0)
						pos += (ushort)(length * 2 + 3);
					else
						pos += (ushort)(length + 3);
					break;
				}
				case 25:
				{
					if (!HasBytes(data, pos + 1, 1))
						return;
					byte attribute = data[pos + 1];
					if (attribute == 4)
					{
						if (!HasBytes(data, pos + 2, 2))
							return;
						ushort skip = BitConverter.ToUInt16(data, pos + 2);
						pos += skip * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 0x20:
					pos += 8;
					break;
				case 0x21:
					pos += 3;
					break;
				case 0x22:
					pos += 4;
					break;
				case 0x23:
					pos += 5;
					break;
				case 0x24:
					pos += 5;
					break;
				case 0x25:
					pos += 9;
					break;
				case 0x28:
					pos += 7;
					break;
				case 0x29:
					pos += 3;
					break;
				case 0x2A:
					pos += 5;
					break;
				case 0x2B:
					pos += 9;
					break;
				case 0x2C:
					pos += 5;
					break;
				case 0x2D:
					pos += 9;
					break;
				case 0x39:
					pos += 7;
					break;
				case 0x3A:
				case 0x3C:
					if (!HasBytes(data, pos + 1, 2))
						return;
					index = BitConverter.ToUInt16(data, pos + 1);
					if (references[index] != null)
					{
						index = (int)references[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					else if (!keepUnmapped)
					{
						index = fallback;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					pos += 7;
					break;
				case 0x3B:
				case 0x3D:
					if (!HasBytes(data, pos + 1, 2))
						return;
					index = BitConverter.ToUInt16(data, pos + 1);
					if (references[index] != null)
					{
						index = (int)references[index];
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					else if (!keepUnmapped)
					{
						index = fallback;
						Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, pos + 1, 2);
					}
					pos += 11;
					break;
				default:
					// RewriteRecords stops silently on an unknown token or short buffer; bytes
					// already rewritten stay changed.
					return;
			}
		}
	}

	private static bool HasBytes(byte[] data, int offset, int count)
	{
		// Written as data.Length - count so that offset + count cannot overflow.
		return offset >= 0 && offset <= data.Length - count;
	}
}
