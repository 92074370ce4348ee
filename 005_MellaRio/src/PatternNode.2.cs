/*
 * Defines an abstract tree node that holds up to two operand expressions, with subclasses
 * supplying the operator symbol and id. Emit writes the node in infix order. Match and Bind look
 * at whether either operand classifies as Array. Bind then builds a BinaryExpression, turning the
 * non-array side into a constant, or resolves the node to another expression when neither side is
 * an array. Equivalence and search walk both operands recursively. Two static factories map byte
 * codes and characters to concrete subclasses and return null for anything unknown.
 */
using System;
using System.Text;

internal abstract class PatternNode : ScopedExpression
{
    private Expression first;

    private Expression second;

    public abstract int GetNodeId();

    public abstract void AppendSymbol(StringBuilder builder, CellContext2 context);

    public virtual bool IsUnary()
    {
        return false;
    }

    public Expression GetFirst()
    {
        return first;
    }

    /// <summary>
    /// A null operand is stored but never gets SetParent. With attach false, the operand's parent
    /// link is left as it was.
    /// </summary>
    public void SetFirst(Expression operand, bool attach)
    {
        first = operand;
        if (attach && operand != null)
        {
            operand.SetParent(this);
        }
    }

    public Expression GetSecond()
    {
        return second;
    }

    public void SetSecond(Expression operand, bool attach)
    {
        second = operand;
        if (attach && operand != null)
        {
            operand.SetParent(this);
        }
    }

    /// <summary>
    /// A unary node counts as bounded when exactly one operand is set, so first set and second null
    /// gives true, while both set gives false. Any other node needs both operands.
    /// </summary>
    public bool IsBounded()
    {
        if (IsUnary())
        {
            if (first != null)
            {
                return second == null;
            }

            return second != null;
        }

        if (first == null)
        {
            return false;
        }

        return second != null;
    }

    /// <summary>
    /// Returns Array if either operand is an array, checking first before second and skipping null
    /// operands. Otherwise it returns Scalar.
    /// </summary>
    public override ElementDescriptor Match(CellContext2 context)
    {
        Expression operand = GetFirst();
        if (operand != null && operand.Classify(context) == ElementDescriptor.Array)
        {
            return ElementDescriptor.Array;
        }

        operand = GetSecond();
        if (operand != null && operand.Classify(context) == ElementDescriptor.Array)
        {
            return ElementDescriptor.Array;
        }

        return ElementDescriptor.Scalar;
    }

    /// <summary>
    /// A missing operand is skipped, so a node with only one operand emits just the symbol and that
    /// side.
    /// </summary>
    public override void Emit(StringBuilder builder, CellContext2 context)
    {
        if (first != null)
        {
            first.AppendTo(builder, context);
        }

        this.AppendSymbol(builder, context);

        if (second != null)
        {
            second.AppendTo(builder, context);
        }
    }

    public override ValueKind GetValueKind()
    {
        return ValueKind.WorksheetIndex;
    }

    public override object GetTag()
    {
        return null;
    }

    /// <summary>
    /// A level in the context or an Array mode keeps the node whole as a BinaryExpression, without
    /// checking the operands.
    /// </summary>
    public override BindResult Bind(CellContext2 context, ElementDescriptor mode)
    {
        if (context.HasLevel() || mode == ElementDescriptor.Array)
        {
            return new BinaryExpression(this, context, mode);
        }

        Expression operand = GetFirst();
        if (operand != null && operand.Classify(context) == ElementDescriptor.Array)
        {
            operand = GetSecond();
            // When both sides are arrays, or the second is absent, the node is wrapped as it
            // stands.
            if (operand == null || operand.Classify(context) == ElementDescriptor.Array)
            {
                return new BinaryExpression(this, context, mode);
            }

            // Only the first side is an array, so the scalar second side is converted to a
            // constant before building the expression.
            return new BinaryExpression(GetOperator(), GetFirst(), operand.ToConstant(context), context, mode);
        }

        operand = GetSecond();
        if (operand != null && operand.Classify(context) == ElementDescriptor.Array)
        {
            byte op = GetOperator();
            // Only the second side is an array. A missing first operand stays null rather than
            // being converted.
            Expression left = GetFirst() == null ? null : GetFirst().ToConstant(context);
            return new BinaryExpression(op, left, operand, context, mode);
        }

        // Neither side is an array. The node is replaced by whatever ResolveOperand yields, bound
        // in the same mode, and a null result becomes an empty wrapper.
        Expression resolved = ResolveOperand(context);
        if (resolved == null)
        {
            return new ExpressionWrapper((Expression)null);
        }

        return resolved.Bind(context, mode);
    }

