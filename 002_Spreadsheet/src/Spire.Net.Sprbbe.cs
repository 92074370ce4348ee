/*
 * Parses a formula's token stream by recursive descent into a tree of CellContext nodes, built
 * through ExpressionBuilder calls. Parse is the entry point and descends through one method per
 * binding level: comparison, the kind-13 chain, ParseAdditive, ParseMultiplicative, ParsePower, a
 * single postfix kind 19, an optional leading sign, then ParsePrimary, so later levels bind
 * tighter. Every method peeks at the next token kind with GetValue(1), reads its text through
 * GetCell(1), and consumes it with ExpectValue. Results pass between methods only through the
 * shared context field: each method clears it on entry and stores its node there on exit, so a
 * caller must read it straight after the call. Any unexpected token kind throws an Exception whose
 * message is built from the current lookahead.
 */
using System;

/// <summary>
/// Declares no fields of its own; the token cursor and the context field it works through come from
/// CellAccessor.
/// </summary>
internal class FormulaParser : CellAccessor
{
    public FormulaParser(FormulaText formula) : base(formula)
    {
    }

    /// <summary>
    /// A formula may begin with one kind-7 token, which is consumed and skipped. Otherwise the
    /// first token must be one that can start an operand. This is the same set ParseArguments
    /// accepts for a non-empty list. After the expression, ExpectValue(1) is applied to whatever
    /// token remains.
    /// </summary>
    public void Parse()
    {
        context = null;
        int type = GetValue(1);
        switch (type)
        {
            case 7:
                ExpectValue(7);
                break;

            case 4:
            case 5:
            case 14:
            case 15:
            case 20:
            case 21:
            case 22:
            case 24:
            case 26:
            case 27:
            case 28:
            case 39:
                break;

            default:
                // Kinds such as 16 to 19 or 23 cannot start a formula and land here.
                throw new Exception("" + GetCell(1));
        }
        ParseComparison();
        ExpectValue(1);
    }

    /// <summary>
    /// The loosest level. Operands come from ParseConcatenation, and the loop gathers any run of
    /// operator tokens of kinds 7 to 12.
    /// </summary>
    private void ParseComparison()
    {
        context = null;
        CellContext result = null;
        ParseConcatenation();
        result = ExpressionBuilder.ᜂ(result, context);
        int type = GetValue(1);
        // A chain such as operand, kind 7, operand, kind 12, operand is consumed in one loop in
        // token order. Each operator node goes to ExpressionBuilder.ᜀ with the running result
        // before its right operand goes to ᜂ.
        while (type >= 7 && type <= 12)
        {
            CellContext op = ExpressionBuilder.ᜀ(GetCell(1));
            result = ExpressionBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParseConcatenation();
            result = ExpressionBuilder.ᜂ(result, context);
            type = GetValue(1);
        }
        context = result;
    }

    /// <summary>
    /// Same loop shape as ParseComparison, but only kind 13 continues the chain. Its operands come
    /// from ParseAdditive, so they bind tighter than kind 13.
    /// </summary>
    private void ParseConcatenation()
    {
        context = null;
        CellContext result = null;
        ParseAdditive();
        result = ExpressionBuilder.ᜂ(result, context);
        int type = GetValue(1);
        while (type == 13)
        {
            CellContext op = ExpressionBuilder.ᜀ(GetCell(1));
            result = ExpressionBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParseAdditive();
            result = ExpressionBuilder.ᜂ(result, context);
            type = GetValue(1);
        }
        context = result;
    }

    /// <summary>
    /// Kinds 14 and 15 are read here as binary operators between ParseMultiplicative operands. A
    /// kind 14 or 15 at the start of an operand is instead taken by ParseUnary as a sign.
    /// </summary>
    private void ParseAdditive()
    {
        context = null;
        CellContext result = null;
        ParseMultiplicative();
        result = ExpressionBuilder.ᜂ(result, context);
        int type = GetValue(1);
        while (type == 14 || type == 15)
        {
            CellContext op = ExpressionBuilder.ᜀ(GetCell(1));
            result = ExpressionBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParseMultiplicative();
            result = ExpressionBuilder.ᜂ(result, context);
            type = GetValue(1);
        }
        context = result;
    }

