internal partial class WorksheetReader2
{
  /// <summary>
  /// Reads one conditional-format element into format. An optional attribute gives an index into
  /// dxfFormats, so that index must lie within the list. The entry there is applied to format
  /// through aqaj, and the index is kept as DxfId. Child elements are then dispatched by local name
  /// until the parent's end element.
  /// </summary>
  private void ReadConditionalFormat(
    System.Xml.XmlReader reader,
    CellStyle format,
    System.Collections.Generic.List<ConditionalFormatEntry> dxfFormats,
    bool isExtension)
  {
    if (reader == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    if (format == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    // The reader is left on the attribute here. Later checks such as IsEmptyElement run from that
    // position.
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
    {
      int dxfId = System.Xml.XmlConvert.ToInt32(reader.Value);
      // The parsed value is used directly as a list index. A negative value or one at or beyond
      // dxfFormats.Count throws.
      ConditionalFormatEntry entry = dxfFormats[dxfId];
      entry.aqaj(format);
      format.DxfId = dxfId;
    }
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      // The loop stops on the first end element at this level, which is the parent's own closing
      // tag. Each branch must move the reader forward, or the loop would never end.
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
          reader.Read();
          continue;
        }
        // format must really be an XlsConditionalFormat. The cast through object is unchecked and
        // throws InvalidCastException otherwise.
        MellaRio.Core.Spreadsheet.XlsConditionalFormat conditionalFormat = (MellaRio.Core.Spreadsheet.XlsConditionalFormat) (object) format;
        string localName = reader.LocalName;
        if (localName == null)
        {
          reader.Read();
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) || localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          this.ReadConditionalFormat(reader, conditionalFormat);
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          // Data bars are read only outside an extension block. Inside one, the whole subtree is
          // skipped so that it is not read a second time.
          if (!isExtension)
            this.ReadDataBar(reader, conditionalFormat.InnerDataBar, (MellaRio.Core.IWorkbook) conditionalFormat.Workbook);
          else
            reader.Skip();
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          this.ReadIconSet(reader, conditionalFormat.IconSet.Wrapped, (MellaRio.Core.IWorkbook) conditionalFormat.Workbook);
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          this.ReadColorScale(reader, (MellaRio.Core.IColorScale) conditionalFormat.ColorScale.Wrapped, conditionalFormat.Workbook);
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          this.ReadFormatId(reader, conditionalFormat);
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          // An inline format is appended to the workbook's collection, and its index becomes the
          // DxfId. For example, if the collection held two entries, it holds three after Add, and
          // DxfId becomes 2.
          ConditionalFormatEntry dxf = ReadFormat(reader);
          conditionalFormat.DxfImpl = dxf;
          conditionalFormat.Workbook.DxfCollection.Add(dxf);
          conditionalFormat.DxfId = conditionalFormat.Workbook.DxfCollection.Count - 1;
        }
        else
        {
          // This advances one node instead of skipping the subtree. The children of an
          // unrecognized element are therefore visited by this same loop.
          reader.Read();
        }
      }
    }
    // The reader moves past the current node only when it is not on the named element, so callers
    // resume on the next sibling.
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
      reader.Read();
  }

  /// <summary>
  /// Rebuilds a color scale's criteria from its child elements. Condition-value children are
  /// appended in document order. Color children are then matched to those criteria by position.
  /// </summary>
  private void ReadColorScale(
    System.Xml.XmlReader reader,
    MellaRio.Core.IColorScale colorScale,
    MellaRio.Core.Spreadsheet.XlsWorkbook workbook)
  {
    if (reader == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    if (colorScale == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
      throw new System.Xml.XmlException();
    // The list is cleared first, so reading a scale replaces any earlier criteria instead of
    // adding to them.
    System.Collections.Generic.IList<MellaRio.Core.IColorConditionValue> criteria = colorScale.Criteria;
    criteria.Clear();
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      int index = 0;
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
          reader.Read();
          continue;
        }
        string localName = reader.LocalName;
        if (localName == null)
        {
          reader.Skip();
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          ColorConditionValue conditionValue = new ColorConditionValue();
          this.ReadConditionValue(reader, (MellaRio.Core.IWorkbook) workbook, (ConditionValue) conditionValue);
          criteria.Add((MellaRio.Core.IColorConditionValue) conditionValue);
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
          // Colors are assigned by position, so each color must come after at least as many
          // condition values as colors seen so far. For example, three condition values followed
          // by three colors fill criteria 0, 1 and 2. A color with no matching criterion throws.
          criteria[index].FormatColor = ReadColorElement(reader).akb((MellaRio.Core.IWorkbook) workbook);
          ++index;
        }
        else
        {
          reader.Skip();
        }
      }
    }
    // This steps past the closing tag, or past the element itself when it was empty.
    reader.Read();
  }

  /// <summary>
  /// Fills dataBar from three optional attributes and from its children. The children are at most
  /// two condition values and any number of colors.
  /// </summary>
  private void ReadDataBar(
    System.Xml.XmlReader reader,
    DataBarSettings dataBar,
    MellaRio.Core.IWorkbook workbook)
  {
    if (reader == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    if (DataBarSettings.zej(dataBar, (DataBarSettings) null))
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
      throw new System.Xml.XmlException();
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
      dataBar.zek(System.Xml.XmlConvert.ToInt32(reader.Value));
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
      dataBar.zej(System.Xml.XmlConvert.ToInt32(reader.Value));
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
      dataBar.zek(System.Xml.XmlConvert.ToBoolean(reader.Value));
    // The reader must go back to the element before IsEmptyElement is checked. On an attribute
    // node, XmlReader reports IsEmptyElement as false.
    reader.MoveToElement();
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      int index = 0;
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
          reader.Read();
          continue;
        }
        string localName = reader.LocalName;
        if (localName == null)
        {
          reader.Skip();
        }
        else if (localName == "cfvo")
        {
          ConditionValue conditionValue = new ConditionValue();
          this.ReadConditionValue(reader, workbook, conditionValue);
          // The first condition value goes to one zej overload and the second to a zek overload. A
          // third one is rejected with an XmlException.
          if (index == 0)
            dataBar.zej((MellaRio.IConditionValue) conditionValue);
          else if (index == 1)
            dataBar.zek((MellaRio.IConditionValue) conditionValue);
          else
            throw new System.Xml.XmlException();
          ++index;
        }
        else if (localName == "color")
        {
          // Each color element is passed to zek after akb resolves it against the workbook, so
          // when several appear the last one read is the one kept.
          dataBar.zek(ReadColorElement(reader).akb(workbook));
        }
        else
        {
          reader.Skip();
        }
      }
    }
    reader.Read();
  }

  /// <summary>
  /// Sets the icon set's type and flags from attributes. Criteria and icons are then read from
  /// child elements by position.
  /// </summary>
  private void ReadIconSet(
    System.Xml.XmlReader reader,
    MellaRio.Core.IIconSet iconSet,
    MellaRio.Core.IWorkbook workbook)
  {
    if (reader == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
    if (iconSet == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
      throw new System.Xml.XmlException();
    // The type is the position of the attribute value in the IconSetNames.asmi table. A value not
    // found there gives IndexOf's -1, cast to the enum. A missing attribute gives None.
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
      iconSet.IconSet = (MellaRio.IconSetType) System.Array.IndexOf<string>(IconSetNames.asmi, reader.Value);
    else
      iconSet.IconSet = MellaRio.IconSetType.None;
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
      iconSet.PercentileValues = System.Xml.XmlConvert.ToBoolean(reader.Value);
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
      iconSet.IsReverseOrder = System.Xml.XmlConvert.ToBoolean(reader.Value);
    // The stored flag is the inverse of the attribute. For example, an attribute value of true
    // sets ShowIconOnly to false.
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
      iconSet.ShowIconOnly = !System.Xml.XmlConvert.ToBoolean(reader.Value);
    reader.MoveToElement();
    System.Collections.Generic.IList<MellaRio.IConditionValue> criteria = iconSet.IconCriteria;
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      int criteriaIndex = 0;
      int iconIndex = 0;
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
          reader.Read();
          continue;
        }
        string localName = reader.LocalName;
        if (localName == null)
        {
          reader.Skip();
        }
        else if (localName == "cfvo")
        {
          ConditionValue conditionValue = new ConditionValue();
          this.ReadConditionValue(reader, workbook, conditionValue);
          // This assigns by index rather than appending. IconCriteria must therefore already hold
          // a slot for every condition value read, or the assignment throws.
          criteria[criteriaIndex] = (MellaRio.IConditionValue) conditionValue;
          ++criteriaIndex;
        }
        else if (localName == "cfIcon")
        {
          // Custom icons are stored only when the set is an IconSetCriteria. They are written in
          // order into the list that sml returns.
          IconSetCriteria iconSetCriteria = (object) iconSet as IconSetCriteria;
          if (iconSetCriteria != null)
          {
            MellaRio.IConditionalFormatIcon icon = iconSetCriteria.sml()[iconIndex];
            this.ReadIconCriteria(reader, icon);
            ++iconIndex;
          }
        }
        else
        {
          reader.Skip();
        }
      }
    }
    reader.Read();
  }

  /// <summary>
  /// Copies one icon element's set name and index onto icon, then skips the element.
  /// </summary>
  private void ReadIconCriteria(System.Xml.XmlReader reader, MellaRio.IConditionalFormatIcon icon)
  {
    string iconSetName = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    string iconId = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    icon.Type = SpreadsheetEnumConverter.ParseIconSetType(iconSetName);
    // Convert.ToInt32 returns 0 for a null string, so a missing index attribute yields index 0.
    icon.Index = System.Convert.ToInt32(iconId);
    reader.Skip();
  }

  /// <summary>
  /// Reads one condition-value element: its type, its value and its comparison flag. The reader
  /// must already be on the element, or an XmlException is thrown.
  /// </summary>
  private void ReadConditionValue(
    System.Xml.XmlReader reader,
    MellaRio.Core.IWorkbook workbook,
    ConditionValue conditionValue)
  {
    if (reader == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    if (workbook == null)
      throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
    if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
      throw new System.Xml.XmlException();
    string type = (string) null;
    string value = (string) null;
    string greaterOrEqual = (string) null;
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
      type = reader.Value;
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
      value = reader.Value;
    if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
      greaterOrEqual = reader.Value;
    // The type string is parsed even when the attribute was absent, so ParseConditionValueType is
    // given null in that case.
    MellaRio.ConditionValueType valueType = ParseConditionValueType(type);
    conditionValue.__n5feceb66ffc86f38d952786c(valueType);
    conditionValue.__n5feceb66ffc86f38d952786c(value);
    // The flag is changed only when the attribute matches the specific string. Otherwise the
    // condition value keeps its existing setting.
    if (greaterOrEqual == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
      conditionValue.__n5feceb66ffc86f38d952786c(false);
    // Elements without the checked prefix return here, with the reader still on the element or its
    // last attribute read. Consuming the element is then left to the caller's loop.
    if (reader.Prefix != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
      return;
    MellaRio.ConditionValueType currentType = conditionValue.__n4b227777d4dd1fc61c6f884f();
    // The minimum, maximum and automatic types carry no child content to read. An optional
    // attribute may replace their type, and then the whole element is skipped.
    if (currentType == MellaRio.ConditionValueType.Min || currentType == MellaRio.ConditionValueType.Max || currentType == MellaRio.ConditionValueType.autoMax || currentType == MellaRio.ConditionValueType.autoMin)
    {
      if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) != null)
        conditionValue.__n5feceb66ffc86f38d952786c(ParseConditionValueType(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))));
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      // MoveToContent passes over whitespace and comments, so only elements reach the name check.
      reader.MoveToContent();
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
        reader.Skip();
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
        conditionValue.__n5feceb66ffc86f38d952786c(reader.ReadElementContentAsString());
      else
        reader.Skip();
    }
    // This consumes the closing tag, leaving the reader on the node after this element.
    reader.ReadEndElement();
  }
}
