/*
 * Four arithmetic operator tokens each turn two double operands into a result element and append
 * their operator text to a formula string builder. Division by exactly zero yields an error
 * constant instead of a number. Every operator reports two rankings: GetPrecedence rises from
 * subtraction (4) to power (7), while GetPriority falls from 4 to 2, with multiply and divide
 * sharing priority 3. The two expression classes only pass the application and parent through to
 * their base constructors.
 */
using System;
internal class SubtractToken : BinaryOperatorToken {
    public override byte GetPrecedence() {
        return 4;
    }

    public override void Append(System.Text.StringBuilder builder, FormulaContext context) {
        // The operator text comes from FilePassRecord.b with index 2, and the formula context is
        // not consulted.
        builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2));
    }

    public override int GetPriority() {
        return 4;
    }

    /// <summary>
    /// Operands arrive already converted to doubles, and the difference is wrapped in a
    /// NumberValue2 element.
    /// </summary>
    protected override ArrayElement Evaluate(double left, double right) {
        return new NumberValue2(left - right);
    }
}

internal class MultiplyToken : BinaryOperatorToken {
    public override byte GetPrecedence() {
        return 5;
    }

    public override void Append(System.Text.StringBuilder builder, FormulaContext context) {
        builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4));
    }

    public override int GetPriority() {
        return 3;
    }

    protected override ArrayElement Evaluate(double left, double right) {
        return new NumberValue2(left * right);
    }
}

internal class DivideToken : BinaryOperatorToken {
    public override byte GetPrecedence() {
        return 6;
    }

    public override void Append(System.Text.StringBuilder builder, FormulaContext context) {
        builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4));
    }

    public override int GetPriority() {
        return 3;
    }

    protected override ArrayElement Evaluate(double left, double right) {
        // Only an exact zero divisor takes this branch: 1 / 0 gives the error constant, while 1 /
        // 0.5 gives 2.
        if (right == 0d) {
            return ErrorConstants.DivisionByZero;
        }
        return new NumberValue2(left / right);
    }
}

internal class PowerToken : BinaryOperatorToken {
    public override byte GetPrecedence() {
        return 7;
    }

    public override void Append(System.Text.StringBuilder builder, FormulaContext context) {
        builder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8));
    }

    public override int GetPriority() {
        return 2;
    }

    protected override ArrayElement Evaluate(double left, double right) {
        // Math.Pow's result is wrapped unchanged; for example 2 and 10 give 1024.
        return new NumberValue2(System.Math.Pow(left, right));
    }
}

internal class ReferenceExpression : CellFormat5 {
	/// <summary>
	/// The application is cast to ParentContainer before reaching the base constructor, so the
	/// language throws InvalidCastException if it is not one.
	/// </summary>
	internal ReferenceExpression(ExcelApplication application, object parent) : base((ParentContainer)application, parent) {
	}
}

internal class NameExpression : ExternSheetCollection {
	internal NameExpression(ExcelApplication application, object parent) : base(application, parent) {
	}
}
