internal enum NodeKind
{
    Zero,
    One,
    Two,
    Three,
    Four,
    // The kinds of a parsed formula's nodes (FormulaNode) that the formula parser gives them.
    Value,
    Array,
    Function,
    Group,
    Operator
}
