/*
 * Picks the display format for a cell range by walking its conditional formats in order and
 * returning a new format built from the first one whose condition holds, or the base format when
 * none holds. Cell-value conditions evaluate their formula tokens against the worksheet and
 * compare the cell's current value with the results. Formula conditions match when the range's
 * formula equals the condition's first formula. Comparisons return int.MinValue as a no-result
 * marker when the cell has no usable value or the types differ, and every Is* helper turns that
 * marker into false. A matched format wraps the base format, then gets fill, font and border
 * overrides.
 */
using MellaRio;
using MellaRio.Core;
using avd = MellaRio.Core.Spreadsheet;

class ConditionalFormatMatcher
{
  /// <summary>
  /// Turns a condition's formula tokens into the object that the cell value is compared against.
  /// </summary>
  private FormulaValueEvaluator formulaEvaluator = new FormulaValueEvaluator();
  /// <summary>
  /// Used only for text-to-text comparisons, so string ordering follows this comparer's rules.
  /// </summary>
  private avd.StringComparer stringComparer = new avd.StringComparer();

  /// <summary>
  /// Returns baseFormat itself when the range has no conditional formats or none of them match.
  /// </summary>
  public CellFormat7 GetFormat(IXLSRange range, CellFormat7 baseFormat)
  {
   CellFormat7 result = null;
   avd.XlsRange xlsRange = range as avd.XlsRange;
   if(xlsRange.HasConditionFormats)
   {
    IConditionalFormats formats = (range as avd.XlsRange).ConditionalFormats;
    int index = 0, count = formats.Count;
    // The loop stops at the first non-null result, so earlier formats win: with three formats
    // where index 1 matches, index 2 is never checked.
    while(index < count && result == null)
    {
     IConditionalFormat condition = formats[index];
     result = MatchCondition(condition, range, baseFormat);
     index++;
    }
   }
   if(result != null)
   {
    return result;
   }
   return baseFormat;
  }

  /// <summary>
  /// Only CellValue and Formula types can match; any other type returns null, so GetFormat moves on
  /// to the next format.
  /// </summary>
  private CellFormat7 MatchCondition(IConditionalFormat condition, IXLSRange range, CellFormat7 baseFormat)
  {
   CellFormat7 result;
   ConditionalFormatType formatType = condition.FormatType;
   switch (formatType)
   {
    case ConditionalFormatType.CellValue:
     result = MatchCellValueCondition(condition, range, baseFormat);
     break;
    case ConditionalFormatType.Formula:
     result = MatchFormulaCondition(condition, range, baseFormat);
     break;
    default:
     result = null;
     break;
   }
   return result;
  }

  private CellFormat7 MatchCellValueCondition(IConditionalFormat condition, IXLSRange range, CellFormat7 baseFormat)
  {
   ConditionalFormatRecord record = condition as ConditionalFormatRecord;
   IWorksheet worksheet = range.Worksheet;
   // Both formulas are evaluated for every operator, but secondValue is read only by Between and
   // NotBetween.
   object firstValue = formulaEvaluator.Evaluate(record.GetFirstFormulaTokens(), worksheet);
   object secondValue = formulaEvaluator.Evaluate(record.GetSecondFormulaTokens(), worksheet);
   bool matches = false;
   ComparisonOperatorType comparison = condition.Operator;
   switch (comparison)
   {
    // None leaves matches false, so such a condition never applies.
    case ComparisonOperatorType.None:
     break;
    case ComparisonOperatorType.Between:
     matches = IsBetween(range, firstValue, secondValue);
     break;
    case ComparisonOperatorType.NotBetween:
     matches = IsNotBetween(range, firstValue, secondValue);
     break;
    case ComparisonOperatorType.Equal:
     matches = IsEqual(range, firstValue);
     break;
    case ComparisonOperatorType.NotEqual:
     matches = IsNotEqual(range, firstValue);
     break;
    case ComparisonOperatorType.Greater:
     matches = IsGreater(range, firstValue);
     break;
    
    case ComparisonOperatorType.Less:
     matches = IsLess(range, firstValue);
     break;
    
    case ComparisonOperatorType.GreaterOrEqual:
     matches = IsGreaterOrEqual(range, firstValue);
     break;
    case ComparisonOperatorType.LessOrEqual:
     matches = IsLessOrEqual(range, firstValue);
     break;
   }
   CellFormat7 result = null;
   if(matches)
   {
    result = CreateFormat(condition, baseFormat);
   }
   return result;
  }

