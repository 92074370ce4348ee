/*
 * Turns a stream of integer token kinds into a FormulaNode tree by recursive descent. Each Parse
 * method handles one binding level and calls the next, tighter level for its operands:
 * ParseExpression, ParseConcatenation, ParseAdditive, ParseMultiplicative, ParsePower,
 * ParsePostfix, ParseUnary, then ParsePrimary. The methods pass results through the shared
 * CellFormat property: each clears it, calls its sub-parser, and must read CellFormat before the
 * next call overwrites it. Every step looks at the kind from ConvertIndex(1) and then passes the
 * same kind to VerifyIndex before looking again. ParseFormula is the entry point and requires kind
 * 1 once the expression is done.
 */
using System;
using Spire.Spreadsheet.Forms;

/// <summary>
/// Parser over the tokenizer handed to the base class; nodes are built only through the static
/// FormulaNodeFactory calls.
/// </summary>
internal class FormulaParser : CheckedCellBase
{
    public FormulaParser(FormulaTokenizer A_0) : base(A_0) {}

    /// <summary>
    /// True for the kinds that may legally follow a finished operand: 1, which ParseFormula
    /// requires at the end; the binary and postfix operator kinds 7–19 used by the loops below; 23,
    /// which closes groups and argument lists; and 29, which separates arguments. Operand branches
    /// call this to reject any other follower early.
    /// </summary>
    private static bool IsOperandEnd(int token)
    {
        return token == 1 || (token >= 7 && token <= 19) || token == 23 || token == 29;
    }

    /// <summary>
    /// The first token must be 7, which is consumed here, or one of the kinds that can begin an
    /// operand. Any other kind throws with the offending value appended to the message.
    /// </summary>
    public void ParseFormula()
    {
        CellFormat = null;
        int token = ConvertIndex(1);
        switch (token)
        {
            case 7:
                VerifyIndex(7);
                break;
            case 4: case 5: case 14: case 15: case 20: case 21: case 22:
            case 24: case 26: case 27: case 28: case 39:
                break;
            default:
                throw new Exception(HeaderClickEventHandler.b("", 1) + GetValue(1));
        }
        // After the operand-start check, the whole formula is parsed at the loosest level,
        // ParseExpression.
        ParseExpression();
        // Requires kind 1 after the expression, so leftover tokens that no level accepted end up
        // here.
        VerifyIndex(1);
    }

    /// <summary>
    /// Loosest level, looping over operator kinds 7 to 12. Operands are gathered from left to
    /// right: the first operand is joined in, then each operator node is attached before its right
    /// operand is joined in.
    /// </summary>
    private void ParseExpression()
    {
        CellFormat = null;
        FormulaNode node = null;
        ParseConcatenation();
        node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
        int token = ConvertIndex(1);
        // The loop depends on VerifyIndex moving past the operator; otherwise ConvertIndex(1)
        // would return the same kind again.
        while (token >= 7 && token <= 12)
        {
            FormulaNode operatorNode = FormulaNodeFactory.CreateNode(GetValue(1));
            node = FormulaNodeFactory.AttachNode(node, operatorNode);
            VerifyIndex(token);
            ParseConcatenation();
            node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
            token = ConvertIndex(1);
        }
        CellFormat = node;
    }

    /// <summary>
    /// Same loop shape as ParseExpression, but only for kind 13, with ParseAdditive operands, so 13
    /// binds tighter than kinds 7 to 12.
    /// </summary>
    private void ParseConcatenation()
    {
        CellFormat = null;
        FormulaNode node = null;
        ParseAdditive();
        node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
        int token = ConvertIndex(1);
        while (token == 13)
        {
            FormulaNode operatorNode = FormulaNodeFactory.CreateNode(GetValue(1));
            node = FormulaNodeFactory.AttachNode(node, operatorNode);
            VerifyIndex(token);
            ParseAdditive();
            node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
            token = ConvertIndex(1);
        }
        CellFormat = node;
    }

    /// <summary>
    /// Loops over kinds 14 and 15. For `a 14 b 16 c`, b 16 c is parsed whole by ParseMultiplicative
    /// before the loop here sees 14 again, so 16 groups first.
    /// </summary>
    private void ParseAdditive()
    {
        CellFormat = null;
        FormulaNode node = null;
        ParseMultiplicative();
        node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
        int token = ConvertIndex(1);
        while (token == 14 || token == 15)
        {
            FormulaNode operatorNode = FormulaNodeFactory.CreateNode(GetValue(1));
            node = FormulaNodeFactory.AttachNode(node, operatorNode);
            VerifyIndex(token);
            ParseMultiplicative();
            node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
            token = ConvertIndex(1);
        }
        CellFormat = node;
    }

