internal partial class DoubleLiteral : ParsedToken {
	public DoubleLiteral(double value) {
		vrp = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Value() {
		return vrp;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind3 KindOf() {
		return ValueKind3.Number;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object BoxedValue() {
		return vrp;
	}

	/// <summary>
	/// Returns 30 only for a whole number from 0 to 65535, otherwise 31: 3.0 gives 30, while 3.5,
	/// -1 and 70000 each give 31.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override byte TokenCode() {
		int whole;
		whole = (int)vrp;
		if (vrp != whole) {
			return 31;
		}

		if (whole < 0) {
			return 31;
		}

		if (whole > 65535) {
			return 31;
		}

		return 30;
	}

	public override bool DependsOn(Cell cell) {
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsConstant() {
		return true;
	}

	public override DoubleLiteral Bind(Context context, Binder binder) {
		return this;
	}

	public override TextCriterion ToText(Context context) {
		return new TextCriterion(vrp.ToString());
	}

	/// <summary>
	/// Any value that does not compare equal to zero, NaN included, gives true; 0 and -0 give
	/// false.
	/// </summary>
	public override ActionTarget ToBoolean(Context context) {
		return new ActionTarget(!(vrp == 0d));
	}

	/// <summary>
	/// Values at or above 1e21, and values whose magnitude is at most 1e-21 (zero included), use
	/// the default ToString; all others, including large negatives, go through
	/// DoubleFormatter.astx.
	/// </summary>
	public override void WriteTo(System.Text.StringBuilder builder, Context context) {
		if (!(vrp >= 1e+21)) {
			if (!(System.Math.Abs(vrp) <= 1e-21)) {
				builder.Append(DoubleFormatter.astx(vrp));
				return;
			}
		}

		builder.Append(vrp.ToString());
	}

	public override bool SameValue(Operand other) {
		// The kind check comes before the cast, so a non-number operand returns false instead of
		// throwing; because == is used, NaN never matches itself.
		if (other.__nc2356069e9d1e79ca9243781() == ValueKind3.Number) {
			return ((DoubleLiteral)other).vrp == vrp;
		}

		return false;
	}

	/// <summary>
	/// Creates the shared zero instance once, when the type is first used.
	/// </summary>
	static DoubleLiteral() {
		Zero2 = new DoubleLiteral(0d);
	}
}