  /// <summary>
  /// Inclusive at both ends: with bounds 1 and 5, cell values 1, 3 and 5 match and 6 does not. A
  /// null bound always fails.
  /// </summary>
  private bool IsBetween(IXLSRange range, object low, object high)
  {
   if(low == null)
   {
    return false;
   }
   if(high == null)
   {
    return false;
   }
   if(!IsGreaterOrEqual(range, low))
   {
    return false;
   }
   return IsLessOrEqual(range, high);
  }

  private bool IsEqual(IXLSRange range, object value)
  {
   if(value == null)
   {
    return false;
   }
   return Compare(range, value) == 0;
  }

  private bool IsGreater(IXLSRange range, object value)
  {
   if(value == null)
   {
    return false;
   }
   return Compare(range, value) > 0;
  }


  private bool IsGreaterOrEqual(IXLSRange range, object value)
  {
   if(value == null)
   {
    return false;
   }
   return Compare(range, value) >= 0;
  }
  private bool IsLess(IXLSRange range, object value)
  {
   if(value == null)
   {
    return false;
   }
   // The explicit marker check is needed here because int.MinValue is negative and would otherwise
   // read as "less".
   int comparison = Compare(range, value);
   if(comparison == int.MinValue)
   {
    return false;
   }
   return comparison < 0;
  }
  private bool IsLessOrEqual(IXLSRange range, object value)
  {
   if(value == null)
   {
    return false;
   }
   int comparison = Compare(range, value);
   if(comparison == int.MinValue)
   {
    return false;
   }
   return comparison <= 0;
  }
  /// <summary>
  /// Strict at both ends, the complement of the inclusive Between: with bounds 1 and 5, values 0
  /// and 6 match but 1 and 5 do not. On a type mismatch both tests are false, so the result is
  /// false.
  /// </summary>
  private bool IsNotBetween(IXLSRange range, object low, object high)
  {
   if(low == null)
   {
    return false;
   }
   if(high == null)
   {
    return false;
   }
   if(IsLess(range, low))
   {
    return true;
   }
   return IsGreater(range, high);
  }

  /// <summary>
  /// A type mismatch, such as a text cell against a number, gives false rather than true.
  /// </summary>
  private bool IsNotEqual(IXLSRange range, object value)
  {
   if(value == null)
   {
    return false;
   }
   int comparison = Compare(range, value);
   if(comparison == int.MinValue)
   {
    return false;
   }
   return !(comparison == 0);
  }


  /// <summary>
  /// Checks a stored number, then text, then boolean, then a formula's cached result as bool,
  /// string, or non-NaN number. Example: a cell holding 3 against 5.0 gives -1. A cell with none of
  /// these gives int.MinValue.
  /// </summary>
  private int Compare(IXLSRange range, object value)
  {
   if(value == null)
   {
    return int.MinValue;
   }
   int result = int.MinValue;
   if(range.HasNumber)
   {
    double number = range.NumberValue;
    result = Compare(number, value);
   }
   else if(range.HasString)
   {
    string text = range.Text;
    result = Compare(text, value);
   }
   else if(range.HasBoolean)
   {
    bool flag = range.BooleanValue;
    result = Compare(flag, value);
   }
   else if(range.HasFormula)
   {
    if(range.HasFormulaBoolValue)
    {
     result = Compare(range.FormulaBoolValue, value);
    }
    else if(range.FormulaStringValue != null)
    {
     result = Compare(range.FormulaStringValue, value);
    }
    else if(!double.IsNaN(range.FormulaNumberValue))
    {
     result = Compare(range.FormulaNumberValue, value);
    }
   }
   return result;
  }

  /// <summary>
  /// Only a boxed double passes the pattern check; a boxed int or other numeric type yields
  /// int.MinValue.
  /// </summary>
  private int Compare(double number, object value)
  {
   if(!(value is double other))
   {
    return int.MinValue;
   }


   return number.CompareTo(other);
  }

  private int Compare(string text, object value)
  {
   if(!(value is string other))
   {
    return int.MinValue;
   }


   return stringComparer.Compare(text, other);
  }