    /// <summary>
    /// Loops over kinds 16 and 17, taking ParsePower results as operands.
    /// </summary>
    private void ParseMultiplicative()
    {
        CellFormat = null;
        FormulaNode node = null;
        ParsePower();
        node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
        int token = ConvertIndex(1);
        while (token == 16 || token == 17)
        {
            FormulaNode operatorNode = FormulaNodeFactory.CreateNode(GetValue(1));
            node = FormulaNodeFactory.AttachNode(node, operatorNode);
            VerifyIndex(token);
            ParsePower();
            node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
            token = ConvertIndex(1);
        }
        CellFormat = node;
    }

    /// <summary>
    /// Loops over kind 18. Its operands come from ParsePostfix, so a sign attached in ParseUnary is
    /// grouped with its operand before 18 applies: `15 2 18 2` becomes the signed 2, then 18 2.
    /// </summary>
    private void ParsePower()
    {
        CellFormat = null;
        FormulaNode node = null;
        ParsePostfix();
        node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
        int token = ConvertIndex(1);
        while (token == 18)
        {
            FormulaNode operatorNode = FormulaNodeFactory.CreateNode(GetValue(1));
            node = FormulaNodeFactory.AttachNode(node, operatorNode);
            VerifyIndex(token);
            ParsePostfix();
            node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
            token = ConvertIndex(1);
        }
        CellFormat = node;
    }

    /// <summary>
    /// Accepts at most one trailing 19. If no 19 follows, the next kind must be an operand end, so
    /// stray tokens after an operand are reported here rather than by an outer level.
    /// </summary>
    private void ParsePostfix()
    {
        CellFormat = null;
        FormulaNode node = null;
        ParseUnary();
        node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
        int token = ConvertIndex(1);
        if (token == 19)
        {
            FormulaNode operatorNode = FormulaNodeFactory.CreateNode(GetValue(1));
            node = FormulaNodeFactory.AttachNode(node, operatorNode);
            VerifyIndex(19);
        }
        else if (!IsOperandEnd(token))
        {
            throw new Exception(HeaderClickEventHandler.b("", 6) + GetValue(1));
        }
        CellFormat = node;
    }

    /// <summary>
    /// Handles a single leading 14 or 15. The operand is parsed with ParsePrimary, not recursively
    /// with ParseUnary, so two signs in a row reach ParsePrimary's default and throw.
    /// </summary>
    private void ParseUnary()
    {
        CellFormat = null;
        FormulaNode node = null;
        int token = ConvertIndex(1);
        switch (token)
        {
            case 14:
            case 15:
                LabeledValue sign = GetValue(1);
                int kind = 36;
                if (token == 14)
                {
                    kind = 35;
                }
                // The sign becomes a named node of kind 35 for token 14 and 36 for token 15,
                // labeled with the sign token's own label, and is then chained ahead of its
                // operand.
                node = FormulaNodeFactory.CreateNamedNode(kind, sign.GetLabel());
                VerifyIndex(token);
                ParsePrimary();
                node = FormulaNodeFactory.CreateChain(new FormulaNode[] { node, CellFormat });
                break;
            // These are the same start kinds ParsePrimary accepts. The result is passed through
            // unchanged, with no sign node.
            case 4: case 5: case 20: case 21: case 22: case 24:
            case 26: case 27: case 28: case 39:
                ParsePrimary();
                node = CellFormat;
                break;
            default:
                throw new Exception(HeaderClickEventHandler.b("", 16) + GetValue(1));
        }
        CellFormat = node;
    }

