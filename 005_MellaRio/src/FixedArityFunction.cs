/// <summary>
/// Describes a function whose minimum and maximum argument counts both return the single arityCode
/// given to each constructor, so the allowed range collapses to that one count; the constructors
/// otherwise only pass the return and argument types to the base class. IsVolatile reports true for
/// every instance.
/// </summary>
internal class FixedArityFunction : FunctionToken2
{
    private readonly byte arityCode;

    #region Constructor

    public FixedArityFunction(ColumnType returnType, byte arityCode)
        : base(returnType)
    {
        this.arityCode = arityCode;
    }

    public FixedArityFunction(ColumnType returnType, ColumnType argumentType, ColumnType lastArgumentType, byte arityCode)
        : base(returnType, argumentType, lastArgumentType)
    {
        this.arityCode = arityCode;
    }

    public FixedArityFunction(ColumnType returnType, ColumnType[] argumentTypes, ColumnType[] lastArgumentTypes, byte arityCode)
        : base(returnType, argumentTypes, lastArgumentTypes)
    {
        this.arityCode = arityCode;
    }

    #endregion

    #region Properties

    public override int MinArgs
    {
        get { return arityCode; }
    }

    public override int MaxArgs
    {
        get { return arityCode; }
    }

    public override bool IsVolatile
    {
        get { return true; }
    }

    #endregion
}
