/*
 * Writes a worksheet's sort state and autofilter criteria as XML through an XmlWriter, taking
 * element and attribute names from RecordTableEnumerator.b with a per-method integer key.
 * WriteSortState writes the sort flags and range, then builds a one-column or one-row range for
 * each sort key and passes it to WriteSortCondition. WriteFilterCriteria picks one of three forms
 * for a filter: a top-10 element, a plain value list (WriteFilters and WriteElementWithValue), or
 * custom filters whose operator and value text come from GetOperatorName and GetConditionValue.
 * Each method opens an element, writes its attributes, then its children, then closes it, because
 * XmlWriter accepts attributes only before child content.
 */
using System.Xml;
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Sorting;
using MellaRio;
internal partial class SheetXmlWriter4
{
  internal static void WriteSortState(
    XmlWriter writer,
    DataSorter sorter,
    XlsWorksheet sheet)
  {
    // Every RecordTableEnumerator.b call in this method uses this same key.
    int key = 5;
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // Each flag attribute is written only when its flag is true, so a false flag leaves the
    // attribute out.
    if (sorter.CaseSensitive)
      writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    if (sorter.SortLeftToRight)
      writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    CellRange sortRange = sorter.SortRange;
    writer.WriteAttributeString(RecordTableEnumerator.b("", key), sortRange.RangeAddressLocal);
    // A null or empty sort method writes no attribute.
    if (sorter.SortMethod != null && sorter.SortMethod != "")
      writer.WriteAttributeString(RecordTableEnumerator.b("", key), sorter.SortMethod);
    foreach (SortCondition condition in sorter.Keys)
    {
      // The range is built from the sheet's AppImplementation and the sheet itself, so its address
      // is taken on this sheet.
      CellRange range = new CellRange((ExcelObjectFactory) (object) sheet.AppImplementation, (object) sheet);
      // For a top-to-bottom sort the key is a column: with a sort range of rows 2 to 10 and key 4,
      // the condition range covers rows 2 to 10 of column 4 only.
      if (!sorter.SortLeftToRight)
      {
        range.FirstRow = sortRange.FirstRow;
        range.LastRow = sortRange.LastRow;
        range.FirstColumn = condition.GetKey();
        range.LastColumn = condition.GetKey();
      }
      else
      {
        // For a left-to-right sort the key is a row, and the range spans the sort range's columns
        // on that one row.
        range.FirstRow = condition.GetKey();
        range.LastRow = condition.GetKey();
        range.FirstColumn = sortRange.FirstColumn;
        range.LastColumn = sortRange.LastColumn;
      }
      // One child element is written per entry in sorter.Keys, in the order the keys are
      // enumerated.
      WriteSortCondition(writer, condition, range);
    }
    writer.WriteEndElement();
  }

