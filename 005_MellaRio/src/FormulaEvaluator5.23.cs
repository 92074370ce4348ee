/*
 * Evaluates spreadsheet cells and single formula tokens, and keeps each parsed formula with its
 * computed text in Cache() under a cell name. ComputeCellValue reads a cell's raw value from an
 * engine, parses formula text once into a ValueHolder, and returns the resolved text. ParseToken
 * sorts a token into a literal, number, boolean, cell reference or expression; references go
 * through ResolveReference, which switches formulaEngine and ahag to the target cell and restores
 * them afterwards. OnValueChanged reacts to edits by reparsing or dropping the cached entry and
 * then recalculating dependents. Because cache lookups key on ahag, every switch of ahag must be
 * paired with its restore.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    private string ComputeCellValue(int row, int column, IFormulaEngine engine)
    {
        // The lookup uses ahag rather than row and column, so callers must set ahag to the name of
        // the cell at (row, column) first; EvaluateOn and ResolveReference do this.
        ValueHolder formula = Cache()[ahag] as ValueHolder;
        object value = engine.GetCaculateValue(row, column);
        string text1 = value != null ? value.ToString() : "";
        // Only a formula with no cached entry is parsed here; a cached ValueHolder goes straight
        // to the block below.
        if (text1.Length > 0 && text1[0] == FormulaEngine.FormulaCharacter && formula == null)
        {
            formula = new ValueHolder();
            formula.FirstValue = value.ToString();
            // An empty dependency map is registered for the cell so that later tracking has
            // somewhere to add entries.
            if (!DependencyGraph().ContainsKey(ahag))
            {
                DependencyGraph().Add(ahag, new Hashtable());
            }
            bool parsed = true;
            try
            {
                formula.ThirdValue = ParseFormulaText(value.ToString());
            }
            catch (Exception e)
            {
                // With errorsAsText, the exception message becomes the returned text and nothing
                // is cached, so the next call parses again; otherwise the message is stored as the
                // formula's computed value and cached.
                if (errorsAsText)
                {
                    text1 = e.Message;
                    formula = null;
                }
                else
                {
                    formula.SecondValue = e.Message;
                }
                parsed = false;
            }
            if (parsed)
            {
                formula.SecondValue = ResolveCachedValue(formula.ThirdValue);
            }
            if (formula != null)
            {
                formula.Sentinel = ahac;
                Cache().Add(ahag, formula);
                text1 = formula.SecondValue != null ? formula.SecondValue : "";
            }
        }
        if (formula != null)
        {
            // In errorsAsText mode the cached parse is resolved again on every call, so the text
            // reflects current inputs; otherwise the stored SecondValue is returned as is.
            if (errorsAsText)
            {
                text1 = ResolveCachedValue(formula.ThirdValue);
                formula.SecondValue = text1;
                formula.Sentinel = ahac;
            }
            else
            {
                text1 = formula.SecondValue != null ? formula.SecondValue : "";
            }
        }
        if (text1 == null)
        {
            text1 = "";
        }
        double d1;
        // When the text ends with the string from RecordTableEnumerator.b and everything but the
        // last character parses as a number, that number is divided by 100: a numeric part of 25
        // becomes 0.25.
        if (text1.EndsWith(RecordTableEnumerator.b("", 7))
            && double.TryParse(text1.Substring(0, text1.Length - 1), NumberStyles.Any, null, out d1))
        {
            double percent = d1 / 100d;
            text1 = percent.ToString();
        }
        return text1;
    }

    /// <summary>
    /// Turns one token into its value text; empty tokens give "", and a reference to the cell being
    /// computed throws ArgumentException.
    /// </summary>
    public virtual string ParseToken(string token)
    {
        if (IsNullOrEmptyName(token))
        {
            return "";
        }
        // Tokens whose first character matches the first character of ahed are returned unchanged.
        if (token[0] == ahed[0])
        {
            return token;
        }
        if (token[0] == '\u0092' || token[0] == 'q')
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            return Evaluate(token);
        }
        // For this two-character prefix the operand after the first character is evaluated and
        // negated, so an operand giving "3" returns "-3"; a non-numeric operand falls back to
        // evaluating the whole token.
        if (token.Length > 1 && token.Substring(0, 2) == RecordTableEnumerator.b("", 6))
        {
            token = token.Replace('{', '(');
            token = token.Replace('}', ')');
            string operand = token.Substring(1);
            operand = Evaluate(operand);
            double negated = 0d;
            if (!double.TryParse(operand, out negated))
            {
                return Evaluate(token);
            }
            negated = -negated;
            return negated.ToString();
        }
        if (token.StartsWith(RecordTableEnumerator.b("", 6)))
        {
            token = RecordTableEnumerator.b("", 6) + token.Substring(3);
        }
        else if (token.StartsWith(RecordTableEnumerator.b("", 6)))
        {
            token = RecordTableEnumerator.b("", 6) + token.Substring(2);
        }
        // Replacing 'u' with '-' lets the numeric test below see a leading minus sign.
        token = token.Replace('u', '-');
        if (!char.IsUpper(token[0])
            && (char.IsDigit(token[0]) || token[0] == DecimalSeparator() || token[0] == '-' || token[0] == 'n'))
        {
            // A leading 'n' is stripped before parsing the number.
            if (token[0] == 'n')
            {
                token = token.Substring(1);
            }
            double number;
            NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite
                | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign
                | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
            if (double.TryParse(token, styles, null, out number))
            {
                // While IsBusy() is true the token keeps its written form, so "1.50" stays "1.50"
                // instead of being reformatted to "1.5".
                if (IsBusy())
                {
                    return token;
                }
                return number.ToString();
            }
            if (token.StartsWith(trueText) || token.StartsWith(falseText))
            {
                return token;
            }
        }
        // A token with none of these operator or bracket characters that starts with an uppercase
        // letter, or any token starting with '!', is handled as a cell reference.
        bool isReference = (token.IndexOfAny(new char[] { '+', '-', '/', '*', ')', ')', '{' }) == -1 && char.IsUpper(token[0]))
            || token[0] == '!';
        if (isReference)
        {
            // A reference equal to ahag is a self-reference: it is removed from its own dependent
            // list and from the index before the error is thrown.
            if (token == ahag)
            {
                ArrayList dependents = (ArrayList)DependentCells()[token];
                if (dependents != null && dependents.IndexOf(token) > -1)
                {
                    dependents.Remove(token);
                }
                RemoveFromIndex(ahag);
                throw new ArgumentException(ErrorMessages[ahap] + token);
            }
            string result = ResolveReference(token);
            if (token == trueText || token == falseText)
            {
                return result;
            }
            double cellNumber;
            // Unless IsBusy(), a numeric reference result is normalized through double.ToString
            // after removing occurrences of ahed.
            if (!IsBusy() && result.Length > 0
                && double.TryParse(result.Replace(ahed, ""), NumberStyles.Any, null, out cellNumber))
            {
                result = cellNumber.ToString();
            }
            // Recording the reference lets a later change to it trigger recalculation of this
            // cell.
            TrackDependency(token);
            return result;
        }
        // Anything else is an expression: braces become parentheses, PrepareExpression runs, and
        // the same divide-by-100 suffix rule is applied before evaluation.
        token = token.Replace('{', '(');
        token = token.Replace('}', ')');
        token = PrepareExpression(token);
        double percentValue;
        if (token.EndsWith(RecordTableEnumerator.b("", 6))
            && double.TryParse(token.Substring(0, token.Length - 1), NumberStyles.Any, null, out percentValue))
        {
            double scaled = percentValue / 100d;
            token = scaled.ToString();
        }
        if (token == RecordTableEnumerator.b("", 6))
        {
            return RecordTableEnumerator.b("", 6);
        }
        return Evaluate(token);
    }

    /// <summary>
    /// Returns the value text of a cell reference, optionally qualified with a sheet prefix ending
    /// in '!'.
    /// </summary>
    public string ResolveReference(string reference)
    {
        if (reference == trueText || reference == falseText)
        {
            return reference;
        }
        int num1 = reference.LastIndexOf('!');
        IFormulaEngine savedEngine = formulaEngine;
        EngineRegistry registry = GetThreadContext(formulaEngine);
        int num2;
        int num3;
        // The prefix including '!' keys EnginesByPrefix: for "Sheet2!A1" the key is "Sheet2!",
        // while row and column are parsed from the full reference.
        if (num1 > -1 && registry.EnginesByPrefix != null)
        {
            formulaEngine = (IFormulaEngine)registry.EnginesByPrefix[reference.Substring(0, num1 + 1)];
            num2 = ParseTokenIndex(reference);
            num3 = ParseColumnIndex(reference);
        }
        else
        {
            num2 = ParseTokenIndex(reference);
            num3 = ParseColumnIndex(reference);
            // An unqualified reference gets the current engine's prefix so that it matches the
            // names used as cache keys.
            if (HasSheetReference() && registry.PrefixesByEngine != null)
            {
                reference = string.Concat(registry.PrefixesByEngine[formulaEngine], reference);
            }
        }
        // ahag is saved and set to the reference so that ComputeCellValue reads the target's cache
        // entry.
        string str = ahag;
        ahag = reference;
        if (CellCount > 0)
        {
            // A reference already in ActiveChain is treated as a cycle: state is restored first,
            // so the lookup-table entry created and returned is keyed by the calling cell.
            if (ActiveChain.IndexOf(ahag) > -1 && ahar > 0)
            {
                formulaEngine = savedEngine;
                ahag = str;
                if (!GetLookupTable().ContainsKey(ahag))
                {
                    GetLookupTable().Add(ahag, RecordTableEnumerator.b("", 3));
                }
                return GetLookupTable()[ahag].ToString();
            }
            // Values already in the lookup table are returned without computing the cell again.
            if (GetLookupTable().ContainsKey(ahag) && ahar > 0)
            {
                return GetLookupTable()[ahag].ToString();
            }
        }
        string value = ComputeCellValue(num2, num3, formulaEngine);
        formulaEngine = savedEngine;
        ahag = str;
        return value;
    }

    /// <summary>
    /// Uses the current formulaEngine and the current ahag, so ahag must already name the cell at
    /// (row, column).
    /// </summary>
    public string Evaluate(int row, int column)
    {
        return ComputeCellValue(row, column, formulaEngine);
    }

    public string EvaluateOn(IFormulaEngine engine, int row, int column)
    {
        EngineRegistry registry = GetThreadContext(engine);
        // The name is the engine's sheet prefix, if any, followed by the column name and the row
        // number, and it is used as ahag while the cell is computed.
        string str = registry.PrefixesByEngine == null ? "" : registry.PrefixesByEngine[engine].ToString();
        string str1 = str;
        str1 = str1 + CellLabel.GetColumnName(column) + row.ToString();
        IFormulaEngine previousEngine = formulaEngine;
        string str2 = ahag;
        ahag = str1;
        formulaEngine = engine;
        string result = ComputeCellValue(row, column, engine);
        formulaEngine = previousEngine;
        ahag = str2;
        return result;
    }

    internal void OnValueChanged(object sender, ValueChangedEventArgs e)
    {
        // Writing back through SetCaculateValue below sets IsCalculating, so the change event that
        // write raises returns here without doing anything.
        if (IsCalculating)
        {
            return;
        }
        IFormulaEngine engine = sender as IFormulaEngine;
        formulaEngine = sender as IFormulaEngine;
        bool valueChanged = true;
        EngineRegistry registry = GetThreadContext(engine);
        string name = string.Concat(CellLabel.GetColumnName(e.Column), e.Row.ToString());
        if (registry.Sheets != null && registry.Sheets.Count > 0)
        {
            string prefix = registry.PrefixesByEngine[engine] as string;
            name = string.Concat(prefix, name);
        }
        // Only formula text is parsed and cached; other values take the removal branch below.
        if (e.Value.Length > 0 && e.Value[0] == FormulaEngine.FormulaCharacter)
        {
            ahag = name;
            bool parsed = true;
            ValueHolder formula;
            if (!Cache().ContainsKey(name))
            {
                formula = new ValueHolder();
                formula.FirstValue = e.Value;
                if (!DependencyGraph().ContainsKey(name))
                {
                    DependencyGraph().Add(name, new Hashtable());
                }
                try
                {
                    formula.ThirdValue = ParseFormulaText(e.Value);
                }
                catch (Exception ex)
                {
                    formula.SecondValue = ex.Message;
                    parsed = false;
                }
                if (parsed)
                {
                    formula.SecondValue = ResolveCachedValue(formula.ThirdValue);
                }
                formula.Sentinel = ahac;
                if (!Cache().ContainsKey(name))
                {
                    Cache().Add(name, formula);
                }
                else
                {
                    Cache()[name] = formula;
                }
            }
            else
            {
                formula = Cache()[name] as ValueHolder;
                // The formula is reparsed only when its text changed or when an earlier parse left
                // ThirdValue null.
                if (e.Value != formula.FirstValue || formula.ThirdValue == null)
                {
                    formula.FirstValue = e.Value;
                    try
                    {
                        formula.ThirdValue = ParseFormulaText(e.Value);
                    }
                    catch (Exception ex)
                    {
                        formula.SecondValue = ex.Message;
                        parsed = false;
                    }
                }
                if (parsed)
                {
                    string newValue = ResolveCachedValue(formula.ThirdValue);
                    // An unchanged result still counts as a change when isVolatile is set, so
                    // volatile cells always recalculate their dependents.
                    valueChanged = newValue != formula.SecondValue ? true : isVolatile;
                    formula.SecondValue = newValue;
                }
                formula.Sentinel = ahac;
            }
            // Values are stored only when ahag still equals this cell's name after resolution.
            if (CellCount > 0 && parsed && !IsEvaluating && name == ahag)
            {
                StoreCellValues(formula);
            }
            bool wasCalculating = IsCalculating;
            IsCalculating = true;
            engine.SetCaculateValue(formula.SecondValue, e.Row, e.Column);
            IsCalculating = wasCalculating;
        }
        else if (!ignoreChanges && Cache().ContainsKey(name))
        {
            // A non-formula value drops the cached formula and its index entry, unless
            // ignoreChanges is set.
            Cache().Remove(name);
            RemoveFromIndex(name);
        }
        if (valueChanged && DependentCells().ContainsKey(name))
        {
            // recalcCounter is reset before recalculating every cell that depends on this one.
            recalcCounter = 0;
            RecalculateReference(name);
        }
    }
}