    /// <summary>
    /// Parses one operand: a literal, call, reference or range, parenthesized expression or array
    /// constant. On success it leaves the built node in CellFormat, and any unexpected kind throws.
    /// </summary>
    private void ParsePrimary()
    {
        CellFormat = null;
        FormulaNode node = null;
        FormulaNode part;
        LabeledValue value;
        string first;
        string second;
        string third;
        bool done;
        int next;
        int token = ConvertIndex(1);
        switch (token)
        {
            // Kinds 4 and 5 are leaves on their own. When followed by 22, they instead become a
            // kind 37 node labeled with the same text, chained to the argument list, and the leaf
            // built first is dropped.
            case 4:
            case 5:
                value = GetValue(1);
                part = FormulaNodeFactory.CreateNode(value);
                node = FormulaNodeFactory.JoinAsChild(node, part);
                VerifyIndex(token);
                next = ConvertIndex(1);
                if (next == 22)
                {
                    VerifyIndex(22);
                    ParseArguments();
                    // Saved right after ParseArguments, because CellFormat is the only place the
                    // argument list is returned.
                    FormulaNode arguments = CellFormat;
                    // ParseArguments leaves the closing 23 for its caller, so it is required here.
                    VerifyIndex(23);
                    part = FormulaNodeFactory.CreateNamedNode(37, value.GetLabel());
                    node = FormulaNodeFactory.CreateChain(new FormulaNode[] { part, arguments });
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                }
                break;

            // Kinds 20 and 21 are plain leaves with no follower check, so a bad follower is caught
            // by ParsePostfix.
            case 20:
            case 21:
                part = FormulaNodeFactory.CreateNode(GetValue(1));
                node = FormulaNodeFactory.JoinAsChild(node, part);
                VerifyIndex(token);
                break;

            // A 22 opens a group parsed from the loosest level and closed by 23, so any operator
            // is allowed inside.
            case 22:
                VerifyIndex(token);
                ParseExpression();
                node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
                VerifyIndex(23);
                break;

            // Kind 24 is a leaf unless 25 follows. In that case a 24 or 26 must come next, and the
            // result is a kind 6 node whose label is the first label, the separator from b("", 5),
            // and the second label.
            case 24:
                value = GetValue(1);
                node = FormulaNodeFactory.CreateNode(value);
                first = value.GetLabel();
                VerifyIndex(token);
                next = ConvertIndex(1);
                if (next == 25)
                {
                    VerifyIndex(25);
                    next = ConvertIndex(1);
                    if (next != 24 && next != 26)
                    {
                        throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                    }
                    second = GetValue(1).GetLabel();
                    VerifyIndex(next);
                    node = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.b("", 5) + second);
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                }
                break;

            // Kind 26 has three outcomes: a call (kind 37) when 22 follows, a kind 6 range when 25
            // follows, or a kind 38 node with its own label otherwise. The done flag stops the
            // third from being added after either of the first two.
            case 26:
                value = GetValue(1);
                first = value.GetLabel();
                VerifyIndex(token);
                done = false;
                next = ConvertIndex(1);
                if (next == 22)
                {
                    VerifyIndex(22);
                    ParseArguments();
                    FormulaNode arguments = CellFormat;
                    VerifyIndex(23);
                    part = FormulaNodeFactory.CreateNamedNode(37, value.GetLabel());
                    node = FormulaNodeFactory.CreateChain(new FormulaNode[] { part, arguments });
                    done = true;
                }
                else if (next == 25)
                {
                    VerifyIndex(25);
                    next = ConvertIndex(1);
                    if (next != 24 && next != 26)
                    {
                        throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                    }
                    second = GetValue(1).GetLabel();
                    VerifyIndex(next);
                    part = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.b("", 5) + second);
                    node = FormulaNodeFactory.JoinAsChild(node, part);
                    done = true;
                }
                else if (!IsOperandEnd(next))
                {
                    throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                }
                if (!done)
                {
                    part = FormulaNodeFactory.CreateNamedNode(38, first);
                    node = FormulaNodeFactory.JoinAsChild(node, part);
                }
                break;

