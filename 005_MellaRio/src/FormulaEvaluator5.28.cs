/*
 * Resolves names and prepares formula text for evaluation. GetSheetRecords looks a name up in the
 * Names table, first under each registry key whose value matches the current index marker, then
 * under a fallback prefix. NormalizeReference2 and ParseFormulaText strip a leading formula
 * character and a plus sign before passing the text to ahnh, and NormalizeReference2 then
 * evaluates the result. RewriteFormulaOperators normalizes references and maps operators and
 * delimiters to single characters. It then runs ParseTemplate passes in a fixed order, with later
 * passes gated by a shared flag.
 */
using System;
using System.Text;

using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

		internal partial class FormulaEvaluator5 : IDisposable 
		{

		private bool GetSheetRecords(string A_0, out string A_1)
		{
			A_1 = "";
			bool result = false;
			int index = this.GetCellIntValue(this.formulaEngine);
			// The marker wraps the index in exclamation marks, so index 3 gives "!3!".
			string key = "!" + index.ToString() + "!";
			EngineRegistry registry = this.GetThreadContext(this.formulaEngine);
			if (registry.ahny == null)
			{
				return result;
			}
			// Every registry entry is checked without breaking, so when several entries match, the
			// last match found overwrites A_1.
			foreach (string text in registry.ahny.Keys)
			{
				if (registry.ahny[text].ToString() == key)
				{
					// The lookup key is case-insensitive by uppercasing, so registry key "Sheet1"
					// and name "Total" give "SHEET1!TOTAL".
					string sheetKey = (text + '!' + A_0).ToUpper();
					if (this.Names.ContainsKey(sheetKey))
					{
						A_1 = ((string)this.Names[sheetKey]).ToUpper();
						result = true;
					}
				}
			}
			// The prefixed fallback is tried only when no sheet-qualified entry matched.
			if (!result)
			{
				key = (RecordTableEnumerator.b("", 17) + A_0).ToUpper();
				if (this.Names.ContainsKey(key))
				{
					A_1 = ((string)this.Names[key]).ToUpper();
					result = true;
				}
			}
			return result;
		}

		public string NormalizeReference2(string A_0)
		{
			if (A_0.Length > 0 && A_0[0] == FormulaEngine.FormulaCharacter)
			{
				A_0 = A_0.Substring(1);
			}
			if (A_0.Length > 0 && A_0[0] == '+')
			{
				A_0 = A_0.Substring(1);
			}
			// A leading decimal separator followed by a digit gets a prefix placed before the
			// separator, so ".5" keeps its digits after that prefix.
			if (A_0.Length > 1 && A_0[0] == this.DecimalSeparator && A_0[1] >= '0' && A_0[1] <= '9')
			{
				A_0 = RecordTableEnumerator.b("", 1) + this.DecimalSeparator + A_0.Substring(1);
			}
			string formula = this.ahnh(A_0);
			return this.Evaluate(formula);
		}

		public string ParseFormulaText(string A_0)
		{
			if (A_0.Length > 0 && A_0[0] == FormulaEngine.FormulaCharacter)
			{
				A_0 = A_0.Substring(1);
			}
			if (A_0.Length > 0 && A_0[0] == '+')
			{
				A_0 = A_0.Substring(1);
			}
			bool flag = false;
			if (this.ValidateQuotes)
			{
				flag = this.IsRangeReference(A_0);
			}
			// HasQuotedPrefix is reset to false on every call while ValidateQuotes is off.
			this.HasQuotedPrefix = flag;
			return this.ahnh(A_0.Trim());
		}

		private string RewriteFormulaOperators(string A_0)
		{
			bool flag = false;
			if (A_0.Length > 0 && A_0[0] == '+')
			{
				A_0 = A_0.Substring(1);
			}
			if (A_0 == RecordTableEnumerator.b("", 11) || A_0 == RecordTableEnumerator.b("", 11))
			{
				return RecordTableEnumerator.b("", 11);
			}
			if (A_0.IndexOf(RecordTableEnumerator.b("", 11)) > -1)
			{
				A_0 = A_0.Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
			}
			A_0 = this.NormalizeReferences(A_0);
			StringBuilder stringBuilder = new StringBuilder(A_0);
			// Three replacements produce 'f', 'h' and 'p', which the comparison pass later treats
			// as operators alongside '<', '>' and '='.
			A_0 = stringBuilder.Replace(RecordTableEnumerator.b("", 11), 'f'.ToString()).Replace(RecordTableEnumerator.b("", 11), 'h'.ToString()).Replace(RecordTableEnumerator.b("", 11), 'p'.ToString()).Replace(RecordTableEnumerator.b("", 11), "").Replace(this.SheetDelimiterText, this.ahal.ToString()).Replace(this.OldArgumentDelimiterText, this.ArgumentDelimiterChar.ToString()).ToString();
			// Text that is empty after the replacements is returned without running any
			// ParseTemplate pass.
			if (A_0.Length == 0)
			{
				return A_0;
			}
			flag = true;
			// ParseTemplate may clear flag, and each later pass runs only while flag is still
			// true, ending with the argument delimiter pass.
			A_0 = this.ParseTemplate(A_0, new char[]
			{
				't',
				'v'
			}, new char[]
			{
				this.ahak,
				this.ClosingDelimiterChar
			}, ref flag);
			A_0 = this.ParseTemplate(A_0, new char[]
			{
				'~'
			}, new char[]
			{
				this.ahal
			}, ref flag);
			if (flag)
			{
				A_0 = this.ParseTemplate(A_0, new char[]
				{
					'm',
					'd'
				}, new char[]
				{
					'*',
					'/'
				}, ref flag);
			}
			if (flag)
			{
				A_0 = this.ParseTemplate(A_0, new char[]
				{
					'a',
					's'
				}, new char[]
				{
					'+',
					'-'
				}, ref flag);
			}
			if (flag)
			{
				A_0 = this.ParseTemplate(A_0, new char[]
				{
					'l',
					'g',
					'e',
					'k',
					'j',
					'o'
				}, new char[]
				{
					'<',
					'>',
					'=',
					'f',
					'h',
					'p'
				}, ref flag);
			}
			// These two extra passes run only when IsDirty is set.
			if (this.IsDirty && flag)
			{
				A_0 = this.ParseTemplate(A_0, new char[]
				{
					'\u008a'
				}, new char[]
				{
					'\u0091'
				}, ref flag);
			}
			if (this.IsDirty && flag)
			{
				A_0 = this.ParseTemplate(A_0, new char[]
				{
					'\u0084',
					'\u0085',
					'\u0086'
				}, new char[]
				{
					'\u008b',
					'\u008c',
					'\u008d'
				}, ref flag);
			}
			if (flag)
			{
				A_0 = this.ParseTemplate(A_0, new char[]
				{
					'c'
				}, new char[]
				{
					this.ArgumentDelimiterChar
				}, ref flag);
			}
			return A_0;
		}
	}
