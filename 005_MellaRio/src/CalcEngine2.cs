/// <summary>
/// Sends every read, evaluation, flush and save request to one of two evaluators, chosen in the
/// constructor by the context's afow() flag. Only the matching evaluator field is assigned, and
/// each member checks afow() again to pick a branch, so the code expects that flag to stay the same
/// for the object's lifetime. Read, ReadNamed and Populate all get a FormulaNode from
/// context.afnx().tds().mcq and evaluate it against a cell through the active evaluator.
/// </summary>
internal class CalcEngine2
{
    private EvaluationContext context;
    private FormulaEvaluator2 formulaEvaluator;
    private ExpressionEvaluator expressionEvaluator;
    internal CalcEngine2(EvaluationContext A_0)
    {
        context = A_0;
        // Whichever evaluator this branch does not create stays null.
        if (context.afow())
        {
            expressionEvaluator = new ExpressionEvaluator(context);
        }
        else
        {
            formulaEvaluator = new FormulaEvaluator2(context);
        }
    }

    internal object ReadNamed(CellValue8 A_0, string A_1)
    {
        // Turns the string A_1 into a byte array, using the cell's uac() and Column(), then builds
        // a node from offset 0 of those bytes and evaluates it against the same cell.
        byte[] a = context.afnx().tds().mcq(A_1, A_0.uac(), A_0.Column(), ParseOptions2.None, ElementDescriptor.Value, true, false);
        FormulaNode b = context.afnx().tds().mcq(A_0, a, 0);
        return Materialize(b, A_0);
    }

    internal object Read(CellValue8 A_0)
    {
        // When mcq finds no node for the cell, Read returns null and does not evaluate anything.
        FormulaNode a = context.afnx().tds().mcq(A_0);
        if (a != null)
        {
            return Materialize(a, A_0);
        }
        else
        {
            return null;
        }
    }

    internal PageData Session
    {
        get
        {
            if (context.afow())
            {
                return expressionEvaluator.xfi;
            }
            else
            {
                return formulaEvaluator.CurrentRecord;
            }
        }
        set
        {
            if (context.afow())
            {
                expressionEvaluator.xfi = value;
            }
            else
            {
                formulaEvaluator.CurrentRecord = value;
            }
        }
    }
    internal void Flush()
    {
        if (context.afow())
        {
            expressionEvaluator.xga();
        }
        else
        {
            formulaEvaluator.aaqx();
        }
    }

    internal void SetAutoCommit(bool A_0)
    {
        if (context.afow())
        {
            // Only the expression evaluator has this setting, so with the formula evaluator the
            // call has no effect.
            expressionEvaluator.xfj = A_0;
        }
    }

    internal object Materialize(FormulaNode A_0, CellValue8 A_1)
    {
        if (context.afow())
        {
            return expressionEvaluator.xgb(A_0, A_1);
        }
        else
        {
            return formulaEvaluator.aaqy(A_0, A_1);
        }
    }

    internal object Load(CellValue8 A_0)
    {
        if (context.afow())
        {
            return expressionEvaluator.xfz(A_0);
        }
        else
        {
            return formulaEvaluator.ResolveValue(A_0);
        }
    }

    internal void Reset()
    {
        if (context.afow())
        {
            // Only the formula evaluator recalculates here, so with the expression evaluator Reset
            // does nothing.
            return;
        }
        formulaEvaluator.Calculate();
    }

    internal void Populate(CellValue8 A_0)
    {
        // Both bounds of the range are inclusive; a range covering rows 2 to 3 and columns 1 to 2
        // visits four cells.
        CellRange4 range = A_0.ucb().aeeg();
        for (int row = range.aedv; row <= range.aedw; row++)
        {
            CellInfo4 rowInfo = A_0.Sheet().agpo().wck(row);
            // A row with no row info is skipped entirely.
            if (rowInfo == null)
            {
                continue;
            }
            for (int column = range.aedx; column <= range.aedy; column++)
            {
                CellValue8 cell = rowInfo.akct(column);
                // Empty positions, cells without a formula and cells whose ucg() is not 0 are left
                // unchanged.
                if (cell == null || !cell.HasFormula() || cell.ucg() != 0)
                {
                    continue;
                }
                FormulaNode node = context.afnx().tds().mcq(cell);
                if (node == null)
                {
                    // A formula cell with no node gets uac value 2 and no new value.
                    cell.uac((byte)2);
                    continue;
                }
                // The cell gets uac value 1 before it is evaluated, and ApplyValue then stores the
                // result with 2.
                cell.uac((byte)1);
                object value = null;
                if (context.afow())
                {
                    value = expressionEvaluator.xgb(node, cell);
                }
                else
                {
                    value = formulaEvaluator.aaqy(node, cell);
                }
                cell.ApplyValue(value, (byte)2);
            }
        }
    }
    internal void Persist(bool A_0, CellContext A_1)
    {
        if (context.afow())
        {
            expressionEvaluator.xfz(A_0, A_1);
            return;
        }
        formulaEvaluator.aaqw(A_0, A_1);
    }
}
