/*
 * Evaluates a numeric spreadsheet function call held in a parsed record node. Each child node is
 * first evaluated to a number. The node's name is then mapped to a fixed index through a
 * dictionary that is built lazily and shared, and a switch on that index either calls a financial,
 * engineering, numeric or statistical helper or computes a short formula inline. Arguments that
 * are dates arrive as serial numbers and are converted through the current workbook's date system
 * before they are passed on. An error from any argument is returned unchanged, some cases run
 * their own range checks that return error values, and a name that cannot be resolved yields null.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator4 {
    /// <summary>
    /// Returns a boxed number, a helper's result or an ErrorValue. It returns null when the node
    /// has no name or the name is not in the table. Children are positional arguments, so child 0
    /// becomes args[0], child 1 becomes args[1], and so on.
    /// </summary>
    private object Evaluate(RecordNode node, Cell4 cell) {
        // Passed unchanged to every Decode call below and not modified anywhere in this method.
        int seed = 0;
        // There is one slot per child, so args.Length equals the number of arguments actually
        // written in the formula. Many cases below test args.Length to decide whether an optional
        // trailing argument was supplied.
        double[] args = new double[node.Children.Count];
        for (int index = 0; index < node.Children.Count; index++) {
            // Arguments are evaluated strictly left to right.
            object value = EvaluateOptionalNumber((RecordNode)node.Children[index], cell);
            // The first error stops the loop and is returned as the call's result. Later arguments
            // are not evaluated and no function lookup happens. For example, if the second of four
            // children yields an error, children three and four are never touched.
            if (value is ErrorValue) {
                return value;
            }
            // This is an unboxing cast, so any non-error value must be a boxed double. A different
            // boxed type throws InvalidCastException, and a null value throws
            // NullReferenceException.
            args[index] = (double)value;
        }

        // The name is read only after all arguments have been evaluated, so an argument error
        // takes precedence over a missing or unknown function name.
        string name = node.Name;
        // A nameless node is not treated as an error value; the caller receives null.
        if (name == null) {
            return null;
        }

        // The name table is built on the first call that finds the field null. Later calls skip
        // this block and reuse the stored dictionary.
        if (LookupTables.FunctionIndexes == null) {
            // The capacity of 76 matches the 76 entries added below, indices 0 through 75, so the
            // dictionary does not need to grow while it is filled.
            Dictionary<string, int> table = new Dictionary<string, int>(76);
            // Each key is produced by RecordTableEnumerator.Decode. The integer paired with it is
            // the case label that the switch below dispatches on, so the order of these Add calls
            // defines the name-to-function mapping and must stay aligned with the switch cases.
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 11);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 13);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 14);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 15);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 16);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 17);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 18);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 19);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 20);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 21);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 22);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 23);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 24);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 25);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 26);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 27);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 28);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 29);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 30);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 31);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 32);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 33);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 34);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 35);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 36);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 37);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 38);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 39);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 40);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 41);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 42);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 43);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 44);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 45);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 46);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 47);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 48);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 49);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 50);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 51);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 52);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 53);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 54);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 55);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 56);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 57);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 58);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 59);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 60);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 61);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 62);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 63);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 64);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 65);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 66);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 67);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 68);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 69);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 70);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 71);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 72);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 73);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 74);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed), 75);
            // The table is published only after all entries have been added. If filling throws,
            // the field stays null and the next call tries the build again.
            LookupTables.FunctionIndexes = table;
        }

        int functionIndex;
        // Dictionary<string,int> created without a comparer uses ordinal, case-sensitive string
        // equality, so a name must match a key exactly, including letter case. An unmatched name
        // makes the whole call return null rather than an error value.
        if (!LookupTables.FunctionIndexes.TryGetValue(name, out functionIndex)) {
            return null;
        }

        // Required arguments are indexed directly without a length check, so the node must have at
        // least that many children. Only trailing optional arguments are guarded by an args.Length
        // test.
        switch (functionIndex) {
        case 0:
            // Cases 0 and 1 convert arguments two and three from serial numbers to dates. The
            // seventh argument is optional and is truncated to int, defaulting to 0. With exactly
            // six arguments, args.Length > 6 is false and 0 is passed.
            return FinancialFunctions.OddFirstCouponPrice(args[0], DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
        case 1:
            return FinancialFunctions.OddLastCouponPrice(args[0], DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
        case 2:
            // The order argument is truncated toward zero by the int cast, so 2.9 is passed as 2
            // and -1.5 as -1. The checked helpers handle range problems themselves.
            return EngineeringFunctions.ModifiedBesselIChecked(args[0], (int)args[1]);
        case 3:
            return EngineeringFunctions.BesselJChecked(args[0], (int)args[1]);
        case 4:
            return EngineeringFunctions.ModifiedBesselKChecked(args[0], (int)args[1]);
        case 5:
            return EngineeringFunctions.BesselYChecked(args[0], (int)args[1]);
        case 6:
            // The cast to long truncates the fraction, so 1010.9 is passed as 1010. The helper
            // then interprets the digits of that integer.
            return EngineeringFunctions.BinaryToDecimal((long)args[0]);
        case 7:
            // With a single argument, the unpadded conversion is used. A second argument selects
            // the padded overload, with its value truncated to int as the width.
            if (args.Length <= 1) {
                return EngineeringFunctions.BinaryToHex((long)args[0]);
            }
            return EngineeringFunctions.BinaryToHexPadded((long)args[0], (int)args[1]);
        case 8:
            if (args.Length <= 1) {
                return EngineeringFunctions.BinaryToOctal((long)args[0]);
            }
            return EngineeringFunctions.BinaryToOctalPadded((long)args[0], (int)args[1]);
        case 9:
            if (args.Length <= 1) {
                return EngineeringFunctions.DecimalToBinary((long)args[0]);
            }
            return EngineeringFunctions.DecimalToBinaryPadded((long)args[0], (int)args[1]);
        case 10:
            if (args.Length <= 1) {
                return EngineeringFunctions.DecimalToHex((long)args[0]);
            }
            return EngineeringFunctions.DecimalToHexPadded((long)args[0], (int)args[1]);
        case 11:
            if (args.Length <= 1) {
                return EngineeringFunctions.DecimalToOctal((long)args[0]);
            }
            return EngineeringFunctions.DecimalToOctalPadded((long)args[0], (int)args[1]);
        case 12:
            // Both values are passed unchanged as doubles, so any truncation or validation happens
            // inside the helper.
            return NumericFunctions.Combination(args[0], args[1]);
        case 13:
            // Only the third argument is truncated to int; the first two keep their fractions.
            return ArrayFunctions.Confidence(args[0], args[1], (int)args[2]);
        case 14:
            // Cases 14 to 19 share one argument shape: two serial dates, a frequency truncated to
            // int, and an optional fourth value that defaults to 0 when only three arguments are
            // given.
            return FinancialFunctions.DaysSinceCouponStart(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 15:
            return FinancialFunctions.CouponPeriodLength(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 16:
            return FinancialFunctions.DaysUntilNextCoupon(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 17:
            return FinancialFunctions.NextCouponDate(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 18:
            return FinancialFunctions.CouponCountBetween(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 19:
            return FinancialFunctions.CouponDaysBeforeSettlement(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
        case 20:
            // The first three values must be strictly positive. The fourth and fifth must each be
            // at least 1, and the fourth may not exceed the fifth. For example, 1 and 12 pass,
            // while 5 and 3 return Num, as does any zero in the first three arguments.
            if (args[0] <= 0d || args[1] <= 0d || args[2] <= 0d) {
                return ErrorValue.Num;
            }
            if (args[3] < 1d || args[4] < 1d || args[3] > args[4]) {
                return ErrorValue.Num;
            }
            // The sixth argument is forwarded as is, with no range check here.
            return FinancialFunctions.ComputeAmortizedSum(args[0], args[1], args[2], args[3], args[4], args[5]);
        case 21:
            // All six arguments are passed unchanged, so this case does no validation of its own.
            return FinancialFunctions.ComputeInterestPortion(args[0], args[1], args[2], args[3], args[4], args[5]);
        case 22:
            // The first argument is truncated to int; the other two keep their fractions.
            return ArrayFunctions.CriticalBinomial((int)args[0], args[1], args[2]);
        case 23:
            // Converts radians to degrees inline: π gives 180 and 1 gives about 57.2958.
            return args[0] * 180d / Math.PI;
        case 24:
            if (args.Length <= 1) {
                // A single argument goes to the one-value helper. With two arguments, both values
                // are compared by the two-value helper.
                return EngineeringFunctions.IsZero(args[0]);
            }
            return EngineeringFunctions.CompareEqual(args[0], args[1]);
        case 25:
            // Two serial dates, then two plain numbers, then an optional fifth value truncated to
            // int that defaults to 0. The same shape appears in cases 41, 60, 65 and 74.
            return FinancialFunctions.ComputeDiscount(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 26:
            return FinancialFunctions.PowerSeriesValue(args[0], args[1]);
        case 27:
            return FinancialFunctions.ComputeRateFromValue(args[0], args[1]);
        case 28:
            // The fifth argument is required and truncated to int. The sixth is optional and
            // defaults to 0. Case 47 uses the same layout.
            return FinancialFunctions.ComputeTreasuryPrice(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
        case 29:
            // The value is passed as a double, with no sign check here, unlike cases 33 and 34.
            return NumericFunctions.RoundedDoubleFactorial(args[0]);
        case 30:
            // The second argument is truncated to int before the call; case 49 does the same.
            return FinancialFunctions.CompoundedAmount(args[0], (int)args[1]);
        case 31:
            if (args.Length <= 1) {
                return EngineeringFunctions.Erf(args[0]);
            }
            // A second argument switches from the single-bound form to the two-bound helper, with
            // args[0] as the lower value and args[1] as the upper.
            return EngineeringFunctions.ErfBetween(args[0], args[1]);
        case 32:
            return EngineeringFunctions.Erfc(args[0]);
        case 33:
            // The sign is tested before truncation, so -0.5 returns Num even though it would
            // truncate to 0. A value of 4.7 is passed as 4.
            if (args[0] < 0d) {
                return ErrorValue.Num;
            }
            return NumericFunctions.Factorial((int)args[0]);
        case 34:
            // The same sign-before-truncation rule applies here: -0.2 returns Num, and 7.9 becomes
            // 7.
            if (args[0] < 0d) {
                return ErrorValue.Num;
            }
            return NumericFunctions.DoubleFactorial((int)args[0]);
        case 35:
            return ArrayFunctions.Fisher(args[0]);
        case 36:
            return ArrayFunctions.FisherInverse(args[0]);
        case 37:
            return ArrayFunctions.GammaLn(args[0]);
        case 38:
            // Both values must be non-negative before truncation. For example, 12.8 and 18 become
            // GreatestCommonDivisor(12, 18).
            if (args[0] < 0d || args[1] < 0d) {
                return ErrorValue.Num;
            }
            return NumericFunctions.GreatestCommonDivisor((int)args[0], (int)args[1]);
        case 39:
            if (args.Length <= 1) {
                // The one-argument form uses the single-value test. The two-argument form compares
                // args[0] with args[1].
                return EngineeringFunctions.IsGreaterOrEqualZero(args[0]);
            }
            return EngineeringFunctions.CompareGreaterOrEqual(args[0], args[1]);
        case 40:
            return ArrayFunctions.HypergeometricDistribution(args[0], args[1], args[2], args[3]);
        case 41:
            return FinancialFunctions.ComputeInterestRate(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 42:
            // All four arguments are forwarded unchanged.
            return FinancialFunctions.ComputeBalancePrincipal(args[0], args[1], args[2], args[3]);
        case 43:
            if (args[0] < 0d || args[1] < 0d) {
                return ErrorValue.Num;
            }
            // This uses the same non-negative check and truncation as case 38. For example, 4.5
            // and 6 become LeastCommonMultiple(4, 6).
            return NumericFunctions.LeastCommonMultiple((int)args[0], (int)args[1]);
        case 44:
            // Only negative values are rejected. A zero value or base reaches Math.Log, which
            // returns negative infinity for a value of 0 and NaN for a base of 1.
            if (args[0] < 0d || (args.Length >= 2 && args[1] < 0d)) {
                return ErrorValue.Num;
            }
            if (args.Length < 2) {
                // The base defaults to 10 when only one argument is given, so 100 gives 2. With a
                // second argument, Math.Log(100, 2) gives about 6.644.
                return Math.Log(args[0], 10d);
            }
            return Math.Log(args[0], args[1]);
        case 45:
            return ArrayFunctions.LogNormalInverse(args[0], args[1], args[2]);
        case 46:
            return ArrayFunctions.LogNormalDistribution(args[0], args[1], args[2]);
        case 47:
            return FinancialFunctions.ComputeTreasuryYield(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
        case 48:
            // The three values are passed unchanged as doubles.
            return ArrayFunctions.NegativeBinomialDistribution(args[0], args[1], args[2]);
        case 49:
            return FinancialFunctions.CompoundedRate(args[0], (int)args[1]);
        case 50:
            if (args.Length <= 1) {
                return EngineeringFunctions.OctalToBinary((long)args[0]);
            }
            // This follows the same one-argument or padded two-argument pattern as cases 7 to 11.
            return EngineeringFunctions.OctalToBinaryPadded((long)args[0], (int)args[1]);
        case 51:
            // The octal digits are read from the truncated long, just as in case 6.
            return EngineeringFunctions.OctalToDecimal((long)args[0]);
        case 52:
            if (args.Length <= 1) {
                return EngineeringFunctions.OctalToHex((long)args[0]);
            }
            return EngineeringFunctions.OctalToHexPadded((long)args[0], (int)args[1]);
        case 53:
            // The argument stays a double, so rounding is left to the helper.
            return NumericFunctions.CeilingFactorial(args[0]);
        case 54:
            // Cases 54 and 55 take four serial dates, two numbers, two required int values and an
            // optional ninth value that defaults to 0, so at least eight arguments must be
            // present.
            return FinancialFunctions.SolvePriceYield(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[3], Context.GetWorkbook().Is1904DateSystem()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
        case 55:
            return FinancialFunctions.SolveYieldRate(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[3], Context.GetWorkbook().Is1904DateSystem()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
        case 56:
            // Cases 56 and 57 take three serial dates, two numbers, two required int values and an
            // optional eighth value that defaults to 0.
            return FinancialFunctions.ComputeOddCouponYield(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
        case 57:
            return FinancialFunctions.ComputeOddCouponValue(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
        case 58:
            return ArrayFunctions.Permutations(args[0], args[1]);
        case 59:
            // Two dates, two numbers, two required int values and an optional seventh value that
            // defaults to 0.
            return FinancialFunctions.ComputeBondPrice(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], (int)args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
        case 60:
            return FinancialFunctions.ComputeSecurityYield(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 61:
            // Three serial dates, two numbers and an optional sixth value that defaults to 0.
            return FinancialFunctions.ComputeDiscountRate(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        case 62:
            // The quotient is truncated toward zero: 7 and 2 give 3, and -7 and 2 give -3 rather
            // than -4.
            return (int)(args[0] / args[1]);
        case 63:
            // Converts degrees to radians inline: 180 gives π and 90 gives about 1.5708.
            return args[0] * Math.PI / 180d;
        case 64:
            // The bounds are compared as doubles before they are truncated. A lower bound above
            // the upper bound returns Num, but equal bounds pass.
            if (args[0] > args[1]) {
                return ErrorValue.Num;
            }
            // Both bounds are truncated to int before they reach RandomSource.Next, so 1.9 and 6.2
            // become 1 and 6. The result is boxed as a double.
            return (double)RandomSource.Next((int)args[0], (int)args[1]);
        case 65:
            return FinancialFunctions.ComputeAmountReceived(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 66: {
            // The number is truncated before the range check, so 3999.7 becomes 3999 and passes,
            // while -0.5 becomes 0 and also passes. The form defaults to 0 when no second argument
            // is given.
            int number = (int)args[0];
            int form = 0;
            if (args.Length > 1) {
                form = (int)args[1];
            }
            // Values outside 0 to 3999 return InvalidArgument here, not the Num error used by the
            // other cases.
            if (number < 0 || number > 3999) {
                return ErrorValue.InvalidArgument;
            }
            return NumericFunctions.ToRomanNumeral(number, form);
        }
        case 67:
            if (args[0] < 0d) {
                return ErrorValue.InvalidArgument;
            }
            // Computes the square root of the value times π inline, so 4 gives the square root of
            // about 12.566, which is about 3.545. A negative value is rejected first with
            // InvalidArgument.
            return Math.Sqrt(args[0] * Math.PI);
        case 68:
            return ArrayFunctions.Standardize(args[0], args[1], args[2]);
        case 69:
            // Cases 69 to 71 take exactly two serial dates and one number, with no optional
            // trailing value.
            return FinancialFunctions.ComputeBillPrice(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2]);
        case 70:
            return FinancialFunctions.ComputeBillYield(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2]);
        case 71:
            return FinancialFunctions.ComputeYieldFromRate(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2]);
        case 72:
            // Any non-zero fourth argument becomes true, so 1, -1 and 0.5 all select true and only
            // exactly 0 selects false.
            return ArrayFunctions.WeibullDistribution(args[0], args[1], args[2], args[3] != 0d);
        case 73:
            // Two dates, three numbers, a required int in the sixth position and an optional
            // seventh value that defaults to 0.
            return FinancialFunctions.ComputeBondValue(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
        case 74:
            return FinancialFunctions.ComputeDiscountSecurity(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
        case 75:
            // Three serial dates, two numbers and an optional sixth value that defaults to 0.
            return FinancialFunctions.ComputeDiscountPrice(DateConverter.FromSerialNumber(args[0], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[1], Context.GetWorkbook().Is1904DateSystem()), DateConverter.FromSerialNumber(args[2], Context.GetWorkbook().Is1904DateSystem()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        }
        // An index that has no matching case falls through to null, the same result as an unknown
        // name.
        return null;
    }
}
