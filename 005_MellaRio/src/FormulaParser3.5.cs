/*
 * Turns a byte-coded formula into a tree of CellValue6 nodes and can render that tree back as
 * text. ParseExpression loads the bytes into a format-specific stream chosen once in the
 * constructor, then reads one token at a time in postfix order: constants and references are
 * pushed onto a stack, while operators and function calls pop their operands and push the combined
 * node. When sharing is requested, each new node may be linked through a CancelToken to a matching
 * node already on the stack. FormatFormula calls ParseExpression with sharing off and writes the
 * result behind an '=' sign.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

	internal partial class FormulaParser3
	{

		/// <summary>
		/// Supplies the name table, reference resolution and external-name lookup during parsing,
		/// and is passed to WriteTo when formatting.
		/// </summary>
		EvalContext context;
		/// <summary>
		/// Chosen once per parser and reused by every call, because ParseExpression calls Load on
		/// this same object before each parse.
		/// </summary>
		IFormulaStream stream;

		/// <summary>
		/// Picks Biff8Stream when workbook.IsBiff8() is true, otherwise LegacyStream; the choice
		/// cannot change later.
		/// </summary>
		public FormulaParser3(EvalContext workbook)
		{
			this.context = workbook;
            if (workbook.IsBiff8())
                stream = new Biff8Stream();
            else
                stream = new LegacyStream();
		}

        internal IFormulaStream Stream
        {
            get { return stream; }
        }

		/// <summary>
		/// Returns null for null data, for tokens 1 and 2, and when an unknown token cannot be
		/// skipped; otherwise returns the node left on top of the stack. Any extra nodes below the
		/// top are dropped. If no token pushes anything, for example when length is 0, the final
		/// Pop throws InvalidOperationException.
		/// </summary>
		public CellValue6 ParseExpression(byte[] data, int offset, int length, bool shareTokens)
		{
            if (data == null)
                return null;

            stream.Load(data, offset, length);

			Stack stack = new Stack();

            BinaryNode binary;
            ArrayAccessNode func;
            CachedItem info;
            CellValue6[] args;
            CellValue6 last;
            ExternalNameToken name;
            string funcName;
            int count, funcIndex;
			byte ptg, subType;

            int pos;
            while (stream.HasMore())
            {
                // Each case either seeks to pos plus the token's fixed size, or calls a stream
                // read that must itself leave the position past the token, since those cases issue
                // no Seek.
                pos = stream.Position();
                ptg = data[pos];
                switch (ptg)
                {
                    case 1:
                    case 2:
                        return null;

                    // Binary operators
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
                        binary = BinaryNode.FromOpcode(ptg);
                        // Operands come off in reverse: with A pushed before B, B is popped first
                        // and becomes the last operand, then A becomes the first. Pop throws
                        // InvalidOperationException if fewer than two operands are on the stack.
                        binary.AttachLast((CellValue6)stack.Pop(), true);
                        binary.AttachFirst((CellValue6)stack.Pop(), true);
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, binary);
                        stack.Push(binary);
                        stream.Seek(pos + 1);
                        break;

                    // Unary operators
                    case 18:
                    case 19:
                    case 21:
                        binary = BinaryNode.FromOpcode(ptg);
                        // A unary operator takes one operand, attached as the last side of the
                        // node.
                        binary.AttachLast((CellValue6)stack.Pop(), true);
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, binary);
                        stack.Push(binary);
                        stream.Seek(pos + 1);
                        break;

                    // Percent
                    case 20:
                        binary = new PercentToken2();
                        // Percent attaches its single operand on the first side, unlike the unary
                        // operators above, which attach it on the last side.
                        binary.AttachFirst((CellValue6)stack.Pop(), true);
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, binary);
                        stack.Push(binary);
                        stream.Seek(pos + 1);
                        break;

                    case 22:
                        // A null placeholder takes a stack slot; ShareCancelToken skips null
                        // entries, but a later Pop can hand this null to an operator or function
                        // as an operand.
                        stack.Push(null);
                        stream.Seek(pos + 1);
                        break;

                    // String constant
                    case 23:
                        stack.Push(new TextValue(stream.ReadString()));
                        break;

                    case 24:
                        // The subtype byte sets how many bytes the token spans: 6 for subtypes 7
                        // and 29 (kept as a raw segment), 14 for subtype 25, and 6 with a null
                        // placeholder for any other value.
                        subType = data[pos + 1];
                        if (subType == 7 || subType == 29)
                        {
                            stack.Push(new ByteSegment(data, pos, 6));
                            stream.Seek(pos + 6);
                        }
                        else if (subType == 25)
                        {
                            stack.Push(new CellRecord2(data, pos));
                            stream.Seek(pos + 14);
                        }
                        else
                        {
                            stack.Push(null);
                            stream.Seek(pos + 6);
                        }
                        break;

                    case 25:
                        // Only a second byte of 16 builds a node here; any other value skips the
                        // token and leaves the stack unchanged.
                        if (data[pos + 1] != 16)
                        {
                            stream.SkipToken();
                            break;
                        }
                        // Wraps the current top operand as the single argument of the function
                        // found at CachedItem index 4, and then advances 4 bytes.
                        func = new ArrayAccessNode(CachedItem.GetByIndex(4));
                        func.SetItems(new CellValue6[] { (CellValue6)stack.Pop() });
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, func);
                        stack.Push(func);
                        stream.Seek(pos + 4);
                        break;

                    // Error constant
                    case 28:
                        // The byte after the opcode is converted by ValueConverter into the
                        // value's cell kind.
                        stack.Push(new EmptyValue2(ValueConverter.CellKindFromByte(data[pos + 1])));
                        stream.Seek(pos + 2);
                        break;

                    // Boolean constant
                    case 29:
                        stack.Push(new BoolResult(data[pos + 1] != 0));
                        stream.Seek(pos + 2);
                        break;

                    // Integer constant
                    case 30:
                        // Read as an unsigned 16-bit value, so this constant is always between 0
                        // and 65535, stored as a double.
                        stack.Push(new DoubleCell(BitConverter.ToUInt16(data, pos + 1)));
                        stream.Seek(pos + 3);
                        break;

                    // Number constant
                    case 31:
                        // Eight bytes hold the double, so the token spans 9 bytes in total.
                        stack.Push(new DoubleCell(BitConverter.ToDouble(data, pos + 1)));
                        stream.Seek(pos + 9);
                        break;

                    // Array constant
                    case 32:
                    case 64:
                    case 96:
                        stack.Push(new ArrayConstant(stream.ReadArray()));
                        break;

                    // Function with a fixed number of arguments
                    case 33:
                    case 65:
                    case 97:
                        // The 16-bit function index selects a CachedItem whose ArgumentCount fixes
                        // how many operands are popped; an unknown index throws FormulaException.
                        info = CachedItem.GetByIndex(BitConverter.ToUInt16(data, pos + 1));
                        if (info == null)
                            throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("", BitConverter.ToUInt16(data, pos + 1), ""));
                        func = new ArrayAccessNode(info);
                        args = new CellValue6[info.Info.ArgumentCount];
                        if (stack.Count < args.Length)
                            throw new FormulaException(ErrorCode3.InvalidFormula, new StringBuilder("").Append(info.Name).Append("").Append(args.Length).Append("").Append(stack.Count).Append(']').ToString());
                        // Filling from the end keeps source order: for a 3-argument function with
                        // X, Y, Z pushed in that order, Z goes to args[2] and X to args[0].
                        for (int i = args.Length - 1; i > -1; i--)
                            args[i] = (CellValue6)stack.Pop();
                        func.SetItems(args);
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, func);
                        stack.Push(func);
                        stream.Seek(pos + 3);
                        break;

                    // Function with a variable number of arguments
                    case 34:
                    case 66:
                    case 98:
                        // The low 7 bits give the argument count, so 0x83 means 3 arguments; the
                        // high bit is ignored.
                        count = data[pos + 1] & 0x7F;
                        if (stack.Count < count)
                            throw new FormulaException(ErrorCode3.InvalidFormula, new StringBuilder("").Append(data[pos]).Append("").Append(count).Append("").Append(stack.Count).Append(']').ToString());
                        funcIndex = BitConverter.ToUInt16(data, pos + 2);
                        // Indexes with the high bit set are rejected before any lookup.
                        if ((funcIndex & 0x8000) != 0)
                            throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("", funcIndex, ""));
                        func = null;
                        // A known index takes all count operands as arguments; with a count of 0,
                        // SetItems is never called on the new node.
                        if (funcIndex != 0xFF)
                        {
                            info = CachedItem.GetByIndex(funcIndex & 0x7FFF);
                            if (info == null)
                                throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("", BitConverter.ToUInt16(data, pos + 1), ""));
                            func = new ArrayAccessNode(info);
                            if (count > 0)
                            {
                                args = new CellValue6[count];
                                for (int i = count - 1; i > -1; i--)
                                    args[i] = (CellValue6)stack.Pop();
                                func.SetItems(args);
                            }
                        }
                        else
                        {
                            // An index of 0xFF means the callee is itself an operand pushed before
                            // the arguments: with count 3, two arguments are popped, then the
                            // callee node below them.
                            args = null;
                            if (count > 1)
                            {
                                args = new CellValue6[count - 1];
                                for (int i = args.Length - 1; i > -1; i--)
                                    args[i] = (CellValue6)stack.Pop();
                            }
                            last = (CellValue6)stack.Pop();
                            // The callee must be a function node, which is reused as is, or a name
                            // node; any other kind throws FormulaException.
                            switch (last.GetNodeKind())
                            {
                                case NodeKind3.Function:
                                    func = (ArrayAccessNode)last;
                                    break;
                                case NodeKind3.Name:
                                    name = (ExternalNameToken)last;
                                    // A local name is resolved through its target's AreaReference;
                                    // an external name is resolved by Element3.ResolveName against
                                    // the context.
                                    if (!name.IsExternalName)
                                        funcName = ((AreaReference)name.GetTarget()).GetName();
                                    else
                                        funcName = ((Element3)name).ResolveName(context);
                                    info = CachedItem.FindByName(funcName);
                                    // A name with no cached function gets a new CachedItem created
                                    // under that name, so unknown function names still parse.
                                    if (info == null)
                                        info = CachedItem.Create(funcName);
                                    func = new ArrayAccessNode(info);
                                    break;
                                default:
                                    throw new FormulaException(ErrorCode3.InvalidFormula, string.Concat("", last.GetNodeKind()));
                            }
                            // args stays null when count is 0 or 1, so the callee receives no
                            // argument array.
                            func.SetItems(args);
                        }
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, func);
                        stack.Push(func);
                        stream.Seek(pos + 4);
                        break;

                    // Names
                    case 35:
                    case 57:
                    case 67:
                    case 89:
                    case 99:
                    case 121:
                        // The stream reads the name from the context's name table and moves past
                        // the token itself.
                        name = stream.ReadName(context.GetNameTable());
                        if (shareTokens && stack.Count > 0)
                            ShareCancelToken(stack, name);
                        stack.Push(name);
                        break;

                    // Cell and area references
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
                        // The stream parses the area against the context, and the result is
                        // wrapped in a SheetReferenceToken.
                        stack.Push(new SheetReferenceToken(stream.ReadArea(context)));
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
                        // ReadReference returns the node directly; no share check is made for
                        // references, unlike for names.
                        stack.Push(stream.ReadReference(context));
                        break;

                    default:
                        // A token the stream cannot skip ends the parse with null instead of
                        // throwing.
                        if (!stream.SkipToken())
                            return null;
                        break;
                }
            }

            return (CellValue6)stack.Pop();
        }

		/// <summary>
		/// Stack.ToArray lists the top of the stack first, so the search starts at the newest
		/// operand. The first non-null operand whose FindShared returns a match decides the link:
		/// that match's CancelToken is created if it has none, and the same token is then added to
		/// the new node. Only one link is made per call.
		/// </summary>
		private void ShareCancelToken(Stack A_0, CellValue6 A_1)
		{
			object[] operands = A_0.ToArray();
            
            for (int i = 0; i < operands.Length; ++i)
            {
                object stackOperand = operands[i];
                if (stackOperand != null)
                {
                    CellValue6 shared = ((CellValue6) stackOperand).FindShared(A_1);
                    if (shared != null)
                    {
                        CancelToken token = shared.GetCancelToken();
                        if (token == null)
                        {
                            token = new CancelToken();
                            shared.AddCancelToken(token);
                        }
                        A_1.AddCancelToken(token);
                        return;
                    }
                }
            }
		}

		public string FormatFormula(byte[] data, int offset, int length)
		{
			// Token sharing is off here, since the text output needs no CancelToken links.
			CellValue6 ptg = ParseExpression(data, offset, length, false);

			if (ptg == null)
				return null;

			StringBuilder sb = new StringBuilder();
            // The '=' prefix is written before the tree renders itself through WriteTo with the
            // parser's context.
            sb.Append('=');
            ptg.WriteTo(sb, context);

			return sb.ToString();
		}
	}