    public override bool IsEquivalentTo(Expression other)
    {
        // The cast below depends on this check passing.
        if (other.Descriptor() != ValueKind.WorksheetIndex)
        {
            return false;
        }

        PatternNode node = (PatternNode)other;
        if (node.GetOperator() != GetOperator())
        {
            return false;
        }

        // A null operand matches only a null operand. Non-null operands are compared with
        // FindMatch, called on the other node's operand with this node's operand as the argument.
        if (first == null)
        {
            if (node.first != null)
            {
                return false;
            }
        }
        else if (node.first == null || !node.first.FindMatch(first))
        {
            return false;
        }

        if (second == null)
        {
            return node.second == null;
        }

        return node.second != null && node.second.FindMatch(second);
    }

    /// <summary>
    /// The search returns this node if it matches the target. Otherwise it returns the first hit
    /// inside the first operand, then inside the second, or null when neither yields one.
    /// </summary>
    public override Expression Simplify(Expression target)
    {
        if (((ExpressionNode)this).IsEquivalentTo(target))
        {
            return this;
        }

        if (first != null)
        {
            Expression found = first.Find(target);
            if (found != null)
            {
                return found;
            }
        }

        if (second == null)
        {
            return null;
        }

        return second.Find(target);
    }

    /// <summary>
    /// These fifteen characters are exactly the ones FromSymbol maps, so any character accepted
    /// here gets a non-null node from FromSymbol.
    /// </summary>
    public static bool IsPlainChar(char c)
    {
        switch (c)
        {
            case ' ':
            case '%':
            case '&':
            case '(':
            case ')':
            case '*':
            case '+':
            case ',':
            case '-':
            case '/':
            case ':':
            case '<':
            case '=':
            case '>':
            case '^':
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Only codes 3 through 21 produce a node. Any other byte returns null, so callers must check
    /// the result.
    /// </summary>
    public static PatternNode FromCode(byte code)
    {
        switch (code)
        {
            case 3:
                return new AlternationNode();

            case 4:
                return new EndAnchorNode();

            case 5:
                return new StartAnchorNode();

            case 6:
                return new CaptureEndNode();

            case 7:
                return new ConcatNode();

            case 8:
                return new StarNode();

            case 9:
                return new NegatedSetNode();

            case 10:
                return new LessOrEqualZeroTerm();

            case 11:
                return new EqualZeroTerm();

            case 12:
                return new GreaterOrEqualZeroTerm();

            case 13:
                return new GreaterThanZeroTerm();

            case 14:
                return new SetNode();

            case 15:
                return new RangeIntersectOperator();

            case 16:
                return new GroupNode();

            case 17:
                return new RangeIntersector();

            case 18:
                return new BackrefNode();

            case 19:
                return new NotWordBoundaryNode();

            case 20:
                return new FunctionCall();

            case 21:
                return new EmptyNode2();

            default:
                return null;
        }
    }

    public static PatternNode FromSymbol(char symbol)
    {
        switch (symbol)
        {
            // Several symbols share a class with a byte code. For example, FromSymbol('^') and
            // FromCode(7) both give ConcatNode.
            case ' ':
                return new RangeIntersectOperator();

            case '%':
                return new FunctionCall();

            case '&':
                return new StarNode();

            // Both parentheses produce the same EmptyNode2 type.
            case '(':
            case ')':
                return new EmptyNode2();

            case '*':
                return new StartAnchorNode();

            case '+':
                return new AlternationNode();

            case ',':
                return new GroupNode();

            case '-':
                return new EndAnchorNode();

            case '/':
                return new CaptureEndNode();

            case ':':
                return new RangeIntersector();

            case '<':
                return new NegatedSetNode();

            case '=':
                return new EqualZeroTerm();

            case '>':
                return new GreaterThanZeroTerm();

            case '^':
                return new ConcatNode();

            default:
                return null;
        }
    }
}
