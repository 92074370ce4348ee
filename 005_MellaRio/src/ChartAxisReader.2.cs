/*
 * Reads the axis elements of a chart's XML into chart axis objects through a forward-only
 * XmlReader. Each of the four public Read…Axis methods checks its arguments and the current
 * element, steps onto the first child, sets defaults for its axis kind, and calls ReadAxis.
 * ReadAxis runs one loop over the children and handles the elements that all axis kinds share. It
 * passes any other element to an AxisElementHandler that is specific to the axis kind. The axis
 * id, the visibility flag and the scaling are gathered while the loop runs and applied to the axis
 * only after it ends. Two static lookup maps turn tick-mark and tick-label text into enum values,
 * and the first instance to be constructed fills them.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ChartAxisReader
{ private delegate void AxisElementHandler(XmlReader reader, XlsChartAxis axis, RelationsCollection relations);
  /// <summary>
  /// Set only by the workbook constructor, so it stays null after the parameterless constructor.
  /// </summary>
  private XlsWorkbook parentWorkbook;
  public const string DefaultFontName = "Calibri";
  /// <summary>
  /// Applied to the axis font before any children are read, and passed as the fallback size when
  /// paragraphs are parsed.
  /// </summary>
  public const float DefaultFontSize = 10f;
  /// <summary>
  /// Shared by all instances. A lookup with text that is not a key throws KeyNotFoundException from
  /// the Dictionary indexer.
  /// </summary>
  private static Dictionary<string, TickLabelPositionType> tickLabelPositions;
  private static Dictionary<string, TickMarkType> tickMarks;
  internal ChartAxisReader()
  {
    // The maps are filled only while they are empty, so the first instance populates them and
    // later instances reuse the same entries.
    if (tickLabelPositions.Count == 0)
    {
      tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionHigh);
      tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionLow);
      tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionNextToAxis);
      tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionNone);
      tickMarks.Add("", TickMarkType.TickMarkNone);
      tickMarks.Add("", TickMarkType.TickMarkInside);
      tickMarks.Add("", TickMarkType.TickMarkOutside);
      tickMarks.Add("", TickMarkType.TickMarkCross);
    }
  }

  /// <summary>
  /// Chains to the parameterless constructor, so the lookup maps are ready before the workbook is
  /// stored and handed to ChartXmlHelper.ᜀ.
  /// </summary>
  internal ChartAxisReader(XlsWorkbook workbook) : this()
  {
    parentWorkbook = workbook;
    ChartXmlHelper.ᜀ(workbook);
  }

  /// <summary>
  /// The reader must be on the axis element itself. The first Read steps onto its first child. The
  /// Read after ReadAxis moves past the end tag, where ReadAxis leaves the reader.
  /// </summary>
  public void ReadDateAxis(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType chartType, WorkbookXmlReader workbookReader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    reader.Read();
    // Set before the loop so that any later assignment from the XML replaces it.
    axis.CategoryType = CategoryType.Time;
    ReadAxis(reader, axis, relations, chartType, workbookReader, new AxisElementHandler(ReadDateAxisElement));
    reader.Read();
  }

  /// <summary>
  /// Auto major and minor units and the Category type are set as defaults before the children are
  /// read. ReadCategoryAxisElement may then replace CategoryType with Automatic or Category.
  /// </summary>
  public void ReadCategoryAxis(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType chartType, WorkbookXmlReader workbookReader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    reader.Read();
    axis.IsAutoMajor = true;
    axis.IsAutoMinor = true;
    axis.CategoryType = CategoryType.Category;
    ReadAxis(reader, axis, relations, chartType, workbookReader, new AxisElementHandler(ReadCategoryAxisElement));
    reader.Read();
  }

  public void ReadValueAxis(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations, ExcelChartType chartType, WorkbookXmlReader workbookReader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    reader.Read();
    ReadAxis(reader, axis, relations, chartType, workbookReader, new AxisElementHandler(ReadValueAxisElement));
    reader.Read();
  }

  /// <summary>
  /// Tick label and tick mark spacing default to automatic until ReadSeriesAxisElement reads
  /// explicit spacing values.
  /// </summary>
  public void ReadSeriesAxis(XmlReader reader, XlsChartSeriesAxis axis, RelationsCollection relations, ExcelChartType chartType, WorkbookXmlReader workbookReader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    reader.Read();
    axis.AutoTickLabelSpacing = true;
    axis.AutoTickMarkSpacing = true;
    ReadAxis(reader, axis, relations, chartType, workbookReader, new AxisElementHandler(ReadSeriesAxisElement));
    reader.Read();
  }

  /// <summary>
  /// Expects the reader on the first child of an axis element and loops until that element's end
  /// tag, which it leaves unread for the caller. Every branch must consume its element. Nodes that
  /// are not elements are skipped.
  /// </summary>
  private void ReadAxis(XmlReader reader, XlsChartAxis axis, RelationsCollection relations, ExcelChartType chartType, WorkbookXmlReader workbookReader, AxisElementHandler elementHandler)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    XlsChart chart = axis.ParentXlsChart;
    WorksheetDataHolder dataHolder = chart.DataHolder;
    ChartContext context = dataHolder.ᜋ();
    RelationsCollection chartRelations = chart.Relations;
    ChartScaleSettings scaling = null;
    axis.Visible = true;
    // Stays -1 when no id element appears, and is still written to AxisId after the loop.
    int axisId = -1;
    // Nullable, so Deleted changes only when the visibility element was actually present.
    bool? isVisible = null;
    axis.Visible = true;
    // Font defaults are set before any text properties element, which can override them.
    axis.Font.FontName = "";
    axis.Font.Size = DefaultFontSize;
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      string localName = reader.LocalName;
      if (localName == "")
      {
        axisId = ChartXmlHelper.ᜂ(reader);
      }
      else if (localName == "")
      {
        scaling = ReadScaling(reader);
      }
      else if (localName == "")
      {
        isVisible = !ChartXmlHelper.ᜃ(reader);
      }
      else if (localName == "")
      {
        string position = ReadAxisPosition(reader, axis);
        // Enum.Parse is case-sensitive here, and text that matches no ChartAxisPos name throws
        // ArgumentException.
        axis.AxisPosition = (ChartAxisPos)Enum.Parse(typeof(ChartAxisPos), position, false);
        // For scatter-marker and bubble charts with either of two positions, the local axis is
        // replaced by the chart's primary or secondary category axis, chosen by IsPrimary. Later
        // children in this loop, and the id and scaling applied after it, then go to that axis.
        if ((chartType == ExcelChartType.ScatterMarkers || chartType == ExcelChartType.Bubble) && (position == "" || position == ""))
        {
          IChartCategoryAxis categoryAxis = axis.IsPrimary ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis;
          axis = categoryAxis as XlsChartValueAxis;
          axis.Visible = true;
        }
      }
      else if (localName == "")
      {
        // The flag is set whenever the element appears, even if it has no children to read.
        axis.HasMajorGridLines = true;
        ReadGridLine(reader, axis.MajorGridLines, context, relations);
      }
      else if (localName == "")
      {
        axis.HasMinorGridLines = true;
        ReadGridLine(reader, axis.MinorGridLines, context, relations);
      }
      else if (localName == "")
      {
        ChartTextFormat title = axis.TitleArea as ChartTextFormat;
        // The title is read with the chart's own relations, while grid lines and shape properties
        // use the relations argument.
        ChartXmlHelper.ᜀ(reader, title, context, chartRelations);
      }
      else if (localName == "")
      {
        ReadNumberFormat(reader, axis);
      }
      else if (localName == "")
      {
        axis.MajorTickMark = ReadTickMark(reader);
      }
      else if (localName == "")
      {
        axis.MinorTickMark = ReadTickMark(reader);
      }
      else if (localName == "")
      {
        ReadTickLabelPosition(reader, axis);
      }
      else if (localName == "")
      {
        // The element is validated and consumed, and nothing from it is applied.
        SkipCrossAxis(reader, axis);
      }
      else if (localName == "")
      {
        ReadCrosses(reader, axis);
      }
      else if (localName == "")
      {
        // If ChartAxisHelper.ᜀ returns an XlsChartValueAxis, the value is read with
        // ChartXmlHelper.ᜁ into that axis's CrossesAt. Otherwise it is read with ChartXmlHelper.ᜂ
        // into this axis as a series axis.
        XlsChartValueAxis crossAxis = ChartAxisHelper.ᜀ(axis) as XlsChartValueAxis;
        if (crossAxis == null)
          (axis as XlsChartSeriesAxis).CrossesAt = ChartXmlHelper.ᜂ(reader);
        else
          crossAxis.CrossesAt = ChartXmlHelper.ᜁ(reader);
      }
      else if (localName == "")
      {
        // Turns off the default format on the interior. It then wraps the frame's border,
        // interior, fill, shadow and 3-D format in one ChartShapeFormat so that a single parse can
        // fill all of them.
        XlsChartInterior interior = axis.FrameFormat.Interior as XlsChartInterior;
        interior.UseDefaultFormat = false;
        FillFormat fill = axis.FrameFormat.Fill as FillFormat;
        IChartShapeFormat shapeFormat = new ChartShapeFormat(axis.FrameFormat.Border as XlsChartBorder, interior, fill, axis.ShadowProperties as ChartShadow, axis.FrameFormat.Format3D);
        ChartXmlHelper.ᜀ(reader, shapeFormat, context, relations);
      }
      else if (localName == "")
      {
        // The paragraph type is reset before the text properties are read.
        axis.ParagraphType = ChartParagraphType.Default;
        ReadTextProperties(reader, axis, workbookReader);
      }
      else if (localName == "")
      {
        axis.ayl = ChartXmlHelper.ᜄ(reader);
      }
      else
      {
        // Every element not matched above goes to the handler for this axis kind.
        elementHandler(reader, axis, relations);
      }
    }
    axis.AxisId = axisId;
    if (isVisible.HasValue)
      axis.Deleted = !isVisible.Value;
    // Scaling is applied last, after all children are read, and only if the scaling element
    // appeared.
    if (scaling != null)
      scaling.ᜀ(axis as m);
  }

  /// <summary>
  /// Handles two kinds of child element and skips the rest. For a self-closing element only the
  /// final Read runs, and it moves past it.
  /// </summary>
  private void ReadTextProperties(XmlReader reader, XlsChartAxis axis, WorkbookXmlReader workbookReader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException();
    axis.Font.Size = DefaultFontSize;
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          string localName = reader.LocalName;
          if (localName == "")
            ReadBodyProperties(reader, axis);
          else if (localName == "")
            ReadParagraphs(reader, axis, workbookReader);
          else
            reader.Skip();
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
  /// Ends only at an end tag with the expected name, because nested content has end tags of its
  /// own. Any other node is advanced with Read rather than Skip, so the walk goes down into other
  /// elements and finds paragraph elements at any depth. Each paragraph found is parsed with
  /// DefaultFontSize and passed with the axis font to ChartXmlHelper.ᜀ.
  /// </summary>
  private void ReadParagraphs(XmlReader reader, XlsChartAxis axis, WorkbookXmlReader workbookReader)
  {
    while (!(reader.LocalName == "" && reader.NodeType == XmlNodeType.EndElement))
    {
      if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
      {
        TextSettings settings = ChartXmlHelper.ᜀ(reader, workbookReader, DefaultFontSize);
        ChartXmlHelper.ᜀ(axis.Font as IInternalFont, settings);
      }
      else
      {
        reader.Read();
      }
    }
    reader.Read();
  }

  /// <summary>
  /// The rotation attribute is in 60000ths of a degree and is divided as an integer, so it
  /// truncates toward zero. For example, 5400000 gives 90, -2700000 gives -45 and 30000 gives 0.
  /// MoveToElement returns from the attribute so that Skip passes over the whole element.
  /// </summary>
  private void ReadBodyProperties(XmlReader reader, XlsChartAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException();
    if (reader.MoveToAttribute(""))
      axis.TextRotationAngle = XmlConvert.ToInt32(reader.Value) / 60000;
    reader.MoveToElement();
    reader.Skip();
  }

  /// <summary>
  /// Only one value sets IsMaxCross on the result of ChartAxisHelper.ᜀ. Any other value leaves the
  /// flag unchanged.
  /// </summary>
  private void ReadCrosses(XmlReader reader, XlsChartAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    string value = ChartXmlHelper.ᜄ(reader);
    if (value == "")
    {
      XlsChartValueAxis crossAxis = ChartAxisHelper.ᜀ(axis) as XlsChartValueAxis;
      crossAxis.IsMaxCross = true;
    }
  }

  private void SkipCrossAxis(XmlReader reader, XlsChartAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    reader.Skip();
  }

  /// <summary>
  /// Shared by major and minor tick marks. Text that is not in tickMarks throws
  /// KeyNotFoundException.
  /// </summary>
  private TickMarkType ReadTickMark(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    string value = ChartXmlHelper.ᜄ(reader);
    return tickMarks[value];
  }

  private void ReadTickLabelPosition(XmlReader reader, XlsChartAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    string value = ChartXmlHelper.ᜄ(reader);
    axis.TickLabelPosition = tickLabelPositions[value];
  }

  /// <summary>
  /// Both attributes are optional. XmlConvert.ToBoolean accepts only true, false, 1 or 0 and throws
  /// FormatException for any other text.
  /// </summary>
  private void ReadNumberFormat(XmlReader reader, XlsChartAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    if (reader.MoveToAttribute(""))
      axis.NumberFormat = reader.Value;
    if (reader.MoveToAttribute(""))
      axis.IsSourceLinked = XmlConvert.ToBoolean(reader.Value);
    reader.Read();
  }

  /// <summary>
  /// Only shape-properties children are read. Their ChartShapeFormat has no interior and no fill,
  /// only border, shadow and 3-D. A self-closing element is passed over by the final Read alone.
  /// </summary>
  private void ReadGridLine(XmlReader reader, IChartGridLine gridLine, ChartContext context, RelationsCollection relations)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (gridLine == null)
      throw new ArgumentNullException("");
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
        {
          IChartShapeFormat shapeFormat = new ChartShapeFormat(gridLine.Border, null, null, gridLine.Shadow, gridLine.Format3D);
          ChartXmlHelper.ᜀ(reader, shapeFormat, context, relations);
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
  /// The axis argument is only checked for null and does not affect the result.
  /// </summary>
  private string ReadAxisPosition(XmlReader reader, XlsChartAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    return ChartXmlHelper.ᜄ(reader);
  }

  /// <summary>
  /// Collects the scaling children into a new ChartScaleSettings that ReadAxis applies after its
  /// loop. Children not matched by any branch are skipped.
  /// </summary>
  private ChartScaleSettings ReadScaling(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException("");
    reader.Read();
    ChartScaleSettings scaling = new ChartScaleSettings();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        string localName = reader.LocalName;
        if (localName == "")
        {
          // Read moves past this element, and the fza flag records that it was present.
          reader.Read();
          scaling.fza = true;
        }
        else if (localName == "")
        {
          string orientation = ChartXmlHelper.ᜄ(reader);
          // ᜁ is set only for one orientation value. Any other value leaves its default.
          if (orientation == "")
            scaling.ᜁ = true;
        }
        else if (localName == "")
        {
          scaling.ᜂ = ChartXmlHelper.ᜁ(reader);
        }
        else if (localName == "")
        {
          scaling.ᜃ = ChartXmlHelper.ᜁ(reader);
        }
        else
        {
          reader.Skip();
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.Read();
    return scaling;
  }

  /// <summary>
  /// Reads the built-in unit and an optional unit label. Other children are skipped.
  /// </summary>
  private void ReadDisplayUnits(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    if (reader.LocalName != "")
      throw new XmlException();
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          string localName = reader.LocalName;
          if (localName == "")
          {
            ReadBuiltInUnit(reader, axis);
          }
          else if (localName == "")
          {
            // The flag is set before the label is parsed, so it is true whenever the label element
            // exists.
            axis.HasDisplayUnitLabel = true;
            ChartTextFormat label = axis.DisplayUnitLabel as ChartTextFormat;
            // This context comes from the workbook's DataHolder, not from the chart data holder
            // that ReadAxis uses.
            ChartContext context = axis.ParentXlsChart.ParentWorkbook.DataHolder;
            ChartXmlHelper.ᜀ(reader, label, context, relations);
          }
          else
          {
            reader.Skip();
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

  private void ReadBuiltInUnit(XmlReader reader, XlsChartValueAxis axis)
  {
    if (reader == null)
      throw new ArgumentNullException("");
    if (axis == null)
      throw new ArgumentNullException("");
    string value = ChartXmlHelper.ᜄ(reader);
    // Parsing is case-sensitive. The parsed value is then cast by its number into
    // ChartDisplayUnitType, so the two enums' underlying values must match member for member.
    Excel2007ChartDisplayUnit unit = (Excel2007ChartDisplayUnit)Enum.Parse(typeof(Excel2007ChartDisplayUnit), value, false);
    axis.DisplayUnit = (ChartDisplayUnitType)unit;
  }

  /// <summary>
  /// Non-element nodes and unrecognised children are skipped, so ReadAxis always advances.
  /// </summary>
  private void ReadCategoryAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
  {
    if (reader.NodeType != XmlNodeType.Element)
    {
      reader.Skip();
      return;
    }
    XlsChartCategoryAxis categoryAxis = axis as XlsChartCategoryAxis;
    string localName = reader.LocalName;
    if (localName == "")
      categoryAxis.Offset = ChartXmlHelper.ᜂ(reader);
    else if (localName == "")
      categoryAxis.TickLabelSpacing = ChartXmlHelper.ᜂ(reader);
    else if (localName == "")
      categoryAxis.TickMarkSpacing = ChartXmlHelper.ᜂ(reader);
    else if (localName == "")
      categoryAxis.CategoryType = ChartXmlHelper.ᜃ(reader) ? CategoryType.Automatic : CategoryType.Category;
    else if (localName == "")
      categoryAxis.MajorUnit = ChartXmlHelper.ᜁ(reader);
    else if (localName == "")
      categoryAxis.MinorUnit = ChartXmlHelper.ᜁ(reader);
    else
      reader.Skip();
  }

  private void ReadDateAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
  {
    if (reader.NodeType != XmlNodeType.Element)
    {
      reader.Skip();
      return;
    }
    XlsChartCategoryAxis categoryAxis = axis as XlsChartCategoryAxis;
    string localName = reader.LocalName;
    if (localName == "")
    {
      categoryAxis.Offset = ChartXmlHelper.ᜂ(reader);
    }
    else if (localName == "")
    {
      categoryAxis.MajorUnit = ChartXmlHelper.ᜁ(reader);
    }
    else if (localName == "")
    {
      categoryAxis.MinorUnit = ChartXmlHelper.ᜁ(reader);
    }
    else if (localName == "")
    {
      // Base-unit text goes through ParseBaseUnit, which trims and capitalises it before parsing
      // the enum.
      string unit = ChartXmlHelper.ᜄ(reader);
      categoryAxis.MinorUnitScale = ParseBaseUnit(unit);
    }
    else if (localName == "")
    {
      string unit = ChartXmlHelper.ᜄ(reader);
      categoryAxis.MajorUnitScale = ParseBaseUnit(unit);
    }
    else
    {
      reader.Skip();
    }
  }

  private void ReadValueAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
  {
    if (reader.NodeType != XmlNodeType.Element)
    {
      reader.Skip();
      return;
    }
    XlsChartValueAxis valueAxis = axis as XlsChartValueAxis;
    string localName = reader.LocalName;
    if (localName == "")
    {
      // Sets AxisBetweenCategories on the paired category axis, primary or secondary to match this
      // value axis. It is true only for one cross-between value.
      string crossBetween = ChartXmlHelper.ᜄ(reader);
      XlsChart chart = valueAxis.ParentXlsChart;
      IChartCategoryAxis categoryAxis = valueAxis.IsPrimary ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis;
      categoryAxis.AxisBetweenCategories = crossBetween == "";
    }
    else if (localName == "")
    {
      valueAxis.ᜀ(ChartXmlHelper.ᜁ(reader));
    }
    else if (localName == "")
    {
      valueAxis.ᜁ(ChartXmlHelper.ᜁ(reader));
    }
    else if (localName == "")
    {
      ReadDisplayUnits(reader, valueAxis, relations);
    }
    else
    {
      reader.Skip();
    }
  }

  private void ReadSeriesAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
  {
    if (reader.NodeType != XmlNodeType.Element)
    {
      reader.Skip();
      return;
    }
    XlsChartSeriesAxis seriesAxis = axis as XlsChartSeriesAxis;
    string localName = reader.LocalName;
    if (localName == "")
      seriesAxis.TickLabelSpacing = ChartXmlHelper.ᜂ(reader);
    else if (localName == "")
      seriesAxis.TickMarkSpacing = ChartXmlHelper.ᜂ(reader);
    else
      reader.Skip();
  }

  /// <summary>
  /// Drops the last character, uppercases the first, then parses case-sensitively. For example,
  /// "xyzs" becomes "Xyz", and text with no matching ChartBaseUnitType name throws
  /// ArgumentException.
  /// </summary>
  private ChartBaseUnitType ParseBaseUnit(string value)
  {
    value = Capitalize(value);
    return (ChartBaseUnitType)Enum.Parse(typeof(ChartBaseUnitType), value, false);
  }

  /// <summary>
  /// Empty input throws from Substring in RemoveLastChar. One-character input becomes empty, and
  /// then value[0] throws IndexOutOfRangeException.
  /// </summary>
  private string Capitalize(string value)
  {
    value = RemoveLastChar(value);
    char first = value[0];
    return char.ToUpper(first) + value.Substring(1);
  }

  private string RemoveLastChar(string value)
  {
    return value.Substring(0, value.Length - 1);
  }

  /// <summary>
  /// Runs before the first instance is created, so the count check in the instance constructor sees
  /// empty maps.
  /// </summary>
  static ChartAxisReader()
  {
    tickLabelPositions = new Dictionary<string, TickLabelPositionType>(4);
    tickMarks = new Dictionary<string, TickMarkType>(4);
  }
}