  /// <summary>
  /// bool.CompareTo orders false before true, so Greater on a TRUE cell against false matches.
  /// </summary>
  private int Compare(bool flag, object value)
  {
   if(!(value is bool other))
   {
    return int.MinValue;
   }


   return flag.CompareTo(other);
  }

  
  /// <summary>
  /// Compares the formula texts with == and does not evaluate either formula, so a condition
  /// matches only cells whose formula equals the condition's.
  /// </summary>
  private CellFormat7 MatchFormulaCondition(IConditionalFormat condition, IXLSRange range, CellFormat7 baseFormat)
  {
   CellFormat7 result = null;
   if(range.Formula == condition.FirstFormula)
   {
    result = CreateFormat(condition, baseFormat);
   }
   return result;
  }

  /// <summary>
  /// Each Apply step writes only the parts the condition marks as present. Other properties stay as
  /// the ConditionalCellFormat constructor set them from baseFormat.
  /// </summary>
  private CellFormat7 CreateFormat(IConditionalFormat condition, CellFormat7 baseFormat)
  {
   CellFormat7 format = new ConditionalCellFormat(baseFormat);
   ApplyFill(condition, format);
   ApplyFont(condition, format);
   ApplyBorders(condition, format);
   return format;
  }


  private void ApplyFont(IConditionalFormat condition, CellFormat7 format)
  {
   // The style and color steps run between BeginUpdate and EndUpdate on the font from GetFont, so
   // that pair brackets every font change made here.
   format.GetFont().BeginUpdate();
   ApplyFontStyle(condition, format);
   ApplyFontColor(condition, format);
   format.GetFont().EndUpdate();
  }

  private void ApplyFill(IConditionalFormat condition, CellFormat7 format)
  {
   ApplyFillPattern(condition, format);
   // The pattern color flag and color are read through XlsConditionalFormat, so this step needs
   // that concrete type.
   ApplyPatternColor(condition as avd.XlsConditionalFormat, format);
   ApplyBackColor(condition, format);
  }

  private void ApplyPatternColor(avd.XlsConditionalFormat condition, CellFormat7 format)
  {
   if(condition.IsPatternColorPresent)
   {
    format.SetPatternColor(condition.Color);
   }
  }

  private void ApplyBackColor(IConditionalFormat condition, CellFormat7 format)
  {
   if(condition.IsBackgroundColorPresent)
   {
    format.SetBackColor(condition.BackColor);
   }
  }

  private void ApplyFontColor(IConditionalFormat condition, CellFormat7 format)
  {
   if(condition.IsFontColorPresent)
   {
    format.GetFont().Color = condition.FontColor;
   }
  }

  private void ApplyFillPattern(IConditionalFormat condition, CellFormat7 format)
  {
   if(condition.IsPatternFormatPresent)
   {
    format.SetFillPattern(condition.FillPattern);
   }
  }

  private void ApplyFontStyle(IConditionalFormat condition, CellFormat7 format)
  {
   if(condition.IsFontFormatPresent)
   {
    // When the font flag is set, all six properties are copied together. A condition that only
    // intends bold still overwrites italic, strikethrough, subscript, superscript and underline
    // with its own values.
    IFont font = format.GetFont();
    font.IsBold = condition.IsBold;
    font.IsItalic = condition.IsItalic;
    font.IsStrikethrough = condition.IsStrikeThrough;
    font.IsSubscript = condition.IsSubScript;
    font.IsSuperscript = condition.IsSuperScript;
    font.Underline = condition.Underline;
   }
  }

  private void ApplyBorders(IConditionalFormat condition, CellFormat7 format)
  {
   // A side is changed only when both this overall flag and that side's modified flag are set. Its
   // color and style are always written together.
   if(!condition.IsBorderFormatPresent)
   {
    return;
   }
   if(condition.IsLeftBorderModified)
   {
    format.GetLeftBorder().SetColor(condition.LeftBorderColor);
    format.SetLeftBorderStyle(condition.LeftBorderStyle);
   }
   if(condition.IsRightBorderModified)
   {
    format.GetRightBorder().SetColor(condition.RightBorderColor);
    format.SetRightBorderStyle(condition.RightBorderStyle);
   }
   if(condition.IsTopBorderModified)
   {
    format.GetTopBorder().SetColor(condition.TopBorderColor);
    format.SetTopBorderStyle(condition.TopBorderStyle);
   }
   if(condition.IsBottomBorderModified)
   {
    format.GetBottomBorder().SetColor(condition.BottomBorderColor);
    format.SetBottomBorderStyle(condition.BottomBorderStyle);
   }
  }
}