    /// <summary>
    /// Kinds 16 and 17 chain ParsePower operands with the same operator-then-operand pattern as the
    /// levels above.
    /// </summary>
    private void ParseMultiplicative()
    {
        context = null;
        CellContext result = null;
        ParsePower();
        result = ExpressionBuilder.ᜂ(result, context);
        int type = GetValue(1);
        while (type == 16 || type == 17)
        {
            CellContext op = ExpressionBuilder.ᜀ(GetCell(1));
            result = ExpressionBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParsePower();
            result = ExpressionBuilder.ᜂ(result, context);
            type = GetValue(1);
        }
        context = result;
    }

    /// <summary>
    /// Kind 18 chains ParsePercent operands. It is a loop like the other levels, so several kind-18
    /// operators are taken in token order.
    /// </summary>
    private void ParsePower()
    {
        context = null;
        CellContext result = null;
        ParsePercent();
        result = ExpressionBuilder.ᜂ(result, context);
        int type = GetValue(1);
        while (type == 18)
        {
            CellContext op = ExpressionBuilder.ᜀ(GetCell(1));
            result = ExpressionBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParsePercent();
            result = ExpressionBuilder.ᜂ(result, context);
            type = GetValue(1);
        }
        context = result;
    }

    /// <summary>
    /// Accepts at most one kind-19 token after an operand, because this is an if rather than a
    /// loop. A second kind 19 is left for the callers, and none of their loops consumes it.
    /// </summary>
    private void ParsePercent()
    {
        context = null;
        CellContext result = null;
        ParseUnary();
        result = ExpressionBuilder.ᜂ(result, context);
        int type = GetValue(1);
        if (type == 19)
        {
            CellContext op = ExpressionBuilder.ᜀ(GetCell(1));
            result = ExpressionBuilder.ᜀ(result, op);
            ExpectValue(19);
        }
        else if (!IsOperandEnd(type))
        {
            throw new Exception("" + GetCell(1));
        }
        context = result;
    }

    /// <summary>
    /// Allows at most one sign. After kind 14 or 15 this calls ParsePrimary, not itself, so a
    /// second sign reaches ParsePrimary's default case and throws.
    /// </summary>
    private void ParseUnary()
    {
        context = null;
        CellContext result = null;
        int type = GetValue(1);
        switch (type)
        {
            case 14:
            case 15:
                CellValue sign = GetCell(1);
                // Kind 14 maps to node kind 35 and kind 15 to 36. For example, a kind-15 token
                // followed by a kind-20 token yields a kind-36 node. That node is paired with the
                // operand's node in one array passed to ExpressionBuilder.ᜀ.
                int kind = type == 14 ? 35 : 36;
                result = ExpressionBuilder.ᜀ(kind, sign.ᜁ());
                ExpectValue(type);
                ParsePrimary();
                // Here context is the node ParsePrimary just stored. It is read before any other
                // parse call can clear it.
                result = ExpressionBuilder.ᜀ(new CellContext[] { result, context });
                break;

            case 4:
            case 5:
            case 20:
            case 21:
            case 22:
            case 24:
            case 26:
            case 27:
            case 28:
            case 39:
                ParsePrimary();
                result = context;
                break;

            default:
                throw new Exception("" + GetCell(1));
        }
        context = result;
    }

