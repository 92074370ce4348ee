/*
 * Evaluates a set of numeric spreadsheet formula functions for a single cell, as one part of a
 * partial evaluator class. Each method receives a function node whose arguments are themselves
 * nodes, and checks the argument count first; a wrong count throws a FormulaException naming the
 * worksheet and the cell. The arguments are then evaluated left to right through EvaluateArgument
 * and converted with MathLib.ToNumber, using the workbook's calculation options reached through
 * mpo. The first converted argument that is not a double is returned unchanged as the result, so
 * errors pass upward and later arguments are never evaluated. Surviving doubles go to
 * AnnuityFunctions or a DistributionFunctions overload, with defaults for omitted optional
 * arguments, except in Floor, which computes its result inline.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class FormulaFunctionEvaluator
    {

        /// <summary>
        /// Rounds the first argument toward zero to a multiple of the second. Bad values produce an
        /// ErrorValue result rather than an exception; only a wrong argument count throws.
        /// </summary>
        private object Floor(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            if (nameFunctionBase.GetArguments().Count != 2)
            {
                // The message is a decoded string around the worksheet name and the cell name.
                // Every method here builds it the same way, each with its own second argument to
                // Decode.
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 15) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 15) + extendNameRecord.GetCellName());
            }
            // Arguments are stored as nodes and must be evaluated before use; the cast assumes
            // each argument is a NameFunctionBase.
            NameFunctionBase leftName = (NameFunctionBase)nameFunctionBase.GetArguments()[0];
            object leftArgument = EvaluateArgument(leftName, extendNameRecord);
            // An empty first argument yields 0 at once, before any conversion, so the second
            // argument is never evaluated in that case.
            if (leftArgument == null)
            {
                return 0d;
            }
            // Conversion may produce an ErrorValue, which is returned as the function result
            // instead of being cast to double.
            leftArgument = MathLib.ToNumber(leftArgument, mpo.GetWorkbook().GetCalculationOptions());
            if (leftArgument is ErrorValue)
            {
                return leftArgument;
            }
            // A zero first value short-circuits: that same zero is returned even when the second
            // argument would be empty, zero or an error, because the second argument is never
            // evaluated.
            if ((double)leftArgument == 0d)
            {
                return leftArgument;
            }
            NameFunctionBase rightName = (NameFunctionBase)nameFunctionBase.GetArguments()[1];
            object rightArgument = EvaluateArgument(rightName, extendNameRecord);
            // An empty second argument is treated like a zero divisor and gives the same division
            // error.
            if (rightArgument == null)
            {
                return ErrorValue.DivisionByZero;
            }
            rightArgument = MathLib.ToNumber(rightArgument, mpo.GetWorkbook().GetCalculationOptions());
            if (rightArgument is ErrorValue)
            {
                return rightArgument;
            }
            double leftArg = (double)leftArgument;
            double rightArg = (double)rightArgument;
            // This check must come before the division below. A zero divisor could not be caught
            // by the sign test anyway, since its product with the first value is 0, not negative.
            if (rightArg == 0d)
            {
                return ErrorValue.DivisionByZero;
            }
            // Operands of opposite sign give a negative product and a number error. For example 5
            // and -2 give -10 and are rejected, while -5 and -2 give 10 and pass.
            if (leftArg * rightArg < 0d)
            {
                return ErrorValue.Number;
            }
            // Both operands share a sign here, so the quotient is positive and the int cast
            // truncates it downward. For example 7.5 and 2 give 3.75, truncated to 3, times 2 is
            // 6; -7.5 and -2 give 3.75, then 3, times -2 is -6.
            return (int)(leftArg / rightArg) * rightArg;
        }

        /// <summary>
        /// Accepts three to five arguments and forwards them as five doubles to
        /// AnnuityFunctions.Calculate. The fourth defaults to 0 and the fifth is reduced to 0 or 1.
        /// </summary>
        private object EvaluateAnnuity(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            int count = nameFunctionBase.GetArguments().Count;
            // Fewer than three or more than five arguments throw. Within that range, optional
            // arguments that are missing take the defaults set below.
            if (nameFunctionBase.GetArguments() == null || count < 3 || count > 5)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 4) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 4) + extendNameRecord.GetCellName());
            }
            // Unlike Floor, the raw evaluated argument goes straight into ToNumber, so an empty
            // cell is handled by that conversion and not by an explicit check here.
            object firstArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[0], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            // Any result other than a double, such as an ErrorValue, becomes the function result
            // and stops evaluation of the remaining arguments.
            if (!(firstArgument is double))
            {
                return firstArgument;
            }
            double firstArg = (double)firstArgument;
            object secondArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[1], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(secondArgument is double))
            {
                return secondArgument;
            }
            double secondArg = (double)secondArgument;
            double thirdArg = 0d;
            object thirdArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[2], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(thirdArgument is double))
            {
                return thirdArgument;
            }
            thirdArg = (double)thirdArgument;
            double fourthArg = 0d;
            // This is the optional fourth argument; when it is omitted, 0 is passed.
            if (count > 3)
            {
                object fourthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[3], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fourthArgument is double))
                {
                    return fourthArgument;
                }
                fourthArg = (double)fourthArgument;
            }
            double fifthArg = 0d;
            if (count > 4)
            {
                object fifthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[4], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fifthArgument is double))
                {
                    return fifthArgument;
                }
                fifthArg = (double)fifthArgument;
                // Any non-zero fifth argument becomes exactly 1, so 2 or -0.5 both pass as 1 and
                // only 0 stays 0.
                if (fifthArg != 0d)
                {
                    fifthArg = 1d;
                }
            }
            // Omitting the fifth argument passes 0, exactly as supplying 0 would.
            return AnnuityFunctions.Calculate(firstArg, secondArg, thirdArg, fourthArg, fifthArg);
        }

        /// <summary>
        /// Accepts three or four arguments, the first three as doubles and the optional fourth as a
        /// boolean. It calls the DistributionFunctions.Calculate overload taking three doubles and
        /// a bool.
        /// </summary>
        private object EvaluateDistributionWithFlag(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            int count = nameFunctionBase.GetArguments().Count;
            if (nameFunctionBase.GetArguments() == null || count < 3 || count > 4)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 14) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 14) + extendNameRecord.GetCellName());
            }
            object firstArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[0], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(firstArgument is double))
            {
                return firstArgument;
            }
            double firstArg = (double)firstArgument;
            object secondArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[1], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(secondArgument is double))
            {
                return secondArgument;
            }
            double secondArg = (double)secondArgument;
            double thirdArg = 0d;
            object thirdArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[2], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(thirdArgument is double))
            {
                return thirdArgument;
            }
            thirdArg = (double)thirdArgument;
            // The flag is false when the fourth argument is omitted.
            bool flag = false;
            if (count > 3)
            {
                object fourthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[3], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fourthArgument is double))
                {
                    return fourthArgument;
                }
                // Any non-zero number gives true, for example 1 or -3; only 0 gives false.
                flag = !((double)fourthArgument == 0d);
            }
            return DistributionFunctions.Calculate(firstArg, secondArg, thirdArg, flag);
        }

        /// <summary>
        /// Requires exactly three arguments, converts all of them to doubles and passes them to
        /// DistributionFunctions.CalculateTriple.
        /// </summary>
        private object EvaluateThreeNumbers(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            if (nameFunctionBase.GetArguments() == null || nameFunctionBase.GetArguments().Count != 3)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 7) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 7) + extendNameRecord.GetCellName());
            }
            object firstArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[0], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(firstArgument is double))
            {
                return firstArgument;
            }
            double firstArg = (double)firstArgument;
            object secondArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[1], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(secondArgument is double))
            {
                return secondArgument;
            }
            double secondArg = (double)secondArgument;
            double thirdArg = 0d;
            object thirdArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[2], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(thirdArgument is double))
            {
                return thirdArgument;
            }
            thirdArg = (double)thirdArgument;
            // This call is reached only when all three conversions produced doubles.
            return DistributionFunctions.CalculateTriple(firstArg, secondArg, thirdArg);
        }

        /// <summary>
        /// Requires exactly four arguments and evaluates them in a loop into a double array. It
        /// then narrows the first two to int and turns the fourth into a boolean.
        /// </summary>
        private object EvaluateBinomial(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            // The null check and the count check throw the same exception with the same message.
            if (nameFunctionBase.GetArguments() == null)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 18) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 18) + extendNameRecord.GetCellName());
            }
            int count = nameFunctionBase.GetArguments().Count;
            if (count != 4)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 18) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 18) + extendNameRecord.GetCellName());
            }
            // The array is sized by the count, which is 4 here, so indexes 0 to 3 are all filled
            // whenever the loop runs to completion.
            double[] values = new double[count];
            for (int index = 0; index < count; index++)
            {
                object argument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[index], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(argument is double))
                {
                    // The loop returns the first non-double at once, leaving the later arguments
                    // unevaluated.
                    return argument;
                }
                values[index] = (double)argument;
            }
            // The int casts truncate toward zero, so 5.9 becomes 5 and -2.7 becomes -2, and the
            // fourth value is true when non-zero. These types select the (int, int, double, bool)
            // overload.
            return DistributionFunctions.Calculate((int)values[0], (int)values[1], values[2], !(values[3] == 0d));
        }

        /// <summary>
        /// Requires exactly three arguments. The first two stay doubles and the third becomes a
        /// boolean for the three-parameter Calculate overload.
        /// </summary>
        private object EvaluateDistributionWithCumulative(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            if (nameFunctionBase.GetArguments() == null)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 6) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 6) + extendNameRecord.GetCellName());
            }
            int count = nameFunctionBase.GetArguments().Count;
            if (count != 3)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 6) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 6) + extendNameRecord.GetCellName());
            }
            double[] values = new double[count];
            for (int index = 0; index < count; index++)
            {
                object argument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[index], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(argument is double))
                {
                    return argument;
                }
                values[index] = (double)argument;
            }
            // For example, values 1.5, 2 and 0 lead to Calculate(1.5, 2, false); any non-zero
            // third value gives true.
            return DistributionFunctions.Calculate(values[0], values[1], !(values[2] == 0d));
        }

        /// <summary>
        /// Accepts three to five arguments and passes five doubles to
        /// DistributionFunctions.CalculateInverse. Omitted fourth and fifth arguments are filled
        /// with 0 and 1.
        /// </summary>
        private object EvaluateBetaInverse(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            int count = nameFunctionBase.GetArguments().Count;
            if (nameFunctionBase.GetArguments() == null || count < 3 || count > 5)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 6) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 6) + extendNameRecord.GetCellName());
            }
            object firstArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[0], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(firstArgument is double))
            {
                return firstArgument;
            }
            double firstArg = (double)firstArgument;
            object secondArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[1], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(secondArgument is double))
            {
                return secondArgument;
            }
            double secondArg = (double)secondArgument;
            double thirdArg = 0d;
            object thirdArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[2], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(thirdArgument is double))
            {
                return thirdArgument;
            }
            thirdArg = (double)thirdArgument;
            // The lower bound defaults to 0 when only three arguments are given.
            double lowerBound = 0d;
            if (count > 3)
            {
                object fourthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[3], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fourthArgument is double))
                {
                    return fourthArgument;
                }
                lowerBound = (double)fourthArgument;
            }
            // The upper bound defaults to 1 when fewer than five arguments are given, so a
            // four-argument call sets only the lower bound.
            double upperBound = 1d;
            if (count > 4)
            {
                object fifthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[4], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fifthArgument is double))
                {
                    return fifthArgument;
                }
                upperBound = (double)fifthArgument;
            }
            // With three arguments a, b and c, the call becomes CalculateInverse(a, b, c, 0, 1).
            return DistributionFunctions.CalculateInverse(firstArg, secondArg, thirdArg, lowerBound, upperBound);
        }

        /// <summary>
        /// Handles arguments exactly like EvaluateBetaInverse, including the 0 and 1 bound
        /// defaults, but ends in the five-double Calculate overload instead of CalculateInverse.
        /// </summary>
        private object EvaluateBeta(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            int count = nameFunctionBase.GetArguments().Count;
            if (nameFunctionBase.GetArguments() == null || count < 3 || count > 5)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 17) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 17) + extendNameRecord.GetCellName());
            }
            object firstArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[0], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(firstArgument is double))
            {
                return firstArgument;
            }
            double firstArg = (double)firstArgument;
            object secondArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[1], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(secondArgument is double))
            {
                return secondArgument;
            }
            double secondArg = (double)secondArgument;
            double thirdArg = 0d;
            object thirdArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[2], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(thirdArgument is double))
            {
                return thirdArgument;
            }
            thirdArg = (double)thirdArgument;
            double lowerBound = 0d;
            if (count > 3)
            {
                object fourthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[3], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fourthArgument is double))
                {
                    return fourthArgument;
                }
                lowerBound = (double)fourthArgument;
            }
            double upperBound = 1d;
            if (count > 4)
            {
                object fifthArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[4], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
                if (!(fifthArgument is double))
                {
                    return fifthArgument;
                }
                upperBound = (double)fifthArgument;
            }
            // The overload is chosen by the five double parameters; a four-argument call passes
            // its fourth value as the lower bound with an upper bound of 1.
            return DistributionFunctions.Calculate(firstArg, secondArg, thirdArg, lowerBound, upperBound);
        }

        /// <summary>
        /// Requires exactly three arguments. The first two are forwarded as doubles and the third
        /// is narrowed to int, which selects the (double, double, int) Calculate overload.
        /// </summary>
        private object EvaluateWithIntegerLast(NameFunctionBase nameFunctionBase, ExtendNameRecord extendNameRecord)
        {
            int count = nameFunctionBase.GetArguments().Count;
            if (nameFunctionBase.GetArguments() == null || count != 3)
            {
                throw new FormulaException(FormulaErrorCode.InvalidArgumentCount, RecordTableEnumerator.Decode("", 3) + extendNameRecord.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.Decode("", 3) + extendNameRecord.GetCellName());
            }
            object firstArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[0], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(firstArgument is double))
            {
                return firstArgument;
            }
            double firstArg = (double)firstArgument;
            double secondArg = 0d;
            object secondArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[1], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(secondArgument is double))
            {
                return secondArgument;
            }
            secondArg = (double)secondArgument;
            double thirdArg = 0d;
            object thirdArgument = MathLib.ToNumber(EvaluateArgument((NameFunctionBase)nameFunctionBase.GetArguments()[2], extendNameRecord), mpo.GetWorkbook().GetCalculationOptions());
            if (!(thirdArgument is double))
            {
                return thirdArgument;
            }
            thirdArg = (double)thirdArgument;
            // The cast truncates toward zero, so a third argument of 3.8 is passed as 3 and -1.5
            // as -1.
            return DistributionFunctions.Calculate(firstArg, secondArg, (int)thirdArg);
        }
    }
}
