/*
 * Changes workbook cells in bulk. Each method walks every sheet, every row of that sheet's row
 * collection and every cell in the row, rewrites the cells that pass its test and returns how many
 * it changed. SheetIndex narrows which sheets are walked, and the shared FindOptions affects only
 * ReplaceText. No method stops at the first match, and a result of 0 means no cell qualified.
 */
using System.Text;

internal class CellSearcher
{
  private Workbook3 workbook;
  private FindOptions options;
  /// <summary>
  /// -1 walks all sheets. Any other value keeps only the sheets whose method_127 result equals it,
  /// so a value that no sheet returns makes every method return 0.
  /// </summary>
  internal int SheetIndex = -1;

  internal CellSearcher(Workbook3 workbook)
  {
    this.workbook = workbook;
    this.options = new FindOptions();
    this.options.set_MatchCase(true);
  }

  /// <summary>
  /// A null options argument gets the same setup as the other constructor. A given object is kept
  /// by reference, so later changes to it alter how ReplaceText matches.
  /// </summary>
  internal CellSearcher(Workbook3 workbook, FindOptions options)
  {
    this.workbook = workbook;
    if (options == null)
    {
      this.options = new FindOptions();
      this.options.set_MatchCase(true);
    }
    else
      this.options = options;
  }

  /// <summary>
  /// Only cells whose value type is the enum's default member and whose boolean value equals flag
  /// are overwritten with value.
  /// </summary>
  internal int SetValueWhereFlag(bool flag, object value)
  {
    int num = 0;
    for (int index = 0; index < this.workbook.Count; ++index)
    {
      if (this.SheetIndex == -1 || this.SheetIndex == this.workbook.method_35(index).method_127())
      {
        RowCollection rows = this.workbook.method_35(index).method_10().method_7();
        for (int index1 = 0; index1 < rows.Count; ++index1)
        {
          Row2 row = rows.GetRow(index1);
          for (int index2 = 0; index2 < row.method_0(); ++index2)
          {
            Cell cell = row.method_8(index2);
            if (cell.GetValueType() == default (CellValueType) && cell.GetBoolValue() == flag)
            {
              cell.SetObjectValue(value);
              ++num;
            }
          }
        }
      }
    }
    return num;
  }

  /// <summary>
  /// Counts and overwrites each cell of type const_4 whose integer value equals key.
  /// </summary>
  internal int SetValueByKey(int key, object value)
  {
    int num = 0;
    for (int index = 0; index < this.workbook.Count; ++index)
    {
      if (this.SheetIndex == -1 || this.SheetIndex == this.workbook.method_35(index).method_127())
      {
        RowCollection rows = this.workbook.method_35(index).method_10().method_7();
        for (int index1 = 0; index1 < rows.Count; ++index1)
        {
          Row2 row = rows.GetRow(index1);
          for (int index2 = 0; index2 < row.method_0(); ++index2)
          {
            Cell cell = row.method_8(index2);
            if (cell.GetValueType() == CellValueType.const_4 && cell.GetIntValue() == key)
            {
              ++num;
              cell.SetObjectValue(value);
            }
          }
        }
      }
    }
    return num;
  }

  /// <summary>
  /// Tests each cell's display text and writes back through vmethod_1. The count is of cells
  /// changed, not of occurrences replaced.
  /// </summary>
  internal int ReplaceText(string searchText, string replacement)
  {
    // The search text is uppercased once here, so the case-insensitive paths below only need to
    // uppercase the cell text.
    if (!this.options.get_MatchCase())
      searchText = searchText.ToUpper();
    int num = 0;
    for (int index = 0; index < this.workbook.Count; ++index)
    {
      if (this.SheetIndex == -1 || this.SheetIndex == this.workbook.method_35(index).method_127())
      {
        RowCollection rows = this.workbook.method_35(index).method_10().method_7();
        for (int index1 = 0; index1 < rows.Count; ++index1)
        {
          Row2 row = rows.GetRow(index1);
          for (int index2 = 0; index2 < row.method_0(); ++index2)
          {
            Cell cell = row.method_8(index2);
            string text = cell.GetDisplayText();
            // Whole-cell mode needs the entire display text to match, then replaces all of it.
            if (this.options.get_WholeCell())
            {
              if (this.options.get_MatchCase())
              {
                if (text == searchText)
                {
                  cell.vmethod_1(replacement);
                  ++num;
                }
              }
              else if (text.ToUpper() == searchText)
              {
                cell.vmethod_1(replacement);
                ++num;
              }
            }
            else if (this.options.get_MatchCase())
            {
              if (text.IndexOf(searchText) != -1)
              {
                cell.vmethod_1(text.Replace(searchText, replacement));
                ++num;
              }
            }
            else
            {
              // Matches are found in the uppercased copy, but slices are copied from the original
              // text, so unmatched parts keep their casing. For example, text "Total total",
              // search "TOTAL" and replacement "Sum" give matches at 0 and 6 and the result "Sum
              // Sum".
              string str = text.ToUpper();
              // The empty-search guard matters: IndexOf with an empty string matches at startIndex
              // itself, so the loop below would never advance.
              if (searchText.Length != 0 && str.IndexOf(searchText) != -1)
              {
                StringBuilder stringBuilder = new StringBuilder();
                int startIndex = 0;
                int foundIndex;
                while ((foundIndex = str.IndexOf(searchText, startIndex)) != -1)
                {
                  stringBuilder.Append(text.Substring(startIndex, foundIndex - startIndex));
                  stringBuilder.Append(replacement);
                  startIndex = foundIndex + searchText.Length;
                }
                stringBuilder.Append(text.Substring(startIndex));
                ++num;
                cell.vmethod_1(stringBuilder.ToString());
              }
            }
          }
        }
      }
    }
    return num;
  }

  /// <summary>
  /// Compares display text exactly and case-sensitively, regardless of FindOptions, against cells
  /// of type const_5, then stores level as an integer.
  /// </summary>
  internal int SetLevelByText(string text, int level)
  {
    int num = 0;
    for (int index = 0; index < this.workbook.Count; ++index)
    {
      if (this.SheetIndex == -1 || this.SheetIndex == this.workbook.method_35(index).method_127())
      {
        RowCollection rows = this.workbook.method_35(index).method_10().method_7();
        for (int index1 = 0; index1 < rows.Count; ++index1)
        {
          Row2 row = rows.GetRow(index1);
          for (int index2 = 0; index2 < row.method_0(); ++index2)
          {
            Cell cell = row.method_8(index2);
            if (cell.GetValueType() == CellValueType.const_5 && cell.GetDisplayText() == text)
            {
              ++num;
              cell.SetIntValue(level);
            }
          }
        }
      }
    }
    return num;
  }
}
