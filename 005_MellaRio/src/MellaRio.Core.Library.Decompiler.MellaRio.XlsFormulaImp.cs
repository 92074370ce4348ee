/*
 * Turns a tokenized formula byte array into formula text that begins with '=', and returns null
 * when it meets a token it does not handle. The main DecodeFormula overload walks the tokens in
 * order and appends each operand's text to one shared StringBuilder. It keeps a list of the start
 * positions of pending operands, so each operator token can insert its symbol in front of the most
 * recent operand. Reference and name tokens resolve sheet, book and name text through the workbook
 * context held in nameTable. The ColumnInfo overload first follows a shared-formula pointer when
 * the record's first token byte is 1.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Passed as the second argument to each RecordTableEnumerator.b call in this file.
	/// </summary>
	private const int StringKey = 2;

	/// <summary>
	/// The builder made here is replaced by a fresh one at the start of each six-argument
	/// DecodeFormula call, so text never carries over between formulas.
	/// </summary>
	internal FormulaDecoder(WorkbookContext2 context)
	{
		this.formulaText = new StringBuilder();
		this.nameTable = context;
	}

	/// <summary>
	/// Reads a 1-based name index at offset and appends the text of the matching context entry, so
	/// a stored 1 selects entry 0.
	/// </summary>
	private void AppendDefinedName(byte[] data, int offset)
	{
		int index = (int)(BitConverter.ToUInt16(data, offset) - 1);
		this.formulaText.Append(this.nameTable.rcb().orp(index).xsv());
	}

	/// <summary>
	/// Decodes the formula bytes of a record that hold a 4-byte size prefix. It resolves a
	/// shared-formula pointer when the first token byte, at index 4, equals 1.
	/// </summary>
	internal string DecodeFormula(ColumnInfo record)
	{
		byte[] array = record.sae();
		int offset = 4;
		// Token 1 here is a pointer rather than a formula: an Int32 row at bytes 5..8 and a column
		// read at byte 9 locate the record that owns the shared token bytes.
		if (array[offset] == 1)
		{
			int rowIndex = BitConverter.ToInt32(array, offset + 1);
			int columnIndex = BiffHelper.amaw(array, offset + 5);
			ColumnInfo shared = record.sak().adyj(rowIndex, columnIndex, false);
			// A shared record without formula data yields null rather than text.
			if (shared.sch() == null)
			{
				return null;
			}
			// The shared bytes are decoded against this record's own row and column, and the
			// relative flag is the negation of the shared data's abmt().
			return this.DecodeFormula(-1, -1, shared.sch().abmu(), record.sar(), record.sas(), shared.sch().abmt() == false);
		}
		else
		{
			// Passing -1 as the offset selects the size-prefixed mode of the six-argument
			// overload.
			return this.DecodeFormula(-1, array, record.sar(), record.sas(), false);
		}
	}

	internal string DecodeFormula(int offset, byte[] data, int row, int column, bool relative)
	{
		return this.DecodeFormula(offset, -1, data, row, column, relative);
	}

	/// <summary>
	/// Picks the token range by mode: an explicit length gives [offset, offset+length); an offset
	/// with length -1 runs to the array end; both -1 reads an Int32 size at byte 0 with tokens from
	/// byte 4. Returns null on any token the switch rejects.
	/// </summary>
	internal string DecodeFormula(int offset, int length, byte[] data, int row, int column, bool relative)
	{
		int end = data.Length;
		if (length != -1)
		{
			// position is left pointing 4 bytes past the end of the token range.
			this.formulaSize = length;
			this.position = offset + length + 4;
			end = offset + length;
		}
		else if (offset != -1)
		{
			this.formulaSize = 0;
			// position stays 0 here, so the array-constant case sets it on first use.
			this.position = 0;
		}
		else
		{
			offset = 4;
			// Example: a stored size of 10 gives tokens in bytes 4..13 and a position of 18.
			this.formulaSize = BitConverter.ToInt32(data, 0);
			end = offset + this.formulaSize;
			this.position = offset + this.formulaSize + 4;
		}
		this.formulaText = new StringBuilder(256);
		// Each entry is the StringBuilder index where one pending operand's text begins. Operand
		// tokens push one entry, and binary operators pop one.
		ArrayList operands = new ArrayList();
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			// Tokens 1 and 2 are not decoded by this loop, so the whole formula yields null.
			case 1:
			case 2:
				return null;
			// Binary operator. With "A1" and "B1" appended, operands holds [0,2]. Inserting '+' at
			// 2 gives "A1+B1", and popping leaves [0], which now marks the start of the combined
			// expression.
			case 3:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '+');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 4:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '-');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 5:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '*');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 6:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '/');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 7:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '^');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 8:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '&');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 9:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '<');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 10:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 11:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '=');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 12:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 13:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, '>');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 14:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 15:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 16:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			case 17:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			}
			// Unlike the binary cases, this inserts at the last operand's start without popping,
			// so the operand keeps its place for the next operator.
			case 18:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				offset++;
				break;
			}
			case 19:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				offset++;
				break;
			}
			// Appended after the current text rather than inserted, and the operand list is left
			// unchanged.
			case 20:
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				offset++;
				break;
			// Wraps the last operand by inserting one fragment at its start and appending another
			// at the end. Its entry stays on the list.
			case 21:
			{
				int index = (int)operands[operands.Count - 1];
				this.formulaText.Insert(index, RecordTableEnumerator.b("", StringKey));
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				offset++;
				break;
			}
			// Pushes the current length without consuming any text.
			case 22:
				operands.Add(this.formulaText.Length);
				offset++;
				break;
			// String literal: a UInt16 character count followed by that many UTF-16 code units,
			// written between two fragments.
			case 23:
			{
				offset++;
				int count = BitConverter.ToUInt16(data, offset);
				string literal = null;
				if (count != 0)
				{
					literal = Encoding.Unicode.GetString(data, offset + 2, 2 * count);
					literal = literal.Replace(RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey));
				}
				// Example: a count of 3 skips 2 length bytes plus 6 character bytes, so offset
				// moves 8 past the count.
				offset += 2 * count + 2;
				operands.Add(this.formulaText.Length);
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				if (count != 0)
				{
					this.formulaText.Append(literal);
				}
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				break;
			}
			case 24:
				return null;
			case 25:
				offset++;
				this.SkipPrefixedData(data, ref offset, operands);
				break;
			case 26:
			case 27:
				return null;
			// One-byte operand: the token byte plus one data byte formatted by
			// ByteTextFormatter.vxk.
			case 28:
				operands.Add(this.formulaText.Length);
				offset++;
				this.formulaText.Append(ByteTextFormatter.vxk(data[offset]));
				offset++;
				break;
			// One data byte picks between two fragments, one for zero and one for non-zero.
			case 29:
				offset++;
				operands.Add(this.formulaText.Length);
				if (data[offset] != 0)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				offset++;
				break;
			// Unsigned 16-bit integer written in invariant culture, 3 bytes in all.
			case 30:
			{
				ushort value = BitConverter.ToUInt16(data, offset + 1);
				operands.Add(this.formulaText.Length);
				this.formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
				offset += 3;
				break;
			}
			// 8-byte double, 9 bytes with the token.
			case 31:
			{
				double number = BitConverter.ToDouble(data, offset + 1);
				operands.Add(this.formulaText.Length);
				// Values at or above 1e+21, or with magnitude at or below 1e-21 such as 0, use the
				// parameterless ToString. Other values use an explicit format string with the
				// invariant culture.
				if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
				{
					this.formulaText.Append(number.ToString());
				}
				else
				{
					this.formulaText.Append(number.ToString(RecordTableEnumerator.b("", StringKey), CultureInfo.InvariantCulture));
				}
				offset += 9;
				break;
			}
			// Each grouped token code appears with its variants 32 and 64 higher, and all three
			// are handled alike. This token consumes 15 bytes.
			case 32:
			case 64:
			case 96:
				if (this.position == 0)
				{
					this.position = offset + 4;
				}
				this.ReadArrayConstant(data, operands);
				offset += 15;
				break;
			// Consumes the token plus 2 bytes that WriteFormulaTokens reads.
			case 33:
			case 65:
			case 97:
				offset++;
				this.WriteFormulaTokens(data, offset, operands);
				offset += 2;
				break;
			// Consumes the token plus 3 bytes that DecodeTokens reads.
			case 34:
			case 66:
			case 98:
				offset++;
				this.DecodeTokens(data, offset, operands);
				offset += 3;
				break;
			// Defined-name operand: 5 bytes in all.
			case 35:
			case 67:
			case 99:
				operands.Add(this.formulaText.Length);
				offset++;
				this.AppendDefinedName(data, offset);
				offset += 4;
				break;
			// Cell reference: 7 bytes, resolved against the current row and column.
			case 36:
			case 68:
			case 100:
				operands.Add(this.formulaText.Length);
				offset++;
				this.formulaText.Append(this.ReadCellReference(data, offset, row, column));
				offset += 6;
				break;
			// Area reference: 13 bytes, passed the relative flag.
			case 37:
			case 69:
			case 101:
				operands.Add(this.formulaText.Length);
				offset++;
				this.formulaText.Append(this.ReadRelativeArea(data, offset, row, column, relative));
				offset += 12;
				break;
			// Consumed without producing any text or operand entry.
			case 38:
			case 70:
			case 102:
				offset += 7;
				break;
			case 39:
			case 40:
				return null;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			// Produces a fixed fragment as an operand and consumes 7 bytes.
			case 42:
			case 74:
			case 106:
				operands.Add(this.formulaText.Length);
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				offset += 7;
				break;
			case 43:
			case 75:
			case 107:
				offset += 13;
				break;
			// Consumed without producing any text or operand entry.
			case 44:
			case 76:
			case 108:
				operands.Add(this.formulaText.Length);
				offset++;
				// The second position passed is 4 bytes after the first, inside the same 6-byte
				// payload.
				this.formulaText.Append(this.ReadRangeReference(data, offset, offset + 4, row, column));
				offset += 6;
				break;
			case 45:
			case 77:
			case 109:
				operands.Add(this.formulaText.Length);
				offset++;
				this.formulaText.Append(this.ReadAbsoluteArea(data, offset, row, column));
				offset += 12;
				break;
			// External name: a name index mapped through the context, then a 1-based item index, 7
			// bytes in all.
			case 57:
			case 89:
			case 121:
			{
				operands.Add(this.formulaText.Length);
				offset++;
				int nameIndex = BitConverter.ToUInt16(data, offset);
				int recordIndex = this.nameTable.rcy().kjb(nameIndex);
				FormulaRecord record = null;
				// The record is used only when the mapped index is within range and almd() is
				// false, and otherwise it falls back to the name table.
				if (this.nameTable.rcr() != null && recordIndex < this.nameTable.rcr().Count)
				{
					record = this.nameTable.rcr().ahem(recordIndex);
					if (record.almd())
					{
						record = null;
					}
				}
				offset += 2;
				int itemIndex = BitConverter.ToUInt16(data, offset);
				if (record != null)
				{
					// A record that fails alme() makes the whole formula null.
					if (!record.alme())
					{
						return null;
					}
					CellSource source = (CellSource)record.ally()[itemIndex - 1];
					this.formulaText.Append(source.autl().ToUpper());
				}
				else
				{
					// The fallback treats the item index as 1-based into the defined-name table.
					AreaReference reference = this.nameTable.rcb().orp(itemIndex - 1);
					if (reference.xth() != 0)
					{
						string sheetName = this.nameTable.rcq(reference.xth() - 1).jsq();
						// The sheet name is wrapped in fragments when it contains any of three
						// fragments or when either AreaFormatter.ayhi or spr8263.arda returns
						// true.
						if (sheetName.IndexOf(RecordTableEnumerator.b("", StringKey)) != -1
							|| sheetName.IndexOf(RecordTableEnumerator.b("", StringKey)) != -1
							|| sheetName.IndexOf(RecordTableEnumerator.b("", StringKey)) != -1
							|| AreaFormatter.ayhi(sheetName)
							|| spr8263.arda(sheetName))
						{
							sheetName = RecordTableEnumerator.b("", StringKey) + sheetName + RecordTableEnumerator.b("", StringKey);
						}
						this.formulaText.Append(sheetName + RecordTableEnumerator.b("", StringKey) + reference.xsv());
					}
					else
					{
						// With no sheet, the book name from acxk() is added as a prefix, in
						// apostrophes when AreaFormatter.ayhl returns true, and followed by '!'.
						if (this.nameTable.rcp().acxk() != null)
						{
							string bookName = StringKeyUtil.ydu(this.nameTable.rcp().acxk());
							if (AreaFormatter.ayhl(bookName))
							{
								this.formulaText.Append('\'');
								this.formulaText.Append(bookName);
								this.formulaText.Append('\'');
							}
							else
							{
								this.formulaText.Append(bookName);
							}
							this.formulaText.Append('!');
						}
						this.formulaText.Append(reference.xsv());
					}
				}
				// Covers the 2-byte item index plus 2 further bytes that are not read.
				offset += 4;
				break;
			}
			// Sheet-qualified cell reference. Both branches consume 8 bytes after the token, but a
			// name starting with '#' skips the cell text.
			case 58:
			case 90:
			case 122:
			{
				operands.Add(this.formulaText.Length);
				offset++;
				string sheetName = this.ReadNameReference(data, offset);
				this.formulaText.Append(sheetName);
				this.formulaText.Append('!');
				if (sheetName[0] == '#')
				{
					offset += 8;
				}
				else
				{
					offset += 2;
					this.formulaText.Append(this.ReadCellReference(data, offset, row, column));
					offset += 6;
				}
				break;
			}
			// Sheet-qualified area reference: 14 bytes after the token in either branch.
			case 59:
			case 91:
			case 123:
			{
				operands.Add(this.formulaText.Length);
				offset++;
				string sheetName = this.ReadNameReference(data, offset);
				this.formulaText.Append(sheetName);
				this.formulaText.Append('!');
				if (sheetName[0] == '#')
				{
					offset += 14;
				}
				else
				{
					offset += 2;
					this.formulaText.Append(this.ReadRelativeArea(data, offset, row, column, relative));
					offset += 12;
				}
				break;
			}
			// Sheet-qualified form with no cell text. A name starting with '#' gets '!' and others
			// get a fragment, and 8 bytes are consumed.
			case 60:
			case 92:
			case 124:
			{
				operands.Add(this.formulaText.Length);
				offset++;
				string sheetName = this.ReadNameReference(data, offset);
				this.formulaText.Append(sheetName);
				if (sheetName[0] == '#')
				{
					this.formulaText.Append('!');
				}
				else
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				offset += 8;
				break;
			}
			// Same as the previous case with a 14-byte payload.
			case 61:
			case 93:
			case 125:
			{
				operands.Add(this.formulaText.Length);
				offset++;
				string sheetName = this.ReadNameReference(data, offset);
				this.formulaText.Append(sheetName);
				if (sheetName[0] == '#')
				{
					this.formulaText.Append('!');
				}
				else
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				offset += 14;
				break;
			}
			// Any token code not listed makes the whole formula null.
			default:
				return null;
			}
		}
		// The '=' is prepended only after all tokens are decoded, so the operand positions used
		// above never need to allow for it.
		this.formulaText.Insert(0, '=');
		return this.formulaText.ToString();
	}

	/// <summary>
	/// Shared with the helper methods, which append decoded text to it.
	/// </summary>
	private StringBuilder formulaText;

	/// <summary>
	/// Workbook context used to resolve names, sheets and external references.
	/// </summary>
	private WorkbookContext2 nameTable;

	/// <summary>
	/// Set from the length or size prefix on each decode.
	/// </summary>
	private int formulaSize;

	/// <summary>
	/// Offset just past the token range, or 0 until the array-constant case sets it.
	/// </summary>
	private int position;
}
