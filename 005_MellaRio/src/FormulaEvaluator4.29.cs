internal partial class FormulaEvaluator4 {
    /// <summary>
    /// Evaluates every child argument in order and collects their numbers into one list through
    /// ValueConverter.CollectNumbers, which receives the four option flags unchanged and the
    /// workbook's 1904 date setting. It stops at the first ErrorValue, either from an argument or
    /// from the collection step. The numbers then go to the routine chosen by node.Name. An
    /// unmatched name or a null name returns null, but only after all arguments have been
    /// evaluated.
    /// </summary>
    private object EvaluateFunction(RecordNode node, Cell4 cell, bool firstOption, bool secondOption, bool thirdOption, bool fourthOption) {
        object result = default;
        System.Collections.ArrayList numbers = new System.Collections.ArrayList();
        for (int j = 0; j < node.Children.Count; j++) {
            result = EvaluateArgument((RecordNode)node.Children[j], cell);
            result = ValueConverter.CollectNumbers(numbers, result, cell, firstOption, secondOption, thirdOption, fourthOption, Context.GetWorkbook().GetDate1904(), false);
            if (result is ErrorValue) {
                return result;
            }
        }
        double[] values = new double[numbers.Count];
        // Each collected entry is unboxed as a double, so CollectNumbers must add only boxed
        // doubles; any other type would throw InvalidCastException here.
        for (int i = 0; i < numbers.Count; ++i) {
            values[i] = (double)numbers[i];
        }
        string name = node.Name;
        // The name check comes after argument evaluation, so argument errors are still returned
        // for a node with no name.
        if (name == null) {
            return null;
        }
        int[] integers;
        switch (name) {
            case "SUM":
            return ArrayFunctions.Sum(values);
            case "AVERAGE":
            return ArrayFunctions.Average(values);
            case "COUNT":
            return ArrayFunctions.Count(values);
            case "GEOMEAN":
            case "FUNCTION_3":
            return ArrayFunctions.GeometricMean(values);
            case "COUNTA":
            case "FUNCTION_2":
            return ArrayFunctions.CountA(values);
            case "MULTINOMIAL":
            return ArrayFunctions.Aggregate(values);
            case "FUNCTION_1":
            return ArrayFunctions.AggregateAll(values);
            case "TRUNC":
            integers = new int[values.Length];
            for (int k = 0; k < values.Length; ++k) {
                // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                integers[k] = (int)values[k];
            }
            return NumericFunctions.MultinomialCoefficient(integers);
            case "SERIESSUM":
            return NumericFunctions.SumOfSquares(values);
            case "MIN":
            return ArrayFunctions.Min(values);
            case "MAX":
            return ArrayFunctions.Max(values);
        }
        return null;
    }
    /// <summary>
    /// Reads exactly the first five children as numbers, so the node must have at least five. An
    /// empty argument counts as 0. An optional sixth child replaces the default factor of 2.0 and
    /// an optional seventh replaces the default flag of false. All seven values then go to
    /// FinancialFunctions.VariableDecliningBalance.
    /// </summary>
    private object EvaluateWithFlag(RecordNode node, Cell4 cell) {
        double[] values = new double[5];
        for (int index = 0; index < 5; ++index) {
            object argument = EvaluateArgument((RecordNode)node.Children[index], cell);
            if (argument == null) {
                values[index] = 0.0;
                continue;
            }
            // The null check runs before this one, so an empty argument never reaches ToNumber;
            // errors from the argument or from its conversion are returned at once.
            if (argument is ErrorValue) {
                return argument;
            }
            object number = ValueConverter.ToNumber(Context, argument, false);
            if (number is ErrorValue) {
                return number;
            }
            values[index] = (double)number;
        }
        double factor = 2.0;
        if (node.Children.Count > 5) {
            object factorValue = EvaluateOptionalNumber((RecordNode)node.Children[5], cell);
            if (factorValue is ErrorValue) {
                return factorValue;
            }
            factor = (double)factorValue;
        }
        bool flag = false;
        if (node.Children.Count > 6) {
            object flagValue = EvaluateArgument((RecordNode)node.Children[6], cell);
            // The flag goes through ToBoolean with the workbook's date system, and a conversion
            // failure is returned as the result.
            flagValue = ValueConverter.ToBoolean(flagValue, Context.GetWorkbook().GetDate1904());
            if (flagValue is ErrorValue) {
                return flagValue;
            }
            flag = (bool)flagValue;
        }
        return FinancialFunctions.VariableDecliningBalance(values[0], values[1], values[2], values[3], values[4], factor, flag);
    }
    /// <summary>
    /// Converts every child to a number, with empty arguments counting as 0. The node needs at
    /// least four children, since the first four are read without a length check. The fifth value
    /// defaults to 12.0 in two ways: as an empty fifth argument or by leaving it out. With four
    /// arguments the array has length 4, so the else branch supplies 12.0. Children past the fifth
    /// are evaluated and can return errors, but they are not passed on.
    /// </summary>
    private object EvaluateFourPlusValue(RecordNode node, Cell4 cell) {
        double[] values = new double[node.Children.Count];
        for (int index = 0; index < node.Children.Count; ++index) {
            object argument = EvaluateArgument((RecordNode)node.Children[index], cell);
            if (argument == null) {
                values[index] = 0.0;
                // This overrides the 0.0 set just above, so an empty fifth argument behaves like
                // an omitted one.
                if (index == 4) {
                    values[4] = 12.0;
                }
                continue;
            }
            if (argument is ErrorValue) {
                return argument;
            }
            object number = ValueConverter.ToNumber(Context, argument, false);
            if (number is ErrorValue) {
                return number;
            }
            values[index] = (double)number;
        }
        double first = values[0];
        double second = values[1];
        double third = values[2];
        double fourth = values[3];
        double fifth;
        if (values.Length > 4) {
            fifth = values[4];
        } else {
            fifth = 12.0;
        }
        return FinancialFunctions.SolveRateForPrice(first, second, third, fourth, fifth);
    }
    /// <summary>
    /// The first two children become numbers, with empty arguments counting as 0, so the node needs
    /// at least two. A third child, if present and not empty, replaces the default suffix "$" with
    /// its ToString text. An empty third argument keeps "$".
    /// </summary>
    private object EvaluateTextArguments(RecordNode node, Cell4 cell) {
        double[] values = new double[2];
        for (int index = 0; index < 2; ++index) {
            object argument = EvaluateArgument((RecordNode)node.Children[index], cell);
            if (argument == null) {
                values[index] = 0.0;
                continue;
            }
            if (argument is ErrorValue) {
                return argument;
            }
            object number = ValueConverter.ToNumber(Context, argument, false);
            if (number is ErrorValue) {
                return number;
            }
            values[index] = (double)number;
        }
        string suffix = "$";
        if (node.Children.Count > 2) {
            object suffixValue = EvaluateArgument((RecordNode)node.Children[2], cell);
            if (suffixValue != null) {
                if (suffixValue is ErrorValue) {
                    return suffixValue;
                }
                suffix = suffixValue.ToString();
            }
        }
        return EngineeringFunctions.BuildComplexText(values[0], values[1], suffix);
    }
    /// <summary>
    /// Takes a number from the first child and two unit texts from the second and third. The errors
    /// checked are those ToNumber returns for the first child and any ErrorValue in the others. The
    /// second and third arguments must be non-null, because ToString is called on them directly.
    /// </summary>
    private object EvaluateTextWithNumber(RecordNode node, Cell4 cell) {
        object argument = EvaluateArgument((RecordNode)node.Children[0], cell);
        argument = ValueConverter.ToNumber(Context, argument, false);
        if (argument is ErrorValue) {
            return argument;
        }
        double value = (double)argument;
        argument = EvaluateArgument((RecordNode)node.Children[1], cell);
        if (argument is ErrorValue) {
            return argument;
        }
        string fromUnit = argument.ToString();
        argument = EvaluateArgument((RecordNode)node.Children[2], cell);
        if (argument is ErrorValue) {
            return argument;
        }
        string toUnit = argument.ToString();
        return EngineeringFunctions.ConvertUnitValue(value, fromUnit, toUnit);
    }
    /// <summary>
    /// Converts every child to a number, with empty arguments counting as 0. Two positions differ
    /// by name: an empty fifth argument for FUNCTION_4 and an empty fourth argument for FUNCTION_5
    /// become 1000.0. The first values are turned into dates with the workbook's 1904 setting
    /// before the financial routine is called.
    /// </summary>
    private object EvaluateOptionalArguments(RecordNode node, Cell4 cell) {
        double[] values = new double[node.Children.Count];
        for (int index = 0; index < node.Children.Count; ++index) {
            object argument = EvaluateArgument((RecordNode)node.Children[index], cell);
            if (argument == null) {
                values[index] = 0.0;
                string functionName = node.Name;
                if (functionName == "FUNCTION_4") {
                    if (index == 4) {
                        values[index] = 1000.0;
                    }
                } else if (functionName == "FUNCTION_5") {
                    if (index == 3) {
                        values[index] = 1000.0;
                    }
                }
                continue;
            }
            if (argument is ErrorValue) {
                return argument;
            }
            object number = ValueConverter.ToNumber(Context, argument, false);
            if (number is ErrorValue) {
                return number;
            }
            values[index] = (double)number;
        }
        string name = node.Name;
        if (name == null) {
            return null;
        }
        if (name == "FUNCTION_4") {
            // FUNCTION_4 needs at least six values. The sixth is truncated to int, and the seventh
            // defaults to 0 when it is left out.
            return FinancialFunctions.ComputeOddCouponPrice(DateConverter.ToDateTime(values[0], Context.GetWorkbook().GetDate1904()), DateConverter.ToDateTime(values[1], Context.GetWorkbook().GetDate1904()), DateConverter.ToDateTime(values[2], Context.GetWorkbook().GetDate1904()), values[3], values[4], (int)values[5], (int)((values.Length > 6) ? values[6] : 0));
        }
        if (name == "FUNCTION_5") {
            // An omitted fourth value for FUNCTION_5 gives 1000.0, the same as an empty one above,
            // and an omitted fifth gives 0.
            return FinancialFunctions.AccruedInterestAmount(DateConverter.ToDateTime(values[0], Context.GetWorkbook().GetDate1904()), DateConverter.ToDateTime(values[1], Context.GetWorkbook().GetDate1904()), values[2], (values.Length > 3) ? values[3] : 1000.0, (values.Length > 4) ? ((int)values[4]) : 0);
        }
        return null;
    }
    /// <summary>
    /// Evaluates at most maximumCount children and skips empty ones. It returns the first
    /// ErrorValue it meets. Otherwise CollectTexts appends each argument's texts to one list, which
    /// goes to the routine chosen by FUNCTION_6 or FUNCTION_7. Any other name, or a null name,
    /// returns null.
    /// </summary>
    private object EvaluateStringArray(RecordNode node, Cell4 cell, int maximumCount) {
        System.Collections.ArrayList texts = new System.Collections.ArrayList();
        for (int index = 0; index < maximumCount && index < node.Children.Count; ++index) {
            object argument = EvaluateArgument((RecordNode)node.Children[index], cell);
            if (argument != null) {
                if (argument is ErrorValue) {
                    return argument;
                }
                ValueConverter.CollectTexts(texts, argument);
            }
        }
        string[] values = new string[texts.Count];
        for (int i = 0; i < texts.Count; ++i) {
            // Each collected entry is cast to string, so CollectTexts must add only strings.
            values[i] = (string)texts[i];
        }
        string name = node.Name;
        if (name == null) {
            return null;
        }
        if (name == "FUNCTION_6") {
            return EngineeringFunctions.MultiplyComplexNumbers(values);
        }
        if (name == "FUNCTION_7") {
            return EngineeringFunctions.SumComplexNumbers(values);
        }
        return null;
    }
    /// <summary>
    /// Passes through only a string or an ErrorValue from the first child. Null, numbers, booleans
    /// and any other type all give an empty string.
    /// </summary>
    private object EvaluateFirstArgument2(RecordNode node, Cell4 cell) {
        object argument = EvaluateArgument((RecordNode)node.Children[0], cell);
        if (argument != null) {
            if (argument is string) {
                return argument;
            }
            if (argument is ErrorValue) {
                return argument;
            }
        }
        return string.Empty;
    }
}
