/*
 * Rebuilds an expression tree of RecordNode objects from a postfix byte stream. ReadRecord walks
 * the stream one code at a time: leaf codes push a node onto an ArrayList stack, and operator and
 * function codes pop their operands and push a parent node in their place. ReadFunction,
 * ReadVariableFunction, CreateFunction, CreateNamedFunction, AttachOperands and ReadAttribute do
 * that popping and re-pushing. ReadArray reads array constants from a separate region after the
 * stream, and its position is passed by reference so that successive arrays are read in turn.
 * Reference codes and attribute choices parse other byte sequences through recursive ReadRecord
 * calls.
 */
using System;
using System.Collections;


internal partial class RecordReader
{
	/// <summary>
	/// Handed to every RecordNode created here, and queried for defined names, external sheets and
	/// external books.
	/// </summary>
	private Workbook2 workbook;

	/// <summary>
	/// Cleared at the start of every ReadRecord call, recursive calls included. Once a defined name
	/// that FormulaToken2.IsDefined accepts is found, it stays true for the rest of that call.
	/// </summary>
	internal bool needsDecoding;

	internal RecordReader(Workbook2 workbook)
	{
		this.workbook = workbook;
	}

	/// <summary>
	/// The data and offset arguments select the input layout: null data reads the cell's own bytes,
	/// offset -1 reads a length-prefixed buffer, and any other offset treats all of data as the
	/// stream. The result is the node last built, or null when a code is unknown, an operand is
	/// missing or a referenced cell has no binding.
	/// </summary>
	internal RecordNode ReadRecord(Cell4 cell, byte[] data, int offset)
	{
		needsDecoding = false;
		int length;
		int end;
		int arrayOffset;
		// In the length-prefixed layouts the stream starts after a 4-byte length, and array data
		// starts 4 bytes past its end. For example, length 10 gives a stream in bytes 4 to 13, end
		// 14 and arrayOffset 18.
		if (data == null)
		{
			data = cell.GetRecordBytes();
			length = BitConverter.ToInt32(data, 0);
			offset = 4;
			end = offset + length;
			arrayOffset = end + 4;
		}
		else if (offset == -1)
		{
			length = BitConverter.ToInt32(data, 0);
			offset = 4;
			end = offset + length;
			arrayOffset = end + 4;
		}
		else
		{
			// The whole buffer is the stream here, so arrayOffset equals the length and no
			// trailing array region exists.
			length = data.Length;
			end = length;
			arrayOffset = length;
		}
		// Holds the operands that later codes consume, with the most recent entry last.
		ArrayList stack = new ArrayList();
		RecordNode node = null;
		while (offset < end)
		{
			byte code = data[offset];
			switch (code)
			{
			case 1:
			{
				// A row and column are read from the code's operands. If they name another cell,
				// that cell supplies the bytes, but the original cell stays the context for the
				// nested parse.
				int row = BitConverter.ToInt32(data, offset + 1);
				int column = ValueCodec.ReadShortRef(data, offset + 5);
				Cell4 source = cell;
				if (cell.GetRow() != row || cell.GetColumn() != column)
				{
					source = cell.GetSheet().GetCell(row, column, false);
				}
				if (source.Binding() == null)
				{
					return null;
				}
				// Offset -1 makes the recursive call read the binding's bytes with the
				// length-prefixed layout.
				return ReadRecord(cell, source.Binding().GetFormulaBytes(), -1);
			}
			case 3:
			case 4:
			case 5:
				// Codes 3 to 5 take two stack entries as children. They return early only when the
				// stack is empty and the data is exhausted, while codes 6 to 17 return at the end
				// of the data whatever remains on the stack.
				node = new RecordNode(workbook);
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				node.Data = new byte[1];
				node.Data[0] = code;
				AttachOperands(node, stack);
				offset++;
				if (stack.Count == 0 && offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
				node = new RecordNode(workbook);
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				node.Data = new byte[1];
				node.Data[0] = code;
				AttachOperands(node, stack);
				offset++;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 18:
				// This code is skipped without a node, and node still holds whatever was built
				// before it.
				offset++;
				if (offset >= data.Length)
				{
					return node;
				}
				break;
			case 19:
			case 20:
			case 21:
			{
				// These codes need one operand. The new node replaces the top entry in place, so
				// the stack depth does not change.
				if (stack.Count < 1)
				{
					return null;
				}
				node = new RecordNode(workbook);
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				node.Data = new byte[1];
				node.Data[0] = code;
				node.Kind = OperandKind2.Operator;
				RecordNode operand = (RecordNode)stack[stack.Count - 1];
				operand.Parent = node;
				node.Children = new ArrayList();
				node.Children.Add(operand);
				stack[stack.Count - 1] = node;
				offset++;
				if (offset >= data.Length)
				{
					return node;
				}
				break;
			}
			case 22:
				// A one-byte leaf that consumes no operands.
				node = new RecordNode(workbook);
				node.Data = new byte[1];
				node.Data[0] = 22;
				node.Kind = OperandKind2.Operand;
				offset++;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 23:
			{
				node = new RecordNode(workbook);
				// The length is a 16-bit count of 2-byte units plus 3 header bytes. For example, a
				// count of 5 copies 5*2+3 = 13 bytes.
				int size = BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
				node.Data = new byte[size];
				Array.Copy(data, offset, node.Data, 0, size);
				offset += size;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			}
			case 24:
				// The second byte chooses the copy length: 25 copies 14 bytes and 29 copies 6,
				// while any other value skips only the code byte.
				if (data[offset + 1] == 25)
				{
					node = new RecordNode(workbook);
					node.Data = new byte[14];
					Array.Copy(data, offset, node.Data, 0, 14);
					if (offset >= data.Length)
					{
						return node;
					}
					stack.Add(node);
					offset += 14;
				}
				else if (data[offset + 1] == 29)
				{
					node = new RecordNode(workbook);
					node.Data = new byte[6];
					Array.Copy(data, offset, node.Data, 0, 6);
					if (offset >= data.Length)
					{
						return node;
					}
					stack.Add(node);
					offset += 6;
				}
				else
				{
					offset++;
				}
				break;
			case 25:
				// Second-byte values above 2 are decoded by ReadAttribute. That method may already
				// have popped operands, so the node it returns is pushed back here unless its Name
				// equals the value the operator cases assign.
				if (data[offset + 1] > 2)
				{
					node = ReadAttribute(data, ref offset, stack, cell);
					if (node != null)
					{
						if (offset < data.Length)
						{
							if (node.Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
							{
								stack.Add(node);
							}
						}
						else if (node.Name != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
						{
							return node;
						}
						else
						{
							// At the end of the data, a node with that operator name is not the
							// result; the top of the stack is returned instead.
							return (RecordNode)stack[stack.Count - 1];
						}
					}
					else if (offset >= data.Length)
					{
						return node;
					}
				}
				else
				{
					// Attributes with a second byte of 2 or less are skipped as four bytes.
					offset += 4;
				}
				break;
			case 28:
			case 29:
				node = new RecordNode(workbook);
				node.Data = new byte[2];
				Array.Copy(data, offset, node.Data, 0, 2);
				offset += 2;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 30:
				node = new RecordNode(workbook);
				node.Data = new byte[3];
				Array.Copy(data, offset, node.Data, 0, 3);
				offset += 3;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 31:
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				node = new RecordNode(workbook);
				node.Data = new byte[9];
				Array.Copy(data, offset, node.Data, 0, 9);
				offset += 9;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 32:
			case 64:
			case 96:
				node = new RecordNode(workbook);
				node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				node.Data = new byte[1];
				// All three codes are stored as 96. The code and its 14 operand bytes are skipped
				// in the stream, while ReadArray consumes the matching elements from the trailing
				// array region.
				node.Data[0] = 96;
				ReadArray(node, data, offset, ref arrayOffset);
				offset += 15;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 33:
			case 65:
			case 97:
				// ReadFunction pushes its own result through CreateFunction, so this case adds
				// nothing to the stack. It can also throw FormulaException for an unknown function
				// id.
				node = ReadFunction(data, offset, stack, cell);
				node.Data = new byte[3];
				Array.Copy(data, offset, node.Data, 0, 3);
				node.Data[0] = 33;
				offset += 3;
				if (offset >= data.Length)
				{
					return node;
				}
				break;
			case 34:
			case 66:
			case 98:
				// The node's first byte is stored as 34 for all three codes, and the node is
				// pushed by CreateFunction.
				node = ReadVariableFunction(data, offset, stack, cell);
				node.Data = new byte[4];
				Array.Copy(data, offset, node.Data, 0, 4);
				node.Data[0] = 34;
				offset += 4;
				if (offset >= data.Length)
				{
					return node;
				}
				break;
			case 35:
			case 67:
			case 99:
				node = new RecordNode(workbook);
				node.Data = new byte[5];
				Array.Copy(data, offset, node.Data, 0, 5);
				offset += 5;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 36:
			case 44:
			case 57:
			case 68:
			case 76:
			case 89:
			case 100:
			case 108:
			case 121:
				node = new RecordNode(workbook);
				node.Data = new byte[7];
				Array.Copy(data, offset, node.Data, 0, 7);
				offset += 7;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 37:
			case 45:
			case 69:
			case 77:
			case 101:
			case 109:
				node = new RecordNode(workbook);
				node.Data = new byte[13];
				Array.Copy(data, offset, node.Data, 0, 13);
				offset += 13;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			case 38:
			case 39:
			case 40:
			case 70:
			case 71:
			case 72:
			case 102:
			case 103:
			case 104:
				// These codes, and 41, 73 and 105 below, are skipped without producing a node.
				offset += 7;
				break;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			case 42:
			case 74:
			case 106:
				node = new RecordNode(workbook);
				node.Data = new byte[7];
				Array.Copy(data, offset, node.Data, 0, 7);
				offset += 7;
				// These cases push without an end-of-data check, so the loop condition and the
				// final return end the parse.
				stack.Add(node);
				break;
			case 43:
			case 75:
			case 107:
				node = new RecordNode(workbook);
				node.Data = new byte[13];
				Array.Copy(data, offset, node.Data, 0, 13);
				offset += 13;
				stack.Add(node);
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				node = new RecordNode(workbook);
				node.Data = new byte[15];
				Array.Copy(data, offset, node.Data, 0, 15);
				offset += 15;
				if (offset >= data.Length)
				{
					return node;
				}
				stack.Add(node);
				break;
			default:
				// Any code not listed stops the parse and returns null.
				return null;
			}
		}
		return node;
	}

	/// <summary>
	/// Decodes an attribute whose kind is the byte after the code, and advances offset past it. It
	/// returns null when the attribute produces no node. Kinds 16 and 4 pop the top operand and
	/// wrap it, so the caller must push the returned node back.
	/// </summary>
	private RecordNode ReadAttribute(byte[] data, ref int offset, ArrayList stack, Cell4 cell)
	{
		RecordNode node = new RecordNode(workbook);
		byte type = data[offset + 1];
		if (type == 16)
		{
			if (stack == null || stack.Count == 0)
			{
				return null;
			}
			RecordNode operand = (RecordNode)stack[stack.Count - 1];
			operand.Parent = node;
			ArrayList children = new ArrayList();
			children.Add(operand);
			node.Children = children;
			stack.RemoveAt(stack.Count - 1);
			node.Kind = OperandKind2.Function;
			node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			offset += 4;
			return node;
		}
		if (type == 64)
		{
			node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			offset += 4;
			return node;
		}
		if (type == 2)
		{
			if (stack == null || stack.Count == 0)
			{
				return null;
			}
			// Kind 2 is consumed without a node; the null return tells the caller there is nothing
			// to push.
			offset += 4;
			return null;
		}
		if (type == 4)
		{
			RecordNode operand = (RecordNode)stack[stack.Count - 1];
			operand.Parent = node;
			ArrayList children = new ArrayList();
			children.Add(operand);
			node.Children = children;
			stack.RemoveAt(stack.Count - 1);
			node.Kind = OperandKind2.Function;
			node.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			// Kind 4 carries a 16-bit count followed by that many 16-bit offsets into the bytes
			// after the 4-byte header. Each choice is the span between two consecutive offsets,
			// less 4 bytes.
			int count = BitConverter.ToUInt16(data, offset + 2);
			int[] offsets = new int[count + 1];
			for (int i = 0; i < count; i++)
			{
				offsets[i] = BitConverter.ToUInt16(data, offset + 4 + 2 * i);
			}
			// For example, a count of 3 with offsets 6, 20 and 34 parses two parts of 10 bytes
			// each, taken at offset+10 and offset+24.
			for (int i = 0; i < count - 1; i++)
			{
				int start = offsets[i];
				int size = offsets[i + 1] - start - 4;
				byte[] part = new byte[size];
				Array.Copy(data, offset + 4 + start, part, 0, size);
				// Offset 0 selects the whole-buffer layout, so each part is parsed as a complete
				// stream of its own.
				RecordNode choice = ReadRecord(cell, part, 0);
				node.Children.Add(choice);
				choice.Parent = node;
			}
			// The 16-bit value after the offset table, plus 8, gives how far the outer stream
			// advances.
			int skip = BitConverter.ToUInt16(data, offset + 4 + 2 * count);
			offset += skip + 8;
			return node;
		}
		offset += 4;
		return null;
	}

	/// <summary>
	/// Takes the top count-1 stack entries as arguments in stream order, but pops count entries.
	/// The deepest of the count entries, the one holding the name, is dropped. For example, count 3
	/// keeps the top two entries and discards the third from the top.
	/// </summary>
	private RecordNode CreateNamedFunction(string name, int count, ArrayList stack, Cell4 cell)
	{
		RecordNode node = new RecordNode(workbook);
		node.Kind = OperandKind2.Function;
		node.Name = name;
		ArrayList arguments = new ArrayList();
		for (int i = count - 1; i > 0; i--)
		{
			RecordNode argument = (RecordNode)stack[stack.Count - i];
			argument.Parent = node;
			arguments.Add(argument);
		}
		node.Children = arguments;
		for (int i = 0; i < count; i++)
		{
			stack.RemoveAt(stack.Count - 1);
		}
		stack.Add(node);
		return node;
	}

	/// <summary>
	/// Takes the top count entries as children, deepest first, then replaces them with the new
	/// node. The stack must hold at least count entries.
	/// </summary>
	private RecordNode CreateFunction(string name, int count, ArrayList stack, Cell4 cell)
	{
		RecordNode node = new RecordNode(workbook);
		node.Kind = OperandKind2.Function;
		node.Name = name;
		ArrayList arguments = new ArrayList();
		for (int i = count; i > 0; i--)
		{
			RecordNode argument = (RecordNode)stack[stack.Count - i];
			argument.Parent = node;
			arguments.Add(argument);
		}
		node.Children = arguments;
		for (int i = 0; i < count; i++)
		{
			stack.RemoveAt(stack.Count - 1);
		}
		stack.Add(node);
		return node;
	}

	/// <summary>
	/// A fixed table maps some function ids to an argument count from 0 to 4, and those ids all
	/// share one name string. Any other id is looked up through FormulaToken2 for its name and
	/// argument count, and an unknown id throws FormulaException.
	/// </summary>
	private RecordNode ReadFunction(byte[] data, int offset, ArrayList stack, Cell4 cell)
	{
		ushort id = BitConverter.ToUInt16(data, offset + 1);
		int count;
		switch (id)
		{
		case 10: case 19: case 63: case 74: case 221:
			count = 0;
			break;
		case 2: case 3: case 15: case 16: case 17: case 18: case 20: case 21: case 22: case 23:
		case 24: case 25: case 26: case 32: case 33: case 38: case 67: case 68: case 69: case 71:
		case 72: case 73: case 76: case 77: case 83: case 86: case 98: case 99: case 105: case 111:
		case 113: case 118: case 126: case 127: case 128: case 129: case 140: case 141: case 229: case 230:
		case 231: case 232: case 233: case 234: case 279: case 294: case 296: case 342: case 343: case 347:
			count = 1;
			break;
		case 27: case 30: case 39: case 48: case 97: case 117: case 212: case 213: case 252: case 274:
		case 275: case 285: case 288: case 307: case 312: case 313: case 325: case 326: case 328: case 332:
		case 337: case 346:
			count = 2;
			break;
		case 31: case 65: case 66: case 142: case 280: case 281: case 282: case 287: case 295: case 300:
		case 301: case 309: case 351:
			count = 3;
			break;
		case 119: case 143: case 273: case 286: case 293:
			count = 4;
			break;
		default:
		{
			FormulaToken2 token = FormulaToken2.GetById((int)id);
			if (token == null)
			{
				throw new FormulaException(ErrorCode3.UnknownFunction, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + id.ToString());
			}
			return CreateFunction(token.Name, (int)token.ArgumentCount, stack, cell);
		}
		}
		return CreateFunction(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), count, stack, cell);
	}

	private RecordNode ReadVariableFunction(byte[] data, int offset, ArrayList stack, Cell4 cell)
	{
		// The argument count comes from the byte after the code and the function id from the next
		// two bytes. A nonzero count larger than the stack depth returns null.
		byte count = data[offset + 1];
		if (count != 0 && (stack == null || stack.Count < count))
		{
			return null;
		}
		ushort id = BitConverter.ToUInt16(data, offset + 2);
		switch (id)
		{
		case 0: case 1: case 4: case 5: case 6: case 7: case 8: case 9: case 11: case 12:
		case 13: case 14: case 28: case 29: case 36: case 37: case 49: case 50: case 51: case 52:
		case 56: case 57: case 58: case 59: case 60: case 62: case 64: case 70: case 78: case 82:
		case 100: case 101: case 102: case 115: case 116: case 120: case 124: case 125: case 144: case 148:
		case 167: case 168: case 169: case 183: case 193: case 197: case 204: case 216: case 219: case 220:
		case 227: case 228: case 270: case 272: case 319: case 336: case 344: case 345: case 359: case 361:
		case 362: case 363: case 364:
			return CreateFunction(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), (int)count, stack, cell);
		case 255:
		{
			// For id 255, the deepest of the count entries holds the name being called.
			RecordNode nameNode = (RecordNode)stack[stack.Count - count];
			byte[] nameData = nameNode.Data;
			// Name nodes starting with 35 or 67 refer to a defined name by a 1-based index. That
			// entry is removed first, so only count-1 arguments remain to collect.
			if (nameData[0] == 35 || nameData[0] == 67)
			{
				stack.RemoveAt(stack.Count - count);
				int index = BitConverter.ToUInt16(nameData, 1) - 1;
				CellReference4 definedName = workbook.GetNames().GetItem(index);
				if (!needsDecoding)
				{
					needsDecoding = FormulaToken2.IsDefined(definedName.GetName());
				}
				return CreateFunction(definedName.GetName(), count - 1, stack, cell);
			}
			// Any other name node holds a sheet index at byte 1 and a 1-based external-name index
			// at byte 3. These are resolved through the workbook's external sheets and books, and
			// the name is upper-cased.
			ushort sheetIndex = BitConverter.ToUInt16(nameData, 1);
			int nameIndex = BitConverter.ToUInt16(nameData, 3);
			int bookIndex = workbook.GetExternSheets().GetBookIndex((int)sheetIndex);
			EntryCollection3 books = workbook.GetExternalBooks();
			if (books == null || books.Count == 0)
			{
				return null;
			}
			FilePath book = books.GetEntry(bookIndex);
			ExternalName externalName = (ExternalName)book.Entries()[nameIndex - 1];
			return CreateNamedFunction(externalName.GetName().ToUpper(), (int)count, stack, cell);
		}
		default:
		{
			FormulaToken2 token = FormulaToken2.GetById((int)id);
			if (token == null)
			{
				throw new FormulaException(ErrorCode3.UnknownFunction, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + id.ToString());
			}
			return CreateFunction(token.Name, (int)count, stack, cell);
		}
		}
	}

	/// <summary>
	/// Makes the top two stack entries the children of node, with the deeper entry first, and pops
	/// both. The caller decides whether to push node, and the stack must hold at least two entries.
	/// </summary>
	private void AttachOperands(RecordNode node, ArrayList stack)
	{
		node.Kind = OperandKind2.Operator;
		RecordNode operand;
		ArrayList value = new ArrayList();
		operand = (RecordNode)stack[stack.Count - 2];
		operand.Parent = node;
		value.Add(operand);
		operand = (RecordNode)stack[stack.Count - 1];
		operand.Parent = node;
		value.Add(operand);
		stack.RemoveAt(stack.Count - 1);
		stack.RemoveAt(stack.Count - 1);
		node.Children = value;
	}

	private void ReadArray(RecordNode node, byte[] data, int offset, ref int position)
	{
		// The column count comes before the row count. Both are checked against the bytes left
		// after the 8-byte header, using long arithmetic so the product cannot overflow. Each
		// element takes at least 2 bytes, so 3 columns by 2 rows need at least 12 bytes.
		int columns = BitConverter.ToInt32(data, position);
		int rows = BitConverter.ToInt32(data, position + 4);
		long available = data.Length - (long)position - 8;
		if (columns < 0 || rows < 0 || rows > available || columns > available || (long)rows * columns * 2 > available)
		{
			throw new ArgumentOutOfRangeException("data");
		}
		node.Children = new ArrayList();
		// The node's only child is a jagged array filled row by row, one row of columns per entry.
		object[][] array = new object[rows][];
		node.Children.Add(array);
		position += 8;
		for (int i = 0; i < rows; i++)
		{
			array[i] = new object[columns];
			for (int j = 0; j < columns; j++)
			{
				byte type = data[position];
				switch (type)
				{
				case 0:
					position++;
					array[i][j] = BitConverter.ToDouble(data, position);
					position += 8;
					break;
				case 1:
				{
					position++;
					// A string is a 16-bit character count followed by UTF-16 data. For example, a
					// count of 3 consumes 1+2+6 = 9 bytes, and a count of 0 gives an empty string
					// after 3 bytes.
					ushort length = BitConverter.ToUInt16(data, position);
					if (length != 0)
					{
						string @string = System.Text.Encoding.Unicode.GetString(data, position + 2, length * 2);
						position += 2 + length * 2;
						array[i][j] = @string;
					}
					else
					{
						array[i][j] = "";
						position += 2;
					}
					break;
				}
				case 2:
					// A boolean element is true only when its value byte is exactly 1.
					array[i][j] = data[position + 1] == 1;
					position += 2;
					break;
				case 3:
					// Type 3 and any unknown type are skipped as 9 bytes, which leaves that
					// element null.
					position += 9;
					break;
				case 4:
					// Type 4 takes one byte, converted through CodeConverter.ByteToKind, and
					// consumes 5 bytes in all.
					array[i][j] = CodeConverter.ByteToKind(data[position + 1]);
					position += 5;
					break;
				default:
					position += 9;
					break;
				}
			}
		}
	}
}
