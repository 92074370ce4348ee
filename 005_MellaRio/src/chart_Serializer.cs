/*
 * Reads the axis elements of a DrawingML chart part from an XmlReader into the workbook's chart
 * axis objects. Each public Deserialize…Axis method checks that the reader is on the matching axis
 * start tag and steps inside it. It sets defaults for that axis kind, then hands off to
 * DeserializeAxisCore, which walks the child elements shared by all axes and sends any other
 * element to an axis-specific handler delegate. Tick-mark and tick-label lookup tables are static
 * and filled by the first instance constructed. Every reader method leaves the reader just past
 * the element it consumed, so the calling loop moves forward.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class chart_Serializer
{
	public const string DefaultFontName = "Calibri";

	public const float DefaultChartFontSize = 10f;

	/// <summary>
	/// Maps tick-label position strings to enum values; created empty by the static constructor and
	/// filled once by the first instance.
	/// </summary>
	private static Dictionary<string, TickLabelPositionType> m_hashTicklabelPos;

	private static Dictionary<string, TickMarkType> m_hashTickMarkType;

	private XlsWorkbook m_workbook;

	/// <summary>
	/// Only allocates the two lookup tables; their entries are added by the instance constructor.
	/// </summary>
	static chart_Serializer()
	{
		m_hashTicklabelPos = new Dictionary<string, TickLabelPositionType>(4);
		m_hashTickMarkType = new Dictionary<string, TickMarkType>(4);
	}

	internal chart_Serializer()
	{
		// The Count check makes only the first instance fill the tables; a second Add of the same
		// key would throw ArgumentException.
		if (m_hashTicklabelPos.Count == 0)
		{
			m_hashTicklabelPos.Add(SerializationTags.s_TickLabelPosHigh, TickLabelPositionType.TickLabelPositionHigh);
			m_hashTicklabelPos.Add(SerializationTags.s_TickLabelPosLow, TickLabelPositionType.TickLabelPositionLow);
			m_hashTicklabelPos.Add(SerializationTags.s_TickLabelPosNextTo, TickLabelPositionType.TickLabelPositionNextToAxis);
			m_hashTicklabelPos.Add(SerializationTags.s_TickLabelPosNone, TickLabelPositionType.TickLabelPositionNone);
			m_hashTickMarkType.Add(SerializationTags.s_TickMarkNone, TickMarkType.TickMarkNone);
			m_hashTickMarkType.Add(SerializationTags.s_TickMarkIn, TickMarkType.TickMarkInside);
			m_hashTickMarkType.Add(SerializationTags.s_TickMarkOut, TickMarkType.TickMarkOutside);
			m_hashTickMarkType.Add(SerializationTags.s_TickMarkCross, TickMarkType.TickMarkCross);
		}
	}

	/// <summary>
	/// Stores the workbook and also passes it to ChartParserCommon before any parsing starts.
	/// </summary>
	internal chart_Serializer(XlsWorkbook workbook)
		: this()
	{
		m_workbook = workbook;
		ChartParserCommon.SetWorkbook(workbook);
	}

	public void DeserializeDateAxis(XmlReader xmlReader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType charTtype, WorkbookXmlParser parser)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (axis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (xmlReader.LocalName != SerializationTags.s_DateAxis)
		{
			throw new XmlException(SerializationTags.s_Ser);
		}
		// Steps from the axis start tag onto its first child, so the core loop starts on the axis
		// content.
		xmlReader.Read();
		// Date axes are stored as category axes marked with the Time category type;
		// BaseDateAxisElementsHandler then reads the time-unit children.
		axis.CategoryType = CategoryType.Time;
		DeserializeAxisCore(xmlReader, axis, relations, charTtype, parser, BaseDateAxisElementsHandler);
		// Consumes the axis end tag that the core loop stops on.
		xmlReader.Read();
	}

	public void DeserializeCategoryAxis(XmlReader xmlReader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType charTtype, WorkbookXmlParser parser)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (axis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (xmlReader.LocalName != SerializationTags.s_CatAx)
		{
			throw new XmlException(SerializationTags.s_Ser);
		}
		xmlReader.Read();
		// Major and minor units start as automatic; BaseCategoryElementsHandler turns IsAutoMajor
		// off when a tickLblSkip element is read.
		axis.IsAutoMajor = true;
		axis.IsAutoMinor = true;
		axis.CategoryType = CategoryType.Category;
		DeserializeAxisCore(xmlReader, axis, relations, charTtype, parser, BaseCategoryElementsHandler);
		xmlReader.Read();
	}

	public void DeserializeValueAxis(XmlReader xmlReader, XlsChartValueAxis axis, RelationsCollection relations, ExcelChartType charTtype, WorkbookXmlParser parser)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (axis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (xmlReader.LocalName != SerializationTags.s_ValAx)
		{
			throw new XmlException(SerializationTags.s_Ser);
		}
		xmlReader.Read();
		DeserializeAxisCore(xmlReader, axis, relations, charTtype, parser, BaseValueAxisElementsHandler);
		xmlReader.Read();
	}

	public void DeserializeSeriesAxis(XmlReader xmlReader, XlsChartSeriesAxis axis, RelationsCollection relations, ExcelChartType charTtype, WorkbookXmlParser parser)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (axis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (xmlReader.LocalName != SerializationTags.s_SerAx)
		{
			throw new XmlException(SerializationTags.s_Ser);
		}
		xmlReader.Read();
		// Spacing starts automatic and is switched off by BaseSeriesCoreHandler only when an
		// explicit skip element is present.
		axis.AutoTickLabelSpacing = true;
		axis.AutoTickMarkSpacing = true;
		DeserializeAxisCore(xmlReader, axis, relations, charTtype, parser, BaseSeriesCoreHandler);
		xmlReader.Read();
	}

	/// <summary>
	/// Loops until the axis end tag, dispatching each child element through the AxisElements index
	/// table to a case, or to axisHandler when the name is not a shared axis element. Every branch
	/// must advance the reader, or the loop would not end. Axis id, deletion state and scaling are
	/// collected during the loop and applied only after it finishes.
	/// </summary>
	private void DeserializeAxisCore(XmlReader xmlReader, XlsChartAxis destAxis, RelationsCollection relations, ExcelChartType charTtype, WorkbookXmlParser parser, DeserializeAxis axisHandler)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		if (destAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Ser);
		}
		XlsChart parentChart = destAxis.ParentXlsChart;
		WorksheetDataHolder chartHolder = parentChart.DataHolder;
		FileDataHolder dataHolder = chartHolder.GetParentHolder();
		RelationsCollection chartRelations = parentChart.Relations;
		ChartAxisScaling scaling = null;
		destAxis.Visible = true;
		// Stays -1 when the axis has no axisId element.
		int intAxisId = -1;
		bool? visible = null;
		destAxis.Visible = true;
		// Font defaults are set before the children are read so that a txPr element can override
		// them.
		destAxis.Font.FontName = SerializationTags.s_DefaultFontName;
		destAxis.Font.Size = 10d;
		string axisPosition;
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			string strLocalName = xmlReader.LocalName;
			// The shared name-to-index table is built lazily on the first element read and reused
			// for every later axis.
			if (strLocalName != null && ChartSerializerTables.AxisElements == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
				dictionary.Add(SerializationTags.s_AxisId, 0);
				dictionary.Add(SerializationTags.s_Scaling, 1);
				dictionary.Add(SerializationTags.s_Delete, 2);
				dictionary.Add(SerializationTags.s_axPos, 3);
				dictionary.Add(SerializationTags.s_MajorGridLines, 4);
				dictionary.Add(SerializationTags.s_MinorGridLines, 5);
				dictionary.Add(SerializationTags.s_Title, 6);
				dictionary.Add(SerializationTags.s_NumberFormat, 7);
				dictionary.Add(SerializationTags.s_MajorTickMark, 8);
				dictionary.Add(SerializationTags.s_MinorTickMark, 9);
				dictionary.Add(SerializationTags.s_TickLabelPos, 10);
				dictionary.Add(SerializationTags.s_CrossAx, 11);
				dictionary.Add(SerializationTags.s_crosses, 12);
				dictionary.Add(SerializationTags.s_CrossesAt, 13);
				dictionary.Add(SerializationTags.s_ShapeProperties, 14);
				dictionary.Add(SerializationTags.s_TextProperties, 15);
				dictionary.Add(SerializationTags.s_LabelAlign, 16);
				ChartSerializerTables.AxisElements = dictionary;
			}
			int num;
			if (strLocalName == null || !ChartSerializerTables.AxisElements.TryGetValue(strLocalName, out num))
			{
				axisHandler(xmlReader, destAxis, chartRelations);
				continue;
			}
			switch (num)
			{
			case 0:
				intAxisId = ChartParserCommon.GetIntValue(xmlReader);
				break;
			case 1:
				scaling = DeserializeScaling(xmlReader);
				break;
			case 2:
				// Stores the inverse of the delete flag; after the loop Deleted becomes !visible,
				// which equals the delete value, and it is set only when a delete element was
				// present.
				visible = !ChartParserCommon.GetBoolValue(xmlReader);
				break;
			case 3:
				axisPosition = GetAxisPosition(xmlReader, destAxis);
				// Enum.Parse is case-sensitive, so the position string must match a ChartAxisPos
				// member name exactly or an ArgumentException is thrown.
				destAxis.AxisPosition = (ChartAxisPos)Enum.Parse(typeof(ChartAxisPos), axisPosition, ignoreCase: false);
				// For scatter and bubble charts, a bottom or top position moves the rest of this
				// element's children onto the chart's category axis of the same primary or
				// secondary group, cast as a value axis.
				if ((charTtype == ExcelChartType.ScatterMarkers || charTtype == ExcelChartType.Bubble) && (axisPosition == SerializationTags.s_AxisPosBottom || axisPosition == SerializationTags.s_AxisPosTop))
				{
					IChartCategoryAxis parentAxis = (destAxis.IsPrimary ? destAxis.ParentXlsChart.PrimaryCategoryAxis : destAxis.ParentXlsChart.SecondaryCategoryAxis);
					destAxis = parentAxis as XlsChartValueAxis;
					destAxis.Visible = true;
				}
				break;
			case 4:
				destAxis.HasMajorGridLines = true;
				DeserializeGridLine(xmlReader, destAxis.MajorGridLines, dataHolder, relations);
				break;
			case 5:
				destAxis.HasMinorGridLines = true;
				DeserializeGridLine(xmlReader, destAxis.MinorGridLines, dataHolder, relations);
				break;
			case 6:
			{
				XlsChartTextArea titleArea = destAxis.TitleArea as XlsChartTextArea;
				ChartParserCommon.ParseTextArea(xmlReader, titleArea, dataHolder, chartRelations);
				break;
			}
			case 7:
				DeserializeNumberFormat(xmlReader, destAxis);
				break;
			case 8:
				destAxis.MajorTickMark = ConvertToTickMark(xmlReader);
				break;
			case 9:
				destAxis.MinorTickMark = ConvertToTickMark(xmlReader);
				break;
			case 10:
				DeserializeTickLabelPosition(xmlReader, destAxis);
				break;
			case 11:
				DeserializeCrossAxis(xmlReader, destAxis);
				break;
			case 12:
				DeserializeCrosses(xmlReader, destAxis);
				break;
			case 13:
			{
				// If ChartAxisHelper.GetAxis does not yield a value axis, the crossing point is
				// read as an integer onto a series axis; otherwise it is read as a double.
				XlsChartValueAxis valueAxis = ChartAxisHelper.GetAxis(destAxis) as XlsChartValueAxis;
				if (valueAxis == null)
				{
					(destAxis as XlsChartSeriesAxis).CrossesAt = ChartParserCommon.GetIntValue(xmlReader);
				}
				else
				{
					valueAxis.CrossesAt = ChartParserCommon.GetDoubleValue(xmlReader);
				}
				break;
			}
			case 14:
			{
				XlsChartInterior interior = destAxis.FrameFormat.Interior as XlsChartInterior;
				// Explicit shape properties switch off the default interior before
				// ParseShapeProperties fills border, interior, fill, shadow and 3D format through
				// one provider.
				interior.UseDefaultFormat = false;
				XlsChartFill fill = destAxis.FrameFormat.Fill as XlsChartFill;
				IShapeDataProvider shapeDataProvider = new ShapeDataProvider(destAxis.FrameFormat.Border as XlsChartBorder, interior, fill, destAxis.ShadowProperties as ChartShadow, destAxis.FrameFormat.Format3D);
				ChartParserCommon.ParseShapeProperties(xmlReader, shapeDataProvider, dataHolder, relations);
				break;
			}
			case 15:
				destAxis.ParagraphType = ChartParagraphType.Default;
				DeserializeTextProperties(xmlReader, destAxis, parser);
				break;
			case 16:
				destAxis.LabelAlignment = ChartParserCommon.GetStringValue(xmlReader);
				break;
			default:
				axisHandler(xmlReader, destAxis, chartRelations);
				break;
			}
		}
		// Applied after the loop, so the id is -1 when no axisId element appeared.
		destAxis.AxisId = intAxisId;
		if (visible.HasValue)
		{
			destAxis.Deleted = !visible.Value;
		}
		if (scaling != null)
		{
			// Scaling is applied only after all children are read.
			scaling.ApplyTo(destAxis as IScalableAxis);
		}
	}

	/// <summary>
	/// Resets the axis font size to 10, then reads only bodyPr and paragraph children and skips all
	/// others. The final Read consumes either the end tag or the empty element itself.
	/// </summary>
	private void DeserializeTextProperties(XmlReader xmlReader, XlsChartAxis destAxis, WorkbookXmlParser parser)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_TextProperties);
		}
		if (destAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_TextProperties);
		}
		if (xmlReader.LocalName != SerializationTags.s_TextProperties)
		{
			throw new XmlException();
		}
		destAxis.Font.Size = 10d;
		if (!xmlReader.IsEmptyElement)
		{
			xmlReader.Read();
			while (xmlReader.NodeType != XmlNodeType.EndElement)
			{
				if (xmlReader.NodeType != XmlNodeType.Element)
				{
					xmlReader.Skip();
					continue;
				}
				string localName = xmlReader.LocalName;
				if (localName == SerializationTags.s_BodyProperties)
				{
					DeserializeBodyProperties(xmlReader, destAxis);
				}
				else if (localName == SerializationTags.s_Paragraph)
				{
					DeserializeParagraph(xmlReader, destAxis, parser);
				}
				else
				{
					xmlReader.Skip();
				}
			}
		}
		xmlReader.Read();
	}

	private void DeserializeParagraph(XmlReader xmlReader, XlsChartAxis destAxis, WorkbookXmlParser parser)
	{
		// Runs until the reader is on the paragraph end tag; every node that is not a defRPr
		// element is passed over one Read at a time.
		while (xmlReader.LocalName != SerializationTags.s_Paragraph || xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == SerializationTags.s_DefaultParagraphProperties)
			{
				// Run properties are parsed with a default size of 10 and copied onto the axis
				// font. ParseTextSettings must move the reader past the element, or this loop
				// would not advance.
				TextSettings xlsSettings = ChartParserCommon.ParseTextSettings(xmlReader, parser, 10f);
				ChartParserCommon.CopyTextSettings(destAxis.Font as IInternalFont, xlsSettings);
			}
			else
			{
				xmlReader.Read();
			}
		}
		xmlReader.Read();
	}

	private void DeserializeBodyProperties(XmlReader xmlReader, XlsChartAxis destAxis)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_BodyProperties);
		}
		if (destAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_BodyProperties);
		}
		if (xmlReader.LocalName != SerializationTags.s_BodyProperties)
		{
			throw new XmlException();
		}
		// Rotation is in 60000ths of a degree, so the accepted range of ±5400000 is ±90 degrees
		// and any value outside it becomes 0.
		if (xmlReader.MoveToAttribute(SerializationTags.s_Rotation))
		{
			int rotation = XmlConvert.ToInt32(xmlReader.Value);
			if (rotation < -5400000 || rotation > 5400000)
			{
				rotation = 0;
			}
			// Integer division truncates; 2700000 gives 45, and 90000 gives 1 instead of 1.5.
			destAxis.TextRotationAngle = rotation / 60000;
		}
		// Returns from the attribute to the element so that Skip passes over the whole bodyPr
		// element.
		xmlReader.MoveToElement();
		xmlReader.Skip();
	}

	private void DeserializeCrosses(XmlReader xmlReader, XlsChartAxis destValAxis)
	{
		string strval;
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_ValAx);
		}
		if (destValAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_ValAx);
		}
		if (xmlReader.LocalName != SerializationTags.s_crosses)
		{
			throw new XmlException(SerializationTags.s_ValAx);
		}
		// Only the maximum-crossing value changes the axis; any other value leaves IsMaxCross as
		// it was.
		strval = ChartParserCommon.GetStringValue(xmlReader);
		if (strval == SerializationTags.s_CrossesMax)
		{
			XlsChartValueAxis valueAxis = ChartAxisHelper.GetAxis(destValAxis) as XlsChartValueAxis;
			valueAxis.IsMaxCross = true;
		}
	}

	private void DeserializeCrossAxis(XmlReader xmlReader, XlsChartAxis destAxis)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_CrossAx);
		}
		if (destAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_CrossAx);
		}
		if (xmlReader.LocalName != SerializationTags.s_CrossAx)
		{
			throw new XmlException(SerializationTags.s_CrossAx);
		}
		// Checks the element name and then skips it, so the crossing axis id is not stored on the
		// axis.
		xmlReader.Skip();
	}

	private TickMarkType ConvertToTickMark(XmlReader xmlReader)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_TickLabelPos);
		}
		string val = ChartParserCommon.GetStringValue(xmlReader);
		// The indexer throws KeyNotFoundException for any value missing from the table.
		return m_hashTickMarkType[val];
	}

	private void DeserializeTickLabelPosition(XmlReader xmlReader, XlsChartAxis destColumnAxis)
	{
		string requestValue;
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_TickLabelPos);
		}
		if (destColumnAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_TickLabelPos);
		}
		if (xmlReader.LocalName != SerializationTags.s_TickLabelPos)
		{
			throw new XmlException(SerializationTags.s_TickLabelPos);
		}
		requestValue = ChartParserCommon.GetStringValue(xmlReader);
		// An unknown position string throws KeyNotFoundException from the dictionary indexer.
		destColumnAxis.TickLabelPosition = m_hashTicklabelPos[requestValue];
	}

	private void DeserializeNumberFormat(XmlReader xmlReader, XlsChartAxis destAxis)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_NumberFormat);
		}
		if (destAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_NumberFormat);
		}
		if (xmlReader.LocalName != SerializationTags.s_NumberFormat)
		{
			throw new XmlException(SerializationTags.s_NumberFormat);
		}
		// formatCode is copied as given, while a missing sourceLinked attribute sets
		// IsSourceLinked to false rather than leaving the earlier value.
		if (xmlReader.MoveToAttribute("formatCode"))
		{
			destAxis.NumberFormat = xmlReader.Value;
		}
		if (xmlReader.MoveToAttribute("sourceLinked"))
		{
			destAxis.IsSourceLinked = XmlConvert.ToBoolean(xmlReader.Value);
		}
		else
		{
			destAxis.IsSourceLinked = false;
		}
		// Called while positioned on an attribute, Read moves to the node after the numFmt
		// element.
		xmlReader.Read();
	}

	private void DeserializeGridLine(XmlReader xmlReader, IChartGridLine gridline, FileDataHolder dataHolder, RelationsCollection relations)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_ShapeProperties);
		}
		if (gridline == null)
		{
			throw new ArgumentNullException(SerializationTags.s_ShapeProperties);
		}
		// An empty gridline element turns the gridlines on with default formatting; only its spPr
		// child is parsed.
		if (!xmlReader.IsEmptyElement)
		{
			xmlReader.Read();
			while (xmlReader.NodeType != XmlNodeType.EndElement)
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == SerializationTags.s_ShapeProperties)
				{
					// Gridlines have no interior or fill here, so the provider gets only border,
					// shadow and 3D format.
					ShapeDataProvider shapeDataProvider = new ShapeDataProvider(gridline.Border, null, null, gridline.Shadow, gridline.Format3D);
					ChartParserCommon.ParseShapeProperties(xmlReader, (IShapeDataProvider)shapeDataProvider, dataHolder, relations);
				}
				else
				{
					xmlReader.Skip();
				}
			}
		}
		xmlReader.Read();
	}

	/// <summary>
	/// Returns the raw position string; the caller parses it into ChartAxisPos.
	/// </summary>
	private string GetAxisPosition(XmlReader xmlReader, XlsChartAxis destColumnAxis)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_axPos);
		}
		if (destColumnAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_axPos);
		}
		return ChartParserCommon.GetStringValue(xmlReader);
	}

	private ChartAxisScaling DeserializeScaling(XmlReader xmlReader)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_Scaling);
		}
		if (xmlReader.LocalName != SerializationTags.s_Scaling)
		{
			throw new XmlException(SerializationTags.s_Scaling);
		}
		// Returned with defaults when the element is empty; otherwise filled from the min, max,
		// orientation and logBase children.
		ChartAxisScaling scaling = new ChartAxisScaling();
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Read();
			return scaling;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			string localName = xmlReader.LocalName;
			if (localName == SerializationTags.s_LogBase)
			{
				// Only the presence of logBase is recorded; the base value itself is not stored.
				xmlReader.Read();
				scaling.IsLogScale = true;
			}
			else if (localName == SerializationTags.s_Orientation)
			{
				string orientation = ChartParserCommon.GetStringValue(xmlReader);
				// Only the max-to-min orientation marks the scale as reversed; any other value
				// leaves IsReversed unchanged.
				if (orientation == SerializationTags.s_MaxMin)
				{
					scaling.IsReversed = true;
				}
			}
			else if (localName == SerializationTags.s_Min)
			{
				scaling.MinValue = ChartParserCommon.GetDoubleValue(xmlReader);
			}
			else if (localName == SerializationTags.s_Max)
			{
				scaling.MaxValue = ChartParserCommon.GetDoubleValue(xmlReader);
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.Read();
		return scaling;
	}

	/// <summary>
	/// Reads a dispUnits element: builtInUnit sets the unit, dispUnitsLbl turns the unit label on
	/// and parses its text, and any other child is skipped.
	/// </summary>
	private void DeserializeDispUnits(XmlReader xmlReader, XlsChartValueAxis destValAxis, RelationsCollection relations)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_DisplayUnit);
		}
		if (destValAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_DisplayUnit);
		}
		if (xmlReader.LocalName != SerializationTags.s_DisplayUnit)
		{
			throw new XmlException();
		}
		if (!xmlReader.IsEmptyElement)
		{
			xmlReader.Read();
			while (xmlReader.NodeType != XmlNodeType.EndElement)
			{
				if (xmlReader.NodeType != XmlNodeType.Element)
				{
					xmlReader.Skip();
					continue;
				}
				string localName = xmlReader.LocalName;
				if (localName == SerializationTags.s_BuiltInUnit)
				{
					DeserializeBuiltInUnit(xmlReader, destValAxis);
				}
				else if (localName == SerializationTags.s_DisplayUnitLabel)
				{
					destValAxis.HasDisplayUnitLabel = true;
					XlsChartTextArea unitLabel = destValAxis.DisplayUnitLabel as XlsChartTextArea;
					// The unit label takes its data holder from the parent workbook, while
					// DeserializeAxisCore uses the chart holder's parent.
					FileDataHolder dataHolder = destValAxis.ParentXlsChart.ParentWorkbook.DataHolder;
					ChartParserCommon.ParseTextArea(xmlReader, unitLabel, dataHolder, relations);
				}
				else
				{
					xmlReader.Skip();
				}
			}
		}
		xmlReader.Read();
	}

	private void DeserializeBuiltInUnit(XmlReader xmlReader, XlsChartValueAxis destValAxis)
	{
		string attribute;
		Excel2007ChartDisplayUnit excel2007ChartDisplayUnit;
		if (xmlReader == null)
		{
			throw new ArgumentNullException(SerializationTags.s_DisplayUnit);
		}
		if (destValAxis == null)
		{
			throw new ArgumentNullException(SerializationTags.s_DisplayUnit);
		}
		attribute = ChartParserCommon.GetStringValue(xmlReader);
		// The parse is case-sensitive. The result is then cast by number to ChartDisplayUnitType,
		// so the two enums must share numeric values for each unit.
		excel2007ChartDisplayUnit = (Excel2007ChartDisplayUnit)Enum.Parse(typeof(Excel2007ChartDisplayUnit), attribute, ignoreCase: false);
		destValAxis.DisplayUnit = (ChartDisplayUnitType)excel2007ChartDisplayUnit;
	}

	/// <summary>
	/// Handles category-axis children that DeserializeAxisCore does not know and skips any other
	/// name, so the core loop always advances.
	/// </summary>
	private void BaseCategoryElementsHandler(XmlReader xmlReader, XlsChartAxis destAxis, RelationsCollection relations)
	{
		if (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Skip();
			return;
		}
		XlsChartCategoryAxis destCategoryAxis = destAxis as XlsChartCategoryAxis;
		string strLocalName = xmlReader.LocalName;
		if (strLocalName == null)
		{
			xmlReader.Skip();
			return;
		}
		if (ChartSerializerTables.CategoryAxisElements == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(SerializationTags.s_LabelOffset, 0);
			dictionary.Add(SerializationTags.s_TickLabelSkip, 1);
			dictionary.Add(SerializationTags.s_TickMarkSkip, 2);
			dictionary.Add(SerializationTags.s_Auto, 3);
			dictionary.Add(SerializationTags.s_majorUnit, 4);
			dictionary.Add(SerializationTags.s_minorUnit, 5);
			ChartSerializerTables.CategoryAxisElements = dictionary;
		}
		int num;
		if (!ChartSerializerTables.CategoryAxisElements.TryGetValue(strLocalName, out num))
		{
			xmlReader.Skip();
			return;
		}
		switch (num)
		{
		case 0:
			destCategoryAxis.Offset = ChartParserCommon.GetIntValue(xmlReader);
			break;
		case 1:
			// An explicit label skip ends automatic major spacing, which DeserializeCategoryAxis
			// turned on.
			destCategoryAxis.IsAutoMajor = false;
			destCategoryAxis.TickLabelSpacing = ChartParserCommon.GetIntValue(xmlReader);
			break;
		case 2:
			destCategoryAxis.TickMarkSpacing = ChartParserCommon.GetIntValue(xmlReader);
			break;
		case 3:
			// auto set to true selects the Automatic category type; false keeps the plain Category
			// type.
			destCategoryAxis.CategoryType = (ChartParserCommon.GetBoolValue(xmlReader) ? CategoryType.Automatic : CategoryType.Category);
			break;
		case 4:
			destCategoryAxis.MajorUnit = ChartParserCommon.GetDoubleValue(xmlReader);
			break;
		case 5:
			destCategoryAxis.MinorUnit = ChartParserCommon.GetDoubleValue(xmlReader);
			break;
		default:
			xmlReader.Skip();
			break;
		}
	}

	/// <summary>
	/// Reads the date-axis children that DeserializeAxisCore does not know, converting time-unit
	/// strings through ConvertBaseUnit.
	/// </summary>
	private void BaseDateAxisElementsHandler(XmlReader xmlReader, XlsChartAxis destAxis, RelationsCollection relations)
	{
		if (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Skip();
			return;
		}
		XlsChartCategoryAxis destDateAxis = destAxis as XlsChartCategoryAxis;
		string strpVal;
		string strLocalName = xmlReader.LocalName;
		if (strLocalName == null)
		{
			xmlReader.Skip();
			return;
		}
		if (ChartSerializerTables.DateAxisElements == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(SerializationTags.s_LabelOffset, 0);
			dictionary.Add(SerializationTags.s_majorUnit, 1);
			dictionary.Add(SerializationTags.s_minorUnit, 2);
			dictionary.Add(SerializationTags.s_minorTimeUnit, 3);
			dictionary.Add(SerializationTags.s_majorTimeUnit, 4);
			dictionary.Add(SerializationTags.s_baseTimeUnit, 5);
			ChartSerializerTables.DateAxisElements = dictionary;
		}
		int num;
		if (!ChartSerializerTables.DateAxisElements.TryGetValue(strLocalName, out num))
		{
			xmlReader.Skip();
			return;
		}
		switch (num)
		{
		case 0:
			destDateAxis.Offset = ChartParserCommon.GetIntValue(xmlReader);
			break;
		case 1:
			destDateAxis.MajorUnit = ChartParserCommon.GetDoubleValue(xmlReader);
			break;
		case 2:
			destDateAxis.MinorUnit = ChartParserCommon.GetDoubleValue(xmlReader);
			break;
		case 3:
			strpVal = ChartParserCommon.GetStringValue(xmlReader);
			((XlsChartCategoryAxis)destAxis).MinorUnitScale = ConvertBaseUnit(strpVal);
			break;
		case 4:
			strpVal = ChartParserCommon.GetStringValue(xmlReader);
			((XlsChartCategoryAxis)destAxis).MajorUnitScale = ConvertBaseUnit(strpVal);
			break;
		case 5:
			strpVal = ChartParserCommon.GetStringValue(xmlReader);
			((XlsChartCategoryAxis)destAxis).BaseUnit = ConvertBaseUnit(strpVal);
			break;
		default:
			xmlReader.Skip();
			break;
		}
	}

	/// <summary>
	/// Reads value-axis-only children; crossBetween is stored on the category axis of the same
	/// primary or secondary group, not on the value axis itself.
	/// </summary>
	private void BaseValueAxisElementsHandler(XmlReader xmlReader, XlsChartAxis destAxis, RelationsCollection relations)
	{
		if (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Skip();
			return;
		}
		XlsChartValueAxis destValAxis = destAxis as XlsChartValueAxis;
		string strLocalName = xmlReader.LocalName;
		if (strLocalName == SerializationTags.s_crossBetween)
		{
			string strVal = ChartParserCommon.GetStringValue(xmlReader);
			XlsChart parentChart = destValAxis.ParentXlsChart;
			IChartCategoryAxis categoryAxis = (destValAxis.IsPrimary ? parentChart.PrimaryCategoryAxis : parentChart.SecondaryCategoryAxis);
			// AxisBetweenCategories is true only when the value equals s_Between; any other value
			// sets it to false.
			categoryAxis.AxisBetweenCategories = strVal == SerializationTags.s_Between;
		}
		else if (strLocalName == SerializationTags.s_majorUnit)
		{
			destValAxis.SetMajorUnit(ChartParserCommon.GetDoubleValue(xmlReader));
		}
		else if (strLocalName == SerializationTags.s_minorUnit)
		{
			destValAxis.SetMinorUnit(ChartParserCommon.GetDoubleValue(xmlReader));
		}
		else if (strLocalName == SerializationTags.s_DisplayUnit)
		{
			DeserializeDispUnits(xmlReader, destValAxis, relations);
		}
		else
		{
			xmlReader.Skip();
		}
	}

	/// <summary>
	/// Reads the tick-label and tick-mark skip counts of a series axis, each of which turns off the
	/// matching automatic spacing.
	/// </summary>
	private void BaseSeriesCoreHandler(XmlReader xmlReader, XlsChartAxis destSeriesAxis, RelationsCollection relations)
	{
		if (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Skip();
			return;
		}
		XlsChartSeriesAxis seriesAxis = destSeriesAxis as XlsChartSeriesAxis;
		string strVal = xmlReader.LocalName;
		if (strVal == SerializationTags.s_TickLabelSkip)
		{
			seriesAxis.AutoTickLabelSpacing = false;
			seriesAxis.TickLabelSpacing = ChartParserCommon.GetIntValue(xmlReader);
		}
		else if (strVal == "tickMarkSkip")
		{
			seriesAxis.AutoTickMarkSpacing = false;
			seriesAxis.TickMarkSpacing = ChartParserCommon.GetIntValue(xmlReader);
		}
		else
		{
			xmlReader.Skip();
		}
	}

	/// <summary>
	/// Trims the last character and capitalises the first before a case-sensitive enum parse; for
	/// example "months" becomes "month" and then "Month".
	/// </summary>
	private ChartBaseUnitType ConvertBaseUnit(string textTimeDays)
	{
		string requestValue = UpCaseFirstLetterString(textTimeDays);
		return (ChartBaseUnitType)Enum.Parse(typeof(ChartBaseUnitType), requestValue, ignoreCase: false);
	}

	private string UpCaseFirstLetterString(string strVal)
	{
		strVal = ShortString(strVal);
		// A string of one character or fewer leaves nothing to index here; ShortString already
		// throws on an empty string because Substring receives a length of -1.
		char firstLetter = strVal[0];
		return char.ToUpper(firstLetter) + strVal.Substring(1);
	}

	private string ShortString(string strVal)
	{
		return strVal.Substring(0, strVal.Length - 1);
	}

	/// <summary>
	/// Signature shared by the per-axis handlers; a handler must consume the current node, because
	/// DeserializeAxisCore calls it again only after the reader moves.
	/// </summary>
	private delegate void DeserializeAxis(XmlReader xmlReader, XlsChartAxis destAxis, RelationsCollection relations);
}
