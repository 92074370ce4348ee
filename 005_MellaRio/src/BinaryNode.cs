/// <summary>
/// Models an operator node with up to two operand children; subclasses supply the precedence and
/// the operator text. Resolve, Render and the build method all visit first and then second, and
/// they skip a missing child. The build method keeps Variable children unchanged and passes
/// constant ones through __n4e07408562bedb8b60ce05c1 before wrapping them in a BinaryOperation.
/// Equality compares the operator code from __n535fa30d7e25dd8a49f15367 and both children, and
/// Simplify searches the subtree. The static factories turn an operator code or a symbol character
/// into a new subclass instance.
/// </summary>
internal abstract class BinaryNode : ExprBase
{
    /// <summary>
    /// Left operand, which may be null; each method here checks for null before using it.
    /// </summary>
    private CellValue6 first;
    /// <summary>
    /// Right operand, which may also be null; for a unary operator HasAnyChild expects exactly one
    /// of the two operands to be set.
    /// </summary>
    private CellValue6 second;
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Precedence();
    /// <summary>
    /// Render calls this between the two operands, so it should write only the operator; Render
    /// writes the children itself.
    /// </summary>
    public abstract void WriteOperator(System.Text.StringBuilder builder, EvalContext context);
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool IsUnary()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellValue6 First()
    {
        return first;
    }

