/*
 * Evaluates several spreadsheet functions over parsed formula nodes. Each method takes its
 * arguments from the node's child list by position and evaluates them against the current cell. It
 * then returns a number, a string, an array result or an ErrorValue. Missing arguments usually
 * become 0.0 or empty text, and an ErrorValue from an argument becomes the result at once. The
 * numeric methods convert arguments with a setting read from Context, so Context must be set
 * before they run.
 */
using System;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Shared evaluation state: the numeric methods read a conversion setting from it, and the
    /// array mapping and power calls receive it directly.
    /// </summary>
    internal EvaluationContext Context;

    private object EvaluateTextJoin(FormulaNode node, CellValue8 cell)
    {
        FormulaNode firstNode = (FormulaNode) node.rat()[0];
        FormulaNode secondNode = (FormulaNode) node.rat()[1];

        object first;
        // Only cell references, functions and ranges are evaluated; any other node kind leaves the
        // argument null, and it is later joined as empty text.
        switch (firstNode.rax())
        {
            case NodeKind.CellReference:
                first = this.ReadCellValue(firstNode, cell);
                break;
            case NodeKind.Function:
                first = this.aaqz(firstNode, cell);
                break;
            case NodeKind.Range:
                first = this.aasd(firstNode, cell);
                break;
            default:
                first = null;
                break;
        }

        object second;
        switch (secondNode.rax())
        {
            case NodeKind.CellReference:
                second = this.ReadCellValue(secondNode, cell);
                break;
            case NodeKind.Function:
                second = this.aaqz(secondNode, cell);
                break;
            case NodeKind.Range:
                second = this.aasd(secondNode, cell);
                break;
            default:
                second = null;
                break;
        }

        // Two arrays are combined pair by pair. An array with a non-array second value is
        // formatted element-wise only when the first node's rav() starts with 123; otherwise the
        // array falls through to scalar conversion below.
        Array firstArray = first as Array;
        if (firstArray != null)
        {
            Array secondArray = second as Array;
            if (secondArray != null)
                return ArrayOperations.ConcatenatePairsAsStrings(firstArray, secondArray);
            if (firstNode.rav()[0] == 123)
                return ArrayOperations.FormatElementsWithValue(firstArray, second);
        }

        // A null argument joins as empty text, so "ab" with a missing second argument gives "ab".
        // An error in the first argument is returned before the second is checked.
        if (first != null)
        {
            first = ValueConverter.amix(first);
            if (first is ErrorValue)
                return first;
        }
        else
        {
            first = string.Empty;
        }

        if (second != null)
        {
            second = ValueConverter.amix(second);
            if (second is ErrorValue)
                return second;
        }
        else
        {
            second = string.Empty;
        }

        return first.ToString() + second.ToString();
    }

    /// <summary>
    /// Missing arguments count as 0.0, and the first ErrorValue found is returned. An array first
    /// argument is mapped with MapJaggedArrays; otherwise the pair goes to
    /// ScalarOperators.PowerValues.
    /// </summary>
    private object EvaluateSum(FormulaNode node, CellValue8 cell)
    {
        FormulaNode firstNode = (FormulaNode) node.rat()[0];
        FormulaNode secondNode = (FormulaNode) node.rat()[1];
        object first = this.aaqy(firstNode, cell);
        object second = this.aaqy(secondNode, cell);
        if (first == null)
            first = 0.0;
        if (second == null)
            second = 0.0;
        if (first is ErrorValue)
            return first;
        if (second is ErrorValue)
            return second;
        if (first is Array)
            return ArrayOperations.MapJaggedArrays(this.Context, first, second);
        return ScalarOperators.PowerValues(this.Context, first, second);
    }

    /// <summary>
    /// Returns (value - mean) / deviation, so 13, 10 and 2 give 1.5. A missing value or mean counts
    /// as 0.0, but a missing deviation yields ErrorValue.Null.
    /// </summary>
    private object EvaluateDifferenceRatio(FormulaNode node, CellValue8 cell)
    {
        FormulaNode valueNode = (FormulaNode) node.rat()[0];
        FormulaNode meanNode = (FormulaNode) node.rat()[1];
        FormulaNode deviationNode = (FormulaNode) node.rat()[2];
        object value = this.aaqy(valueNode, cell);
        object mean = this.aaqy(meanNode, cell);
        object deviation = this.aaqy(deviationNode, cell);
        if (value == null)
            value = 0.0;
        if (mean == null)
            mean = 0.0;
        if (deviation == null)
            return ErrorValue.Null;

        value = ValueConverter.amix(value, this.Context.afnp().zqe());
        if (value is ErrorValue)
            return value;
        mean = ValueConverter.amix(mean, this.Context.afnp().zqe());
        if (mean is ErrorValue)
            return mean;
        deviation = ValueConverter.amix(deviation, this.Context.afnp().zqe());
        if (deviation is ErrorValue)
            return deviation;

        // These casts rely on amix returning a boxed double for every non-error input.
        double number1 = (double) value;
        double number2 = (double) mean;
        double number3 = (double) deviation;
        // A zero deviation returns ErrorValue.Null instead of dividing by zero.
        if (number3 == 0.0)
            return ErrorValue.Null;
        return (number1 - number2) / number3;
    }

    /// <summary>
    /// Computes (cost - salvage) * (life - period + 1) * 2 / (life * (life + 1)). For example,
    /// 1000, 100, 5 and 1 give 900 * 5 * 2 / 30 = 300. A missing cost or salvage counts as 0.0, and
    /// a missing life yields ErrorValue.Null.
    /// </summary>
    private object EvaluateSeriesFormula(FormulaNode node, CellValue8 cell)
    {
        FormulaNode costNode = (FormulaNode) node.rat()[0];
        FormulaNode salvageNode = (FormulaNode) node.rat()[1];
        FormulaNode lifeNode = (FormulaNode) node.rat()[2];
        FormulaNode periodNode = (FormulaNode) node.rat()[3];
        object cost = this.aaqy(costNode, cell);
        object salvage = this.aaqy(salvageNode, cell);
        object life = this.aaqy(lifeNode, cell);
        object period = this.aaqy(periodNode, cell);
        if (cost == null)
            cost = 0.0;
        if (salvage == null)
            salvage = 0.0;
        if (life == null)
            return ErrorValue.Null;

        cost = ValueConverter.amix(cost, this.Context.afnp().zqe());
        if (cost is ErrorValue)
            return cost;
        salvage = ValueConverter.amix(salvage, this.Context.afnp().zqe());
        if (salvage is ErrorValue)
            return salvage;
        life = ValueConverter.amix(life, this.Context.afnp().zqe());
        if (life is ErrorValue)
            return life;
        period = ValueConverter.amix(period, this.Context.afnp().zqe());
        if (period is ErrorValue)
            return period;

        double num1 = (double) cost;
        double num2 = (double) salvage;
        double num3 = (double) life;
        double num4 = (double) period;
        if (num3 == 0.0)
            return ErrorValue.Null;
        // A period of life + 1 or more returns ErrorValue.Num. Period equal to life still gives
        // the smallest share, e.g. 900 * 1 * 2 / 30 = 60.
        if (num4 >= num3 + 1.0)
            return ErrorValue.Num;
        return (num1 - num2) * (num3 - num4 + 1.0) * 2.0 / (num3 * (num3 + 1.0));
    }

    /// <summary>
    /// Reads three scalar arguments through EvaluateOptionalArgument and stops at the first error.
    /// It then turns the fourth argument into a double array and passes all four to
    /// ArrayCompare.PowerSeriesSum.
    /// </summary>
    private object EvaluateStatisticFunction(FormulaNode node, CellValue8 cell)
    {
        object obj = this.EvaluateOptionalArgument((FormulaNode) node.rat()[0], cell);
        if (obj is ErrorValue)
            return obj;
        double number1 = (double) obj;

        obj = this.EvaluateOptionalArgument((FormulaNode) node.rat()[1], cell);
        if (obj is ErrorValue)
            return obj;
        double number2 = (double) obj;

        obj = this.EvaluateOptionalArgument((FormulaNode) node.rat()[2], cell);
        if (obj is ErrorValue)
            return obj;
        double number3 = (double) obj;

        // The fourth argument must convert to a double[]. amiz receives the cell and true, and any
        // ErrorValue it produces is returned unchanged.
        object coefficients = this.aaqy((FormulaNode) node.rat()[3], cell);
        coefficients = ValueConverter.amiz(coefficients, cell, this.Context.afnp().zqe(), true);
        if (coefficients is ErrorValue)
            return coefficients;
        double[] values = (double[]) coefficients;
        return ArrayCompare.PowerSeriesSum(number1, number2, number3, values);
    }
}
