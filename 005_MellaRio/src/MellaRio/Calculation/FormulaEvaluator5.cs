/*
 * Prepares formula text for evaluation. NormalizeOperand and ConvertFormulaPrefix each strip a
 * leading formula character, then a leading plus sign, before calling PrepareFormula;
 * NormalizeOperand also passes the result through ExpandFormulas. TransformFormula swaps marker
 * characters, then calls ExpandPlaceholders group by group, and a cleared flag skips the remaining
 * groups. TryResolveCell looks a cell name up in the aijk() table, first qualified by a matching
 * sheet name, then on its own.
 */
using System;
using System.Text;
namespace MellaRio.Calculation
{
	internal partial class FormulaEvaluator5 : IDisposable
	{
		private bool TryResolveCell(string cellName, out string resolved)
		{
			bool flag = false;
			resolved = "";
			int index = this.ReadIntegerValue(this.aier);
			// The key wraps the index in '!' characters, so index 3 gives "!3!"; a sheet matches
			// when its cache entry has this text.
			string key = '!'.ToString() + index.ToString() + '!';
			WorkbookContext reference = this.GetThreadContext(this.aier);
			// With no cache, the method returns false, leaves resolved empty and skips the
			// unqualified lookup too.
			if (reference.formulaCache == null)
			{
				return flag;
			}
			// Every sheet is checked, so when several sheets match, the last one found sets
			// resolved.
			foreach (string sheetName in reference.formulaCache.Keys)
			{
				string qualifiedName = (sheetName + '!' + cellName).ToUpper();
				if (reference.formulaCache[sheetName].ToString() == key && this.aijk().ContainsKey(qualifiedName))
				{
					resolved = ((string)this.aijk()[qualifiedName]).ToUpper();
					flag = true;
				}
			}
			// The unqualified lookup runs only when no sheet-qualified name was found.
			if (flag)
			{
				return flag;
			}
			key = ("" + cellName).ToUpper();
			if (this.aijk().ContainsKey(key))
			{
				resolved = ((string)this.aijk()[key]).ToUpper();
				flag = true;
			}

			return flag;
		}

		#region Methods

		public string NormalizeOperand(string formula)
		{
			string str;
			if (formula.Length > 0 && formula[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter)
			{
				formula = formula.Substring(1);
			}
			if (formula.Length > 0 && formula[0] == '+')
			{
				formula = formula.Substring(1);
			}
			// A leading aiik() character followed by a digit gets '@' put in front of it, so
			// aiik() then "5" becomes "@", aiik(), "5".
			if (formula.Length > 1 && formula[0] == this.aiik() && formula[1] >= '0' && formula[1] <= '9')
			{
				formula = '@'.ToString() + this.aiik() + formula.Substring(1);
			}
			str = this.PrepareFormula(formula);
			return this.ExpandFormulas(str);
		}

		public string ConvertFormulaPrefix(string formula)
		{
			if (formula.Length > 0 && formula[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter)
			{
				formula = formula.Substring(1);
			}
			if (formula.Length > 0 && formula[0] == '+')
			{
				formula = formula.Substring(1);
			}
			// aifd can be true only when IsResultCached is set; otherwise it is reset to false.
			this.aifd = this.IsResultCached ? this.IsCellRangeReference(formula) : false;
			return this.PrepareFormula(formula.Trim());
		}

		#endregion
		private string TransformFormula(string formula)
		{
			bool flag = false;
			if (formula.Length > 0 && formula[0] == '+')
			{
				formula = formula.Substring(1);
			}
			if (formula == "#NULL!")
			{
				return "#NULL!";
			}
			if (formula == "#NULL!")
			{
				return "#NULL!";
			}
			if (formula.IndexOf("#NULL!") > -1)
			{
				formula = formula.Replace("#NULL!", "#NULL!");
			}
			StringBuilder builder = new StringBuilder(formula = this.aiim(formula));
			// Three control characters become 'f', 'h' and 'p', which the comparison group below
			// lists as placeholders. Empty "()" pairs are removed, and the decimal and thousands
			// tokens become aido and aidl.
			formula = builder.Replace('\x0088'.ToString(), 'f'.ToString()).Replace('\x0083'.ToString(), 'h'.ToString()).Replace('\x0081'.ToString(), 'p'.ToString()).Replace('(' + ')'.ToString(), "").Replace(this.DecimalToken, this.aido.ToString()).Replace(this.ThousandsToken, this.aidl.ToString()).ToString();
			// Empty text is returned at once, before any placeholder expansion.
			if (formula.Length == 0)
			{
				return formula;
			}
			// flag starts true; any ExpandPlaceholders call may clear it, and then each later
			// group is skipped.
			flag = true;
			formula = this.ExpandPlaceholders(formula, new char[] { 't', 'v' }, new char[] { this.aidn, this.aidm }, ref flag);
			formula = this.ExpandPlaceholders(formula, new char[] { '~' }, new char[] { this.aido }, ref flag);
			if (flag)
			{
				formula = this.ExpandPlaceholders(formula, new char[] { 'm', 'd' }, new char[] { '*', '/' }, ref flag);
			}
			if (flag)
			{
				formula = this.ExpandPlaceholders(formula, new char[] { 'a', 's' }, new char[] { '+', '-' }, ref flag);
			}
			if (flag)
			{
				formula = this.ExpandPlaceholders(formula, new char[] { 'l', 'g', 'e', 'k', 'j', 'o' }, new char[] { '<', '>', '=', 'f', 'h', 'p' }, ref flag);
			}
			// These two groups run only while aijq() is true.
			if (this.aijq() && flag)
			{
				formula = this.ExpandPlaceholders(formula, new char[] { '\x008a' }, new char[] { '\x0091' }, ref flag);
			}
			if (this.aijq() && flag)
			{
				formula = this.ExpandPlaceholders(formula, new char[] { '\x0084', '\x0085', '\x0086' }, new char[] { '\x008b', '\x008c', '\x008d' }, ref flag);
			}
			if (flag)
			{
				formula = this.ExpandPlaceholders(formula, new char[] { 'c' }, new char[] { this.aidl }, ref flag);
			}
			return formula;
		}
	}
}
