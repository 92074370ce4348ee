/*
 * Turns a byte-coded formula into a tree of workbook nodes and then into text. The constructor
 * uses context.gyu() to pick one of two RecordReaderBase implementations. ReadToken hands the byte
 * range to that reader and walks it one code at a time. It pushes operand nodes onto a stack; for
 * operator and function codes it pops their inputs and pushes the built node, so the node left on
 * top is the root. AttachOptions can link each new node to an ElementOptions taken from a node
 * still on the stack. DecodeFormula runs ReadToken without that linking and writes out the root
 * after a leading '='.
 */
using System;
using System.Collections;
using System.Text;

internal class FormulaDecoder3
{
	#region Fields and properties.

	/// <summary>
	/// Used by the reader calls and by the final rendering, and it also decides which reader is
	/// built.
	/// </summary>
	private ParseContext2 context;

	/// <summary>
	/// Fixed at construction and reloaded by every ReadToken call, so concurrent calls on one
	/// decoder would share its position.
	/// </summary>
	private RecordReaderBase reader;

	#endregion

	#region Construction.

	public FormulaDecoder3(ParseContext2 context)
	{
		this.context = context;
		if (context.gyu())
		{
			this.reader = new SharedTokenSource();
		}
		else
		{
			this.reader = new BinaryFormulaReader();
		}
	}

	#endregion

	#region Implementation.

	#region Properties.

	internal RecordReaderBase TokenSource
	{
		get
		{
			return reader;
		}
	}

	#endregion

