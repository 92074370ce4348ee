/*
 * Evaluates a function node of a formula against a cell and returns its result boxed as an object.
 * It first evaluates every child node into a double and stops at the first error value. It then
 * maps the node's name to an integer through a table shared in LookupTables.NameIndex, which is
 * built the first time it is found null. Finally it switches on that integer to call a financial,
 * engineering, numeric or array helper, or computes simple cases inline. A null result means the
 * name is missing or unknown; ErrorValue results are passed back unchanged.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    private object Evaluate(RecordNode node, Cell4 cell)
    {
        // Key passed to RecordTableEnumerator.b with every literal while the name table is built;
        // all 74 entries use the same key.
        const int nameKey = 13;

        // 遍历运算对象，并将对象求值结果保存到数组里
        var operands = new double[node.Children.Count];
        // 遍历运算对象
        for (int i = 0; i < node.Children.Count; i++)
        {
            // 求值
            object value = aatf((RecordNode)node.Children[i], cell);

            // 若求值结果是错误值
            if (value is ErrorValue)
            {
                // 返回错误值
                return value;
            }

            // Any non-error result must be a boxed double; a boxed int or any other type makes
            // this unboxing cast throw InvalidCastException.
            operands[i] = (double)value;
        }

        // The name is read only after all children are evaluated, so an error in an argument takes
        // precedence over a missing or unknown name.
        string name = node.Name;
        if (name == null)
        {
            return null;
        }

        // The table is static shared state: once one call has filled it, every later call skips
        // this block and reuses the same dictionary.
        if (LookupTables.NameIndex == null)
        {
            // The capacity of 74 matches the entries added below, which are numbered 0 through 73
            // in the same order as the switch cases.
            var names = new Dictionary<string, int>(74);
            names.Add(RecordTableEnumerator.b("", nameKey), 0);
            names.Add(RecordTableEnumerator.b("", nameKey), 1);
            names.Add(RecordTableEnumerator.b("", nameKey), 2);
            names.Add(RecordTableEnumerator.b("", nameKey), 3);
            names.Add(RecordTableEnumerator.b("", nameKey), 4);
            names.Add(RecordTableEnumerator.b("", nameKey), 5);
            names.Add(RecordTableEnumerator.b("", nameKey), 6);
            names.Add(RecordTableEnumerator.b("", nameKey), 7);
            names.Add(RecordTableEnumerator.b("", nameKey), 8);
            names.Add(RecordTableEnumerator.b("", nameKey), 9);
            names.Add(RecordTableEnumerator.b("", nameKey), 10);
            names.Add(RecordTableEnumerator.b("", nameKey), 11);
            names.Add(RecordTableEnumerator.b("", nameKey), 12);
            names.Add(RecordTableEnumerator.b("", nameKey), 13);
            names.Add(RecordTableEnumerator.b("", nameKey), 14);
            names.Add(RecordTableEnumerator.b("", nameKey), 15);
            names.Add(RecordTableEnumerator.b("", nameKey), 16);
            names.Add(RecordTableEnumerator.b("", nameKey), 17);
            names.Add(RecordTableEnumerator.b("", nameKey), 18);
            names.Add(RecordTableEnumerator.b("", nameKey), 19);
            names.Add(RecordTableEnumerator.b("", nameKey), 20);
            names.Add(RecordTableEnumerator.b("", nameKey), 21);
            names.Add(RecordTableEnumerator.b("", nameKey), 22);
            names.Add(RecordTableEnumerator.b("", nameKey), 23);
            names.Add(RecordTableEnumerator.b("", nameKey), 24);
            names.Add(RecordTableEnumerator.b("", nameKey), 25);
            names.Add(RecordTableEnumerator.b("", nameKey), 26);
            names.Add(RecordTableEnumerator.b("", nameKey), 27);
            names.Add(RecordTableEnumerator.b("", nameKey), 28);
            names.Add(RecordTableEnumerator.b("", nameKey), 29);
            names.Add(RecordTableEnumerator.b("", nameKey), 30);
            names.Add(RecordTableEnumerator.b("", nameKey), 31);
            names.Add(RecordTableEnumerator.b("", nameKey), 32);
            names.Add(RecordTableEnumerator.b("", nameKey), 33);
            names.Add(RecordTableEnumerator.b("", nameKey), 34);
            names.Add(RecordTableEnumerator.b("", nameKey), 35);
            names.Add(RecordTableEnumerator.b("", nameKey), 36);
            names.Add(RecordTableEnumerator.b("", nameKey), 37);
            names.Add(RecordTableEnumerator.b("", nameKey), 38);
            names.Add(RecordTableEnumerator.b("", nameKey), 39);
            names.Add(RecordTableEnumerator.b("", nameKey), 40);
            names.Add(RecordTableEnumerator.b("", nameKey), 41);
            names.Add(RecordTableEnumerator.b("", nameKey), 42);
            names.Add(RecordTableEnumerator.b("", nameKey), 43);
            names.Add(RecordTableEnumerator.b("", nameKey), 44);
            names.Add(RecordTableEnumerator.b("", nameKey), 45);
            names.Add(RecordTableEnumerator.b("", nameKey), 46);
            names.Add(RecordTableEnumerator.b("", nameKey), 47);
            names.Add(RecordTableEnumerator.b("", nameKey), 48);
            names.Add(RecordTableEnumerator.b("", nameKey), 49);
            names.Add(RecordTableEnumerator.b("", nameKey), 50);
            names.Add(RecordTableEnumerator.b("", nameKey), 51);
            names.Add(RecordTableEnumerator.b("", nameKey), 52);
            names.Add(RecordTableEnumerator.b("", nameKey), 53);
            names.Add(RecordTableEnumerator.b("", nameKey), 54);
            names.Add(RecordTableEnumerator.b("", nameKey), 55);
            names.Add(RecordTableEnumerator.b("", nameKey), 56);
            names.Add(RecordTableEnumerator.b("", nameKey), 57);
            names.Add(RecordTableEnumerator.b("", nameKey), 58);
            names.Add(RecordTableEnumerator.b("", nameKey), 59);
            names.Add(RecordTableEnumerator.b("", nameKey), 60);
            names.Add(RecordTableEnumerator.b("", nameKey), 61);
            names.Add(RecordTableEnumerator.b("", nameKey), 62);
            names.Add(RecordTableEnumerator.b("", nameKey), 63);
            names.Add(RecordTableEnumerator.b("", nameKey), 64);
            names.Add(RecordTableEnumerator.b("", nameKey), 65);
            names.Add(RecordTableEnumerator.b("", nameKey), 66);
            names.Add(RecordTableEnumerator.b("", nameKey), 67);
            names.Add(RecordTableEnumerator.b("", nameKey), 68);
            names.Add(RecordTableEnumerator.b("", nameKey), 69);
            names.Add(RecordTableEnumerator.b("", nameKey), 70);
            names.Add(RecordTableEnumerator.b("", nameKey), 71);
            names.Add(RecordTableEnumerator.b("", nameKey), 72);
            names.Add(RecordTableEnumerator.b("", nameKey), 73);
            // The table is published only after all entries are added, so code that reads
            // NameIndex never sees a partly filled dictionary from this path.
            LookupTables.NameIndex = names;
        }

        int index;
        // Names absent from the table return null, the same result as a node with no name, rather
        // than an error value.
        if (!LookupTables.NameIndex.TryGetValue(name, out index))
        {
            return null;
        }

        // Each index must match the position of its name in the table above. Renumbering an entry
        // without moving its case sends the call to the wrong function. Required operands are read
        // without a length check, so fewer arguments than a case expects make the array indexing
        // throw. Optional trailing arguments default to 0 through the operands.Length tests.
        switch (index)
        {
            case 0:
                // Operands 1 and 2 are converted with DateConverter.avgo, together with the value
                // from aarm.afok().zqz(), before use. A seventh operand, if present, is truncated
                // to int; otherwise 0 is passed.
                return FinancialFunctions.OddFirstCouponPrice(operands[0], DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), operands[3], operands[4], operands[5], operands.Length > 6 ? (int)operands[6] : 0);
            case 1:
                return FinancialFunctions.OddLastCouponPrice(operands[0], DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), operands[3], operands[4], operands[5], operands.Length > 6 ? (int)operands[6] : 0);
            case 2:
                // The second operand is truncated toward zero by the int cast, so an order of 2.9
                // is passed as 2; cases 3 to 5 truncate the same way.
                return EngineeringFunctions.ModifiedBesselIChecked(operands[0], (int)operands[1]);
            case 3:
                return EngineeringFunctions.BesselJChecked(operands[0], (int)operands[1]);
            case 4:
                return EngineeringFunctions.ModifiedBesselKChecked(operands[0], (int)operands[1]);
            case 5:
                return EngineeringFunctions.BesselYChecked(operands[0], (int)operands[1]);
            case 6:
                // The double operand is truncated to long before conversion, so 101.7 is passed as
                // 101.
                return EngineeringFunctions.BinaryToDecimal((long)operands[0]);
            case 7:
                // Only the argument count picks the overload: a second operand of any value,
                // including 0, selects the padded variant. Cases 8 to 11, 48 and 50 choose the
                // same way.
                if (operands.Length > 1)
                    return EngineeringFunctions.BinaryToHexPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.BinaryToHex((long)operands[0]);
            case 8:
                if (operands.Length > 1)
                    return EngineeringFunctions.BinaryToOctalPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.BinaryToOctal((long)operands[0]);
            case 9:
                if (operands.Length > 1)
                    return EngineeringFunctions.DecimalToBinaryPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.DecimalToBinary((long)operands[0]);
            case 10:
                if (operands.Length > 1)
                    return EngineeringFunctions.DecimalToHexPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.DecimalToHex((long)operands[0]);
            case 11:
                if (operands.Length > 1)
                    return EngineeringFunctions.DecimalToOctalPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.DecimalToOctal((long)operands[0]);
            case 12:
                return NumericFunctions.Combination(operands[0], operands[1]);
            case 13:
                // Only the third operand is truncated to int here; the first two stay as doubles.
                return ArrayFunctions.apan(operands[0], operands[1], (int)operands[2]);
            case 14:
                // Cases 14 to 19 share one shape: two converted dates, an int third operand, and
                // an optional int fourth operand that defaults to 0.
                return FinancialFunctions.DaysSinceCouponStart(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), (int)operands[2], operands.Length > 3 ? (int)operands[3] : 0);
            case 15:
                return FinancialFunctions.CouponPeriodLength(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), (int)operands[2], operands.Length > 3 ? (int)operands[3] : 0);
            case 16:
                return FinancialFunctions.DaysUntilNextCoupon(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), (int)operands[2], operands.Length > 3 ? (int)operands[3] : 0);
            case 17:
                return FinancialFunctions.kdk(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), (int)operands[2], operands.Length > 3 ? (int)operands[3] : 0);
            case 18:
                return FinancialFunctions.CouponCountBetween(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), (int)operands[2], operands.Length > 3 ? (int)operands[3] : 0);
            case 19:
                return FinancialFunctions.CouponDaysBeforeSettlement(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), (int)operands[2], operands.Length > 3 ? (int)operands[3] : 0);
            case 20:
                // The first three operands must be strictly positive, so a zero in any of them
                // gives ErrorValue.Num before the helper runs.
                if (operands[0] <= 0d || operands[1] <= 0d || operands[2] <= 0d)
                    return ErrorValue.Num;
                // Operands 3 and 4 bound a range that must start at 1 or more and must not run
                // backwards. For example, 3 and 2 give ErrorValue.Num because 3 > 2, while 2 and 2
                // pass.
                if (operands[3] < 1d || operands[4] < 1d || operands[3] > operands[4])
                    return ErrorValue.Num;
                return FinancialFunctions.ComputeAmortizedSum(operands[0], operands[1], operands[2], operands[3], operands[4], operands[5]);
            case 21:
                return FinancialFunctions.ComputeInterestPortion(operands[0], operands[1], operands[2], operands[3], operands[4], operands[5]);
            case 22:
                // Here the first operand is truncated to int and the other two stay doubles, a
                // different overload from the one used in case 13.
                return ArrayFunctions.apan((int)operands[0], operands[1], operands[2]);
            case 23:
                // Multiplies by 180/π, so an operand of Math.PI gives 180 and 1 gives about
                // 57.2958.
                return operands[0] * 180d / Math.PI;
            case 24:
                // With one operand the value is tested against zero; with two the operands are
                // compared with each other.
                if (operands.Length > 1)
                    return EngineeringFunctions.CompareEqual(operands[0], operands[1]);
                else
                    return EngineeringFunctions.IsZero(operands[0]);
            case 25:
                // Operands 2 and 3 stay as doubles and only the optional fifth operand is
                // truncated to int, defaulting to 0.
                return FinancialFunctions.kde(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], operands.Length > 4 ? (int)operands[4] : 0);
            case 26:
                return FinancialFunctions.PowerSeriesValue(operands[0], operands[1]);
            case 27:
                return FinancialFunctions.ComputeRateFromValue(operands[0], operands[1]);
            case 28:
                // The fifth operand is required and truncated to int; the sixth is optional and
                // defaults to 0. Case 45 uses the same layout.
                return FinancialFunctions.ComputeTreasuryPrice(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], (int)operands[4], operands.Length > 5 ? (int)operands[5] : 0);
            case 29:
                return NumericFunctions.RoundedDoubleFactorial(operands[0]);
            case 30:
                // The second operand is truncated to int, so 4.8 is passed as 4; case 47 does the
                // same.
                return FinancialFunctions.CompoundedAmount(operands[0], (int)operands[1]);
            case 31:
                // Two operands call the between-limits form; one operand calls the single-value
                // form.
                if (operands.Length > 1)
                    return EngineeringFunctions.ErfBetween(operands[0], operands[1]);
                else
                    return EngineeringFunctions.Erf(operands[0]);
            case 32:
                return EngineeringFunctions.Erfc(operands[0]);
            case 33:
                // The sign test runs on the raw double before truncation, so -0.5 is rejected
                // while 5.9 passes and reaches the helper as 5.
                if (operands[0] < 0d)
                    return ErrorValue.Num;
                return NumericFunctions.Factorial((int)operands[0]);
            case 34:
                // Same check as the factorial case: negative doubles give ErrorValue.Num and other
                // values are truncated toward zero before the call.
                if (operands[0] < 0d)
                    return ErrorValue.Num;
                return NumericFunctions.DoubleFactorial((int)operands[0]);
            case 35:
                return ArrayFunctions.apaq(operands[0]);
            case 36:
                return ArrayFunctions.apap(operands[0]);
            case 37:
                return ArrayFunctions.apan(operands[0]);
            case 38:
                // Like case 24: one operand is tested against zero, while two operands are
                // compared with each other.
                if (operands.Length > 1)
                    return EngineeringFunctions.CompareGreaterOrEqual(operands[0], operands[1]);
                else
                    return EngineeringFunctions.IsGreaterOrEqualZero(operands[0]);
            case 39:
                return ArrayFunctions.apan(operands[0], operands[1], operands[2], operands[3]);
            case 40:
                // The same kdk name as case 17 is called here with two extra double operands, so
                // the operand count decides which overload runs.
                return FinancialFunctions.kdk(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], operands.Length > 4 ? (int)operands[4] : 0);
            case 41:
                return FinancialFunctions.ComputeBalancePrincipal(operands[0], operands[1], operands[2], operands[3]);
            case 42:
                // Only negative values are rejected here; the base is checked only when a second
                // operand exists.
                if (operands[0] < 0d || (operands.Length >= 2 && operands[1] < 0d))
                    return ErrorValue.Num;
                // With one operand the logarithm is taken in base 10, so 1000 gives 3; with two,
                // the second operand is the base, so 8 and 2 give 3.
                if (operands.Length < 2)
                    return Math.Log(operands[0], 10d);
                return Math.Log(operands[0], operands[1]);
            case 43:
                return ArrayFunctions.apaq(operands[0], operands[1], operands[2]);
            case 44:
                return ArrayFunctions.apap(operands[0], operands[1], operands[2]);
            case 45:
                return FinancialFunctions.ComputeTreasuryYield(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], (int)operands[4], operands.Length > 5 ? (int)operands[5] : 0);
            case 46:
                return ArrayFunctions.apan(operands[0], operands[1], operands[2]);
            case 47:
                return FinancialFunctions.CompoundedRate(operands[0], (int)operands[1]);
            case 48:
                if (operands.Length > 1)
                    return EngineeringFunctions.OctalToBinaryPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.OctalToBinary((long)operands[0]);
            case 49:
                return EngineeringFunctions.OctalToDecimal((long)operands[0]);
            case 50:
                if (operands.Length > 1)
                    return EngineeringFunctions.OctalToHexPadded((long)operands[0], (int)operands[1]);
                else
                    return EngineeringFunctions.OctalToHex((long)operands[0]);
            case 51:
                return NumericFunctions.CeilingFactorial(operands[0]);
            case 52:
                // Four of the eight required operands are dates and two are truncated to int; the
                // ninth is optional and defaults to 0. Case 53 uses the same layout.
                return FinancialFunctions.SolvePriceYield(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), DateConverter.avgo(operands[3], aarm.afok().zqz()), operands[4], operands[5], (int)operands[6], (int)operands[7], operands.Length > 8 ? (int)operands[8] : 0);
            case 53:
                return FinancialFunctions.SolveYieldRate(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), DateConverter.avgo(operands[3], aarm.afok().zqz()), operands[4], operands[5], (int)operands[6], (int)operands[7], operands.Length > 8 ? (int)operands[8] : 0);
            case 54:
                // Three date operands, two doubles, two required ints and an optional eighth int
                // that defaults to 0. Case 55 shares this layout.
                return FinancialFunctions.ComputeOddCouponYield(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), operands[3], operands[4], (int)operands[5], (int)operands[6], operands.Length > 7 ? (int)operands[7] : 0);
            case 55:
                return FinancialFunctions.ComputeOddCouponValue(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), operands[3], operands[4], (int)operands[5], (int)operands[6], operands.Length > 7 ? (int)operands[7] : 0);
            case 56:
                return ArrayFunctions.apan(operands[0], operands[1]);
            case 57:
                // This kdi call passes two required ints before the optional one, while case 63
                // passes only the optional one. Overload resolution tells them apart.
                return FinancialFunctions.kdi(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], (int)operands[4], (int)operands[5], operands.Length > 6 ? (int)operands[6] : 0);
            case 58:
                return FinancialFunctions.ComputeSecurityYield(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], operands.Length > 4 ? (int)operands[4] : 0);
            case 59:
                return FinancialFunctions.ComputeDiscountRate(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), operands[3], operands[4], operands.Length > 5 ? (int)operands[5] : 0);
            case 60:
                // The quotient is truncated toward zero and returned as a boxed int, not a double:
                // 7 and 2 give 3, and -7 and 2 give -3.
                return (int)(operands[0] / operands[1]);
            case 61:
                // Multiplies by π/180, so 180 gives Math.PI; it is the inverse of case 23.
                return operands[0] * Math.PI / 180d;
            case 62:
                {
                    // A new Random instance is made on every evaluation of this case.
                    Random random = new Random();
                    // Only a lower bound above the upper bound is rejected. Equal bounds pass, and
                    // Random.Next then returns that bound.
                    if (operands[0] > operands[1])
                        return ErrorValue.Num;
                    // Both bounds are truncated to int before the draw, and the drawn value is at
                    // least the lower bound and below the upper one. It is widened back to double
                    // to match the other numeric results.
                    return (double)random.Next((int)operands[0], (int)operands[1]);
                }
            case 63:
                return FinancialFunctions.kdi(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], operands.Length > 4 ? (int)operands[4] : 0);
            case 64:
                {
                    // Truncation comes before the range check, so 3999.7 becomes 3999 and passes,
                    // and -0.5 becomes 0 and passes too.
                    int number = (int)operands[0];
                    int form = 0;
                    // The second operand is optional; without it, form 0 is passed.
                    if (operands.Length > 1)
                        form = (int)operands[1];
                    // Values outside 0 to 3999 give ErrorValue.Value here, unlike most other range
                    // checks in this method, which give ErrorValue.Num.
                    if (number < 0 || number > 3999)
                        return ErrorValue.Value;
                    return NumericFunctions.ToRomanNumeral(number, form);
                }
            case 65:
                // Negative operands give ErrorValue.Value, so Math.Sqrt never receives a negative
                // product.
                if (operands[0] < 0d)
                    return ErrorValue.Value;
                // Returns the square root of the operand times π, so 1 gives about 1.7725 and 0
                // gives 0.
                return Math.Sqrt(operands[0] * Math.PI);
            case 66:
                return ArrayFunctions.apao(operands[0], operands[1], operands[2]);
            case 67:
                // Cases 67 to 69 take two converted dates and one plain double, with no optional
                // operands.
                return FinancialFunctions.ComputeBillPrice(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2]);
            case 68:
                return FinancialFunctions.ComputeBillYield(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2]);
            case 69:
                return FinancialFunctions.ComputeYieldFromRate(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2]);
            case 70:
                // The fourth operand is passed as a bool: any non-zero value, including NaN, gives
                // true, and only exactly 0 gives false.
                return ArrayFunctions.apan(operands[0], operands[1], operands[2], operands[3] != 0d);
            case 71:
                // Operands 2 to 4 stay doubles, the sixth is a required int and the seventh is
                // optional, defaulting to 0.
                return FinancialFunctions.ComputeBondValue(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], operands[4], (int)operands[5], operands.Length > 6 ? (int)operands[6] : 0);
            case 72:
                return FinancialFunctions.ComputeDiscountSecurity(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), operands[2], operands[3], operands.Length > 4 ? (int)operands[4] : 0);
            case 73:
                // Three converted dates, two doubles and an optional sixth operand that defaults
                // to 0.
                return FinancialFunctions.ComputeDiscountPrice(DateConverter.avgo(operands[0], aarm.afok().zqz()), DateConverter.avgo(operands[1], aarm.afok().zqz()), DateConverter.avgo(operands[2], aarm.afok().zqz()), operands[3], operands[4], operands.Length > 5 ? (int)operands[5] : 0);
        }

        // Every case above returns, so this line is reached only when the table maps a name to an
        // index with no matching case.
        return null;
    }
}
