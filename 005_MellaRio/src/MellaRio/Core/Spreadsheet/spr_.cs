/*
 * Turns one formula token into a value by reading its opcode from byte 0 of the token's bytes.
 * Literal tokens decode their own bytes into strings, numbers or booleans. Reference and name
 * tokens work out row and column bounds and pass them to the ᜀ overloads, which read a cell or
 * range from a sheet of mpu.ola(). When an extern entry points to a workbook other than
 * mpu.ola().juu(), the lookup goes to sprᜆ instead. Names with no fixed area are evaluated as
 * formulas through jvb() and then ឫ. Unknown opcodes give null, and several failed lookups give
 * bfh.ᜆ.
 */
using System;
using System.Text;

namespace MellaRio.Core.Spreadsheet
{
	internal partial class sprᮧ
	{
		/// <summary>
		/// Evaluates a single formula token in the context of the cell being calculated.
		/// </summary>
		private object ធ(wn token, abl context)
		{
			// Operands follow the opcode from byte 1. The case 24 family instead reads a subcode
			// at byte 1, with operands from byte 2.
			byte tokenId = token.ᜁ()[0];
			switch (tokenId)
			{
				case 23:
					// Bit 0 of byte 2 picks UTF-16 decoding of the text that starts at byte 3.
					// When the bit is clear, sprᰎ.ᜀ decodes the same span. For example, bytes {23,
					// n, 1, ...} are read as Unicode.
					if ((token.ᜁ()[2] & 1) != 0)
						return Encoding.Unicode.GetString(token.ᜁ(), 3, token.ᜁ().Length - 3);
					return sprᰎ.ᜀ(token.ᜁ(), 3, token.ᜁ().Length - 3);

				case 24:
				{
					// Subcodes 25, 29 and 7 are handled here. Any other subcode falls through to
					// bfh.ᜆ.
					if (token.ᜁ()[1] == 25)
					{
						int offset = 0;
						byte[] bytes = token.ᜁ();
						int currentRow = 0;
						int currentColumn = 0;
						// With no context, the relative position passed to sprⰥ.ᜀ is row 0, column
						// 0.
						if (context != null)
						{
							currentRow = context.kcp();
							currentColumn = context.ᜧ();
						}
						int[] area = sprⰥ.ᜀ(mpu.ola(), bytes, offset, currentRow, currentColumn);
						if (area == null)
							return bfh.ᜆ;
						// The result holds [extern, first row, column, last row]. It has one
						// column, so both column bounds below get the same value.
						int externIndex = area[0];
						int areaFirstRow = area[1];
						int areaColumn = area[2];
						int areaLastRow = area[3];
						int sheetIndex = mpu.ola().ᜋ().ᜂ(externIndex);
						// When bit 3 of byte 5 is set, the range overload is called with its final
						// flag true.
						if ((bytes[offset + 5] & 8) != 0)
							return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, (ushort)areaFirstRow, (ushort)areaLastRow, (byte)areaColumn, (byte)areaColumn, true);
						// When bbc.ᜀ holds, only the cell in the context's current row of that
						// column is read.
						if (bbc.ᜀ(token))
							return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, (ushort)context.kcp(), areaColumn);
						return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, (ushort)areaFirstRow, (ushort)areaLastRow, (byte)areaColumn, (byte)areaColumn, false);
					}
					if (token.ᜁ()[1] == 29)
					{
						// The 32-bit id at byte 2 is resolved by the jui() object. If there is no
						// such object, the result is bfh.ᜆ.
						int id = BitConverter.ToInt32(token.ᜁ(), 2);
						if (mpu.ola().jui() == null)
							return bfh.ᜆ;
						return ((bmz)mpu.ola().jui()).ᜅ(id);
					}
					if (token.ᜁ()[1] == 7)
					{
						byte[] bytes = token.ᜁ();
						// The stored row is one lower than the row used, so a stored 4 reads from
						// row 5. The range runs down to context.kco().ᜃ() in the single column
						// taken from byte 4.
						int firstRow = BitConverter.ToUInt16(bytes, 2) + 1;
						int firstColumn = bytes[4] & 255;
						return ᜀ(token, context.kco().ouz(), context, firstRow, context.kco().ᜃ(), firstColumn, firstColumn, false);
					}
					return bfh.ᜆ;
				}

