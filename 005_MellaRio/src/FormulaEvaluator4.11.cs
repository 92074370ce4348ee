/*
 * Evaluates four spreadsheet functions from a parsed formula tree: formatting a value with a
 * format text, XIRR, XNPV and YEARFRAC. Each evaluator reads its arguments by passing child
 * RecordNodes and the current Cell4 to xgw. It coerces them with ValueConverter and DateConverter
 * against the settings reached through Context.afok(). It then hands the numbers to a helper
 * (XirrSolver, StatisticalFunctions2, DayCountFraction or RecordLookup). Bad input usually becomes
 * an ErrorValue, while a wrong argument count in the text and year-fraction paths throws
 * FormulaException. CollectArguments separately evaluates every child into three index-aligned
 * lists.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal partial class FormulaEvaluator4 {
    /// <summary>
    /// Fills values, texts and rules with one entry per child, in child order, so that index i in
    /// each list refers to the same argument.
    /// </summary>
    private void CollectArguments(RecordNode node, Cell4 cell, ArrayList values, ArrayList texts, RuleCollection rules){
        if(node.Children == null){
            return;
        }
        for(int index = 0;index < node.Children.Count;index++){
            var child = (RecordNode)node.Children[index];
            object value = xgw(child, cell);
            if(value is ErrorValue){
                // Error results are stored as the text from CodeConverter.FormatKind rather than
                // as ErrorValue objects.
                value = CodeConverter.FormatKind((ErrorValue)value);
            }
            values.Add(value);
            var text = new StringBuilder();
            // The child is rendered back to formula text relative to the cell, independently of
            // the value computed above.
            Context.afos().tco().aozj(text, child, cell.uax(), cell.ube(), false);
            texts.Add(text.ToString());
            if(child.Data == null){
                rules.Add(null);
            } else {
                int count = rules.Count;
                BinaryCodecHelper.ReadHeaderOptions(child.Data, 0, child.Data.Length - 1, cell.uax(), cell.ube(), Context.afos(), cell.uay(), rules, false, null, cell.uay().agqk().loo());
                // If the child has no Data, or decoding it appended nothing, a null is added, so
                // each child always contributes at least one entry to rules.
                if(rules.Count == count){
                    rules.Add(null);
                }
            }
        }
    }
    private object EvaluateText(RecordNode node, Cell4 cell){
        var args = node.Children;
        // Exactly two arguments are required; any other count throws instead of returning an error
        // value.
        if(args == null || args.Count != 2){
            throw new FormulaException(ErrorCode3.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("יאיא", 0) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("יאיא", 0) + cell.FormatPosition());
        }
        object value = xgw((RecordNode)args[0], cell);
        if(value == null){
            // An empty first argument is formatted as the number 0.
            value = 0d;
        } else if(value is ErrorValue){
            return value;
        }
        // isSerial stays true while the value is a plain number; it becomes false once the value
        // is a DateTime, directly or after conversion.
        bool isSerial = true;
        switch(Type.GetTypeCode(value.GetType())){
            case TypeCode.Boolean : {
                if((bool)value){
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                }
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            }
            case TypeCode.Double : {
                break;
            }
            case TypeCode.DateTime : {
                isSerial = false;
                break;
            }
            case TypeCode.String : {
                string text = (string)value;
                // A string is only formatted if the cached lookup recognises it; otherwise it is
                // returned unchanged, and a DateTime kind clears isSerial.
                CacheResult cached = RecordLookup.ReadCachedEntry(text, Context.afok());
                if(cached == null){
                    return text;
                }
                isSerial = !(cached.aoqs() == CellKind6.DateTime);
                if(cached.aoqt() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)){
                    return text;
                }
                // The parsed value from the cache replaces the original text before formatting.
                value = cached.aoqr();
                break;
            }
            // Any other type, for example an integer, skips formatting and is returned as its
            // ToString text.
            default : {
                return value.ToString();
            }
        }
        object format = xgw((RecordNode)args[1], cell);
        // An empty format argument yields an empty string rather than an error.
        if(format == null){
            return "";
        }
        if(format is ErrorValue){
            return format;
        }
        string formatText = null;
        switch(Type.GetTypeCode(format.GetType())){
            case TypeCode.Boolean : {
                return ErrorValue.Value;
            }
            case TypeCode.Double : {
                // A numeric format argument is turned into its text form and used as the format.
                formatText = format.ToString();
                break;
            }
            case TypeCode.String : {
                formatText = (string)format;
                break;
            }
            default : {
                return format.ToString();
            }
        }
        // Formats matching this pattern need date handling: a numeric value is converted to a
        // DateTime first, unless one of the special formats below applies.
        if(Regex.IsMatch(formatText, FormulaPatterns.aeej, RegexOptions.IgnoreCase)){
            if(formatText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)){
                return ErrorValue.Value;
            }
            if(isSerial){
                if(formatText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) || formatText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)){
                    // Returns the value times 24, truncated toward zero; for example 1.75 gives
                    // 42.
                    return (double)(int)((double)value * 24d);
                }
                // Negative numbers cannot be turned into dates, so they are rejected here.
                if((double)value < 0d){
                    return ErrorValue.Value;
                }
                value = DateConverter.avgo((double)value, Context.afok().zqz());
                isSerial = false;
            }
        }
        if(isSerial){
            // List separators are normalized only for numeric values; date values keep the format
            // text as given.
            formatText = RecordLookup.NormalizeListSeparators(formatText, Context.afok());
        }
        return RecordLookup.BuildNamedField(value, formatText, Context.afok()).afwx();
    }
    private object EvaluateXirr(RecordNode node, Cell4 cell){
        object values = xgw((RecordNode)node.Children[0], cell);
        object dates = xgw((RecordNode)node.Children[1], cell);
        // The default guess of 0.1 is replaced only when a third argument evaluates to a double;
        // any other type keeps 0.1.
        double guess = 0.1;
        if(node.Children.Count == 3){
            object guessValue = xgw((RecordNode)node.Children[2], cell);
            if(guessValue != null && Type.GetTypeCode(guessValue.GetType()) == TypeCode.Double){
                guess = (double)guessValue;
            }
        }
        // Error order: a null argument gives NotAvailable; a non-array values argument passes its
        // own error through, or gives Num if dates is an array and NotAvailable otherwise.
        if(values == null || dates == null){
            return ErrorValue.NotAvailable;
        }
        if(!(values is System.Array)){
            if(values is ErrorValue){
                return values;
            }
            if(dates is System.Array){
                return ErrorValue.Num;
            }
            return ErrorValue.NotAvailable;
        }
        if(!(dates is System.Array)){
            if(dates is ErrorValue){
                return dates;
            }
            return ErrorValue.Num;
        }
        var valueRows = (System.Array)values;
        int rowCount = valueRows.Length;
        // The column count is taken from the first row and used for every row.
        var valueRow = (System.Array)valueRows.GetValue(0);
        int columnCount = valueRow.Length;
        // The 2-D grid is flattened row by row: with 3 columns, row 1, column 2 lands at index
        // 1*3+2 = 5.
        double[] amounts = new double[rowCount * columnCount];
        for(int row = 0;row < rowCount;row++){
            valueRow = (System.Array)valueRows.GetValue(row);
            for(int column = 0;column < columnCount;column++){
                object amount = valueRow.GetValue(column);
                if(amount == null){
                    // Empty cells are skipped, so their slot keeps the array default of 0.
                    continue;
                }
                switch(Type.GetTypeCode(amount.GetType())){
                    case TypeCode.Double : {
                        amounts[row * columnCount + column] = (double)amount;
                        break;
                    }
                    case TypeCode.DateTime : {
                        // DateTime cash-flow entries are converted to serial numbers so they can
                        // be mixed with doubles.
                        amounts[row * columnCount + column] = DateConverter.avgo((System.DateTime)amount, Context.afok().zqz());
                        break;
                    }
                    default : {
                        return ErrorValue.Value;
                    }
                }
            }
        }
        var dateRows = (System.Array)dates;
        // The dates grid must match the values grid in row count and first-row width; otherwise
        // the result is Num.
        if(dateRows.Length != rowCount){
            return ErrorValue.Num;
        }
        var dateRow = (System.Array)dateRows.GetValue(0);
        if(dateRow.Length != columnCount){
            return ErrorValue.Num;
        }
        // days is indexed exactly like amounts, so the solver receives parallel arrays.
        double[] days = new double[amounts.Length];
        for(int row = 0;row < rowCount;row++){
            dateRow = (System.Array)dateRows.GetValue(row);
            for(int column = 0;column < columnCount;column++){
                object day = dateRow.GetValue(column);
                if(day == null){
                    continue;
                }
                switch(Type.GetTypeCode(day.GetType())){
                    case TypeCode.Double : {
                        days[row * columnCount + column] = (double)day;
                        break;
                    }
                    case TypeCode.DateTime : {
                        days[row * columnCount + column] = DateConverter.avgo((System.DateTime)day, Context.afok().zqz());
                        break;
                    }
                    default : {
                        return ErrorValue.Value;
                    }
                }
            }
        }
        var solver = new XirrSolver();
        // The solver receives the flattened amounts, the matching day serials and the guess.
        return solver.Xirr(amounts, days, guess);
    }
    private object EvaluateXnpv(RecordNode node, Cell4 cell){
        object rateValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
        // A rate that does not coerce to a double is returned as is, on the else branch at the
        // bottom.
        if(rateValue is double){
            double rate = (double)rateValue;
            object values = xgw((RecordNode)node.Children[1], cell);
            if(values is ErrorValue){
                return values;
            }
            object dates = xgw((RecordNode)node.Children[2], cell);
            if(dates is ErrorValue){
                return dates;
            }
            var amounts = new System.Collections.ArrayList();
            var days = new System.Collections.ArrayList();
            if(!(values is System.Array)){
                // Values must be an array, even for a single cash flow.
                return ErrorValue.Num;
            }
            var valueRows = (System.Array)values;
            if(dates is System.Array){
                var dateRows = (System.Array)dates;
                // A row-count mismatch gives Num, while a first-row width mismatch gives Value.
                if(valueRows.Length != dateRows.Length){
                    return ErrorValue.Num;
                }
                var valueRow = (System.Array)valueRows.GetValue(0);
                var dateRow = (System.Array)dateRows.GetValue(0);
                if(valueRow.Length != dateRow.Length){
                    return ErrorValue.Value;
                }
                for(int row = 0;row < valueRows.Length;row++){
                    valueRow = (System.Array)valueRows.GetValue(row);
                    dateRow = (System.Array)dateRows.GetValue(row);
                    for(int column = 0;column < valueRow.Length;column++){
                        object amount = valueRow.GetValue(column);
                        if(amount == null){
                            // Inside the grid, an empty amount or date cell is an error rather
                            // than being skipped.
                            return ErrorValue.Value;
                        }
                        amount = ValueConverter.amjs(amount, Context.afok().zqz());
                        if(!(amount is double)){
                            return amount;
                        }
                        amounts.Add(amount);
                        object day = dateRow.GetValue(column);
                        if(day == null){
                            return ErrorValue.Value;
                        }
                        day = ValueConverter.amjs(day, Context.afok().zqz());
                        if(!(day is double)){
                            return day;
                        }
                        // Array dates are floored to whole days, so 45000.75 counts as day 45000.
                        days.Add(Math.Floor((double)day));
                    }
                }
            } else {
                // A scalar dates argument supplies a single day, and values must then be exactly
                // one row.
                object day = ValueConverter.amjs(dates, Context.afok().zqz());
                if(!(day is double)){
                    return day;
                }
                days.Add(day);
                if(valueRows.Length != 1){
                    return ErrorValue.Num;
                }
                var valueRow = (System.Array)valueRows.GetValue(0);
                // An amount is added only when that single row holds exactly one cell.
                if(valueRow.Length == 1){
                    object amount = ValueConverter.amjs(valueRow.GetValue(0), Context.afok().zqz());
                    if(!(amount is double)){
                        return amount;
                    }
                    amounts.Add(amount);
                }
            }
            // amounts and days are passed as parallel lists in row-major order.
            return StatisticalFunctions2.DiscountedCashFlowsList(rate, amounts, days);
        } else {
            return rateValue;
        }
    }
    private object EvaluateYearFrac(RecordNode node, Cell4 cell){
        var args = node.Children;
        // Two or three arguments are required; any other count throws.
        if(args == null || args.Count < 2 || args.Count > 3){
            throw new FormulaException(ErrorCode3.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("יגגח", 8) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("יגגח", 8) + cell.FormatPosition());
        }
        object startValue = ValueConverter.amjs(xgw((RecordNode)args[0], cell), Context.afok().zqz());
        if(!(startValue is double)){
            return startValue;
        }
        // Both dates are floored, so the time of day is ignored; 45000.9 and 45000.1 are the same
        // day.
        double start = Math.Floor((double)startValue);
        object endValue = ValueConverter.amjs(xgw((RecordNode)args[1], cell), Context.afok().zqz());
        if(!(endValue is double)){
            return endValue;
        }
        double end = Math.Floor((double)endValue);
        int basis = 0;
        if(args.Count == 3){
            object basisValue = ValueConverter.amjs(xgw((RecordNode)args[2], cell), Context.afok().zqz());
            if(!(basisValue is double)){
                return basisValue;
            }
            // The basis is truncated to an integer, so 1.9 selects basis 1; values outside 0 to 4
            // give Num.
            basis = (int)ValueConverter3.ToDouble(basisValue);
        }
        switch (basis) {
            case 0 : {
                // Start and end are swapped when needed so the helper always gets the earlier date
                // first, making the result symmetric and never negative.
                if(start < end){
                    return DayCountFraction.Basis30360Fraction(start, end, false, Context.afok().zqz()) / 360d;
                }
                if(start > end){
                    return DayCountFraction.Basis30360Fraction(end, start, false, Context.afok().zqz()) / 360d;
                }
                return 0d;
            }
            case 1 : {
                if(start < end){
                    // The day difference is divided by the year length DayCountFraction returns
                    // for the span; for example, 182 days over 365 gives about 0.4986.
                    return (end - start) / DayCountFraction.ActualActualFraction(start, end, Context.afok().zqz());
                }
                if(start > end){
                    return (start - end) / DayCountFraction.ActualActualFraction(end, start, Context.afok().zqz());
                }
                return 0d;
            }
            case 2 : {
                // Actual days over 360: a 180-day span gives 0.5.
                return System.Math.Abs(start - end) / 360d;
            }
            case 3 : {
                // Actual days over 365: a 365-day span gives 1.
                return System.Math.Abs(start - end) / 365d;
            }
            case 4 : {
                if(start < end){
                    // Same as basis 0 except the flag passed to Basis30360Fraction is true.
                    return DayCountFraction.Basis30360Fraction(start, end, true, Context.afok().zqz()) / 360d;
                }
                if(start > end){
                    return DayCountFraction.Basis30360Fraction(end, start, true, Context.afok().zqz()) / 360d;
                }
                return 0d;
            }
            default : {
                return ErrorValue.Num;
            }
        }
    }
}
