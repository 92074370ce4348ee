internal partial class FormulaEvaluator4
{
    private object ComputeMax(RecordNode node, Cell4 cell)
    {
        int key = 6;
        // key is used only as the second argument to RecordTableEnumerator.b when the error
        // message below is built.
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 255)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.FormatPosition());
        // result starts at 0.0, and isFirst makes the first counted value replace it without a
        // comparison. Otherwise all-negative input would wrongly return 0: for -5 and -2, -5 is
        // taken first and -2 then wins, giving -2.
        double result = 0.0;
        bool isFirst = true;
        int index = 0;
        double value;
        while (index < node.Children.Count)
        {
            RecordNode child = (RecordNode)node.Children[index];
            // Each child is evaluated by xgw against the same cell. The outcome can be an
            // ErrorValue, an array of rows, a scalar or null.
            object item = xgw(child, cell);
            // The first error ends the whole call, so later children are never evaluated.
            if (item is ErrorValue)
            {
                return item;
            }
            // An array result is read as an array of row arrays. Null rows are skipped, and an
            // element that is not a System.Array would make the row cast throw
            // InvalidCastException.
            if (item is System.Array)
            {
                System.Array rows = (System.Array)item;
                int rowIndex = 0;
                while (rowIndex < rows.Length)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        rowIndex++;
                        continue;
                    }
                    int columnIndex = 0;
                    while (columnIndex < row.Length)
                    {
                        object entry = row.GetValue(columnIndex);
                        // Inside arrays only boxed doubles are counted. Booleans, strings and
                        // other entries there are skipped, unlike the same values passed directly
                        // as arguments.
                        if (entry is double)
                        {
                            value = (double)entry;
                            if (isFirst)
                            {
                                result = value;
                                isFirst = false;
                            }
                            else if (value > result)
                            {
                                result = value;
                            }
                        }
                        columnIndex++;
                    }
                    rowIndex++;
                }
            }
            else if (item != null)
            {
                // Scalars are dispatched by TypeCode. Null items and types other than Boolean,
                // Double, DateTime and String are ignored.
                System.TypeCode typeCode = System.Type.GetTypeCode(item.GetType());
                if (typeCode == System.TypeCode.Boolean)
                {
                    if (child.Data != null)
                    {
                        // A boolean is counted only when the child's first data byte is one of the
                        // listed values. Otherwise it is ignored as though absent.
                        byte token = child.Data[0];
                        if ((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34)
                        {
                            // TRUE counts as 1.0 and FALSE as 0.0. For TRUE then 0.5, TRUE sets
                            // 1.0 and 0.5 is not greater, so the result is 1.0. A leading FALSE
                            // leaves the initial 0.0 in place and clears isFirst.
                            if ((bool)item)
                            {
                                if (result < 1.0 || isFirst)
                                {
                                    result = 1.0;
                                }
                            }
                            else if (result < 0.0)
                            {
                                result = 0.0;
                            }
                            isFirst = false;
                        }
                    }
                }
                else if (typeCode == System.TypeCode.Double || typeCode == System.TypeCode.DateTime)
                {
                    if (typeCode == System.TypeCode.Double)
                    {
                        value = (double)item;
                    }
                    else
                    {
                        // DateTime values go through DateConverter.avgo with Context.afok().zqz()
                        // and are cast to double, so dates compete on the same numeric scale as
                        // numbers.
                        value = (double)DateConverter.avgo((System.DateTime)item, Context.afok().zqz());
                    }
                    if (isFirst)
                    {
                        result = value;
                        isFirst = false;
                    }
                    else if (value > result)
                    {
                        result = value;
                    }
                }
                else if (typeCode == System.TypeCode.String)
                {
                    // A string whose child's first data byte is 23 makes the whole call return
                    // ErrorValue.Value. Any other string is ignored.
                    if (child.Data != null && child.Data[0] == 23)
                    {
                        return ErrorValue.Value;
                    }
                }
            }
            index++;
        }
        // When nothing was counted, for example only ignored strings or empty arrays, the result
        // is 0.0 rather than an error.
        if (isFirst)
        {
            return 0.0;
        }
        return result;
    }

    /// <summary>
    /// Mirrors ComputeMax but keeps the smallest counted value. The argument check, type filtering,
    /// boolean byte test and string error are identical, with each comparison reversed.
    /// </summary>
    private object ComputeMin(RecordNode node, Cell4 cell)
    {
        int key = 11;
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 255)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.FormatPosition());
        // isFirst matters here too. Without it the 0.0 start would undercut all-positive input,
        // whereas 3 and 7 correctly give 3.
        double result = 0.0;
        bool isFirst = true;
        int index = 0;
        double value;
        while (index < node.Children.Count)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object item = xgw(child, cell);
            if (item is ErrorValue)
            {
                return item;
            }
            if (item is System.Array)
            {
                System.Array rows = (System.Array)item;
                int rowIndex = 0;
                while (rowIndex < rows.Length)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        rowIndex++;
                        continue;
                    }
                    int columnIndex = 0;
                    while (columnIndex < row.Length)
                    {
                        object entry = row.GetValue(columnIndex);
                        // As in ComputeMax, array entries count only when they are boxed doubles.
                        if (entry is double)
                        {
                            value = (double)entry;
                            if (isFirst)
                            {
                                result = value;
                                isFirst = false;
                            }
                            else if (value < result)
                            {
                                result = value;
                            }
                        }

                        columnIndex++;
                    }

                    rowIndex++;
                }
            }
            else if (item != null)
            {
                System.TypeCode typeCode = System.Type.GetTypeCode(item.GetType());
                switch (typeCode)
                {
                    case System.TypeCode.Boolean:
                        if (child.Data != null)
                        {
                            byte token = child.Data[0];
                            // Booleans count only for these first data bytes, the same set
                            // ComputeMax uses. Any other byte leaves isFirst unchanged.
                            switch (token)
                            {
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                case 14:
                                case 29:
                                case 33:
                                case 34:
                                    // TRUE sets 1.0 only when it is first or the current minimum
                                    // exceeds 1. FALSE lowers a positive minimum to 0.0, so 5
                                    // followed by FALSE gives 0.0.
                                    if ((bool)item)
                                    {
                                        if (result > 1.0 || isFirst)
                                        {
                                            result = 1.0;
                                        }
                                    }
                                    else if (result > 0.0)
                                    {
                                        result = 0.0;
                                    }

                                    isFirst = false;
                                    break;
                            }
                        }

                        break;
                    case System.TypeCode.DateTime:
                    case System.TypeCode.Double:
                        if (typeCode == System.TypeCode.Double)
                        {
                            value = (double)item;
                        }
                        else
                        {
                            // Dates are converted with the same DateConverter.avgo call as in
                            // ComputeMax before comparing.
                            value = (double)DateConverter.avgo((System.DateTime)item, Context.afok().zqz());
                        }

                        if (isFirst)
                        {
                            result = value;
                            isFirst = false;
                        }
                        else if (value < result)
                        {
                            result = value;
                        }

                        break;
                    case System.TypeCode.String:
                        // The same byte-23 string test returns ErrorValue.Value immediately,
                        // discarding any minimum found so far.
                        if (child.Data != null && child.Data[0] == 23)
                        {
                            return ErrorValue.Value;
                        }

                        break;
                    default:
                        break;
                }
            }

            index++;
        }

        // No counted values yields 0.0.
        if (isFirst)
        {
            return 0.0;
        }

        return result;
    }

    /// <summary>
    /// Keeps the largest value like ComputeMax, but it converts every value instead of filtering by
    /// type. Any conversion error aborts the call.
    /// </summary>
    private object ResolveReference(RecordNode node, Cell4 cell)
    {
        int key = 5;
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 255)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.FormatPosition());
        // The isFirst start protects all-negative input here as well.
        double result = 0.0;
        bool isFirst = true;
        int index = 0;
        double value;
        while (index < node.Children.Count)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object item = xgw(child, cell);
            if (item is ErrorValue)
            {
                return item;
            }
            if (item is System.Array)
            {
                System.Array rows = (System.Array)item;
                int rowIndex = 0;
                while (rowIndex < rows.Length)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        rowIndex++;
                        continue;
                    }
                    int columnIndex = 0;
                    while (columnIndex < row.Length)
                    {
                        object entry = row.GetValue(columnIndex);
                        // Every entry of a non-null row, whatever its type, passes through
                        // ValueConverter.amju with Context.afok().zqz(). An ErrorValue from that
                        // conversion is returned at once.
                        entry = ValueConverter.amju(entry, Context.afok().zqz());
                        if (entry is ErrorValue)
                        {
                            return entry;
                        }

                        // The unboxing cast needs a boxed double. Any other type returned by amju
                        // would throw InvalidCastException.
                        value = (double)entry;
                        if (isFirst)
                        {
                            result = value;
                            isFirst = false;
                        }
                        else if (value > result)
                        {
                            result = value;
                        }

                        columnIndex++;
                    }

                    rowIndex++;
                }
            }
            else if (item != null)
            {
                // Direct arguments are converted the same way. No child.Data byte is checked, so a
                // boolean or string is treated alike whatever its source.
                item = ValueConverter.amju(item, Context.afok().zqz());
                if (item is ErrorValue)
                {
                    return item;
                }

                value = (double)item;
                if (isFirst)
                {
                    result = value;
                    isFirst = false;
                }
                else if (value > result)
                {
                    result = value;
                }
            }

            index++;
        }

        // 0.0 is returned only when every child evaluated to null or to arrays with no entries in
        // non-null rows.
        if (isFirst)
        {
            return 0.0;
        }

        return result;
    }

    /// <summary>
    /// The minimum counterpart of ResolveReference. It validates and evaluates arguments the same
    /// way and converts every array entry and direct argument through ValueConverter.amju.
    /// </summary>
    private object ResolveArrayValue(RecordNode node, Cell4 cell)
    {
        int key = 15;
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 255)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.FormatPosition());
        double result = 0.0;
        bool isFirst = true;
        int index = 0;
        double value;
        while (index < node.Children.Count)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object item = xgw(child, cell);
            if (item is ErrorValue)
            {
                return item;
            }
            if (item is System.Array)
            {
                System.Array rows = (System.Array)item;
                int rowIndex = 0;
                while (rowIndex < rows.Length)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                    {
                        rowIndex++;
                        continue;
                    }
                    int columnIndex = 0;
                    while (columnIndex < row.Length)
                    {
                        object entry = row.GetValue(columnIndex);
                        // Conversion errors inside arrays abort the call just as in
                        // ResolveReference.
                        entry = ValueConverter.amju(entry, Context.afok().zqz());
                        if (entry is ErrorValue)
                        {
                            return entry;
                        }

                        // This cast carries the same boxed-double requirement as in
                        // ResolveReference.
                        value = (double)entry;
                        if (isFirst)
                        {
                            result = value;
                            isFirst = false;
                        }
                        else if (value < result)
                        {
                            result = value;
                        }

                        columnIndex++;
                    }

                    rowIndex++;
                }
            }
            else if (item != null)
            {
                // Direct arguments are converted without any child.Data check, and an ErrorValue
                // result stops evaluation.
                item = ValueConverter.amju(item, Context.afok().zqz());
                if (item is ErrorValue)
                {
                    return item;
                }

                value = (double)item;
                if (isFirst)
                {
                    result = value;
                    isFirst = false;
                }
                else if (value < result)
                {
                    result = value;
                }
            }

            index++;
        }

        // Returns 0.0 when no value reached the comparison.
        if (isFirst)
        {
            return 0.0;
        }

        return result;
    }
}
