/*
 * Represents a function call in a formula: it keeps its host and an optional argument array, and
 * gets the operand with `owner.fhy()`. Evaluate and Bind both give the operand's own result unless
 * that result is not `Deferred`, arguments exist, and an argument (or, in Bind, the expected value
 * or context) calls for deferral. Bind then wraps the call in a `DeferredCall`; otherwise it
 * returns an error or evaluates the resolved expression. AppendTo writes the call back as text,
 * `name(arg,arg)`.
 */
using System.Text;

internal class ArgumentListExpression : Token {
    private FormulaHost owner;
    private Expression[] arguments;

    public ArgumentListExpression(FormulaHost host) {
        owner = host;
    }
    public FormulaHost Parent() {
        return owner;
    }
    public override ValueKind Kind() {
        return ValueKind.FunctionCall;
    }
    public override object Source() {
        return owner;
    }
    public override CellValue Evaluate(EvalContext context) {
        Operand operand = owner.fhy();
        CellValue result = ((RangeOperand)operand).__n5feceb66ffc86f38d952786c();
        if (result != CellValue.Deferred) {
            if (arguments != null) {
                if (arguments.Length > 0) {
                    if (HasDeferredArgument(context)) {
                        return CellValue.Deferred;
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns true at the first non-null argument whose position the operand does not mark
    /// `Deferred` but which itself evaluates to `Deferred`. Example: position 0 marked `Deferred`
    /// is skipped, so only a deferred argument at position 1, unmarked, returns true.
    /// </summary>
    private bool HasDeferredArgument(EvalContext context) {
        Operand operand = owner.fhy();
        for (int i = 0; i < arguments.Length; i++) {
            Expression argument = arguments[i];
            if (argument == null) {
                continue;
            }
            if (operand.__n6b86b273ff34fce19d6b804e(i) == CellValue.Deferred) {
                continue;
            }
            if (argument.__n5feceb66ffc86f38d952786c(context) != CellValue.Deferred) {
                continue;
            }
            return true;
        }
        return false;
    }
    public override byte ValueType() {
        if (owner.fhy().__n76a50887d8f1c2e930175542()) {
            return 33;
        }
        return 34;
    }
    public int ArgumentCount() {
        if (arguments != null) {
            return arguments.Length;
        }
        return 0;
    }
    public Expression[] Arguments() {
        return arguments;
    }
    /// <summary>
    /// An empty array is stored as null, so a zero-argument call skips the count check. The field
    /// is set before the check, so an out-of-range array stays stored when the exception is thrown.
    /// </summary>
    public void SetArguments(Expression[] values) {
        if (values != null) {
            if (values.Length < 1) {
                values = null;
            }
        }
        arguments = values;
        if (values == null) {
            return;
        }
        Operand operand = owner.fhy();
        // The allowed count is inclusive on both ends: with bounds 1 and 3, lengths 1 to 3 pass
        // and 4 throws.
        if (values.Length > operand.__n86e50149658661312a9e0b35() || values.Length < operand.__n9f14025af0065b30e47e23eb()) {
            throw new FormulaException(ErrorKind.ArgumentCount, "" + owner.fhw());
        }
    }
    public override void AppendTo(StringBuilder builder, EvalContext context) {
        builder.Append(owner.fhw());
        builder.Append('(');
        if (arguments != null) {
            if (arguments.Length > 0) {
                // The separator is a semicolon only when a context is given and its `fjb()`
                // reports `Semicolon`; otherwise it is a comma.
                char separator = ',';
                if (context != null) {
                    if (context.fjb() == TokenKind.Semicolon) {
                        separator = ';';
                    }
                }
                Expression[] array = arguments;
                for (int i = 0; i < array.Length; i++) {
                    Expression argument = array[i];
                    if (argument != null) {
                        argument.__ne629fa6598d732768f7c726b(builder, context);
                    }
                    // Null arguments still get a separator, so they show as empty slots, as in
                    // `f(,b)`.
                    builder.Append(separator);
                }
                // Drops the separator after the last argument: `a,b,` becomes `a,b`.
                builder.Length = builder.Length - 1;
            }
        }
        builder.Append(')');
    }
    protected override Expression ResolveOperand(EvalContext context) {
        return null;
    }
    /// <summary>
    /// `UnknownFunction` yields an error that wraps this call, and `Immediate` skips deferral
    /// entirely. Otherwise, a call that has arguments and a non-deferred operand is deferred when
    /// `MatchesResult` or `HasDeferredArgument` holds.
    /// </summary>
    public override FormulaResult Bind(EvalContext context, CellValue expected) {
        ErrorCode code = owner.fhx();
        if (code == ErrorCode.UnknownFunction) {
            return new ErrorValue((Expression)this);
        }
        if (code != ErrorCode.Immediate) {
            if (((RangeOperand)owner.fhy()).__n5feceb66ffc86f38d952786c() != CellValue.Deferred) {
                if (arguments != null) {
                    if (arguments.Length > 0) {
                        if (MatchesResult(context, expected) || HasDeferredArgument(context)) {
                            return new DeferredCall(this, context, expected);
                        }
                    }
                }
            }
        }
        Expression resolved = __nd4735e3a265e16eee03f5971(context);
        if (resolved == null) {
            return new ErrorValue((Expression)null);
        }
        return resolved.__n5feceb66ffc86f38d952786c(context, expected);
    }
    /// <summary>
    /// True when the context's `fiq()` is set or the caller expects `Deferred`.
    /// </summary>
    internal static bool MatchesResult(EvalContext context, CellValue expected) {
        if (context.fiq()) {
            return true;
        }
        return expected == CellValue.Deferred;
    }
    public override bool IsEqualTo(Expression other) {
        // The kind check comes before the cast below, so only function-call tokens are cast.
        if (other.__n4523540f1504cd17100c4835() != ValueKind.FunctionCall) {
            return false;
        }
        ArgumentListExpression call = (ArgumentListExpression)other;
        if (owner.fhw() != call.owner.fhw()) {
            return false;
        }
        return ArrayUtils.aqxy(arguments, call.arguments);
    }
    /// <summary>
    /// Returns this when the base check matches the target; otherwise it searches the non-null
    /// arguments in order and returns the first non-null result, or null.
    /// </summary>
    public override Expression Rewrite(Expression target) {
        if (((BaseValue)this).__n5feceb66ffc86f38d952786c(target)) {
            return this;
        }
        if (arguments == null || arguments.Length <= 0) {
            return null;
        }
        for (int i = 0; i < arguments.Length; i++) {
            if (arguments[i] == null) {
                continue;
            }
            Expression result = arguments[i].__nd4735e3a265e16eee03f5971(target);
            if (result != null) {
                return result;
            }
        }
        return null;
    }
}
