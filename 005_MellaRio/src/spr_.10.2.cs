/*
 * Turns one encoded formula token into a value by reading its leading byte as a type code.
 * Literals are decoded straight from the token bytes. Cell, area, name and cross-sheet references
 * are resolved through the workbook from mrd.omn() and read through the ᜀ overloads. The optional
 * context supplies the base row and column for relative references, and the row or column used to
 * narrow a range to one cell. Names with no stored area are parsed and evaluated again through ឫ.
 * References into another book are handed to sprᜅ.
 */
using System;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ
{
	/// <summary>
	/// Unhandled type codes and empty list tokens give null, while several unresolvable references
	/// give bfq.ᜆ instead.
	/// </summary>
	private object ធ(wu token, abp context)
	{
		// The first byte of ᜁ() is the type code, and every branch reads its operands at fixed
		// offsets after it.
		byte tokenType = token.ᜁ()[0];
		switch (tokenType)
		{
			case 23:
				// Bit 0 of byte 2 selects UTF-16 decoding, and in both cases the text starts at
				// byte 3.
				if ((token.ᜁ()[2] & 1) != 0)
				{
					return Encoding.Unicode.GetString(token.ᜁ(), 3, token.ᜁ().Length - 3);
				}
				return sprᰌ.ᜀ(token.ᜁ(), 3, token.ᜁ().Length - 3);

			case 24:
				// Byte 1 carries a second code, and unknown sub-codes give bfq.ᜆ.
				switch (token.ᜁ()[1])
				{
					case 25:
					{
						int offset = 0;
						byte[] data = token.ᜁ();
						int baseRow = 0;
						int baseColumn = 0;
						if (context != null)
						{
							baseRow = context.kdy();
							baseColumn = context.ᜧ();
						}
						// sprⰦ.ᜀ decodes the reference at offset 0 against the context row and
						// column, or against 0,0 with no context. A null result means it could not
						// be resolved.
						int[] resolved = sprⰦ.ᜀ(mrd.omn(), data, offset, baseRow, baseColumn);
						if (resolved == null)
						{
							return bfq.ᜆ;
						}
						int refIndex = resolved[0];
						int row = resolved[1];
						int column = resolved[2];
						int lastRow = resolved[3];
						int sheet = mrd.omn().ᜋ().ᜂ(refIndex);
						// Bit 3 of byte 5 picks the area read with its final flag set. The casts
						// keep only the low 16 bits of rows and the low 8 bits of the column.
						if ((data[offset + 5] & 8) != 0)
						{
							return ᜀ(token, mrd.omn().ᜊ(sheet), context, (ushort)row, (ushort)lastRow, (byte)column, (byte)column, true);
						}
						if (!bbj.ᜀ(token))
						{
							return ᜀ(token, mrd.omn().ᜊ(sheet), context, (ushort)row, (ushort)lastRow, (byte)column, (byte)column, false);
						}
						// Only the column is kept here, and the row comes from the context, so a
						// single cell is read.
						return ᜀ(token, mrd.omn().ᜊ(sheet), context, (ushort)context.kdy(), column);
					}
					case 29:
					{
						// A 32-bit index at offset 2 selects an entry from jvq(). Without that
						// collection the result is bfq.ᜆ.
						int index = BitConverter.ToInt32(token.ᜁ(), 2);
						if (mrd.omn().jvq() == null)
						{
							return bfq.ᜆ;
						}
						return ((bnk)mrd.omn().jvq()).ᜅ(index);
					}
					case 7:
					{
						byte[] data = token.ᜁ();
						// The stored row is raised by one before use, so a stored 0 reads row 1.
						int row = BitConverter.ToUInt16(data, 2) + 1;
						int column = data[4] & 255;
						return ᜀ(token, context.kdx().owl(), context, row, context.kdx().ᜃ(), column, column, false);
					}
					default:
						return bfq.ᜆ;
				}

			case 28:
				return ahf.ᜂ(token.ᜁ()[1]);

			case 29:
				// Any nonzero byte 1 counts as true.
				return token.ᜁ()[1] != 0;

			case 30:
				// When the token's format string equals the RecordTableEnumerator.b string, the
				// literal is replaced by 1 instead of being read.
				if (token.ᜅ() != null)
				{
					string format = token.ᜅ().ᜀ();
					if (format != null && format == RecordTableEnumerator.b("", 7))
					{
						return 1d;
					}
				}
				// Otherwise the unsigned 16-bit value at offset 1 is widened to double, so 65535
				// stays 65535.0 and never turns negative.
				return (double)BitConverter.ToUInt16(token.ᜁ(), 1);

			case 31:
				if (token.ᜅ() != null)
				{
					string format = token.ᜅ().ᜀ();
					if (format != null && format == RecordTableEnumerator.b("", 7))
					{
						return 1d;
					}
				}
				return BitConverter.ToDouble(token.ᜁ(), 1);

			case 32:
			case 64:
			case 96:
				// An absent or empty list yields null, and only the first element is returned.
				if (token.ᜃ() == null || token.ᜃ().Count == 0)
				{
					return null;
				}
				return token.ᜃ()[0];

			case 35:
			case 67:
			case 99:
			{
				// With no names defined, no lookup is attempted.
				if (mrd.omn().ᜇ().Count == 0)
				{
					return null;
				}
				ushort nameIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
				// Name indices in the token are one-based, so a stored 1 selects entry 0.
				ajr name = mrd.omn().ᜇ().ᜁ(nameIndex - 1);
				int refIndex = 0;
				int firstRow = 0;
				int lastRow = 0;
				int firstColumn = 0;
				int lastColumn = 0;
				int[] area;
				if (context == null)
				{
					area = name.ᜀ(0, 0, false);
				}
				else
				{
					area = name.ᜀ(context.kdy(), context.ᜧ(), false);
				}
				if (area == null)
				{
					string definition = name.ᜇ();
					// An empty definition, or one equal to the RecordTableEnumerator.b string,
					// goes to another ᜀ overload with refIndex still 0.
					if (definition == null || definition == "" || definition == RecordTableEnumerator.b("", 7))
					{
						return ᜀ(name, token, context, refIndex);
					}
					try
					{
						wu parsed = mrd.omn().jwl().ᜀ(name, context);
						// The parsed definition is evaluated with no context. Any result that is
						// not a sprᵘ reference is returned as it is.
						object value = ឫ(parsed, null);
						if (!(value is sprᵘ))
						{
							return value;
						}
						sprᵘ reference = (sprᵘ)value;
						int targetSheet = reference.ᜁ;
						firstRow = reference.ᜃ.nxq;
						firstColumn = reference.ᜃ.ᜂ;
						lastRow = reference.ᜃ.ᜁ;
						lastColumn = reference.ᜃ.ᜃ;
						if (firstRow == lastRow && firstColumn == lastColumn)
						{
							return ᜀ(token, mrd.omn().ᜊ(targetSheet), context, firstRow, firstColumn);
						}
						// For code 67, with a context whose ker() is false, a range one column
						// wide is narrowed to the context row when that row lies inside it. A
						// range one row tall is narrowed to the context column in the same way.
						// For example, rows 5 to 10 in column 2 with context row 7 read cell (7,
						// 2). Otherwise the whole area is read.
						if (token.ᜁ()[0] == 67 && context != null && !context.ker())
						{
							if (firstRow != lastRow)
							{
								if (firstColumn == lastColumn && context.kdy() <= lastRow && context.kdy() >= firstRow)
								{
									return ᜀ(token, mrd.omn().ᜊ(targetSheet), context, context.kdy(), firstColumn);
								}
							}
							else if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
							{
								return ᜀ(token, mrd.omn().ᜊ(targetSheet), context, firstRow, context.ᜧ());
							}
						}
						return ᜀ(token, mrd.omn().ᜊ(targetSheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
					}
					catch (xm)
					{
						// A parse failure is swallowed only when the token's format matches.
						// Otherwise it propagates to the caller.
						if (token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", 7))
						{
							return bfq.ᜂ;
						}
						throw;
					}
				}
				refIndex = area[0];
				firstRow = area[1];
				firstColumn = area[2];
				lastRow = area[3];
				lastColumn = area[4];
				int book = mrd.omn().ᜋ().ᜃ(refIndex);
				int sheet = mrd.omn().ᜋ().ᜂ(refIndex);
				// Sheet indices outside 0 to 65534 are rejected before any sheet is fetched.
				if (sheet < 0 || sheet >= 65535)
				{
					return bfq.ᜆ;
				}
				// A book other than the one from jwe() is treated as external and is read by sprᜅ,
				// either as one cell or as an area.
				if (book != mrd.omn().jwe())
				{
					if (firstRow == lastRow && firstColumn == lastColumn)
					{
						return sprᜅ.ᜀ(mrd.omn(), book, sheet, firstRow, firstColumn);
					}
					return sprᜅ.ᜀ(token, book, mrd.omn(), sheet, firstRow, firstColumn, lastRow, lastColumn, mqz, (string)null);
				}
				if (firstRow == lastRow && firstColumn == lastColumn)
				{
					return ᜀ(token, mrd.omn().ᜊ(sheet), context, firstRow, firstColumn);
				}
				// This applies the same context narrowing as for parsed names above, but to the
				// stored area.
				if (context != null && !context.ker() && token.ᜁ()[0] == 67)
				{
					if (firstRow != lastRow)
					{
						if (firstColumn == lastColumn && context.kdy() <= lastRow && context.kdy() >= firstRow)
						{
							return ᜀ(token, mrd.omn().ᜊ(sheet), context, (ushort)context.kdy(), firstColumn);
						}
					}
					else if (context.ᜧ() <= lastColumn && context.ᜧ() >= firstColumn)
					{
						return ᜀ(token, mrd.omn().ᜊ(sheet), context, firstRow, context.ᜧ());
					}
				}
				return ᜀ(token, mrd.omn().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
			}

			case 36:
			case 68:
			case 100:
			{
				int row = BitConverter.ToUInt16(token.ᜁ(), 1);
				int column = token.ᜁ()[3];
				if (token.ᜅ() != null)
				{
					string format = token.ᜅ().ᜀ();
					if (format != null)
					{
						// Depending on the format, the result is either the cell address itself,
						// as a sprᵘ on the context's sheet, or the literal 1, instead of the
						// cell's value.
						if (format == RecordTableEnumerator.b("", 7) || format == RecordTableEnumerator.b("", 7))
						{
							sprᵘ reference = default(sprᵘ);
							reference.ᜃ.nxq = row;
							reference.ᜃ.ᜁ = row;
							reference.ᜃ.ᜂ = column;
							reference.ᜃ.ᜃ = column;
							reference.ᜁ = context.kdx().owl().ᜩ();
							return reference;
						}
						if (format == RecordTableEnumerator.b("", 7) || format == RecordTableEnumerator.b("", 7))
						{
							return 1d;
						}
					}
				}
				// This path needs a context, because the sheet comes from its kdx().
				return ᜀ(token, context.kdx().owl(), context, row, column);
			}

			case 37:
			case 69:
			case 101:
			{
				int firstRow = BitConverter.ToUInt16(token.ᜁ(), 1);
				int lastRow = BitConverter.ToUInt16(token.ᜁ(), 3);
				int firstColumn = token.ᜁ()[5];
				int lastColumn = token.ᜁ()[7];
				// Only code 101 sets the final flag, so 37 and 69 read the area with it cleared.
				return ᜀ(token, context.kdx().owl(), context, firstRow, lastRow, firstColumn, lastColumn, token.ᜁ()[0] == 101);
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
				// These codes are not resolved and always give bfq.ᜆ.
				return bfq.ᜆ;

			case 44:
			case 76:
			case 108:
			{
				// bsh turns the stored values into absolute positions using the context row and
				// column. Byte 4 holds the flags for both.
				int row = bsh.ᜁ(token.ᜁ(), 1, context.kdy(), token.ᜁ()[4]);
				int column = bsh.ᜀ(token.ᜁ(), 3, context.ᜧ(), token.ᜁ()[4]);
				return ᜀ(token, context.kdx().owl(), context, row, column);
			}

			case 45:
			case 77:
			case 109:
			{
				// Byte 6 carries the flags for the first corner and byte 8 for the last.
				int firstRow = bsh.ᜁ(token.ᜁ(), 1, context.kdy(), token.ᜁ()[6]);
				int lastRow = bsh.ᜁ(token.ᜁ(), 3, context.kdy(), token.ᜁ()[8]);
				int firstColumn = bsh.ᜀ(token.ᜁ(), 5, context.ᜧ(), token.ᜁ()[6]);
				int lastColumn = bsh.ᜀ(token.ᜁ(), 7, context.ᜧ(), token.ᜁ()[8]);
				return ᜀ(token, context.kdx().owl(), context, firstRow, lastRow, firstColumn, lastColumn, false);
			}

			case 57:
			case 89:
			case 105:
			{
				int refIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
				ushort nameIndex = BitConverter.ToUInt16(token.ᜁ(), 3);
				// The ref index maps to a book and a sheet. A foreign book goes to sprᜅ with the
				// zero-based name index.
				int book = mrd.omn().ᜋ().ᜃ(refIndex);
				int sheet = mrd.omn().ᜋ().ᜂ(refIndex);
				if (book != mrd.omn().jwe())
				{
					return sprᜅ.ᜀ(token, mrd.omn(), book, sheet, nameIndex - 1, false, mqz);
				}
				if (sheet == -1)
				{
					return bfq.ᜆ;
				}
				ajr externName = mrd.omn().ᜇ().ᜁ(nameIndex - 1);
				// The name is resolved against 0,0 whatever the context, and the sheet is looked
				// up again from the area's own ref index.
				int[] area = externName.ᜀ(0, 0, false);
				if (area != null)
				{
					refIndex = area[0];
					int firstRow = area[1];
					int firstColumn = area[2];
					int lastRow = area[3];
					int lastColumn = area[4];
					sheet = mrd.omn().ᜋ().ᜂ(refIndex);
					if (firstRow == lastRow && firstColumn == lastColumn)
					{
						return ᜀ(token, mrd.omn().ᜊ(sheet), context, firstRow, firstColumn);
					}
					return ᜀ(token, mrd.omn().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
				}
				string definition = externName.ᜇ();
				// Here an empty definition gives bfq.ᜂ rather than a further lookup.
				if (definition == null || definition == "" || definition == RecordTableEnumerator.b("", 7))
				{
					return bfq.ᜂ;
				}
				try
				{
					wu parsed = mrd.omn().jwl().ᜀ(externName, context);
					// Unlike the name case above, the parsed definition is evaluated with the
					// caller's context, and its result is returned directly.
					return ឫ(parsed, context);
				}
				catch (xm)
				{
					if (token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", 7))
					{
						return bfq.ᜂ;
					}
					throw;
				}
			}

			case 58:
			case 90:
			case 122:
			{
				int refIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
				// An index past the end of ᜋ() gives bfq.ᜆ before any entry is read.
				if (refIndex >= mrd.omn().ᜋ().Count)
				{
					return bfq.ᜆ;
				}
				hv entry = mrd.omn().ᜋ().ᜀ(refIndex);
				int book = entry.gik;
				int sheet = entry.ᜁ;
				int row = BitConverter.ToUInt16(token.ᜁ(), 3);
				int column = token.ᜁ()[5];
				if (book != mrd.omn().jwe())
				{
					return sprᜅ.ᜀ(mrd.omn(), book, sheet, row, column);
				}
				if (sheet == -1 || sheet >= mrd.omn().Count)
				{
					return bfq.ᜆ;
				}
				// When the entry spans sheets ᜁ through ᜂ and the format matches, each sheet's
				// cell goes into a single-row jagged array. For example, sheets 2 to 4 fill slots
				// 0 to 2.
				if (entry.ᜁ != entry.ᜂ && token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", 7))
				{
					object[][] values = new object[1][];
					values[0] = new object[entry.ᜂ - entry.ᜁ + 1];
					for (int current = entry.ᜁ; current <= entry.ᜂ; current++)
					{
						values[0][current - entry.ᜁ] = ᜀ(token, mrd.omn().ᜊ(current), context, row, column);
					}
					return values;
				}
				return ᜀ(token, mrd.omn().ᜊ(sheet), context, row, column);
			}

			case 59:
			case 91:
			case 123:
			{
				int refIndex = BitConverter.ToUInt16(token.ᜁ(), 1);
				if (refIndex >= mrd.omn().ᜋ().Count)
				{
					return bfq.ᜆ;
				}
				hv entry = mrd.omn().ᜋ().ᜀ(refIndex);
				int book = entry.gik;
				int sheet = entry.ᜁ;
				int firstRow = BitConverter.ToUInt16(token.ᜁ(), 3);
				int lastRow = BitConverter.ToUInt16(token.ᜁ(), 5);
				int firstColumn = token.ᜁ()[7];
				int lastColumn = token.ᜁ()[9];
				if (book != mrd.omn().jwe())
				{
					return sprᜅ.ᜀ(token, book, mrd.omn(), sheet, firstRow, firstColumn, lastRow, lastColumn, mqz, (string)null);
				}
				if (sheet < 0 || sheet >= mrd.omn().Count)
				{
					return bfq.ᜆ;
				}
				// This is the same per-sheet expansion as the cell case, holding one area result
				// per sheet.
				if (entry.ᜁ != entry.ᜂ && token.ᜅ() != null && token.ᜅ().ᜀ() == RecordTableEnumerator.b("", 7))
				{
					object[][] values = new object[1][];
					values[0] = new object[entry.ᜂ - entry.ᜁ + 1];
					for (int current = entry.ᜁ; current <= entry.ᜂ; current++)
					{
						values[0][current - entry.ᜁ] = ᜀ(token, mrd.omn().ᜊ(current), context, firstRow, lastRow, firstColumn, lastColumn, false);
					}
					return values;
				}
				return ᜀ(token, mrd.omn().ᜊ(sheet), context, firstRow, lastRow, firstColumn, lastColumn, false);
			}

			default:
				// Unrecognized type codes give null.
				return null;
		}
	}
}
