/*
 * Turns a byte array of formula tokens into an expression tree by evaluating it as postfix against
 * a stack: operand tokens push a node, and operator and function tokens pop their operands and
 * push one combined node. The reader chosen in the constructor tracks the position, and each
 * branch either seeks past its token by a fixed width or lets a reader method consume a longer
 * token. When scope linking is requested, each newly built node receives the scope object of the
 * first stack item whose FindOwner reports it. ToFormulaString runs the same parse without linking
 * and renders the result behind a leading '='.
 */
using System;
using System.Collections;
using System.Text;

internal class ExpressionParser
{
	/// <summary>
	/// Used to pick the reader, to evaluate indexed names, to supply the sheet for name tokens and
	/// to render output.
	/// </summary>
	private CellContext2 context;
	private ByteReader reader;

	/// <summary>
	/// The reader type is fixed here for the parser's lifetime, based on the context's Is2007Format
	/// result.
	/// </summary>
	public ExpressionParser(CellContext2 context)
	{
		this.context = context;
		if (this.context.Is2007Format())
		{
			reader = new BiffRecordStream();
			return;
		}
		reader = new BinaryRecordReader();
	}

	/// <summary>
	/// This is the same instance Parse re-initializes on every call, so its position reflects the
	/// most recent parse.
	/// </summary>
	internal ByteReader Reader
	{
		get { return reader; }
	}

