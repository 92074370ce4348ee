/*
 * Implements several worksheet functions for the formula runtime: the interest part of a loan
 * payment, a product of values, r-squared, rank within a range, the rate of an annuity, and a
 * generic two-operand operation. Each method evaluates its argument nodes with GetFirstNodeResult
 * against the given workbook and converts them to numbers using the workbook's 1904 date setting.
 * Each returns a double, an ErrorValue or a value produced by a helper. The financial and
 * statistical math is left to Financial, Statistics and BinaryFunction. Rank and Rate throw
 * RuntimeException when the argument count is outside their accepted range.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Formula
{
    internal partial class RuntimeFunction
    {
        /// <summary>
        /// Reads rate, period, number of periods and present value in that order, then the optional
        /// future value and type. Any non-double produced by ValueConverter.ToNumber is returned
        /// unchanged as the result, so the first argument that fails to convert decides the
        /// outcome.
        /// </summary>
        private object Ipmt(IExpressionNode node, IRuntimeWorkbook workbook)
        {
            int count = node.Nodes.Count;
            object value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[0], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double rate = (double)value;
            value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[1], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double period = (double)value;
            value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[2], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double periods = (double)value;
            // The period must lie in 1..periods. This is checked before the present value is read,
            // so for example period 0 with periods 12 gives Num even if the fourth argument would
            // fail to convert.
            if (period < 1d || period > periods)
            {
                return ErrorValue.Num;
            }
            value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[3], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double presentValue = (double)value;
            double futureValue = 0d;
            double type = 0d;
            if (count > 4)
            {
                value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[4], workbook), mrd.Workbook.Date1904);
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
                if (count > 5)
                {
                    value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[5], workbook), mrd.Workbook.Date1904);
                    if (!(value is double))
                    {
                        return value;
                    }
                    type = (double)value;
                    // Any nonzero type, such as 2 or -1, is treated as 1, so Financial.Ipmt only
                    // ever receives 0 or 1.
                    if (type != 0d)
                    {
                        type = 1d;
                    }
                }
            }
            return Financial.Ipmt(rate, period, periods, presentValue, futureValue, type);
        }

        /// <summary>
        /// Multiplies every numeric value found in the arguments, including dates as serial numbers
        /// and numbers inside array results. Empty values are skipped. The first error value met is
        /// returned.
        /// </summary>
        private object Product(IExpressionNode node, IRuntimeWorkbook workbook)
        {
            double product = 1d;
            bool noNumbers = true;
            for (int index = 0; index < node.Nodes.Count; index++)
            {
                IExpressionNode argument = (IExpressionNode)node.Nodes[index];
                object value = GetFirstNodeResult(argument, workbook);
                // Null arguments, such as empty cells, are skipped without affecting the product.
                if (value == null)
                {
                    continue;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                TypeCode typeCode = Type.GetTypeCode(value.GetType());
                // Non-array objects are ignored. Arrays are treated as jagged: each element of the
                // outer array is cast to an inner row array.
                if (typeCode == TypeCode.Object)
                {
                    if (!(value is Array))
                    {
                        continue;
                    }
                    Array rows = (Array)value;
                    for (int row = 0; row < rows.Length; row++)
                    {
                        Array cells = (Array)rows.GetValue(row);
                        for (int column = 0; column < cells.Length; column++)
                        {
                            object cell = cells.GetValue(column);
                            if (cell == null)
                            {
                                continue;
                            }
                            if (cell is ErrorValue)
                            {
                                return cell;
                            }
                            double cellNumber;
                            switch (Type.GetTypeCode(cell.GetType()))
                            {
                                case TypeCode.Double:
                                    cellNumber = (double)cell;
                                    // A zero ends the whole evaluation at once. Any error in a
                                    // later cell or argument is then never reported.
                                    if (cellNumber == 0d)
                                    {
                                        return 0;
                                    }
                                    product *= cellNumber;
                                    noNumbers = false;
                                    break;
                                // Dates inside arrays count as their serial numbers under the
                                // workbook's date system. Strings and other types inside arrays
                                // are ignored.
                                case TypeCode.DateTime:
                                    cellNumber = DateConverter.ToSerialNumber((DateTime)cell, mrd.Workbook.Date1904);
                                    if (cellNumber == 0d)
                                    {
                                        return 0;
                                    }
                                    product *= cellNumber;
                                    noNumbers = false;
                                    break;
                            }
                        }
                    }
                    continue;
                }
                double number;
                switch (typeCode)
                {
                    case TypeCode.Double:
                        number = (double)value;
                        if (number == 0d)
                        {
                            return 0;
                        }
                        product *= number;
                        noNumbers = false;
                        break;
                    case TypeCode.DateTime:
                        number = DateConverter.ToSerialNumber((DateTime)value, mrd.Workbook.Date1904);
                        if (number == 0d)
                        {
                            return 0;
                        }
                        product *= number;
                        noNumbers = false;
                        break;
                    // A direct text argument is counted only when the argument's first token is
                    // 23. Otherwise the text is skipped. Text that passes the check but is not
                    // numeric gives Value.
                    case TypeCode.String:
                        if (argument.Tokens[0] != 23)
                        {
                            break;
                        }
                        if (!StringHelper.IsNumber((string)value))
                        {
                            return ErrorValue.Value;
                        }
                        // A parse failure after StringHelper.IsNumber accepted the text is
                        // swallowed, and the value simply does not contribute to the product.
                        try
                        {
                            product *= double.Parse((string)value);
                            noNumbers = false;
                        }
                        catch
                        {
                        }
                        break;
                }
            }
            // When nothing numeric was found, for example every argument was empty or plain text,
            // the result is 0 rather than the initial product of 1.
            if (noNumbers)
            {
                return 0d;
            }
            return product;
        }

        /// <summary>
        /// Computes r-squared as the square of the correlation of two number arrays. A correlation
        /// of -0.8, for example, yields 0.64.
        /// </summary>
        private object Rsq(IExpressionNode node, IRuntimeWorkbook workbook)
        {
            double[] first = GetNumberArray((IExpressionNode)node.Nodes[0], workbook);
            // A null array from GetNumberArray is passed on as a null result, not as an error
            // value.
            if (first == null)
            {
                return null;
            }
            double[] second = GetNumberArray((IExpressionNode)node.Nodes[1], workbook);
            if (second == null)
            {
                return null;
            }
            // Both arrays must pair up element by element, so differing lengths give NotAvailable
            // before any correlation is computed.
            if (first.Length != second.Length)
            {
                return ErrorValue.NotAvailable;
            }
            object correlation = Statistics.Correlation(first, second);
            if (correlation is ErrorValue)
            {
                return correlation;
            }
            return (double)correlation * (double)correlation;
        }

        /// <summary>
        /// Both operands are evaluated, left then right, before BinaryFunction decides how to
        /// combine them using the workbook settings.
        /// </summary>
        private object EvaluateBinary(IExpressionNode node, IRuntimeWorkbook workbook)
        {
            object left = GetFirstNodeResult((IExpressionNode)node.Nodes[0], workbook);
            object right = GetFirstNodeResult((IExpressionNode)node.Nodes[1], workbook);
            return BinaryFunction.Evaluate(left, right, mrd.Workbook);
        }

        /// <summary>
        /// Ranks a number among the numeric cells of a table. Only two or three arguments are
        /// accepted.
        /// </summary>
        private object Rank(IExpressionNode node, IRuntimeWorkbook workbook)
        {
            if (node.Nodes == null || (node.Nodes.Count != 2 && node.Nodes.Count != 3))
            {
                throw new RuntimeException(ExceptionType.ExcelError, "" + workbook.Sheet.Book.Name + "" + workbook.CellName);
            }
            object number = GetFirstNodeResult((IExpressionNode)node.Nodes[0], workbook);
            object reference = GetFirstNodeResult((IExpressionNode)node.Nodes[1], workbook);
            // The second argument must evaluate to a jagged object array. Any other result, such
            // as a single value, gives Num.
            if (!(reference is object[][]))
            {
                return ErrorValue.Num;
            }
            object[][] table = (object[][])reference;
            if (!(number is double))
            {
                return ErrorValue.Value;
            }
            object[] firstRow = table[0];
            ArrayList values = new ArrayList();
            for (int row = 0; row < table.Length; row++)
            {
                // Every row is scanned up to the length of the first row, so the table is expected
                // to be rectangular. Non-double cells are left out of the ranking.
                for (int column = 0; column < firstRow.Length; column++)
                {
                    object cell = table[row][column];
                    if (cell is double)
                    {
                        values.Add(cell);
                    }
                }
            }
            values.Sort();
            double target = (double)number;
            int index = 0;
            // After the ascending sort, the linear search stops at the first occurrence of the
            // target. If the target is not among the values, the result is NotAvailable.
            while (index < values.Count && (double)values[index] != target)
            {
                index++;
            }
            if (index >= values.Count)
            {
                return ErrorValue.NotAvailable;
            }
            bool ascending = false;
            if (node.Nodes.Count == 3)
            {
                object order = GetFirstNodeResult((IExpressionNode)node.Nodes[2], workbook);
                if (!(order is double))
                {
                    return ErrorValue.Value;
                }
                // The order argument is truncated to an integer. Any nonzero value selects
                // ascending rank, while zero or an omitted argument selects descending rank.
                ascending = (int)NumberConverter.ToNumber(order) != 0;
            }
            // In ascending order the rank is the position of the first occurrence. For the values
            // 1, 3, 3, 5 and target 3, index is 1, so the rank is 2.
            if (ascending)
            {
                return (double)(index + 1);
            }
            // For descending rank, the index moves past all copies of the target and the count of
            // values from there to the end is the rank. For 1, 3, 3, 5 and target 3, index ends at
            // 3, giving 4 - 3 + 1 = 2. For target 5, index ends at 4, giving 1.
            index++;
            while (index < values.Count && (double)values[index] == target)
            {
                index++;
            }
            return (double)(values.Count - index + 1);
        }

        /// <summary>
        /// Computes the interest rate per period from periods, payment, present value, optional
        /// future value, type and guess. Between three and six arguments are accepted.
        /// </summary>
        private object Rate(IExpressionNode node, IRuntimeWorkbook workbook)
        {
            int count = node.Nodes.Count;
            if (node.Nodes == null || count < 3 || count > 6)
            {
                throw new RuntimeException(ExceptionType.ExcelError, "" + workbook.Sheet.Book.Name + "" + workbook.CellName);
            }
            object value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[0], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double periods = (double)value;
            double futureValue = 0d;
            bool futureValueRead = false;
            value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[1], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double payment = (double)value;
            // When the payment is non-negative and a fourth argument exists, the future value is
            // read before the present value. A conversion failure in the fourth argument is then
            // returned ahead of one in the third. The flag keeps the fourth argument from being
            // evaluated twice.
            if (payment >= 0d && count > 3)
            {
                value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[3], workbook), mrd.Workbook.Date1904);
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
                futureValueRead = true;
            }
            value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[2], workbook), mrd.Workbook.Date1904);
            if (!(value is double))
            {
                return value;
            }
            double presentValue = (double)value;
            if (count > 3 && !futureValueRead)
            {
                value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[3], workbook), mrd.Workbook.Date1904);
                if (!(value is double))
                {
                    return value;
                }
                futureValue = (double)value;
            }
            double type = 0d;
            if (count > 4)
            {
                value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[4], workbook), mrd.Workbook.Date1904);
                if (!(value is double))
                {
                    return value;
                }
                type = (double)value;
                // As in Ipmt, any nonzero type is normalised to 1.
                if (type != 0d)
                {
                    type = 1d;
                }
            }
            // The guess defaults to 0.1, and an explicit guess of 0 is also replaced by 0.1.
            double guess = 0.1;
            if (count > 5)
            {
                value = ValueConverter.ToNumber(GetFirstNodeResult((IExpressionNode)node.Nodes[5], workbook), mrd.Workbook.Date1904);
                if (!(value is double))
                {
                    return value;
                }
                guess = (double)value;
                if (guess == 0d)
                {
                    guess = 0.1;
                }
            }
            // These range checks run only after every argument has been converted, so a conversion
            // error in any argument takes precedence over Num for zero periods or Value for a
            // guess of -1 or below.
            if (periods == 0d)
            {
                return ErrorValue.Num;
            }
            if (guess <= -1d)
            {
                return ErrorValue.Value;
            }
            return Financial.Rate(periods, payment, presentValue, futureValue, type, guess);
        }
    }
}