				case 28:
					return ahd.ᜂ(token.ᜁ()[1]);

				case 29:
					// Any nonzero byte 1 gives true.
					return token.ᜁ()[1] != 0;

				case 30:
					// When the token's ᜅ() name matches that string, the result is 1 whatever the
					// operand is. Otherwise the UInt16 at byte 1 becomes a double, so {30, 0x2C,
					// 0x01} gives 300.0.
					if (token.ᜅ() != null && token.ᜅ().ᜀ() == Collections.RecordTableEnumerator.b("", 1))
						return 1d;
					return (double)BitConverter.ToUInt16(token.ᜁ(), 1);

				case 31:
					if (token.ᜅ() != null && token.ᜅ().ᜀ() == Collections.RecordTableEnumerator.b("", 1))
						return 1d;
					// This uses the same name check as case 30, but otherwise reads an 8-byte
					// double from byte 1.
					return BitConverter.ToDouble(token.ᜁ(), 1);

				case 32:
				case 64:
				case 96:
					// Returns the first item of ᜃ(), or null when that list is absent or empty.
					if (token.ᜃ() != null && token.ᜃ().Count != 0)
						return token.ᜃ()[0];
					return null;

				case 35:
				case 67:
				case 99:
				{
					if (mpu.ola().ᝐ().Count == 0)
						return null;
					// The token's name index is 1-based, while ᝐ().ᜁ is 0-based, so index 1 reads
					// entry 0.
					ushort nameIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
					ajl name = mpu.ola().ᝐ().ᜁ(nameIndex - 1);
					int externIndex = 0;
					int[] range;
					if (context == null)
						range = name.ᜀ(0, 0, false);
					else
						range = name.ᜀ(context.kcp(), context.ᜧ(), false);

					// A null range means the name has no fixed area, so its formula text ᜇ() is
					// evaluated instead.
					if (range == null)
					{
						if (name.ᜇ() == null || name.ᜇ() == "" || name.ᜇ() == Collections.RecordTableEnumerator.b("", 1))
							return ᜀ(name, token, context, externIndex);
						object result;
						try
						{
							wn evaluated = mpu.ola().jvb().ᜀ(name, context);
							// The name's formula is compiled with the context but evaluated by ឫ
							// without one.
							object value = ឫ(evaluated, null);
							if (value is sprᵚ)
							{
								sprᵚ reference = (sprᵚ)value;
								int sheet = reference.ᜁ;
								int firstRow = reference.ᜃ.nwh;
								int firstColumn = reference.ᜃ.ᜂ;
								int lastRow = reference.ᜃ.ᜁ;
								int lastColumn = reference.ᜃ.ᜃ;
								// A reference to a single cell is read directly, whatever the
								// opcode.
								if (firstRow == lastRow && firstColumn == lastColumn)
								{
									result = ᜀ(token, mpu.ola().ᜊ(sheet), context, firstRow, firstColumn);
								}
								else if (token.ᜁ()[0] == 67 && context != null && !context.kdi())
								{
									// For opcode 67 with !kdi(), a one-row area is reduced to the
									// cell in the current column. For example, row 3, columns 2..5
									// with current column 4 reads (3,4). If the current column
									// lies outside the area, the whole area is read.
									if (firstRow == lastRow)
									{
										if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
											result = ᜀ(token, mpu.ola().ᜊ(sheet), context, firstRow, context.ᜧ());
										else
											result = ᜀ(token, mpu.ola().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
									}
									else if (firstColumn == lastColumn && context.kcp() <= lastRow && context.kcp() >= firstRow)
									{
										// A one-column area that contains the current row is
										// reduced to that row's cell.
										result = ᜀ(token, mpu.ola().ᜊ(sheet), context, context.kcp(), firstColumn);
									}
									else
									{
										result = ᜀ(token, mpu.ola().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
									}
								}
								else
								{
									result = ᜀ(token, mpu.ola().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
								}
							}
							else
							{
								result = value;
							}
						}
						catch (Exception)
						{
							// A failure becomes bfh.ᜂ only when the token's ᜅ() name matches.
							// Otherwise the exception is rethrown.
							if (token.ᜅ() != null && token.ᜅ().ᜀ() == Collections.RecordTableEnumerator.b("", 1))
								result = bfh.ᜂ;
							else
								throw;
						}
						return result;
					}

					// This array is laid out as [extern, first row, first column, last row, last
					// column], which differs from the order that sprⰥ.ᜀ returns.
					externIndex = range[0];
					int rangeFirstRow = range[1];
					int rangeFirstColumn = range[2];
					int rangeLastRow = range[3];
					int rangeLastColumn = range[4];
					int workbookIndex = mpu.ola().ᜋ().ᜃ(externIndex);
					int sheetIndex = mpu.ola().ᜋ().ᜂ(externIndex);
					// Sheet indexes outside 0..65534 give bfh.ᜆ.
					if (sheetIndex < 0 || sheetIndex >= 65535)
						return bfh.ᜆ;
					// A foreign workbook is read through sprᜆ. A single cell and a range use
					// different overloads.
					if (workbookIndex != mpu.ola().juu())
					{
						if (rangeFirstRow == rangeLastRow && rangeFirstColumn == rangeLastColumn)
							return sprᜆ.ᜀ(mpu.ola(), workbookIndex, sheetIndex, rangeFirstRow, rangeFirstColumn);
						return sprᜆ.ᜀ(token, workbookIndex, mpu.ola(), sheetIndex, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn, mpq, (string)null);
					}
					if (rangeFirstRow == rangeLastRow && rangeFirstColumn == rangeLastColumn)
						return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, rangeFirstRow, rangeFirstColumn);
					// This is the same current-row or current-column reduction as above. When it
					// does not apply, the whole range is read.
					if (context != null && !context.kdi() && token.ᜁ()[0] == 67)
					{
						if (rangeFirstRow == rangeLastRow)
						{
							if (context.ᜧ() <= rangeLastColumn && context.ᜧ() >= rangeFirstColumn)
								return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, rangeFirstRow, context.ᜧ());
						}
						else if (rangeFirstColumn == rangeLastColumn && context.kcp() <= rangeLastRow && context.kcp() >= rangeFirstRow)
						{
							return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, (ushort)context.kcp(), rangeFirstColumn);
						}
					}
					return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, rangeFirstRow, rangeLastRow, rangeFirstColumn, rangeLastColumn, false);
				}

				case 36:
				case 68:
				case 100:
				{
					// The row is the UInt16 at byte 1 and the column is byte 3.
					int row = BitConverter.ToUInt16(token.ᜁ(), 1);
					int column = token.ᜁ()[3];
					if (token.ᜅ() != null)
					{
						string name = token.ᜅ().ᜀ();
						if (name != null)
						{
							// For these names the result is the reference itself, as a sprᵚ on the
							// context's sheet, and not the cell's value.
							if (name == Collections.RecordTableEnumerator.b("", 1) || name == Collections.RecordTableEnumerator.b("", 1))
							{
								sprᵚ reference = default(sprᵚ);
								reference.ᜃ.nwh = row;
								reference.ᜃ.ᜁ = row;
								reference.ᜃ.ᜂ = column;
								reference.ᜃ.ᜃ = column;
								reference.ᜁ = context.kco().ouz().ᜩ();
								return reference;
							}
							// Two further names give 1 without reading the cell.
							if (name == Collections.RecordTableEnumerator.b("", 1) || name == Collections.RecordTableEnumerator.b("", 1))
								return 1d;
						}
					}
					return ᜀ(token, context.kco().ouz(), context, row, column);
				}

				case 37:
				case 69:
				case 101:
				{
					int firstRow = BitConverter.ToUInt16(token.ᜁ(), 1);
					int lastRow = BitConverter.ToUInt16(token.ᜁ(), 3);
					int firstColumn = token.ᜁ()[5];
					int lastColumn = token.ᜁ()[7];
					// Only opcode 101 passes true as the final flag.
					return ᜀ(token, context.kco().ouz(), context, firstRow, lastRow, firstColumn, lastColumn, token.ᜁ()[0] == 101);
				}

				case 42:
				case 43:
				case 60:
				case 61:
				case 74:
				case 75:
				case 92:
				case 93:
				case 106:
				case 107:
				case 124:
				case 125:
					return bfh.ᜆ;

				case 44:
				case 76:
				case 108:
				{
					// bsb combines each stored operand with the context's row or column, using the
					// flag byte at offset 4.
					int row = bsb.ᜁ(token.ᜁ(), 1, context.kcp(), token.ᜁ()[4]);
					int column = bsb.ᜀ(token.ᜁ(), 3, context.ᜧ(), token.ᜁ()[4]);
					return ᜀ(token, context.kco().ouz(), context, row, column);
				}

				case 45:
				case 77:
				case 109:
				{
					// The flags for the first corner are at byte 6 and those for the last corner
					// at byte 8.
					int firstRow = bsb.ᜁ(token.ᜁ(), 1, context.kcp(), token.ᜁ()[6]);
					int lastRow = bsb.ᜁ(token.ᜁ(), 3, context.kcp(), token.ᜁ()[8]);
					int firstColumn = bsb.ᜀ(token.ᜁ(), 5, context.ᜧ(), token.ᜁ()[6]);
					int lastColumn = bsb.ᜀ(token.ᜁ(), 7, context.ᜧ(), token.ᜁ()[8]);
					return ᜀ(token, context.kco().ouz(), context, firstRow, lastRow, firstColumn, lastColumn, false);
				}

				case 57:
				case 89:
				case 105:
				{
					// The extern index is read at byte 1 and the 1-based name index at byte 3.
					int externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
					ushort nameIndex = BitConverter.ToUInt16(token.ᜁ(), 3);
					int workbookIndex = mpu.ola().ᜋ().ᜃ(externIndex);
					int sheetIndex = mpu.ola().ᜋ().ᜂ(externIndex);
					if (workbookIndex != mpu.ola().juu())
						return sprᜆ.ᜀ(token, mpu.ola(), workbookIndex, sheetIndex, nameIndex - 1, false, mpq);
					if (sheetIndex == -1)
						return bfh.ᜆ;
					ajl name = mpu.ola().ᝐ().ᜁ(nameIndex - 1);
					// The range is always worked out at (0,0). An empty formula here gives bfh.ᜂ,
					// unlike the opcode 35 path.
					int[] range = name.ᜀ(0, 0, false);
					if (range == null)
					{
						if (name.ᜇ() == null || name.ᜇ() == "" || name.ᜇ() == Collections.RecordTableEnumerator.b("", 1))
							return bfh.ᜂ;
						object result;
						try
						{
							wn evaluated = mpu.ola().jvb().ᜀ(name, context);
							// Unlike the opcode 35 path, ឫ here receives the context, and any sprᵚ
							// result is returned as it is.
							object value = ឫ(evaluated, context);
							result = value;
						}
						catch (Exception)
						{
							if (token.ᜅ() != null && token.ᜅ().ᜀ() == Collections.RecordTableEnumerator.b("", 1))
								result = bfh.ᜂ;
							else
								throw;
						}
						return result;
					}
					externIndex = range[0];
					int firstRow = range[1];
					int firstColumn = range[2];
					int lastRow = range[3];
					int lastColumn = range[4];
					// The sheet is taken again from the name's own extern entry, replacing the one
					// read from the token.
					sheetIndex = mpu.ola().ᜋ().ᜂ(externIndex);
					if (firstRow == lastRow && firstColumn == lastColumn)
						return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, firstRow, firstColumn);
					return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
				}

				case 58:
				case 90:
				case 122:
				{
					int externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
					// Extern indexes at or beyond the table size give bfh.ᜆ.
					if (externIndex >= mpu.ola().ᜋ().Count)
						return bfh.ᜆ;
					hs externSheet = mpu.ola().ᜋ().ᜀ(externIndex);
					int workbookIndex = externSheet.ghc;
					int sheetIndex = externSheet.ᜁ;
					int row = BitConverter.ToUInt16(token.ᜁ(), 3);
					int column = token.ᜁ()[5];
					if (workbookIndex != mpu.ola().juu())
						return sprᜆ.ᜀ(mpu.ola(), workbookIndex, sheetIndex, row, column);
					if (sheetIndex == -1 || sheetIndex >= mpu.ola().Count)
						return bfh.ᜆ;
					// When the extern entry spans several sheets (ᜁ to ᜂ) and the name matches, a
					// one-row jagged array holds one value per sheet. For example, sheets 2..4
					// give three entries.
					if (externSheet.ᜁ != externSheet.ᜂ && token.ᜅ() != null && token.ᜅ().ᜀ() == Collections.RecordTableEnumerator.b("", 1))
					{
						object[][] values = new object[1][];
						values[0] = new object[externSheet.ᜂ - externSheet.ᜁ + 1];
						for (int sheet = externSheet.ᜁ; sheet <= externSheet.ᜂ; sheet++)
							values[0][sheet - externSheet.ᜁ] = ᜀ(token, mpu.ola().ᜊ(sheet), context, row, column);
						return values;
					}
					return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, row, column);
				}

				case 59:
				case 91:
				case 123:
				{
					int externIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
					if (externIndex >= mpu.ola().ᜋ().Count)
						return bfh.ᜆ;
					hs externSheet = mpu.ola().ᜋ().ᜀ(externIndex);
					int workbookIndex = externSheet.ghc;
					int sheetIndex = externSheet.ᜁ;
					int firstRow = BitConverter.ToUInt16(token.ᜁ(), 3);
					int lastRow = BitConverter.ToUInt16(token.ᜁ(), 5);
					int firstColumn = token.ᜁ()[7];
					int lastColumn = token.ᜁ()[9];
					if (workbookIndex != mpu.ola().juu())
						return sprᜆ.ᜀ(token, workbookIndex, mpu.ola(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, mpq, (string)null);
					if (sheetIndex < 0 || sheetIndex >= mpu.ola().Count)
						return bfh.ᜆ;
					// This is the same per-sheet expansion as for a single cell, but each entry is
					// a range value.
					if (externSheet.ᜁ != externSheet.ᜂ && token.ᜅ() != null && token.ᜅ().ᜀ() == Collections.RecordTableEnumerator.b("", 1))
					{
						object[][] values = new object[1][];
						values[0] = new object[externSheet.ᜂ - externSheet.ᜁ + 1];
						for (int sheet = externSheet.ᜁ; sheet <= externSheet.ᜂ; sheet++)
							values[0][sheet - externSheet.ᜁ] = ᜀ(token, mpu.ola().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
						return values;
					}
					return ᜀ(token, mpu.ola().ᜊ(sheetIndex), context, firstRow, lastRow, firstColumn, lastColumn, false);
				}

				// Opcodes not listed above give null.
				default:
					return null;
			}
		}
	}
}
