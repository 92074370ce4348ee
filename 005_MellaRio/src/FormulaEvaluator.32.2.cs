/*
 * Evaluates a named formula function whose arguments are all numbers. Each argument node is
 * reduced to a double; then the name is looked up in a static table that maps names to integer
 * indexes, and a switch on that index either calls a helper in FinancialFunctions,
 * FunctionLibrary, NumericFunctions or NumericFunctions2, or computes the result inline. An error
 * from any argument is returned at once, before the name is examined. Date parameters arrive as
 * serial numbers and are converted to DateTime through DateConverter, using the current workbook's
 * 1904 date-system flag. Integer parameters are truncated, missing trailing arguments either
 * default to zero or select a shorter overload, and a null result means this method does not
 * handle the name.
 */
using System;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Returns whatever object the chosen helper or inline expression produces, an ErrorValue, or
    /// null. Null comes back when the node has no name, when the name is not in the table, or when
    /// the index matches no case.
    /// </summary>
    private object Evaluate(FormulaNode node, EvaluationContext context) {
        double[] values;
        int index = default(int);
        // There is one slot per argument node. The optional-argument checks below test
        // values.Length, so its length must equal the argument count.
        values = new double[node.GetArguments().Count];
        index = 0;
        // Arguments are evaluated left to right. An error stops the loop, so the arguments after
        // it are never evaluated.
        while (index < node.GetArguments().Count) {
            // The cast assumes every argument is a FormulaNode. The call yields either an
            // ErrorValue or a boxed double.
            object obj = EvaluateOptionalNumber((FormulaNode)node.GetArguments()[index], context);
            // The first error wins: for the arguments (1, error A, error B), error A is returned
            // and the third argument is never touched.
            if ((obj is ErrorValue) == true) {
                return obj;
            } else {
                // Unboxing with (double) requires the boxed value to be exactly a double; any
                // other non-error type would throw InvalidCastException here.
                values[index] = (double)obj;
                index++;
            }
        }
        string functionName = node.GetName();
        // With a null name no lookup happens, and control falls through to the final null.
        if (functionName != null) {
            // The table is built on first use and reused by every later call, because it is held
            // in the static FunctionTables class.
            if (FunctionTables.NumericFunctionIndex == null) {
                // Each key maps to a case number of the switch below, from 0 to 75, and the
                // capacity of 76 matches that count. Lookups use the default string comparer,
                // which is ordinal and case-sensitive.
                FunctionTables.NumericFunctionIndex = new System.Collections.Generic.Dictionary<string, int>(76){{"ṿ",0},{"Ạ",1},{"ḳ",2},{"ᚦ",3},{"Ẍ",4},{"ᚦ",5},{"ᚢ",6},{"ǂ",7},{"ᚤ",8},{"Ṭ",9},{"ᚦ",10},{"Ḡ",11},{"Ḻ",12},{"ḉ",13},{"ᚦ",14},{"Ḱ",15},{"Ḯ",16},{"ḙ",17},{"ỏ",18},{"ữ",19},{"Ử",20},{"Ḏ",21},{"Ẋ",22},{"ᚤ",23},{"ᚤ",24},{"ᚤ",25},{"Ṥ",26},{"ᚤ",27},{"ᚤ",28},{"Ṫ",29},{"ᚤ",30},{"ᚤ",31},{"ᚤ",32},{"Ɏ",33},{"ᚤ",34},{"Ḫ",35},{"Ṑ",36},{"ᚤ",37},{"Ṗ",38},{"ᚤ",39},{"Ḩ",40},{"Ȟ",41},{"ḋ",42},{"Ơ",43},{"ᚤ",44},{"Ṍ",45},{"Ṗ",46},{"ỗ",47},{"Ủ",48},{"ᚪ",49},{"ᚤ",50},{"ᚤ",51},{"ᚤ",52},{"ᚤ",53},{"Ṉ",54},{"ᚤ",55},{"Ẍ",56},{"ᚤ",57},{"ᚤ",58},{"Ṱ",59},{"ᚤ",60},{"ᚤ",61},{"Ḵ",62},{"ố",63},{"ᚤ",64},{"Ͳ",65},{"ᚤ",66},{"Ū",67},{"Ǆ",68},{"Ợ",69},{"Ḱ",70},{"Ḃ",71},{"ᚤ",72},{"Ḋ",73},{"ᚤ",74},{"ᚤ",75}};
            }
            int functionIndex;
            // An unknown name returns null rather than an error value, so the decision is left to
            // the caller of this method.
            if (FunctionTables.NumericFunctionIndex.TryGetValue(functionName, out functionIndex) == false) {
                return null;
            } else {
                // No case checks the argument count before indexing values. Each relies on the
                // node already having at least its required arguments; a shorter array throws
                // IndexOutOfRangeException.
                switch (functionIndex) {
                    case 0:
                        // Serial numbers are converted using the workbook's 1904 flag, so the same
                        // serial yields different dates under the two date systems. The seventh
                        // argument defaults to 0 when only six are given; when present it is
                        // truncated, so 1.9 becomes 1.
                        return FinancialFunctions.CalculateModifiedDuration(values[0], DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), values[3], values[4], values[5], values.Length > 6 ? (int)values[6] : 0);
                    case 1:
                        // This has the same layout as case 0: one double, two dates, three doubles
                        // and an optional seventh value truncated to int.
                        return FinancialFunctions.CalculateMacaulayDuration(values[0], DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), values[3], values[4], values[5], values.Length > 6 ? (int)values[6] : 0);
                    case 2:
                        // The second argument is truncated toward zero: 2.7 becomes 2 and -2.7
                        // becomes -2. Cases 3 to 5 do the same.
                        return FunctionLibrary.DigitFunctionA(values[0], (int)values[1]);
                    case 3:
                        return FunctionLibrary.DigitFunctionB(values[0], (int)values[1]);
                    case 4:
                        return FunctionLibrary.DigitFunctionC(values[0], (int)values[1]);
                    case 5:
                        return FunctionLibrary.DigitFunctionD(values[0], (int)values[1]);
                    case 6:
                        // The argument is truncated to long, so 10.9 is passed as 10. Case 51 does
                        // the same.
                        return FunctionLibrary.BaseConversionH((long)values[0]);
                    case 7:
                        // Cases 7 to 11, 50 and 52 share this pattern. With one argument the
                        // single-parameter overload runs, leaving any default to FunctionLibrary;
                        // with two, the second is truncated to int.
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionA((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionA((long)values[0]);
                        }
                    case 8:
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionB((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionB((long)values[0]);
                        }
                    case 9:
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionC((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionC((long)values[0]);
                        }
                    case 10:
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionD((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionD((long)values[0]);
                        }
                    case 11:
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionE((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionE((long)values[0]);
                        }
                    case 12:
                        // Both arguments are passed on unchanged as doubles, so any rounding is
                        // left to the helper.
                        return NumericFunctions.BinomialCoefficient(values[0], values[1]);
                    case 13:
                        // Only the third argument is truncated; the first two stay doubles.
                        return NumericFunctions2.EvaluateWithCount(values[0], values[1], (int)values[2]);
                    case 14:
                        // Cases 14 to 19 share one shape: two dates, a required int, and an
                        // optional fourth int that defaults to 0.
                        return FinancialFunctions.CalculateDaysBasedAccrual(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
                    case 15:
                        return FinancialFunctions.CalculateYearFractionPeriod(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
                    case 16:
                        return FinancialFunctions.CalculateDiscountFactor(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
                    case 17:
                        return FinancialFunctions.CalculateYieldForPeriod(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
                    case 18:
                        return FinancialFunctions.CalculateAccruedInterest(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
                    case 19:
                        return FinancialFunctions.CalculateDurationPeriod(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), (int)values[2], values.Length > 3 ? (int)values[3] : 0);
                    case 20:
                        // The first three arguments must be strictly positive; a zero or a
                        // negative value in any of them gives InvalidNumber.
                        if (values[0] <= 0 || values[1] <= 0 || values[2] <= 0) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            // The fourth and fifth arguments must each be at least 1, so 0.5 fails
                            // here even though it is positive.
                            if (values[3] < 1 || values[4] < 1) {
                                return ErrorValue.InvalidNumber;
                            } else {
                                // They must also be in order: (…, 2, 5, …) passes, while (…, 5, 3,
                                // …) returns InvalidNumber. Equal values are allowed.
                                if (values[3] > values[4]) {
                                    return ErrorValue.InvalidNumber;
                                } else {
                                    // The sixth argument is passed on without any check in this
                                    // method.
                                    return FinancialFunctions.SumDiscountedFlows(values[0], values[1], values[2], values[3], values[4], values[5]);
                                }
                            }
                        }
                    case 21:
                        return FinancialFunctions.CalculateEffectiveRate(values[0], values[1], values[2], values[3], values[4], values[5]);
                    case 22:
                        // Only the first argument is truncated to int; the other two stay doubles.
                        return NumericFunctions2.EvaluateIndexed((int)values[0], values[1], values[2]);
                    case 23:
                        // Converts radians to degrees inline: π gives 180, and 1 gives about
                        // 57.2958.
                        return (values[0] * 180 / Math.PI);
                    case 24:
                        // Cases 24, 31 and 39 choose the one- or two-argument overload by count;
                        // neither value is truncated.
                        if (values.Length > 1) {
                            return FunctionLibrary.RangeFunctionA(values[0], values[1]);
                        } else {
                            return FunctionLibrary.RangeFunctionA(values[0]);
                        }
                    case 25:
                        // The layout is two dates, two doubles, and an optional fifth int that
                        // defaults to 0. Cases 41, 60, 65 and 74 use the same layout.
                        return FinancialFunctions.CalculateSubordinatedValue(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
                    case 26:
                        return FinancialFunctions.CalculateLeveragePercent(values[0], values[1]);
                    case 27:
                        return FinancialFunctions.CalculateCoveragePercent(values[0], values[1]);
                    case 28:
                        // The fifth argument is required and truncated, and the sixth defaults to
                        // 0 when missing. Case 47 has the same layout.
                        return FinancialFunctions.CalculateFixedRateBond(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], (int)values[4], values.Length > 5 ? (int)values[5] : 0);
                    case 29:
                        return NumericFunctions.GammaHalfInteger(values[0]);
                    case 30:
                        // The second argument is truncated to int; case 49 has the same shape.
                        return FinancialFunctions.CalculateEffectiveYield(values[0], (int)values[1]);
                    case 31:
                        if (values.Length > 1) {
                            return FunctionLibrary.RangeFunctionB(values[0], values[1]);
                        } else {
                            return FunctionLibrary.RangeFunctionB(values[0]);
                        }
                    case 32:
                        return FunctionLibrary.RangeFunctionD(values[0]);
                    case 33:
                        // Negative input is rejected before truncation, so -0.5 is an error while
                        // 0.5 passes and becomes 0. An input of 5.9 computes the factorial of 5.
                        if (values[0] < 0) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            return NumericFunctions.Factorial((int)values[0]);
                        }
                    case 34:
                        // This follows the same rule as case 33: reject negatives first, then
                        // truncate.
                        if (values[0] < 0) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            return NumericFunctions.DoubleFactorial((int)values[0]);
                        }
                    case 35:
                        return NumericFunctions2.UnaryA(values[0]);
                    case 36:
                        return NumericFunctions2.UnaryB(values[0]);
                    case 37:
                        return NumericFunctions2.UnaryC(values[0]);
                    case 38:
                        // Both arguments must be non-negative. They are checked in order, so a
                        // negative first argument is reported without looking at the second. Both
                        // are truncated only after they pass.
                        if (values[0] < 0) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            if (values[1] < 0) {
                                return ErrorValue.InvalidNumber;
                            } else {
                                return NumericFunctions.GreatestCommonDivisor((int)values[0], (int)values[1]);
                            }
                        }
                    case 39:
                        if (values.Length > 1) {
                            return FunctionLibrary.RangeFunctionC(values[0], values[1]);
                        } else {
                            return FunctionLibrary.RangeFunctionC(values[0]);
                        }
                    case 40:
                        return NumericFunctions2.QuaternaryFunction(values[0], values[1], values[2], values[3]);
                    case 41:
                        return FinancialFunctions.CalculateProratedAmount(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
                    case 42:
                        return FinancialFunctions.CalculateMarkupAmount(values[0], values[1], values[2], values[3]);
                    case 43:
                        // This applies the same sign checks and truncation as case 38.
                        if (values[0] < 0) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            if (values[1] < 0) {
                                return ErrorValue.InvalidNumber;
                            } else {
                                return NumericFunctions.LeastCommonMultiple((int)values[0], (int)values[1]);
                            }
                        }
                    case 44:
                        // The sign is checked before the argument count is, so a negative number
                        // fails whether or not a base is given.
                        if (values[0] < 0) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            if (values.Length < 2) {
                                // With one argument the base is 10, so 1000 gives 3.
                                return Math.Log(values[0], 10);
                            } else {
                                if (values[1] < 0) {
                                    return ErrorValue.InvalidNumber;
                                } else {
                                    // With two arguments values[1] is the base, so (8, 2) gives 3.
                                    return Math.Log(values[0], values[1]);
                                }
                            }
                        }
                    case 45:
                        return NumericFunctions2.TernaryA(values[0], values[1], values[2]);
                    case 46:
                        return NumericFunctions2.TernaryB(values[0], values[1], values[2]);
                    case 47:
                        return FinancialFunctions.CalculateFloatingRateBond(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], (int)values[4], values.Length > 5 ? (int)values[5] : 0);
                    case 48:
                        return NumericFunctions2.TernaryC(values[0], values[1], values[2]);
                    case 49:
                        return FinancialFunctions.CalculateYieldFromSpread(values[0], (int)values[1]);
                    case 50:
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionF((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionF((long)values[0]);
                        }
                    case 51:
                        return FunctionLibrary.BaseConversionI((long)values[0]);
                    case 52:
                        if (values.Length > 1) {
                            return FunctionLibrary.BaseConversionG((long)values[0], (int)values[1]);
                        } else {
                            return FunctionLibrary.BaseConversionG((long)values[0]);
                        }
                    case 53:
                        return NumericFunctions.GammaReflection(values[0]);
                    case 54:
                        // Cases 54 and 55 take four dates, two doubles, two required ints, and an
                        // optional ninth int that defaults to 0.
                        return FinancialFunctions.CalculateYieldWithDateRange(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[3], Engine.GetWorkbook().IsDate1904()), values[4], values[5], (int)values[6], (int)values[7], values.Length > 8 ? (int)values[8] : 0);
                    case 55:
                        return FinancialFunctions.CalculateYieldViaYieldCalculator(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[3], Engine.GetWorkbook().IsDate1904()), values[4], values[5], (int)values[6], (int)values[7], values.Length > 8 ? (int)values[8] : 0);
                    case 56:
                        // Cases 56 and 57 take three dates, two doubles, two required ints, and an
                        // optional eighth int that defaults to 0.
                        return FinancialFunctions.CalculateYieldWithSchedule(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), values[3], values[4], (int)values[5], (int)values[6], values.Length > 7 ? (int)values[7] : 0);
                    case 57:
                        return FinancialFunctions.CalculateYieldWithScheduleAlt(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), values[3], values[4], (int)values[5], (int)values[6], values.Length > 7 ? (int)values[7] : 0);
                    case 58:
                        return NumericFunctions2.BinaryFunction(values[0], values[1]);
                    case 59:
                        // This case takes two dates, two doubles, two required ints, and an
                        // optional seventh int that defaults to 0.
                        return FinancialFunctions.CalculateCouponPeriodValue(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], (int)values[4], (int)values[5], values.Length > 6 ? (int)values[6] : 0);
                    case 60:
                        return FinancialFunctions.CalculatePriceFromYield(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
                    case 61:
                        // This case takes three dates, two doubles, and an optional sixth int that
                        // defaults to 0. Case 75 has the same layout.
                        return FinancialFunctions.CalculateSettlementYield(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), values[3], values[4], values.Length > 5 ? (int)values[5] : 0);
                    case 62:
                        // The quotient is truncated toward zero and boxed as an int, not a double:
                        // 7 and 2 give 3, and -7 and 2 give -3.
                        return (int)(values[0] / values[1]);
                    case 63:
                        // Converts degrees to radians inline: 180 gives π, and 90 gives about
                        // 1.5708.
                        return (values[0] * Math.PI / 180);
                    case 64:
                        // The bounds are compared as doubles before truncation, and equal bounds
                        // are allowed.
                        if (values[0] > values[1]) {
                            return ErrorValue.InvalidNumber;
                        } else {
                            // Random.Next excludes its upper bound, so (1, 6) yields 1 through 5,
                            // while (3, 3) yields 3. The int result is boxed as a double.
                            return (double)(new Random().Next((int)values[0], (int)values[1]));
                        }
                    case 65:
                        return FinancialFunctions.CalculateAccruedPeriodValue(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
                    case 66:
                        // The number is truncated, and form stays 0 when only one argument is
                        // given.
                        int number = (int)values[0], form = 0;
                        if (values.Length > 1) {
                            form = (int)values[1];
                        }
                        // Only 0 through 3999 are accepted, and failures give InvalidValue rather
                        // than InvalidNumber. Both -1 and 4000 are rejected.
                        if (number < 0) {
                            return ErrorValue.InvalidValue;
                        } else {
                            // The test runs after truncation, so 3999.9 becomes 3999 and passes.
                            if (number >= 4000) {
                                return ErrorValue.InvalidValue;
                            } else {
                                return NumericFunctions.ToRoman(number, form);
                            }
                        }
                    case 67:
                        // Negative input gives InvalidValue. Otherwise the result is the square
                        // root of x times π: 1 gives about 1.7725, and 4 about 3.5449.
                        if (values[0] < 0) {
                            return ErrorValue.InvalidValue;
                        } else {
                            return (Math.Sqrt(values[0] * Math.PI));
                        }
                    case 68:
                        return NumericFunctions2.TernaryD(values[0], values[1], values[2]);
                    case 69:
                        // Cases 69 to 71 take two dates and one double, with no optional argument.
                        return FinancialFunctions.CalculateYieldFromPrice(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2]);
                    case 70:
                        return FinancialFunctions.CalculateCleanPrice(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2]);
                    case 71:
                        return FinancialFunctions.CalculateDirtyPrice(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2]);
                    case 72:
                        // Any nonzero fourth argument, including negatives and fractions such as
                        // 0.1, becomes true; only exactly zero gives false.
                        return NumericFunctions2.TernaryWithFlag(values[0], values[1], values[2], !(values[3] == 0d));
                    case 73:
                        // This case takes two dates, three doubles, a required int, and an
                        // optional seventh int that defaults to 0.
                        return FinancialFunctions.CalculateBondPriceWithFrequency(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], values[4], (int)values[5], values.Length > 6 ? (int)values[6] : 0);
                    case 74:
                        return FinancialFunctions.CalculateDiscountedPrice(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
                    case 75:
                        return FinancialFunctions.CalculateSettlementPrice(DateConverter.ToDateTime(values[0], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[1], Engine.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(values[2], Engine.GetWorkbook().IsDate1904()), values[3], values[4], values.Length > 5 ? (int)values[5] : 0);
                    default:
                        // The table yields only 0 to 75, but any other index would fall through to
                        // the final null.
                        break;
                }
            }
        }
        // This is reached for a null name and for an index no case handles.
        return null;
    }
}