    /// <summary>
    /// Each case handles one leading token kind. For kinds 4, 5, 24, 26, 27 and 28 it peeks at the
    /// following token to choose between a call, a range and a plain reference. Where no
    /// continuation applies, kinds 4, 5, 24, 26 and 28 require IsOperandEnd to hold, while kind 27
    /// must always continue.
    /// </summary>
    private void ParsePrimary()
    {
        context = null;
        CellContext result = null;
        CellContext node;
        CellContext arguments;
        CellValue token;
        string first;
        string second;
        string third;
        bool handled;
        bool isRange;
        int next;
        int type = GetValue(1);
        switch (type)
        {
            case 4:
            case 5:
                token = GetCell(1);
                node = ExpressionBuilder.ᜀ(token);
                result = ExpressionBuilder.ᜂ(result, node);
                ExpectValue(type);
                next = GetValue(1);
                // A following kind 22 makes this a call. Arguments are parsed up to a kind-23
                // token, and the result is replaced by a kind-37 node from the name's text, paired
                // with the argument list.
                if (next == 22)
                {
                    ExpectValue(22);
                    ParseArguments();
                    // Captured into a local because context is shared, and later parse calls
                    // overwrite it.
                    arguments = context;
                    ExpectValue(23);
                    node = ExpressionBuilder.ᜀ(37, token.ᜁ());
                    result = ExpressionBuilder.ᜀ(new CellContext[] { node, arguments });
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception("" + GetCell(1));
                }
                break;

            case 20:
            case 21:
                node = ExpressionBuilder.ᜀ(GetCell(1));
                result = ExpressionBuilder.ᜂ(result, node);
                ExpectValue(type);
                break;

            // A parenthesised sub-expression restarts at the loosest level, ParseComparison, so
            // any operator may appear inside before the closing kind 23.
            case 22:
                ExpectValue(type);
                ParseComparison();
                result = ExpressionBuilder.ᜂ(result, context);
                ExpectValue(23);
                break;

            case 24:
                token = GetCell(1);
                result = ExpressionBuilder.ᜀ(token);
                first = token.ᜁ();
                ExpectValue(type);
                next = GetValue(1);
                // A kind-25 token after the kind-24 token forms a range. The first text and the
                // text from ReadRangeEnd are joined into one kind-6 node, which replaces the
                // single-token node.
                if (next == 25)
                {
                    ExpectValue(25);
                    second = ReadRangeEnd();
                    result = ExpressionBuilder.ᜀ(6, first + "" + second);
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception("" + GetCell(1));
                }
                break;

            case 26:
                token = GetCell(1);
                first = token.ᜁ();
                ExpectValue(type);
                handled = false;
                next = GetValue(1);
                // Three outcomes: a call as in kinds 4 and 5, a kind-6 range, or a bare reference
                // handled below. Any other non-ending token throws.
                if (next == 22)
                {
                    ExpectValue(22);
                    ParseArguments();
                    arguments = context;
                    ExpectValue(23);
                    node = ExpressionBuilder.ᜀ(37, token.ᜁ());
                    result = ExpressionBuilder.ᜀ(new CellContext[] { node, arguments });
                    handled = true;
                }
                else if (next == 25)
                {
                    ExpectValue(25);
                    second = ReadRangeEnd();
                    node = ExpressionBuilder.ᜀ(6, first + "" + second);
                    result = ExpressionBuilder.ᜂ(result, node);
                    handled = true;
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception("" + GetCell(1));
                }
                // Reached only when neither a call nor a range followed, so the bare token becomes
                // a kind-38 node.
                if (!handled)
                {
                    node = ExpressionBuilder.ᜀ(38, first);
                    result = ExpressionBuilder.ᜂ(result, node);
                }
                break;

            // Kind 27 cannot stand alone. It must be followed by kind 24, 26 or 28, otherwise the
            // final else throws.
            case 27:
                first = GetCell(1).ᜁ();
                ExpectValue(type);
                next = GetValue(1);
                // Kind 24 here must be followed by kind 25 and a range end, giving a three-part
                // kind-6 node.
                if (next == 24)
                {
                    second = GetCell(1).ᜁ();
                    ExpectValue(24);
                    ExpectValue(25);
                    third = ReadRangeEnd();
                    node = ExpressionBuilder.ᜀ(6, first + "" + second + "" + third);
                    result = ExpressionBuilder.ᜂ(result, node);
                }
                else if (next == 26)
                {
                    second = GetCell(1).ᜁ();
                    ExpectValue(26);
                    next = GetValue(1);
                    if (next == 25)
                    {
                        ExpectValue(25);
                        third = ReadRangeEnd();
                        node = ExpressionBuilder.ᜀ(6, first + "" + second + "" + third);
                    }
                    else if (IsOperandEnd(next))
                    {
                        node = ExpressionBuilder.ᜀ(38, first + "" + second);
                    }
                    else
                    {
                        throw new Exception("" + GetCell(1));
                    }
                    result = ExpressionBuilder.ᜂ(result, node);
                }
                else if (next == 28)
                {
                    second = GetCell(1).ᜁ();
                    ExpectValue(28);
                    node = ExpressionBuilder.ᜀ(6, first + "" + second);
                    result = ExpressionBuilder.ᜂ(result, node);
                }
                else
                {
                    throw new Exception("" + GetCell(1));
                }
                break;

            // Unlike kind 27, kind 28 may stand alone. The handled flag is set only on the kind-24
            // branch, so the kind-38 node for the first text alone is also passed to ᜂ after the
            // kind-26 branch and when the operand simply ends.
            case 28:
                first = GetCell(1).ᜁ();
                ExpectValue(type);
                handled = false;
                next = GetValue(1);
                if (next == 24)
                {
                    second = GetCell(1).ᜁ();
                    ExpectValue(24);
                    ExpectValue(25);
                    third = ReadRangeEnd();
                    node = ExpressionBuilder.ᜀ(6, first + second + "" + third);
                    result = ExpressionBuilder.ᜂ(result, node);
                    handled = true;
                }
                else if (next == 26)
                {
                    second = GetCell(1).ᜁ();
                    ExpectValue(26);
                    isRange = false;
                    next = GetValue(1);
                    if (next == 25)
                    {
                        ExpectValue(25);
                        third = ReadRangeEnd();
                        node = ExpressionBuilder.ᜀ(6, first + second + "" + third);
                        result = ExpressionBuilder.ᜂ(result, node);
                        isRange = true;
                    }
                    else if (!IsOperandEnd(next))
                    {
                        throw new Exception("" + GetCell(1));
                    }
                    if (!isRange)
                    {
                        node = ExpressionBuilder.ᜀ(38, first + second);
                        result = ExpressionBuilder.ᜂ(result, node);
                    }
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception("" + GetCell(1));
                }
                if (!handled)
                {
                    node = ExpressionBuilder.ᜀ(38, first);
                    result = ExpressionBuilder.ᜂ(result, node);
                }
                break;

            case 39:
                ExpectValue(39);
                ParseArray();
                result = ExpressionBuilder.ᜂ(result, context);
                ExpectValue(40);
                break;

            default:
                throw new Exception("" + GetCell(1));
        }
        context = result;
    }

