/*
 * Holds a text constant in a formula and supplies its value, formula text, boolean reading and
 * match test. Prepare may compile the text into a pattern through the parse context. MatchesOther
 * then uses whichever of the two tokens has a pattern, so Prepare has to run before matching for
 * pattern matching to apply.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio
{
	internal class StringToken : ArrayTokenBase
	{
		/// <summary>
		/// Shared instance holding the empty string.
		/// </summary>
		internal static readonly StringToken Empty2;

		private string text;

		/// <summary>
		/// Stays null until Prepare runs on non-empty text; IsMatch treats it as either a Regex or
		/// a string.
		/// </summary>
		private object compiledPattern;

		static StringToken()
		{
			Empty2 = new StringToken("");
		}

		public StringToken(string A_0)
		{
			text = A_0;
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public override TokenKind GetKind()
		{
			return TokenKind.Constant;
		}

		public override object GetValue()
		{
			return text;
		}


		public override byte GetTokenClass()
		{
			return 23;
		}


		public override bool IsEquivalentTo(Operand A_0)
		{
			return false;
		}


		public override bool IsConstant()
		{
			return true;
		}

		/// <summary>
		/// Returns null when CellFactory.CanEvaluate rejects the evaluation context.
		/// </summary>
		public override EvalResult Evaluate(ParseContext A_0, EvalContext A_1)
		{
			if (CellFactory.CanEvaluate(A_1))
			{
				return CellFactory.CreateString(text, A_0);
			}
			return null;
		}

		public override StringToken Resolve(ParseContext A_0)
		{
			return this;
		}

		/// <summary>
		/// Matching ignores case, so "True" gives true and "false" gives false. Any other text
		/// gives null rather than an error.
		/// </summary>
		public override BoolResult ParseBoolean(ParseContext A_0)
		{
			string upper = text.ToUpper();
			if (upper.Equals("TRUE"))
			{
				return new BoolResult(true);
			}
			if (upper.Equals("FALSE"))
			{
				return new BoolResult(false);
			}
			return null;
		}

		public override void WriteTo(System.Text.StringBuilder A_0, ParseContext A_1)
		{
			int stringKey = 15;
			A_0.Append('"');
			A_0.Append(text.Replace(RecordTableEnumerator.GetString("", stringKey), RecordTableEnumerator.GetString("", stringKey)));
			A_0.Append('"');
		}


		public void Prepare(ParseContext A_0)
		{
			if (text == null || text == "")
			{
				return;
			}
			compiledPattern = A_0.CreateWildcardPattern(text);

		}


		/// <summary>
		/// This token's pattern takes precedence over the other's. With neither, the texts compare
		/// equal ignoring case.
		/// </summary>
		public bool MatchesOther(StringToken A_0)
		{
			if (compiledPattern != null)
			{
				return IsMatch(compiledPattern, A_0.text);
			}
			if (A_0.compiledPattern != null)
			{
				return IsMatch(A_0.compiledPattern, text);
			}
			return string.Compare(text, A_0.text, true) == 0;
		}

		/// <summary>
		/// A non-Regex pattern is compared as plain text, ignoring case.
		/// </summary>
		private static bool IsMatch(object A_0, string A_1)
		{
			if (A_0 is System.Text.RegularExpressions.Regex)
			{
				return ((System.Text.RegularExpressions.Regex)A_0).IsMatch(A_1);
			}
			return string.Compare((string)A_0, A_1, true) == 0;
		}
	}
}
