/*
 * Abstract base for operator tokens in a formula tree. Static factories build a concrete token
 * from a byte code or a symbol character, and each token holds optional left and right operand
 * cells that subclasses combine with their own precedence and operator text. Emitting writes the
 * left operand, then the operator, then the right operand. Binding checks each operand's mode and
 * then does one of three things: wraps the token unchanged in a BinaryFormula, rebinds one side
 * first, or binds the token to a single cell. Comparison and Simplify walk the same two operand
 * slots.
 */
using System.Text;
internal abstract class FormulaToken4 : ExpressionBase2
{
    private Cell left;
    private Cell right;

    protected FormulaToken4()
    {
    }

    /// <summary>
    /// Returns true for exactly the fifteen characters that Create(char) turns into a token, so a
    /// caller can test a character before creating one; every other character gives false.
    /// </summary>
    public static bool IsSymbol(char symbol)
    {
        switch (symbol)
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
    /// Maps byte codes 3 through 21 to a new token instance on each call; any other code gives
    /// null, so callers must check the result.
    /// </summary>
    public static FormulaToken4 Create(byte code)
    {
        switch (code)
        {
            case 3:
                return new AddNode();
            case 4:
                return new SubtractNode();
            case 5:
                return new MultiplyNode();
            case 6:
                return new DivideNode();
            case 7:
                return new NotNode();
            case 8:
                return new AndNode();
            case 9:
                return new NumberErrorResult();
            case 10:
                return new RangeResult();
            case 11:
                return new ErrorResult();
            case 12:
                return new ArrayResult();
            case 13:
                return new NullErrorResult();
            case 14:
                return new RowResult();
            case 15:
                return new AreaIntersectOperator();
            case 16:
                return new FormulaLeafNode();
            case 17:
                return new AreaUnionOperator();
            case 18:
                return new BracketCloseNode();
            case 19:
                return new DotNode();
            case 20:
                return new ModuloNode();
            case 21:
                return new FormulaParenNode();
            default:
                return null;
        }
    }

    /// <summary>
    /// Builds a new token for one symbol character. '(' and ')' both give FormulaParenNode, so the
    /// token type alone does not tell which parenthesis was read; unlisted characters give null.
    /// </summary>
    public static FormulaToken4 Create(char symbol)
    {
        switch (symbol)
        {
            case ' ':
                return new AreaIntersectOperator();
            case '%':
                return new ModuloNode();
            case '&':
                return new AndNode();
            case '(':
            case ')':
                return new FormulaParenNode();
            case '*':
                return new MultiplyNode();
            case '+':
                return new AddNode();
            case ',':
                return new FormulaLeafNode();
            case '-':
                return new SubtractNode();
            case '/':
                return new DivideNode();
            case ':':
                return new AreaUnionOperator();
            case '<':
                return new NumberErrorResult();
            case '=':
                return new ErrorResult();
            case '>':
                return new NullErrorResult();
            case '^':
                return new NotNode();
            default:
                return null;
        }
    }

    public abstract int Precedence();

    public abstract void AppendOperator(StringBuilder builder, FormulaContext context);

    public virtual bool IsUnary()
    {
        return false;
    }

    public Cell Left()
    {
        return left;
    }

    /// <summary>
    /// Always stores the operand, and null clears the slot. Only when attach is true and the
    /// operand is non-null is this token also handed to the operand through its own call, so
    /// passing false just sets the field.
    /// </summary>
    public void SetLeft(Cell operand, bool attach)
    {
        left = operand;
        if (attach && operand != null)
            operand.__n5feceb66ffc86f38d952786c(this);
    }

    public Cell Right()
    {
        return right;
    }

    public void SetRight(Cell operand, bool attach)
    {
        right = operand;
        if (attach && operand != null)
            operand.__n5feceb66ffc86f38d952786c(this);
    }

    /// <summary>
    /// A unary token is complete when exactly one side is set: left set and right null gives true,
    /// both set gives false. A binary token needs both sides.
    /// </summary>
    public bool IsComplete()
    {
        if (IsUnary())
        {
            if (left != null)
                return right == null;
            return right != null;
        }
        if (left == null)
            return false;
        return right != null;
    }

    /// <summary>
    /// Checks left before right and returns spr3178 as soon as either operand reports it;
    /// otherwise, including when both operands are null, returns spr3508.
    /// </summary>
    public override BindingOptions Validate(FormulaContext context)
    {
        Cell operand = Left();
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == BindingOptions.spr3178)
            return BindingOptions.spr3178;
        operand = Right();
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == BindingOptions.spr3178)
            return BindingOptions.spr3178;
        return BindingOptions.spr3508;
    }

    /// <summary>
    /// A missing operand is simply skipped, so a token with only a right operand writes the
    /// operator first.
    /// </summary>
    public override void Emit(StringBuilder builder, FormulaContext context)
    {
        if (left != null)
            left.__n785f3ec7eb32f30b90cd0fcf(builder, context);
        AppendOperator(builder, context);
        if (right != null)
            right.__n785f3ec7eb32f30b90cd0fcf(builder, context);
    }

    /// <summary>
    /// The comparison below tests for this kind before casting another cell to FormulaToken4.
    /// </summary>
    public override ValueKind2 __nef2d127de37b942baad06145()
    {
        return ValueKind2.spr5820;
    }

    public override object Value()
    {
        return null;
    }

    public override Expression __n5feceb66ffc86f38d952786c(FormulaContext context, BindingOptions options)
    {
        // When the context call returns true or the caller already asks for spr3178, the token is
        // wrapped unchanged.
        if (context.gwc() || options == BindingOptions.spr3178)
            return new BinaryFormula(this, context, options);

        Cell operand = Left();
        // The left operand reports spr3178. If the right does not, only the right is rebound and a
        // new formula is built from this token's code; otherwise the token is wrapped whole.
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == BindingOptions.spr3178)
        {
            operand = Right();
            if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) != BindingOptions.spr3178)
                return new BinaryFormula(__n535fa30d7e25dd8a49f15367(), Left(), operand.__n4e07408562bedb8b60ce05c1(context), context, options);
            return new BinaryFormula(this, context, options);
        }

        operand = Right();
        // Only the right operand reports spr3178: the left, if present, is rebound and the right
        // is kept as is.
        if (operand != null && operand.__n5feceb66ffc86f38d952786c(context) == BindingOptions.spr3178)
        {
            byte code = __n535fa30d7e25dd8a49f15367();
            Cell boundLeft = Left() == null ? null : Left().__n4e07408562bedb8b60ce05c1(context);
            return new BinaryFormula(code, boundLeft, operand, context, options);
        }

        // Neither side reports spr3178. The token binds to one cell, which then binds itself with
        // the same options; a null result becomes an empty range.
        Cell bound = Bind(context);
        if (bound == null)
            return new EmptyRange((Cell)null);
        return bound.__n5feceb66ffc86f38d952786c(context, options);
    }

    public override bool __n5feceb66ffc86f38d952786c(Cell other)
    {
        // Tokens match only when the other cell has the token kind and the same byte code, and
        // when each side is null in both or matched through the operands' comparison call.
        if (other.__nc2356069e9d1e79ca9243781() != ValueKind2.spr5820)
            return false;
        FormulaToken4 token = (FormulaToken4)other;
        if (token.__n535fa30d7e25dd8a49f15367() != __n535fa30d7e25dd8a49f15367())
            return false;

        if (left != null)
        {
            if (token.left == null || !token.left.__n6b86b273ff34fce19d6b804e(left))
                return false;
        }
        else if (token.left != null)
        {
            return false;
        }

        if (right != null)
            return token.right != null && token.right.__n6b86b273ff34fce19d6b804e(right);
        return token.right == null;
    }

    /// <summary>
    /// Depth-first search: returns this token if it matches target, else the first non-null result
    /// from the left operand's search, then from the right's; returns null if nothing matches.
    /// </summary>
    public override Cell Simplify(Cell target)
    {
        if (__n5feceb66ffc86f38d952786c(target))
            return this;
        if (left != null)
        {
            Cell found = left.__nd4735e3a265e16eee03f5971(target);
            if (found != null)
                return found;
        }
        if (right != null)
        {
            Cell found = right.__nd4735e3a265e16eee03f5971(target);
            if (found != null)
                return found;
        }
        return null;
    }
}