    /// <summary>
    /// Only kinds 24 and 26 may close a range. The token's text is read through GetCell(1) before
    /// ExpectValue moves past it.
    /// </summary>
    private string ReadRangeEnd()
    {
        int type = GetValue(1);
        if (type != 24 && type != 26)
        {
            throw new Exception("" + GetCell(1));
        }
        string text = GetCell(1).ᜁ();
        ExpectValue(type);
        return text;
    }

    /// <summary>
    /// Kinds 7 to 19 are the operators the level methods consume. Kind 23 is the closer that
    /// ParsePrimary expects, kind 29 is the argument separator, and kind 1 is what Parse requires
    /// last. Kinds 40 and 41 are absent because array elements never go through ParsePrimary's
    /// checks.
    /// </summary>
    private static bool IsOperandEnd(int type)
    {
        return type == 1 || (type >= 7 && type <= 19) || type == 23 || type == 29;
    }

    /// <summary>
    /// An immediate kind 23 yields an empty list, leaving context null, and the 23 itself is left
    /// for the caller's ExpectValue(23). The first argument goes to ExpressionBuilder.ᜂ, and each
    /// one after a kind-29 separator goes to ᜁ.
    /// </summary>
    private void ParseArguments()
    {
        context = null;
        CellContext result = null;
        int type = GetValue(1);
        switch (type)
        {
            case 23:
                break;

            case 4:
            case 5:
            case 14:
            case 15:
            case 20:
            case 21:
            case 22:
            case 24:
            case 26:
            case 27:
            case 28:
            case 39:
                ParseComparison();
                result = ExpressionBuilder.ᜂ(result, context);
                // For tokens 20, 29, 20, 23, two arguments are parsed and the loop stops at the 23
                // without consuming it.
                while (GetValue(1) == 29)
                {
                    ExpectValue(29);
                    ParseComparison();
                    result = ExpressionBuilder.ᜁ(result, context);
                }
                break;

            default:
                throw new Exception("" + GetCell(1));
        }
        context = result;
    }

