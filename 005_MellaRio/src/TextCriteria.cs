/*
 * Represents a text constant in a criteria expression. It reports itself as a string, can become a
 * number in numeric contexts or a boolean for the words TRUE and FALSE, and prints itself as a
 * quoted literal. Compile must run before IsSameAs for pattern matching to apply; until then
 * comparison is a case-insensitive string compare.
 */
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextCriteria : ConstantBase
	{
		#region Constructors

		public TextCriteria(string formulaString)
		{
			Text = formulaString;
		}

		#endregion

		#region Properties

		public string Text
		{
			get { return m_formExp; }
			set { m_formExp = value; }
		}

		#endregion

		#region Public Members

		public override ValueKind GetKind()
		{
			return ValueKind.String;
		}

		public override object GetValue()
		{
			return m_formExp;
		}

		public override byte GetRecordId()
		{
			return 0x17;
		}

		public override bool Matches(ICellValue value)
		{
			return false;
		}

		public override bool CanCompare()
		{
			return true;
		}

		public override NumberLiteral Evaluate(EvalContext parentRecord, CriteriaContext parentType)
		{
			// Only numeric contexts yield a number, parsed from the text; every other context gets
			// null.
			if (CriteriaHelper.IsNumericContext(parentType))
			{
				return CriteriaHelper.ParseNumber(m_formExp, parentRecord);
			}

			return null;
		}

		public override TextCriteria Resolve(EvalContext parentRecord)
		{
			return this;
		}

		public override BooleanOperand EvaluateOperator(EvalContext parentRecord)
		{
			// Upper-casing makes the test case-insensitive, so "true" and "True" both give true;
			// any other text gives null.
			var name = m_formExp.ToUpper();

			if (name.Equals("TRUE"))
			{
				return new BooleanOperand(true);
			}

			if (name.Equals("FALSE"))
			{
				return new BooleanOperand(false);
			}

			return null;
		}

		public override void AppendQuoted(StringBuilder sb, EvalContext fSheet)
		{
			sb.Append('"');
			// Embedded quotes are doubled, so a"b is written as "a""b".
			sb.Append(m_formExp.Replace("\"", "\"\""));
			sb.Append('"');
		}

		#endregion

		#region Internal Methods

		public void Compile(EvalContext fParent)
		{
			// Null or empty text leaves m_reg unchanged, which keeps IsSameAs on the plain
			// comparison.
			if ((m_formExp != null) && (m_formExp != ""))
			{
				m_reg = fParent.CreatePattern(m_formExp);
			}
		}

		public bool IsSameAs(TextCriteria s)
		{
			// Whichever side has a compiled pattern is matched against the other side's raw text,
			// with this side checked first.
			if (m_reg != null)
			{
				return Compare(m_reg, s.m_formExp);
			}

			if (s.m_reg != null)
			{
				return Compare(s.m_reg, m_formExp);
			}

			return string.Compare(m_formExp, s.m_formExp, true) == 0;
		}

		/// <summary>
		/// The pattern object may be a Regex or a string, and a string is compared
		/// case-insensitively.
		/// </summary>
		static bool Compare(object o1, string s2)
		{
			if (o1 is Regex)
			{
				return ((Regex)o1).IsMatch(s2);
			}

			return string.Compare((string)o1, s2, true) == 0;
		}

		#endregion

		#region Static

		static TextCriteria()
		{
			// Empty is one shared instance with empty text.
			Empty = new TextCriteria("");
		}

		#endregion
	}
