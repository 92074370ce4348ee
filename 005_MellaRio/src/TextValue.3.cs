/*
 * Holds a string constant in an expression tree. It reports TokenKind.String and tag 23, is always
 * constant and resolves to itself. Prepare turns the text into a pattern through the context.
 * MatchesValue then uses a Regex or string pattern from either side and falls back to a
 * case-insensitive text comparison.
 */
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextValue : Expression {
	static TextValue() {
		Empty = new TextValue("");
	}

	public TextValue(string value) {
		text = value;
	}

	public string Text {
		get {
			return text;
		}
		set {
			text = value;
		}
	}

	public override TokenKind GetValueType() {
		return TokenKind.String;
	}

	public override object GetValue() {
		return text;
	}

	public override byte GetTag() {
		return 23;
	}

	public override bool Accept(CellTarget target) {
		return false;
	}

	public override bool IsConstant {
		get {
			return true;
		}
	}

	public override EvaluatedValue Evaluate(ParseContext context, EvalOptions options) {
		// Evaluate yields null unless ConstantFactory.arhz accepts the options.
		if (ConstantFactory.arhz(options)) {
			return ConstantFactory.arhx(text, context);
		}
		return null;
	}

	public override TextValue Resolve(ParseContext context) {
		return this;
	}

	public override BooleanConstant ToBoolean(ParseContext context) {
		// When the upper-cased text matches neither constant, the result is null rather than a
		// boolean.
		string upper = text.ToUpper();
		if (upper.Equals(System_String_a)) {
			return new BooleanConstant(true);
		}
		if (upper.Equals(System_String_a)) {
			return new BooleanConstant(false);
		}
		return null;
	}

	public override void AppendQuoted(StringBuilder builder, ParseContext context) {
		builder.Append('"');
		builder.Append(text.Replace(System_String_a, System_String_a));
		builder.Append('"');
	}

	public void Prepare(ParseContext context) {
		if (text != null) {
			// Null and empty text leave pattern as it was, so such values later compare by plain
			// text.
			if (!(text == "")) {
				pattern = context.fpe(text);
			}
		}
	}

	public bool MatchesValue(TextValue other) {
		// This value's pattern wins over the other's, and the other's text is the input matched;
		// with neither prepared, the texts are compared ignoring case.
		if (pattern != null) {
			return MatchesPattern(pattern, other.text);
		}
		if (other.pattern != null) {
			return MatchesPattern(other.pattern, text);
		}
		return string.Compare(text, other.text, true) == 0;
	}

	/// <summary>
	/// Any pattern that is not a Regex is cast to string and compared ignoring case; a pattern of
	/// any other type would throw on the cast.
	/// </summary>
	private static bool MatchesPattern(object pattern, string value) {
		if (pattern is Regex) {
			return ((Regex)pattern).IsMatch(value);
		}
		return string.Compare((string)pattern, value, true) == 0;
	}
}
