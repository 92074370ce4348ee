/*
 * Turns pieces of a binary formula token stream into formula text, appending to the shared
 * formulaText builder. ParseArrayConstant reads at the shared readOffset and advances it, while
 * SkipExtendedToken and the reference decoders take an explicit offset. The positions list holds
 * the formulaText index where each pending operand starts. ParseArrayConstant pushes to it, and
 * RewriteSeparators and InsertTextAt read the newest entries to insert commas and leading text
 * before operands, then drop consumed entries. Stored indexes are not updated when text is
 * inserted, which is why commas go in from the newest position backwards.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using Spire.License;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using LanvoDex.Graphics;
using MellaRio.Core.Interface;
using MellaRio.Core.Exceptions;

internal partial class FormulaDecoder {
	//---- Methods -------------------------------------------------------

	private void ParseArrayConstant(byte[] data, System.Collections.ArrayList positions) {
		// Records where the array starts so a later token can insert text before it; readOffset
		// must point at the column-count byte on entry.
		positions.Add(formulaText.Length);
		formulaText.Append('{');
		// Both counts are stored minus one, so a column byte of 2 and a row word of 1 give 3
		// columns and 2 rows, written as {a,b,c;d,e,f}.
		int columns = data[readOffset] + 1;
		readOffset++;
		int rows = System.BitConverter.ToUInt16(data, readOffset) + 1;
		readOffset += 2;
		for (int row = 0; row < rows; row++) {
			for (int column = 0; column < columns; column++) {
				// Each element is a type byte followed by an 8-byte payload for kinds 0, 1, 4 and
				// 16, so those branches consume 9 bytes in all.
				byte kind = data[readOffset];
				bool lastColumn = column == columns - 1;
				switch (kind) {
					case 0:
						// Kind 0 emits no value, only its separator, leaving an empty slot.
						readOffset += 9;
						if (!lastColumn) {
							formulaText.Append(',');
						}
						break;
					case 1:
						readOffset++;
						formulaText.Append(System.BitConverter.ToDouble(data, readOffset).ToString(System.Globalization.CultureInfo.InvariantCulture));
						readOffset += 8;
						if (!lastColumn) {
							formulaText.Append(',');
						}
						break;
					case 2:
						readOffset++;
						int length = System.BitConverter.ToUInt16(data, readOffset);
						formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
						// For an empty string the 3 bytes skipped are the length word and the
						// encoding flag.
						if (length == 0) {
							readOffset += 3;
						} else {
							string text = null;
							// A nonzero flag byte means UTF-16 with 2 bytes per character;
							// otherwise code page 28591 (ISO-8859-1) with one byte per character.
							if (data[readOffset + 2] != 0) {
								text = System.Text.Encoding.Unicode.GetString(data, readOffset + 3, length * 2);
								readOffset += 3 + length * 2;
							} else {
								text = System.Text.Encoding.GetEncoding(28591).GetString(data, readOffset + 3, length);
								readOffset += 3 + length;
							}
							if (text != null && text != "") {
								text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
							}
							formulaText.Append(text);
						}
						formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
						if (!lastColumn) {
							formulaText.Append(',');
						}
						break;
					case 4:
						string flag;
						// The byte after the type picks one of two texts depending on whether it
						// equals 1.
						if (data[readOffset + 1] == 1) {
							flag = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
						} else {
							flag = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
						}
						formulaText.Append(flag);
						if (!lastColumn) {
							formulaText.Append(',');
						}
						readOffset += 9;
						break;
					case 16:
						formulaText.Append(CodeConverter.FormatByteKind(data[readOffset + 1]));
						if (!lastColumn) {
							formulaText.Append(',');
						}
						readOffset += 9;
						break;
				}
			}
			if (row != rows - 1) {
				formulaText.Append(';');
			}
		}
		formulaText.Append('}');
	}
	/// <summary>
	/// Returns the offset just past the token instead of touching readOffset.
	/// </summary>
	private int SkipExtendedToken(byte[] data, int offset, System.Collections.ArrayList positions) {
		byte kind = data[offset];
		if (kind == 4) {
			// For kind 4 the result is offset + 3 + length: at offset 10 with length 5, the word
			// is read at 13 and 18 is returned.
			offset += 3;
			int length = System.BitConverter.ToUInt16(data, offset);
			offset += length;
		} else if (kind == 16) {
			// Kind 16 wraps the newest operand, which needs positions to be non-empty.
			int position = (int)positions[positions.Count - 1];
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
			offset += 3;
		} else {
			offset += 3;
		}
		return offset;
	}
	private string DecodeAreaReference(byte[] data, int offset, int rowShift, int columnShift, bool applyShift) {
		ushort firstRow = System.BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		int shiftedRow;
		// Shifted values past the limit wrap around: row 65535 with rowShift 2 gives 65537 - 65536
		// = 1, and column 250 with columnShift 10 gives 260 - 256 = 4.
		if (firstRow + rowShift <= 65535) {
			shiftedRow = firstRow + rowShift;
		} else {
			shiftedRow = firstRow + rowShift - 65535 - 1;
		}
		int shiftedColumn;
		if (firstColumn + columnShift <= 255) {
			shiftedColumn = firstColumn + columnShift;
		} else {
			shiftedColumn = firstColumn + columnShift - 255 - 1;
		}
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		bool firstRowAbsolute = true;
		bool firstColumnAbsolute = true;
		// Bit 128 of a flags byte marks the row as relative and bit 64 the column; only relative
		// parts take the shifted value, and only when applyShift is set.
		if ((data[offset + 5] & 128) != 0) {
			firstRowAbsolute = false;
			if (applyShift) {
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 64) != 0) {
			firstColumnAbsolute = false;
			if (applyShift) {
				firstColumn = (byte)shiftedColumn;
			}
		}
		ushort lastRow = System.BitConverter.ToUInt16(data, offset + 2);
		byte lastColumn = data[offset + 6];
		if (lastRow + rowShift <= 65535) {
			shiftedRow = lastRow + rowShift;
		} else {
			shiftedRow = lastRow + rowShift - 65535 - 1;
		}
		if (lastColumn + columnShift <= 255) {
			shiftedColumn = lastColumn + columnShift;
		} else {
			shiftedColumn = lastColumn + columnShift - 255 - 1;
		}
		bool lastRowAbsolute = true;
		bool lastColumnAbsolute = true;
		if ((data[offset + 7] & 128) != 0) {
			lastRowAbsolute = false;
			if (applyShift) {
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 7] & 64) != 0) {
			lastColumnAbsolute = false;
			if (applyShift) {
				lastColumn = (byte)shiftedColumn;
			}
		}
		// An area covering rows 0 through 65535 is written as a column range only.
		if (firstRow == 0 && lastRow == 65535) {
			if (firstColumnAbsolute) {
				text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			text.Append(DateConverter.avgp((int)firstColumn));
			text.Append(':');
			if (lastColumnAbsolute) {
				text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			text.Append(DateConverter.avgp((int)lastColumn));
			return text.ToString();
		}
		// An area covering columns 0 through 255 is written as a row range, with rows printed
		// one-based.
		if (firstColumn == 0 && lastColumn == 255) {
			if (firstRowAbsolute) {
				text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			text.Append(firstRow + 1);
			text.Append(':');
			if (lastRowAbsolute) {
				text.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			text.Append(lastRow + 1);
			return text.ToString();
		}
		if (firstColumnAbsolute) {
			text.Append('$');
		}
		text.Append(DateConverter.avgp((int)firstColumn));
		if (firstRowAbsolute) {
			text.Append('$');
		}
		text.Append(firstRow + 1);
		text.Append(':');
		if (lastColumnAbsolute) {
			text.Append('$');
		}
		text.Append(DateConverter.avgp((int)lastColumn));
		if (lastRowAbsolute) {
			text.Append('$');
		}
		text.Append(lastRow + 1);
		return text.ToString();
	}
	private string DecodeCellReference(byte[] data, int offset, int rowShift, int columnShift) {
		ushort row = System.BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		int shiftedRow;
		if (row + rowShift <= 65535) {
			shiftedRow = row + rowShift;
		} else {
			shiftedRow = row + rowShift - 65535 - 1;
		}
		int shiftedColumn;
		if (column + columnShift <= 255) {
			shiftedColumn = column + columnShift;
		} else {
			shiftedColumn = column + columnShift - 255 - 1;
		}
		byte flags = data[offset + 3];
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		// A relative column uses the shifted value; an absolute one gets '$' and keeps the stored
		// column.
		if ((flags & 64) != 0) {
			text.Append(DateConverter.avgp(shiftedColumn));
		} else {
			text.Append('$');
			text.Append(DateConverter.avgp((int)column));
		}
		if ((flags & 128) != 0) {
			text.Append(DateConverter.avgo(shiftedRow));
		} else {
			text.Append('$');
			text.Append(DateConverter.avgo((int)row));
		}
		return text.ToString();
	}
	private string DecodeSingleReference(byte[] data, int offset) {
		ushort row = System.BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		byte flags = data[offset + 3];
		if ((flags & 64) != 0) {
			columnAbsolute = false;
		}
		if ((flags & 128) != 0) {
			rowAbsolute = false;
		}
		// No shift is applied here; the relative bits are passed on as absolute flags to
		// NameValidator.bbka.
		return NameValidator.bbka((int)row, (int)column, rowAbsolute, columnAbsolute);
	}
	private void RewriteSeparators(byte[] data, int offset, System.Collections.ArrayList positions) {
		// The byte stores the operand count plus one, so a byte of 3 joins 2 operands.
		int count = data[offset] - 1;
		// Commas go in from the newest position backwards so earlier stored indexes stay valid
		// after each insert.
		for (int index = 1; index < count; index++) {
			int position = (int)positions[positions.Count - index];
			formulaText.Insert(position, ',');
		}
		int start = positions.Count - count;
		int insertAt;
		// When the byte is 1 or less there is no operand to precede, so the text goes at the end.
		if (start >= positions.Count) {
			insertAt = formulaText.Length;
		} else {
			insertAt = (int)positions[start];
		}
		formulaText.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		if (data[offset] - 1 > 0) {
			// Removes the entries of every joined operand.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
	}
	/// <summary>
	/// Unlike RewriteSeparators, keeps the first joined operand's entry, which now marks the start
	/// of the whole group.
	/// </summary>
	private void InsertTextAt(string text, int count, System.Collections.ArrayList positions) {
		// With count 3, commas go before the last two operands, text goes at positions[Count - 3],
		// and the two newest entries are dropped.
		for (int index = 1; index < count; index++) {
			int position = (int)positions[positions.Count - index];
			formulaText.Insert(position, ',');
		}
		int start = positions.Count - count;
		int insertAt;
		// With count 0 or less the text is placed at the end and its index is pushed as a new
		// operand.
		if (start >= positions.Count) {
			insertAt = formulaText.Length;
			positions.Add(insertAt);
		} else {
			insertAt = (int)positions[start];
		}
		formulaText.Insert(insertAt, text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		if (count - 1 > 0) {
			positions.RemoveRange(positions.Count - count + 1, count - 1);
		}
	}

}
