/*
 * Turns a postfix token stream into a tree of FormulaNode objects by walking the bytes once and
 * keeping an ArrayList as an operand stack. Operand tokens are copied into leaf nodes and pushed;
 * operator and function tokens pop their operands, make them children and push the result.
 * Function nodes are built by the Create*FunctionNode helpers, which push their own result.
 * ParseAttribute parses embedded token sections by calling Parse again, and a shared-formula
 * reference restarts Parse on another cell's data. The m_isReadingSharedFormula flag stops one
 * shared formula from pulling in another.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Разбирает двоичную запись формулы в дерево узлов.
/// </summary>
internal partial class FormulaTokenParser
{
	#region Fields declaring

	/// <summary>
	/// Workbook passed to every new node and used to resolve defined names, sheet references and
	/// external books.
	/// </summary>
	private WorkbookContext4 m_workbook;
	/// <summary>
	/// Cleared at the start of every Parse and set once a call through a defined name resolves to a
	/// function that FunctionInfo.IsKnown accepts; after that it stays true until the next Parse.
	/// </summary>
	internal bool IsFunctionNameFound;
	/// <summary>
	/// True only while a shared formula's data is being parsed, so a second shared-formula token
	/// met inside it yields null instead of recursing.
	/// </summary>
	private bool m_isReadingSharedFormula;

	#endregion

	#region Constructors

	internal FormulaTokenParser( WorkbookContext4 workbook )
	{
		m_workbook = workbook;
	}

	#endregion

	/// <summary>
	/// Строит дерево узлов по двоичной записи формулы.
	/// </summary>
	/// <param name="context">Контекст ячейки, для которой разбирается формула.</param>
	/// <param name="data">Двоичная запись формулы или null, чтобы взять запись из контекста.</param>
	/// <param name="offset">Смещение начала записи; -1 означает, что запись начинается с длины.</param>
	/// <returns>Последний построенный узел или null.</returns>
	internal FormulaNode Parse( EvaluationContext context, byte[] data, int offset )
	{
		IsFunctionNameFound = false;
		int end;
		int extraOffset;

		// With no data, or with offset -1, the record starts with a two-byte length; tokens begin
		// at byte 2 and any extra data (array constants) follows them. Example: a length of 7 puts
		// tokens at bytes 2..8 and extraOffset at 9.
		if( data == null )
		{
			data = context.FormulaData;
			ushort length = BitConverter.ToUInt16( data, 0 );
			offset = 2;
			extraOffset = end = offset + length;
		}
		else if( offset == -1 )
		{
			ushort length = BitConverter.ToUInt16( data, 0 );
			offset = 2;
			extraOffset = end = offset + length;
		}
		else
		{
			// Here the whole array from offset to its end is treated as tokens, as for the
			// sections ParseAttribute cuts out.
			ushort length = (ushort)data.Length;
			end = length;
			extraOffset = length;
		}

		// Operand stack: pushed in token order, so the top is the most recent operand.
		ArrayList stack = new ArrayList();
		FormulaNode node = null;

		// Most cases return their node as soon as offset reaches data.Length, not end; when tokens
		// stop at end, the loop exits and the last node is returned below.
		while( offset < end )
		{
			byte token = data[offset];
			switch( token )
			{
				// Reads a two-byte row and a one-byte column, finds that cell's context (reusing
				// the current one for the same cell), and returns the parse of its shared formula
				// in place of the rest of this stream.
				case 1:
				{
					ushort row = BitConverter.ToUInt16( data, offset + 1 );
					byte column = data[offset + 3];
					EvaluationContext target = context;
					if( context.Row != row || context.Column != column )
						target = context.Worksheet.GetContext( (int)row, (int)column, false );
					if( target.SharedFormula == null )
						return null;
					if( m_isReadingSharedFormula )
						return null;
					m_isReadingSharedFormula = true;
					try
					{
						return Parse( context, target.SharedFormula.Data, -1 );
					}
					finally
					{
						m_isReadingSharedFormula = false;
					}
				}

				// Binary tokens pop two operands through CreateBinaryNode. For this group an early
				// return at the end also requires an empty stack.
				case 3:
				case 4:
				case 5:
					node = CreateNamedNode( "", token );
					CreateBinaryNode( node, stack );
					offset++;
					if( stack.Count == 0 && offset >= data.Length )
						return node;
					stack.Add( node );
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
					node = CreateNamedNode( "", token );
					CreateBinaryNode( node, stack );
					offset++;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				// Consumes one byte and builds no node, so the previous node stays the result.
				case 18:
					offset++;
					if( offset >= data.Length )
						return node;
					break;

				// Unary tokens replace the stack top with a node that has it as its only child, so
				// the stack depth is unchanged; an empty stack makes the whole parse return null.
				case 19:
				case 20:
				case 21:
				{
					if( stack.Count < 1 )
						return null;
					node = CreateNamedNode( "", token );
					node.Kind = NodeKind.Operator;
					FormulaNode operand = (FormulaNode)stack[stack.Count - 1];
					operand.Parent = node;
					node.Children = new ArrayList();
					node.Children.Add( operand );
					stack[stack.Count - 1] = node;
					offset++;
					if( offset >= data.Length )
						return node;
					break;
				}

				case 22:
					node = new FormulaNode( m_workbook );
					node.Data = new byte[1];
					node.Data[0] = 22;
					node.Kind = NodeKind.MissingArgument;
					offset++;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				// The byte after the token holds a character count and bit 0 of the next byte
				// marks two-byte characters; three header bytes are added. Example: count 5 gives
				// 13 bytes with the bit set and 8 bytes without it.
				case 23:
				{
					int length;
					if( ( data[offset + 2] & 1 ) != 0 )
						length = data[offset + 1] * 2 + 3;
					else
						length = data[offset + 1] + 3;
					node = CopyToken( data, offset, length );
					offset += length;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;
				}

				// The sub-code in the next byte chooses a 14-byte or a 6-byte token; any other
				// sub-code moves only one byte forward.
				case 24:
					if( data[offset + 1] == 25 )
					{
						node = CopyToken( data, offset, 14 );
						if( offset >= data.Length )
							return node;
						stack.Add( node );
						offset += 14;
					}
					else if( data[offset + 1] == 29 )
					{
						node = CopyToken( data, offset, 6 );
						if( offset >= data.Length )
							return node;
						stack.Add( node );
						offset += 6;
					}
					else if( data[offset + 1] == 7 )
					{
						node = CopyToken( data, offset, 6 );
						if( offset >= data.Length )
							return node;
						stack.Add( node );
						offset += 6;
					}
					else
					{
						offset++;
					}
					break;

				// Sub-codes up to 2 are skipped as four-byte tokens. Larger ones go to
				// ParseAttribute, which moves offset itself. A returned node is pushed only when
				// its Name is non-empty; at the end of data the stack top is returned instead.
				case 25:
					if( data[offset + 1] > 2 )
					{
						node = ParseAttribute( data, ref offset, stack, context );
						if( node == null )
						{
							if( offset >= data.Length )
								return node;
							break;
						}
						if( offset < data.Length )
						{
							if( node.Name != "" )
								stack.Add( node );
							break;
						}
						if( node.Name != "" )
							return node;
						return (FormulaNode)stack[stack.Count - 1];
					}
					offset += 4;
					break;

				case 28:
				case 29:
					node = CopyToken( data, offset, 2 );
					offset += 2;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				case 30:
					node = CopyToken( data, offset, 3 );
					offset += 3;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				case 31:
					node = CopyToken( data, offset, 9 );
					offset += 9;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				// All three codes build a node whose Data is the single byte 96. Its values are
				// read from extraOffset, which ReadArray advances, so successive arrays consume
				// the trailing data in order while the token itself takes 8 bytes.
				case 32:
				case 64:
				case 96:
					node = CreateNamedNode( "", 96 );
					ReadArray( node, data, offset, ref extraOffset );
					offset += 8;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				// The first byte of the copied 3 bytes is normalized to 33, so the three code
				// variants store the same data. The node is not pushed here because
				// CreateFunctionNode pushes it.
				case 33:
				case 65:
				case 97:
					node = CreateFixedFunctionNode( data, offset, stack, context );
					node.Data = new byte[3];
					Array.Copy( data, offset, node.Data, 0, 3 );
					node.Data[0] = 33;
					offset += 3;
					if( offset >= data.Length )
						return node;
					break;

				// Same as the fixed-function case, with 4 bytes and a normalized first byte of 34.
				case 34:
				case 66:
				case 98:
					node = CreateVariableFunctionNode( data, offset, stack, context );
					node.Data = new byte[4];
					Array.Copy( data, offset, node.Data, 0, 4 );
					node.Data[0] = 34;
					offset += 4;
					if( offset >= data.Length )
						return node;
					break;

				case 35:
				case 67:
				case 99:
				case 36:
				case 44:
				case 68:
				case 76:
				case 100:
				case 108:
					node = CopyToken( data, offset, 5 );
					offset += 5;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				case 37:
				case 45:
				case 69:
				case 77:
				case 101:
				case 109:
					node = CopyToken( data, offset, 9 );
					offset += 9;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				// These tokens are stepped over without creating a node, 7 or 3 bytes each.
				case 38:
				case 39:
				case 40:
				case 70:
				case 71:
				case 72:
				case 102:
				case 103:
				case 104:
					offset += 7;
					break;

				case 41:
				case 73:
				case 105:
					offset += 3;
					break;

				// These two groups push their copy without checking for the end of data.
				case 42:
				case 74:
				case 106:
					node = CopyToken( data, offset, 5 );
					offset += 5;
					stack.Add( node );
					break;

				case 43:
				case 75:
				case 107:
					node = CopyToken( data, offset, 9 );
					offset += 9;
					stack.Add( node );
					break;

				case 57:
				case 89:
				case 121:
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					node = CopyToken( data, offset, 7 );
					offset += 7;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				case 59:
				case 91:
				case 123:
				case 61:
				case 93:
				case 125:
					node = CopyToken( data, offset, 11 );
					offset += 11;
					if( offset >= data.Length )
						return node;
					stack.Add( node );
					break;

				// An unknown token code aborts the whole parse with null.
				default:
					return null;
			}
		}
		return node;
	}

	/// <summary>
	/// Copies length bytes starting at offset into a new node's Data; offset is not moved here.
	/// </summary>
	private FormulaNode CopyToken( byte[] data, int offset, int length )
	{
		FormulaNode node = new FormulaNode( m_workbook );
		node.Data = new byte[length];
		Array.Copy( data, offset, node.Data, 0, length );
		return node;
	}

	private FormulaNode CreateNamedNode( string name, byte code )
	{
		FormulaNode node = new FormulaNode( m_workbook );
		node.Name = name;
		node.Data = new byte[1];
		node.Data[0] = code;
		return node;
	}

	/// <summary>
	/// Reads the sub-code at offset+1 and moves offset past the attribute; null means nothing is
	/// added to the tree.
	/// </summary>
	private FormulaNode ParseAttribute( byte[] data, ref int offset, ArrayList stack, EvaluationContext context )
	{
		FormulaNode node = new FormulaNode( m_workbook );
		byte type = data[offset + 1];

		switch( type )
		{
			// Moves forward four bytes only when the stack has entries, otherwise leaves offset
			// unchanged.
			case 2:
				if( stack == null )
					return null;
				if( stack.Count != 0 )
					offset += 4;
				return null;

			// The current stack top becomes the first child, followed by count sections found
			// through a jump table of count+1 two-byte entries at offset+4. Each section runs from
			// jumps[i] to jumps[i+1] minus 4 and is parsed on its own. Example: count 2 and jumps
			// 6, 20, 30 give sections of 10 and 6 bytes at offset+10 and offset+24, then offset
			// grows by 30+8.
			case 4:
			{
				AttachLastOperand( node, stack );
				node.Kind = NodeKind.Function;
				node.Name = "";
				int count = BitConverter.ToUInt16( data, offset + 2 );
				int[] jumps = new int[count + 1];
				for( int i = 0; i < count + 1; i++ )
					jumps[i] = BitConverter.ToUInt16( data, offset + 4 + 2 * i );

				for( int i = 0; i < count; i++ )
				{
					int start = jumps[i];
					int size = jumps[i + 1] - start - 4;
					byte[] part = new byte[size];
					Array.Copy( data, offset + 4 + start, part, 0, size );
					FormulaNode child = Parse( context, part, 0 );
					node.Children.Add( child );
					child.Parent = node;
				}

				int skip = BitConverter.ToUInt16( data, offset + 4 + 2 * count );
				offset = offset + ( skip + 8 );
				return node;
			}

			// Wraps the stack top as the single child of an unnamed function node and removes it
			// from the stack.
			case 16:
				if( stack == null || stack.Count == 0 )
					return null;
				AttachLastOperand( node, stack );
				node.Kind = NodeKind.Function;
				node.Name = "";
				offset += 4;
				return node;

			case 64:
				node.Name = "";
				offset += 4;
				return node;

			default:
				offset += 4;
				return null;
		}
	}

	/// <summary>
	/// Precondition: the stack is not empty, since the top is read without a check.
	/// </summary>
	private void AttachLastOperand( FormulaNode node, ArrayList stack )
	{
		FormulaNode operand = (FormulaNode)stack[stack.Count - 1];
		operand.Parent = node;
		ArrayList children = new ArrayList();
		children.Add( operand );
		node.Children = children;
		stack.RemoveAt( stack.Count - 1 );
	}

	/// <summary>
	/// Takes the top argumentCount-1 entries as children, bottom first, then removes argumentCount
	/// entries. This also drops the reference entry that sits just below the arguments.
	/// </summary>
	private FormulaNode CreateExternalFunctionNode( string name, int argumentCount, ArrayList stack, EvaluationContext context )
	{
		FormulaNode node = new FormulaNode( m_workbook );
		node.Kind = NodeKind.Function;
		node.Name = name;
		ArrayList arguments = new ArrayList();
		for( int i = argumentCount - 1; i > 0; i-- )
		{
			FormulaNode argument = (FormulaNode)stack[stack.Count - i];
			argument.Parent = node;
			arguments.Add( argument );
		}
		node.Children = arguments;
		for( int i = 0; i < argumentCount; i++ )
			stack.RemoveAt( stack.Count - 1 );
		stack.Add( node );
		return node;
	}

	/// <summary>
	/// Children keep push order. Example: stack a, b, c with argumentCount 2 gives children b, c
	/// and leaves the stack as a and the new node; a count of 0 gives no children.
	/// </summary>
	private FormulaNode CreateFunctionNode( string name, int argumentCount, ArrayList stack, EvaluationContext context )
	{
		FormulaNode node = new FormulaNode( m_workbook );
		node.Kind = NodeKind.Function;
		node.Name = name;
		ArrayList arguments = new ArrayList();
		for( int i = argumentCount; i > 0; i-- )
		{
			FormulaNode argument = (FormulaNode)stack[stack.Count - i];
			argument.Parent = node;
			arguments.Add( argument );
		}
		node.Children = arguments;
		for( int i = 0; i < argumentCount; i++ )
			stack.RemoveAt( stack.Count - 1 );
		stack.Add( node );
		return node;
	}

	/// <summary>
	/// The two-byte function id follows the token byte. Listed ids get an unnamed node with the
	/// fixed argument count shown, and other ids take name and count from FunctionInfo. An id it
	/// does not know throws FormulaException carrying the id as text.
	/// </summary>
	private FormulaNode CreateFixedFunctionNode( byte[] data, int offset, ArrayList stack, EvaluationContext context )
	{
		ushort functionId = BitConverter.ToUInt16( data, offset + 1 );

		switch( functionId )
		{
			case 10: case 19: case 63: case 74: case 221:
				return CreateFunctionNode( "", 0, stack, context );

			case 2: case 3: case 15: case 16: case 17: case 18: case 20: case 21:
			case 22: case 23: case 24: case 25: case 26: case 32: case 33: case 38:
			case 67: case 68: case 69: case 71: case 72: case 73: case 76: case 77:
			case 83: case 86: case 98: case 99: case 105: case 111: case 113: case 118:
			case 126: case 127: case 128: case 129: case 140: case 141: case 190:
			case 229: case 230: case 231: case 232: case 233: case 234:
			case 279: case 294: case 296: case 342: case 343: case 347:
				return CreateFunctionNode( "", 1, stack, context );

			case 27: case 30: case 39: case 48: case 97: case 117: case 212: case 213:
			case 252: case 274: case 275: case 285: case 288: case 307: case 312: case 313:
			case 325: case 326: case 328: case 332: case 337: case 346:
				return CreateFunctionNode( "", 2, stack, context );

			case 31: case 65: case 66: case 142: case 280: case 281: case 282: case 287:
			case 295: case 300: case 301: case 309: case 351:
				return CreateFunctionNode( "", 3, stack, context );

			case 119: case 143: case 273: case 286: case 293:
				return CreateFunctionNode( "", 4, stack, context );

			default:
				FunctionInfo info = FunctionInfo.FromId( (int)functionId );
				if( info == null )
					throw new FormulaException( ErrorCode2.UnknownFunction, "" + functionId.ToString() );
				return CreateFunctionNode( info.Name, (int)info.ArgumentCount, stack, context );
		}
	}

	/// <summary>
	/// The argument count is at offset+1 and the id at offset+2; too few stack entries for the
	/// count returns null.
	/// </summary>
	private FormulaNode CreateVariableFunctionNode( byte[] data, int offset, ArrayList stack, EvaluationContext context )
	{
		byte argumentCount = data[offset + 1];
		if( argumentCount != 0 && ( stack == null || stack.Count < argumentCount ) )
			return null;

		ushort functionId = BitConverter.ToUInt16( data, offset + 2 );

		switch( functionId )
		{
			// The lowest of the argumentCount entries names the function. With first byte 35 or
			// 67, its two bytes after that are a one-based index into the workbook names: the
			// entry is removed and the remaining count-1 entries become the arguments.
			case 255:
			{
				FormulaNode nameNode = (FormulaNode)stack[stack.Count - argumentCount];
				byte[] nameData = nameNode.Data;
				if( nameData[0] == 35 || nameData[0] == 67 )
				{
					stack.RemoveAt( stack.Count - argumentCount );
					int nameIndex = BitConverter.ToUInt16( nameData, 1 ) - 1;
					Cell name = m_workbook.Names.GetItem( nameIndex );
					if( !IsFunctionNameFound )
						IsFunctionNameFound = FunctionInfo.IsKnown( name.Name );
					return CreateFunctionNode( name.Name, argumentCount - 1, stack, context );
				}

				// Otherwise the reference holds a sheet index at byte 1 and a one-based external
				// name index at byte 3. These are resolved through the workbook's book list, and
				// the name is uppercased; no external books gives null.
				ushort sheetIndex = BitConverter.ToUInt16( nameData, 1 );
				int externIndex = BitConverter.ToUInt16( nameData, 3 );
				int bookIndex = m_workbook.References.GetBookIndex( (int)sheetIndex );
				ArgumentParser books = m_workbook.ExternalBooks;
				if( books == null )
					return null;
				if( books.Count == 0 )
					return null;
				ExternalReference book = books.GetItem( bookIndex );
				SheetReference reference = (SheetReference)book.Children[externIndex - 1];
				return CreateExternalFunctionNode( reference.Name.ToUpper(), argumentCount, stack, context );
			}

			case 0: case 1: case 4: case 5: case 6: case 7: case 8: case 9:
			case 11: case 12: case 13: case 14: case 28: case 29: case 36: case 37:
			case 49: case 50: case 51: case 52: case 56: case 57: case 58: case 59:
			case 60: case 62: case 64: case 70: case 78: case 82:
			case 100: case 101: case 102: case 115: case 116: case 120: case 124: case 125:
			case 144: case 148: case 167: case 168: case 169: case 183: case 184: case 193:
			case 197: case 204: case 216: case 219: case 220: case 227: case 228:
			case 270: case 272: case 319: case 336: case 344: case 345:
			case 359: case 361: case 362: case 363: case 364:
				return CreateFunctionNode( "", argumentCount, stack, context );

			default:
				FunctionInfo info = FunctionInfo.FromId( (int)functionId );
				if( info == null )
					throw new FormulaException( ErrorCode2.UnknownFunction, "" + functionId.ToString() );
				return CreateFunctionNode( info.Name, argumentCount, stack, context );
		}
	}

	/// <summary>
	/// The entry below the top becomes the left child and the top the right. With fewer than two
	/// entries, the ArrayList indexer throws ArgumentOutOfRangeException.
	/// </summary>
	private void CreateBinaryNode( FormulaNode node, ArrayList stack )
	{
		node.Kind = NodeKind.Operator;
		FormulaNode operand;
		ArrayList operands = new ArrayList();
		operand = (FormulaNode)stack[stack.Count - 2];
		operand.Parent = node;
		operands.Add( operand );
		operand = (FormulaNode)stack[stack.Count - 1];
		operand.Parent = node;
		operands.Add( operand );
		stack.RemoveAt( stack.Count - 1 );
		stack.RemoveAt( stack.Count - 1 );
		node.Children = operands;
	}

	/// <summary>
	/// Reads from position, not offset, and leaves position after the last value. Column and row
	/// counts are stored minus one. Example: bytes 2, 1, 0 give 3 columns and 2 rows, and the
	/// node's single child is the row-major jagged array.
	/// </summary>
	private void ReadArray( FormulaNode node, byte[] data, int offset, ref int position )
	{
		int columnCount = data[position] + 1;
		int rowCount = BitConverter.ToUInt16( data, position + 1 ) + 1;
		node.Children = new ArrayList();
		object[][] values = new object[rowCount][];
		node.Children.Add( values );
		position = position + 3;

		for( int row = 0; row < rowCount; row++ )
		{
			values[row] = new object[columnCount];
			for( int column = 0; column < columnCount; column++ )
			{
				byte type = data[position];
				switch( type )
				{
					// Nine bytes with no value, leaving the cell null.
					case 0:
						position = position + 9;
						break;

					case 1:
						position = position + 1;
						values[row][column] = BitConverter.ToDouble( data, position );
						position = position + 8;
						break;

					// After the type byte comes a two-byte length and a flag byte. A non-zero flag
					// means UTF-16 little-endian, two bytes per character; otherwise each
					// character takes one byte. An empty string skips only those three bytes and
					// leaves the cell null.
					case 2:
					{
						position = position + 1;
						int length = BitConverter.ToUInt16( data, position );
						if( length == 0 )
						{
							position = position + 3;
							break;
						}
						string text;
						if( data[position + 2] != 0 )
						{
							text = Encoding.Unicode.GetString( data, position + 3, length * 2 );
							position = position + ( 3 + length * 2 );
						}
						else
						{
							text = Encoding.GetEncoding(28591).GetString( data, position + 3, length );
							position = position + ( 3 + length );
						}
						values[row][column] = text;
						break;
					}

					// Nine-byte entries: the byte after the type gives true only when it equals 1,
					// or an error code passed to ErrorConverter.
					case 4:
						values[row][column] = data[position + 1] == 1;
						position = position + 9;
						break;

					case 16:
						values[row][column] = ErrorConverter.FromCode( data[position + 1] );
						position = position + 9;
						break;
				}
			}
		}
	}
}
