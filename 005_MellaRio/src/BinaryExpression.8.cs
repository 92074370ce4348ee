/// <summary>
/// Holds a two-operand expression node: it keeps a byte in leftIndex, the CalcOptions, and two
/// AreaSubset operands that CreateOperands builds from ArrayItem inputs or that the private
/// constructor takes as already built. Substitute and SubstituteFrom return this when mrc or mrd
/// respectively equals 1. Otherwise they build a fresh node with each non-null operand transformed
/// by the given int, keeping leftIndex, mrh and options, while null operands stay null.
/// </summary>
internal class BinaryExpression : ExpressionBase
{
    private byte leftIndex;

    private CalcOptions options;

    public BinaryExpression(ExpressionSource A_0, EvalContext A_1, CalcOptions A_2) : base(A_1, CreateOperands(A_0.adrk(), A_0.adrm(), A_1, A_2))
    {
        options = A_2;
        leftIndex = A_0.__nb17ef6d19c7a5b1ee83b907c();
    }

    public BinaryExpression(byte A_0, ArrayItem A_1, ArrayItem A_2, EvalContext A_3, CalcOptions A_4) : base(A_3, CreateOperands(A_1, A_2, A_3, A_4))
    {
        options = A_4;
        leftIndex = A_0;
    }

    private BinaryExpression(byte A_0, EvalContext A_1, AreaSubset A_2, AreaSubset A_3, CalcOptions A_4) : base(A_1, new AreaSubset[]
    {
        A_2,
        A_3
    })
    {
        options = A_4;
        leftIndex = A_0;
    }

    /// <summary>
    /// The result always has two slots, and a slot stays null when its ArrayItem is null, so
    /// readers such as Substitute must null-check each operand.
    /// </summary>
    private static AreaSubset[] CreateOperands(ArrayItem A_0, ArrayItem A_1, EvalContext A_2, CalcOptions A_3)
    {
        AreaSubset[] array = new AreaSubset[2];
        if (A_0 != null)
        {
            array[0] = A_0.__n5feceb66ffc86f38d952786c(A_2, A_3);
        }
        if (A_1 != null)
        {
            array[1] = A_1.__n5feceb66ffc86f38d952786c(A_2, A_3);
        }
        return array;
    }

    public override TokenKind Category => TokenKind.BinaryOperator;

    public override AreaSubset Substitute(int A_0)
    {
        if (mrc == 1)
        {
            return this;
        }
        // The private constructor takes the transformed operands as they are, so they are not
        // converted from ArrayItem a second time.
        return new BinaryExpression(leftIndex, mrh, mri[0] == null ? null : mri[0].__n624b60c58c9d8bfb6ff1886c(A_0), mri[1] == null ? null : mri[1].__n624b60c58c9d8bfb6ff1886c(A_0), options);
    }

    public override AreaSubset SubstituteFrom(int A_0)
    {
        if (mrd == 1)
        {
            return this;
        }
        return new BinaryExpression(leftIndex, mrh, mri[0] == null ? null : mri[0].__neb1e33e8a81b697b75855af6(A_0), mri[1] == null ? null : mri[1].__neb1e33e8a81b697b75855af6(A_0), options);
    }
}