            // Kind 27 must be followed by 24, 26 or 28, and every other kind throws. Its label is
            // joined to the following labels with the b("", 5) separator.
            case 27:
                first = GetValue(1).GetLabel();
                VerifyIndex(token);
                next = ConvertIndex(1);
                switch (next)
                {
                    case 24:
                        second = GetValue(1).GetLabel();
                        VerifyIndex(24);
                        // After a 24 in this position, 25 is required rather than optional, so the
                        // result is always a three-part kind 6 label.
                        VerifyIndex(25);
                        next = ConvertIndex(1);
                        if (next != 24 && next != 26)
                        {
                            throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                        }
                        third = GetValue(1).GetLabel();
                        VerifyIndex(next);
                        part = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.b("", 5) + second + HeaderClickEventHandler.b("", 5) + third);
                        node = FormulaNodeFactory.JoinAsChild(node, part);
                        break;
                    case 26:
                        second = GetValue(1).GetLabel();
                        VerifyIndex(26);
                        done = false;
                        next = ConvertIndex(1);
                        if (next == 25)
                        {
                            VerifyIndex(25);
                            next = ConvertIndex(1);
                            if (next != 24 && next != 26)
                            {
                                throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                            }
                            third = GetValue(1).GetLabel();
                            VerifyIndex(next);
                            part = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.b("", 5) + second + HeaderClickEventHandler.b("", 5) + third);
                            node = FormulaNodeFactory.JoinAsChild(node, part);
                            done = true;
                        }
                        else if (!IsOperandEnd(next))
                        {
                            throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                        }
                        // Without a 25, the 27 and 26 labels form a kind 38 node, joined with the
                        // separator.
                        if (!done)
                        {
                            part = FormulaNodeFactory.CreateNamedNode(38, first + HeaderClickEventHandler.b("", 5) + second);
                            node = FormulaNodeFactory.JoinAsChild(node, part);
                        }
                        break;
                    // A 28 after 27 always gives a two-part kind 6 node.
                    case 28:
                        second = GetValue(1).GetLabel();
                        VerifyIndex(28);
                        part = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.b("", 5) + second);
                        node = FormulaNodeFactory.JoinAsChild(node, part);
                        break;
                    default:
                        throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                }
                break;

            // Kind 28 works like 27, except that its label is concatenated directly with the next
            // label, with no separator between the two. A lone 28 followed by an operand end
            // becomes a kind 38 node from its own label.
            case 28:
                first = GetValue(1).GetLabel();
                VerifyIndex(token);
                done = false;
                next = ConvertIndex(1);
                switch (next)
                {
                    case 24:
                        second = GetValue(1).GetLabel();
                        VerifyIndex(24);
                        VerifyIndex(25);
                        next = ConvertIndex(1);
                        if (next != 24 && next != 26)
                        {
                            throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                        }
                        third = GetValue(1).GetLabel();
                        VerifyIndex(next);
                        // Only the second and third labels are separated here. For labels P, Q and
                        // R the result is P, Q, then the separator, then R.
                        part = FormulaNodeFactory.CreateNamedNode(6, first + second + HeaderClickEventHandler.b("", 5) + third);
                        node = FormulaNodeFactory.JoinAsChild(node, part);
                        done = true;
                        break;
                    case 26:
                        second = GetValue(1).GetLabel();
                        VerifyIndex(26);
                        bool rangeDone = false;
                        next = ConvertIndex(1);
                        if (next == 25)
                        {
                            VerifyIndex(25);
                            next = ConvertIndex(1);
                            if (next != 24 && next != 26)
                            {
                                throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                            }
                            third = GetValue(1).GetLabel();
                            VerifyIndex(next);
                            part = FormulaNodeFactory.CreateNamedNode(6, first + second + HeaderClickEventHandler.b("", 5) + third);
                            node = FormulaNodeFactory.JoinAsChild(node, part);
                            rangeDone = true;
                        }
                        else if (!IsOperandEnd(next))
                        {
                            throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                        }
                        if (!rangeDone)
                        {
                            part = FormulaNodeFactory.CreateNamedNode(38, first + second);
                            node = FormulaNodeFactory.JoinAsChild(node, part);
                        }
                        break;
                    // Two 28 tokens in a row merge into one kind 38 label, first label followed
                    // directly by second.
                    case 28:
                        second = GetValue(1).GetLabel();
                        VerifyIndex(28);
                        part = FormulaNodeFactory.CreateNamedNode(38, first + second);
                        node = FormulaNodeFactory.JoinAsChild(node, part);
                        done = true;
                        break;
                    default:
                        if (!IsOperandEnd(next))
                        {
                            throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
                        }
                        break;
                }
                if (!done)
                {
                    part = FormulaNodeFactory.CreateNamedNode(38, first);
                    node = FormulaNodeFactory.JoinAsChild(node, part);
                }
                break;

            // A 39 opens an array constant that must end with 40. ParseArrayConstant stops in
            // front of the 40 without consuming it.
            case 39:
                VerifyIndex(39);
                ParseArrayConstant();
                node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
                VerifyIndex(40);
                break;

            default:
                throw new Exception(HeaderClickEventHandler.b("", 5) + GetValue(1));
        }
        CellFormat = node;
    }

    /// <summary>
    /// Parses zero or more expressions separated by 29. An immediate 23 gives an empty list and
    /// leaves CellFormat null. The closing 23 is never consumed here.
    /// </summary>
    private void ParseArguments()
    {
        CellFormat = null;
        FormulaNode node = null;
        int token = ConvertIndex(1);
        switch (token)
        {
            case 23:
                break;
            case 4: case 5: case 14: case 15: case 20: case 21: case 22:
            case 24: case 26: case 27: case 28: case 39:
                ParseExpression();
                // The first argument is joined as a child and each later one as a sibling of the
                // accumulated node, keeping the arguments in source order.
                node = FormulaNodeFactory.JoinAsChild(node, CellFormat);
                while (ConvertIndex(1) == 29)
                {
                    VerifyIndex(29);
                    ParseExpression();
                    node = FormulaNodeFactory.JoinAsSibling(node, CellFormat);
                }
                break;
            default:
                throw new Exception(HeaderClickEventHandler.b("", 4) + GetValue(1));
        }
        CellFormat = node;
    }

    /// <summary>
    /// Builds rows of kind 42 nodes. The first row is created up front, items are joined into the
    /// current row, and each new row is joined as a sibling onto CellFormat. At least one item is
    /// required, because an immediate 40 hits the default case and throws.
    /// </summary>
    private void ParseArrayConstant()
    {
        FormulaNode row = FormulaNodeFactory.CreateNamedNode(42, "");
        CellFormat = FormulaNodeFactory.AttachNode(null, row);
        FormulaNode item = null;
        LabeledValue value = null;
        bool done = false;
        while (!done)
        {
            int token = ConvertIndex(1);
            int separator;
            switch (token)
            {
                // Unsigned items become named nodes whose kind is the token kind itself, labeled
                // with the token's label.
                case 4: case 5: case 20: case 21: case 24:
                    value = GetValue(1);
                    item = FormulaNodeFactory.CreateNamedNode(token, value.GetLabel());
                    row = FormulaNodeFactory.JoinAsChild(row, item);
                    VerifyIndex(token);
                    separator = ConvertIndex(1);
                    break;
                // A signed item needs 20 or 24 right after its sign. The sign node (35 or 36, as
                // in ParseUnary) is chained to that number node.
                case 14:
                case 15:
                    value = GetValue(1);
                    int kind = 36;
                    if (token == 14)
                    {
                        kind = 35;
                    }
                    item = FormulaNodeFactory.CreateNamedNode(kind, value.GetLabel());
                    VerifyIndex(token);
                    int numberToken = ConvertIndex(1);
                    if (numberToken != 20 && numberToken != 24)
                    {
                        throw new Exception(HeaderClickEventHandler.b("", 11) + GetValue(1));
                    }
                    value = GetValue(1);
                    FormulaNode number = FormulaNodeFactory.CreateNamedNode(numberToken, value.GetLabel());
                    item = FormulaNodeFactory.CreateChain(new FormulaNode[] { item, number });
                    row = FormulaNodeFactory.JoinAsChild(row, item);
                    VerifyIndex(numberToken);
                    separator = ConvertIndex(1);
                    break;
                default:
                    throw new Exception(HeaderClickEventHandler.b("", 11) + GetValue(1));
            }

            // Kind 29 continues the row, 41 starts a new row, and 40 ends the loop. For `a 29 b 41
            // c 40`, the first row holds a and b and the second row holds c. A separator directly
            // before 40 makes the next pass see 40 as an item and throw.
            if (separator == 29)
            {
                VerifyIndex(separator);
            }
            else if (separator == 40)
            {
                done = true;
            }
            else if (separator == 41)
            {
                VerifyIndex(separator);
                row = FormulaNodeFactory.CreateNamedNode(42, "");
                CellFormat = FormulaNodeFactory.JoinAsSibling(CellFormat, row);
            }
            else
            {
                throw new Exception(HeaderClickEventHandler.b("", 11) + GetValue(1));
            }
        }
        // The finished rows are chained behind one more empty kind 42 node, and the whole chain is
        // left in CellFormat for ParsePrimary.
        FormulaNode header = FormulaNodeFactory.CreateNamedNode(42, "");
        CellFormat = FormulaNodeFactory.CreateChain(new FormulaNode[] { header, CellFormat });
    }
}
