/*
 * Turns one parsed formula operand node into a value by switching on the first byte of its data.
 * Literal strings, numbers, booleans and codes are read straight from the bytes. References,
 * ranges and defined names are resolved against the workbook context and handed to
 * EvaluateReference, EvaluateArrayOrDefault or RangeValueResolver. The evaluated cell supplies the
 * row and column for relative and shared references, and Context.afos() supplies the name table,
 * the extern table and the sheets. Several cases check whether the node's parent carries the name
 * returned by RecordTableEnumerator.b("", 14), and then return a raw reference, a constant 1 or a
 * per-sheet array instead.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Returns the operand's value, null for unhandled kinds and for childless subexpression nodes,
	/// and an ErrorValue for unresolved references; Data must hold at least the kind byte.
	/// </summary>
	private object ReadFormulaValue(RecordNode node, Cell4 cell)
	{
		byte kind = node.Data[0];
		switch (kind)
		{
		case 23:
		{
			// The length counts UTF-16 characters, so the byte count is doubled; for example,
			// length 3 reads 6 bytes starting at offset 3.
			int length = BitConverter.ToUInt16(node.Data, 1);
			if (length != 0)
			{
				return Encoding.Unicode.GetString(node.Data, 3, length * 2);
			}
			return "";
		}
		case 24:
		{
			// A second byte of 25 marks an array-formula reference parsed from the whole buffer;
			// without a cell the origin defaults to row 0, column 0.
			if (node.Data[1] == 25)
			{
				int offset = 0;
				byte[] bytes = node.Data;
				int cellRow = 0;
				int cellColumn = 0;
				if (cell != null)
				{
					cellRow = cell.uax();
					cellColumn = cell.ube();
				}
				// info holds the extern index, first row, first column, last row and last column,
				// in that order; null means the reference could not be parsed.
				int[] info = ArrayFormulaParser.baqv(Context.afos(), bytes, offset, cellRow, cellColumn);
				if (info == null)
				{
					return ErrorValue.NotAvailable;
				}
				int externIndex = info[0];
				int firstRow = info[1];
				int firstColumn = info[2];
				int lastRow = info[3];
				int lastColumn = info[4];
				int sheet = Context.afos().tds().mfc(externIndex);
				// When the 8 bit of the byte at offset 5 is set, only the first column is
				// evaluated, since both column bounds passed are firstColumn.
				if ((bytes[offset + 5] & 8) != 0)
				{
					return EvaluateArrayOrDefault(node, Context.afos().tdj(sheet), cell, firstRow, lastRow, firstColumn, firstColumn, true);
				}
				if (!ValueConverter.amju(node))
				{
					return EvaluateArrayOrDefault(node, Context.afos().tdj(sheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
				}
				// Otherwise, when ValueConverter.amju accepts the node, a single cell is evaluated
				// at the current cell's row in the first column.
				return EvaluateReference(node, Context.afos().tdj(sheet), cell, cell.uax(), firstColumn);
			}
			if (node.Data[1] == 29)
			{
				// A second byte of 29 carries a four-byte item index, resolved only when the
				// context's tcm() object exists.
				int itemIndex = BitConverter.ToInt32(node.Data, 2);
				if (Context.afos().tcm() != null)
				{
					return ((SheetRenderer)Context.afos().tcm()).ResolveItem(itemIndex);
				}
			}
			return ErrorValue.NotAvailable;
		}
		case 28:
			return CodeConverter.ByteToKind(node.Data[1]);
		case 29:
			// Any nonzero byte is true.
			return node.Data[1] != 0;
		case 30:
		{
			// Under a parent with the special name, the literal is replaced by 1.
			if (node.Parent != null)
			{
				string parentName = node.Parent.Name;
				if (parentName != null && parentName == RecordTableEnumerator.b("", 14))
				{
					return 1d;
				}
			}
			// Otherwise the two bytes after the kind are read as an unsigned integer and widened
			// to double.
			return (double)BitConverter.ToUInt16(node.Data, 1);
		}
		case 31:
		{
			if (node.Parent != null)
			{
				string parentName = node.Parent.Name;
				if (parentName != null && parentName == RecordTableEnumerator.b("", 14))
				{
					return 1d;
				}
			}
			return BitConverter.ToDouble(node.Data, 1);
		}
		case 32:
		case 64:
		case 96:
		{
			// These kinds return their first child node unevaluated.
			if (node.Children != null && node.Children.Count != 0)
			{
				return node.Children[0];
			}
			return null;
		}
		case 35:
		case 67:
		case 99:
		{
			// With an empty name table nothing can be looked up, so null is returned rather than
			// an error.
			if (Context.afos().tcs().Count == 0)
			{
				return null;
			}
			ushort nameIndex = BitConverter.ToUInt16(node.Data, 1);
			// The stored name index is one-based, so index 1 selects entry 0.
			CellReference4 definedName = Context.afos().tcs().qqj(nameIndex - 1);
			int firstRow;
			int lastRow;
			int firstColumn;
			int lastColumn;
			int sheet;
			int[] area;
			// aaev resolves the name's area relative to the cell, or to row 0, column 0 without
			// one; a null area sends the name down the formula path below.
			if (cell == null)
			{
				area = definedName.aaev(0, 0, false);
			}
			else
			{
				area = definedName.aaev(cell.uax(), cell.ube(), false);
			}
			if (area != null)
			{
				firstRow = area[1];
				firstColumn = area[2];
				lastRow = area[3];
				lastColumn = area[4];
				int sheetIndex = Context.afos().tds().mfa(area[0]);
				sheet = Context.afos().tds().mfc(area[0]);
				// Sheet numbers below zero or at 65535 and above give not-available.
				if (sheet < 0 || sheet >= 65535)
				{
					return ErrorValue.NotAvailable;
				}
				// When the extern entry's sheetIndex differs from tdw(), RangeValueResolver
				// handles the name: a single cell through ResolveDataRange and an area through
				// EvaluateNamedRange.
				if (sheetIndex != Context.afos().tdw())
				{
					if (firstRow == lastRow && firstColumn == lastColumn)
					{
						return RangeValueResolver.ResolveDataRange(Context.afos(), sheetIndex, sheet, firstRow, firstColumn);
					}
					return RangeValueResolver.EvaluateNamedRange(node, sheetIndex, Context.afos(), sheet, firstRow, firstColumn, lastRow, lastColumn, contextTable, null);
				}
				if (firstRow == lastRow && firstColumn == lastColumn)
				{
					return EvaluateReference(node, Context.afos().tdj(sheet), cell, firstRow, firstColumn);
				}
				// For kind 67 on a cell without the style flag, a one-row or one-column area is
				// reduced to the entry lining up with the current cell; for example, an area in
				// row 5, columns 2 to 8, evaluated from column 4 yields row 5, column 4. If the
				// cell lies outside, the whole area is evaluated.
				if (node.Data[0] == 67 && cell != null && !cell.HasStyleFlag())
				{
					try
					{
						if (firstRow == lastRow)
						{
							if (cell.ube() <= lastColumn && cell.ube() >= firstColumn)
							{
								return EvaluateReference(node, Context.afos().tdj(sheet), cell, firstRow, cell.ube());
							}
						}
						else if (firstColumn == lastColumn && cell.uax() <= lastRow && cell.uax() >= firstRow)
						{
							return EvaluateReference(node, Context.afos().tdj(sheet), cell, cell.uax(), firstColumn);
						}
					}
					catch (Exception ex)
					{
						// Any failure in this reduction is rethrown as an invalid-formula error
						// carrying the original message.
						throw new FormulaException(ErrorCode3.InvalidFormula, ex.Message);
					}
				}
				return EvaluateArrayOrDefault(node, Context.afos().tdj(sheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
			}
			// With no fixed area, the name's formula text is parsed by mdl and evaluated
			// recursively through xgw; empty text or text equal to the special name gives a
			// reference error.
			string formula = definedName.aafn();
			if (formula == null || formula == "" || formula == RecordTableEnumerator.b("", 14))
			{
				return ErrorValue.Reference;
			}
			RecordNode parsed = Context.afos().ten().mdl(definedName, cell);
			object value = xgw(parsed, cell);
			// A non-range result is returned as is; a range result goes through the same
			// single-cell and kind-67 reduction as above, without the exception wrapping.
			if (!(value is RangeReference))
			{
				return value;
			}
			RangeReference range = (RangeReference)value;
			sheet = range.bbga;
			firstRow = range.bbgc.aeeq;
			firstColumn = range.bbgc.aees;
			lastRow = range.bbgc.aeer;
			lastColumn = range.bbgc.aeet;
			if (firstRow == lastRow && firstColumn == lastColumn)
			{
				return EvaluateReference(node, Context.afos().tdj(sheet), cell, firstRow, firstColumn);
			}
			if (node.Data[0] == 67 && cell != null && !cell.HasStyleFlag())
			{
				if (firstRow == lastRow)
				{
					if (cell.ube() <= lastColumn && cell.ube() >= firstColumn)
					{
						return EvaluateReference(node, Context.afos().tdj(sheet), cell, firstRow, cell.ube());
					}
				}
				else if (firstColumn == lastColumn && cell.uax() <= lastRow && cell.uax() >= firstRow)
				{
					return EvaluateReference(node, Context.afos().tdj(sheet), cell, cell.uax(), firstColumn);
				}
			}
			return EvaluateArrayOrDefault(node, Context.afos().tdj(sheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		case 36:
		case 68:
		case 100:
		{
			// A four-byte row is followed by a column read from offset 5.
			int row = BitConverter.ToInt32(node.Data, 1);
			int column = ValueCodec.ReadShortRef(node.Data, 5);
			if (node.Parent != null)
			{
				string parentName = node.Parent.Name;
				if (parentName != null && parentName == RecordTableEnumerator.b("", 14))
				{
					// Under the special parent, a reference to this single cell on the current
					// cell's sheet is returned instead of its value.
					RangeReference reference = default(RangeReference);
					reference.bbgc.aeeq = row;
					reference.bbgc.aeer = row;
					reference.bbgc.aees = column;
					reference.bbgc.aeet = column;
					reference.bbga = cell.uay().agqk().lpq();
					return reference;
				}
			}
			return EvaluateReference(node, cell.uay().agqk(), cell, row, column);
		}
		case 37:
		case 69:
		case 101:
		{
			int firstRow;
			int firstColumn;
			int lastRow;
			int lastColumn;
			ReadRangeBytes(node.Data, 1, out firstRow, out firstColumn, out lastRow, out lastColumn);
			// The final argument is true only for kind 101.
			return EvaluateArrayOrDefault(node, cell.uay().agqk(), cell, firstRow, lastRow, firstColumn, lastColumn, node.Data[0] == 101);
		}
		case 44:
		case 76:
		case 108:
		{
			// Shared offsets are resolved against the current cell's row and column, with byte 6
			// passed as the flags for both.
			int row = ValueCodec.ResolveSharedRow(node.Data, 1, cell.uax(), node.Data[6]);
			int column = ValueCodec.ResolveSharedColumn(node.Data, 5, cell.ube(), node.Data[6]);
			return EvaluateReference(node, cell.uay().agqk(), cell, row, column);
		}
		case 45:
		case 77:
		case 109:
		{
			// Bytes 10 and 12 serve as the flags for the first and last corner respectively.
			int firstRow = ValueCodec.ResolveSharedRow(node.Data, 1, cell.uax(), node.Data[10]);
			int lastRow = ValueCodec.ResolveSharedRow(node.Data, 5, cell.uax(), node.Data[12]);
			int firstColumn = ValueCodec.ResolveSharedColumn(node.Data, 9, cell.ube(), node.Data[10]);
			int lastColumn = ValueCodec.ResolveSharedColumn(node.Data, 11, cell.ube(), node.Data[12]);
			return EvaluateArrayOrDefault(node, cell.uay().agqk(), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		case 57:
		case 89:
		case 105:
		{
			ushort externIndex = BitConverter.ToUInt16(node.Data, 1);
			ushort nameIndex = BitConverter.ToUInt16(node.Data, 3);
			int sheetIndex = Context.afos().tds().mfa(externIndex);
			int sheet = Context.afos().tds().mfc(externIndex);
			// When the extern entry's sheetIndex differs from tdw(), RangeValueResolver resolves
			// the name by its zero-based index.
			if (sheetIndex != Context.afos().tdw())
			{
				return RangeValueResolver.EvaluateRangeValue(node, Context.afos(), sheetIndex, sheet, nameIndex - 1, true, contextTable);
			}
			// A sheet of -1 from mfc gives not-available.
			if (sheet == -1)
			{
				return ErrorValue.NotAvailable;
			}
			CellReference4 definedName = Context.afos().tcs().qqj(nameIndex - 1);
			int[] area;
			if (cell == null)
			{
				area = definedName.aaev(0, 0, false);
			}
			else
			{
				area = definedName.aaev(cell.uax(), cell.ube(), false);
			}
			if (area == null)
			{
				string formula = definedName.aafn();
				if (formula == null || formula == "" || formula == RecordTableEnumerator.b("", 14))
				{
					return ErrorValue.Value;
				}
				try
				{
					RecordNode parsed = Context.afos().ten().mdl(definedName, cell);
					return xgw(parsed, cell);
				}
				catch (Exception)
				{
					// Parse or evaluation failures become a value error only under the special
					// parent; elsewhere the exception propagates.
					if (node.Parent != null && node.Parent.Name == RecordTableEnumerator.b("", 14))
					{
						return ErrorValue.Value;
					}
					throw;
				}
			}
			int firstRow = area[1];
			int firstColumn = area[2];
			int lastRow = area[3];
			int lastColumn = area[4];
			int areaSheet = Context.afos().tds().mfc(area[0]);
			if (firstRow == lastRow && firstColumn == lastColumn)
			{
				return EvaluateReference(node, Context.afos().tdj(areaSheet), cell, firstRow, firstColumn);
			}
			return EvaluateArrayOrDefault(node, Context.afos().tdj(areaSheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
		}
		case 58:
		case 90:
		case 122:
		{
			int externIndex = BitConverter.ToUInt16(node.Data, 1);
			// An extern index past the table's end gives not-available before any lookup.
			if (externIndex >= Context.afos().tds().Count)
			{
				return ErrorValue.NotAvailable;
			}
			AddressInfo address = Context.afos().tds().mfb(externIndex);
			int sheetIndex = address.kdm;
			int sheet = address.kdn;
			int row = BitConverter.ToInt32(node.Data, 3);
			int column = ValueCodec.ReadShortRef(node.Data, 7);
			if (sheetIndex != Context.afos().tdw())
			{
				return RangeValueResolver.ResolveDataRange(Context.afos(), sheetIndex, sheet, row, column);
			}
			if (sheet == -1 || sheet >= Context.afos().Count)
			{
				return ErrorValue.NotAvailable;
			}
			// When the extern entry spans sheets kdn through kdo and the parent has the special
			// name, the cell is evaluated on each sheet into a one-row array; for example, kdn 2
			// and kdo 4 give three values.
			if (address.kdn != address.kdo && node.Parent != null && node.Parent.Name == RecordTableEnumerator.b("", 14))
			{
				object[][] values = new object[1][];
				values[0] = new object[address.kdo - address.kdn + 1];
				for (int index = address.kdn; index <= address.kdo; index++)
				{
					values[0][index - address.kdn] = EvaluateReference(node, Context.afos().tdj(index), cell, row, column);
				}
				return values;
			}
			return EvaluateReference(node, Context.afos().tdj(sheet), cell, row, column);
		}
		case 59:
		case 91:
		case 123:
		{
			int externIndex = BitConverter.ToUInt16(node.Data, 1);
			if (externIndex >= Context.afos().tds().Count)
			{
				return ErrorValue.NotAvailable;
			}
			AddressInfo address = Context.afos().tds().mfb(externIndex);
			int sheetIndex = address.kdm;
			int sheet = address.kdn;
			int firstRow = BitConverter.ToInt32(node.Data, 3);
			int lastRow = BitConverter.ToInt32(node.Data, 7);
			int firstColumn = ValueCodec.ReadShortRef(node.Data, 11);
			int lastColumn = ValueCodec.ReadShortRef(node.Data, 13);
			if (sheetIndex != Context.afos().tdw())
			{
				return RangeValueResolver.EvaluateNamedRange(node, sheetIndex, Context.afos(), sheet, firstRow, firstColumn, lastRow, lastColumn, contextTable, null);
			}
			if (sheet < 0 || sheet >= Context.afos().Count)
			{
				return ErrorValue.NotAvailable;
			}
			if (address.kdn != address.kdo && node.Parent != null && node.Parent.Name == RecordTableEnumerator.b("", 14))
			{
				object[][] values = new object[1][];
				values[0] = new object[address.kdo - address.kdn + 1];
				for (int index = address.kdn; index <= address.kdo; index++)
				{
					// Each sheet's area is evaluated through EvaluateRangeOperand, using the
					// parent node rather than this one.
					values[0][index - address.kdn] = EvaluateRangeOperand(node.Parent, Context.afos().tdj(index), cell, firstRow, lastRow, firstColumn, lastColumn);
				}
				return values;
			}
			return EvaluateArrayOrDefault(node, Context.afos().tdj(sheet), cell, firstRow, lastRow, firstColumn, lastColumn, false);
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
			// These kinds are not evaluated and yield not-available.
			return ErrorValue.NotAvailable;
		default:
			// Kinds not listed above give null.
			return null;
		}
	}
}