    /// <summary>
    /// Stores the left operand; if attach is true and value is non-null, this node is also passed
    /// to the value's __n5feceb66ffc86f38d952786c, so attach false only replaces the field.
    /// </summary>
    public void AttachFirst(CellValue6 value, bool attach)
    {
        first = value;
        if (attach && value != null)
        {
            value.__n5feceb66ffc86f38d952786c((CellValue6)this);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellValue6 Second()
    {
        return second;
    }

    /// <summary>
    /// Works like AttachFirst, but for the right operand.
    /// </summary>
    public void AttachSecond(CellValue6 value, bool attach)
    {
        second = value;
        if (attach && value != null)
        {
            value.__n5feceb66ffc86f38d952786c((CellValue6)this);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasAnyChild()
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
    /// Returns Variable as soon as either present child resolves to Variable, checking first before
    /// second; when both children are constant or null, including a node with no children, the
    /// result is Constant.
    /// </summary>
    public override CellFormat8 Resolve(EvalContext context)
    {
        CellValue6 operand = First();
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == CellFormat8.Variable)
        {
            return CellFormat8.Variable;
        }

        operand = Second();
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == CellFormat8.Variable)
        {
            return CellFormat8.Variable;
        }

        return CellFormat8.Constant;
    }

    /// <summary>
    /// Writes infix form (left operand, operator, right operand) and skips each null child, so a
    /// node holding only second renders as the operator followed by the operand.
    /// </summary>
    public override void Render(System.Text.StringBuilder builder, EvalContext context)
    {
        if (first != null)
        {
            first.__n785f3ec7eb32f30b90cd0fcf(builder, context);
        }

        this.WriteOperator(builder, context);
        if (second != null)
        {
            second.__n785f3ec7eb32f30b90cd0fcf(builder, context);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NodeKind3 __nef2d127de37b942baad06145()
    {
        return NodeKind3.Binary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Payload()
    {
        return null;
    }

    public override BuildResult __n5feceb66ffc86f38d952786c(EvalContext context, CellFormat8 mode)
    {
        // When context.gvx() is true or Variable mode is requested, the node is wrapped unchanged
        // and its children are not inspected.
        if (context.gvx())
        {
            return new BinaryOperation(this, context, mode);
        }

        if (mode == CellFormat8.Variable)
        {
            return new BinaryOperation(this, context, mode);
        }

        // If the left is Variable and the right is missing or also Variable, the node is wrapped
        // whole; otherwise the right goes through __n4e07408562bedb8b60ce05c1 and is combined with
        // the original left under this node's operator code.
        CellValue6 operand = First();
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == CellFormat8.Variable)
        {
            operand = Second();
            if (operand == null || operand.__n5feceb66ffc86f38d952786c(context) == CellFormat8.Variable)
            {
                return new BinaryOperation(this, context, mode);
            }

            return new BinaryOperation(__n535fa30d7e25dd8a49f15367(), First(), operand.__n4e07408562bedb8b60ce05c1(context), context, mode);
        }

        // Only the right is Variable here: the left, if present, goes through
        // __n4e07408562bedb8b60ce05c1 and the right is kept as it is.
        operand = Second();
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == CellFormat8.Variable)
        {
            byte code = __n535fa30d7e25dd8a49f15367();
            CellValue6 left = First() == null ? null : First().__n4e07408562bedb8b60ce05c1(context);
            return new BinaryOperation(code, left, operand, context, mode);
        }

        // Neither child is Variable, so the whole node is reduced once; a null reduction gives an
        // empty NodeEnumeratorResult, otherwise the reduced value is built in the same mode.
        CellValue6 reduced = __nd4735e3a265e16eee03f5971(context);
        if (reduced == null)
        {
            return new NodeEnumeratorResult((CellValue6)null);
        }

        return reduced.__n5feceb66ffc86f38d952786c(context, mode);
    }

    /// <summary>
    /// Structural equality: other must report NodeKind3.Binary and the same operator code, and each
    /// pair of children must be both null or compare equal through __n6b86b273ff34fce19d6b804e,
    /// which is called on other's child with this node's child.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CellValue6 other)
    {
        if (other.__nc2356069e9d1e79ca9243781() != NodeKind3.Binary)
        {
            return false;
        }

        BinaryNode node = (BinaryNode)other;
        if (node.__n535fa30d7e25dd8a49f15367() != __n535fa30d7e25dd8a49f15367())
        {
            return false;
        }

        if (first == null)
        {
            if (node.first != null)
            {
                return false;
            }
        }
        else
        {
            if (node.first == null)
            {
                return false;
            }

            if (!node.first.__n6b86b273ff34fce19d6b804e(first))
            {
                return false;
            }
        }

        if (second == null)
        {
            return node.second == null;
        }

        if (node.second == null)
        {
            return false;
        }

        return node.second.__n6b86b273ff34fce19d6b804e(second);
    }

    /// <summary>
    /// Searches rather than rewrites: returns this node when the Element3 check against target is
    /// true, otherwise the first non-null result from the left subtree, then from the right, or
    /// null.
    /// </summary>
    public override CellValue6 Simplify(CellValue6 target)
    {
        if (((Element3)this).__n5feceb66ffc86f38d952786c(target))
        {
            return this;
        }

        if (first != null)
        {
            CellValue6 found = first.__nd4735e3a265e16eee03f5971(target);
            if (found != null)
            {
                return found;
            }
        }

        if (second == null)
        {
            return null;
        }

        CellValue6 result = second.__nd4735e3a265e16eee03f5971(target);
        if (result == null)
        {
            return null;
        }

        return result;
    }

    /// <summary>
    /// True for exactly the fifteen characters that CreateFromChar maps to a token, so a true
    /// result means CreateFromChar returns non-null.
    /// </summary>
    public static bool IsSymbolChar(char value)
    {
        switch (value)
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
    /// Maps codes 3 through 21 to new subclass instances; any other code returns null, so callers
    /// must check the result.
    /// </summary>
    public static BinaryNode CreateFromCode(byte code)
    {
        switch (code)
        {
            case 3:
                return new PlusToken();
            case 4:
                return new MinusToken();
            case 5:
                return new StarToken();
            case 6:
                return new SlashToken();
            case 7:
                return new QuoteToken();
            case 8:
                return new AmpToken();
            case 9:
                return new LessToken();
            case 10:
                return new TildeToken();
            case 11:
                return new EqualToken();
            case 12:
                return new CommaToken();
            case 13:
                return new BracketToken();
            case 14:
                return new CurlyToken();
            case 15:
                return new SpaceToken();
            case 16:
                return new GreaterToken();
            case 17:
                return new ColonToken();
            case 18:
                return new AmpersandToken();
            case 19:
                return new CaretToken();
            case 20:
                return new PercentToken2();
            case 21:
                return new ParenToken();
            default:
                return null;
        }
    }

    /// <summary>
    /// Both parentheses map to ParenToken, so the created node does not record which one was seen;
    /// characters outside IsSymbolChar return null.
    /// </summary>
    public static BinaryNode CreateFromChar(char symbol)
    {
        switch (symbol)
        {
            case ' ':
                return new SpaceToken();
            case '%':
                return new PercentToken2();
            case '&':
                return new AmpToken();
            case '(':
            case ')':
                return new ParenToken();
            case '*':
                return new StarToken();
            case '+':
                return new PlusToken();
            case ',':
                return new GreaterToken();
            case '-':
                return new MinusToken();
            case '/':
                return new SlashToken();
            case ':':
                return new ColonToken();
            case '<':
                return new LessToken();
            case '=':
                return new EqualToken();
            case '>':
                return new BracketToken();
            case '^':
                return new QuoteToken();
            default:
                return null;
        }
    }

    /// <summary>
    /// Protected, so instances come only from subclasses, such as those the factories above create.
    /// </summary>
    protected BinaryNode()
    {
    }
}
