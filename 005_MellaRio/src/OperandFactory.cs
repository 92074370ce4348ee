/*
 * Builds named operands through static factory methods. Each method picks one ValueKind2 kind from
 * its argument list, then passes the remaining arguments to the base methods ifs and ifz in a
 * fixed order. The name-only methods differ only in kind: CreateSimple uses PTG_1C and
 * Create(string) uses PTG_1F. The constructor taking a name is private, so named instances come
 * only from these methods.
 */
using MellaRio;

class OperandFactory : OperandBase
{
    internal OperandFactory()
        : base()
    {
    }
    private OperandFactory(string name, ValueKind2 type) : base(name, type)
    {
    }
    internal static OperandFactory Create(string name, int token)
    {
        OperandFactory result = new OperandFactory(name, ValueKind2.PTG_1D);
        result.ifs(token);
        return result;
    }
    internal static OperandFactory Create(string name, ValueOperand operand, int token)
    {
        OperandFactory result = new OperandFactory(name, ValueKind2.PTG_1E);
        result.ifs(token);
        result.ifs(operand);
        return result;
    }
    internal static OperandFactory CreateSimple(string name)
    {
        OperandFactory result = new OperandFactory(name, ValueKind2.PTG_1C);
        return result;
    }
    /// <summary>
    /// operand and then first go through ifs, while second goes through ifz.
    /// </summary>
    internal static OperandFactory Create(string name, ValueOperand operand, long first, long second)
    {
        OperandFactory result = new OperandFactory(name, ValueKind2.PTG_20);
        result.ifs(operand);
        result.ifs(first);
        result.ifz(second);
        return result;
    }
    internal static OperandFactory Create(string name)
    {
        OperandFactory result = new OperandFactory(name, ValueKind2.PTG_1F);
        return result;
    }
}
