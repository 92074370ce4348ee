/*
 * Provides sort keys for worksheet cells, plus the message texts used for formula errors. A
 * CellSortKey reads its cell's value once, when it is built. To compare two keys, each value is
 * first sorted into a value class (null, boolean, number, date or text); text is parsed in turn as
 * a boolean, a number and a date. Keys in different classes are ordered by the numeric value of
 * their class, and keys in the same class by comparing values of that type. FormulaException holds
 * fixed message strings and maps each FormulaErrorType to a text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

/// <summary>
/// Orders cells for sorting; CompareTo only accepts another CellSortKey, and Equals and GetHashCode
/// identify a key by row and column.
/// </summary>
internal class CellSortKey : IComparable
{
  private int row;
  private int column;
  private object value;
  private bool ignoreCase;
  private Worksheet2 sheet;

  /// <summary>
  /// Stores whatever GetValue returns at this moment, and the key never rereads the cell. A missing
  /// cell gives a null value, which sorts in the Null class.
  /// </summary>
  internal CellSortKey(Worksheet2 sheet, int row, int column, bool ignoreCase)
  {
    this.row = row;
    this.column = column;
    var cell = sheet.CellAt(row, column);
    if (cell != null)
    {
      value = cell.GetValue();
    }
    else
    {
      value = null;
    }
    this.ignoreCase = ignoreCase;
    this.sheet = sheet;
  }

  internal int Row
  {
    get
    {
      return row;
    }
    // Changing Row or Column changes GetHashCode, so a key must not be moved while it sits in a
    // hashed collection.
    set
    {
      row = value;
    }
  }

  internal int Column
  {
    get
    {
      return column;
    }
    set
    {
      column = value;
    }
  }

  internal object Value
  {
    get
    {
      return value;
    }
  }

  internal bool IgnoreCase
  {
    get
    {
      return ignoreCase;
    }
  }

  public int CompareTo(object obj)
  {
    int result;
    // A null argument returns -1, which puts this key before a null entry.
    if (obj == null)
    {
      return -1;
    }
    if (!(obj is CellSortKey))
    {
      throw new ArgumentException(FormulaException.VariableNotSupported, FormulaException.VariableNotSupported);
    }
    var thisValue = value;
    var other = (CellSortKey)obj;
    var otherValue = other.Value;
    // Both values are classified with this key's row and column; GetValueType does not use those
    // two arguments, so this makes no difference.
    var thisType = this.GetValueType(row, column, thisValue);
    var otherType = this.GetValueType(row, column, otherValue);
    // Keys in different classes are ordered only by the difference of their enum values, and their
    // contents are never compared.
    if (thisType != otherType)
    {
      return (int)thisType - (int)otherType;
    }
    switch (thisType)
    {
      case CellValueType.Null:
        result = 0;
        break;
      case CellValueType.String:
        if (ignoreCase && other.IgnoreCase)
        {
          result = Convert.ToString(thisValue).CompareTo(otherValue.ToString());
        }
        else
        {
          result = Convert.ToString(thisValue).ToLower().CompareTo(otherValue.ToString().ToLower());
        }
        break;
      // Int32 values are classed as Double, so an integer 3 and a double 2.5 compare numerically:
      // 3 sorts after 2.5.
      case CellValueType.Double:
        {
          double number = Convert.ToDouble(thisValue);
          result = number.CompareTo(Convert.ToDouble(otherValue));
          break;
        }
      case CellValueType.DateTime:
        {
          var date = Convert.ToDateTime(thisValue);
          result = date.CompareTo(Convert.ToDateTime(otherValue));
          break;
        }
      case CellValueType.Boolean:
        {
          var flag = Convert.ToBoolean(thisValue);
          result = flag.CompareTo(Convert.ToBoolean(otherValue));
          break;
        }
      default:
        result = 0;
        break;
    }
    return result;
  }

  public override bool Equals(object obj)
  {
    if (obj == null)
    {
      return false;
    }
    // Requires the exact same runtime type, so an instance of a subclass never equals a
    // CellSortKey.
    if (!obj.GetType().Equals(this.GetType()))
    {
      return false;
    }
    var other = (CellSortKey)obj;
    // Equality also needs equal values, but the hash code uses only row and column; equal keys
    // therefore always share a hash code.
    if (row.Equals(other.Row) && (column.Equals(other.Column) && object.Equals(value, other.Value)))
    {
      return true;
    }
    return false;
  }

  public override int GetHashCode()
  {
    return CellKey.Pack(row, column).GetHashCode();
  }

  public override string ToString()
  {
    if (value == null)
    {
      return "";
    }
    return value.ToString();
  }

  private CellValueType GetValueType(int row, int column, object cellValue)
  {
    if (cellValue == null)
    {
      return CellValueType.Null;
    }
    // An empty string counts as Null, so blank text cells sort together with missing cells.
    if (cellValue.Equals((object)""))
    {
      return CellValueType.Null;
    }
    // Any type code not tested below, such as Decimal or Int64, falls through to the Null class.
    var typeCode = Type.GetTypeCode(cellValue.GetType());
    if (typeCode == TypeCode.Boolean)
    {
      return CellValueType.Boolean;
    }
    if (typeCode == TypeCode.Int32)
    {
      return CellValueType.Double;
    }
    switch (typeCode)
    {
      case TypeCode.Double:
        return CellValueType.Double;
      case TypeCode.DateTime:
        return CellValueType.DateTime;
      case TypeCode.String:
        {
          // Text that parses as a boolean, number or date is classed by the parsed type, so a
          // string "12" sorts among the numbers.
          var parsed = this.ParseValue(cellValue.ToString());
          if (Type.GetTypeCode(parsed.GetType()) != TypeCode.String)
          {
            return this.GetValueType(row, column, parsed);
          }
          return CellValueType.String;
        }
    }
    return CellValueType.Null;
  }

  /// <summary>
  /// Tries the parsers in a fixed order and returns the first result that is not null; text that
  /// none of them accepts is returned unchanged, which keeps it in the String class.
  /// </summary>
  private object ParseValue(string text)
  {
    var parsed = this.ParseBoolean(text);
    if (parsed != null)
    {
      return parsed;
    }
    parsed = this.ParseDouble(text);
    if (parsed != null)
    {
      return parsed;
    }
    parsed = this.ParseDateTime(text);
    if (parsed != null)
    {
      return parsed;
    }
    return text;
  }

  private object ParseBoolean(string text)
  {
    var length = text.Length;
    // Only texts of length 4 or 5 are checked against the two keywords; any other length is not a
    // boolean.
    if (length != 4 && length != 5)
    {
      return null;
    }
    if (text.ToLower() == HeaderClickEventHandler.b("", 9))
    {
      return true;
    }
    if (text.ToLower() == HeaderClickEventHandler.b("", 9))
    {
      return false;
    }
    return null;
  }

  private object ParseDouble(string text)
  {
    // The IsNumeric check runs before double.Parse and rejects most text without the cost of an
    // exception; a parse failure still returns null.
    if (!IsNumeric(text))
    {
      return null;
    }
    try
    {
      double number = double.Parse(text);
      return number;
    }
    catch
    {
    }
    return null;
  }

  private object ParseDateTime(string text)
  {
    // Text must match this pattern before DateTime.Parse is tried, which uses the current culture;
    // a failed parse gives null.
    var pattern = HeaderClickEventHandler.b("", 10);
    if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
    {
      return null;
    }
    try
    {
      var date = DateTime.Parse(text);
      return date;
    }
    catch
    {
    }
    return null;
  }

  internal static bool IsNumeric(string text)
  {
    if (text == null || text == "")
    {
      return false;
    }
    // Surrounding whitespace is ignored, so a string of only spaces is not numeric.
    text = text.Trim();
    if (text.Length == 0)
    {
      return false;
    }
    var decimalCount = 0;
    var signCount = 0;
    // Only the first character of the culture's decimal separator is used; '.' is accepted as a
    // separator in every culture.
    var decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
    for (var index = 0; index < text.Length; index++)
    {
      var current = text[index];
      if (current >= '0' && current <= '9')
      {
        continue;
      }
      // At most one decimal separator is allowed, and a lone separator is rejected.
      if (current == decimalSeparator || current == '.')
      {
        decimalCount++;
        if (decimalCount > 1)
        {
          return false;
        }
        if (text.Length == 1)
        {
          return false;
        }
        continue;
      }
      if (current == '+' || current == '-')
      {
        // A leading sign is allowed only at position 0; the sign after an exponent is stepped over
        // below and never reaches this check.
        if (index != 0)
        {
          return false;
        }
        if (text.Length == 1)
        {
          return false;
        }
        continue;
      }
      // Only an uppercase 'E' is allowed, not at the start, and it must be followed by a sign and
      // at least one more character. For example, in "1.5E+3" the 'E' sits at index 3, which is
      // not above 6 - 3, so the check passes; '+' is skipped and '3' is a digit, so the text is
      // numeric.
      if (current == 'E')
      {
        if (text.Length == 1)
        {
          return false;
        }
        if (index == 0)
        {
          return false;
        }
        if (index > text.Length - 3)
        {
          return false;
        }
        if (text[index + 1] != '+' && text[index + 1] != '-')
        {
          return false;
        }
        signCount++;
        if (signCount > 1)
        {
          return false;
        }
        index++;
        continue;
      }
      // Any other character must be the first character of the group separator. With an en-US
      // culture, "1,000" counts as numeric.
      if (current != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
      {
        return false;
      }
    }
    return true;
  }
}

/// <summary>
/// Message constants and a mapping from FormulaErrorType to text for formula errors.
/// </summary>
internal class FormulaException
{
  public const string VariableNotSupported = "Variable not supported.";
  public const string ArrayNotSupported = "Array not supported.";
  public const string FunctionNotSupported = "Function not supported.";
  public const string VariableNotFound = "Variable not found.";
  public const string ArrayNotFound = "Array not found.";
  public const string FunctionNotFound = "Function not found.";
  public const string NotEnoughParameters = "Not enough parameters.";
  public const string WrongParameterNumber = "Wrong parameter's number.";
  public const string WrongParameterType = "Wrong parameter's type.";
  public const string WrongNumberValue = "Wrong number value.";
  public const string WrongVariableReference = "Wrong variable reference.";
  public const string DivideByZero = "Divide by zero.";

  private FormulaErrorType errorType;
  private string message;

  public FormulaException(FormulaErrorType errorType, string message)
  {
    this.errorType = errorType;
    this.message = message;
  }

  public FormulaException(FormulaErrorType errorType, string message, Exception innerException)
  {
    this.errorType = errorType;
    this.message = message;
  }

  public FormulaErrorType ErrorType
  {
    get
    {
      return errorType;
    }
  }

  public string Message
  {
    get
    {
      return message;
    }
  }

  /// <summary>
  /// Error types with no case of their own get the same text as the default branch.
  /// </summary>
  public static string GetMessage(FormulaErrorType errorType)
  {
    string text;
    switch (errorType)
    {
      case FormulaErrorType.General:
        text = "General error.";
        break;
      case FormulaErrorType.Zero:
        text = "Divide by zero.";
        break;
      case FormulaErrorType.Unknown:
        text = "Unknown";
        break;
      case FormulaErrorType.Name:
        text = "Name not found.";
        break;
      case FormulaErrorType.Name1:
        text = HeaderClickEventHandler.b("", 3);
        break;
      case FormulaErrorType.IsNull:
        text = HeaderClickEventHandler.b("", 3);
        break;
      case FormulaErrorType.ErrNum:
        text = "Number is too large or small.";
        break;
      case FormulaErrorType.ErrRef:
        text = HeaderClickEventHandler.b("", 3);
        break;
      case FormulaErrorType.CellValue:
        text = "Invalid value type.";
        break;
      case FormulaErrorType.CircleRef:
        text = HeaderClickEventHandler.b("", 3);
        break;
      default:
        text = HeaderClickEventHandler.b("", 3);
        break;
    }
    return text;
  }
}
