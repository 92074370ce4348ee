/*
 * Evaluates two kinds of formula node. The first shifts a range reference by row and column
 * amounts, can resize it, and returns either the adjusted reference or the values it covers. The
 * second reduces an argument list to one logical result. Both evaluate child nodes through
 * EvaluateToken with the same cell context and pass any ErrorValue straight back. Both throw
 * FormulaException, carrying the book name and cell position, when the child count is out of
 * range.
 */
using System;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Expects 3 to 5 children: the base reference, a row offset, a column offset, and an optional
    /// height and width. It returns an ErrorValue, null, the adjusted RangeReference, a single cell
    /// value from EvaluateReference, or a range value from EvaluateRangeOperand.
    /// </summary>
    private object EvaluateOperand(RecordNode token, Cell4 ioRange)
    {
        if (token.Children == null || token.Children.Count < 3 || token.Children.Count > 5)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, spr7877.level9 + ioRange.GetSheet().GetBook().GetName()
                + spr7877.level9 + ioRange.FormatPosition());
        }

        // The base is evaluated first, so an error in it is returned before the offset children
        // are evaluated at all.
        object obj = EvaluateToken((RecordNode)token.Children[0], ioRange);
        if (obj is ErrorValue)
        {
            return obj;
        }

        token.Name = "";
        object obj1 = EvaluateToken((RecordNode)token.Children[1], ioRange);
        // Both offsets are evaluated before the base is checked for being a RangeReference, so any
        // side effects of those evaluations happen even on the null return below.
        object obj2 = EvaluateToken((RecordNode)token.Children[2], ioRange);

        if (!(obj is RangeReference))
        {
            token.Name = "";
            return null;
        }

        RangeReference tIn = (RangeReference)obj;
        // rangeIn holds the working bounds. They are written back to tIn only on the paths that
        // return the reference itself.
        CellBounds rangeIn = tIn.Bounds;

        // A null offset child leaves the offset at zero. A Double is truncated toward zero by the
        // int cast: 2.9 gives 2 and -1.5 gives -1.
        int rowOffset = 0;
        if (obj1 != null)
        {
            if (obj1 is ErrorValue)
            {
                token.Name = "";
                return obj1;
            }

            switch (Type.GetTypeCode(obj1.GetType()))
            {
                case TypeCode.Double:
                    rowOffset = (int)ValueConverter3.ToDouble(obj1);
                    break;
                case TypeCode.DateTime:
                    // A date offset becomes its serial day number under the workbook's 1900 or
                    // 1904 date system, then is truncated.
                    rowOffset = (int)DateConverter.ToSerialDate((DateTime)obj1, Context.GetWorkbook().IsDate1904());
                    break;
                case TypeCode.String:
                    string rowText = (string)obj1;
                    // Text must pass NameValidator.IsRowOffset before parsing. If double.Parse
                    // then throws, the failure becomes the Value error rather than an exception.
                    if (!NameValidator.IsRowOffset(rowText))
                    {
                        token.Name = "";
                        return ErrorValue.Value;
                    }
                    try
                    {
                        rowOffset = (int)double.Parse(rowText);
                    }
                    catch
                    {
                        token.Name = "";
                        return ErrorValue.Value;
                    }
                    break;
                // Any other value type, such as a boolean, is rejected with the Value error.
                default:
                    token.Name = "";
                    return ErrorValue.Value;
            }
        }

        int columnOffset = 0;
        if (obj2 != null)
        {
            if (obj2 is ErrorValue)
            {
                token.Name = "";
                return obj2;
            }

            // Converted with exactly the same rules as the row offset, using the IsColumnOffset
            // check for text.
            switch (Type.GetTypeCode(obj2.GetType()))
            {
                case TypeCode.Double:
                    columnOffset = (int)ValueConverter3.ToDouble(obj2);
                    break;
                case TypeCode.DateTime:
                    columnOffset = (int)DateConverter.ToSerialDate((DateTime)obj2, Context.GetWorkbook().IsDate1904());
                    break;
                case TypeCode.String:
                    string columnText = (string)obj2;
                    if (!NameValidator.IsColumnOffset(columnText))
                    {
                        token.Name = "";
                        return ErrorValue.Value;
                    }
                    try
                    {
                        columnOffset = (int)double.Parse(columnText);
                    }
                    catch
                    {
                        token.Name = "";
                        return ErrorValue.Value;
                    }
                    break;
                default:
                    token.Name = "";
                    return ErrorValue.Value;
            }
        }

        // The range checks below show that Left and Right hold row indices and Top and Bottom hold
        // column indices. The row offset therefore moves Left and Right, and the column offset
        // moves Top and Bottom.
        rangeIn.Left = rangeIn.Left + rowOffset;
        rangeIn.Right = rangeIn.Right + rowOffset;
        rangeIn.Bottom = rangeIn.Bottom + columnOffset;
        rangeIn.Top = rangeIn.Top + columnOffset;

        // The height applies only if a fourth child exists and is not marked. A marked child keeps
        // the shifted range's own height.
        if (token.Children.Count > 3)
        {
            RecordNode heightToken = (RecordNode)token.Children[3];
            if (!heightToken.IsMarked)
            {
                object heightValue = ValueConverter.ToNumber(EvaluateToken(heightToken, ioRange), Context.GetWorkbook().IsDate1904());
                // ToNumber may return a non-double, for example an error, and that value is
                // returned unchanged.
                if (!(heightValue is double))
                {
                    token.Name = "";
                    return heightValue;
                }

                int height = (int)ValueConverter3.ToDouble(heightValue);
                // Zero height gives the Reference error. Fractions truncate first, so 0.7 also
                // ends up here.
                if (height == 0)
                {
                    token.Name = "";
                    return ErrorValue.Reference;
                }
                if (height > 0)
                {
                    // A positive height keeps the first row and sets the last. For example, Left 4
                    // and height 3 give Right 6.
                    rangeIn.Right = rangeIn.Left + height - 1;
                }
                else
                {
                    // A negative height moves the first row up and keeps the last. For example, a
                    // single cell at row 4 with height -3 gets Left 2, so it spans rows 2 to 4.
                    rangeIn.Left = rangeIn.Left + (height + 1);
                }
            }
        }

        // Same rules as the height, applied to the column bounds Top and Bottom.
        if (token.Children.Count > 4)
        {
            RecordNode widthToken = (RecordNode)token.Children[4];
            if (!widthToken.IsMarked)
            {
                object widthValue = ValueConverter.ToNumber(EvaluateToken(widthToken, ioRange), Context.GetWorkbook().IsDate1904());
                if (!(widthValue is double))
                {
                    token.Name = "";
                    return widthValue;
                }

                int width = (int)ValueConverter3.ToDouble(widthValue);
                if (width == 0)
                {
                    token.Name = "";
                    return ErrorValue.Reference;
                }
                if (width > 0)
                {
                    rangeIn.Bottom = rangeIn.Top + width - 1;
                }
                else
                {
                    rangeIn.Top = rangeIn.Top + (width + 1);
                }
            }
        }

        // Columns must fall within 0 to 16383 and rows within 0 to 1048575. Any bound outside
        // these after shifting or resizing gives the Reference error.
        if (rangeIn.Top < 0 || rangeIn.Top > 16383
            || rangeIn.Bottom < 0 || rangeIn.Bottom > 16383
            || rangeIn.Left < 0 || rangeIn.Left > 1048575
            || rangeIn.Right < 0 || rangeIn.Right > 1048575)
        {
            token.Name = "";
            return ErrorValue.Reference;
        }

        // These swaps make sure that Left is not greater than Right and Top is not greater than
        // Bottom before the range is returned or read.
        if (rangeIn.Left > rangeIn.Right)
        {
            int swap = rangeIn.Left;
            rangeIn.Left = rangeIn.Right;
            rangeIn.Right = swap;
        }

        if (rangeIn.Top > rangeIn.Bottom)
        {
            int swap = rangeIn.Top;
            rangeIn.Top = rangeIn.Bottom;
            rangeIn.Bottom = swap;
        }

        // The parent node decides whether the caller gets the reference itself or its values.
        RecordNode parent = token.Parent;
        // A top-level node with no cell context returns the adjusted reference.
        if (parent == null)
        {
            if (ioRange == null)
            {
                tIn.Bounds = rangeIn;
                return tIn;
            }
        }
        else if (parent.Kind != OperandKind2.Function)
        {
            // This index assumes a non-empty Data array, unlike the check further down, which
            // tests the length first.
            if (parent.Data != null && parent.Data[0] == 17)
            {
                tIn.Bounds = rangeIn;
                return tIn;
            }
        }
        else
        {
            string parentName = parent.Name;
            if (parentName != null)
            {
                // When the parent function's name matches one of these compared names, the
                // adjusted reference is returned instead of its values.
                if (parentName == "" || parentName == "" || parentName == ""
                    || parentName == "" || parentName == "")
                {
                    tIn.Bounds = rangeIn;
                    return tIn;
                }

                // For this name, the reference is returned only when the parent has exactly three
                // children and this node is the third.
                if (parentName == "" && parent.Children.Count == 3 && parent.Children[2] == (object)token)
                {
                    tIn.Bounds = rangeIn;
                    return tIn;
                }
            }
        }

        // A single-cell result is read through EvaluateReference on the reference's sheet, unless
        // the parent's first data byte is 17.
        if (rangeIn.Left == rangeIn.Right && rangeIn.Top == rangeIn.Bottom)
        {
            if (token.Parent != null && token.Parent.Data != null && token.Parent.Data.Length > 0 && token.Parent.Data[0] == 17)
            {
                token.Name = "";
                tIn.Bounds = rangeIn;
                return tIn;
            }

            object cellValue = EvaluateReference(token, Context.GetWorksheets().GetSheet(tIn.SheetIndex), ioRange, rangeIn.Left, rangeIn.Top);
            token.Name = "";
            return cellValue;
        }

        // A multi-cell result goes to EvaluateRangeOperand with the normalized row and column
        // bounds.
        object rangeValue = EvaluateRangeOperand(token, Context.GetWorksheets().GetSheet(tIn.SheetIndex), ioRange, rangeIn.Left, rangeIn.Right, rangeIn.Top, rangeIn.Bottom);
        token.Name = "";
        return rangeValue;
    }

    /// <summary>
    /// Accepts 1 to 255 arguments and returns true, false, or an ErrorValue. Null arguments are
    /// skipped.
    /// </summary>
    private object EvaluateArguments(RecordNode token, Cell4 refedTIn)
    {
        if (token.Children == null || token.Children.Count == 0 || token.Children.Count > 255)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, spr7877.level9 + refedTIn.GetSheet().GetBook().GetName()
                + spr7877.level9 + refedTIn.FormatPosition());
        }

        // Stays true until some argument contributes a logical value. If none does, the result is
        // the Value error instead of false.
        bool noLogical = true;
        for (int i = 0; i < token.Children.Count; i++)
        {
            object refedToken = EvaluateToken((RecordNode)token.Children[i], refedTIn);
            if (refedToken == null)
            {
                continue;
            }
            if (refedToken is ErrorValue)
            {
                return refedToken;
            }

            switch (Type.GetTypeCode(refedToken.GetType()))
            {
                case TypeCode.Boolean:
                    // Once a true boolean is found, the remaining arguments are still evaluated,
                    // and an error among them takes priority over true.
                    if ((bool)refedToken)
                    {
                        for (int j = i + 1; j < token.Children.Count; j++)
                        {
                            object restToken = EvaluateToken((RecordNode)token.Children[j], refedTIn);
                            if (restToken is ErrorValue)
                            {
                                return restToken;
                            }
                        }
                        return true;
                    }
                    noLogical = false;
                    break;
                case TypeCode.Double:
                    // Any nonzero number counts as true and returns at once, without evaluating
                    // later arguments. Zero counts as false.
                    if (Math.Abs((double)refedToken) >= double.Epsilon)
                    {
                        return true;
                    }
                    noLogical = false;
                    break;
                case TypeCode.String:
                    // A text argument makes the whole result the Value error.
                    return ErrorValue.Value;
                default:
                    // Array values are scanned up to two levels deep. Only booleans inside them
                    // count; numbers, text and nulls in an array are ignored.
                    Array subArray = refedToken as Array;
                    if (subArray != null)
                    {
                        for (int j = 0; j < subArray.Length; j++)
                        {
                            object obj = subArray.GetValue(j);
                            if (obj == null)
                            {
                                continue;
                            }

                            Array innerArray = obj as Array;
                            if (innerArray != null)
                            {
                                for (int k = 0; k < innerArray.Length; k++)
                                {
                                    object item = innerArray.GetValue(k);
                                    if (item is bool)
                                    {
                                        if ((bool)item)
                                        {
                                            return true;
                                        }
                                        noLogical = false;
                                    }
                                }
                            }
                            else if (obj is bool)
                            {
                                if ((bool)obj)
                                {
                                    return true;
                                }
                                noLogical = false;
                            }
                        }
                    }
                    break;
            }
        }

        // With no logical value seen, for example when every argument is null or an array without
        // booleans, the result is the Value error. Otherwise it is false.
        return noLogical ? (object)ErrorValue.Value : false;
    }
}