    /// <summary>
    /// Builds rows of literal elements. Unlike the other methods, it does not clear context on
    /// entry; it seeds context with a first kind-42 row node.
    /// </summary>
    private void ParseArray()
    {
        CellContext row = ExpressionBuilder.ᜀ(42, "");
        context = ExpressionBuilder.ᜀ((CellContext)null, row);
        CellContext element = null;
        CellValue token = null;
        bool finished = false;
        while (!finished)
        {
            int type = GetValue(1);
            switch (type)
            {
                // Only single tokens of these kinds are allowed as elements. References, calls and
                // nested expressions hit the default case.
                case 4:
                case 5:
                case 20:
                case 21:
                case 24:
                    token = GetCell(1);
                    element = ExpressionBuilder.ᜀ(type, token.ᜁ());
                    row = ExpressionBuilder.ᜂ(row, element);
                    ExpectValue(type);
                    break;

                // A sign must be followed directly by a kind-20 or kind-24 token, and the pair is
                // grouped into one element.
                case 14:
                case 15:
                    token = GetCell(1);
                    int kind = type == 14 ? 35 : 36;
                    element = ExpressionBuilder.ᜀ(kind, token.ᜁ());
                    ExpectValue(type);
                    int valueType = GetValue(1);
                    if (valueType != 20 && valueType != 24)
                    {
                        throw new Exception("" + GetCell(1));
                    }
                    token = GetCell(1);
                    CellContext number = ExpressionBuilder.ᜀ(valueType, token.ᜁ());
                    element = ExpressionBuilder.ᜀ(new CellContext[] { element, number });
                    row = ExpressionBuilder.ᜂ(row, element);
                    ExpectValue(valueType);
                    break;

                default:
                    throw new Exception("" + GetCell(1));
            }

            // Kind 29 continues the row, kind 41 opens a new row appended to context, and kind 40
            // stops without being consumed, so ParsePrimary's ExpectValue(40) handles it. An
            // element is required at the top of each pass, so an empty array or a separator just
            // before 40 throws. Example: 20, 29, 20, 41, 20, 40 gives two elements in the first
            // row and one in the second.
            int separator = GetValue(1);
            if (separator == 29)
            {
                ExpectValue(separator);
            }
            else if (separator == 40)
            {
                finished = true;
            }
            else if (separator == 41)
            {
                ExpectValue(separator);
                row = ExpressionBuilder.ᜀ(42, "");
                context = ExpressionBuilder.ᜁ(context, row);
            }
            else
            {
                throw new Exception("" + GetCell(1));
            }
        }
        // A final kind-42 node is placed ahead of the collected rows in one array, and that array
        // becomes the array literal's node.
        row = ExpressionBuilder.ᜀ(42, "");
        context = ExpressionBuilder.ᜀ(new CellContext[] { row, context });
    }
}
