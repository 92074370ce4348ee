// CellValue is the same operand class under the name the evaluating tokens of other versions give it: the
// class a node evaluates to (Evaluate, EvaluateIn, GetResultType) and the class a compile or bind asks for.
global using CellValue = MellaRio.Core.TokenKind6;

namespace MellaRio.Core
{
    public enum TokenKind6
    {
        Reference,
        Value,
        Array,

        // The names those versions give the same classes: a reference token's class is None in
        // FormulaReference.2 and CellRangeFormulaEntry, and Default in AreaReference.3, where
        // ReferenceToken.11 gives Reference in the same place; a function call is Deferred (array class)
        // when its result or an argument that asks for a value gets an array (ArgumentListExpression).
        None = Reference,
        Default = Reference,
        Deferred = Array
    }
}
