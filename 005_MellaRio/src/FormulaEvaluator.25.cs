/*
 * Turns formula text into parsed and evaluated form and resolves named references.
 * NormalizeReference and PrepareFormula strip a leading formula character and a leading '+' before
 * handing the text to ParseFormula. NormalizeReference then passes the result to
 * EvaluateExpression, while PrepareFormula records in isPrefixed whether the text is
 * sheet-qualified. TryGetCachedName looks a name up in the external-link table, first under each
 * sheet key that maps to the current sheet, then under a global key. SimplifyExpression rewrites
 * tokens and then runs NormalizeFormula passes over operator groups in a fixed order.
 */
using System;
using System.Text;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Looks up the external name that belongs to the current sheet.
    /// </summary>
    /// <param name="name">name to look up</param>
    private bool TryGetCachedName(string name, out string externalExp)
    {
        externalExp = "";
        bool hasExternalRef = false;

        int index = this.FindIndex(formulaEngine);
        // Registry values hold the sheet index wrapped in '!' characters, so index 3 gives the key
        // "!3!" that each value is compared against.
        string strKey = '!' + index.ToString() + '!';
        SheetRegistry dict = FindWorkSheetIndex(formulaEngine);

        // With no link dictionary, the global lookup below is skipped as well, so the method
        // returns false with an empty expression.
        if (dict.linkDic == null)
        {
            return hasExternalRef;
        }

        // Every key that maps to the current sheet is tried, and if several match, the last hit
        // overwrites externalExp. Lookups use upper case, and the stored expression is upper-cased
        // too.
        foreach (string key in dict.linkDic.Keys)
        {
            if (dict.linkDic[key].ToString() == strKey)
            {
                string fullName = (key + '!' + name).ToUpper();
                if (this.GetExternalLink().ContainsKey(fullName))
                {
                    externalExp = ((string)this.GetExternalLink()[fullName]).ToUpper();
                    hasExternalRef = true;
                }
            }
        }
        // A sheet-scoped match takes priority over the global fallback below.
        if (hasExternalRef)
        {
            return hasExternalRef;
        }

        // The global entry is keyed by the string from RecordTableEnumerator.b for 5, followed by
        // the name.
        string globalName = (RecordTableEnumerator.b("", 5) + name).ToUpper();
        if (this.GetExternalLink().ContainsKey(globalName))
        {
            externalExp = ((string)this.GetExternalLink()[globalName]).ToUpper();
            hasExternalRef = true;
        }
        return hasExternalRef;
    }

    public string NormalizeReference(string formula)
    {
        if (formula.Length > 0 && formula[0] == FormulaEngine.FormulaCharacter)
        {
            formula = formula.Substring(1);
        }
        if (formula.Length > 0 && formula[0] == '+')
        {
            formula = formula.Substring(1);
        }
        // When the text has at least two characters and starts with the prefix character followed
        // by a digit, the string from RecordTableEnumerator.b for 15 is put in front before
        // parsing.
        if (formula.Length > 1 && formula[0] == this.GetPrefixChar() && formula[1] >= '0' && formula[1] <= '9')
        {
            formula = RecordTableEnumerator.b("", 15) + this.GetPrefixChar() + formula.Substring(1);
        }
        string parsed = this.ParseFormula(formula);
        return this.EvaluateExpression(parsed);
    }

    public string PrepareFormula(string formula)
    {
        if (formula.Length > 0 && formula[0] == FormulaEngine.FormulaCharacter)
        {
            formula = formula.Substring(1);
        }
        if (formula.Length > 0 && formula[0] == '+')
        {
            formula = formula.Substring(1);
        }
        // The sheet-qualified check runs only when isCaseSensitive is set; otherwise isPrefixed is
        // reset to false on each call.
        bool prefixed = false;
        if (this.isCaseSensitive)
        {
            prefixed = this.IsSheetQualifiedReference(formula);
        }
        this.isPrefixed = prefixed;
        // Unlike NormalizeReference, this path trims surrounding whitespace before parsing.
        return this.ParseFormula(formula.Trim());
    }

    /// <summary>
    /// Replaces the operator placeholders of a parsed expression.
    /// </summary>
    /// <param name="expression">The string to be handled.</param>
    /// <returns>The handled string.</returns>
    private string SimplifyExpression(string expression)
    {
        bool found;
        if (expression.Length > 0 && expression[0] == '+')
        {
            expression = expression.Substring(1);
        }
        if (expression == RecordTableEnumerator.b("", 10))
        {
            return RecordTableEnumerator.b("", 10);
        }
        if (expression == RecordTableEnumerator.b("", 10))
        {
            return RecordTableEnumerator.b("", 10);
        }
        if (expression.IndexOf(RecordTableEnumerator.b("", 10)) > -1)
        {
            expression = expression.Replace(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }

        var builder = new StringBuilder(this.NormalizeFormula(expression));
        // operatorText and separatorText are collapsed to operatorChar and separatorChar, so the
        // passes below can work on single characters.
        expression = builder.Replace(RecordTableEnumerator.b("", 10), 'f'.ToString()).Replace(RecordTableEnumerator.b("", 10), 'h'.ToString()).Replace(RecordTableEnumerator.b("", 10), 'p'.ToString()).Replace(RecordTableEnumerator.b("", 10), "").Replace(this.operatorText, this.operatorChar.ToString()).Replace(this.separatorText, this.separatorChar.ToString()).ToString();

        // An expression that has become empty is returned without running any pass.
        if (expression.Length == 0)
        {
            return expression;
        }

        // found starts true, and each NormalizeFormula call may clear it through the ref
        // parameter. The first two passes always run, but once found is false, every later pass
        // guarded by it is skipped.
        found = true;
        expression = this.NormalizeFormula(expression, new char[] { 't', 'v' }, new char[] { SecondMarker, FirstMarker }, ref found);
        expression = this.NormalizeFormula(expression, new char[] { '~' }, new char[] { this.operatorChar }, ref found);
        if (found)
        {
            // Multiplication and division are handled before addition and subtraction, and those
            // before the comparison group, following usual operator precedence.
            expression = this.NormalizeFormula(expression, new char[] { 'm', 'd' }, new char[] { '*', '/' }, ref found);
        }
        if (found)
        {
            expression = this.NormalizeFormula(expression, new char[] { 'a', 's' }, new char[] { '+', '-' }, ref found);
        }
        if (found)
        {
            expression = this.NormalizeFormula(expression, new char[] { 'l', 'g', 'e', 'k', 'j', 'o' }, new char[] { '<', '>', '=', 'f', 'h', 'p' }, ref found);
        }
        // These two passes additionally require IsAutoCalculate to return true.
        if (this.IsAutoCalculate() && found)
        {
            expression = this.NormalizeFormula(expression, new char[] { '\u008A' }, new char[] { '\u0091' }, ref found);
        }
        if (this.IsAutoCalculate() && found)
        {
            expression = this.NormalizeFormula(expression, new char[] { '\u0084', '\u0085', '\u0086' }, new char[] { '\u008B', '\u008C', '\u008D' }, ref found);
        }
        if (found)
        {
            // The separator pass runs last, after all operator groups.
            expression = this.NormalizeFormula(expression, new char[] { 'c' }, new char[] { this.separatorChar }, ref found);
        }
        return expression;
    }
}
