/*
 * Writes the form controls found in a sheet's drawing as XML child elements under a given parent.
 * Each element is made by AddQualifiedElement in CellNamespace, takes its name from
 * RecordTableEnumerator.b with the method's local key, and gets its text through
 * XmlHelper2.SetText. Each Write method casts the DrawingShape to one record type and emits that
 * type's numeric properties as text through CodeTranslator. Optional elements are left out when
 * their source is null or a flag is set. Output order follows statement order, so reordering calls
 * changes the XML produced. GetRecordTypeName maps a shape's NodeKind to a name string and returns
 * null for kinds it does not list.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
  /// <summary>
  /// Casts the shape to ColumnWidthHost, so any other runtime type throws InvalidCastException
  /// before anything is written. It writes value, minimum, maximum, increment and page size, then a
  /// fixed 15, an optional formula, the one-based selection, an optional flag element, the
  /// selection type, an optional index list and a closing element with fixed text.
  /// </summary>
  private void WriteSheetRecord(XmlElement parent, DrawingShape shape)
  {
    StringBuilder stringBuilder = (StringBuilder) null;
    int index = 0;
    int key = 19;
    ColumnWidthHost host = (ColumnWidthHost) shape;
    XmlElement element = (XmlElement) null;
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(host.GetValue()));
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(host.GetMinimum()));
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(host.GetMaximum()));
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(host.GetIncrement()));
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(host.GetPageSize()));
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    // The literal 15 is written for every host, whatever the host's own state.
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(15));
    // When the range formula is null, its element is left out entirely, so the elements after it
    // do not sit at fixed positions.
    string s = host.GetRangeFormula();
    if (s != null)
    {
      element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
      XmlHelper2.SetText((XmlNode) element, s);
    }
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    // Adding one turns the zero-based selection into one-based text: index 2 is written as "3" and
    // -1 as "0". Unlike WriteNameListRecord, nothing here clamps the result.
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.IntToText(host.GetSelectedIndex() + 1));
    // This element gets no text. Only its presence carries meaning: it is added just when IsThreeD
    // returns false.
    if (!host.IsThreeD())
      this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, CodeTranslator.ToText(host.GetSelectionType()));
    // The index list is written only when the selection type is nonzero and the list is neither
    // null nor empty. Otherwise no element appears, which leaves no empty list element behind.
    if (host.GetSelectionType() != 0 && host.GetSelectedIndices() != null && host.GetSelectedIndices().Count > 0)
    {
      // Each index is narrowed to ushort, widened back to int and then raised by one. Indices [0,
      // 4] become "1", then the separator string, then "5". The first item seeds the builder, so
      // the loop starts at 1 and no separator comes before the first entry.
      stringBuilder = new StringBuilder(((int) (ushort) host.GetSelectedIndices()[0] + 1).ToString());
      for (index = 1; index < host.GetSelectedIndices().Count; ++index)
        stringBuilder.Append(RecordTableEnumerator.b("¶\x00¿\x00", key)).Append(((int) (ushort) host.GetSelectedIndices()[index] + 1).ToString());
      element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
      XmlHelper2.SetText((XmlNode) element, stringBuilder.ToString());
    }
    element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key));
  }

  /// <summary>
  /// Dispatches on GetAlignment and handles four kinds. For each, it adds a textless element: for
  /// CheckBox when GetIsDirty is false, and for the other three when IsThreeD is false. Any other
  /// kind writes nothing.
  /// </summary>
  private void WriteDrawingRecord(XmlElement parent, DrawingShape shape)
  {
    StateTracker stateTracker = (StateTracker) null;
    AxisTitleRecord axisTitleRecord = (AxisTitleRecord) null;
    ColorRecord colorRecord = (ColorRecord) null;
    FlagNode flagNode = (FlagNode) null;
    int key = 7;
    switch (shape.GetAlignment())
    {
      case NodeKind.CheckBox:
          stateTracker = (StateTracker) shape;
          if (!stateTracker.GetIsDirty())
            this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
          break;
      case NodeKind.OptionButton:
          colorRecord = (ColorRecord) shape;
          if (!colorRecord.IsThreeD())
            this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
          break;
      case NodeKind.Spinner:
          axisTitleRecord = (AxisTitleRecord) shape;
          if (!axisTitleRecord.IsThreeD())
            this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
          break;
      case NodeKind.GroupBox:
          flagNode = (FlagNode) shape;
          if (!flagNode.IsThreeD())
            this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
          break;
    }
  }

  /// <summary>
  /// Casts to AxisTitleRecord and writes the same six leading numeric elements as WriteSheetRecord,
  /// including the fixed 15. It has no formula, selection or closing element.
  /// </summary>
  private void WriteMarginsRecord(XmlElement parent, DrawingShape shape)
  {
    AxisTitleRecord axisTitleRecord = (AxisTitleRecord) shape;
    int key = 6;
    XmlElement element1 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element1, CodeTranslator.IntToText(axisTitleRecord.GetValue()));
    XmlElement element2 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element2, CodeTranslator.IntToText(axisTitleRecord.GetMinimum()));
    XmlElement element3 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element3, CodeTranslator.IntToText(axisTitleRecord.GetMaximum()));
    XmlElement element4 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element4, CodeTranslator.IntToText(axisTitleRecord.GetIncrement()));
    XmlElement element5 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element5, CodeTranslator.IntToText(axisTitleRecord.GetPageSize()));
    XmlElement element6 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element6, CodeTranslator.IntToText(15));
  }

  /// <summary>
  /// Casts to CellRecord. It writes a fixed 1 and 15, the optional linked cell, the one-based
  /// index, the flag element, a fixed-text element, one element per item, another fixed-text
  /// element and finally the count.
  /// </summary>
  private void WriteNameListRecord(XmlElement parent, DrawingShape shape)
  {
    CellRecord record = (CellRecord) shape;
    int key = 4;
    XmlElement element1 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element1, CodeTranslator.IntToText(1));
    XmlElement element2 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element2, CodeTranslator.IntToText(15));
    string s = record.GetLinkedCell();
    if (s != null)
    {
      XmlElement element3 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
      XmlHelper2.SetText((XmlNode) element3, s);
    }
    XmlElement indexElement = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    // Math.Max keeps the written index from going below zero: GetIndex of 3 gives "4", while -1 or
    // -5 both give "0".
    XmlHelper2.SetText((XmlNode) indexElement, CodeTranslator.IntToText(System.Math.Max(0, record.GetIndex() + 1)));
    if (!record.IsThreeD())
      this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlElement element5 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key));
    // A null Items array skips only the loop. The fixed-text elements on either side are still
    // written, as they are for an empty array.
    if (record.Items != null)
    {
      int length = record.Items.Length;
      for (int index = 0; index < length; ++index)
      {
        string item = record.Items[index];
        XmlElement element4 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
        XmlHelper2.SetText((XmlNode) element4, item);
      }
    }
    XmlElement element6 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key));
    XmlElement element7 = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    // The count comes from GetCount, not from Items.Length, so the two values are not required to
    // agree.
    XmlHelper2.SetText((XmlNode) element7, CodeTranslator.IntToText(record.GetCount()));
  }

  /// <summary>
  /// Casts to StateTracker. The None state writes nothing and returns at once. Any other state
  /// writes one element holding a text chosen by state, where Mixed replaces the default string.
  /// </summary>
  private void WriteFlagRecord(XmlElement parent, DrawingShape shape)
  {
    string s = (string) null;
    StateTracker stateTracker = (StateTracker) shape;
    int key = 7;
    // ReadState is called again for the Mixed check rather than cached, so it is read twice per
    // call.
    if (stateTracker.ReadState() == BorderEdge.None)
      return;
    s = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
    if (stateTracker.ReadState() == BorderEdge.Mixed)
      s = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
    XmlElement element = this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace);
    XmlHelper2.SetText((XmlNode) element, s);
  }

  /// <summary>
  /// Does nothing for a null info. Otherwise it writes up to two elements, the second style first
  /// and then the first style, and this order is fixed in the output.
  /// </summary>
  private void WriteAttributeElement(XmlElement parent, AttributeInfo info)
  {
    string text1 = (string) null;
    string text2 = (string) null;
    if (info == null)
      return;
    // A style of None is never passed to ToOperatorName. A null result from ToOperatorName also
    // suppresses the element, because the check below tests the text rather than the style.
    if (info.GetSecondStyle() != LineStyle3.None)
      text1 = CodeTranslator.ToOperatorName(info.GetSecondStyle());
    if (text1 != null)
    {
      int key = 10;
      XmlHelper2.SetText((XmlNode) this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key), RecordTableEnumerator.b("¶\x00¿\x00", key), this.CellNamespace), text1);
    }
    if (info.GetFirstStyle() != LineStyle3.None)
      text2 = CodeTranslator.ToOperatorName(info.GetFirstStyle());
    if (text2 == null)
      return;
    int key1 = 10;
    XmlHelper2.SetText((XmlNode) this.AddQualifiedElement(parent, RecordTableEnumerator.b("¶\x00¿\x00", key1), RecordTableEnumerator.b("¶\x00¿\x00", key1), this.CellNamespace), text2);
  }

  /// <summary>
  /// Covers nine NodeKind values and returns null for any other kind. Callers must handle that null
  /// before they use it as an element or type name.
  /// </summary>
  private string GetRecordTypeName(DrawingShape shape)
  {
    NodeKind nodeKind = shape.GetAlignment();
    int key = 7;
    switch (nodeKind)
    {
      case NodeKind.Button:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.CheckBox:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.OptionButton:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.Label:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.Spinner:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.ScrollBar:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.ListBox:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.GroupBox:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      case NodeKind.DropDown:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("╞\x00─\x00", key);
      default:
          return (string) null;
    }
  }
}
