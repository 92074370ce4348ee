/*
 * Evaluates a set of spreadsheet-style functions for FormulaEvaluator: a sum-of-years'-digits
 * depreciation formula, two functions that pass scalars and a number array on to numeric helpers,
 * a database-style filter and aggregate over a table with a header row, and a function over two
 * number arrays. Each method evaluates its argument nodes through EvaluateOperand2 or
 * EvaluateOptionalNumber and converts them with ValueConverter under the engine's
 * strict-conversion setting. Each returns the first ErrorValue it meets in place of a result. The
 * database path builds two static name-to-kind tables on first use, and every instance shares
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Maps a database function name to its kind, which decides whether the result is a count, a
    /// single value or an aggregate. It is built lazily in EvaluateCriteriaFunction and is static,
    /// so every evaluator shares it.
    /// </summary>
    private static Dictionary<string, int> databaseFunctionIndex;
    /// <summary>
    /// Maps an aggregating function name to the NumericFunctions2 routine that
    /// EvaluateCriteriaFunction applies to the matched numbers. It is built lazily and shared the
    /// same way.
    /// </summary>
    private static Dictionary<string, int> aggregateFunctionIndex;

    /// <summary>
    /// Returns (cost - salvage) * (life - period + 1) * 2 / (life * (life + 1)). Missing cost or
    /// salvage counts as 0, and a missing life gives DivisionByZero before any conversion is done.
    /// </summary>
    private object EvaluateRatio(FormulaNode node, EvaluationContext context) {
        object[] args = node.GetArguments();
        object cost = EvaluateOperand2((FormulaNode)args[0], context);
        object salvage = EvaluateOperand2((FormulaNode)args[1], context);
        object life = EvaluateOperand2((FormulaNode)args[2], context);
        object period = EvaluateOperand2((FormulaNode)args[3], context);
        if (cost == null) {
            cost = 0d;
        }

        if (salvage == null) {
            salvage = 0d;
        }

        if (life == null) {
            return ErrorValue.DivisionByZero;
        }

        // The arguments are converted in order, and the first one that fails to convert is
        // returned as the result.
        cost = ValueConverter.ToNumber(cost, Engine.GetCalculationContext().UseStrictConversion());
        if (cost is ErrorValue) {
            return cost;
        }

        salvage = ValueConverter.ToNumber(salvage, Engine.GetCalculationContext().UseStrictConversion());
        if (salvage is ErrorValue) {
            return salvage;
        }

        life = ValueConverter.ToNumber(life, Engine.GetCalculationContext().UseStrictConversion());
        if (life is ErrorValue) {
            return life;
        }

        period = ValueConverter.ToNumber(period, Engine.GetCalculationContext().UseStrictConversion());
        if (period is ErrorValue) {
            return period;
        }

        double costValue = (double)cost;
        double salvageValue = (double)salvage;
        double lifeValue = (double)life;
        double periodValue = (double)period;
        // A life that converts to zero would make the denominator zero, so it gets the same error
        // as a missing life.
        if (lifeValue == 0d) {
            return ErrorValue.DivisionByZero;
        }

        // Rejects periods past the last one. For example, with life 4 a period of 5 gives
        // ErrorValue.Number, while period 4 is accepted.
        if (periodValue >= lifeValue + 1d) {
            return ErrorValue.Number;
        }

        // Worked example: cost 1000, salvage 100, life 4, period 1 gives 900 * 4 * 2 / (4 * 5) =
        // 360.
        return (costValue - salvageValue) * (lifeValue - periodValue + 1d) * 2d / (lifeValue * (lifeValue + 1d));
    }
    /// <summary>
    /// Reads three scalars, one at a time, then the fourth argument as a number array, and passes
    /// all of them to NumericFunctions.WeightedPowerSum. It stops at the first ErrorValue.
    /// </summary>
    private object EvaluateArrayFunction2(FormulaNode node, EvaluationContext context) {
        object[] args = node.GetArguments();
        object value = EvaluateOptionalNumber((FormulaNode)args[0], context);
        if (value is ErrorValue) {
            return value;
        }

        double x = (double)value;
        value = EvaluateOptionalNumber((FormulaNode)args[1], context);
        if (value is ErrorValue) {
            return value;
        }

        double power = (double)value;
        value = EvaluateOptionalNumber((FormulaNode)args[2], context);
        if (value is ErrorValue) {
            return value;
        }

        double step = (double)value;
        object coefficients = EvaluateOperand2((FormulaNode)args[3], context);
        // The array conversion runs with the strict-conversion flag and a further true flag. A
        // conversion error is returned unchanged.
        coefficients = ValueConverter.ToNumberArray(coefficients, context, Engine.GetCalculationContext().UseStrictConversion(), true);
        if (coefficients is ErrorValue) {
            return coefficients;
        }

        double[] coefficientValues = (double[])coefficients;
        return NumericFunctions.WeightedPowerSum(x, power, step, coefficientValues);
    }
    /// <summary>
    /// Filters the records of a table whose first row holds the headers, using a criteria table,
    /// then counts, picks or aggregates one field of the matching records. countValues decides
    /// whether each non-null matching field value adds to the count returned for kind 1.
    /// </summary>
    private object EvaluateCriteriaFunction(FormulaNode node, EvaluationContext context, bool countValues) {
        object database = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (database == null) {
            return ErrorValue.Value;
        }

        if (database is ErrorValue) {
            return database;
        }

        // The database must be an array and is then treated as jagged rows. Row 0 gives the column
        // headers.
        if (!(database is Array)) {
            return ErrorValue.Value;
        }

        object[][] table = (object[][])database;
        object field = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (field == null) {
            return ErrorValue.Value;
        }

        if (field is ErrorValue) {
            return field;
        }

        int fieldIndex = -1;
        bool found = false;
        // Upper-cased headers, filled on both paths, so that criteria headers can be matched
        // against them without regard to case.
        string[] headers = new string[table[0].Length];
        if (field is double) {
            // A numeric field is a 1-based column number. For example, 2 selects column index 1.
            // Any value outside 1 to the column count gives ErrorValue.Value.
            fieldIndex = (int)NumberConverter2.ToDouble(field) - 1;
            if (fieldIndex < 0 || fieldIndex >= table[0].Length) {
                return ErrorValue.Value;
            }

            for (int column = 0; column < table[0].Length; column++) {
                if (table[0][column] != null) {
                    headers[column] = table[0][column].ToString().ToUpper();
                }
            }
        } else {
            string fieldName = field.ToString().ToUpper();
            for (int column = 0; column < table[0].Length; column++) {
                if (table[0][column] == null) {
                    continue;
                }

                headers[column] = table[0][column].ToString().ToUpper();
                // When headers repeat, the first column with the name wins.
                if (!found && headers[column] == fieldName) {
                    found = true;
                    fieldIndex = column;
                }
            }

            if (found == false) {
                return ErrorValue.Value;
            }
        }

        object criteria = EvaluateOperand2((FormulaNode)node.GetArguments()[2], context);
        if (criteria == null) {
            return ErrorValue.Value;
        }

        if (criteria is ErrorValue) {
            return criteria;
        }

        if (!(criteria is Array)) {
            return ErrorValue.Value;
        }

        // The criteria table is flattened first. Its row 0 holds the header names and each later
        // row is one set of conditions.
        object[][] criteriaTable = ArrayFlattener.Flatten((object[][])criteria);
        // Holds, for each criteria column, the index of the database column it tests. Every
        // non-null criteria header must match a database header, or the call returns
        // ErrorValue.Value.
        int[] criteriaColumns = new int[criteriaTable[0].Length];
        for (int column = 0; column < criteriaTable[0].Length; column++) {
            if (criteriaTable[0][column] == null) {
                continue;
            }

            string criteriaHeader = criteriaTable[0][column].ToString().ToUpper();
            bool matched = false;
            for (int header = 0; header < headers.Length; header++) {
                if (headers[header] == criteriaHeader) {
                    criteriaColumns[column] = header;
                    matched = true;
                    break;
                }
            }

            if (matched == false) {
                return ErrorValue.Value;
            }
        }

        // Rewrites each non-null criteria cell in place as a two-element array holding an operator
        // string and an operand, which the matching loop below reads as condition[0] and
        // condition[1].
        for (int row = 1; row < criteriaTable.Length; row++) {
            object[] criteriaRow = criteriaTable[row];
            for (int column = 0; column < criteriaRow.Length; column++) {
                if (criteriaTable[row][column] == null) {
                    continue;
                }

                string text = criteriaTable[row][column].ToString();
                // Text that starts with =, < or > is split into operator and operand by
                // CriteriaComparer.SplitOperatorCriteria.
                if ((text[0] == '=') || (text[0] == '<') || (text[0] == '>')) {
                    criteriaTable[row][column] = CriteriaComparer.SplitOperatorCriteria(text);
                    continue;
                }

                // Other strings are parsed into a typed value when possible. A null or error
                // result leaves the original text as the operand.
                if (criteriaTable[row][column] is string) {
                    object parsed = CriteriaComparer.ParseCriteriaValue((string)criteriaTable[row][column]);
                    if ((parsed != null) && !(parsed is ErrorValue)) {
                        criteriaTable[row][column] = parsed;
                    }
                }

                criteriaTable[row][column] = new object[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), criteriaTable[row][column] };
            }
        }

        ArrayList values = new ArrayList();
        int count = 0;
        // Row 0 of the table holds the headers, so scanning starts at row 1. Null records are
        // skipped.
        for (int recordIndex = 1; recordIndex < table.Length; recordIndex++) {
            object[] record = table[recordIndex];
            if (record == null) {
                continue;
            }

            bool matches = true;
            // Criteria rows are OR'ed and the cells within one row are AND'ed, so the first row
            // whose conditions all hold accepts the record. With only a header row this loop never
            // runs, matches stays true and every record is accepted.
            for (int row = 1; row < criteriaTable.Length; row++) {
                object[] criteriaRow = criteriaTable[row];
                matches = true;
                for (int column = 0; column < criteriaRow.Length; column++) {
                    if (criteriaRow[column] == null) {
                        continue;
                    }

                    object[] condition = (object[])criteriaRow[column];
                    object result = CriteriaComparer.EvaluateComparisonFallback(table[recordIndex][criteriaColumns[column]], condition[1], (string)condition[0], Engine.GetCalculationContext().UseStrictConversion());
                    // A comparison error stops the whole evaluation rather than just rejecting the
                    // record.
                    if (result is ErrorValue) {
                        return result;
                    }

                    if (!(bool)result) {
                        matches = false;
                        break;
                    }
                }

                if (matches) {
                    break;
                }
            }

            if (!matches) {
                continue;
            }

            // Null field values are skipped and are neither counted nor collected.
            object value = record[fieldIndex];
            if (value == null) {
                continue;
            }

            if (countValues) {
                count++;
            }

            // For this one function the raw value is kept without conversion, and a second
            // matching value fails at once. All other functions keep only values that convert to
            // numbers and silently drop the rest.
            if (node.GetFunctionName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) {
                values.Add(value);
                if (values.Count > 1) {
                    return ErrorValue.Number;
                }
            } else {
                value = ValueConverter.ToNumber(value, Engine.GetCalculationContext().UseStrictConversion());
                if (value is ErrorValue) {
                    continue;
                }

                values.Add(value);
            }
        }

        bool requireValues = false;
        string functionName = node.GetFunctionName();
        if (functionName != null) {
            if (databaseFunctionIndex == null) {
                databaseFunctionIndex = new Dictionary<string, int>(8) {
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7 },
                };
            }

            int kind;
            if (databaseFunctionIndex.TryGetValue(functionName, out kind)) {
                switch (kind) {
                // Kind 0 returns how many values were collected. For functions other than the one
                // above, these are the numeric values only.
                case 0:
                    return (double)values.Count;
                // Kind 1 returns the count of non-null matching values, which only increases when
                // countValues is set.
                case 1:
                    return (double)count;
                // Kind 2 needs exactly one matching value: none gives ErrorValue.Value and more
                // than one gives ErrorValue.Number.
                case 2:
                    if (values.Count == 0) {
                        return ErrorValue.Value;
                    }

                    if (values.Count > 1) {
                        return ErrorValue.Number;
                    }

                    return values[0];
                case 3:
                case 4:
                case 5:
                case 6:
                // Kinds 3 to 7 go on to aggregation, but with no values they give DivisionByZero
                // rather than 0.
                case 7:
                    requireValues = true;
                    break;
                }
            }
        }

        // When nothing matched, any function not flagged above returns 0.
        if (values.Count == 0) {
            if (requireValues) {
                return ErrorValue.DivisionByZero;
            }

            return 0d;
        }

        double[] numbers = new double[values.Count];
        for (int index = 0; index < values.Count; index++) {
            // The casts hold because the only path that keeps unconverted values returns inside
            // the switch above.
            numbers[index] = (double)values[index];
        }

        functionName = node.GetFunctionName();
        if (functionName == null) {
            return null;
        }

        if (aggregateFunctionIndex == null) {
            aggregateFunctionIndex = new Dictionary<string, int>(9) {
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 8 },
            };
        }

        int aggregate;
        // A function name that is not in the aggregate table yields null.
        if (!aggregateFunctionIndex.TryGetValue(functionName, out aggregate)) {
            return null;
        }

        switch (aggregate) {
        case 0:
            // Average is called with the array, the start value 1 and the length.
            return NumericFunctions2.Average(numbers, 1, numbers.Length);
        case 1:
            return NumericFunctions2.Max(numbers);
        case 2:
            return NumericFunctions2.Min(numbers);
        case 3:
            return NumericFunctions2.Product(numbers);
        case 4:
            return NumericFunctions2.StDev(numbers);
        case 5:
            return NumericFunctions2.StDevP(numbers);
        case 6:
            return NumericFunctions2.Sum(numbers);
        case 7:
            return NumericFunctions2.Var(numbers);
        case 8:
            return NumericFunctions2.VarP(numbers);
        }

        return null;
    }
    /// <summary>
    /// Reads a scalar and then a number array, and passes them to
    /// FinancialFunctions.CompoundArrayValue. A conversion error from either argument is returned.
    /// </summary>
    private object EvaluateScaledFunction(FormulaNode node, EvaluationContext context) {
        object[] args = node.GetArguments();
        object principal = EvaluateOptionalNumber((FormulaNode)args[0], context);
        if (principal is ErrorValue) {
            return principal;
        }

        double[] schedule;
        object rates = EvaluateOperand2((FormulaNode)args[1], context);
        rates = ValueConverter.ToNumberArray(rates, context, Engine.GetCalculationContext().UseStrictConversion(), true);
        if (rates is ErrorValue) {
            return rates;
        }

        schedule = (double[])rates;
        return FinancialFunctions.CompoundArrayValue((double)principal, schedule);
    }
    /// <summary>
    /// Evaluates the first argumentCount arguments and stops at the first ErrorValue. Only the
    /// first two are then used, so argumentCount must be at least 2.
    /// </summary>
    private object EvaluateBinaryFunction(FormulaNode node, EvaluationContext context, int argumentCount) {
        object[] values = new object[argumentCount];
        for (int index = 0; index < argumentCount; index++) {
            FormulaNode argument = (FormulaNode)node.GetArguments()[index];
            object value = EvaluateOperand2(argument, context);
            if (value is ErrorValue) {
                return value;
            }

            values[index] = value;
        }

        // ValueConverter.ToNumberArrays converts the two operands together, using the full
        // calculation context, and returns either an error or an object array of two double
        // arrays.
        object converted = ValueConverter.ToNumberArrays(values[0], values[1], Engine.GetCalculationContext());
        if (converted is ErrorValue) {
            return converted;
        }

        values = (object[])converted;
        string name = node.GetFunctionName();
        if (name == null) {
            return null;
        }

        // The function name picks the NumericFunctions2 routine used for the two arrays, and any
        // other name yields null.
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return NumericFunctions2.CombinePaired((double[])values[0], (double[])values[1]);
        }

        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return NumericFunctions2.CombinePairedAlt((double[])values[0], (double[])values[1]);
        }

        return null;
    }
}
