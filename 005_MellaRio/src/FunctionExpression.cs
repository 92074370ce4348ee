/*
 * Models a call to a defined name with an argument list inside a parsed formula. SetArguments
 * turns an empty array into null and checks the count against the source's minimum and maximum.
 * Evaluate and Bind use the source's scope and each argument's scope to decide whether the call
 * must run as an array; Bind then returns a FormulaGroup, an evaluator from the resolved cell, or
 * a constant. AppendTo writes the call back as text, and IsSameAs and FindExpression work over the
 * name and its arguments.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FunctionExpression : ParseNode {
	public FunctionExpression(DefinedName name) {
		definedName = name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DefinedName Owner() {
		return this.definedName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ExpressionKind Kind() {
		return ExpressionKind.Function;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Value() {
		return this.definedName;
	}

	/// <summary>
	/// Keeps the source's own scope unless that scope is not Array and some argument forces the
	/// call into Array scope.
	/// </summary>
	public override BindingScope Evaluate(ParseContext context) {
		CellValueSource source = definedName.GetSource();
		BindingScope scope = ((Operand)source).GetScope();
		if ((scope == BindingScope.Array) || (arguments == null) || (arguments.Length <= 0) || !HasArrayArgument(context)) {
			return scope;
		}
		return BindingScope.Array;
	}

	/// <summary>
	/// Returns true at the first non-null argument whose slot the source does not already declare
	/// as Array but which evaluates to Array in this context; null arguments are skipped.
	/// </summary>
	private bool HasArrayArgument(ParseContext context) {
		CellValueSource source = definedName.GetSource();
		int index = 0;
		while (true) {
			if (index < arguments.Length) {
				Cell argument = arguments[index];
				if ((argument == null) || (source.GetArgumentScope(index) == BindingScope.Array) || (argument.GetScope(context) != BindingScope.Array)) {
					index++;
					continue;
				}
				return true;
			}
			return false;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte ReturnClass() {
		// Returns 33 when the source has a fixed argument count and 34 otherwise.
		if (definedName.GetSource().HasFixedArgumentCount()) {
			return 33;
		}
		return 34;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ArgumentCount() {
		if (this.arguments != null) {
			return this.arguments.Length;
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Cell[] Arguments() {
		return this.arguments;
	}

	/// <summary>
	/// The array is stored before the count checks run, so a call that throws still leaves the new
	/// arguments assigned.
	/// </summary>
	public void SetArguments(Cell[] values) {
		if (values != null && values.Length < 1) {
			values = null;
		}
		this.arguments = values;
		if (values != null) {
			CellValueSource source = definedName.GetSource();
			if (values.Length > source.MaxArgumentCount()) {
				throw new SpreadsheetException2(ErrorCode2.InvalidArgumentCount, RecordTableEnumerator.Decrypt("", 8) + definedName.GetName());
			}
			if (values.Length < source.MinArgumentCount()) {
				throw new SpreadsheetException2(ErrorCode2.InvalidArgumentCount, RecordTableEnumerator.Decrypt("", 8) + definedName.GetName());
			}
		}
	}

	public override void AppendTo(StringBuilder builder, ParseContext context) {
		builder.Append(definedName.GetName());
		builder.Append('(');
		if (this.arguments != null && this.arguments.Length > 0) {
			// Local formulas use ';' between arguments and all others use ','. A null argument
			// still gets its separator, so arguments a, null, b give "F(a,,b)". The final Length--
			// drops the trailing separator.
			if (context != null && context.GetEntryType() == EntryType.LocalFormula) {
				char c = ';';
				Cell[] items = this.arguments;
				int num = 0;
				while (num < items.Length) {
					Cell item = items[num];
					if (item != null) {
						item.WriteTo(builder, context);
					}
					builder.Append(c);
					num++;
				}
				builder.Length--;
			} else {
				char c2 = ',';
				Cell[] items = this.arguments;
				int num2 = 0;
				while (num2 < items.Length) {
					Cell item2 = items[num2];
					if (item2 != null) {
						item2.WriteTo(builder, context);
					}
					builder.Append(c2);
					num2++;
				}
				builder.Length--;
			}
		}
		builder.Append(')');
	}

	protected override Cell Dereference(ParseContext context) {
		return null;
	}

	/// <summary>
	/// An Unknown token kind wraps this node itself as a constant. If Resolve yields null, Bind
	/// falls back to a constant of null.
	/// </summary>
	public override ArgumentEvaluator Bind(ParseContext context, BindingScope scope) {
		TokenKind2 kind = definedName.GetTokenKind();
		if (kind == TokenKind2.Unknown) {
			return new ConstantExpression((Cell)this);
		}
		// Indirect calls and sources already in Array scope skip grouping even when the formula or
		// an argument is an array.
		if (kind != TokenKind2.Indirect && ((Operand)this.definedName.GetSource()).GetScope() != BindingScope.Array && this.arguments != null && this.arguments.Length > 0 && (IsMissingArgument(context, scope) || HasArrayArgument(context))) {
			ArgumentEvaluator evaluator = new FormulaGroup(this, context, scope);
			return evaluator;
		}
		Cell resolved = Resolve(context);
		if (resolved != null) {
			return resolved.CreateEvaluator(context, scope);
		}
		return new ConstantExpression((Cell)null);
	}

	/// <summary>
	/// True inside an array formula or when the requested scope is Array.
	/// </summary>
	internal static bool IsMissingArgument(ParseContext context, BindingScope scope) {
		if (context.IsArrayFormula()) {
			return true;
		}
		return scope == BindingScope.Array;
	}

	public override bool IsSameAs(Cell other) {
		if (other.GetKind() != ExpressionKind.Function) {
			return false;
		}
		FunctionExpression function = (FunctionExpression)(object)other;
		if (definedName.GetName() != function.definedName.GetName()) {
			return false;
		}
		if (!ArrayFactory.AreEqual(arguments, function.arguments)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks this node first, then each argument in order, and returns the first match found.
	/// </summary>
	public override Cell FindExpression(Cell expression) {
		if (((AreaTokenBase)this).Matches(expression)) {
			return this;
		}
		if (arguments == null) {
			return null;
		}
		if (arguments.Length <= 0) {
			return null;
		}
		for (int i = 0; i < arguments.Length; i++) {
			Cell found;
			if (arguments[i] != null && (found = arguments[i].Find(expression)) != null) {
				return found;
			}
		}
		return null;
	}
}