  private static void WriteSortCondition(
    XmlWriter writer,
    SortCondition condition,
    CellRange range)
  {
    int key = 18;
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // Only a descending order writes an attribute, so an ascending order leaves it out.
    if (condition.GetOrder() == SortDirection.Descending)
      writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    ChartLayer sortBy = condition.GetSortBy();
    // A sort-by value not matched below writes no sort-by attributes, and the element then carries
    // only the order flag and the range.
    switch (sortBy)
    {
      case ChartLayer.Values:
        // A non-empty custom list is written as given, and a null or empty list writes a fixed
        // string instead.
        if (condition.GetCustomList() != null && condition.GetCustomList() != "")
          writer.WriteAttributeString(RecordTableEnumerator.b("", key), condition.GetCustomList());
        else
          writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        break;
      // Cell colour and font colour each write a type attribute and the DxfId formatted by
      // FormatInt.
      case ChartLayer.CellColor:
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), SpreadsheetEnumConverter.FormatInt(condition.GetDxfId()));
        break;
      case ChartLayer.FontColor:
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), SpreadsheetEnumConverter.FormatInt(condition.GetDxfId()));
        break;
      case ChartLayer.Icon:
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), SpreadsheetEnumConverter.IconSetToText(condition.GetIconSet()));
        // An icon id of -1 writes no id attribute, leaving only the icon set.
        if (condition.GetIconId() != -1)
          writer.WriteAttributeString(RecordTableEnumerator.b("", key), SpreadsheetEnumConverter.FormatInt(condition.GetIconId()));
        break;
    }
    // The range address is written last and on every path, after any sort-by attributes.
    writer.WriteAttributeString(RecordTableEnumerator.b("", key), range.RangeAddressLocal);
    writer.WriteEndElement();
  }

  private void WriteFilterCriteria(XmlWriter writer, XlsAutoFilter filter)
  {
    int key = 12;
    if (writer == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (filter == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // The value written is Index less one, with -1 passed as the default argument: Index 3 writes
    // 2, and Index 0 gives a value equal to that default.
    this.WriteIntAttribute(writer, RecordTableEnumerator.b("", key), filter.Index - 1, -1);
    // The top-10 form is checked first, so a filter that is both top-10 and simple is written as
    // top-10.
    if (filter.IsTop10Items)
    {
      this.WriteTop10Filter(writer, filter);
    }
    else if (filter.IsSimple1 || filter.IsSimple2)
    {
      // A condition that is absent stays null, and WriteFilters then skips it.
      string firstCriteria = (string) null;
      string secondCriteria = (string) null;
      if (filter.HasFirstCondition)
        firstCriteria = filter.FirstCondition.String;
      if (filter.HasSecondCondition)
        secondCriteria = filter.SecondCondition.String;
      this.WriteFilters(writer, firstCriteria, secondCriteria);
    }
    else
    {
      this.WriteCustomFilters(writer, filter);
    }
    writer.WriteEndElement();
  }

  private void WriteFilters(
    XmlWriter writer,
    string firstValue,
    string secondValue)
  {
    int key = 15;
    if (writer == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    // When both values are null, nothing is written, not even the wrapping element.
    if (firstValue == null && secondValue == null)
      return;
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    if (firstValue != null)
      this.WriteElementWithValue(writer, firstValue);
    if (secondValue != null)
      this.WriteElementWithValue(writer, secondValue);
    writer.WriteEndElement();
  }

  private void WriteElementWithValue(XmlWriter writer, string value)
  {
    int key = 5;
    if (writer == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // Each value becomes its own empty child element with a single attribute holding the text.
    writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
    writer.WriteEndElement();
  }

  private void WriteTop10Filter(XmlWriter writer, XlsAutoFilter filter)
  {
    int key = 3;
    if (writer == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (filter == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // ShowTopItem, IsTop10Percent, Top10Items and the first condition's Double are each passed
    // with their own default argument.
    this.WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), filter.ShowTopItem, true);
    this.WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), filter.IsTop10Percent, false);
    this.WriteIntAttribute(writer, RecordTableEnumerator.b("", key), filter.Top10Items, -1);
    this.WriteDoubleAttribute(writer, RecordTableEnumerator.b("", key), filter.FirstCondition.Double, -1.0);
    writer.WriteEndElement();
  }

  private void WriteCustomFilters(
    XmlWriter writer,
    XlsAutoFilter filter)
  {
    int key = 15;
    if (writer == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (filter == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // IsAnd joins the up to two conditions that follow, and false is its default argument.
    this.WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), filter.IsAnd, false);
    if (filter.HasFirstCondition)
      this.WriteCustomFilter(writer, filter.FirstCondition);
    if (filter.HasSecondCondition)
      this.WriteCustomFilter(writer, filter.SecondCondition);
    writer.WriteEndElement();
  }

  private void WriteCustomFilter(
    XmlWriter writer,
    IAutoFilterCondition condition)
  {
    int key = 17;
    if (writer == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (condition == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    writer.WriteStartElement(RecordTableEnumerator.b("", key));
    // An operator outside the six handled by GetOperatorName throws before any attribute is
    // written.
    string op = this.GetOperatorName(condition.ConditionOperator);
    this.WriteStringAttribute(writer, RecordTableEnumerator.b("", key), op, RecordTableEnumerator.b("", key));
    string str = this.GetConditionValue(condition);
    // The value text is passed with string.Empty as its default argument.
    this.WriteStringAttribute(writer, RecordTableEnumerator.b("", key), str, string.Empty);
    writer.WriteEndElement();
  }

  private string GetOperatorName(
    FilterConditionType conditionType)
  {
    // This key is used only for the exception message.
    int key = 0;
    switch (conditionType)
    {
      case FilterConditionType.Less:
        return "less than";
      case FilterConditionType.Equal:
        return "equal to";
      case FilterConditionType.LessOrEqual:
        return "less than or equal to";
      case FilterConditionType.Greater:
        return "greater than";
      case FilterConditionType.NotEqual:
        return "not equal to";
      case FilterConditionType.GreaterOrEqual:
        return "greater than or equal to";
    }
    // Any condition type not listed above raises ArgumentOutOfRangeException.
    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
  }

  /// <summary>
  /// With only a column split the active pane becomes 1, with only a row split 2, and with neither
  /// 3. When both splits are set, the stored value is left as it is, and the method then returns
  /// the pane's active pane.
  /// </summary>
  private ushort ResolveActivePane(PaneInfo pane)
  {
    if (pane != null)
    {
      if (pane.GetColumnSplit() != 0)
      {
        if (pane.GetRowSplit() == 0)
          pane.SetActivePane((ushort) 1);
      }
      else if (pane.GetRowSplit() != 0)
      {
        pane.SetActivePane((ushort) 2);
      }
      else
      {
        pane.SetActivePane((ushort) 3);
      }
    }
    return pane.GetActivePane();
  }

  private string GetConditionValue(
    IAutoFilterCondition condition)
  {
    int key = 3;
    FilterDataType dataType = condition.DataType;
    switch (dataType)
    {
      // A floating-point value is formatted with the default double.ToString().
      case FilterDataType.FloatingPoint:
        double value = condition.Double;
        return value.ToString();
      case FilterDataType.String:
        return condition.String;
      case FilterDataType.Boolean:
        // True and false each return a string produced by RecordTableEnumerator.b with this
        // method's key.
        if (condition.Boolean)
          return RecordTableEnumerator.b("", key);
        return RecordTableEnumerator.b("", key);
      case FilterDataType.ErrorCode:
        // The error code's integer value is the index into FormulaUtil.ErrorCodeToName.
        return FormulaUtil.ErrorCodeToName[(int) condition.ErrorCode];
    }
    // Any other data type raises ArgumentOutOfRangeException.
    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
  }
}
