/*
 * Four aggregate routines scan a list of evaluated arguments and keep a running maximum or minimum
 * as a double, returning 0.0 when nothing was counted. Each routine checks the argument count,
 * evaluates every argument through ឫ with the same context, and returns at once if a value is a
 * bfg. A `first` flag tells whether any number has been accepted yet, so the first accepted number
 * replaces the 0.0 starting value rather than being compared with it. CalculateMax and
 * CalculateMin count only doubles inside arrays, and count booleans only for certain tokens.
 * CalculateMaxA and CalculateMinA convert every non-null value through bbc.ᜀ before comparing it.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
  /// <summary>
  /// Direct arguments are handled by type: doubles count as themselves, DateTime values are turned
  /// into doubles by bpo.ᜀ, and booleans count as 1.0 or 0.0 only for some token kinds. Other
  /// strings are ignored unless their first token byte is 23.
  /// </summary>
  private object CalculateMax(wt arguments, abs context)
  {
    double result;
    bool first;
    double number;
    if (arguments.ᜃ() == null || arguments.ᜃ().Count == 0 || arguments.ᜃ().Count > 30)
      throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 9) + context.kch().ous().ᜮ() + RecordTableEnumerator.b("", 9) + context.ᝀ());
    result = 0.0d;
    first = true;
    for (int index = 0; index < arguments.ᜃ().Count; index++)
    {
      wt argument = (wt)arguments.ᜃ()[index];
      // A null evaluation is skipped, so it neither counts as a number nor clears `first`.
      object value = ឫ(argument, context);
      if (value == null)
        continue;
      // The first bfg found ends the whole scan, even if a larger number was already seen.
      if (value is bfg)
        return value;
      if (value is Array)
      {
        Array rows = (Array)value;
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
          // The array is read as a set of row arrays, and each row is cast to Array; null rows are
          // skipped.
          Array row = (Array)rows.GetValue(rowIndex);
          if (row == null)
            continue;
          for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
          {
            object item = row.GetValue(columnIndex);
            // Inside arrays only boxed doubles count, so booleans, strings and DateTime cells
            // there are ignored.
            if (item == null || !(item is double))
              continue;
            number = (double)item;
            if (first)
            {
              result = number;
              first = false;
            }
            else if (number > result)
            {
              result = number;
            }
          }
        }
        continue;
      }
      switch (Type.GetTypeCode(value.GetType()))
      {
        case TypeCode.Boolean:
          if (argument.ᜁ() == null)
            break;
          byte token = argument.ᜁ()[0];
          // Booleans count only when the argument's first token byte is 9 to 14, 29, 33 or 34;
          // otherwise they are skipped like text.
          if ((token < 9 || token > 14) && token != 29 && token != 33 && token != 34)
            break;
          if ((bool)value)
          {
            // True counts as 1.0. For example, with result 0.5, true raises it to 1.0; with result
            // 3.0 it stays 3.0. When `first` is still set, true replaces the 0.0 start.
            if (result < 1.0d || first)
              result = 1.0d;
          }
          else if (result < 0.0d)
          {
            result = 0.0d;
          }
          // A counted false needs no replacement when it comes first, because result is still 0.0.
          // Either way `first` is then cleared.
          first = false;
          break;

        case TypeCode.Double:
          number = (double)value;
          if (first)
          {
            result = number;
            first = false;
          }
          else if (number > result)
          {
            result = number;
          }
          break;

        case TypeCode.DateTime:
          // The DateTime is converted to a double through bpo.ᜀ with the setting from
          // mpo.ᜧ().mcx(), then compared like any other number.
          number = (double)bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
          if (first)
          {
            result = number;
            first = false;
          }
          else if (number > result)
          {
            result = number;
          }
          break;

        case TypeCode.String:
          // A string whose first token byte is 23 returns bfg.ᜈ; any other string argument is
          // ignored.
          if (argument.ᜁ() != null && argument.ᜁ()[0] == 23)
            return bfg.ᜈ;
          break;
      }
    }
    // If every value was skipped, 0.0 is returned.
    if (first)
      return 0.0d;
    return result;
  }

  /// <summary>
  /// Mirrors CalculateMax, but keeps the smallest value.
  /// </summary>
  private object CalculateMin(wt arguments, abs context)
  {
    double result;
    bool first;
    double number;
    if (arguments.ᜃ() == null || arguments.ᜃ().Count == 0 || arguments.ᜃ().Count > 30)
      throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 13) + context.kch().ous().ᜮ() + RecordTableEnumerator.b("", 13) + context.ᝀ());
    result = 0.0d;
    first = true;
    for (int index = 0; index < arguments.ᜃ().Count; index++)
    {
      wt argument = (wt)arguments.ᜃ()[index];
      object value = ឫ(argument, context);
      if (value == null)
        continue;
      if (value is bfg)
        return value;
      if (value is Array)
      {
        Array rows = (Array)value;
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
          Array row = (Array)rows.GetValue(rowIndex);
          if (row == null)
            continue;
          for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
          {
            object item = row.GetValue(columnIndex);
            if (item == null || !(item is double))
              continue;
            number = (double)item;
            if (first)
            {
              result = number;
              first = false;
            }
            else if (number < result)
            {
              result = number;
            }
          }
        }
        continue;
      }
      switch (Type.GetTypeCode(value.GetType()))
      {
        case TypeCode.Boolean:
          if (argument.ᜁ() == null)
            break;
          byte token = argument.ᜁ()[0];
          if ((token < 9 || token > 14) && token != 29 && token != 33 && token != 34)
            break;
          if ((bool)value)
          {
            // True counts as 1.0 here too. For example, with result 4.0, true lowers it to 1.0; a
            // counted false lowers a positive result to 0.0.
            if (result > 1.0d || first)
              result = 1.0d;
          }
          else if (result > 0.0d)
          {
            result = 0.0d;
          }
          first = false;
          break;

        case TypeCode.Double:
          number = (double)value;
          if (first)
          {
            result = number;
            first = false;
          }
          else if (number < result)
          {
            result = number;
          }
          break;

        case TypeCode.DateTime:
          number = (double)bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
          if (first)
          {
            result = number;
            first = false;
          }
          else if (number < result)
          {
            result = number;
          }
          break;

        case TypeCode.String:
          if (argument.ᜁ() != null && argument.ᜁ()[0] == 23)
            return bfg.ᜈ;
          break;
      }
    }
    if (first)
      return 0.0d;
    return result;
  }

  /// <summary>
  /// Unlike CalculateMax, array cells and direct values of any type are passed through bbc.ᜀ, so
  /// text and booleans can take part once converted.
  /// </summary>
  private object CalculateMaxA(wt arguments, abs context)
  {
    double result;
    bool first;
    double number;
    if (arguments.ᜃ() == null || arguments.ᜃ().Count == 0 || arguments.ᜃ().Count > 30)
      throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 10) + context.kch().ous().ᜮ() + RecordTableEnumerator.b("", 10) + context.ᝀ());
    result = 0.0d;
    first = true;
    for (int index = 0; index < arguments.ᜃ().Count; index++)
    {
      wt argument = (wt)arguments.ᜃ()[index];
      object value = ឫ(argument, context);
      if (value == null)
        continue;
      if (value is bfg)
        return value;
      if (value is Array)
      {
        Array rows = (Array)value;
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
          Array row = (Array)rows.GetValue(rowIndex);
          if (row == null)
            continue;
          for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
          {
            object item = row.GetValue(columnIndex);
            if (item == null)
              continue;
            // The conversion must yield either a bfg, which is returned at once, or a boxed
            // double. Any other result would make the cast below throw InvalidCastException.
            item = bbc.ᜀ(item, mpo.ᜧ().mcx());
            if (item is bfg)
              return item;
            number = (double)item;
            if (first)
            {
              result = number;
              first = false;
            }
            else if (number > result)
            {
              result = number;
            }
          }
        }
        continue;
      }
      // Direct values go through the same conversion as array cells, so a single argument such as
      // true is compared as whatever double bbc.ᜀ returns.
      value = bbc.ᜀ(value, mpo.ᜧ().mcx());
      if (value is bfg)
        return value;
      number = (double)value;
      if (first)
      {
        result = number;
        first = false;
      }
      else if (number > result)
      {
        result = number;
      }
    }
    if (first)
      return 0.0d;
    return result;
  }

  /// <summary>
  /// Mirrors CalculateMaxA, with the comparison reversed to keep the smallest converted value.
  /// </summary>
  private object CalculateMinA(wt arguments, abs context)
  {
    double result;
    bool first;
    double number;
    if (arguments.ᜃ() == null || arguments.ᜃ().Count == 0 || arguments.ᜃ().Count > 30)
      throw new xl(bse.ᜅ, RecordTableEnumerator.b("", 17) + context.kch().ous().ᜮ() + RecordTableEnumerator.b("", 17) + context.ᝀ());
    result = 0.0d;
    first = true;
    for (int index = 0; index < arguments.ᜃ().Count; index++)
    {
      wt argument = (wt)arguments.ᜃ()[index];
      object value = ឫ(argument, context);
      if (value == null)
        continue;
      if (value is bfg)
        return value;
      if (value is Array)
      {
        Array rows = (Array)value;
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
          Array row = (Array)rows.GetValue(rowIndex);
          if (row == null)
            continue;
          for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
          {
            object item = row.GetValue(columnIndex);
            if (item == null)
              continue;
            item = bbc.ᜀ(item, mpo.ᜧ().mcx());
            if (item is bfg)
              return item;
            number = (double)item;
            if (first)
            {
              result = number;
              first = false;
            }
            else if (number < result)
            {
              result = number;
            }
          }
        }
        continue;
      }
      value = bbc.ᜀ(value, mpo.ᜧ().mcx());
      if (value is bfg)
        return value;
      number = (double)value;
      if (first)
      {
        result = number;
        first = false;
      }
      else if (number < result)
      {
        result = number;
      }
    }
    // With no counted values, 0.0 is returned rather than an empty or sentinel value.
    if (first)
      return 0.0d;
    return result;
  }
}
