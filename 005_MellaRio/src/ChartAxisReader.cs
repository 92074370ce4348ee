/*
 * Reads chart axis XML into the axis objects of a workbook chart. Each public entry point checks
 * that the reader is on the expected element, steps into it, sets defaults for its axis kind, and
 * hands off to ReadAxis, which walks the children until the closing tag. ReadAxis handles names
 * found in a shared 17-entry lookup table through its switch and passes every other element to a
 * handler delegate for that axis kind. Axis id, deletion flag and manual layout are collected
 * during the walk and applied once after it, and the entry point then reads past the closing tag.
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
using System.Globalization;
using System.Xml;

internal partial class ChartAxisReader
{
	/// <summary>
	/// Builds the two attribute-value maps that ReadTickLabelPosition and ReadTickMark look up.
	/// Each map holds four enum members and is shared by every instance.
	/// </summary>
	static ChartAxisReader()
	{
		ChartAxisReader.tickLabelPositions = new Dictionary<string, TickLabelPositionType>(4);
		ChartAxisReader.tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionHigh);
		ChartAxisReader.tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionLow);
		ChartAxisReader.tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionNextToAxis);
		ChartAxisReader.tickLabelPositions.Add("", TickLabelPositionType.TickLabelPositionNone);
		ChartAxisReader.tickMarkTypes = new Dictionary<string, TickMarkType>(4);
		ChartAxisReader.tickMarkTypes.Add("", TickMarkType.TickMarkNone);
		ChartAxisReader.tickMarkTypes.Add("", TickMarkType.TickMarkInside);
		ChartAxisReader.tickMarkTypes.Add("", TickMarkType.TickMarkOutside);
		ChartAxisReader.tickMarkTypes.Add("", TickMarkType.TickMarkCross);
	}

	/// <summary>
	/// Hands the workbook to ChartBorderReader's static SetWorkbook, because the ChartBorderReader
	/// helpers called throughout this class are static and run after this.
	/// </summary>
	internal ChartAxisReader(XlsWorkbook workbook)
	{
		this.workbook = workbook;
		ChartBorderReader.SetWorkbook(workbook);
	}

	public void ReadCategoryAxis(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("xAxis");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		// Read steps off the start tag onto the first child; ReadAxis then stops on the matching
		// end tag.
		reader.Read();
		// Marks the axis as time-based before reading, and routes elements outside the shared
		// table to ReadDateAxisElement.
		axis.CategoryType = CategoryType.Time;
		this.ReadAxis(reader, axis, relations, chartType, worksheetReader, new ChartAxisReader.AxisReadHandler(this.ReadDateAxisElement));
		// Consumes the end tag that ReadAxis stopped on, leaving the reader on the node after this
		// axis.
		reader.Read();
	}

	public void ReadAutoCategoryAxis(XmlReader reader, XlsChartCategoryAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("xAxis");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		reader.Read();
		// Auto major and auto minor start as true. ReadCategoryAxisElement clears only
		// IsAutoMajor, and only when it reads the tick-label spacing element, so an absent element
		// keeps the automatic settings.
		axis.IsAutoMajor = true;
		axis.IsAutoMinor = true;
		axis.CategoryType = CategoryType.Category;
		this.ReadAxis(reader, axis, relations, chartType, worksheetReader, new ChartAxisReader.AxisReadHandler(this.ReadCategoryAxisElement));
		reader.Read();
	}

	public void ReadValueAxis(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader)
	{
		// Uses an empty id collection.
		this.ReadValueAxisWithIds(reader, axis, relations, chartType, worksheetReader, new AxisIdCollection());
	}

	public void ReadValueAxisWithIds(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader, AxisIdCollection axisIds)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("xAxis");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		reader.Read();
		this.ReadAxis(reader, axis, relations, chartType, worksheetReader, new ChartAxisReader.AxisReadHandler(this.ReadValueAxisElement), axisIds);
		reader.Read();
	}

	public void ReadSeriesAxis(XmlReader reader, XlsChartSeriesAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("xAxis");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		reader.Read();
		// Both spacings start as automatic. ReadSeriesAxisElement turns each one off only when it
		// reads an explicit value for it.
		axis.AutoTickLabelSpacing = true;
		axis.AutoTickMarkSpacing = true;
		this.ReadAxis(reader, axis, relations, chartType, worksheetReader, new ChartAxisReader.AxisReadHandler(this.ReadSeriesAxisElement));
		reader.Read();
	}

	/// <summary>
	/// Scans the list linearly. An empty collection counts as listing every id, so with no filter
	/// any id passes. Example: for a list holding 5 and 9, id 9 gives true and id 7 gives false.
	/// </summary>
	private bool IsAxisIdListed(int axisId, AxisIdCollection axisIds)
	{
		if (axisIds.snp().Count == 0)
		{
			return true;
		}
		int i = 0;
		while (i < axisIds.snp().Count)
		{
			if (axisId == axisIds.snp()[i])
			{
				return true;
			}
			i++;
		}
		return false;
	}

	private void ReadAxis(XmlReader reader, XlsChartAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader, ChartAxisReader.AxisReadHandler handler)
	{
		this.ReadAxis(reader, axis, relations, chartType, worksheetReader, handler, new AxisIdCollection());
	}

	private void ReadAxis(XmlReader reader, XlsChartAxis axis, RelationsCollection relations, ExcelChartType chartType, WorksheetReader2 worksheetReader, ChartAxisReader.AxisReadHandler handler, AxisIdCollection axisIds)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		XlsChart parentXlsChart = axis.ParentXlsChart;
		WorksheetDataHolder dataHolder = parentXlsChart.DataHolder;
		ChartContext context = dataHolder.uxu();
		RelationsCollection chartRelations = parentXlsChart.Relations;
		ManualLayout layout = null;
		axis.Visible = true;
		// Starts at -1, so if no id element is read, the post-loop step can only assign -1.
		int axisId = -1;
		// Null means the element was absent, and then axis.Deleted is left untouched.
		bool? deleted = null;
		axis.Visible = true;
		// These font defaults are set before the children are read, so a text-properties element
		// later in the loop can override them.
		axis.Font.FontName = "Calibri";
		axis.Font.Size = 10.0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Non-element nodes such as whitespace are skipped so that the switch only sees
			// elements.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// The name-to-index table is built on first use and kept in a static field shared by
			// all readers. Its values 0 to 16 match the switch cases below.
			if (LookupTables.bdcp == null)
			{
				LookupTables.bdcp = new Dictionary<string, int>(17)
				{
					{
						"",
						0
					},
					{
						"",
						1
					},
					{
						"",
						2
					},
					{
						"",
						3
					},
					{
						"",
						4
					},
					{
						"",
						5
					},
					{
						"",
						6
					},
					{
						"",
						7
					},
					{
						"",
						8
					},
					{
						"",
						9
					},
					{
						"",
						10
					},
					{
						"",
						11
					},
					{
						"",
						12
					},
					{
						"",
						13
					},
					{
						"",
						14
					},
					{
						"",
						15
					},
					{
						"",
						16
					}
				};
			}
			int index;
			// Names not in the table go to the handler. Every handler must move the reader past
			// the element, because this loop ends only on an end tag.
			if (!LookupTables.bdcp.TryGetValue(reader.LocalName, out index))
			{
				handler(reader, axis, chartRelations);
				continue;
			}
			switch (index)
			{
			case 0:
				axisId = ChartBorderReader.ReadIntValue(reader);
				break;
			case 1:
				layout = this.ReadManualLayout(reader);
				break;
			case 2:
				// Stores the negated value, and the post-loop step negates it again. Example:
				// reading true stores false, so Deleted becomes true.
				deleted = new bool?(!ChartBorderReader.ReadBooleanValue(reader));
				break;
			case 3:
			{
				string position = this.ReadAxisPosition(reader, axis);
				// Enum.Parse is case-sensitive here and throws ArgumentException for text that
				// names no ChartAxisPos member.
				axis.AxisPosition = (ChartAxisPos)Enum.Parse(typeof(ChartAxisPos), position, false);
				// For scatter and bubble charts, two position values switch the local axis to the
				// chart's category axis, chosen as primary or secondary by IsPrimary.
				if (chartType == ExcelChartType.ScatterMarkers || chartType == ExcelChartType.Bubble)
				{
					if (position == "" || position == "")
					{
						IChartCategoryAxis chartCategoryAxis;
						if (axis.IsPrimary)
						{
							chartCategoryAxis = axis.ParentXlsChart.PrimaryCategoryAxis;
						}
						else
						{
							chartCategoryAxis = axis.ParentXlsChart.SecondaryCategoryAxis;
						}
						// From here on, axis refers to that category axis for the rest of the loop
						// and for the steps after it.
						axis = chartCategoryAxis as XlsChartValueAxis;
						axis.Visible = true;
					}
				}
				break;
			}
			case 4:
				// The flag is set before reading, so even an empty gridline element turns the
				// gridlines on.
				axis.HasMajorGridLines = true;
				this.ReadGridLines(reader, axis.MajorGridLines, context, relations);
				break;
			case 5:
				axis.HasMinorGridLines = true;
				this.ReadGridLines(reader, axis.MinorGridLines, context, relations);
				break;
			case 6:
			{
				// The title is read with the chart's own relations, while the gridline and
				// shape-fill cases use the relations argument.
				ChartTextArea2 title = axis.TitleArea as ChartTextArea2;
				ChartBorderReader.ReadChart(reader, title, context, chartRelations);
				break;
			}
			case 7:
				this.ReadNumberFormat(reader, axis);
				break;
			case 8:
				axis.MajorTickMark = this.ReadTickMark(reader);
				break;
			case 9:
				axis.MinorTickMark = this.ReadTickMark(reader);
				break;
			case 10:
				this.ReadTickLabelPosition(reader, axis);
				break;
			case 11:
				this.SkipAxisElement(reader, axis);
				break;
			case 12:
				this.ReadCrosses(reader, axis);
				break;
			case 13:
			{
				// If acxm gives a value axis, the crossing point is read as a double into that
				// axis. Otherwise the axis is treated as a series axis and an integer is read.
				XlsChartValueAxis crossingAxis = ChartAxisHelper.acxm(axis) as XlsChartValueAxis;
				if (crossingAxis != null)
				{
					crossingAxis.CrossesAt = ChartBorderReader.ReadDoubleValue(reader);
				}
				else
				{
					(axis as XlsChartSeriesAxis).CrossesAt = ChartBorderReader.ReadIntValue(reader);
				}
				break;
			}
			case 14:
			{
				XlsChartInterior xlsChartInterior = axis.FrameFormat.Interior as XlsChartInterior;
				// Clearing UseDefaultFormat first makes the fill read below count as explicit
				// formatting. The adapter bundles border, interior, fill, shadow and 3-D format
				// for ReadShapeFill.
				xlsChartInterior.UseDefaultFormat = false;
				PatternShapeFill fill = axis.FrameFormat.Fill as PatternShapeFill;
				ChartFrameFormatAdapter source = new ChartFrameFormatAdapter(axis.FrameFormat.Border as XlsChartBorder, xlsChartInterior, fill, axis.ShadowProperties as ChartShadow, axis.FrameFormat.Format3D);
				ChartBorderReader.ReadShapeFill(reader, source, context, relations);
				break;
			}
			case 15:
				axis.ParagraphType = ChartParagraphType.Default;
				this.ReadTextProperties(reader, axis, worksheetReader);
				break;
			case 16:
				axis.dbb = ChartBorderReader.ReadAttributeValue(reader);
				break;
			default:
				handler(reader, axis, chartRelations);
				break;
			}
		}
		// The parsed id replaces the current AxisId only when the current value equals one of
		// these four values; any other existing id is kept.
		if (axis.AxisId == 57253888 || axis.AxisId == 61870848 || axis.AxisId == 59983360 || axis.AxisId == 62908672)
		{
			axis.AxisId = axisId;
		}
		if (deleted != null)
		{
			axis.Deleted = !deleted.Value;
		}
		if (layout != null)
		{
			// The layout is applied once, after all children are read, to whichever axis the local
			// variable refers to at that point.
			layout.anrg(axis as IGridLineFormat);
		}
	}

	private void ReadTextProperties(XmlReader reader, XlsChartAxis axis, WorksheetReader2 worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException();
		}
		// Font size is reset to 10 before the empty-element check, so an empty element still
		// leaves size 10.
		axis.Font.Size = 10.0;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		// Two child names are handled and all others are skipped. The final Read consumes the end
		// tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == "")
				{
					this.ReadBodyProperties(reader, axis);
				}
				else if (localName == "")
				{
					this.ReadParagraphProperties(reader, axis, worksheetReader);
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
	}

	private void ReadParagraphProperties(XmlReader reader, XlsChartAxis axis, WorksheetReader2 worksheetReader)
	{
		// The loop stops only on an end tag with the compared name, so Read moves past other end
		// tags nested inside.
		while (reader.LocalName != "" || reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
			{
				// Text settings are read with a default size of 10 and then copied into the axis
				// font.
				TextSettings settings = ChartBorderReader.ReadTextSettings(reader, worksheetReader, new float?(10f));
				ChartBorderReader.ReadFontSettings(axis.Font as IInternalFont, settings);
			}
			else
			{
				reader.Read();
			}
		}
		reader.Read();
	}

	private void ReadBodyProperties(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException();
		}
		// The rotation is in 60000ths of a degree, as in DrawingML, so the accepted range of
		// ±5400000 is ±90 degrees. Integer division truncates: 2700000 gives 45 and 1830000 gives
		// 30. Out-of-range values leave the angle unchanged, and XmlConvert.ToInt32 throws
		// FormatException for non-integer text.
		if (reader.MoveToAttribute(""))
		{
			int num = XmlConvert.ToInt32(reader.Value);
			if (num >= -5400000 && num <= 5400000)
			{
				axis.TextRotationAngle = num / 60000;
			}
		}
		if (reader.MoveToAttribute(""))
		{
			axis.Vert = reader.Value;
		}
		// MoveToElement leaves the attribute position, so Skip passes the whole element and its
		// children.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadCrosses(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		// Only one attribute value has an effect: it sets IsMaxCross on the value axis that acxm
		// returns. Any other value leaves the axis unchanged.
		string text = ChartBorderReader.ReadAttributeValue(reader);
		if (text == "")
		{
			XlsChartValueAxis xlsChartValueAxis = ChartAxisHelper.acxm(axis) as XlsChartValueAxis;
			xlsChartValueAxis.IsMaxCross = true;
		}
	}

	private void SkipAxisElement(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		// The element and its subtree are passed over without storing anything; the axis is only
		// checked for null.
		reader.Skip();
	}

	private TickMarkType ReadTickMark(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		string key = ChartBorderReader.ReadAttributeValue(reader);
		// The dictionary indexer throws KeyNotFoundException for a value that is not among the
		// four keys.
		return ChartAxisReader.tickMarkTypes[key];
	}

	private void ReadTickLabelPosition(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		string key = ChartBorderReader.ReadAttributeValue(reader);
		axis.TickLabelPosition = ChartAxisReader.tickLabelPositions[key];
	}

	private void ReadNumberFormat(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		if (reader.MoveToAttribute(""))
		{
			axis.NumberFormat = reader.Value;
		}
		if (reader.MoveToAttribute(""))
		{
			// XmlConvert.ToBoolean accepts true, false, 1 and 0. IsSourceLinked becomes false when
			// the attribute is absent.
			axis.IsSourceLinked = XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			axis.IsSourceLinked = false;
		}
		// Read from an attribute position moves on to the next node after the element.
		reader.Read();
	}

	private void ReadGridLines(XmlReader reader, IChartGridLine gridLine, ChartContext context, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (gridLine == null)
		{
			throw new ArgumentNullException("");
		}
		// An empty element has no children, so the reader only steps past it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
			{
				// A matching child is read as shape fill into the border, shadow and 3-D format.
				// Interior and fill are passed as null.
				ChartFrameFormatAdapter source = new ChartFrameFormatAdapter(gridLine.Border, null, null, gridLine.Shadow, gridLine.Format3D);
				ChartBorderReader.ReadShapeFill(reader, source, context, relations);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private string ReadAxisPosition(XmlReader reader, XlsChartAxis axis)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		// The axis is only null-checked here; the caller parses the returned text.
		return ChartBorderReader.ReadAttributeValue(reader);
	}

	private ManualLayout ReadManualLayout(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		// The result is created before the empty check, so an empty element returns a layout with
		// every value unset.
		ManualLayout result = new ManualLayout();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return result;
		}
		reader.Read();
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
				if (reader.MoveToAttribute(""))
				{
					// Parsing with the invariant culture makes 0.5 read the same whatever the
					// thread culture. anrb is set to true whenever this element appears, even when
					// the attribute is missing.
					result.anrf = new double?(double.Parse(reader.Value, CultureInfo.InvariantCulture));
				}
				result.anrb = new bool?(true);
			}
			else if (localName == "")
			{
				if (ChartBorderReader.ReadAttributeValue(reader) == "")
				{
					// anrc is set only on a match; otherwise it stays null, not false.
					result.anrc = new bool?(true);
				}
			}
			else if (localName == "")
			{
				result.anrd = new double?(ChartBorderReader.ReadDoubleValue(reader));
			}
			else if (localName == "")
			{
				result.anre = new double?(ChartBorderReader.ReadDoubleValue(reader));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return result;
	}

	private void ReadDisplayUnits(XmlReader reader, XlsChartValueAxis axis, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.LocalName != "")
		{
			throw new XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string localName = reader.LocalName;
				if (localName == "")
				{
					this.ReadBuiltInUnit(reader, axis);
				}
				else if (localName == "")
				{
					axis.HasDisplayUnitLabel = true;
					ChartTextArea2 label = axis.DisplayUnitLabel as ChartTextArea2;
					// The label context comes from the workbook's DataHolder, whereas ReadAxis
					// uses the chart's DataHolder.
					ChartContext context = axis.ParentXlsChart.ParentWorkbook.DataHolder;
					ChartBorderReader.ReadChart(reader, label, context, relations);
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
		{
			throw new ArgumentNullException("");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("");
		}
		string text = ChartBorderReader.ReadAttributeValue(reader);
		// The parsed member is cast by its number into ChartDisplayUnitType, so the two enums must
		// give equal numbers to matching units. Unknown text makes Enum.Parse throw
		// ArgumentException.
		Excel2007ChartDisplayUnit displayUnit = (Excel2007ChartDisplayUnit)Enum.Parse(typeof(Excel2007ChartDisplayUnit), text, false);
		axis.DisplayUnit = (ChartDisplayUnitType)displayUnit;
	}

	private void ReadCategoryAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			return;
		}
		XlsChartCategoryAxis xlsChartCategoryAxis = axis as XlsChartCategoryAxis;
		// Each test !(name != "") is simply name equality. Each branch reads one child, and
		// unmatched children are skipped.
		if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.MajorUnit = ChartBorderReader.ReadDoubleValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.TickMarkSpacing = ChartBorderReader.ReadIntValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.Offset = ChartBorderReader.ReadIntValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			// An explicit label spacing clears IsAutoMajor but leaves IsAutoMinor as it was.
			xlsChartCategoryAxis.IsAutoMajor = false;
			xlsChartCategoryAxis.TickLabelSpacing = ChartBorderReader.ReadIntValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.MinorUnit = ChartBorderReader.ReadDoubleValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			CategoryType type;
			// True maps to Automatic and false maps to Category, replacing the Category type set
			// by ReadAutoCategoryAxis.
			if (ChartBorderReader.ReadBooleanValue(reader))
			{
				type = CategoryType.Automatic;
			}
			else
			{
				type = CategoryType.Category;
			}
			xlsChartCategoryAxis.CategoryType = type;
		}
		else if (!(reader.LocalName != ""))
		{
			// Stores the inverse of the boolean that was read.
			xlsChartCategoryAxis.MultiLevelLable = !ChartBorderReader.ReadBooleanValue(reader);
		}
		else
		{
			reader.Skip();
		}
	}

	private void ReadDateAxisElement(XmlReader reader, XlsChartAxis axis, RelationsCollection relations)
	{
		if (reader.NodeType != XmlNodeType.Element)
		{
			reader.Skip();
			return;
		}
		XlsChartCategoryAxis xlsChartCategoryAxis = axis as XlsChartCategoryAxis;
		if (!(reader.LocalName != ""))
		{
			string text = ChartBorderReader.ReadAttributeValue(reader);
			// The unit-scale and base-unit values all pass through ParseBaseUnit, so each must
			// name a ChartBaseUnitType member once reshaped.
			xlsChartCategoryAxis.MinorUnitScale = this.ParseBaseUnit(text);
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.Offset = ChartBorderReader.ReadIntValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			string text = ChartBorderReader.ReadAttributeValue(reader);
			xlsChartCategoryAxis.BaseUnit = this.ParseBaseUnit(text);
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.MinorUnit = ChartBorderReader.ReadDoubleValue(reader);
		}
		else if (!(reader.LocalName != ""))
		{
			string text = ChartBorderReader.ReadAttributeValue(reader);
			xlsChartCategoryAxis.MajorUnitScale = this.ParseBaseUnit(text);
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartCategoryAxis.MajorUnit = ChartBorderReader.ReadDoubleValue(reader);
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
		XlsChartValueAxis xlsChartValueAxis = axis as XlsChartValueAxis;
		if (!(reader.LocalName != ""))
		{
			string text = ChartBorderReader.ReadAttributeValue(reader);
			XlsChart parentXlsChart = xlsChartValueAxis.ParentXlsChart;
			IChartCategoryAxis chartCategoryAxis;
			if (xlsChartValueAxis.IsPrimary)
			{
				chartCategoryAxis = parentXlsChart.PrimaryCategoryAxis;
			}
			else
			{
				chartCategoryAxis = parentXlsChart.SecondaryCategoryAxis;
			}
			// The flag goes to the paired category axis, not to this value axis. It is true only
			// when the attribute equals the compared value and false for any other value.
			chartCategoryAxis.AxisBetweenCategories = (text == "");
		}
		else if (!(reader.LocalName != ""))
		{
			// The double read here goes to dcj, and the next branch passes its double to dcl.
			xlsChartValueAxis.dcj(ChartBorderReader.ReadDoubleValue(reader));
		}
		else if (!(reader.LocalName != ""))
		{
			xlsChartValueAxis.dcl(ChartBorderReader.ReadDoubleValue(reader));
		}
		else if (!(reader.LocalName != ""))
		{
			this.ReadDisplayUnits(reader, xlsChartValueAxis, relations);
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
		XlsChartSeriesAxis xlsChartSeriesAxis = axis as XlsChartSeriesAxis;
		string localName = reader.LocalName;
		if (localName == "")
		{
			// An explicit value overrides the automatic default set in ReadSeriesAxis.
			xlsChartSeriesAxis.AutoTickLabelSpacing = false;
			xlsChartSeriesAxis.TickLabelSpacing = ChartBorderReader.ReadIntValue(reader);
		}
		else if (localName == "")
		{
			xlsChartSeriesAxis.AutoTickMarkSpacing = false;
			xlsChartSeriesAxis.TickMarkSpacing = ChartBorderReader.ReadIntValue(reader);
		}
		else
		{
			reader.Skip();
		}
	}

	private ChartBaseUnitType ParseBaseUnit(string value)
	{
		// Example: months becomes Month through ToEnumName, and then a case-sensitive Enum.Parse
		// runs, which throws if no member has that name.
		value = this.ToEnumName(value);
		return (ChartBaseUnitType)Enum.Parse(typeof(ChartBaseUnitType), value, false);
	}

	private string ToEnumName(string value)
	{
		// Drops the last character and uppercases the first. Empty input throws in Substring, and
		// single-character input throws at value[0].
		value = this.TrimLastChar(value);
		char c = value[0];
		return char.ToUpper(c).ToString() + value.Substring(1);
	}

	private string TrimLastChar(string value)
	{
		return value.Substring(0, value.Length - 1);
	}

	/// <summary>
	/// ReadAxis sets the same font name and size as literals rather than through these constants.
	/// </summary>
	public const string DefaultFontName = "Calibri";

	public const float DefaultFontSize = 10f;

	/// <summary>
	/// Maps tick-label position attribute values to enum members; filled once by the static
	/// constructor.
	/// </summary>
	private static Dictionary<string, TickLabelPositionType> tickLabelPositions;

	private static Dictionary<string, TickMarkType> tickMarkTypes;

	private XlsWorkbook workbook;

	/// <summary>
	/// Signature of the per-axis-kind handlers that ReadAxis calls for elements its switch does not
	/// handle.
	/// </summary>
	private delegate void AxisReadHandler(XmlReader reader, XlsChartAxis axis, RelationsCollection relations);
}
