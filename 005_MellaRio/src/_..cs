/*
 * Connects one root node to a query context. Identifier reads and writes the root's text through
 * the context. ApplyFilter turns an optionally sheet-qualified reference and an expression into a
 * ByteSource kept in the root's list. IsMatch reports whether any formula in the context succeeds
 * against entries tied to the root. SetRoot must run before Identifier or ApplyFilter, which
 * dereference the root without a null check.
 */
using System;
using System.Collections;

// <summary>
// Links a root node to the cell references and formulas of a query context.
// </summary>
internal class FormulaBinding
{
    private QueryContext context;
    private sprᴙ root;

    // <summary>
    // FormulaBinding Constructor
    // </summary>
    internal FormulaBinding(QueryContext doc)
    {
        context = doc;
    }

    internal void SetRoot(sprᴙ Node)
    {
        root = Node;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal sprᴙ Root()
    {
        return root;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Identifier()
    {
        return root.ᜀ(context.ᜀ().ᝅ());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Identifier(string value)
    {
        root.ᜀ(value, root.ᜇ(), Defaults.ᜀ);
    }

    public void ApplyFilter(string xpath, string @operator)
    {
        // The last '!' splits the sheet from the reference, so in 'A!B'!C1 the sheet is 'A!B' and
        // the reference is C1. The outer quotes are then dropped by removing the first and last
        // characters.
        int index = xpath.LastIndexOf('!');
        string sheet = null;
        int kCol = -1;
        if (index != -1)
        {
            sheet = xpath.Substring(0, index);
            if (sheet[0] == '\'')
                sheet = sheet.Substring(1, sheet.Length - 2);
            // Without a sheet prefix kCol stays -1, so the value kCol + 1 that is stored and
            // compared is 0.
            kCol = root.ᜆ(sheet);
            xpath = xpath.Substring(index + 1);
        }

        // A null or empty expression returns before anything is built, leaving the root's list
        // unchanged.
        if (@operator == null || @operator.Length == 0)
            return;

        if (@operator[0] == '=')
            @operator = @operator.Substring(1);

        #region Add new cell reference
        ByteSource r = new ByteSource(root);
        r.ᜀ(xpath);
        r.ᜀ(kCol + 1);
        r.ᜀ(context.ᜀ(), @operator);
        #endregion

        if (root.ᜁ() == null)
            root.ᜁ(new ArrayList());

        #region Replace existing reference
        for (int i = 0; i < root.ᜁ().Count; i++)
        {
            ByteSource t = (ByteSource)root.ᜁ()[i];
            // Entries match on the same kCol + 1 and a case-insensitive reference, so a1 replaces
            // an earlier A1. Only the first match is replaced, and the new entry is appended when
            // none matches.
            if (t.ᜅ() == kCol + 1 && string.Compare(t.ᜋ(), xpath, true) == 0)
            {
                root.ᜁ()[i] = r;
                return;
            }
        }
        #endregion

        root.ᜁ().Add(r);
    }

    // <summary>
    // Checks the formulas of the context against the entries that belong to the root.
    // </summary>
    // <returns>True if a formula check succeeds, otherwise false</returns>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsMatch()
    {
        Hashtable test = new Hashtable();
        FormulaContext range = context.ᜀ();
        CellList cols = range.ᜆ();
        int colTest = -1;

        // The root's column position is found by reference identity. If the root is not among the
        // columns, the method returns false without evaluating anything.
        for (int colCount = 0; colCount < cols.Count; colCount++)
        {
            if (ReferenceEquals(cols.ᜀ(colCount), root))
            {
                colTest = colCount;
                break;
            }
        }

        if (colTest == -1)
            return false;

        #region Setup test hashtable
        // test collects the indices of bounds entries whose ggu equals that position, and every
        // evaluator call below receives it.
        PropertyBag bounds = range.ᜋ();
        for (int i = 0; i < bounds.Count; i++)
        {
            ArrayBounds item = bounds.ᜀ(i);
            if (item.ggu == colTest)
                test[i] = i;
        }
        #endregion

        EvaluationContext evaluation = null;
        Hashtable visited = new Hashtable();

        #region Cell tests
        // Cell formulas are checked before range evaluations, both passes share one visited table,
        // and the first successful check returns true.
        for (int rowCount = 0; rowCount < range.ᜇ().Count; rowCount++)
        {
            Cell cell = range.ᜇ().ᜁ(rowCount);
            if (cell.ᜆ() != null && FormulaEvaluator2.ᜀ(cell.ᜆ(), -1, -1, range, test, visited))
                return true;
        }
        #endregion

        #region Range tests
        for (int colCount = 0; colCount < range.Count; colCount++)
        {
            CellRange2 rows = range.ᜊ(colCount).gvp();
            for (int rowCount = 0; rowCount < rows.ᜇ().Count; rowCount++)
            {
                sprᴞ group = rows.ᜇ().ᜆ(rowCount);
                for (int k = 0; k < group.ᜂ(); k++)
                {
                    evaluation = group.ᜉ(k);
                    // Evaluations whose kcj() is false are skipped. For the rest, the formula
                    // comes from ᜇ() when ᜠ() is null and from ᜠ().ᜁ() otherwise.
                    if (!evaluation.kcj())
                        continue;

                    if (evaluation.ᜠ() == null)
                    {
                        if (FormulaEvaluator2.ᜀ(evaluation.ᜇ(), -1, -1, range, test, visited))
                            return true;
                    }
                    else if (FormulaEvaluator2.ᜀ(evaluation.ᜠ().ᜁ(), -1, -1, range, test, visited))
                    {
                        return true;
                    }
                }
            }
        }
        #endregion

        return false;
    }
}
