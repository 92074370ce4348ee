/*
 * Evaluates a function-call formula node whose arguments must all be numbers. Every argument is
 * evaluated to a double first, and an ErrorValue from any argument is returned at once. The
 * function name is then looked up in a shared name-to-index table, and a switch on that index
 * dispatches to Calculator, CalendarFunctions, MathFunctions, ArrayConverter2 or inline
 * arithmetic. The table lives in the static FunctionTable.NameIndex and is built on the first call
 * that finds it null, so later calls reuse it. Null comes back for a missing name, an unknown
 * name, or an index that no case handles.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns one of three things: the chosen helper's result boxed as object, an ErrorValue from
    /// an argument or a range guard, or null when the name is missing, unknown or unhandled.
    /// </summary>
    private object Evaluate(FormulaNode3 node, EvalContext context)
    {
        // This fixed value is the second argument of every RecordTableEnumerator.b call that
        // produces the table's keys.
        const int key = 10;
        // The array is sized from the argument count, so args.Length equals the number of
        // arguments the node carries. The cases below use it to tell whether optional trailing
        // arguments were supplied.
        double[] args = new double[node.GetArguments().Count];
        // Arguments are evaluated left to right, so when several arguments fail, the caller sees
        // the first one's error.
        for (int index = 0; index < node.GetArguments().Count; index++)
        {
            // Each child node is cast to FormulaNode3; a child of another type throws
            // InvalidCastException here.
            object value = EvaluateNumber((FormulaNode3)node.GetArguments()[index], context);
            // Stops at the first error without evaluating later arguments or reading the function
            // name.
            if (value is ErrorValue)
            {
                return value;
            }
            // Unboxing needs a boxed double; any other non-error result throws
            // InvalidCastException.
            args[index] = (double)value;
        }

        // The name is read only after every argument has succeeded. As a result, an unknown
        // function with a failing argument still yields that argument's error rather than null.
        string functionName = node.GetFunctionName();
        // A node with no name yields null, the same result as an unknown name.
        if (functionName == null)
        {
            return null;
        }

        // The table is built once and kept in the static FunctionTable.NameIndex, so every later
        // evaluation reuses it.
        if (FunctionTable.NameIndex == null)
        {
            // The capacity of 74 matches the entries added below, with values 0 through 73, which
            // are exactly the switch's case labels. Adding a function means adding both an entry
            // here and a case with the same index.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(74);
            // Each key comes from b with the same key constant. Keys must be distinct, because
            // Dictionary.Add throws ArgumentException on a duplicate, and NameIndex would then
            // stay null.
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 12);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 13);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 14);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 15);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 16);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 17);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 18);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 19);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 20);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 21);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 22);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 23);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 24);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 25);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 26);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 27);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 28);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 29);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 30);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 31);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 32);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 33);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 34);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 35);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 36);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 37);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 38);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 39);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 40);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 41);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 42);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 43);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 44);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 45);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 46);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 47);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 48);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 49);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 50);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 51);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 52);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 53);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 54);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 55);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 56);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 57);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 58);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 59);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 60);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 61);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 62);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 63);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 64);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 65);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 66);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 67);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 68);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 69);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 70);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 71);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 72);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 73);
            // The table is assigned only after all entries are in, so the null check above stays
            // true until it is complete.
            FunctionTable.NameIndex = dictionary;
        }

        int functionIndex;
        // The lookup uses the dictionary's default string comparer, which is exact and
        // case-sensitive; a miss returns null.
        if (!FunctionTable.NameIndex.TryGetValue(functionName, out functionIndex))
        {
            return null;
        }

        // Each case indexes args directly and relies on the node having at least as many arguments
        // as that case reads; too few throws IndexOutOfRangeException. Optional trailing arguments
        // are read only when args.Length shows they were given.
        switch (functionIndex)
        {
            case 0:
                // Arguments 1 and 2 are date serials converted with the workbook's UsesDate1904
                // flag. The seventh argument is optional and defaults to 0: six arguments pass 0,
                // and a seventh of 1.9 passes 1 after truncation.
                return Calculator.Compute(args[0], DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
            case 1:
                // Same argument layout as case 0, including the optional seventh argument that
                // defaults to 0.
                return Calculator.Calculate(args[0], DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), args[3], args[4], args[5], args.Length > 6 ? (int)args[6] : 0);
            // Cases 2 to 5 keep the first argument as a double and truncate the second toward
            // zero, so 2.7 becomes 2 and -2.7 becomes -2.
            case 2:
                return CalendarFunctions.Convert(args[0], (int)args[1]);
            case 3:
                return CalendarFunctions.Map(args[0], (int)args[1]);
            case 4:
                return CalendarFunctions.Translate(args[0], (int)args[1]);
            case 5:
                return CalendarFunctions.Format(args[0], (int)args[1]);
            case 6:
                // The long cast drops the fraction, so 45123.75 becomes 45123.
                return CalendarFunctions.Parse((long)args[0]);
            // Cases 7 to 11 choose an overload by arity. When a second argument is given, it is
            // truncated to int and passed with the truncated first value; otherwise a one-argument
            // overload is called.
            case 7:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Format((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Render((long)args[0]);
            case 8:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Render((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Map((long)args[0]);
            case 9:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Encode((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Format((long)args[0]);
            case 10:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Decode((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Convert((long)args[0]);
            case 11:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Convert((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Encode((long)args[0]);
            case 12:
                // Both arguments pass through as doubles without conversion.
                return MathFunctions.Apply(args[0], args[1]);
            case 13:
                // Only the third argument is truncated to int; the first two stay doubles.
                return ArrayConverter2.Combine(args[0], args[1], (int)args[2]);
            // Cases 14 to 19 share one layout: two date serials converted under the workbook's
            // date system, a required int third argument, and an optional fourth that defaults to
            // 0 when only three are given.
            case 14:
                return Calculator.Measure(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 15:
                return Calculator.Estimate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 16:
                return Calculator.Derive(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 17:
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 18:
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 19:
                return Calculator.Solve(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), (int)args[2], args.Length > 3 ? (int)args[3] : 0);
            case 20:
                // Any of the first three arguments at or below zero gives #NUM, for example a 0 in
                // the second position.
                if (args[0] <= 0d || args[1] <= 0d || args[2] <= 0d)
                {
                    return ErrorValue.Num;
                }
                // The fourth and fifth arguments must both be at least 1, with the fourth not
                // above the fifth. So 3 and 2 give #NUM, while 2 and 2 pass.
                if (args[3] < 1d || args[4] < 1d || args[3] > args[4])
                {
                    return ErrorValue.Num;
                }
                return Calculator.Compute(args[0], args[1], args[2], args[3], args[4], args[5]);
            case 21:
                // Takes the same six doubles as case 20, but this method passes them on without
                // range checks.
                return Calculator.Calculate(args[0], args[1], args[2], args[3], args[4], args[5]);
            case 22:
                // Here the first argument is the one truncated to int, unlike case 13, where it is
                // the third.
                return ArrayConverter2.Combine((int)args[0], args[1], args[2]);
            case 23:
                // Converts radians to degrees inline: π gives 180, and 1 gives about 57.2958.
                return args[0] * 180d / Math.PI;
            case 24:
                // Cases 24, 31 and 38 also branch on arity, but keep the second argument as a
                // double.
                if (args.Length > 1)
                {
                    return CalendarFunctions.Decode(args[0], args[1]);
                }
                return CalendarFunctions.Encode(args[0]);
            case 25:
                // Takes two converted date serials, two doubles, and an optional int fifth
                // argument that defaults to 0.
                return Calculator.Solve(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 26:
                // Cases 26 and 27 take two plain doubles.
                return Calculator.Compute(args[0], args[1]);
            case 27:
                return Calculator.Calculate(args[0], args[1]);
            case 28:
                // Takes two converted dates, two doubles, a required int fifth argument and an
                // optional sixth that defaults to 0.
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
            case 29:
                return MathFunctions.Reduce(args[0]);
            case 30:
                // The second argument is truncated to int, so 3.9 becomes 3.
                return Calculator.Compute(args[0], (int)args[1]);
            case 31:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Transform(args[0], args[1]);
                }
                return CalendarFunctions.Decode(args[0]);
            case 32:
                return CalendarFunctions.Translate(args[0]);
            case 33:
                // A negative value is rejected with #NUM before the truncating int cast. So -0.5
                // fails, while 0.5 passes and becomes 0.
                if (args[0] < 0d)
                {
                    return ErrorValue.Num;
                }
                return MathFunctions.Apply((int)args[0]);
            case 34:
                // Same guard as case 33; 3.9 is passed on as 3.
                if (args[0] < 0d)
                {
                    return ErrorValue.Num;
                }
                return MathFunctions.Reduce((int)args[0]);
            case 35:
                return ArrayConverter2.Project(args[0]);
            case 36:
                return ArrayConverter2.Invert(args[0]);
            case 37:
                return ArrayConverter2.Combine(args[0]);
            case 38:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Translate(args[0], args[1]);
                }
                return CalendarFunctions.Convert(args[0]);
            case 39:
                // All four arguments pass through as doubles.
                return ArrayConverter2.Combine(args[0], args[1], args[2], args[3]);
            case 40:
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 41:
                return Calculator.Calculate(args[0], args[1], args[2], args[3]);
            case 42:
                // The value and any explicit base are both checked for negativity before the
                // logarithm is taken.
                if (args[0] < 0d)
                {
                    return ErrorValue.Num;
                }
                if (args.Length >= 2 && args[1] < 0d)
                {
                    return ErrorValue.Num;
                }
                // With one argument the base is 10, so 1000 gives 3. With two arguments the second
                // is the base, so 8 and 2 give 3.
                if (args.Length < 2)
                {
                    return Math.Log(args[0], 10d);
                }
                return Math.Log(args[0], args[1]);
            case 43:
                return ArrayConverter2.Project(args[0], args[1], args[2]);
            case 44:
                return ArrayConverter2.Invert(args[0], args[1], args[2]);
            case 45:
                // Same converted-date layout as case 28, with an optional sixth argument that
                // defaults to 0.
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], (int)args[4], args.Length > 5 ? (int)args[5] : 0);
            case 46:
                return ArrayConverter2.Combine(args[0], args[1], args[2]);
            case 47:
                return Calculator.Calculate(args[0], (int)args[1]);
            case 48:
                // Chooses a two-argument or one-argument overload by arity, like cases 7 to 11.
                if (args.Length > 1)
                {
                    return CalendarFunctions.Translate((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Decode((long)args[0]);
            case 49:
                return CalendarFunctions.Translate((long)args[0]);
            case 50:
                if (args.Length > 1)
                {
                    return CalendarFunctions.Transform((long)args[0], (int)args[1]);
                }
                return CalendarFunctions.Transform((long)args[0]);
            case 51:
                return MathFunctions.Apply(args[0]);
            case 52:
                // Four date-position arguments are converted before two doubles and two required
                // ints, and a ninth argument is optional with a default of 0. UsesDate1904 is read
                // again for each converted argument.
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[3], Context.GetWorkbook().UsesDate1904()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
            case 53:
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[3], Context.GetWorkbook().UsesDate1904()), args[4], args[5], (int)args[6], (int)args[7], args.Length > 8 ? (int)args[8] : 0);
            case 54:
                // Three converted dates, two doubles and two required ints come first, then an
                // optional eighth argument that defaults to 0.
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
            case 55:
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), args[3], args[4], (int)args[5], (int)args[6], args.Length > 7 ? (int)args[7] : 0);
            case 56:
                // Both arguments pass through as doubles.
                return ArrayConverter2.Combine(args[0], args[1]);
            case 57:
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], (int)args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
            case 58:
                // Two converted dates, two doubles, and an optional fifth argument that defaults
                // to 0.
                return Calculator.Estimate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 59:
                // Three converted dates, two doubles, and an optional sixth argument that defaults
                // to 0.
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
            case 60:
                // The int cast truncates the quotient toward zero, and the result is boxed as int
                // rather than double. So 7 and 2 give 3, and -7 and 2 give -3.
                return (int)(args[0] / args[1]);
            case 61:
                // Converts degrees to radians inline: 180 gives π, and 90 gives about 1.5708.
                return args[0] * Math.PI / 180d;
            case 62:
                Random random = new Random();
                // The bounds are compared as doubles before truncation. So 2.5 and 2.2 give #NUM,
                // while 2.2 and 2.5 pass and become Next(2, 2).
                if (args[0] > args[1])
                {
                    return ErrorValue.Num;
                }
                // Random.Next(min, max) returns a value at least min and below max, or min when
                // the bounds are equal. The int result is returned as a double.
                return (double)random.Next((int)args[0], (int)args[1]);
            case 63:
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 64:
                // Truncation happens before the range test, so -0.5 becomes 0 and passes, and
                // 3999.9 becomes 3999.
                int number = (int)args[0];
                // The form defaults to 0 when no second argument is supplied.
                int form = 0;
                if (args.Length > 1)
                {
                    form = (int)args[1];
                }
                // A value outside 0 to 3999, such as 4000, gives #VALUE rather than the #NUM used
                // by the other guards.
                if (number < 0 || number > 3999)
                {
                    return ErrorValue.Value;
                }
                return MathFunctions.ToRoman(number, form);
            case 65:
                // Negative input gives #VALUE. Otherwise the result is the square root of the
                // argument times π, so 1 gives about 1.7725 and 4 gives about 3.5449.
                if (args[0] < 0d)
                {
                    return ErrorValue.Value;
                }
                return Math.Sqrt(args[0] * Math.PI);
            case 66:
                // All three arguments pass through as doubles.
                return ArrayConverter2.Accumulate(args[0], args[1], args[2]);
            case 67:
                // Cases 67 to 69 take two converted date serials and one plain double, with no
                // optional argument.
                return Calculator.Solve(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2]);
            case 68:
                return Calculator.Compute(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2]);
            case 69:
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2]);
            case 70:
                // The fourth argument becomes a bool: 0 is false, and any other value, such as 0.5
                // or -1, is true.
                return ArrayConverter2.Combine(args[0], args[1], args[2], args[3] != 0d);
            case 71:
                // Two converted dates and three doubles, then a required int sixth argument and an
                // optional seventh that defaults to 0.
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], args[4], (int)args[5], args.Length > 6 ? (int)args[6] : 0);
            case 72:
                return Calculator.Derive(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), args[2], args[3], args.Length > 4 ? (int)args[4] : 0);
            case 73:
                return Calculator.Calculate(DateConverter2.FromSerial(args[0], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[1], Context.GetWorkbook().UsesDate1904()), DateConverter2.FromSerial(args[2], Context.GetWorkbook().UsesDate1904()), args[3], args[4], args.Length > 5 ? (int)args[5] : 0);
        }
        // Reached when NameIndex holds an index that no case handles, giving null just like an
        // unknown name.
        return null;
    }
}
