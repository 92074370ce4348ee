/*
 * Evaluates a set of built-in spreadsheet functions. Each method takes a function node and the
 * cell it belongs to, evaluates the child argument nodes through this.Evaluate, and coerces the
 * results: booleans become 1/0, DateTime values become serial numbers under the context's
 * date-system option, and arrays are walked as rows of elements. A FormulaError met in an argument
 * is usually returned at once instead of a value. The conditional aggregates split each criterion
 * into an operator and an operand, then hand off to ConditionalFunctions with a mode of 0, 1 or 2
 * tied to the SUMIF, AVERAGEIF and COUNTIF names. Some methods throw FormulaException, naming the
 * sheet and cell address, when the argument count is out of range.
 */
using System;
using System.Collections;
using System.Text;

#nullable disable
internal partial class FormulaEvaluator
{
  /// <summary>
  /// Turns every argument into a jagged matrix of doubles and merges them with
  /// ArrayHelper2.Combine. With exactly one argument it instead returns the sum of the doubles in
  /// an array argument, or the argument's value unchanged.
  /// </summary>
  private object EvaluateArgumentArray(FormulaNode node, Cell cell)
  {
    // One slot per argument; each slot holds that argument's rows of doubles.
    double[][][] values = new double[node.GetChildren().Count][][];
    for (int index1 = 0; index1 < node.GetChildren().Count; ++index1)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index1];
      object obj = this.Evaluate(child, cell);
      // This branch returns on the first pass, so with one argument values is never filled or
      // combined.
      if (node.GetChildren().Count == 1)
      {
        if (obj is Array)
        {
          Array array = (Array) obj;
          double num = 0.0;
          // Only double elements are summed; strings, booleans and nulls are skipped. Example:
          // {{1,2},{3,"x"}} gives 1+2+3 = 6.
          for (int index2 = 0; index2 < array.Length; ++index2)
          {
            // Arrays are treated as jagged rows; an element of a flat array counts as a row of one.
            Array array3 = array.GetValue(index2) as Array ?? new object[] { array.GetValue(index2) };
            for (int index3 = 0; index3 < array3.Length; ++index3)
            {
              if (array3.GetValue(index3) is double)
                num += (double) array3.GetValue(index3);
            }
          }
          return (object) num;
        }
        return obj;
      }
      // Multi-argument path: each argument must become a matrix of doubles, or the whole call ends
      // with an error.
      if (obj is Array)
      {
        Array array1 = (Array) obj;
        // The first element decides the shape: if it is itself an array, the argument is read as
        // jagged rows; otherwise the whole array is taken as a single row.
        object obj1 = array1.GetValue(0);
        if (obj1 is Array)
        {
          Array array2 = (Array) obj1;
          // One double row is made for each outer element of the argument.
          values[index1] = new double[array1.Length][];
          for (int index2 = 0; index2 < array1.Length; ++index2)
          {
            // The row is allocated before array2 is moved to the current row, so its width is
            // taken from the preceding row (from row 0 itself when index2 is 0).
            values[index1][index2] = new double[array2.Length];
            array2 = (Array) array1.GetValue(index2);
            for (int index3 = 0; index3 < array2.Length; ++index3)
            {
              object obj2 = array2.GetValue(index3);
              // Empty elements count as 0.
              if (obj2 == null)
              {
                values[index1][index2][index3] = 0.0;
              }
              else
              {
                // An error anywhere in the matrix ends evaluation of all arguments and becomes the
                // result.
                if (obj2 is FormulaError)
                  return obj2;
                // Booleans map to 1/0, dates to serial numbers, and doubles pass through; any
                // other type, such as a string, becomes 0.
                switch (Type.GetTypeCode(obj2.GetType()))
                {
                  case TypeCode.Boolean:
                    values[index1][index2][index3] = (bool) obj2 ? 1.0 : 0.0;
                    break;
                  case TypeCode.DateTime:
                    values[index1][index2][index3] = DateConverter.ToSerial((DateTime) obj2, this.Context.Options().IsDate1904());
                    break;
                  case TypeCode.Double:
                    values[index1][index2][index3] = (double) obj2;
                    break;
                  default:
                    values[index1][index2][index3] = 0.0;
                    break;
                }
              }
            }
          }
        }
        else
        {
          // A flat array is used directly as the single row; the cast only succeeds when the
          // runtime array is a double[].
          values[index1] = new double[1][];
          values[index1][0] = (double[]) (object) array1;
        }
      }
      else
      {
        // A scalar argument must be a double, and it becomes a 1x1 matrix; other scalar types give
        // #VALUE!.
        if (obj is FormulaError)
          return obj;
        if (!(obj is double))
          return (object) FormulaError.Value;
        values[index1] = new double[1][]
        {
          new double[1]{ (double) obj }
        };
      }
    }
    // Every argument must have as many rows as the first. Example: a 2-row argument next to a
    // 3-row argument gives #VALUE!.
    int length1 = -1;
    for (int index = 0; index < values.Length; ++index)
    {
      double[][] row = values[index];
      if (index == 0)
        length1 = row.Length;
      else if (row.Length != length1)
        return (object) FormulaError.Value;
    }
    // With zero arguments values is empty, and this empty array goes to Combine.
    return (object) ArrayHelper2.Combine(values);
  }

  /// <summary>
  /// Resolves the first two arguments to double vectors through ResolveVector and passes them to
  /// DistributionFunctions.BuildCumulativeCountTable.
  /// </summary>
  private object EvaluateCorrelation2(FormulaNode node, Cell cell)
  {
    FormulaNode first = (FormulaNode) node.GetChildren()[0];
    double[] numArray1 = this.ResolveVector(first, cell);
    // A null vector stops evaluation with a null result, and the second argument is then never
    // resolved.
    if (numArray1 == null)
      return (object) null;
    FormulaNode second = (FormulaNode) node.GetChildren()[1];
    double[] numArray2 = this.ResolveVector(second, cell);
    if (numArray2 == null)
      return (object) null;
    bool flag = false;
    // The callee's table is wrapped for return by ValueConverter.ToResult.
    return (object) ValueConverter.ToResult(DistributionFunctions.BuildCumulativeCountTable(numArray1, numArray2, out flag));
  }

  /// <summary>
  /// Multiplies every number into one running product and returns the count-th root of it. Example:
  /// 2 and 8 give product 16 and count 2, so the result is 16^(1/2) = 4.
  /// </summary>
  private object EvaluateGeometricMean(FormulaNode node, Cell cell)
  {
    double product = 1.0;
    int count = 0;
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object obj = this.Evaluate(child, cell);
      if (obj is Array)
      {
        ArrayList list = new ArrayList();
        // Array arguments are flattened into list by CollectNumbers; an error it reports is
        // returned.
        object result = ValueConverter.CollectNumbers((object) list, obj, cell, false, false, false, false, this.Context.Options().IsDate1904(), false);
        if (result is FormulaError)
          return result;
        for (int index1 = 0; index1 < list.Count; ++index1)
        {
          // Any negative number in an array gives #NUM!. A zero in an array does not return early;
          // it drives the product to 0.
          if ((double) list[index1] < 0.0)
            return (object) FormulaError.Num;
          product *= (double) list[index1];
        }
        // Counted after the loop, so every number taken from the array adds to the root's degree.
        count += list.Count;
      }
      else
      {
        // An empty scalar argument is read as 0.0, which the check below turns into a result of 0.
        object obj1 = obj != null ? ValueConverter.ToNumber(this.Context, obj, false) : (object) 0.0;
        if (obj1 is FormulaError)
          return obj1;
        double value = (double) obj1;
        // A zero scalar returns 0 at once, and any arguments after it are never evaluated.
        if (value == 0.0)
          return (object) 0.0;
        // Written as !(value >= 0) so that negative numbers and NaN both give #NUM!.
        if (!(value >= 0.0))
          return (object) FormulaError.Num;
        product *= value;
        ++count;
      }
    }
    // No numbers at all gives #NUM!, which also keeps 1.0 / count from dividing by zero.
    if (count == 0)
      return (object) FormulaError.Num;
    return (object) Math.Pow(product, 1.0 / (double) count);
  }

  /// <summary>
  /// Converts the first argument to a target x, pairs the second and third arguments into two
  /// double arrays, and passes all three to DistributionFunctions.PredictLinearRegression.
  /// </summary>
  private object EvaluateLinearInterpolation(FormulaNode node, Cell cell)
  {
    // A blank x is taken as 0; an error from the conversion is returned.
    object obj2 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[0], cell), this.Context.Options().IsDate1904());
    if (obj2 == null)
      obj2 = (object) 0.0;
    else if (obj2 is FormulaError)
      return obj2;
    object d = this.Evaluate((FormulaNode) node.GetChildren()[1], cell);
    object obj3 = this.Evaluate((FormulaNode) node.GetChildren()[2], cell);
    // GetValuePairs either returns an error or an object[] holding the two double arrays, which
    // are read below as known-y and known-x in that order.
    object obj4 = ValueConverter.GetValuePairs(d, obj3, this.Context.Options());
    if (obj4 is FormulaError)
      return obj4;
    object[] objArray = (object[]) obj4;
    return (object) DistributionFunctions.PredictLinearRegression((double) obj2, (double[]) objArray[0], (double[]) objArray[1]);
  }

  /// <summary>
  /// Computes the sample standard deviation in one pass, keeping a running sum and sum of squares.
  /// Only scalar doubles and the double elements of array rows are counted; strings, booleans and
  /// blanks are ignored.
  /// </summary>
  private object EvaluateSampleStandardDeviation(FormulaNode node, Cell cell)
  {
    double sumOfSquares = 0.0;
    double sum = 0.0;
    int count = 0;
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object obj = this.Evaluate(child, cell);
      if (obj is FormulaError)
        return obj;
      // Scalars that are neither doubles nor arrays are skipped without error.
      if (obj is double)
      {
        double value = (double) obj;
        sum += value;
        sumOfSquares += value * value;
        ++count;
      }
      else if (obj is Array)
      {
        // Only elements that are themselves arrays (rows) are walked; a non-array element of the
        // outer array adds nothing.
        foreach (object row in (Array) obj)
        {
          if (row is Array)
          {
            foreach (object obj1 in (Array) row)
            {
              if (obj1 is double)
              {
                double value = (double) obj1;
                sum += value;
                sumOfSquares += value * value;
                ++count;
              }
            }
          }
        }
      }
    }
    // The sample formula divides by n-1, so fewer than two numbers gives #DIV/0!.
    if (count < 2)
      return (object) FormulaError.DivisionByZero;
    // Uses sqrt((n*Σx² - (Σx)²) / (n(n-1))). Example: 2, 4, 6 give n=3, Σx=12, Σx²=56, so
    // (168-144)/6 = 4 and the result is 2.
    return (object) Math.Sqrt(((double) count * sumOfSquares - sum * sum) / ((double) count * (double) (count - 1)));
  }

  /// <summary>
  /// Computes the population standard deviation with the same single-pass sums as the sample
  /// version, but divides by n² instead of n(n-1).
  /// </summary>
  private object EvaluatePopulationStandardDeviation(FormulaNode node, Cell cell)
  {
    double sumOfSquares = 0.0;
    double sum = 0.0;
    int count = 0;
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object obj = this.Evaluate(child, cell);
      if (obj is FormulaError)
        return obj;
      if (obj is double)
      {
        double value = (double) obj;
        sum += value;
        sumOfSquares += value * value;
        ++count;
      }
      else if (obj is Array)
      {
        foreach (object row in (Array) obj)
        {
          if (row is Array)
          {
            foreach (object obj1 in (Array) row)
            {
              if (obj1 is double)
              {
                double value = (double) obj1;
                sum += value;
                sumOfSquares += value * value;
                ++count;
              }
            }
          }
        }
      }
    }
    // One number is enough here: it gives a deviation of 0. No numbers give #DIV/0!.
    if (count < 1)
      return (object) FormulaError.DivisionByZero;
    // count * count is formed in double, so large counts do not overflow.
    return (object) Math.Sqrt(((double) count * sumOfSquares - sum * sum) / ((double) count * (double) count));
  }

  /// <summary>
  /// Adds the numeric value of every non-blank argument. The first error, whether it comes from
  /// evaluation or from conversion, is returned.
  /// </summary>
  private object EvaluateSum(FormulaNode node, Cell cell)
  {
    double sum = 0.0;
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object d = this.Evaluate(child, cell);
      // Blank arguments add nothing.
      if (d != null)
      {
        if (d is FormulaError)
          return d;
        // flag is passed as the last parameter of ToNumber and decides how that conversion treats
        // the value.
        bool flag = true;
        if (child.GetTokens() != null)
        {
          // Reference arguments, and arguments whose first token is one of the codes listed below,
          // are converted with flag false; all other arguments with tokens, and those without
          // tokens, use true.
          if (child.GetFlags() == FormulaFlags.Reference)
          {
            flag = false;
          }
          else
          {
            switch (child.GetTokens()[0])
            {
              case 11:
              case 23:
              case 29:
              case 33:
              case 34:
                flag = false;
                break;
            }
          }
        }
        // The converted value is cast straight to double, so any non-error result of ToNumber must
        // be a double.
        object obj = ValueConverter.ToNumber(this.Context, d, flag);
        if (obj is FormulaError)
          return obj;
        sum += (double) obj;
      }
    }
    return (object) sum;
  }

  /// <summary>
  /// Evaluates SUMIF, AVERAGEIF and COUNTIF. The first argument is the range the criterion is
  /// tested against, the second is the criterion, and an optional third is the range whose values
  /// are aggregated.
  /// </summary>
  private object EvaluateConditionalAggregate(FormulaNode node, Cell cell)
  {
    // Mode code used for the array-criteria path: SUMIF 0, AVERAGEIF 1, COUNTIF 2; any other name
    // leaves it at 0.
    int num = 0;
    string a = node.GetName();
    if (!(a == "SUMIF"))
    {
      if (!(a == "AVERAGEIF"))
      {
        if (a == "COUNTIF")
          num = 2;
      }
      else
        num = 1;
    }
    else
      num = 0;
    // Array context holds when the cell is a shared-formula master, or else when
    // EvalHelper.IsInArrayContext reports it for a node that has a parent.
    bool flag2 = cell != null && cell.IsSharedFormulaMaster();
    bool flag3 = flag2;
    if (!flag2 && node.GetParent() != null)
      flag3 = EvalHelper.IsInArrayContext(node);
    object d1 = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
    if (d1 is FormulaError)
      return d1;
    // Without a third argument, the values to aggregate come from the criteria range itself.
    object d2 = d1;
    if (node.GetChildren().Count == 3)
    {
      d2 = this.Evaluate((FormulaNode) node.GetChildren()[2], cell);
      if (d2 is FormulaError)
        return d2;
    }
    object[] objArray = new object[1]{ d1 };
    string[] strArray = new string[1];
    object[] obj1 = new object[1];
    // The criterion is evaluated only after both ranges, so an error in a range is reported first.
    object d3 = this.Evaluate((FormulaNode) node.GetChildren()[1], cell);
    // A blank criterion yields 0 without consulting any range.
    if (d3 == null)
      return (object) 0.0;
    // An error criterion is replaced by its error text, so it is matched as a criterion string.
    if (d3 is FormulaError)
      d3 = (object) ErrorCodeConverter.ToErrorText((FormulaError) d3);
    else if (flag3 && d3 is Array)
    {
      // In array context, each criterion element is split into an operator and an operand, held in
      // parallel jagged arrays s and objArray1 with the same shape as the criterion array.
      Array array = (Array) d3;
      string[][] s = new string[array.Length][];
      object[][] objArray1 = new object[array.Length][];
      for (int index1 = 0; index1 < array.Length; ++index1)
      {
        object obj2 = array.GetValue(index1);
        // Null elements leave their row null in both arrays.
        if (obj2 != null)
        {
          if (obj2 is Array)
          {
            Array av = (Array) obj2;
            s[index1] = new string[av.Length];
            objArray1[index1] = new object[av.Length];
            for (int index2 = 0; index2 < av.Length; ++index2)
            {
              object v1 = av.GetValue(index2);
              object v2 = ValueConverter.ToCriterionText(v1);
              if (v2 is FormulaError)
                return v2;
              // SplitCriterion returns the operator at index 0 and the operand at index 1.
              object[] objArray2 = CriteriaComparer.SplitCriterion((string) v2);
              s[index1][index2] = (string) objArray2[0];
              objArray1[index1][index2] = objArray2[1];
            }
          }
          else
          {
            s[index1] = new string[1];
            objArray1[index1] = new object[1];
            object v1 = ValueConverter.ToCriterionText(obj2);
            if (v1 is FormulaError)
              return v1;
            object[] objArray2 = CriteriaComparer.SplitCriterion((string) v1);
            s[index1][0] = (string) objArray2[0];
            objArray1[index1][0] = objArray2[1];
          }
        }
      }
      // Array criteria return here with the mode computed at the top and never reach the name
      // dispatch below.
      return ConditionalFunctions.EvaluateArrayCriteria(this, this.Context.Sheets(), cell, d2, objArray, s, objArray1, num);
    }
    else if (d3 != null && d3 is double)
    {
      // A numeric criterion skips text parsing and becomes an equality test against the number
      // itself.
      strArray[0] = "=";
      obj1[0] = d3;
    }
    else
    {
      // Every other criterion, including an array outside array context, goes through
      // ToCriterionText and is then split into operator and operand.
      object v = ValueConverter.ToCriterionText(d3);
      if (v is FormulaError)
        return v;
      object[] criterion = CriteriaComparer.SplitCriterion((string) v);
      strArray[0] = (string) criterion[0];
      obj1[0] = criterion[1];
    }
    // The name is tested again with the same 0/1/2 mapping; a name outside the three returns null.
    string a1 = node.GetName();
    if (!(a1 == "SUMIF"))
    {
      if (!(a1 == "AVERAGEIF"))
      {
        if (!(a1 == "COUNTIF"))
          return (object) null;
        return ConditionalFunctions.EvaluateCriteria(node, this, this.Context.Sheets(), cell, d2, objArray, strArray, obj1, 2);
      }
      return ConditionalFunctions.EvaluateCriteria(node, this, this.Context.Sheets(), cell, d2, objArray, strArray, obj1, 1);
    }
    return ConditionalFunctions.EvaluateCriteria(node, this, this.Context.Sheets(), cell, d2, objArray, strArray, obj1, 0);
  }

  /// <summary>
  /// Evaluates SUMIFS: the first argument is the sum range, followed by pairs of criteria range and
  /// criterion, all handed to EvaluateCriteria with mode 0.
  /// </summary>
  private object EvaluateSumIfs(FormulaNode node, Cell cell)
  {
    object d1 = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
    if (d1 is FormulaError)
      return d1;
    int index = 1;
    // Integer division drops a trailing unpaired argument. Example: 5 arguments give 2 pairs, at
    // positions 1-2 and 3-4.
    int num = (node.GetChildren().Count - 1) / 2;
    object[] obj1 = new object[num];
    string[] strArray = new string[num];
    object[] obj2 = new object[num];
    for (int index1 = 0; index1 < num; ++index1)
    {
      // Criteria ranges are stored as evaluated, without an error check; only a failed conversion
      // of the criterion to text stops evaluation.
      obj1[index1] = this.Evaluate((FormulaNode) node.GetChildren()[index1 * 2 + index], cell);
      object v = this.Evaluate((FormulaNode) node.GetChildren()[index1 * 2 + index + 1], cell);
      object obj3 = ValueConverter.ToCriterionText(v);
      if (obj3 is FormulaError)
        return obj3;
      object[] objArray = CriteriaComparer.SplitCriterion((string) obj3);
      strArray[index1] = (string) objArray[0];
      obj2[index1] = objArray[1];
    }
    // Each pair's operator and operand sit at the same index as its range in the three parallel
    // arrays.
    return ConditionalFunctions.EvaluateCriteria(node, this, this.Context.Sheets(), cell, d1, obj1, strArray, obj2, 0);
  }

  /// <summary>
  /// Evaluates COUNTIFS: all arguments are pairs of criteria range and criterion, starting at
  /// position 0, and evaluation uses mode 2.
  /// </summary>
  private object EvaluateCountIfs(FormulaNode node, Cell cell)
  {
    int index = 0;
    // Example: 4 arguments give pairs at positions 0-1 and 2-3, and a fifth argument would be
    // ignored.
    int num = node.GetChildren().Count / 2;
    object[] obj1 = new object[num];
    string[] strArray = new string[num];
    object[] obj2 = new object[num];
    for (int index1 = 0; index1 < num; ++index1)
    {
      obj1[index1] = this.Evaluate((FormulaNode) node.GetChildren()[index1 * 2 + index], cell);
      object v = this.Evaluate((FormulaNode) node.GetChildren()[index1 * 2 + index + 1], cell);
      object obj3 = ValueConverter.ToCriterionText(v);
      if (obj3 is FormulaError)
        return obj3;
      object[] objArray = CriteriaComparer.SplitCriterion((string) obj3);
      strArray[index1] = (string) objArray[0];
      obj2[index1] = objArray[1];
    }
    // The first criteria range is also passed as the value range, since counting has no separate
    // range of values.
    return ConditionalFunctions.EvaluateCriteria(node, this, this.Context.Sheets(), cell, obj1[0], obj1, strArray, obj2, 2);
  }

  /// <summary>
  /// Evaluates AVERAGEIFS: the same layout as EvaluateSumIfs, with the first argument as the range
  /// to average and mode 1 for EvaluateCriteria.
  /// </summary>
  private object EvaluateAverageIfs(FormulaNode node, Cell cell)
  {
    object d1 = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
    if (d1 is FormulaError)
      return d1;
    int index = 1;
    // Pairs start at position 1; integer division drops an unpaired last argument.
    int num = (node.GetChildren().Count - 1) / 2;
    object[] obj1 = new object[num];
    string[] strArray = new string[num];
    object[] obj2 = new object[num];
    for (int index1 = 0; index1 < num; ++index1)
    {
      obj1[index1] = this.Evaluate((FormulaNode) node.GetChildren()[index1 * 2 + index], cell);
      object v = this.Evaluate((FormulaNode) node.GetChildren()[index1 * 2 + index + 1], cell);
      object obj3 = ValueConverter.ToCriterionText(v);
      if (obj3 is FormulaError)
        return obj3;
      object[] objArray = CriteriaComparer.SplitCriterion((string) obj3);
      strArray[index1] = (string) objArray[0];
      obj2[index1] = objArray[1];
    }
    return ConditionalFunctions.EvaluateCriteria(node, this, this.Context.Sheets(), cell, d1, obj1, strArray, obj2, 1);
  }

  /// <summary>
  /// Logical negation of a single argument; any other argument count throws FormulaException.
  /// </summary>
  private object EvaluateNot(FormulaNode node, Cell cell)
  {
    if (node.GetChildren() != null && node.GetChildren().Count == 1)
    {
      object obj = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
      // A blank argument counts as false, so the result is true.
      if (obj == null)
        return (object) true;
      if (obj is FormulaError)
        return obj;
      switch (Type.GetTypeCode(obj.GetType()))
      {
        case TypeCode.Boolean:
          return (object) !(bool) obj;
        // A date is true only when its serial number is exactly 0.
        case TypeCode.DateTime:
          if (DateConverter.ToSerial((DateTime) obj, this.Context.Options().IsDate1904()) == 0.0)
            return (object) true;
          return (object) false;
        case TypeCode.Double:
          if ((double) obj == 0.0)
            return (object) true;
          return (object) false;
        // Strings and any other types give #VALUE! instead of being parsed.
        default:
          return (object) FormulaError.Value;
      }
    }
    else
      throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
  }

  /// <summary>
  /// Converts three arguments to doubles and passes them to Distributions.BetaInverse. Any
  /// non-double conversion result, an error included, is returned unchanged.
  /// </summary>
  private object EvaluateBetaInverse(FormulaNode node, Cell cell)
  {
    object d1 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[0], cell), this.Context.Options().IsDate1904());
    if (!(d1 is double))
      return d1;
    double probability = (double) d1;
    // The probability must lie in [0, 1]; the negated test also sends NaN to #NUM!.
    if (!(probability >= 0.0 && probability <= 1.0))
      return (object) FormulaError.Num;
    object d2 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[1], cell), this.Context.Options().IsDate1904());
    if (!(d2 is double))
      return d2;
    double alpha = (double) d2;
    object d3 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[2], cell), this.Context.Options().IsDate1904());
    if (!(d3 is double))
      return d3;
    double beta = (double) d3;
    // A negative third argument gives #NUM!.
    if (beta < 0.0)
      return (object) FormulaError.Num;
    return (object) Distributions.BetaInverse(probability, alpha, beta);
  }

  /// <summary>
  /// Converts three arguments to doubles and passes them to BinomialFunctions.Distribution; the
  /// first must be non-negative and the second positive, or the result is #NUM!.
  /// </summary>
  private object EvaluateBinomialDistribution(FormulaNode node, Cell cell)
  {
    object obj1 = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
    object d1 = ValueConverter.ToDouble(obj1, this.Context.Options().IsDate1904());
    if (!(d1 is double))
      return d1;
    double d2 = (double) d1;
    // Only the sign is checked here; the value is truncated when passed on, so 2.9 is sent as 2.
    if (d2 < 0.0)
      return (object) FormulaError.Num;
    object d3 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[1], cell), this.Context.Options().IsDate1904());
    if (!(d3 is double))
      return d3;
    double num1 = (double) d3;
    if (num1 <= 0.0)
      return (object) FormulaError.Num;
    object obj2 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[2], cell), this.Context.Options().IsDate1904());
    if (!(obj2 is double))
      return obj2;
    double num2 = (double) obj2;
    // The third argument becomes a boolean: any nonzero value is true.
    return (object) BinomialFunctions.Distribution((int) d2, num1, num2 != 0.0);
  }

  /// <summary>
  /// Converts four arguments to doubles and passes them to Distributions.BetaDistribution,
  /// returning the first non-double conversion result unchanged.
  /// </summary>
  private object EvaluateBetaDistribution2(FormulaNode node, Cell cell)
  {
    object obj1 = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
    object d1 = ValueConverter.ToDouble(obj1, this.Context.Options().IsDate1904());
    if (!(d1 is double))
      return d1;
    double d2 = (double) d1;
    object d3 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[1], cell), this.Context.Options().IsDate1904());
    if (!(d3 is double))
      return d3;
    double d4 = (double) d3;
    object d5 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[2], cell), this.Context.Options().IsDate1904());
    if (!(d5 is double))
      return d5;
    double num = (double) d5;
    // Only the third argument is range-checked here: a negative value gives #NUM!.
    if (num < 0.0)
      return (object) FormulaError.Num;
    object d6 = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[3], cell), this.Context.Options().IsDate1904());
    if (!(d6 is double))
      return d6;
    double num2 = (double) d6;
    // The fourth argument is passed as a boolean that is true for any nonzero value.
    return (object) Distributions.BetaDistribution(d2, d4, num, num2 != 0.0);
  }

  /// <summary>
  /// Converts one argument to a double and passes it to Distributions.Fisher; a non-double result
  /// is returned as it is.
  /// </summary>
  private object EvaluateFisher(FormulaNode node, Cell cell)
  {
    object obj = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[0], cell), this.Context.Options().IsDate1904());
    if (!(obj is double))
      return obj;
    return (object) Distributions.Fisher((double) obj);
  }

  /// <summary>
  /// Converts one argument to a double and passes it to Distributions.FisherInverse; a non-double
  /// result is returned as it is.
  /// </summary>
  private object EvaluateFisherInverse(FormulaNode node, Cell cell)
  {
    object obj = ValueConverter.ToDouble(this.Evaluate((FormulaNode) node.GetChildren()[0], cell), this.Context.Options().IsDate1904());
    if (!(obj is double))
      return obj;
    return (object) Distributions.FisherInverse((double) obj);
  }

  /// <summary>
  /// Sums each value divided by (1 + rate)^period, where the rate is the first argument and the
  /// periods count from 1 across the values that are actually used. Example: rate 0.1 with values
  /// 110 and 121 gives 100 + 100 = 200.
  /// </summary>
  private object EvaluateNetPresentValue(FormulaNode node, Cell cell)
  {
    double total = 0.0;
    object d1 = this.Evaluate((FormulaNode) node.GetChildren()[0], cell);
    object d2 = ValueConverter.ToDouble(d1, this.Context.Options().IsDate1904());
    if (d2 is FormulaError)
      return d2;
    double rate = (double) d2;
    // Catches rate ≤ -1 (within double.Epsilon), where the base 1 + rate would be zero or
    // negative, and returns #DIV/0!.
    if (rate + 1.0 < double.Epsilon)
      return (object) FormulaError.DivisionByZero;
    // The period advances only when a value contributes, so skipped items do not shift later
    // discounts.
    int period = 1;
    for (int index1 = 1; index1 < node.GetChildren().Count; ++index1)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index1];
      object d3 = this.Evaluate(child, cell);
      if (d3 != null)
      {
        if (d3 is FormulaError)
          return d3;
        switch (Type.GetTypeCode(d3.GetType()))
        {
          case TypeCode.Object:
            // Array arguments are read as rows of elements; only doubles and dates inside them are
            // discounted, and other types are skipped without using up a period.
            if (d3 is Array)
            {
              Array array1 = (Array) d3;
              for (int index2 = 0; index2 < array1.Length; ++index2)
              {
                // Each outer element is cast to Array, so a flat array of scalars is not accepted
                // here.
                Array array2 = (Array) array1.GetValue(index2);
                for (int index3 = 0; index3 < array2.Length; ++index3)
                {
                  object d4 = array2.GetValue(index3);
                  if (d4 != null)
                  {
                    if (d4 is FormulaError)
                      return d4;
                    switch (Type.GetTypeCode(d4.GetType()))
                    {
                      case TypeCode.Double:
                        double num3 = (double) d4;
                        total += num3 / Math.Pow(1.0 + rate, (double) period);
                        ++period;
                        continue;
                      case TypeCode.DateTime:
                        double num4 = DateConverter.ToSerial((DateTime) d4, this.Context.Options().IsDate1904());
                        total += num4 / Math.Pow(1.0 + rate, (double) period);
                        ++period;
                        continue;
                      default:
                        continue;
                    }
                  }
                }
              }
              continue;
            }
            continue;
          case TypeCode.DateTime:
            double num5 = DateConverter.ToSerial((DateTime) d3, this.Context.Options().IsDate1904());
            total += num5 / Math.Pow(1.0 + rate, (double) period);
            ++period;
            continue;
          // A scalar string must look numeric, or the result is #VALUE!.
          case TypeCode.String:
            if (!StringHelper.IsNumeric((string) d3))
              return (object) FormulaError.Value;
            try
            {
              // double.Parse uses the current culture; a failure here also gives #VALUE!.
              double num3 = double.Parse((string) d3);
              total += num3 / Math.Pow(1.0 + rate, (double) period);
              ++period;
              continue;
            }
            catch
            {
              object obj = (object) FormulaError.Value;
              return obj;
            }
          // Booleans are discounted as 1 or 0.
          case TypeCode.Boolean:
            double num6 = (bool) d3 ? 1.0 : 0.0;
            total += num6 / Math.Pow(1.0 + rate, (double) period);
            ++period;
            continue;
          case TypeCode.Double:
            double num7 = (double) d3;
            total += num7 / Math.Pow(1.0 + rate, (double) period);
            ++period;
            continue;
          default:
            continue;
        }
      }
    }
    return (object) total;
  }

  /// <summary>
  /// Fills five numeric slots by argument position and passes them to
  /// FinanceFunctions.AnnuityPayment.
  /// </summary>
  private object EvaluateBondPrice(FormulaNode node, Cell cell)
  {
    // Slots for missing, blank or non-double arguments (other than strings) stay 0.
    double[] numArray = new double[5];
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object d = this.Evaluate(child, cell);
      if (d != null)
      {
        if (d is FormulaError)
          return d;
        switch (Type.GetTypeCode(d.GetType()))
        {
          // A string argument gives #VALUE!, even if it looks numeric.
          case TypeCode.String:
            return (object) FormulaError.Value;
          case TypeCode.Double:
            numArray[index] = (double) d;
            continue;
          default:
            continue;
        }
      }
    }
    // Arguments are read by position, so a skipped argument leaves its own slot at 0 and does not
    // shift the later ones.
    return (object) FinanceFunctions.AnnuityPayment(numArray[0], numArray[1], numArray[2], numArray[3], numArray[4]);
  }

  /// <summary>
  /// Reads five positional numeric arguments by the same rules as EvaluateBondPrice and passes them
  /// to FinanceFunctions.PeriodicPayment.
  /// </summary>
  private object EvaluateBondYield(FormulaNode node, Cell cell)
  {
    double[] numArray = new double[5];
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object d = this.Evaluate(child, cell);
      if (d != null)
      {
        if (d is FormulaError)
          return d;
        switch (Type.GetTypeCode(d.GetType()))
        {
          case TypeCode.String:
            return (object) FormulaError.Value;
          case TypeCode.Double:
            numArray[index] = (double) d;
            continue;
          default:
            continue;
        }
      }
    }
    // When both of the first two slots are 0, the call is not made and #DIV/0! is returned.
    if (numArray[0] == 0.0 && numArray[1] == 0.0)
      return (object) FormulaError.DivisionByZero;
    return (object) FinanceFunctions.PeriodicPayment(numArray[0], numArray[1], numArray[2], numArray[3], numArray[4]);
  }

  /// <summary>
  /// Reads five positional numeric arguments by the same rules as EvaluateBondPrice and passes them
  /// to FinanceFunctions.PeriodsToReachValue.
  /// </summary>
  private object EvaluateBondDuration(FormulaNode node, Cell cell)
  {
    double[] numArray = new double[5];
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object d = this.Evaluate(child, cell);
      if (d != null)
      {
        if (d is FormulaError)
          return d;
        switch (Type.GetTypeCode(d.GetType()))
        {
          case TypeCode.String:
            return (object) FormulaError.Value;
          case TypeCode.Double:
            numArray[index] = (double) d;
            continue;
          default:
            continue;
        }
      }
    }
    return (object) FinanceFunctions.PeriodsToReachValue(numArray[0], numArray[1], numArray[2], numArray[3], numArray[4]);
  }

  /// <summary>
  /// Counts the numeric values among 1 to 30 arguments, returning the count as a double; other
  /// argument counts throw FormulaException.
  /// </summary>
  private object EvaluateCount(FormulaNode node, Cell cell)
  {
    // The 30-argument ceiling is enforced before any argument is evaluated.
    if (node.GetChildren() != null && node.GetChildren().Count != 0 && node.GetChildren().Count <= 30)
    {
      double num = 0.0;
      for (int index = 0; index < node.GetChildren().Count; ++index)
      {
        FormulaNode child = (FormulaNode) node.GetChildren()[index];
        object d = this.Evaluate(child, cell);
        if (d != null)
        {
          switch (Type.GetTypeCode(d.GetType()))
          {
            case TypeCode.DateTime:
              ++num;
              continue;
            // Strings count only when StringHelper.IsNumeric accepts them.
            case TypeCode.String:
              if (!StringHelper.IsNumeric((string) d))
                continue;
              ++num;
              continue;
            case TypeCode.Boolean:
              ++num;
              continue;
            case TypeCode.Double:
              // A double with no tokens behind it counts as one value.
              if (child.GetTokens() == null || child.GetTokens().Length == 0)
              {
                ++num;
                continue;
              }
              // For children whose first token is one of these codes, the evaluated double is
              // added to the total instead of 1; for example, a value of 3.0 adds 3.
              switch (child.GetTokens()[0])
              {
                case 23:
                case 35:
                case 36:
                case 37:
                case 45:
                case 59:
                case 67:
                case 68:
                case 69:
                case 77:
                case 91:
                case 99:
                case 100:
                case 101:
                case 109:
                case 123:
                  num += (double) d;
                  continue;
                default:
                  ++num;
                  continue;
              }
            // Arrays add the number of numeric entries reported by ArrayHelper.CountNumbers.
            default:
              if (d is Array)
              {
                num += ArrayHelper.CountNumbers(d);
                continue;
              }
              // Errors are skipped, while any other non-null type counts once.
              if (d is FormulaError)
                continue;
              ++num;
              continue;
          }
        }
      }
      return (object) num;
    }
    throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
  }

  /// <summary>
  /// Counts non-blank values among 1 to 30 arguments, with the same token-based rule for doubles as
  /// EvaluateCount but a different code list; other argument counts throw FormulaException.
  /// </summary>
  private object EvaluateCountA(FormulaNode node, Cell cell)
  {
    if (node.GetChildren() != null && node.GetChildren().Count != 0 && node.GetChildren().Count <= 30)
    {
      double num = 0.0;
      for (int index = 0; index < node.GetChildren().Count; ++index)
      {
        FormulaNode child = (FormulaNode) node.GetChildren()[index];
        object d = this.Evaluate(child, cell);
        if (d != null)
        {
          switch (Type.GetTypeCode(d.GetType()))
          {
            case TypeCode.DateTime:
              ++num;
              continue;
            // Every string counts, whether it is numeric or not.
            case TypeCode.String:
              ++num;
              continue;
            case TypeCode.Boolean:
              ++num;
              continue;
            case TypeCode.Double:
              if (child.GetTokens() == null || child.GetTokens().Length == 0)
              {
                ++num;
                continue;
              }
              // For these first-token codes the evaluated double is added to the total instead of
              // 1.
              switch (child.GetTokens()[0])
              {
                case 35:
                case 36:
                case 37:
                case 44:
                case 45:
                case 58:
                case 59:
                case 67:
                case 68:
                case 69:
                case 76:
                case 77:
                case 90:
                case 91:
                case 99:
                case 100:
                case 101:
                case 108:
                case 109:
                case 122:
                case 123:
                  num += (double) d;
                  continue;
                default:
                  ++num;
                  continue;
              }
            // Arrays add ArrayHelper.CountValues; every other type, errors included, is not
            // counted.
            default:
              if (!(d is Array))
                continue;
              num += ArrayHelper.CountValues(d);
              continue;
          }
        }
      }
      return (object) num;
    }
    throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
  }

  /// <summary>
  /// Returns 1.0 or 0.0 for a scalar argument, depending on whether it is blank, and the number of
  /// blank entries for an array.
  /// </summary>
  private object EvaluateIsBlank2(FormulaNode node, Cell cell)
  {
    FormulaNode child = (FormulaNode) node.GetChildren()[0];
    object d = this.Evaluate(child, cell);
    if (d != null)
    {
      // For an array, the count of blank entries from ArrayHelper.CountBlank is returned as a
      // double.
      if (d is Array)
        return (object) (double) ArrayHelper.CountBlank(d);
      // An empty string counts as blank; every other non-null value gives 0.
      if (d is string)
        return (object) (((string) d).Length == 0 ? 1.0 : 0.0);
      return (object) 0.0;
    }
    return (object) 1.0;
  }

  /// <summary>
  /// Joins the text form of every non-blank argument in order, returning the first error met.
  /// </summary>
  private object EvaluateConcatenate2(FormulaNode node, Cell cell)
  {
    StringBuilder stringBuilder = new StringBuilder();
    for (int index = 0; index < node.GetChildren().Count; ++index)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[index];
      object obj = this.Evaluate(child, cell);
      if (obj != null)
      {
        if (obj is FormulaError)
          return obj;
        switch (Type.GetTypeCode(obj.GetType()))
        {
          case TypeCode.Boolean:
            // Booleans are written as TRUE or FALSE.
            if ((bool) obj)
            {
              stringBuilder.Append("TRUE");
              continue;
            }
            stringBuilder.Append("FALSE");
            continue;
          // Dates are written as their serial number, formatted by StringBuilder.Append(double)
          // under the current culture.
          case TypeCode.DateTime:
            stringBuilder.Append(DateConverter.ToSerial((DateTime) obj, this.Context.Options().IsDate1904()));
            continue;
          // Strings and all remaining types are appended through ToString.
          default:
            if (Type.GetTypeCode(obj.GetType()) == TypeCode.String)
            {
              stringBuilder.Append(obj.ToString());
              continue;
            }
            stringBuilder.Append(obj.ToString());
            continue;
        }
      }
    }
    return (object) stringBuilder.ToString();
  }

  /// <summary>
  /// Walks up the parent chain and reports whether any ancestor is named SUMPRODUCT; the node
  /// itself is not checked, and a root node gives false.
  /// </summary>
  private bool HasSumProductAncestor(FormulaNode node)
  {
    FormulaNode parent = node.GetParent();
    bool flag = false;
    for (; parent != null; parent = parent.GetParent())
    {
      if (parent.GetName() == "SUMPRODUCT")
        flag = true;
      // The loop stops at the first match.
      if (flag)
        break;
    }
    return flag;
  }

  /// <summary>
  /// Returns the length of a single array argument, or passes through a number; any other argument
  /// count throws FormulaException.
  /// </summary>
  private object EvaluateArrayLength(FormulaNode node, Cell cell)
  {
    if (node.GetChildren() != null && node.GetChildren().Count == 1)
    {
      FormulaNode child = (FormulaNode) node.GetChildren()[0];
      // The unsigned comparison holds only when the first token is 30 or 31; with more than one
      // token present, the result is 1 without evaluating the child.
      if (child.GetTokens() != null && child.GetTokens().Length > 1 && (uint) (child.GetTokens()[0] - 30) <= 1U)
        return (object) 1.0;
      object d = this.Evaluate(child, cell);
      if (d is FormulaError)
        return d;
      // Array.Length gives the outer length of a jagged array, which is its number of rows.
      if (d is Array)
        return (object) (double) ((Array) d).Length;
      // A blank argument gives #VALUE!; a number is returned as it
      // is.
      if (d != null && Type.GetTypeCode(d.GetType()) == TypeCode.Double)
        return d;
    }
    else
      throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetSheet().GetName() + ":" + cell.GetAddress());
    // Any remaining value, such as a string or a boolean, gives #VALUE!.
    return (object) FormulaError.Value;
  }
}
