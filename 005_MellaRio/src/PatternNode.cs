/*
 * Provides the abstract base for operator nodes in an expression tree, each holding up to two
 * operand nodes. Subclasses supply precedence, operator text and the operator code. The base class
 * writes the operands around the operator, compares and searches subtrees, and decides during
 * evaluation whether to keep the whole node or reduce it. Two factories build the concrete
 * subclass from a numeric code or from an operator character.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class PatternNode : Expression
{
    /// <summary>
    /// Operand slots: a binary operator uses both, and a unary one uses exactly one of the two.
    /// </summary>
    private IWorkbookNode left;

    private IWorkbookNode right;

    [SpecialName]
    public abstract int GetPrecedence();

    public abstract void WriteOperator(StringBuilder A_0, ParseContext2 A_1);

    [SpecialName]
    public virtual bool IsUnary()
    {
        return false;
    }

    [SpecialName]
    public IWorkbookNode GetLeft()
    {
		return left;
	}

    /// <summary>
    /// Stores the left operand. When the flag is true and the node is non-null, it also points the
    /// child's parent link back at this operator; otherwise the child's parent link is left
    /// untouched.
    /// </summary>
    public void SetLeft(IWorkbookNode A_0, bool A_1)
    {
		left = A_0;
		if (A_1 && A_0 != null)
		{
			A_0.SetParent(this);
		}
	}

    [SpecialName]
    public IWorkbookNode GetRight()
    {
		return right;
	}

    public void SetRight(IWorkbookNode A_0, bool A_1)
    {
		right = A_0;
		if (A_1 && A_0 != null)
		{
			A_0.SetParent(this);
		}
	}

    /// <summary>
    /// True when the operands fit the arity. A binary operator needs both sides, so left set with
    /// right null gives false. A unary operator needs exactly one side, so both set or both null
    /// gives false.
    /// </summary>
    [SpecialName]
    public bool IsComplete()
    {
        if (!IsUnary())
        {
            if (left != null)
            {
                if (right != null)
                {
                    return true;
                }
            }
            return false;
        }
        if (left != null)
        {
            return right == null;
        }
        return right != null;
	}

    /// <summary>
    /// Reports Center as soon as either operand reports Center, checking left first. Otherwise it
    /// reports Left, including when both operands are null.
    /// </summary>
    public override TextAlignment2 GetAlignment(ParseContext2 A_0)
    {
        IWorkbookNode node = GetLeft();
        if (node != null)
        {
            if (node.GetAlignment(A_0) == TextAlignment2.Center)
            {
                return TextAlignment2.Center;
            }
        }
        node = GetRight();
        if (node != null)
        {
            if (node.GetAlignment(A_0) == TextAlignment2.Center)
            {
                return TextAlignment2.Center;
            }
        }
        return TextAlignment2.Left;
    }

    /// <summary>
    /// Writes in infix order and skips a missing side. A unary node with only a right operand
    /// therefore comes out as a prefix, and one with only a left operand as a postfix.
    /// </summary>
    public override void WriteCore(StringBuilder A_0, ParseContext2 A_1)
    {
        if (left != null)
        {
            left.Write(A_0, A_1);
        }
        WriteOperator(A_0, A_1);
        if (right != null)
        {
            right.Write(A_0, A_1);
        }
	}

    [SpecialName]
    public override TokenKind3 GetKind()
    {
		return TokenKind3.Operator;
	}

	[SpecialName]
	public override object GetValue()
	{
		return null;
	}

    public override RangeBase Evaluate(ParseContext2 A_0, TextAlignment2 A_1)
    {
        // Array mode or a Center request keeps the whole operator node without looking at the
        // operands.
        if (A_0.IsArrayMode())
        {
            return new ChildrenExpression(this, A_0, A_1);
        }
        if (A_1 == TextAlignment2.Center)
        {
            return new ChildrenExpression(this, A_0, A_1);
        }
        IWorkbookNode node = GetLeft();
        if (node != null)
        {
            // A Center left operand is passed on unresolved. The right is resolved only when it
            // exists and is not Center itself; otherwise the whole node is kept.
            if (node.GetAlignment(A_0) == TextAlignment2.Center)
            {
                node = GetRight();
                if (node == null)
                {
                    return new ChildrenExpression(this, A_0, A_1);
                }
                if (node.GetAlignment(A_0) == TextAlignment2.Center)
                {
                    return new ChildrenExpression(this, A_0, A_1);
                }
                return new ChildrenExpression(GetOperatorCode(), GetLeft(), node.Resolve(A_0), A_0, A_1);
            }
        }
        // Reached when the left operand is missing or not Center. A Center right operand stays
        // unresolved, while the left, if present, is resolved.
        node = GetRight();
        if (node != null)
        {
            if (node.GetAlignment(A_0) == TextAlignment2.Center)
            {
                byte code = GetOperatorCode();
                IWorkbookNode resolvedLeft = null;
                if (GetLeft() != null)
                {
                    resolvedLeft = GetLeft().Resolve(A_0);
                }
                return new ChildrenExpression(code, resolvedLeft, node, A_0, A_1);
            }
        }
        // Neither side is Center, so the node is reduced to one node. A null reduction yields a
        // wrapper around null rather than an exception.
        IWorkbookNode reduced = Reduce(A_0);
        if (reduced == null)
        {
            return new ElementWrapper((IWorkbookNode)null);
        }
        return reduced.Evaluate(A_0, A_1);
    }
    
    /// <summary>
    /// Equal when the other node is an operator with the same code and the sides match pairwise,
    /// where a null side matches only a null side.
    /// </summary>
    public override bool EqualsNode(IWorkbookNode A_0)
    {
        if (A_0.GetNodeKind() == TokenKind3.Operator)
        {
            // The cast requires any node reporting Operator kind to derive from this class;
            // otherwise it throws InvalidCastException.
            PatternNode other = (PatternNode)A_0;
            if (other.GetOperatorCode() == GetOperatorCode())
            {
                if (left != null)
                {
                    if (other.left == null)
                    {
                        return false;
                    }
                    if (!other.left.IsEqual(left))
                    {
                        return false;
                    }
                }
                else if (other.left != null)
                {
                    return false;
                }
                if (right != null)
                {
                    if (other.right == null)
                    {
                        return false;
                    }
                    return other.right.IsEqual(right);
                }
                return other.right == null;
            }
        }
        return false;
	}

    /// <summary>
    /// Searches depth first: this node itself, then the left subtree, then the right. It returns
    /// the first match, or null.
    /// </summary>
    public override IWorkbookNode FindCore(IWorkbookNode A_0)
    {
        if (((ElementSettings)this).EqualsNode(A_0))
        {
            return this;
        }
        if (left != null)
        {
            IWorkbookNode found = left.Find(A_0);
            if (found != null)
            {
                return found;
            }
        }
        if (right != null)
        {
            IWorkbookNode found = right.Find(A_0);
            if (found != null)
            {
                return found;
            }
        }
        return null;
	}

    /// <summary>
    /// Accepts the same fifteen characters that Create(char) maps, so a true result here always
    /// yields a non-null node there.
    /// </summary>
    public static bool IsOperatorChar(char A_0)
    {
        switch (A_0)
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
    /// Builds the concrete operator for a numeric code. Codes outside the listed cases return null,
    /// so the result must be checked.
    /// </summary>
    public static PatternNode Create(byte A_0)
    {
        switch (A_0)
        {
        case 21:
            return new GroupNode();
        case 12:
            return new NonNegativeOperand();
        case 5:
            return new StarNode();
        case 17:
            return new RangeUnionOperator();
        case 4:
            return new AnyNode();
        case 20:
            return new ConverterOverride();
        case 19:
            return new WordBoundaryNode();
        case 11:
            return new EndNode();
        case 6:
            return new PlusNode();
        case 15:
            return new RangeIntersectOperator();
        case 18:
            return new NotWordNode();
        case 9:
            return new NegativeOperand();
        case 7:
            return new RangeNode();
        case 3:
            return new OptionalNode();
        case 10:
            return new ConcatNode();
        case 16:
            return new CompositeToken();
        case 14:
            return new NonZeroOperand();
        case 8:
            return new SeparatorNode();
        case 13:
            return new PositiveOperand();
        default:
            return null;
        }
    }

    /// <summary>
    /// Builds the concrete operator for an operator character and returns null for any other
    /// character.
    /// </summary>
    public static PatternNode Create(char A_0)
    {
        switch (A_0)
        {
        case ' ':
            return new RangeIntersectOperator();
        case '%':
            return new ConverterOverride();
        case '(':
        // Both parentheses produce the same grouping node type.
        case ')':
            return new GroupNode();
        case '&':
            return new SeparatorNode();
        case '*':
            return new StarNode();
        case '+':
            return new OptionalNode();
        case ',':
            return new CompositeToken();
        case '-':
            return new AnyNode();
        case '<':
            return new NegativeOperand();
        case '=':
            return new EndNode();
        case '>':
            return new PositiveOperand();
        case '/':
            return new PlusNode();
        case ':':
            return new RangeUnionOperator();
        case '^':
            return new RangeNode();
        default:
            return null;
        }
    }

    /// <summary>
    /// Protected, so instances come only from subclasses such as those the Create factories return.
    /// </summary>
    protected PatternNode()
    {
	}
}
