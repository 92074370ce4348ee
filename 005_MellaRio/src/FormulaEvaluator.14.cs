/*
 * Evaluates built-in numeric spreadsheet functions for a formula node, in the context of the cell
 * that holds the formula. EvaluateNumericFunction turns every argument into a number first and
 * returns the first FormulaError it meets. It then switches on the node's function name and either
 * computes the result inline or forwards the numbers to FinanceFunctions, DistributionFunctions,
 * ArithmeticFunctions or ComplexFunctions. The trigonometric, root, log and sign methods check
 * their argument count, evaluate through Evaluate and ValueConverter.smethod_31, and return a
 * double or a FormulaError. ABS instead branches on the runtime type of the raw evaluated value.
 */
using System;

internal partial class FormulaEvaluator {
    /// <summary>
    /// Returns a boxed double, a boxed int (QUOTIENT), a FormulaError, whatever the helper call
    /// returns, or null when the name matches no case. Arity is not checked here, so every argument
    /// a case indexes must be present; a shorter argument list makes that case throw
    /// IndexOutOfRangeException.
    /// </summary>
    private object EvaluateNumericFunction(FormulaNode node, Cell cell) {
        // The array has one slot per child node of the formula node, in argument order, so
        // values[0] is the first argument.
        var values = new double[node.method_8().Count];
        for (var i = 0; i < node.method_8().Count; i++) {
            // Arguments are evaluated left to right, and evaluation stops at the first error, so
            // later arguments are never evaluated once one fails.
            var obj = ToNumberValue((FormulaNode)node.method_8()[i], cell);
            if (obj is FormulaError) {
                return obj;
            }
            // This cast relies on ToNumberValue yielding either a FormulaError, handled above, or
            // a boxed double; any other type would throw InvalidCastException here.
            values[i] = (double)obj;
        }
        // The switch key is the function name taken from the node and is compared case-sensitively
        // against the upper-case literals below.
        var key = node.method_4();
        switch (key) {
            case "RADIANS":
                // Degrees to radians: 180 becomes 180 * π / 180 = π, about 3.14159.
                return values[0] * 3.141592653589793 / 180.0;
            case "BIN2DEC":
                // The argument arrives as a number and is truncated to long before conversion, so
                // 1010.7 is passed as 1010.
                return ComplexFunctions.smethod_27((long)values[0]);
            case "OCT2HEX":
                // A second argument selects the two-argument overload and is truncated to int;
                // without it the one-argument overload is used. The other base-conversion cases
                // below follow the same pattern.
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_48((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_47((long)values[0]);
            case "COUPNUM":
                // Date-position arguments are serial numbers passed through
                // DateConverter.smethod_14 with Context.Options().method_1() before the finance
                // call. An optional trailing integer, here index 3, defaults to 0 when absent. The
                // other date-based finance cases follow this same layout.
                return FinanceFunctions.CouponsRemaining(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), (int)values[2], values.Length <= 3 ? 0 : (int)values[3]);
            case "QUOTIENT":
                // A zero divisor yields FormulaError.const_0 rather than a floating-point
                // infinity.
                if (values[1] == 0.0) {
                    return FormulaError.const_0;
                }
                // The int cast truncates toward zero and boxes an int, not a double: 7 / 2 = 3.5
                // gives 3, and -7 / 2 = -3.5 gives -3.
                return (int)(values[0] / values[1]);
            case "LOGINV":
                return DistributionFunctions.ComputeLogNormalQuantile(values[0], values[1], values[2]);
            case "TBILLEQ":
                return FinanceFunctions.TreasuryBillEquivalentYield(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2]);
            case "DURATION":
                return FinanceFunctions.PriceSecurityPeriodic(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], (int)values[4], values.Length <= 5 ? 0 : (int)values[5]);
            case "CRITBINOM":
                return DistributionFunctions.ComputeBinomialQuantile((int)values[0], values[1], values[2]);
            case "CUMIPMT":
                // The call goes ahead only when the first and second arguments are positive, the
                // third is greater than zero, and the fourth and fifth are both at least 1 with
                // the fourth not above the fifth. Example: 0.01, 12, 1000, 1, 12, 0 passes, while
                // a fourth argument of 13 with a fifth of 12 falls through to
                // FormulaError.const_5.
                if (!(values[0] <= 0.0) && !(values[1] <= 0.0) && values[2] > 0.0 && !(values[3] < 1.0) && !(values[4] < 1.0) && values[3] <= values[4]) {
                    return FinanceFunctions.CumulativeInterestSum(values[0], values[1], values[2], values[3], values[4], values[5]);
                }
                return FormulaError.const_5;
            case "PRICEMAT":
                return FinanceFunctions.MarginalSecurityYield(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), values[3], values[4], values.Length <= 5 ? 0 : (int)values[5]);
            case "FACTDOUBLE":
                // Negative input is rejected before the int cast; non-negative fractions are
                // truncated, so 5.9 is passed as 5.
                if (values[0] < 0.0) {
                    return FormulaError.const_5;
                }
                return ArithmeticFunctions.DoubleFactorial((int)values[0]);
            case "DOLLARDE":
                return FinanceFunctions.FractionToDecimalDollar(values[0], values[1]);
            case "COUPDAYBS":
                return FinanceFunctions.DaysSincePreviousCoupon(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), (int)values[2], values.Length <= 3 ? 0 : (int)values[3]);
            case "HYPGEOMDIST":
                return DistributionFunctions.ComputeHypergeometricProbability(values[0], values[1], values[2], values[3]);
            case "NOMINAL":
                return FinanceFunctions.NominalAnnualRate(values[0], (int)values[1]);
            case "AMORLINC":
                // The first argument stays a raw number, the second and third are converted as
                // dates, the next three pass through unchanged, and an optional int at index 6
                // defaults to 0.
                return FinanceFunctions.LinearDepreciation(values[0], DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), values[3], values[4], values[5], values.Length <= 6 ? 0 : (int)values[6]);
            case "LOGNORMDIST":
                return DistributionFunctions.ComputeLogNormalCdf(values[0], values[1], values[2]);
            case "DELTA":
                // When both arguments are given the two-value overload is used; with one argument
                // the one-value overload is called instead. GESTEP and ERF below follow the same
                // pattern.
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_23(values[0], values[1]);
                }
                return ComplexFunctions.smethod_24(values[0]);
            case "ERFC":
                return ComplexFunctions.smethod_51(values[0]);
            case "FACT":
                if (values[0] < 0.0) {
                    return FormulaError.const_5;
                }
                return ArithmeticFunctions.Factorial((int)values[0]);
            case "DOLLARFR":
                return FinanceFunctions.DecimalToFractionalDollar(values[0], values[1]);
            case "DEC2HEX":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_37((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_36((long)values[0]);
            case "BIN2HEX":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_30((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_31((long)values[0]);
            case "DEC2BIN":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_33((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_32((long)values[0]);
            case "PERMUT":
                return DistributionFunctions.ComputePermutations(values[0], values[1]);
            case "OCT2BIN":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_45((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_44((long)values[0]);
            case "MDURATION":
                return FinanceFunctions.PriceSecurityPeriodicAdjusted(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], (int)values[4], values.Length <= 5 ? 0 : (int)values[5]);
            case "OCT2DEC":
                return ComplexFunctions.smethod_46((long)values[0]);
            case "ODDFPRICE":
                // Four date arguments precede two numbers and two integers, and the optional
                // integer at index 8 defaults to 0, so at least eight arguments are required.
                return FinanceFunctions.OddFirstCouponPrice(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), DateConverter.smethod_14(values[3], Context.Options().method_1()), values[4], values[5], (int)values[6], (int)values[7], values.Length <= 8 ? 0 : (int)values[8]);
            case "STANDARDIZE":
                return DistributionFunctions.ComputeStandardScore(values[0], values[1], values[2]);
            case "RANDBETWEEN": {
                var random = new Random();
                // The lower bound must not exceed the upper bound. The check runs on the raw
                // doubles, before the truncating int casts.
                if (values[0] > values[1]) {
                    return FormulaError.const_5;
                }
                // Random.Next excludes its upper bound, so 1 is added to make the top value
                // reachable: bounds 1 and 6 call Next(1, 7), which yields 1 through 6. Fractional
                // bounds truncate, so 1.9 behaves as 1.
                return (double)random.Next((int)values[0], (int)values[1] + 1);
            }
            case "SQRTPI":
                if (values[0] < 0.0) {
                    // Negative input gives FormulaError.const_8 here; otherwise the result is
                    // √(x·π), so 1 gives about 1.7725.
                    return FormulaError.const_8;
                }
                return Math.Sqrt(values[0] * 3.141592653589793);
            case "AMORDEGRC":
                return FinanceFunctions.DegressiveDepreciation(values[0], DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), values[3], values[4], values[5], values.Length <= 6 ? 0 : (int)values[6]);
            case "PRICEDISC":
                return FinanceFunctions.SecurityPriceAtDiscount(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case "YIELD":
                return FinanceFunctions.SolveOddCouponYield(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], values[4], (int)values[5], values.Length <= 6 ? 0 : (int)values[6]);
            case "BIN2OCT":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_28((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_29((long)values[0]);
            case "NEGBINOMDIST":
                return DistributionFunctions.ComputeNegativeBinomialProbability(values[0], values[1], values[2]);
            case "ODDFYIELD":
                return FinanceFunctions.SolveOddFirstCouponYield(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), DateConverter.smethod_14(values[3], Context.Options().method_1()), values[4], values[5], (int)values[6], (int)values[7], values.Length <= 8 ? 0 : (int)values[8]);
            case "TBILLPRICE":
                return FinanceFunctions.TreasuryBillPrice(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2]);
            case "ROMAN": {
                // The number is truncated before the range test, so 3999.9 becomes 3999 and is
                // accepted.
                var num = (int)values[0];
                var style = 0;
                if (values.Length > 1) {
                    style = (int)values[1];
                }
                // Only 0 through 3999 inclusive are converted, using the optional style from the
                // second argument (default 0); anything else yields FormulaError.const_8.
                if (num >= 0 && num <= 3999) {
                    return ArithmeticFunctions.ToRoman(num, style);
                }
                return FormulaError.const_8;
            }
            case "COMBIN":
                return ArithmeticFunctions.Combinations(values[0], values[1]);
            case "TBILLYIELD":
                return FinanceFunctions.TreasuryBillYield(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2]);
            case "BESSELI":
                return ComplexFunctions.smethod_57(values[0], (int)values[1]);
            case "BESSELJ":
                return ComplexFunctions.smethod_53(values[0], (int)values[1]);
            case "BESSELK":
                return ComplexFunctions.smethod_59(values[0], (int)values[1]);
            case "GESTEP":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_25(values[0], values[1]);
                }
                return ComplexFunctions.smethod_26(values[0]);
            case "INTRATE":
                return FinanceFunctions.SecurityYieldFromPriceAlternate(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case "COUPNCD":
                return FinanceFunctions.NextCouponDateWrapped(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), (int)values[2], values.Length <= 3 ? 0 : (int)values[3]);
            case "ERF":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_49(values[0], values[1]);
                }
                return ComplexFunctions.smethod_50(values[0]);
            case "COUPPCD":
                return FinanceFunctions.PreviousCouponDateWrapped(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), (int)values[2], values.Length <= 3 ? 0 : (int)values[3]);
            case "LOG":
                // The value must be positive, and a base, when given, must not be negative; any
                // other input gives FormulaError.const_5.
                if (!(values[0] <= 0.0) && (values.Length < 2 || values[1] >= 0.0)) {
                    // Without a second argument the base is 10: LOG(100) = 2 and LOG(8, 2) = 3.
                    return values.Length >= 2 ? Math.Log(values[0], values[1]) : Math.Log(values[0], 10.0);
                }
                return FormulaError.const_5;
            case "BESSELY":
                return ComplexFunctions.smethod_55(values[0], (int)values[1]);
            case "WEIBULL":
                // The fourth argument becomes a bool flag: any nonzero value passes true and 0
                // passes false.
                return DistributionFunctions.ComputeWeibullProbability(values[0], values[1], values[2], values[3] != 0.0);
            case "RECEIVED":
                return FinanceFunctions.SecurityPriceWithMargin(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case "CONFIDENCE":
                // The third argument is truncated to int before the call, so 50.8 is passed as 50.
                return DistributionFunctions.ComputeConfidenceMargin(values[0], values[1], (int)values[2]);
            case "ISPMT":
                return FinanceFunctions.PaymentDiscountAdjustment(values[0], values[1], values[2], values[3]);
            case "CUMPRINC":
                return FinanceFunctions.CumulativeInterestDifference(values[0], values[1], values[2], values[3], values[4], values[5]);
            case "YIELDMAT":
                return FinanceFunctions.MarginalSecurityYieldAlternate(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), values[3], values[4], values.Length <= 5 ? 0 : (int)values[5]);
            case "EVEN":
                return ArithmeticFunctions.RoundToOddAwayFromZero(values[0]);
            case "ODDLPRICE":
                return FinanceFunctions.ReturnOnInvestment(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), values[3], values[4], (int)values[5], (int)values[6], values.Length <= 7 ? 0 : (int)values[7]);
            case "PRICE":
                return FinanceFunctions.OddPeriodPrice(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], (int)values[4], (int)values[5], values.Length <= 6 ? 0 : (int)values[6]);
            case "DEGREES":
                // Radians to degrees: π becomes π * 180 / π = 180.
                return values[0] * 180.0 / 3.141592653589793;
            case "EFFECT":
                return FinanceFunctions.EffectiveAnnualRate(values[0], (int)values[1]);
            case "COUPDAYS":
                return FinanceFunctions.DaysInCouponPeriod(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), (int)values[2], values.Length <= 3 ? 0 : (int)values[3]);
            case "FISHER":
                return DistributionFunctions.ComputeFisherZ(values[0]);
            case "GAMMALN":
                return DistributionFunctions.ComputeGammaFunction(values[0]);
            case "FISHERINV":
                return DistributionFunctions.ComputeHyperbolicTangent(values[0]);
            case "DISC":
                return FinanceFunctions.SecurityDiscountRateOnPrice(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], values.Length > 4 ? (int)values[4] : 0);
            case "ODD":
                return ArithmeticFunctions.CeilingToOdd(values[0]);
            case "DEC2OCT":
                if (values.Length > 1) {
                    return ComplexFunctions.smethod_35((long)values[0], (int)values[1]);
                }
                return ComplexFunctions.smethod_34((long)values[0]);
            case "YIELDDISC":
                return FinanceFunctions.SecurityYieldFromPrice(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), values[2], values[3], values.Length <= 4 ? 0 : (int)values[4]);
            case "COUPDAYSNC":
                return FinanceFunctions.DaysToNextCoupon(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), (int)values[2], values.Length <= 3 ? 0 : (int)values[3]);
            case "ODDLYIELD":
                return FinanceFunctions.ReturnOnInvestmentAlternate(DateConverter.smethod_14(values[0], Context.Options().method_1()), DateConverter.smethod_14(values[1], Context.Options().method_1()), DateConverter.smethod_14(values[2], Context.Options().method_1()), values[3], values[4], (int)values[5], (int)values[6], values.Length <= 7 ? 0 : (int)values[7]);
            default:
                // Null means the name matched none of the cases in this switch; it is distinct
                // from a FormulaError result.
                return null;
        }
    }

    private object EvaluateTan(FormulaNode node, Cell cell) {
        // A wrong argument count is a structural formula fault, so it throws FormulaException with
        // ErrorCode2.const_5 instead of returning a FormulaError value. The message is built from
        // the worksheet's method_8().method_19() and the cell address.
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        // The argument is evaluated and then converted by ValueConverter.smethod_31 using
        // Context.Options().method_1(). The rest of this method, and the similar ones below,
        // relies on that result being a double or a value to pass back.
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        // A double result is replaced by its tangent; any other result, such as a FormulaError, is
        // returned unchanged.
        return obj is double d ? (double)Math.Tan(d) : obj;
    }

    private object EvaluateTanh(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        return obj is double d ? (double)Math.Tanh(d) : obj;
    }

    private object EvaluateAsinh(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is not double d) {
            return obj;
        }
        // Uses asinh(d) = ln(d + √(d² + 1)): d = 0 gives ln(1) = 0.
        return (double)Math.Log(d + Math.Sqrt((d * d) + 1.0));
    }

    private object EvaluateAcosh(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is not double num) {
            return obj;
        }
        // Acosh is defined only from 1 upward; smaller input yields FormulaError.const_5.
        if (num < 1.0) {
            return FormulaError.const_5;
        }
        // Uses acosh(x) = ln(x + √(x² − 1)): x = 1 gives ln(1) = 0.
        return (double)Math.Log(num + Math.Sqrt((num * num) - 1.0));
    }

    private object EvaluateAtanh(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }

        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is not double num) {
            return obj;
        }
        // Only the open interval (−1, 1) is accepted. Because the second test is written as !(num
        // < 1.0), NaN is rejected as well, since every comparison with NaN is false.
        if (num <= -1.0 || !(num < 1.0)) {
            return FormulaError.const_5;
        }
        // Uses atanh(x) = ½·ln((1 + x) / (1 − x)): x = 0.5 gives ln(3) / 2, about 0.5493.
        return (double)(Math.Log((1.0 + num) / (1.0 - num)) / 2.0);
    }

    private object EvaluateAtan(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        return obj is double d ? (double)Math.Atan(d) : obj;
    }

    private object EvaluateAtan2(FormulaNode node, Cell cell) {
        // Exactly two arguments are required, and a null argument list is also treated as an
        // invalid formula.
        if (node.method_8() == null || node.method_8().Count != 2) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        // The first argument is read into obj and the second into value. Non-error results are
        // cast to double below, so smethod_31 must return a double whenever it does not return a
        // FormulaError.
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is FormulaError) {
            return obj;
        }
        argument = (FormulaNode)node.method_8()[1];
        var value = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (value is FormulaError) {
            return value;
        }
        // When both coordinates are zero the angle is undefined, so FormulaError.const_0 is
        // returned.
        if ((double)value == 0.0 && (double)obj == 0.0) {
            return FormulaError.const_0;
        }
        // The first argument is passed as the x coordinate and the second as y, since Math.Atan2
        // takes y first. ATAN2(1, 1) gives π/4, and ATAN2(-1, 0) gives π.
        return (double)Math.Atan2((double)value, (double)obj);
    }

    private object EvaluateSqrt(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is not double num) {
            return obj;
        }
        // Negative input yields FormulaError.const_5 rather than the NaN that Math.Sqrt would
        // produce.
        if (num < 0.0) {
            return FormulaError.const_5;
        }
        return (double)Math.Sqrt(num);
    }

    private object EvaluateExp(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is FormulaError) {
            return obj;
        }
        // Only FormulaError is filtered above, so any other non-double result from smethod_31
        // would throw InvalidCastException at this cast.
        var num = Math.Exp((double)obj);
        // An exponent too large for a double, such as 710, makes Math.Exp return infinity, which
        // is reported as FormulaError.const_5.
        return double.IsInfinity(num) ? FormulaError.const_5 : (double)num;
    }

    private object EvaluateLn(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is FormulaError) {
            return obj;
        }
        var num = (double)obj;
        // Zero and negative input yield FormulaError.const_5 rather than the negative infinity or
        // NaN Math.Log would return.
        return num <= 0.0 ? FormulaError.const_5 : (double)Math.Log(num);
    }

    private object EvaluateLog10(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is FormulaError) {
            return obj;
        }
        // This follows the same rule as LN: input at or below zero gives FormulaError.const_5, so
        // LOG10(1000) = 3 but LOG10(0) is an error.
        return (double)obj <= 0.0 ? FormulaError.const_5 : (double)Math.Log10((double)obj);
    }

    private object EvaluateSign(FormulaNode node, Cell cell) {
        if (node.method_8().Count != 1) {
            throw new FormulaException(ErrorCode2.const_5, $"Invalid formula in {cell.GetWorksheet().method_8().method_19()}:{cell.GetAddress()}");
        }
        var argument = (FormulaNode)node.method_8()[0];
        var obj = ValueConverter.smethod_31(Evaluate(argument, cell), Context.Options().method_1());
        if (obj is FormulaError) {
            return obj;
        }
        var num = (double)obj;
        // Returns −1.0, 0.0 or 1.0 as doubles. NaN fails both comparisons and so falls through to
        // 0.0.
        if (num < 0.0) {
            return -1.0;
        }
        return num > 0.0 ? 1.0 : 0.0;
    }

    /// <summary>
    /// There is no arity check: the first child node is read directly, and any further arguments
    /// are ignored.
    /// </summary>
    private object EvaluateAbs(FormulaNode node, Cell cell) {
        var argument = (FormulaNode)node.method_8()[0];
        var obj = Evaluate(argument, cell);
        // A null evaluation result, an empty value, counts as 0.
        if (obj == null) {
            return 0.0;
        }
        if (obj is FormulaError) {
            return obj;
        }
        // Array results are not handled per type here; the array and the context are handed to
        // ArrayHelper.smethod_11.
        if (obj is Array) {
            return ArrayHelper.smethod_11(Context, obj);
        }
        // Text is not coerced to a number; it yields FormulaError.const_8.
        if (Type.GetTypeCode(obj.GetType()) == TypeCode.String) {
            return FormulaError.const_8;
        }
        if (Type.GetTypeCode(obj.GetType()) == TypeCode.Double) {
            return (double)Math.Abs(Convert.ToDouble(obj));
        }
        // A DateTime is first turned into a number by DateConverter.smethod_15 with
        // Context.Options().method_1(), and the absolute value of that number is returned.
        if (Type.GetTypeCode(obj.GetType()) == TypeCode.DateTime) {
            return Math.Abs(DateConverter.smethod_15(Convert.ToDateTime(obj), Context.Options().method_1()));
        }
        // A Boolean maps to 1.0 for true and 0.0 for false. Any type not matched by the checks
        // above yields FormulaError.const_8.
        return Type.GetTypeCode(obj.GetType()) != TypeCode.Boolean
            ? FormulaError.const_8
            : Convert.ToBoolean(obj) ? 1.0 : 0.0;
    }
}
