/*
 * Evaluates several formula functions for a cell in the partial FormulaEvaluator4 class: a
 * declining-series depreciation, a weighted power series, database-style conditional aggregates, a
 * rate-schedule growth factor and a two-array function pair. Each method evaluates its argument
 * nodes through xgw or EvaluateOptionalNumber and converts the results with ValueConverter using
 * the Context.afok().zqz() settings. The first ErrorValue met is returned at once, so later
 * arguments are not converted. Numeric work is handed to NumericFunctions, FinancialFunctions and
 * ArrayFunctions, and the conditional aggregate caches its name-to-kind dictionaries in
 * LookupTables the first time they are needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Computes sum-of-years'-digits depreciation from four argument nodes: cost, salvage, life and
    /// period. For example, cost 1000, salvage 100, life 4 and period 1 give 900*4*2/(4*5) = 360,
    /// and period 2 gives 900*3*2/20 = 270.
    /// </summary>
    private object EvaluateSeriesSum(RecordNode node, Cell4 cell)
    {
        double cost = default(double), salvage = default(double), life = default(double), period = default(double);
        RecordNode costNode = (RecordNode)node.Children[0], salvageNode = (RecordNode)node.Children[1], lifeNode = (RecordNode)node.Children[2], periodNode = (RecordNode)node.Children[3];
        object costValue = xgw(costNode, cell), salvageValue = xgw(salvageNode, cell), lifeValue = xgw(lifeNode, cell), periodValue = xgw(periodNode, cell);

        // A null cost or salvage counts as 0, but a null life returns ErrorValue 0 before any
        // conversion.
        if (costValue == null)
        {
            costValue = 0d;
        }
        if (salvageValue == null)
        {
            salvageValue = 0d;
        }
        if (lifeValue == null)
        {
            return (ErrorValue)0;
        }

        // Each value is converted and checked in turn, so a conversion error in cost is returned
        // even when salvage or life would also fail.
        costValue = ValueConverter.amjs(costValue, Context.afok().zqz());
        if (costValue is ErrorValue)
        {
            return costValue;
        }
        salvageValue = ValueConverter.amjs(salvageValue, Context.afok().zqz());
        if (salvageValue is ErrorValue)
        {
            return salvageValue;
        }
        lifeValue = ValueConverter.amjs(lifeValue, Context.afok().zqz());
        if (lifeValue is ErrorValue)
        {
            return lifeValue;
        }
        periodValue = ValueConverter.amjs(periodValue, Context.afok().zqz());
        if (periodValue is ErrorValue)
        {
            return periodValue;
        }

        cost = (double)costValue;
        salvage = (double)salvageValue;
        life = (double)lifeValue;
        period = (double)periodValue;
        // Life 0 would divide by zero in the formula, so it is caught here. Periods past the last
        // year are rejected next: with life 4, a period of 5 or more returns ErrorValue 5.
        if (life == 0)
        {
            return (ErrorValue)0;
        }
        else if (period >= life + 1)
        {
            return (ErrorValue)5;
        }
        else
        {
            // The weight (life - period + 1) falls by one each period, and the denominator
            // life*(life+1) is twice the sum 1..life.
            return (cost - salvage) * (life - period + 1) * 2 / (life * (life + 1));
        }
    }
    /// <summary>
    /// Reads three optional numbers (x, n, m) and a fourth argument that is converted to a double
    /// array, then returns NumericFunctions.WeightedPowerSum on them. Any error, from the numbers
    /// or from the array conversion, is returned unchanged.
    /// </summary>
    private object EvaluateFinancialArgs(RecordNode node, Cell4 cell)
    {
        double x = default(double), n = default(double), m = default(double);
        object value = EvaluateOptionalNumber((RecordNode)node.Children[0], cell);
        double[] coefficients;
        if (value is ErrorValue)
        {
            return value;
        }
        else
        {
            x = (double)value;
            value = EvaluateOptionalNumber((RecordNode)node.Children[1], cell);
            if (value is ErrorValue)
            {
                return value;
            }
            else
            {
                n = (double)value;
                value = EvaluateOptionalNumber((RecordNode)node.Children[2], cell);
                if (value is ErrorValue)
                {
                    return value;
                }
                else
                {
                    m = (double)value;
                    // The coefficient argument goes through xgw rather than EvaluateOptionalNumber
                    // because it must become a double array, which amju produces with the cell and
                    // settings.
                    object coefficientValue = xgw((RecordNode)node.Children[3], cell);
                    coefficientValue = ValueConverter.amju(coefficientValue, cell, Context.afok().zqz(), true);
                    if (coefficientValue is ErrorValue)
                    {
                        return coefficientValue;
                    }
                    else
                    {
                        coefficients = (double[])coefficientValue;
                        return NumericFunctions.WeightedPowerSum(x, n, m, coefficients);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Database-style aggregate: child 0 is a table whose first row holds headers, child 1 picks
    /// the field column, and child 2 is a criteria table whose header row names database columns.
    /// Matching rows yield field values, and node.Name chooses how they are reduced. countNonEmpty
    /// makes non-null field values of matching rows be counted separately.
    /// </summary>
    private object EvaluateConditionalAggregate(RecordNode node, Cell4 cell, bool countNonEmpty)
    {
        // The same keyIndex is passed to every RecordTableEnumerator.b lookup below.
        int keyIndex = 19;

        object databaseValue = xgw((RecordNode)node.Children[0], cell);
        if (databaseValue == null)
        {
            return (ErrorValue)8;
        }
        if (databaseValue is ErrorValue)
        {
            return databaseValue;
        }
        if (!(databaseValue is Array))
        {
            return (ErrorValue)8;
        }

        object[][] database = (object[][])databaseValue;
        // A table with only its header row has no records, so it is rejected with ErrorValue 8.
        if (database.Length == 1)
        {
            return (ErrorValue)8;
        }

        object field = xgw((RecordNode)node.Children[1], cell);
        if (field == null)
        {
            return (ErrorValue)8;
        }
        if (field is ErrorValue)
        {
            return field;
        }

        int fieldIndex = -1;
        bool found = false;
        // Upper-cased headers are kept in both branches, because the criteria header lookup below
        // needs them even when the field was given by number.
        string[] headers = new string[database[0].Length];
        if (field is double)
        {
            // A numeric field is a 1-based column number truncated to int: 2.7 becomes column
            // index 1, and 0.5 becomes -1, which fails the range check.
            fieldIndex = (int)ValueConverter3.ToDouble(field) - 1;
            if (fieldIndex < 0 || fieldIndex >= database[0].Length)
            {
                return (ErrorValue)8;
            }
            for (int i = 0; i < database[0].Length; i++)
            {
                if (database[0][i] == null)
                {
                    continue;
                }
                headers[i] = database[0][i].ToString().ToUpper();
            }
        }
        else
        {
            // A text field is matched against the headers case-insensitively, and the first
            // matching column wins when headers repeat.
            string fieldName = field.ToString().ToUpper();
            for (int i = 0; i < database[0].Length; i++)
            {
                if (database[0][i] == null)
                {
                    continue;
                }
                headers[i] = database[0][i].ToString().ToUpper();
                if (!found && headers[i] == fieldName)
                {
                    found = true;
                    fieldIndex = i;
                }
            }
            if (!found)
            {
                return (ErrorValue)8;
            }
        }

        object criteriaValue = xgw((RecordNode)node.Children[2], cell);
        object[][] criteria = null;
        int[] columnIndexes = null;
        if (criteriaValue == null)
        {
            return (ErrorValue)8;
        }
        if (criteriaValue is ErrorValue)
        {
            return criteriaValue;
        }
        if (!(criteriaValue is Array))
        {
            return (ErrorValue)8;
        }

        // Cells are rewritten in place on the array returned by CopyJaggedArray, not on
        // criteriaValue itself. Each criteria header must name a database header, otherwise
        // ErrorValue 8 is returned. Null criteria headers are skipped and leave their
        // columnIndexes entry at 0.
        criteria = ArrayHelper2.CopyJaggedArray((object[][])criteriaValue);
        columnIndexes = new int[criteria[0].Length];
        for (int t = 0; t < criteria[0].Length; t++)
        {
            if (criteria[0][t] == null)
            {
                continue;
            }
            string header = criteria[0][t].ToString().ToUpper();
            bool matched = false;
            for (int x = 0; x < headers.Length; x++)
            {
                if (headers[x] == header)
                {
                    columnIndexes[t] = x;
                    matched = true;
                    break;
                }
            }
            if (!matched)
            {
                return (ErrorValue)8;
            }
        }

        // Converts every non-null criteria cell into a pair whose element 0 is a comparison key
        // string and element 1 is the value to compare. Text starting with '=', '<' or '>' is
        // parsed by ParseCriteria. Other strings are parsed into a typed cell value when that
        // succeeds, then wrapped with a fixed key.
        for (int y = 1; y < criteria.Length; y++)
        {
            object[] criteriaRow = criteria[y];
            for (int column = 0; column < criteriaRow.Length; column++)
            {
                if (criteria[y][column] == null)
                {
                    continue;
                }
                string text = criteria[y][column].ToString();
                if (text[0] == '=' || text[0] == '<' || text[0] == '>')
                {
                    object[] condition = CellValueComparer.ParseCriteria(text);
                    criteria[y][column] = condition;
                    continue;
                }
                if (criteria[y][column] is string)
                {
                    object parsed = CellValueComparer.ParseCellValue((string)criteria[y][column]);
                    if (parsed != null && !(parsed is ErrorValue))
                    {
                        criteria[y][column] = parsed;
                    }
                }
                object[] equalCondition = new object[2];
                equalCondition[0] = RecordTableEnumerator.b("", keyIndex);
                equalCondition[1] = criteria[y][column];
                criteria[y][column] = equalCondition;
            }
        }

        // values collects field values of matching rows, and nonEmptyCount counts the non-null
        // ones when countNonEmpty is set.
        ArrayList values = new ArrayList();
        int nonEmptyCount = 0;
        for (int rowIndex = 1; rowIndex < database.Length; rowIndex++)
        {
            object[] row = database[rowIndex];
            if (row == null)
            {
                continue;
            }

            bool matches = true;
            if (criteria != null)
            {
                // Criteria rows are OR-ed and the cells within a row are AND-ed: a row matches as
                // soon as one criteria row has all of its conditions true. With only a header row,
                // matches stays true and every record is included. A comparison error aborts the
                // whole evaluation.
                for (int criteriaRowIndex = 1; criteriaRowIndex < criteria.Length; criteriaRowIndex++)
                {
                    object[] criteriaRow = criteria[criteriaRowIndex];
                    matches = true;
                    for (int k = 0; k < criteriaRow.Length; k++)
                    {
                        if (criteriaRow[k] == null)
                        {
                            continue;
                        }

                        object[] condition = (object[])criteriaRow[k];
                        object result = CellValueComparer.EvaluateCriteriaValues(database[rowIndex][columnIndexes[k]], condition[1], (string)condition[0], Context.afok().zqz());
                        if (result is ErrorValue)
                        {
                            return result;
                        }
                        if (!(bool)result)
                        {
                            matches = false;
                            break;
                        }
                    }
                    if (matches)
                    {
                        break;
                    }
                }
            }
            if (!matches)
            {
                continue;
            }

            // Records whose field cell is null are skipped before any counting or conversion.
            object fieldValue = row[fieldIndex];
            if (fieldValue == null)
            {
                continue;
            }
            if (countNonEmpty)
            {
                nonEmptyCount++;
            }
            // For one function name, raw values are kept unconverted and more than one matching
            // value returns ErrorValue 5 at once. Other names keep only values that amjs converts
            // without error, so text that fails conversion is silently dropped.
            if (node.Name == RecordTableEnumerator.b("", keyIndex))
            {
                values.Add(fieldValue);
                if (values.Count > 1)
                {
                    return (ErrorValue)5;
                }
            }
            else
            {
                fieldValue = ValueConverter.amjs(fieldValue, Context.afok().zqz());
                if (!(fieldValue is ErrorValue))
                {
                    values.Add(fieldValue);
                }
            }
        }

        int functionKind = -1;
        string functionName = node.Name;
        if (functionName != null)
        {
            // The name-to-kind dictionary is built on first use and stored in LookupTables.bche,
            // so later calls reuse it. A name not in it gets kind -1.
            if (LookupTables.bche == null)
            {
                Dictionary<string, int> functionKinds = new Dictionary<string, int>(8);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 0);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 1);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 2);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 3);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 4);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 5);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 6);
                functionKinds.Add(RecordTableEnumerator.b("", keyIndex), 7);
                LookupTables.bche = functionKinds;
            }
            if (!LookupTables.bche.TryGetValue(functionName, out functionKind))
            {
                functionKind = -1;
            }
        }

        // Kinds 0 to 2 return directly: the number of kept values, nonEmptyCount, or the single
        // value (ErrorValue 8 when none). Kinds 3 to 7 fail with ErrorValue 0 on no values, and
        // any other name returns 0 on no values. Names with values fall through to the numeric
        // aggregates.
        switch (functionKind)
        {
            case 0:
                return (double)values.Count;
            case 1:
                return (double)nonEmptyCount;
            case 2:
                if (values.Count == 0)
                {
                    return (ErrorValue)8;
                }
                // Only one value can reach here for kind 2, since the collection loop already
                // returned ErrorValue 5 on a second value for that name.
                if (values.Count <= 1)
                {
                    return values[0];
                }
                return (ErrorValue)5;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                if (values.Count == 0)
                {
                    return (ErrorValue)0;
                }
                break;
            default:
                if (values.Count == 0)
                {
                    return 0d;
                }
                break;
        }

        // Every value kept at this point came from the amjs branch, and each is cast to double.
        double[] numbers = new double[values.Count];
        for (int index = 0; index < values.Count; index++)
        {
            numbers[index] = (double)values[index];
        }

        string aggregateName = node.Name;
        if (aggregateName == null)
        {
            return null;
        }
        // A second cached dictionary, LookupTables.bchf, maps the name to one of nine
        // ArrayFunctions calls. An unknown name returns null.
        if (LookupTables.bchf == null)
        {
            Dictionary<string, int> aggregateKinds = new Dictionary<string, int>(9);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 0);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 1);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 2);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 3);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 4);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 5);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 6);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 7);
            aggregateKinds.Add(RecordTableEnumerator.b("", keyIndex), 8);
            LookupTables.bchf = aggregateKinds;
        }

        int aggregateKind;
        if (!LookupTables.bchf.TryGetValue(aggregateName, out aggregateKind))
        {
            return null;
        }

        switch (aggregateKind)
        {
            case 0:
                // apap is the only call here that also receives a start of 1 and the array length.
                return ArrayFunctions.apap(numbers, 1, numbers.Length);
            case 1:
                return ArrayFunctions.apaz(numbers);
            case 2:
                return ArrayFunctions.apay(numbers);
            case 3:
                return ArrayFunctions.apba(numbers);
            case 4:
                return ArrayFunctions.apbb(numbers);
            case 5:
                return ArrayFunctions.apas(numbers);
            case 6:
                return ArrayFunctions.apau(numbers);
            case 7:
                return ArrayFunctions.apar(numbers);
            case 8:
                return ArrayFunctions.apat(numbers);
        }
        return null;
    }
    /// <summary>
    /// Evaluates an optional principal and converts the second argument to a double array of rates,
    /// then returns FinancialFunctions.ComputeGrowthFactor of the two. An error from either step is
    /// returned as is.
    /// </summary>
    private object EvaluateArithmeticPair(RecordNode node, Cell4 cell)
    {
        object principal = EvaluateOptionalNumber((RecordNode)node.Children[0], cell);

        if (principal is ErrorValue)
        {
            return principal;
        }
        else
        {
            RecordNode scheduleNode = (RecordNode)node.Children[1];

            object schedule = xgw(scheduleNode, cell);
            schedule = ValueConverter.amju(schedule, cell, Context.afok().zqz(), true);
            if (schedule is ErrorValue)
            {
                return schedule;
            }
            else
            {
                double[] rates = (double[])schedule;
                return FinancialFunctions.ComputeGrowthFactor((double)principal, rates);
            }
        }
    }
    /// <summary>
    /// Evaluates the first argumentCount children, converts the first two results together with
    /// amju, and dispatches on node.Name to ArrayFunctions.apap or apao with two double arrays. At
    /// least two arguments are needed, because arguments[0] and arguments[1] are always read.
    /// </summary>
    private object EvaluateArgumentList(RecordNode node, Cell4 cell, int argumentCount)
    {
        object[] arguments = new object[argumentCount];
        int count = 0;
        object value = default(object), converted = default(object);
        string name = default(string);
        int keyIndex = 2;
        RecordNode child = null;
        // An error in any child stops evaluation at once. Otherwise count always equals i, so the
        // arguments fill the array in order.
        for (int i = 0; i < argumentCount; i++)
        {
            child = (RecordNode)node.Children[i];
            value = xgw(child, cell);
            if (value is ErrorValue)
            {
                return value;
            }
            arguments[count] = value;
            count++;
        }

        // amju receives both raw arguments and must return an object array whose first two entries
        // are double arrays, as the casts below require.
        converted = ValueConverter.amju(arguments[0], arguments[1], Context.afok());
        if (converted is ErrorValue)
        {
            return converted;
        }
        arguments = (object[])converted;

        name = node.Name;
        if (name == null)
        {
            return null;
        }
        // Both names come from the same key lookup. A name matching neither returns null.
        if (name == RecordTableEnumerator.b("", keyIndex))
        {
            return ArrayFunctions.apap((double[])arguments[0], (double[])arguments[1]);
        }
        else if (name == RecordTableEnumerator.b("", keyIndex))
        {
            return ArrayFunctions.apao((double[])arguments[0], (double[])arguments[1]);
        }
        return null;
    }
}