	/// <summary>
	/// Returns null for null data, for codes 1 or 2, or when ScanRecords in the default branch
	/// returns false. Otherwise it returns the top of the stack once the reader reports no more
	/// data. With attach true, each built node is passed to AttachOptions while older nodes remain
	/// on the stack.
	/// </summary>
	public IWorkbookNode ReadToken(byte[] data, int offset, int length, bool attach)
	{
		if (data == null)
		{
			return null;
		}
		reader.__n5feceb66ffc86f38d952786c(data, offset, length);
		Stack stack = new Stack();
		// Every branch must move reader.Position, either directly or through a reader call; a
		// branch that left it unchanged would read the same byte again.
		while (reader.HasMore)
		{
			offset = reader.Position;
			byte code = data[offset];
			switch (code)
			{
			case 1:
			case 2:
				return null;
			case 3:
			case 4:
			case 5:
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
			{
				// The code byte selects the node kind. The top of the stack goes to tqc and the
				// next one to the other setter, so for stack [a, b] with b on top, b goes to tqc
				// and a goes to the setter. An empty stack throws InvalidOperationException from
				// Pop.
				PatternNode binary = PatternNode.__n5feceb66ffc86f38d952786c(data[offset]);
				binary.tqc((IWorkbookNode)stack.Pop(), true);
				binary.__n5feceb66ffc86f38d952786c((IWorkbookNode)stack.Pop(), true);
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)binary);
				}
				stack.Push(binary);
				reader.Position = offset + 1;
				break;
			}
			case 18:
			case 19:
			case 21:
			{
				PatternNode unary = PatternNode.__n5feceb66ffc86f38d952786c(data[offset]);
				unary.tqc((IWorkbookNode)stack.Pop(), true);
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)unary);
				}
				stack.Push(unary);
				reader.Position = offset + 1;
				break;
			}
			case 20:
			{
				ConverterOverride converter = new ConverterOverride();
				converter.__n5feceb66ffc86f38d952786c((IWorkbookNode)stack.Pop(), true);
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)converter);
				}
				stack.Push(converter);
				reader.Position = offset + 1;
				break;
			}
			case 22:
				// Null placeholder; AttachOptions skips null items.
				stack.Push(null);
				reader.Position = offset + 1;
				break;
			case 23:
				stack.Push(new StringOperand(reader.Describe()));
				break;
			case 24:
			{
				// The second byte picks the size. Kinds 7 and 29 take 6 bytes and kind 25 takes
				// 14; any other kind pushes null and skips 6.
				byte kind = data[offset + 1];
				if (kind == 7 || kind == 29)
				{
					stack.Push(new AreaToken(data, offset, 6));
					reader.Position = offset + 6;
				}
				else if (kind == 25)
				{
					stack.Push(new CellRangeParser2(data, offset));
					reader.Position = offset + 14;
				}
				else
				{
					stack.Push(null);
					reader.Position = offset + 6;
				}
				break;
			}
			case 25:
			{
				// Only a second byte of 16 is decoded here: it wraps the top node as the single
				// argument of function id 4 and consumes 4 bytes. Other values go to ScanRecords,
				// and its result is ignored.
				if (data[offset + 1] != 16)
				{
					reader.ScanRecords();
					break;
				}
				ArgumentList sum = new ArgumentList(FunctionDefinition.GetById(4));
				IWorkbookNode[] sumArguments = new IWorkbookNode[1];
				sumArguments[0] = (IWorkbookNode)stack.Pop();
				sum.__n5feceb66ffc86f38d952786c(sumArguments);
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)sum);
				}
				stack.Push(sum);
				reader.Position = offset + 4;
				break;
			}
			case 28:
			{
				ErrorToken error = new ErrorToken(CodeConverter.ByteToKind(data[offset + 1]));
				stack.Push(error);
				reader.Position = offset + 2;
				break;
			}
			case 29:
			{
				BoolToken flag = new BoolToken(data[offset + 1] != 0);
				stack.Push(flag);
				reader.Position = offset + 2;
				break;
			}
			case 30:
				// Unsigned 16-bit value after the code byte, 3 bytes in all.
				stack.Push(new ConstantExpression(BitConverter.ToUInt16(data, offset + 1)));
				reader.Position = offset + 3;
				break;
			case 31:
				// 8-byte double after the code byte, 9 bytes in all.
				stack.Push(new ConstantExpression(BitConverter.ToDouble(data, offset + 1)));
				reader.Position = offset + 9;
				break;
			case 32:
			case 64:
			case 96:
				stack.Push(new ArrayConstant(reader.__n5feceb66ffc86f38d952786c()));
				break;
			case 33:
			case 65:
			case 97:
			{
				FunctionDefinition function = FunctionDefinition.GetById((int)BitConverter.ToUInt16(data, offset + 1));
				if (function == null)
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("Unknown function id ", BitConverter.ToUInt16(data, offset + 1), "."));
				}
				ArgumentList call = new ArgumentList(function);
				// Functions read by this branch have a fixed argument count, taken from their
				// body.
				IWorkbookNode[] arguments = new IWorkbookNode[function.GetBody().__nb7a56873cd771f2c446d369b()];
				// Checked before popping, so a short stack gives a FormulaException that names the
				// function, rather than InvalidOperationException.
				if (stack.Count < arguments.Length)
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, new StringBuilder("Function ").Append(function.GetName()).Append(" expects ").Append(arguments.Length).Append(" arguments, stack holds [").Append(stack.Count).Append(']').ToString());
				}
				// Filled from the last index, so arguments keep their pushed order: with stack [x,
				// y, z] and 2 arguments the array is [y, z], and x stays on the stack.
				for (int index = arguments.Length - 1; index > -1; index--)
				{
					arguments[index] = (IWorkbookNode)stack.Pop();
				}
				call.__n5feceb66ffc86f38d952786c(arguments);
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)call);
				}
				stack.Push(call);
				reader.Position = offset + 3;
				break;
			}
			case 34:
			case 66:
			case 98:
			{
				// The low 7 bits hold the count; for example, 131 gives 3.
				int count = data[offset + 1] & 127;
				if (stack.Count < count)
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, new StringBuilder("Token ").Append(data[offset]).Append(" expects ").Append(count).Append(" arguments, stack holds [").Append(stack.Count).Append(']').ToString());
				}
				int functionId = BitConverter.ToUInt16(data, offset + 2);
				if ((functionId & 32768) != 0)
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("Unsupported function id ", functionId, "."));
				}
				ArgumentList call = null;
				if (functionId != 255)
				{
					FunctionDefinition function = FunctionDefinition.GetById(functionId & 32767);
					if (function == null)
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("Unknown function id ", BitConverter.ToUInt16(data, offset + 1), "."));
					}
					call = new ArgumentList(function);
					if (count > 0)
					{
						IWorkbookNode[] arguments = new IWorkbookNode[count];
						for (int index = count - 1; index > -1; index--)
						{
							arguments[index] = (IWorkbookNode)stack.Pop();
						}
						call.__n5feceb66ffc86f38d952786c(arguments);
					}
				}
				else
				{
					IWorkbookNode[] arguments = null;
					// With id 255 the count includes the target node, so count - 1 arguments are
					// popped first and the target is popped from below them. A count of 0 or 1
					// leaves arguments null.
					if (count > 1)
					{
						arguments = new IWorkbookNode[count - 1];
						for (int index = arguments.Length - 1; index > -1; index--)
						{
							arguments[index] = (IWorkbookNode)stack.Pop();
						}
					}
					IWorkbookNode target = (IWorkbookNode)stack.Pop();
					TokenKind3 kind = target.__n98010bd9270f9b100b6214a2();
					// A Function node is reused as the call. A Name node supplies a name that is
					// looked up with FindByName, falling back to FromName. Any other kind throws.
					if (kind == TokenKind3.Function)
					{
						call = (ArgumentList)(object)target;
					}
					else if (kind == TokenKind3.Name)
					{
						NameToken name = (NameToken)(object)target;
						string functionName;
						if (!name.aucz())
						{
							functionName = ((CellReference4)name.__n0e17daca5f3e175f448bacac()).aafj();
						}
						else
						{
							functionName = ((ElementSettings)name).__n6b86b273ff34fce19d6b804e(context);
						}
						FunctionDefinition function = FunctionDefinition.FindByName(functionName);
						if (function == null)
						{
							function = FunctionDefinition.FromName(functionName);
						}
						call = new ArgumentList(function);
					}
					else
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("UnAccepted formula token for PtgMemFunc: ", kind));
					}
					call.__n5feceb66ffc86f38d952786c(arguments);
				}
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)call);
				}
				stack.Push(call);
				// 4 bytes in all: the code, the count byte and the 16-bit id.
				reader.Position = offset + 4;
				break;
			}
			case 35:
			case 57:
			case 67:
			case 89:
			case 99:
			case 121:
			{
				// The reader consumes the bytes itself, so Position is not set here.
				NameToken name = reader.__n5feceb66ffc86f38d952786c(context.gys());
				if (attach && stack.Count > 0)
				{
					AttachOptions(stack, (IWorkbookNode)name);
				}
				stack.Push(name);
				break;
			}
			case 36:
			case 37:
			case 44:
			case 45:
			case 58:
			case 59:
			case 68:
			case 69:
			case 76:
			case 77:
			case 90:
			case 91:
			case 100:
			case 101:
			case 108:
			case 109:
			case 122:
			case 123:
				stack.Push(new AreaToken2(reader.__n5feceb66ffc86f38d952786c(context)));
				break;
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
				stack.Push(reader.ReadOperand(context));
				break;
			default:
				// Any code not listed above is passed to ScanRecords, and a false result ends
				// decoding with null.
				if (!reader.ScanRecords())
				{
					return null;
				}
				break;
			}
		}
		// Only the top node is returned, and anything below it is dropped; an empty stack throws
		// InvalidOperationException.
		return (IWorkbookNode)stack.Pop();
	}

	/// <summary>
	/// Stack.ToArray yields items from top to bottom, so the most recently pushed non-null item is
	/// tried first. The loop stops at the first item whose call with node returns an owner. That
	/// owner's ElementOptions is created and stored if missing, and the same object is then given
	/// to node. If no item returns an owner, node is left unchanged.
	/// </summary>
	private void AttachOptions(Stack stack, IWorkbookNode node)
	{
		object[] items = stack.ToArray();
		foreach (object item in items)
		{
			if (item == null)
			{
				continue;
			}
			IWorkbookNode owner = ((IWorkbookNode)item).__nd4735e3a265e16eee03f5971(node);
			if (owner == null)
			{
				continue;
			}
			ElementOptions options = owner.__nd4735e3a265e16eee03f5971();
			if (options == null)
			{
				options = new ElementOptions();
				owner.__n5feceb66ffc86f38d952786c(options);
			}
			node.__n5feceb66ffc86f38d952786c(options);
			return;
		}
	}

	/// <summary>
	/// Returns null whenever ReadToken does; otherwise returns '=' followed by the root's text,
	/// written using context.
	/// </summary>
	public string DecodeFormula(byte[] data, int offset, int length)
	{
		IWorkbookNode node = ReadToken(data, offset, length, false);
		if (node == null)
		{
			return null;
		}
		StringBuilder builder = new StringBuilder();
		builder.Append('=');
		node.__n25fc0e7096fc653718202dc3(builder, context);
		return builder.ToString();
	}

	#endregion
}