	/// <summary>
	/// Returns null for null data, for tokens 1 or 2, or when an unknown token cannot be skipped.
	/// For example, bytes 30 01 00 30 02 00 03 push the constants 1 and 2, then token 3 pops 2 as
	/// the second operand and 1 as the first.
	/// </summary>
	public Expression Parse(byte[] data, int offset, int length, bool linkScopes)
	{
		if (data == null)
		{
			return null;
		}
		reader.Initialize(data, offset, length);
		Stack stack = new Stack();
		while (reader.HasMore())
		{
			// The position is re-read each pass because some branches advance through reader
			// methods rather than a fixed Seek.
			offset = reader.GetPosition();
			byte token = data[offset];
			switch (token)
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
					// The first Pop yields the right operand, since it was pushed last.
					PatternNode binary = PatternNode.Create(data[offset]);
					binary.SetSecond((Expression)stack.Pop(), true);
					binary.SetFirst((Expression)stack.Pop(), true);
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, binary);
					}
					stack.Push(binary);
					reader.Seek(offset + 1);
					break;
				}
				case 18:
				case 19:
				case 21:
				{
					// These tokens take a single operand, stored as the second one.
					PatternNode unary = PatternNode.Create(data[offset]);
					unary.SetSecond((Expression)stack.Pop(), true);
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, unary);
					}
					stack.Push(unary);
					reader.Seek(offset + 1);
					break;
				}
				case 20:
				{
					PatternNode parenthesis = new FunctionCall();
					parenthesis.SetFirst((Expression)stack.Pop(), true);
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, parenthesis);
					}
					stack.Push(parenthesis);
					reader.Seek(offset + 1);
					break;
				}
				case 22:
					// A null placeholder; LinkScope skips null stack items.
					stack.Push(null);
					reader.Seek(offset + 1);
					break;
				case 23:
					// ReadString advances the reader itself, so no Seek follows.
					stack.Push(new TextMatchValue(reader.ReadString()));
					break;
				case 24:
				{
					// The following byte decides the token width: 6 bytes for subtypes 7 and 29,
					// 14 bytes for 25, and 6 bytes with a null pushed for any other subtype.
					byte subType = data[offset + 1];
					if (subType == 7 || subType == 29)
					{
						stack.Push(new PtgRef3D(data, offset, 6));
						reader.Seek(offset + 6);
					}
					else if (subType == 25)
					{
						stack.Push(new CellRecordReader(data, offset));
						reader.Seek(offset + 14);
					}
					else
					{
						stack.Push(null);
						reader.Seek(offset + 6);
					}
					break;
				}
				case 25:
				{
					byte attribute = data[offset + 1];
					// Other attribute values are skipped without touching the stack; value 16
					// wraps the top operand in a one-argument call to cache entry 4 and spans 4
					// bytes.
					if (attribute != 16)
					{
						reader.MoveNext();
						break;
					}
					ParenthesizedList sum = new ParenthesizedList(FunctionCache.GetByIndex(4));
					Expression[] sumArguments = new Expression[1];
					sumArguments[0] = (Expression)stack.Pop();
					sum.SetArguments(sumArguments);
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, sum);
					}
					stack.Push(sum);
					reader.Seek(offset + 4);
					break;
				}
				case 28:
					stack.Push(new FormulaErrorValue(RecordCodeLookup.ByteToRecordKind(data[offset + 1])));
					reader.Seek(offset + 2);
					break;
				case 29:
					stack.Push(new BoolValue(data[offset + 1] != 0));
					reader.Seek(offset + 2);
					break;
				case 30:
					stack.Push(new ConstantExpression(BitConverter.ToUInt16(data, offset + 1)));
					reader.Seek(offset + 3);
					break;
				case 31:
					stack.Push(new ConstantExpression(BitConverter.ToDouble(data, offset + 1)));
					reader.Seek(offset + 9);
					break;
				case 32:
				case 64:
				case 96:
					stack.Push(new ArrayConstant(reader.ReadArray()));
					break;
				case 33:
				case 65:
				case 97:
				{
					// The argument count comes from the cached function data, not from the token.
					FunctionCache function = FunctionCache.GetByIndex((int)BitConverter.ToUInt16(data, offset + 1));
					if (function == null)
					{
						throw new RecordException(ErrorCode.ParseError, string.Concat("", BitConverter.ToUInt16(data, offset + 1), ""));
					}
					ParenthesizedList call = new ParenthesizedList(function);
					Expression[] arguments = new Expression[function.Data.GetArgumentCount()];
					if (stack.Count < arguments.Length)
					{
						throw new RecordException(ErrorCode.ParseError, new StringBuilder("").Append(function.Name).Append("").Append(arguments.Length).Append("").Append(stack.Count).Append(']').ToString());
					}
					// Arguments are popped from last to first, so index 0 holds the operand pushed
					// earliest.
					for (int i = arguments.Length - 1; i > -1; i--)
					{
						arguments[i] = (Expression)stack.Pop();
					}
					call.SetArguments(arguments);
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, call);
					}
					stack.Push(call);
					reader.Seek(offset + 3);
					break;
				}
				case 34:
				case 66:
				case 98:
				{
					// Only the low 7 bits count; for example, byte 0x83 gives 3 arguments.
					int argumentCount = data[offset + 1] & 127;
					if (stack.Count < argumentCount)
					{
						throw new RecordException(ErrorCode.ParseError, new StringBuilder("").Append(data[offset]).Append("").Append(argumentCount).Append("").Append(stack.Count).Append(']').ToString());
					}
					int index = BitConverter.ToUInt16(data, offset + 2);
					if ((index & 32768) != 0)
					{
						throw new RecordException(ErrorCode.ParseError, string.Concat("", index, ""));
					}
					ParenthesizedList call = null;
					// Index 255 means the called function itself sits on the stack beneath its
					// arguments.
					if (index != 255)
					{
						FunctionCache function = FunctionCache.GetByIndex(index & 32767);
						if (function == null)
						{
							throw new RecordException(ErrorCode.ParseError, string.Concat("", BitConverter.ToUInt16(data, offset + 1), ""));
						}
						call = new ParenthesizedList(function);
						if (argumentCount > 0)
						{
							Expression[] arguments = new Expression[argumentCount];
							for (int i = argumentCount - 1; i > -1; i--)
							{
								arguments[i] = (Expression)stack.Pop();
							}
							call.SetArguments(arguments);
						}
					}
					else
					{
						Expression[] arguments = null;
						// For index 255 the count includes that target, so 3 yields 2 arguments,
						// and 1 leaves arguments null.
						if (argumentCount > 1)
						{
							arguments = new Expression[argumentCount - 1];
							for (int i = arguments.Length - 1; i > -1; i--)
							{
								arguments[i] = (Expression)stack.Pop();
							}
						}
						Expression target = (Expression)stack.Pop();
						// An existing call node is reused as is; a name is resolved to a function
						// by its text, and a cache entry is created when the lookup finds none.
						switch (target.Descriptor())
						{
							case ValueKind.Function:
								call = (ParenthesizedList)target;
								break;
							case ValueKind.Name:
							{
								NameReference name = (NameReference)target;
								string functionName;
								if (!name.IsIndexed())
								{
									functionName = ((Formula3)name.GetFormula()).GetName();
								}
								else
								{
									functionName = ((ExpressionNode)name).Evaluate(context);
								}
								FunctionCache function = FunctionCache.FindByName(functionName);
								if (function == null)
								{
									function = FunctionCache.Create(functionName);
								}
								call = new ParenthesizedList(function);
								break;
							}
							default:
								throw new RecordException(ErrorCode.ParseError, string.Concat("", target.Descriptor()));
						}
						call.SetArguments(arguments);
					}
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, call);
					}
					stack.Push(call);
					reader.Seek(offset + 4);
					break;
				}
				case 35:
				case 57:
				case 67:
				case 89:
				case 99:
				case 121:
				{
					// The reader consumes the whole name token, and the node is linked before it
					// is pushed.
					NameReference name = reader.ReadNameReference(context.GetSheet());
					if (linkScopes && stack.Count > 0)
					{
						LinkScope(stack, name);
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
					// The reader consumes the reference bytes; the result is wrapped before it is
					// pushed.
					stack.Push(new ReferenceResolver2(reader.ReadReference(context)));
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
					stack.Push(reader.ReadToken(context));
					break;
				default:
					// Unknown tokens are stepped over; if the reader cannot move, the whole parse
					// yields null.
					if (!reader.MoveNext())
					{
						return null;
					}
					break;
			}
		}
		// Only the top item is returned, and anything left beneath it is discarded.
		return (Expression)stack.Pop();
	}

	private void LinkScope(Stack stack, Expression expression)
	{
		// Stack.ToArray lists items in pop order, so the most recently pushed item is tried first.
		object[] items = stack.ToArray();
		foreach (object item in items)
		{
			if (item == null)
			{
				continue;
			}
			// The first owner found decides the scope and the method returns; when no item owns
			// the expression, its scope is left as it was.
			Expression owner = ((Expression)item).FindOwner(expression);
			if (owner == null)
			{
				continue;
			}
			OperationException scope = owner.Scope();
			if (scope == null)
			{
				// A scope is created lazily on the owner so that later nodes it owns share the
				// same object.
				scope = new OperationException();
				owner.SetScope(scope);
			}
			expression.SetScope(scope);
			return;
		}
	}

	public string ToFormulaString(byte[] data, int offset, int length)
	{
		// Scope linking is off here because only the rendered text is needed.
		Expression expression = Parse(data, offset, length, false);
		if (expression == null)
		{
			return null;
		}
		StringBuilder builder = new StringBuilder();
		builder.Append('=');
		expression.AppendTo(builder, context);
		return builder.ToString();
	}
}
