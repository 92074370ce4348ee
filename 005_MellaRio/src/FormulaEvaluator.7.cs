/*
 * Evaluates a group of worksheet functions for a parsed formula tree: numeric functions delegated
 * to BinomialFunctions, a three-way comparison, text capitalisation and repetition, reference
 * offsetting, a logical test over many arguments, and maximum and minimum. Each method receives a
 * function node and the cell being computed, checks the length of the node's argument list
 * (method_8), and evaluates arguments in order through Evaluate. Most methods return the first
 * argument that fails conversion or is a FormulaError as their own result, so later arguments are
 * not evaluated. Numbers are converted with ValueConverter using the context option method_1.
 * Every method throws FormulaException when the argument count is out of range.
 */
using System;
using System.Text;
using System.Linq;
internal partial class FormulaEvaluator
{
    /// <summary>
    /// Needs three to five numeric arguments, x, alpha, beta and optional lower and upper bounds,
    /// and passes all five to BinomialFunctions.smethod_3. A missing fourth or fifth argument takes
    /// the default 0.0 or 1.0, so a three-argument call gives the same result as passing 0 and 1
    /// explicitly.
    /// </summary>
    private object EvaluateDistributionCumulative(FormulaNode node, Cell cell)
    {
        int count = node.method_8().Count;
        if ((node.method_8() != null) && ((count >= 3) && (count <= 5)))
        {
            // Each argument is converted and checked before the next is evaluated. If the first is
            // not a double, the value smethod_31 produced for it is returned as is, and the other
            // arguments are never evaluated.
            object xValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(xValue is double))
            {
                return xValue;
            }
            double x = (double) xValue;
            object alphaValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(alphaValue is double))
            {
                return alphaValue;
            }
            double alpha = (double) alphaValue;
            object betaValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[2], cell), this.Context.Options().method_1());
            if (!(betaValue is double))
            {
                return betaValue;
            }
            double beta = (double) betaValue;
            double lowerBound = 0.0;
            // With exactly four arguments only the lower bound is read; the upper bound keeps its
            // 1.0 default.
            if (count > 3)
            {
                object lowerValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[3], cell), this.Context.Options().method_1());
                if (!(lowerValue is double))
                {
                    return lowerValue;
                }
                lowerBound = (double) lowerValue;
            }
            double upperBound = 1.0;
            if (count > 4)
            {
                object upperValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[4], cell), this.Context.Options().method_1());
                if (!(upperValue is double))
                {
                    return upperValue;
                }
                upperBound = (double) upperValue;
            }
            return BinomialFunctions.smethod_3(x, alpha, beta, lowerBound, upperBound);
        }
        // A wrong argument count is raised as a FormulaException with ErrorCode2.const_5 rather
        // than returned as a FormulaError value. The message joins text from the cell's worksheet
        // with the cell address.
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Parses its arguments exactly like EvaluateDistributionCumulative and differs only in the
    /// final call, smethod_4. Changes to argument handling should be made in both methods together.
    /// </summary>
    private object EvaluateDistributionDensity(FormulaNode node, Cell cell)
    {
        int count = node.method_8().Count;
        if ((node.method_8() != null) && ((count >= 3) && (count <= 5)))
        {
            object xValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(xValue is double))
            {
                return xValue;
            }
            double x = (double) xValue;
            object alphaValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(alphaValue is double))
            {
                return alphaValue;
            }
            double alpha = (double) alphaValue;
            object betaValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[2], cell), this.Context.Options().method_1());
            if (!(betaValue is double))
            {
                return betaValue;
            }
            double beta = (double) betaValue;
            double lowerBound = 0.0;
            if (count > 3)
            {
                object lowerValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[3], cell), this.Context.Options().method_1());
                if (!(lowerValue is double))
                {
                    return lowerValue;
                }
                lowerBound = (double) lowerValue;
            }
            double upperBound = 1.0;
            if (count > 4)
            {
                object upperValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[4], cell), this.Context.Options().method_1());
                if (!(upperValue is double))
                {
                    return upperValue;
                }
                upperBound = (double) upperValue;
            }
            return BinomialFunctions.smethod_4(x, alpha, beta, lowerBound, upperBound);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Takes exactly three numbers and passes them to BinomialFunctions.smethod_7. The third is
    /// narrowed to an int first.
    /// </summary>
    private object EvaluateIntegerTripleFunction(FormulaNode node, Cell cell)
    {
        int count = node.method_8().Count;
        if ((node.method_8() != null) && (count == 3))
        {
            object firstValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            object thirdValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[2], cell), this.Context.Options().method_1());
            if (!(thirdValue is double))
            {
                return thirdValue;
            }
            double third = (double) thirdValue;
            // The C# cast from double to int truncates toward zero, so 2.9 becomes 2 and -2.9
            // becomes -2.
            return BinomialFunctions.smethod_7(first, second, (int) third);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Takes exactly two arguments, converts each with smethod_31 and passes both doubles to
    /// BinomialFunctions.smethod_8. The first non-double is returned as the result.
    /// </summary>
    private object EvaluateNumericPairFunction(FormulaNode node, Cell cell)
    {
        int count = node.method_8().Count;
        if ((node.method_8() != null) && (count == 2))
        {
            object firstValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            return BinomialFunctions.smethod_8(first, second);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Same argument handling as EvaluateNumericPairFunction, with the count checked directly on
    /// the list; the two doubles go to BinomialFunctions.smethod_9.
    /// </summary>
    private object EvaluateNumericPairFunctionB(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 2))
        {
            object firstValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            return BinomialFunctions.smethod_9(first, second);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Same two-number pattern again; the doubles go to BinomialFunctions.smethod_10.
    /// </summary>
    private object EvaluateNumericPairFunctionC(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 2))
        {
            object firstValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            return BinomialFunctions.smethod_10(first, second);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Takes exactly three numbers, all kept as doubles, and passes them to
    /// BinomialFunctions.smethod_11. Unlike EvaluateIntegerTripleFunction, the third is not
    /// truncated.
    /// </summary>
    private object EvaluateNumericTripleFunction(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 3))
        {
            object firstValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            object thirdValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[2], cell), this.Context.Options().method_1());
            if (!(thirdValue is double))
            {
                return thirdValue;
            }
            double third = (double) thirdValue;
            return BinomialFunctions.smethod_11(first, second, third);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Same three-number pattern as EvaluateNumericTripleFunction, calling
    /// BinomialFunctions.smethod_12 instead.
    /// </summary>
    private object EvaluateNumericTripleFunctionB(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 3))
        {
            object firstValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[0], cell), this.Context.Options().method_1());
            if (!(firstValue is double))
            {
                return firstValue;
            }
            double first = (double) firstValue;
            object secondValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[1], cell), this.Context.Options().method_1());
            if (!(secondValue is double))
            {
                return secondValue;
            }
            double second = (double) secondValue;
            object thirdValue = ValueConverter.smethod_31(this.Evaluate((FormulaNode) node.method_8()[2], cell), this.Context.Options().method_1());
            if (!(thirdValue is double))
            {
                return thirdValue;
            }
            double third = (double) thirdValue;
            return BinomialFunctions.smethod_12(first, second, third);
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Evaluates two operands without converting them and combines them according to mode, which
    /// must be -1, 0 or 1. Both operands are evaluated before anything is checked, and errors
    /// inside them are not intercepted here; they reach the helpers unchanged.
    /// </summary>
    private object EvaluateLookupOrMatch(FormulaNode node, Cell cell, int mode)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 2))
        {
            FormulaNode argument = (FormulaNode) node.method_8()[0];
            object left = this.Evaluate(argument, cell);
            argument = (FormulaNode) node.method_8()[1];
            object right = this.Evaluate(argument, cell);
            // Only the left operand decides the array path. A jagged object[][] on the left goes
            // to ArrayHelper.smethod_18 with the mode, while a scalar left with an array on the
            // right still takes the scalar switch below.
            if ((left != null) && (left is object[][]))
            {
                return ArrayHelper.smethod_18((object[][]) left, right, this.Context, mode);
            }
            switch (mode)
            {
                case -1:
                    return ArithmeticHelper.smethod_11(left, right, this.Context);
                case 0:
                    return ArithmeticHelper.smethod_12(left, right, this.Context);
                case 1:
                    return ArithmeticHelper.smethod_13(left, right, this.Context);
                // Any other mode gives null rather than an error value.
                default:
                    return null;
            }
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Capitalises the first ASCII letter of each run of ASCII letters and lowercases the rest, so
    /// "hELLO wORLD" becomes "Hello World". The argument passes through smethod_33, and anything
    /// that is not a FormulaError is then cast to string.
    /// </summary>
    private object EvaluateProperCase(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 1))
        {
            FormulaNode argument = (FormulaNode) node.method_8()[0];
            object value = this.Evaluate(argument, cell);
            value = ValueConverter.smethod_33(value);
            if (value is FormulaError)
            {
                return value;
            }
            string text = (string) value;
            StringBuilder builder = new StringBuilder();
            // inWord is true while inside a run of ASCII letters. Any other character resets it,
            // including digits, apostrophes and non-ASCII letters, so "2nd o'neil" becomes "2Nd
            // O'Neil".
            bool inWord = false;
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                if ((ch >= 'A') && (ch <= 'Z'))
                {
                    if (inWord)
                    {
                        // ' ' is 32, the gap between 'A' and 'a', so adding it turns an uppercase
                        // letter into lowercase: 'E' (69) + 32 = 'e' (101).
                        builder.Append((char) (ch + ' '));
                    }
                    else
                    {
                        builder.Append(ch);
                        inWord = true;
                    }
                }
                else if ((ch >= 'a') && (ch <= 'z'))
                {
                    if (!inWord)
                    {
                        // Subtracting 32 does the reverse, turning 'h' (104) into 'H' (72) at the
                        // start of a word.
                        builder.Append((char) (ch - ' '));
                        inWord = true;
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                }
                else
                {
                    builder.Append(ch);
                    inWord = false;
                }
            }
            return builder.ToString();
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Repeats the first argument's text the number of times given by the second, so "ab" with 3
    /// gives "ababab".
    /// </summary>
    private object EvaluateRepeatText(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && (node.method_8().Count == 2))
        {
            FormulaNode textNode = (FormulaNode) node.method_8()[0];
            object text = this.Evaluate(textNode, cell);
            text = ValueConverter.smethod_33(text);
            if (text is FormulaError)
            {
                return text;
            }
            FormulaNode countNode = (FormulaNode) node.method_8()[1];
            object countValue = this.Evaluate(countNode, cell);
            // An empty text or count yields null before the count is converted, so an empty count
            // is not treated as zero.
            if ((text == null) || (countValue == null))
            {
                return null;
            }
            countValue = ValueConverter.smethod_31(countValue, this.Context.Options().method_1());
            if (countValue is FormulaError)
            {
                return countValue;
            }
            int count = (int) NumberConverter.smethod_1(countValue);
            // A zero count returns the empty string before the negative and length checks run.
            if (count == 0)
            {
                return "";
            }
            if (count < 0)
            {
                return FormulaError.const_8;
            }
            // The product is computed as a long so a large count cannot overflow an int. A result
            // longer than 32767 characters gives const_8: 1000 characters times 33 is 33000 and
            // fails, while times 32 is 32000 and passes.
            if (((long) ((string) text).Length * count) > 0x7fff)
            {
                return FormulaError.const_8;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int index = 0; index < count; index++)
            {
                builder.Append((string) text);
            }
            return builder.ToString();
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Shifts a reference by rows and columns, optionally resizes it, and then returns either the
    /// moved reference or the values it covers, depending on the parent node. Takes three to five
    /// arguments: reference, rows, columns, height and width.
    /// </summary>
    private object EvaluateOffset(FormulaNode node, Cell cell)
    {
        if ((node.method_8() != null) && ((node.method_8().Count >= 3) && (node.method_8().Count <= 5)))
        {
            FormulaNode referenceNode = (FormulaNode) node.method_8()[0];
            // The reference is evaluated first. An error here is returned before node.method_5 is
            // ever called.
            object reference = this.Evaluate(referenceNode, cell);
            if (reference is FormulaError)
            {
                return reference;
            }
            // What method_5 does with the name is not shown here. Most exits after this point
            // repeat the call; the exits at 388, 561, 567 and 573 do not.
            node.method_5("OFFSET");
            FormulaNode rowsNode = (FormulaNode) node.method_8()[1];
            object rowsValue = this.Evaluate(rowsNode, cell);
            if (rowsValue is FormulaError)
            {
                return rowsValue;
            }
            FormulaNode columnsNode = (FormulaNode) node.method_8()[2];
            object columnsValue = this.Evaluate(columnsNode, cell);
            // Only a ViewState2 reference can be offset. Any other value yields null, not an
            // error, and the columns argument has already been evaluated by this point.
            if (!(reference is ViewState2))
            {
                node.method_5("OFFSET");
                return null;
            }
            ViewState2 view = (ViewState2) reference;
            CellArea2 area = view.struct80_0;
            int rowOffset;
            // An empty rows argument means no shift. Rows are not passed through smethod_31. A
            // DateTime is turned into a number by DateConverter.smethod_15, and a double goes
            // through NumberConverter.smethod_1. A string must pass StringHelper.smethod_23 and
            // then double.Parse, which follows the current culture, and is truncated, so "2.7"
            // shifts by 2. Any other type, such as a boolean, gives const_8.
            if (rowsValue == null)
            {
                rowOffset = 0;
            }
            else
            {
                switch (Type.GetTypeCode(rowsValue.GetType()))
                {
                    case TypeCode.DateTime:
                        rowOffset = (int) DateConverter.smethod_15((DateTime) rowsValue, this.Context.Options().method_1());
                        break;

                    case TypeCode.Double:
                        rowOffset = (int) NumberConverter.smethod_1(rowsValue);
                        break;

                    case TypeCode.String:
                        string rowsText = (string) rowsValue;
                        if (!StringHelper.smethod_23(rowsText))
                        {
                            node.method_5("OFFSET");
                            return FormulaError.const_8;
                        }
                        try
                        {
                            rowOffset = (int) double.Parse(rowsText);
                        }
                        catch
                        {
                            node.method_5("OFFSET");
                            return FormulaError.const_8;
                        }
                        break;

                    default:
                        node.method_5("OFFSET");
                        return FormulaError.const_8;
                }
            }
            // Columns follow the same rules as rows, but the error check sits here because
            // columnsValue was not checked when it was evaluated. Strings are validated with
            // smethod_24 instead of smethod_23.
            int columnOffset;
            if (columnsValue == null)
            {
                columnOffset = 0;
            }
            else if (columnsValue is FormulaError)
            {
                node.method_5("OFFSET");
                return columnsValue;
            }
            else
            {
                switch (Type.GetTypeCode(columnsValue.GetType()))
                {
                    case TypeCode.DateTime:
                        columnOffset = (int) DateConverter.smethod_15((DateTime) columnsValue, this.Context.Options().method_1());
                        break;

                    case TypeCode.Double:
                        columnOffset = (int) NumberConverter.smethod_1(columnsValue);
                        break;

                    case TypeCode.String:
                        string columnsText = (string) columnsValue;
                        if (!StringHelper.smethod_24(columnsText))
                        {
                            node.method_5("OFFSET");
                            return FormulaError.const_8;
                        }
                        try
                        {
                            columnOffset = (int) double.Parse(columnsText);
                        }
                        catch
                        {
                            node.method_5("OFFSET");
                            return FormulaError.const_8;
                        }
                        break;

                    default:
                        node.method_5("OFFSET");
                        return FormulaError.const_8;
                }
            }
            // Both edges move by the same offset, so the size is kept: rows 2..4 shifted by 3
            // become rows 5..7.
            area.StartRow += rowOffset;
            area.EndRow += rowOffset;
            area.EndColumn += columnOffset;
            area.StartColumn += columnOffset;
            // A positive height keeps StartRow and sets the end, so start 5 with height 2 gives
            // rows 5..6. A negative height keeps EndRow and moves StartRow by height + 1, so rows
            // 5..7 with height -2 give StartRow 4 and EndRow 7. Zero gives const_6, and a
            // non-double after smethod_31 is returned as is.
            if (node.method_8().Count > 3)
            {
                FormulaNode heightNode = (FormulaNode) node.method_8()[3];
                object heightValue = ValueConverter.smethod_31(this.Evaluate(heightNode, cell), this.Context.Options().method_1());
                if (!(heightValue is double))
                {
                    node.method_5("OFFSET");
                    return heightValue;
                }
                int height = (int) NumberConverter.smethod_1(heightValue);
                if (height == 0)
                {
                    node.method_5("OFFSET");
                    return FormulaError.const_6;
                }
                if (height > 0)
                {
                    area.EndRow = (area.StartRow + height) - 1;
                }
                else
                {
                    area.StartRow += height + 1;
                }
            }
            // Width works on columns exactly as height works on rows, including const_6 for zero.
            if (node.method_8().Count > 4)
            {
                FormulaNode widthNode = (FormulaNode) node.method_8()[4];
                object widthValue = ValueConverter.smethod_31(this.Evaluate(widthNode, cell), this.Context.Options().method_1());
                if (!(widthValue is double))
                {
                    node.method_5("OFFSET");
                    return widthValue;
                }
                int width = (int) NumberConverter.smethod_1(widthValue);
                if (width == 0)
                {
                    node.method_5("OFFSET");
                    return FormulaError.const_6;
                }
                if (width > 0)
                {
                    area.EndColumn = (area.StartColumn + width) - 1;
                }
                else
                {
                    area.StartColumn += width + 1;
                }
            }
            // Every edge must lie within columns 0..255 and rows 0..65535, or the result is
            // const_6. The check runs before the swap below, so it does not depend on edge order;
            // for example, a reference on row 0 shifted by -1 rows fails here.
            if ((((area.StartColumn < 0) || (area.StartColumn > 0xff)) || ((area.EndColumn < 0) || (area.EndColumn > 0xff))) || (((area.StartRow < 0) || (area.StartRow > 0xffff)) || ((area.EndRow < 0) || (area.EndRow > 0xffff))))
            {
                node.method_5("OFFSET");
                return FormulaError.const_6;
            }
            // Negative sizes can leave the start after the end. Swapping gives the callers below
            // an area with start no greater than end on both axes.
            if (area.StartRow > area.EndRow)
            {
                int row = area.StartRow;
                area.StartRow = area.EndRow;
                area.EndRow = row;
            }
            if (area.StartColumn > area.EndColumn)
            {
                int column = area.StartColumn;
                area.StartColumn = area.EndColumn;
                area.EndColumn = column;
            }
            // The moved reference itself, not its values, is returned in three cases: the parent
            // has flag const_3 and is named ROW, ROWS, COLUMN or COLUMNS; the parent's method_10
            // starts with 0x11; or there is no parent and no cell. In each case the adjusted area
            // is first stored back into the view.
            if (node.method_6() != null)
            {
                if (node.method_6().method_12() == FormulaFlags.const_3)
                {
                    string parentName = node.method_6().method_4();
                    if ((parentName == "ROW") || (parentName == "ROWS") || (parentName == "COLUMN") || (parentName == "COLUMNS"))
                    {
                        view.struct80_0 = area;
                        return view;
                    }
                }
                else if ((node.method_6().method_10() != null) && (node.method_6().method_10()[0] == 0x11))
                {
                    view.struct80_0 = area;
                    return view;
                }
            }
            else if (cell == null)
            {
                view.struct80_0 = area;
                return view;
            }
            // A single cell is read through EvaluateReferenceFunction. The row cast to ushort
            // cannot lose data, because the bounds check limited it to 65535.
            if ((area.StartRow == area.EndRow) && (area.StartColumn == area.EndColumn))
            {
                // This catches a parent whose method_10 starts with 0x11 but which has flag
                // const_3 and an unlisted name, since that case never reached the check at 563.
                // Such a parent still gets the one-cell reference instead of its value.
                if ((node.method_6() != null) && (node.method_6().method_10() != null) && (node.method_6().method_10().Length != 0) && (node.method_6().method_10()[0] == 0x11))
                {
                    node.method_5("OFFSET");
                    view.struct80_0 = area;
                    return view;
                }
                object singleValue = this.EvaluateReferenceFunction(node, this.Context.Sheets().method_35(view.Y), cell, (ushort) area.StartRow, area.StartColumn);
                node.method_5("OFFSET");
                return singleValue;
            }
            // A multi-cell area is read from the sheet with index view.Y through GetRangeValues,
            // using the normalised bounds.
            object rangeValues = this.GetRangeValues(node, this.Context.Sheets().method_35(view.Y), cell, area.StartRow, area.EndRow, area.StartColumn, area.EndColumn);
            node.method_5("OFFSET");
            return rangeValues;
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Takes 1 to 30 arguments and returns true as soon as any argument is true or a nonzero
    /// number. It returns false if at least one logical or numeric value was seen and none was
    /// true, and const_8 if none was seen at all.
    /// </summary>
    private object EvaluateLogicalAnd(FormulaNode node, Cell cell)
    {
        if (((node.method_8() != null) && (node.method_8().Count != 0)) && (node.method_8().Count <= 30))
        {
            bool noLogicalValue = true;
            for (int index = 0; index < node.method_8().Count; index++)
            {
                FormulaNode argument = (FormulaNode) node.method_8()[index];
                object value = this.Evaluate(argument, cell);
                // Empty arguments are skipped and do not count as a logical value.
                if (value == null)
                {
                    continue;
                }
                if (value is FormulaError)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    // A scalar string ends the call with const_8, so argument order matters:
                    // (TRUE, "x") gives true, but ("x", TRUE) gives const_8.
                    case TypeCode.String:
                        return FormulaError.const_8;

                    case TypeCode.Double:
                        // double.Epsilon is the smallest positive double, so only 0 and -0 pass
                        // this test as false. NaN fails the comparison and therefore counts as
                        // true.
                        if (!(Math.Abs((double) value) < double.Epsilon))
                        {
                            return true;
                        }
                        noLogicalValue = false;
                        continue;

                    case TypeCode.Boolean:
                        if ((bool) value)
                        {
                            return true;
                        }
                        noLogicalValue = false;
                        continue;
                }
                // Other scalar types, such as DateTime, leave the switch without returning and are
                // skipped here.
                if (!(value is Array))
                {
                    continue;
                }
                // Inside arrays only booleans count, one nesting level deep. Numbers and text in a
                // range are ignored, so a range holding only 0 and "a" contributes nothing, and if
                // every argument is like that the result is const_8.
                Array items = (Array) value;
                for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
                {
                    object item = items.GetValue(itemIndex);
                    if (item == null)
                    {
                        continue;
                    }
                    if (item is Array)
                    {
                        Array innerItems = (Array) item;
                        for (int innerIndex = 0; innerIndex < innerItems.Length; innerIndex++)
                        {
                            object innerItem = innerItems.GetValue(innerIndex);
                            if ((innerItem != null) && (innerItem is bool))
                            {
                                if ((bool) innerItem)
                                {
                                    return true;
                                }
                                noLogicalValue = false;
                            }
                        }
                    }
                    else if (item is bool)
                    {
                        if ((bool) item)
                        {
                            return true;
                        }
                        noLogicalValue = false;
                    }
                }
            }
            if (!noLogicalValue)
            {
                return false;
            }
            return FormulaError.const_8;
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Finds the largest value among 1 to 30 arguments. Errors are returned at once, empty
    /// arguments are skipped, and when nothing is counted the result is 0.0 rather than an error.
    /// </summary>
    private object EvaluateMax(FormulaNode node, Cell cell)
    {
        if (((node.method_8() != null) && (node.method_8().Count != 0)) && (node.method_8().Count <= 30))
        {
            double result = 0.0;
            // isFirst stays true until some value is counted. The first counted value replaces the
            // 0.0 seed, so negative maxima come out correctly.
            bool isFirst = true;
            for (int index = 0; index < node.method_8().Count; index++)
            {
                FormulaNode argument = (FormulaNode) node.method_8()[index];
                object value = this.Evaluate(argument, cell);
                if (value == null)
                {
                    continue;
                }
                if (value is FormulaError)
                {
                    return value;
                }
                double number;
                // Array values are walked as rows of rows, and only double items count. Booleans,
                // text and dates inside a range are ignored.
                if (value is Array)
                {
                    Array rows = (Array) value;
                    for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                    {
                        Array row = (Array) rows.GetValue(rowIndex);
                        if (row != null)
                        {
                            for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                            {
                                object item = row.GetValue(columnIndex);
                                if ((item != null) && (item is double))
                                {
                                    number = (double) item;
                                    if (isFirst)
                                    {
                                        result = number;
                                        isFirst = false;
                                    }
                                    else if (number > result)
                                    {
                                        result = number;
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                // Scalars are handled by type. A DateTime becomes a serial number through
                // smethod_15, and doubles are used directly. Strings are skipped unless the
                // argument node's method_10 starts with 0x17, which gives const_8. Booleans go on
                // to the check below, and all other types are skipped.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.DateTime:
                        number = (double) DateConverter.smethod_15((DateTime) value, this.Context.Options().method_1());
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                        continue;

                    case TypeCode.Double:
                        number = (double) value;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                        continue;

                    case TypeCode.String:
                        if ((((FormulaNode) node.method_8()[index]).method_10() == null) || (((FormulaNode) node.method_8()[index]).method_10()[0] != 0x17))
                        {
                            continue;
                        }
                        return FormulaError.const_8;

                    case TypeCode.Boolean:
                        break;

                    default:
                        continue;
                }
                // A boolean counts only if the argument node's method_10 starts with one of the
                // listed codes. TRUE lifts the result to at least 1 and FALSE lifts a negative
                // result to 0, so MAX(-5, FALSE) gives 0. A leading FALSE leaves the 0.0 seed in
                // place, so a following -3 also gives 0.
                if (((FormulaNode) node.method_8()[index]).method_10() != null)
                {
                    switch (((FormulaNode) node.method_8()[index]).method_10()[0])
                    {
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 0x1d:
                        case 0x21:
                        case 0x22:
                            if ((bool) value)
                            {
                                if ((result < 1.0) || isFirst)
                                {
                                    result = 1.0;
                                }
                            }
                            else if (result < 0.0)
                            {
                                result = 0.0;
                            }
                            if (isFirst)
                            {
                                isFirst = false;
                            }
                            break;
                    }
                }
            }
            if (isFirst)
            {
                return 0.0;
            }
            return result;
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Mirrors EvaluateMax with every comparison reversed: empty arguments are skipped, errors are
    /// returned, and when nothing is counted the result is 0.0.
    /// </summary>
    private object EvaluateMin(FormulaNode node, Cell cell)
    {
        if (((node.method_8() != null) && (node.method_8().Count != 0)) && (node.method_8().Count <= 30))
        {
            double result = 0.0;
            bool isFirst = true;
            for (int index = 0; index < node.method_8().Count; index++)
            {
                FormulaNode argument = (FormulaNode) node.method_8()[index];
                object value = this.Evaluate(argument, cell);
                if (value == null)
                {
                    continue;
                }
                if (value is FormulaError)
                {
                    return value;
                }
                double number;
                if (value is Array)
                {
                    Array rows = (Array) value;
                    for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                    {
                        Array row = (Array) rows.GetValue(rowIndex);
                        if (row != null)
                        {
                            for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                            {
                                object item = row.GetValue(columnIndex);
                                if ((item != null) && (item is double))
                                {
                                    number = (double) item;
                                    if (isFirst)
                                    {
                                        result = number;
                                        isFirst = false;
                                    }
                                    else if (number < result)
                                    {
                                        result = number;
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.DateTime:
                        number = (double) DateConverter.smethod_15((DateTime) value, this.Context.Options().method_1());
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                        continue;

                    case TypeCode.Double:
                        number = (double) value;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number < result)
                        {
                            result = number;
                        }
                        continue;

                    case TypeCode.String:
                        if ((((FormulaNode) node.method_8()[index]).method_10() == null) || (((FormulaNode) node.method_8()[index]).method_10()[0] != 0x17))
                        {
                            continue;
                        }
                        return FormulaError.const_8;

                    case TypeCode.Boolean:
                        break;

                    default:
                        continue;
                }
                // Counted booleans pull the result down. TRUE lowers anything above 1 to 1 and
                // FALSE lowers a positive result to 0, so MIN(5, TRUE) gives 1. As in EvaluateMax,
                // a leading FALSE leaves the 0.0 seed, so a following 3 still gives 0.
                if (((FormulaNode) node.method_8()[index]).method_10() != null)
                {
                    switch (((FormulaNode) node.method_8()[index]).method_10()[0])
                    {
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 0x1d:
                        case 0x21:
                        case 0x22:
                            if ((bool) value)
                            {
                                if ((result > 1.0) || isFirst)
                                {
                                    result = 1.0;
                                }
                            }
                            else if (result > 0.0)
                            {
                                result = 0.0;
                            }
                            if (isFirst)
                            {
                                isFirst = false;
                            }
                            break;
                    }
                }
            }
            if (isFirst)
            {
                return 0.0;
            }
            return result;
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }

    /// <summary>
    /// Finds the largest value like EvaluateMax but without the checks on the argument node's
    /// codes. Takes 1 to 30 arguments, skips empty arguments and empty array items, and returns 0.0
    /// when nothing is counted.
    /// </summary>
    private object EvaluateMaxA(FormulaNode node, Cell cell)
    {
        if (((node.method_8() != null) && (node.method_8().Count != 0)) && (node.method_8().Count <= 30))
        {
            double result = 0.0;
            bool isFirst = true;
            for (int index = 0; index < node.method_8().Count; index++)
            {
                FormulaNode argument = (FormulaNode) node.method_8()[index];
                object value = this.Evaluate(argument, cell);
                if (value != null)
                {
                    if (value is FormulaError)
                    {
                        return value;
                    }
                    double number;
                    if (!(value is Array))
                    {
                        // Unlike MAX, every non-empty scalar and every non-empty array item goes through
                        // smethod_32. A conversion error from any item, even deep in a range, ends
                        // the call with that error. Each successful result is cast to double.
                        value = ValueConverter.smethod_32(value, this.Context.Options().method_1());
                        if (value is FormulaError)
                        {
                            return value;
                        }
                        number = (double) value;
                        if (isFirst)
                        {
                            result = number;
                            isFirst = false;
                        }
                        else if (number > result)
                        {
                            result = number;
                        }
                    }
                    else
                    {
                        // Arrays are walked as rows of rows, as in EvaluateMax, but every item
                        // takes part here, not only doubles.
                        Array rows = (Array) value;
                        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                        {
                            Array row = (Array) rows.GetValue(rowIndex);
                            if (row != null)
                            {
                                for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                                {
                                    object item = row.GetValue(columnIndex);
                                    if (item == null)
                                    {
                                        continue;
                                    }
                                    item = ValueConverter.smethod_32(item, this.Context.Options().method_1());
                                    if (item is FormulaError)
                                    {
                                        return item;
                                    }
                                    number = (double) item;
                                    if (isFirst)
                                    {
                                        result = number;
                                        isFirst = false;
                                    }
                                    else if (number > result)
                                    {
                                        result = number;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // isFirst still true means every argument and item was empty.
            if (isFirst)
            {
                return 0.0;
            }
            return result;
        }
        throw new FormulaException(ErrorCode2.const_5, "Invalid formula in " + cell.GetWorksheet().method_8().method_19() + ":" + cell.GetAddress());
    }
}
