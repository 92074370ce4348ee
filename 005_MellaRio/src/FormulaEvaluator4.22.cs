/*
 * Evaluates several worksheet functions for the formula evaluator: each method takes a parsed call
 * node and the cell being computed, evaluates child argument nodes through EvaluateNode, and
 * converts the results to numbers using the workbook's date system from Context. Arguments are
 * evaluated in a fixed order, and the first result that does not convert to a double is returned
 * as the function's value, so an earlier bad argument takes precedence over a later one. Validated
 * numbers are then passed to FinancialFunctions or StatisticsToolkit helpers, or combined directly
 * as in the product and rank methods.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 {
  /// <summary>
  /// Needs at least four child nodes; the fifth and sixth are optional and default to 0 when
  /// absent.
  /// </summary>
  private object EvaluateStatistic(RecordNode node, Cell4 cell) {
    int argumentCount = node.Children.Count;
    object value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[0], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    double first = (double)value;
    value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[1], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    double second = (double)value;
    value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[2], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    double third = (double)value;
    // The second value must lie in the range 1 to third, for example second 5 with third 3 gives a
    // Number error; this is checked before the fourth argument is evaluated, so an error in the
    // fourth is not reported in that case.
    if (second < 1 || second > third) {
      return ErrorValue.Number;
    }
    value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[3], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    double fourth = (double)value;
    double fifth = 0;
    double sixth = 0;
    if (argumentCount > 4) {
      value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[4], cell), Context.GetWorkbook().GetDateSystem());
      if (!(value is double)) {
        return value;
      }
      fifth = (double)value;
      if (argumentCount > 5) {
        value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[5], cell), Context.GetWorkbook().GetDateSystem());
        if (!(value is double)) {
          return value;
        }
        sixth = (double)value;
        // Any nonzero sixth value is normalized, for example 2 or -1 becomes 1, so the helper only
        // ever sees 0 or 1.
        if (sixth != 0) {
          sixth = 1;
        }
      }
    }
    return FinancialFunctions.ComputeAnnuityBalance(first, second, third, fourth, fifth, sixth);
  }

  /// <summary>
  /// Multiplies every numeric argument and array item, skipping nulls and non-numeric values,
  /// returning the first error met and stopping early on a zero.
  /// </summary>
  private object EvaluateProduct2(RecordNode node, Cell4 cell) {
    double product = 1;
    bool noNumberFound = true;
    for (int index = 0; index < node.Children.Count; index++) {
      RecordNode argument = (RecordNode)node.Children[index];
      object value = EvaluateNode(argument, cell);
      if (value == null) {
        continue;
      }
      if (value is ErrorValue) {
        return value;
      }
      TypeCode typeCode = Type.GetTypeCode(value.GetType());
      // Non-array objects are skipped; arrays are read as rows whose elements are themselves
      // arrays of column items.
      if (typeCode == TypeCode.Object) {
        if (!(value is Array)) {
          continue;
        }
        Array rows = (Array)value;
        for (int row = 0; row < rows.Length; row++) {
          Array columns = (Array)rows.GetValue(row);
          for (int column = 0; column < columns.Length; column++) {
            object item = columns.GetValue(column);
            if (item == null) {
              continue;
            }
            if (item is ErrorValue) {
              return item;
            }
            double itemNumber;
            switch (Type.GetTypeCode(item.GetType())) {
              case TypeCode.Double:
                itemNumber = (double)item;
                break;
              case TypeCode.DateTime:
                itemNumber = DateConverter.ToSerialDate((DateTime)item, Context.GetWorkbook().GetDateSystem());
                break;
              // Strings and other non-number, non-date items inside arrays are ignored rather than
              // parsed.
              default:
                continue;
            }
            // Returning at the first zero means errors in later items or arguments are never
            // evaluated or reported.
            if (itemNumber == 0) {
              return 0;
            }
            product *= itemNumber;
            noNumberFound = false;
          }
        }
        continue;
      }
      double number;
      switch (typeCode) {
        case TypeCode.Double:
          number = (double)value;
          break;
        case TypeCode.DateTime:
          number = DateConverter.ToSerialDate((DateTime)value, Context.GetWorkbook().GetDateSystem());
          break;
        case TypeCode.String:
          // Strings are counted only when the argument node's first data byte equals 23; any other
          // string argument is skipped.
          if (argument.Data[0] != 23) {
            continue;
          }
          // A string that fails the number check, or that double.Parse rejects, makes the whole
          // result a Value error.
          if (!NameValidator.IsNumber((string)value)) {
            return ErrorValue.Value;
          }
          try {
            product *= double.Parse((string)value);
            noNumberFound = false;
          } catch {
            return ErrorValue.Value;
          }
          continue;
        default:
          continue;
      }
      if (number == 0) {
        return 0;
      }
      product *= number;
      noNumberFound = false;
    }
    // When nothing numeric was seen, for example all arguments empty, the result is 0 rather than
    // the initial product of 1.
    if (noNumberFound) {
      return 0d;
    }
    return product;
  }

  /// <summary>
  /// Both arguments must evaluate to double arrays of equal length; a null from either side is
  /// passed back as null, and unequal lengths give NotAvailable.
  /// </summary>
  private object EvaluateArrayDifference(RecordNode node, Cell4 cell) {
    RecordNode firstNode = (RecordNode)node.Children[0];
    double[] firstValues = EvaluateToDoubleArray(firstNode, cell);
    if (firstValues == null) {
      return null;
    }
    RecordNode secondNode = (RecordNode)node.Children[1];
    double[] secondValues = EvaluateToDoubleArray(secondNode, cell);
    if (secondValues == null) {
      return null;
    }
    if (firstValues.Length != secondValues.Length) {
      return ErrorValue.NotAvailable;
    }
    object correlation = StatisticsToolkit.ComputeNormalizedCovariance(firstValues, secondValues);
    if (correlation is ErrorValue) {
      return correlation;
    }
    // The helper's value is squared, so for example 0.5 yields 0.25, and a negative value gives
    // the same result as its positive counterpart.
    return (double)correlation * (double)correlation;
  }

  private object EvaluateComparison(RecordNode node, Cell4 cell) {
    object first = EvaluateNode((RecordNode)node.Children[0], cell);
    object second = EvaluateNode((RecordNode)node.Children[1], cell);
    // Both operands are evaluated before the helper resolves them against the workbook.
    return StatisticalFunctions.ResolveOperand(first, second, Context.GetWorkbook());
  }

  private object EvaluateRank(RecordNode node, Cell4 cell) {
    if (node.Children == null || (node.Children.Count != 2 && node.Children.Count != 3)) {
      throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.DecryptString("", 19) + cell.GetOwner().GetWorksheet().GetName() + RecordTableEnumerator.DecryptString("", 19) + cell.FormatPosition());
    }
    RecordNode numberNode = (RecordNode)node.Children[0];
    object number = EvaluateNode(numberNode, cell);
    RecordNode referenceNode = (RecordNode)node.Children[1];
    object reference = EvaluateNode(referenceNode, cell);
    // The reference must arrive as a jagged object array; a single value gives a Number error
    // before the number itself is type-checked.
    if (!(reference is object[][])) {
      return ErrorValue.Number;
    }
    object[][] table = (object[][])reference;
    if (!(number is double)) {
      return ErrorValue.Value;
    }
    object[] firstRow = table[0];
    ArrayList values = new ArrayList();
    for (int row = 0; row < table.Length; row++) {
      // Every row is scanned using the first row's column count, and only double items are
      // collected.
      for (int column = 0; column < firstRow.Length; column++) {
        object item = table[row][column];
        if (item is double) {
          values.Add(item);
        }
      }
    }
    // After an ascending sort, the first equal element's position gives the ascending rank, and
    // the position past the last duplicate gives the descending rank.
    values.Sort();
    double target = (double)number;
    for (int index = 0; index < values.Count; index++) {
      if ((double)values[index] != target) {
        continue;
      }
      // The order argument is evaluated only once a match is found, so a bad order with no match
      // still yields NotAvailable.
      if (node.Children.Count == 3) {
        RecordNode orderNode = (RecordNode)node.Children[2];
        object order = EvaluateNode(orderNode, cell);
        if (!(order is double)) {
          return ErrorValue.Value;
        }
        // The order is truncated to an integer, so 0.5 counts as 0 and gives the descending rank.
        if ((int)ValueConverter3.ToDouble(order) != 0) {
          return (double)(index + 1);
        }
      }
      index++;
      while (index < values.Count && (double)values[index] == target) {
        index++;
      }
      // Trace with values 1, 3, 3, 7 and target 3: the match is at index 1, index advances past
      // the duplicates to 3, and 4 - 3 + 1 gives rank 2, since 7 ranks first.
      return (double)(values.Count - index + 1);
    }
    return ErrorValue.NotAvailable;
  }

  private object EvaluateDeviation(RecordNode node, Cell4 cell) {
    int argumentCount = node.Children.Count;
    // Accepts three to six arguments; any other count throws instead of returning an error value.
    if (node.Children == null || argumentCount < 3 || argumentCount > 6) {
      throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.DecryptString("", 12) + cell.GetOwner().GetWorksheet().GetName() + RecordTableEnumerator.DecryptString("", 12) + cell.FormatPosition());
    }
    object value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[0], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    double periods = (double)value;
    double payment = 0;
    double futureValue = 0;
    bool futureValueRead = false;
    value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[1], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    payment = (double)value;
    // For a non-negative payment the fourth argument is evaluated before the third, so its error
    // takes precedence; otherwise it is read after the third.
    if (payment >= 0 && argumentCount > 3) {
      value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[3], cell), Context.GetWorkbook().GetDateSystem());
      if (!(value is double)) {
        return value;
      }
      futureValue = (double)value;
      futureValueRead = true;
    }
    double presentValue = 0;
    value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[2], cell), Context.GetWorkbook().GetDateSystem());
    if (!(value is double)) {
      return value;
    }
    presentValue = (double)value;
    // The flag keeps the fourth argument from being evaluated a second time.
    if (argumentCount > 3 && !futureValueRead) {
      value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[3], cell), Context.GetWorkbook().GetDateSystem());
      if (!(value is double)) {
        return value;
      }
      futureValue = (double)value;
    }
    double type = 0;
    if (argumentCount > 4) {
      value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[4], cell), Context.GetWorkbook().GetDateSystem());
      if (!(value is double)) {
        return value;
      }
      type = (double)value;
      // Any nonzero type becomes 1, so only 0 or 1 reaches the helper.
      if (type != 0) {
        type = 1;
      }
    }
    double guess = 0.1;
    if (argumentCount > 5) {
      value = ValueConverter.ConvertToNumber(EvaluateNode((RecordNode)node.Children[5], cell), Context.GetWorkbook().GetDateSystem());
      if (!(value is double)) {
        return value;
      }
      guess = (double)value;
      // A guess of exactly zero is treated as omitted and reset to 0.1.
      if (guess == 0) {
        guess = 0.1;
      }
    }
    // The periods and guess checks run only after every argument has been evaluated, so argument
    // errors are returned in preference to these errors.
    if (periods == 0) {
      return ErrorValue.Number;
    }
    if (guess <= -1) {
      return ErrorValue.Value;
    }
    return FinancialFunctions.ComputeDiscountedCashFlow(periods, payment, presentValue, futureValue, type, guess);
  }
}
