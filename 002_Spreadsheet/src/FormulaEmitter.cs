/*
 * Parses a token stream into a FormulaExpression tree by recursive descent. EmitFormula checks the
 * first token type and runs ParseComparison, whose calls nest through the concatenation, additive,
 * multiplicative, power, percent and unary levels down to ParseOperand, so deeper levels finish
 * their sub-results before higher levels combine them. Every level hands its result to its caller
 * through the shared context field, which each level clears on entry, so a caller must read
 * context right after a call returns and before making the next one. Token handling follows one
 * pattern throughout: look at the next type with ReadInt(1), take its token with NextToken(1),
 * then pass that same type to ExpectValue. Parse errors throw Exception with a DecodeText prefix
 * followed by the offending token.
 */
using System;

internal class FormulaEmitter : ParserBase
{
    public FormulaEmitter(sprᜳ parser) : base(parser)
    {
    }

    /// <summary>
    /// Entry point. A leading type-7 token is consumed first. Any other start must be a type that
    /// an operand or sign can begin with, or the method throws before any parsing.
    /// </summary>
    public void EmitFormula()
    {
        context = null;
        int type = ReadInt(1);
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
                throw new Exception(DecodeText(14) + NextToken(1));
        }
        ParseComparison();
        // Type 1 must follow the whole expression. IsOperandEnd also accepts type 1, which is why
        // ParsePercent lets it pass without consuming it.
        ExpectValue(1);
    }

    private static string DecodeText(int key)
    {
        // Error prefixes and the joiner placed between reference parts both come from this call,
        // keyed by the integer passed in. Key 15 serves both as an error prefix and as the joiner
        // inside reference texts.
        return Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key);
    }

    private static bool IsOperandEnd(int type)
    {
        // Lists the types that may legally follow a complete operand: 1, the range 7 to 19, 23 and
        // 29. For example, 12 gives true and 20 gives false. It only tests the number, so the
        // token stays in place for the enclosing level to handle.
        return type == 1 || (type >= 7 && type <= 19) || type == 23 || type == 29;
    }

    private void ParseComparison()
    {
        // Loops while the next type is in 7 to 12. Operands and operators reach the builder in
        // source order: the operator token first, then the next concatenation-level result.
        context = null;
        FormulaExpression result = null;
        ParseConcatenation();
        result = FormulaBuilder.ᜂ(result, context);
        int type = ReadInt(1);
        while (type >= 7 && type <= 12)
        {
            FormulaExpression op = FormulaBuilder.ᜀ(NextToken(1));
            result = FormulaBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParseConcatenation();
            result = FormulaBuilder.ᜂ(result, context);
            type = ReadInt(1);
        }
        // The nested calls above keep overwriting context, so the accumulated local result is
        // copied out only after the loop ends.
        context = result;
    }

    private void ParseConcatenation()
    {
        // Same loop shape as ParseComparison, with type 13 as the only joining type and each
        // operand taken from ParseAdditive.
        context = null;
        FormulaExpression result = null;
        ParseAdditive();
        result = FormulaBuilder.ᜂ(result, context);
        int type = ReadInt(1);
        while (type == 13)
        {
            FormulaExpression op = FormulaBuilder.ᜀ(NextToken(1));
            result = FormulaBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParseAdditive();
            result = FormulaBuilder.ᜂ(result, context);
            type = ReadInt(1);
        }
        context = result;
    }

    private void ParseAdditive()
    {
        // Types 14 and 15 are treated as joiners here because a left operand has already been
        // parsed. At the start of an operand, ParseUnary takes the same types as signs.
        context = null;
        FormulaExpression result = null;
        ParseMultiplicative();
        result = FormulaBuilder.ᜂ(result, context);
        int type = ReadInt(1);
        while (type == 14 || type == 15)
        {
            FormulaExpression op = FormulaBuilder.ᜀ(NextToken(1));
            result = FormulaBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParseMultiplicative();
            result = FormulaBuilder.ᜂ(result, context);
            type = ReadInt(1);
        }
        context = result;
    }

    private void ParseMultiplicative()
    {
        // Same loop shape, joining on types 16 and 17, with each operand taken from ParsePower.
        context = null;
        FormulaExpression result = null;
        ParsePower();
        result = FormulaBuilder.ᜂ(result, context);
        int type = ReadInt(1);
        while (type == 16 || type == 17)
        {
            FormulaExpression op = FormulaBuilder.ᜀ(NextToken(1));
            result = FormulaBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParsePower();
            result = FormulaBuilder.ᜂ(result, context);
            type = ReadInt(1);
        }
        context = result;
    }

    private void ParsePower()
    {
        // Joins on type 18 only, with each operand taken from ParsePercent.
        context = null;
        FormulaExpression result = null;
        ParsePercent();
        result = FormulaBuilder.ᜂ(result, context);
        int type = ReadInt(1);
        while (type == 18)
        {
            FormulaExpression op = FormulaBuilder.ᜀ(NextToken(1));
            result = FormulaBuilder.ᜀ(result, op);
            ExpectValue(type);
            ParsePercent();
            result = FormulaBuilder.ᜂ(result, context);
            type = ReadInt(1);
        }
        context = result;
    }

    private void ParsePercent()
    {
        // Uses an if rather than a loop, so at most one type-19 suffix is taken per operand. A
        // second 19 is not consumed at this level.
        context = null;
        FormulaExpression result = null;
        ParseUnary();
        result = FormulaBuilder.ᜂ(result, context);
        int type = ReadInt(1);
        if (type == 19)
        {
            FormulaExpression op = FormulaBuilder.ᜀ(NextToken(1));
            result = FormulaBuilder.ᜀ(result, op);
            ExpectValue(19);
        }
        else if (!IsOperandEnd(type))
        {
            throw new Exception(DecodeText(3) + NextToken(1));
        }
        context = result;
    }

    private void ParseUnary()
    {
        // A sign of type 14 gets kind 35 and a sign of type 15 gets kind 36. The sign is followed
        // by ParseOperand rather than ParseUnary, so only one sign is accepted: a second sign
        // falls into ParseOperand's default branch and throws.
        context = null;
        FormulaExpression result = null;
        int type = ReadInt(1);
        switch (type)
        {
            case 14:
            case 15:
                Token sign = NextToken(1);
                int kind = 36;
                if (type == 14)
                {
                    kind = 35;
                }
                result = FormulaBuilder.ᜀ(kind, sign.ᜁ());
                ExpectValue(type);
                ParseOperand();
                // The sign item and the operand result are passed together as one array, with the
                // sign first.
                result = FormulaBuilder.ᜀ(new FormulaExpression[] { result, context });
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
                ParseOperand();
                result = context;
                break;
            default:
                throw new Exception(DecodeText(3) + NextToken(1));
        }
        context = result;
    }

    private string ReadReferencePart()
    {
        // Reads the part that follows a type-25 token in a reference. Only types 24 and 26 are
        // accepted, and the token's text is returned after its type has been passed to
        // ExpectValue.
        int type = ReadInt(1);
        if (type != 24 && type != 26)
        {
            throw new Exception(DecodeText(15) + NextToken(1));
        }
        string part = NextToken(1).ᜁ();
        ExpectValue(type);
        return part;
    }

    private void ParseOperand()
    {
        Token token;
        string text, second, third;
        bool handled;
        int following, afterName;
        FormulaExpression item, arguments;
        // Dispatches on the next type. In most branches the token text is taken first, and the
        // type after it then decides between a call, a reference joined by type 25, or a plain
        // item. A following type that is an operand end is left unconsumed for the enclosing
        // level.
        context = null;
        FormulaExpression result = null;
        int type = ReadInt(1);
        switch (type)
        {
            case 4:
            case 5:
                token = NextToken(1);
                item = FormulaBuilder.ᜀ(token);
                result = FormulaBuilder.ᜂ(result, item);
                ExpectValue(type);
                following = ReadInt(1);
                // A type 22 straight after a type 4 or 5 token forms a call. Arguments are parsed
                // between 22 and 23, then paired with a kind 37 item built from the same token
                // text, which replaces the single-token result built above.
                if (following == 22)
                {
                    ExpectValue(22);
                    ParseArguments();
                    arguments = context;
                    ExpectValue(23);
                    item = FormulaBuilder.ᜀ(37, token.ᜁ());
                    result = FormulaBuilder.ᜀ(new FormulaExpression[] { item, arguments });
                }
                else if (!IsOperandEnd(following))
                {
                    throw new Exception(DecodeText(15) + NextToken(1));
                }
                break;
            case 20:
            case 21:
                item = FormulaBuilder.ᜀ(NextToken(1));
                result = FormulaBuilder.ᜂ(result, item);
                ExpectValue(type);
                break;
            case 22:
                // A parenthesised expression restarts at ParseComparison, so any operator may
                // appear inside it. The closing 23 is required.
                ExpectValue(type);
                ParseComparison();
                result = FormulaBuilder.ᜂ(result, context);
                ExpectValue(23);
                break;
            case 24:
                token = NextToken(1);
                result = FormulaBuilder.ᜀ(token);
                text = token.ᜁ();
                ExpectValue(type);
                following = ReadInt(1);
                // A type 24, then 25, then a 24 or 26 part yields a kind 6 item. Its text is the
                // two parts joined by DecodeText(15): parts X and Y give X, the joiner, then Y.
                if (following == 25)
                {
                    ExpectValue(25);
                    second = ReadReferencePart();
                    result = FormulaBuilder.ᜀ(6, text + DecodeText(15) + second);
                }
                else if (!IsOperandEnd(following))
                {
                    throw new Exception(DecodeText(15) + NextToken(1));
                }
                break;
            case 26:
                token = NextToken(1);
                text = token.ᜁ();
                ExpectValue(type);
                following = ReadInt(1);
                // A type-26 name has three ways to continue: 22 makes a call, 25 makes a kind 6
                // reference, and an operand end makes a plain kind 38 item.
                if (following == 22)
                {
                    ExpectValue(22);
                    ParseArguments();
                    arguments = context;
                    ExpectValue(23);
                    item = FormulaBuilder.ᜀ(37, token.ᜁ());
                    result = FormulaBuilder.ᜀ(new FormulaExpression[] { item, arguments });
                }
                else if (following == 25)
                {
                    ExpectValue(25);
                    second = ReadReferencePart();
                    item = FormulaBuilder.ᜀ(6, text + DecodeText(15) + second);
                    result = FormulaBuilder.ᜂ(result, item);
                }
                else if (IsOperandEnd(following))
                {
                    item = FormulaBuilder.ᜀ(38, text);
                    result = FormulaBuilder.ᜂ(result, item);
                }
                else
                {
                    throw new Exception(DecodeText(15) + NextToken(1));
                }
                break;
            case 27:
                // The type-27 text acts as a prefix and must be followed by 24, 26 or 28. Every
                // part is joined with DecodeText(15), so after a 24 the kind 6 text holds three
                // parts and two joiners.
                text = NextToken(1).ᜁ();
                ExpectValue(type);
                following = ReadInt(1);
                switch (following)
                {
                    case 24:
                        second = NextToken(1).ᜁ();
                        ExpectValue(24);
                        // After a type-24 part, 25 is passed straight to ExpectValue with no
                        // lookahead test.
                        ExpectValue(25);
                        third = ReadReferencePart();
                        item = FormulaBuilder.ᜀ(6, text + DecodeText(15) + second + DecodeText(15) + third);
                        result = FormulaBuilder.ᜂ(result, item);
                        break;
                    case 26:
                        second = NextToken(1).ᜁ();
                        ExpectValue(26);
                        afterName = ReadInt(1);
                        if (afterName == 25)
                        {
                            ExpectValue(25);
                            third = ReadReferencePart();
                            item = FormulaBuilder.ᜀ(6, text + DecodeText(15) + second + DecodeText(15) + third);
                        }
                        else if (IsOperandEnd(afterName))
                        {
                            item = FormulaBuilder.ᜀ(38, text + DecodeText(15) + second);
                        }
                        else
                        {
                            throw new Exception(DecodeText(15) + NextToken(1));
                        }
                        result = FormulaBuilder.ᜂ(result, item);
                        break;
                    case 28:
                        second = NextToken(1).ᜁ();
                        ExpectValue(28);
                        // A type-28 part after the prefix yields a kind 6 item from two parts,
                        // with no ReadReferencePart call.
                        item = FormulaBuilder.ᜀ(6, text + DecodeText(15) + second);
                        result = FormulaBuilder.ᜂ(result, item);
                        break;
                    default:
                        throw new Exception(DecodeText(15) + NextToken(1));
                }
                break;
            case 28:
                // Unlike case 27, the type-28 text is joined to the following part with no
                // DecodeText(15) between them. The joiner appears only before a part read by
                // ReadReferencePart.
                text = NextToken(1).ᜁ();
                ExpectValue(type);
                // handled is set only by the 24 and 28 branches. When it stays false, as in the
                // default branch where an operand end follows, a kind 38 item is built below from
                // the type-28 text alone.
                handled = false;
                following = ReadInt(1);
                switch (following)
                {
                    case 24:
                        second = NextToken(1).ᜁ();
                        ExpectValue(24);
                        ExpectValue(25);
                        third = ReadReferencePart();
                        item = FormulaBuilder.ᜀ(6, text + second + DecodeText(15) + third);
                        result = FormulaBuilder.ᜂ(result, item);
                        handled = true;
                        break;
                    case 26:
                        second = NextToken(1).ᜁ();
                        ExpectValue(26);
                        afterName = ReadInt(1);
                        if (afterName == 25)
                        {
                            ExpectValue(25);
                            third = ReadReferencePart();
                            item = FormulaBuilder.ᜀ(6, text + second + DecodeText(15) + third);
                        }
                        else if (IsOperandEnd(afterName))
                        {
                            item = FormulaBuilder.ᜀ(38, text + second);
                        }
                        else
                        {
                            throw new Exception(DecodeText(15) + NextToken(1));
                        }
                        result = FormulaBuilder.ᜂ(result, item);
                        break;
                    case 28:
                        second = NextToken(1).ᜁ();
                        ExpectValue(28);
                        item = FormulaBuilder.ᜀ(38, text + second);
                        result = FormulaBuilder.ᜂ(result, item);
                        handled = true;
                        break;
                    default:
                        if (!IsOperandEnd(following))
                        {
                            throw new Exception(DecodeText(15) + NextToken(1));
                        }
                        break;
                }
                if (!handled)
                {
                    item = FormulaBuilder.ᜀ(38, text);
                    result = FormulaBuilder.ᜂ(result, item);
                }
                break;
            case 39:
                // An array literal sits between 39 and 40. ParseArray only peeks at the 40, so the
                // ExpectValue after it takes that token.
                ExpectValue(39);
                ParseArray();
                result = FormulaBuilder.ᜂ(result, context);
                ExpectValue(40);
                break;
            default:
                throw new Exception(DecodeText(15) + NextToken(1));
        }
        context = result;
    }

    private void ParseArguments()
    {
        // An immediate 23 means an empty argument list and leaves context null. The caller
        // consumes the 23 in either case.
        context = null;
        FormulaExpression result = null;
        int type = ReadInt(1);
        switch (type)
        {
            case 23:
                context = result;
                return;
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
                // Any start that cannot begin an argument or close the list throws with the
                // DecodeText(0) prefix.
                throw new Exception(DecodeText(0) + NextToken(1));
        }
        // Each argument is a full comparison-level expression, and arguments are separated by type
        // 29. The first argument and the later ones go to different FormulaBuilder calls.
        ParseComparison();
        result = FormulaBuilder.ᜂ(result, context);
        while (ReadInt(1) == 29)
        {
            ExpectValue(29);
            ParseComparison();
            result = FormulaBuilder.ᜁ(result, context);
        }
        context = result;
    }

    private void ParseArray()
    {
        // A kind 42 item opens each row. Plain elements of type 4, 5, 20, 21 or 24 use their own
        // token type as the builder kind. For example, elements a 29 b 41 c 40 put a and b in the
        // first row, then open a second row for c.
        FormulaExpression row = FormulaBuilder.ᜀ(42, "");
        context = FormulaBuilder.ᜀ((FormulaExpression)null, row);
        FormulaExpression item = null;
        Token token = null;
        bool done = false;
        while (!done)
        {
            int type = ReadInt(1);
            switch (type)
            {
                case 4:
                case 5:
                case 20:
                case 21:
                case 24:
                    token = NextToken(1);
                    item = FormulaBuilder.ᜀ(type, token.ᜁ());
                    row = FormulaBuilder.ᜂ(row, item);
                    ExpectValue(type);
                    break;
                case 14:
                case 15:
                    token = NextToken(1);
                    int kind = 36;
                    if (type == 14)
                    {
                        kind = 35;
                    }
                    item = FormulaBuilder.ᜀ(kind, token.ᜁ());
                    ExpectValue(type);
                    int valueType = ReadInt(1);
                    // A signed element must be a type 20 or 24 value. Anything else after the sign
                    // is refused with DecodeText(17).
                    if (valueType != 20 && valueType != 24)
                    {
                        throw new Exception(DecodeText(17) + NextToken(1));
                    }
                    token = NextToken(1);
                    FormulaExpression value = FormulaBuilder.ᜀ(valueType, token.ᜁ());
                    item = FormulaBuilder.ᜀ(new FormulaExpression[] { item, value });
                    row = FormulaBuilder.ᜂ(row, item);
                    ExpectValue(valueType);
                    break;
                default:
                    throw new Exception(DecodeText(17) + NextToken(1));
            }
            // After each element, 29 continues the current row, 41 opens a new kind 42 row, and 40
            // ends the loop without being consumed.
            int separator = ReadInt(1);
            switch (separator)
            {
                case 29:
                    ExpectValue(29);
                    break;
                case 40:
                    done = true;
                    break;
                case 41:
                    ExpectValue(41);
                    row = FormulaBuilder.ᜀ(42, "");
                    context = FormulaBuilder.ᜁ(context, row);
                    break;
                default:
                    throw new Exception(DecodeText(17) + NextToken(1));
            }
        }
        // A further kind 42 item is paired with all the rows collected in context to form the
        // final result.
        row = FormulaBuilder.ᜀ(42, "");
        this.context = FormulaBuilder.ᜀ(new FormulaExpression[] { row, context });
    }
}
