/*
 * Turns one chart cell record into a chart object on a worksheet, then fills that chart from a
 * "chart.xml" archive entry. ReadCellRecord places the chart through CreateChart, parses the entry
 * and reads its "style" definitions into the shared styles table before walking the "plot"
 * elements. The walk runs ReadPlots, ReadPlot, ReadPlotElements and ReadSeries, which calls
 * ReadTitle, ApplyTitleText and ReadDataPoints; each step looks styles up by name, so styles must
 * be loaded first. The remaining helpers convert lengths, colors, angles, cell references and type
 * keywords into the values those steps need.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.XPath;

internal partial class ChartReader
{
	/// <summary>
	/// Supplies the archive (aytl) that OpenEntry reads from and the aytc.afos() object passed to
	/// new series and to the unit conversions.
	/// </summary>
	private WorkbookContext4 workbook;
	/// <summary>
	/// Maps each style's "value" attribute to the CellFormat13 built by ReadStyle. ReadStyles
	/// clears and refills it for every chart, and every later step reads it; a name that is not
	/// present returns null from the Hashtable.
	/// </summary>
	private Hashtable styles;
	internal ChartReader(WorkbookContext4 context)
	{
		workbook = context;
		styles = new Hashtable();
	}
	/// <summary>
	/// Does work only when the element carries attributes; either way the reader is skipped past
	/// the whole element, children included, so the caller resumes at the next sibling.
	/// </summary>
	internal void ReadCellRecord(Worksheet2 sheet, int row, int column, Hashtable attributes, XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			CellFormat13 format = new CellFormat13();
			while (reader.MoveToNextAttribute())
			{
				// The attribute name is compared in lower case, so "BCOL" also matches. Only this
				// attribute is read; all others are passed over.
				if (reader.LocalName.ToLower() == "bcol")
				{
					format.ywc(SpreadsheetTextHelper.StripLeadingPrefix(reader.Value));
				}
			}
			// Returns the reader from the attribute position to the element itself, so that the
			// Skip below skips the element and its content.
			reader.MoveToElement();
			WorkbookContext2 chart = CreateChart(sheet, attributes, format, row, column);
			// The legend flag starts as false here, and ReadPlotElements sets it to true only when
			// a "legend" element is present.
			chart.rpf(false);
			// The entry path is format.ywb() with "chart.xml" appended. OpenEntry returns null
			// when the archive has no such entry.
			System.IO.Stream stream = OpenEntry(format.ywb() + "chart.xml");
			XmlDocument document = XmlHelper2.bayy(stream);
			// Styles are loaded before the plots because plot, series, title and point handling
			// all look styles up by name.
			XmlNodeList styleNodes = document.GetElementsByTagName("chart");
			ReadStyles(styleNodes);
			XmlNodeList plotNodes = document.GetElementsByTagName("plot");
			ReadPlots(plotNodes, chart);
		}
		reader.Skip();
	}
	/// <summary>
	/// Chooses the unit by searching for "pt", "in" or "cm" anywhere in the lower-cased text and
	/// then drops the last two characters. Points become pixels at 96/72: "12pt" gives 12*96/72 =
	/// 16.0, plus 0.005, which truncates to 16. "1.5in" gives 1.5*96 = 144. The "cm" branch and
	/// plain numbers are only truncated, so "3cm" gives 3.
	/// </summary>
	public static int ParseLengthToPixels(string value)
	{
		if (value.ToLower().IndexOf("pt") > -1)
		{
			return (int)(double.Parse(value.Substring(0, value.Length - 2)) * 96 / 72 + 0.005);
		}
		if (value.ToLower().IndexOf("in") > -1)
		{
			return (int)(double.Parse(value.Substring(0, value.Length - 2)) * 96);
		}
		if (value.ToLower().IndexOf("cm") > -1)
		{
			return (int)double.Parse(value.Substring(0, value.Length - 2));
		}
		return (int)double.Parse(value);
	}
	/// <summary>
	/// Reads "x", "y", "w" and "h" as pixel lengths, so these keys must be present: ToString on a
	/// missing entry throws NullReferenceException. The optional "image" entry selects how the
	/// chart is anchored.
	/// </summary>
	private WorkbookContext2 CreateChart(Worksheet2 sheet, Hashtable attributes, CellFormat13 format, int row, int column)
	{
		int imageRow = -1, imageColumn = -1;
		// Keeps only the text after the last '/'. A missing "image" stays null, and that null
		// selects the rectangle placement below.
		string image = GetFileName((string)attributes["image"]);
		int left = ParseLengthToPixels(attributes["x"].ToString());
		int top = ParseLengthToPixels(attributes["y"].ToString());
		int width = ParseLengthToPixels(attributes["w"].ToString());
		int height = ParseLengthToPixels(attributes["h"].ToString());
		int chartIndex = -1;
		// Without an image, the chart is added by its pixel rectangle. With an image, the file
		// name is parsed into a row and column and passed to amnx together with the cell position.
		// Both paths fetch the chart back by the returned index and call fte with the same
		// position and size.
		if (image == null)
		{
			chartIndex = sheet.lpe().amnw(format.ywd(), left, top, width, height);
			WorkbookContext2 chart = sheet.lpe().amnw(chartIndex);
			chart.roy().fte(row, top, column, left, height, width);
			return chart;
		}
		DateConverter.avgo(image, out imageRow, out imageColumn);
		chartIndex = sheet.lpe().amnx(format.ywd(), row, column, imageRow, imageColumn);
		WorkbookContext2 imageChart = sheet.lpe().amnw(chartIndex);
		imageChart.roy().fte(row, top, column, left, height, width);
		return imageChart;
	}
	/// <summary>
	/// Passes the children of each "ser" element to ReadPlot and ignores every other child. Every
	/// child that is not text is cast to XmlElement, so the children must be elements or text.
	/// </summary>
	private void ReadPlots(XmlNodeList nodes, WorkbookContext2 chart)
	{
		for (int index = 0; index < nodes.Count; index++)
		{
			XmlElement plot = (XmlElement)(object)nodes[index];
			XmlNodeList children = plot.ChildNodes;
			foreach (object child in children)
			{
				if (!(child is System.Xml.XmlText))
				{
					switch (((XmlElement)child).LocalName)
					{
						case "ser":
						ReadPlot(((XmlElement)child).ChildNodes, chart);
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Handles only "area" children. An area of type "none" returns at once, so the areas after it
	/// are not read. Otherwise it sets the chart kind, the size and the background before the
	/// nested elements are read.
	/// </summary>
	private void ReadPlot(XmlNodeList nodes, WorkbookContext2 chart)
	{
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			if (element.LocalName != "area")
			{
				continue;
			}
			string type = CodeTranslator.GetAttributeValue(element, "type");
			if (type == "none")
			{
				return;
			}
			// The kind is set first because ReadPlotElements reads chart.rpx() while it handles
			// "rect" elements.
			chart.rot(GetPlotKind(type));
			// The value is cast to int and back to double, so "2.7" is stored as 2.0. ParseLength
			// strips an "in" or "pt" suffix without scaling.
			chart.roy().fvr((double)(int)ParseLength(CodeTranslator.GetAttributeValue(element, "w")));
			chart.roy().fuj((double)(int)ParseLength(CodeTranslator.GetAttributeValue(element, "h")));
			string styleName = CodeTranslator.GetAttributeValue(element, "style");
			if (!IsNullOrEmpty(styleName))
			{
				// A style name given here must exist in the table, because the color is read from
				// the looked-up style without a null check.
				CellFormat13 style = (CellFormat13)styles[styleName];
				System.Drawing.Color color = style.ywe();
				// An empty color falls back to white, so a styled area always ends up with an
				// explicit background.
				if (color.IsEmpty)
				{
					chart.rqd().rla().orr(System.Drawing.Color.White);
				}
				else
				{
					chart.rqd().rla().orr(style.ywe());
				}
			}
			ReadPlotElements(element.ChildNodes, chart);
		}
	}
	/// <summary>
	/// Dispatches the children of one area. "title" sets the chart title's line style, rotation and
	/// position; "legend" sets the legend's position and marks the legend as present; "rect" sets
	/// the plot rectangle, adjusts the chart kind and reads the series. Other names are ignored.
	/// </summary>
	private void ReadPlotElements(XmlNodeList nodes, WorkbookContext2 chart)
	{
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			switch (element.LocalName)
			{
				case "title":
				{
					string titleStyleName = CodeTranslator.GetAttributeValue(element, "style");
					if (!IsNullOrEmpty(titleStyleName))
					{
						CellFormat13 titleStyle = (CellFormat13)styles[titleStyleName];
						// Here a missing title style is tolerated, so an unknown style name only
						// skips the styling.
						if (titleStyle != null)
						{
							chart.rqa().__n2c624232cdd221771294dfbb().xqy(titleStyle.ywr());
						}
						if (titleStyle != null && !IsNullOrEmpty(titleStyle.ywm()))
						{
							chart.rqa().adxz(NormalizeAngle(titleStyle.ywm()));
						}
						string titleX = CodeTranslator.GetAttributeValue(element, "x");
						if (!IsNullOrEmpty(titleX))
						{
							// A position is parsed, passed through CentimetersToInches and scaled
							// by ToChartX, so it is stored in units of 4000 per roy().fwd(). An
							// empty "x" leaves the existing value in place.
							chart.rqa().__n4e07408562bedb8b60ce05c1((int)ToChartX(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(titleX))));
						}
						string titleY = CodeTranslator.GetAttributeValue(element, "y");
						if (!IsNullOrEmpty(titleY))
						{
							chart.rqa().rlg((int)ToChartY(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(titleY))));
						}
					}
					// The title text is read even when no style is named.
					ReadChartTitle(element.ChildNodes, chart);
					break;
				}
				case "legend":
				{
					// An unknown "pos" value maps to TNONE through ParseTickMark.
					string position = CodeTranslator.GetAttributeValue(element, "pos");
					if (!IsNullOrEmpty(position))
					{
						chart.rpe().abcq(ParseTickMark(position));
					}
					string legendX = CodeTranslator.GetAttributeValue(element, "x");
					if (!IsNullOrEmpty(legendX))
					{
						chart.rpe().__n4e07408562bedb8b60ce05c1((int)ToChartX(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(legendX))));
					}
					string legendY = CodeTranslator.GetAttributeValue(element, "y");
					if (!IsNullOrEmpty(legendY))
					{
						chart.rpe().rlg((int)ToChartY(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(legendY))));
					}
					// This overrides the false set in ReadCellRecord, so a chart shows the legend
					// flag only when this element exists.
					chart.rpf(true);
					break;
				}
				case "rect":
				{
					string plotStyleName = CodeTranslator.GetAttributeValue(element, "style");
					// The range reference is normalized here and expanded per series in ReadSeries
					// when a series has no "fmt" formula of its own.
					string reference = ParseReference(CodeTranslator.GetAttributeValue(element, "ref"));
					string rangeMode = CodeTranslator.GetAttributeValue(element, "mode");
					string left = CodeTranslator.GetAttributeValue(element, "x");
					if (!IsNullOrEmpty(left))
					{
						chart.rqc().__n4e07408562bedb8b60ce05c1((int)ToChartX(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(left))));
					}
					string top = CodeTranslator.GetAttributeValue(element, "y");
					if (!IsNullOrEmpty(top))
					{
						chart.rqc().rlg((int)ToChartY(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(top))));
					}
					string right = CodeTranslator.GetAttributeValue(element, "x2");
					// Width and height come from x2 minus x and y2 minus y. Unlike x and y alone,
					// these are parsed without an empty check, so all four attributes must be
					// present and numeric or double.Parse throws.
					chart.rqc().__nef2d127de37b942baad06145((int)ToChartX(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(right) - ParseLength(left))));
					string bottom = CodeTranslator.GetAttributeValue(element, "y2");
					chart.rqc().__ne7f6c011776e8db7cd330b54((int)ToChartY(chart, SpreadsheetTextHelper.CentimetersToInches(ParseLength(bottom) - ParseLength(top))));
					string lineName = CodeTranslator.GetAttributeValue(element, "ln");
					chart.rqc().abbn(lineName);
					if (IsNullOrEmpty(plotStyleName))
					{
						break;
					}
					CellFormat13 plotStyle = (CellFormat13)styles[plotStyleName];
					// When the style's yws flag is set, the kind chosen by GetPlotKind is
					// remapped. For kinds declared after LINE_STACKED, only DOUGHNUT and
					// SURFACE_WIREFRAME_3D change; for the others, only COLUMN_CLUSTERED and
					// LINE_STACKED change. The comparison relies on the declared order of
					// TokenKind5.
					if (plotStyle.yws())
					{
						TokenKind5 kind = chart.rpx();
						if (kind > TokenKind5.LINE_STACKED)
						{
							if (kind == TokenKind5.DOUGHNUT)
							{
								chart.rot(TokenKind5.SURFACE_3D);
							}
							else if (kind == TokenKind5.SURFACE_WIREFRAME_3D)
							{
								chart.rot(TokenKind5.SURFACE_CONTOUR);
							}
						}
						else if (kind == TokenKind5.COLUMN_CLUSTERED)
						{
							chart.rot(TokenKind5.COLUMN_3D_CLUSTERED);
						}
						else if (kind == TokenKind5.LINE_STACKED)
						{
							// A LINE_STACKED kind splits on the ywh flag: without it the kind
							// becomes LINE_MARKERS_STACKED_100, and with it the kind becomes
							// BAR_STACKED_100.
							if (!plotStyle.ywh())
							{
								chart.rot(TokenKind5.LINE_MARKERS_STACKED_100);
							}
							else
							{
								chart.rot(TokenKind5.BAR_STACKED_100);
							}
						}
					}
					chart.rot(plotStyle.ywt());
					// The same plot style, together with the yws flag, also drives the per-series
					// kind in GetSeriesKind.
					ReadSeries(element.ChildNodes, chart, plotStyle, reference, rangeMode);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Scales a length against roy().fwd(). For example, 2.0 with fwd() at 8000 gives 2*4000/8000 =
	/// 1.0. Callers truncate the result to int.
	/// </summary>
	private double ToChartX(WorkbookContext2 chart, double value)
	{
		return value * 4000.0 / chart.roy().fwd();
	}
	/// <summary>
	/// Same scaling as ToChartX, but against roy().fwj(), which the callers use for vertical
	/// values.
	/// </summary>
	private double ToChartY(WorkbookContext2 chart, double value)
	{
		return value * 4000.0 / chart.roy().fwj();
	}
	/// <summary>
	/// Each "title" child overwrites adxm, so when there are several, the last one's text is kept.
	/// </summary>
	private void ReadChartTitle(XmlNodeList nodes, WorkbookContext2 chart)
	{
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (!(node is System.Xml.XmlText))
			{
				XmlElement element = (XmlElement)node;
				switch (element.LocalName)
				{
					case "title":
					chart.rqa().adxm = element.InnerText;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Walks one rect's children. "secondaryCategories" styles a title or axis title and collects a
	/// title reference; "secondaryValues" builds one series; "bubbleSize" colors the plot area.
	/// seriesIndex is shared across the loop so that each series gets the next number and its
	/// matching expanded range row.
	/// </summary>
	private void ReadSeries(XmlNodeList nodes, WorkbookContext2 chart, CellFormat13 plotStyle, string reference, string rangeMode)
	{
		int seriesIndex = -1;
		bool isThreeD = plotStyle.yws();
		string titleReference = null;
		string nodeReference = null;
		string[] expandedReferences = null;
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			string name = element.LocalName;
			// The name table is built on the first call and kept in the static LookupTables.bcyc
			// for later calls.
			if (LookupTables.bcyc == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(6);
				table.Add("primaryCategories", 0);
				table.Add("primaryValues", 1);
				table.Add("secondaryCategories", 2);
				table.Add("secondaryValues", 3);
				table.Add("bubbleSize", 4);
				table.Add("tertiaryValues", 5);
				LookupTables.bcyc = table;
			}
			int kindIndex;
			// Names missing from the table are skipped. "primaryCategories", "primaryValues" and
			// "tertiaryValues" are in the table but have no case below, so they also do nothing.
			if (!LookupTables.bcyc.TryGetValue(name, out kindIndex))
			{
				continue;
			}
			switch (kindIndex)
			{
				case 2:
				{
					CodeTranslator.GetAttributeValue(element, "id");
					string target = CodeTranslator.GetAttributeValue(element, "target");
					string titleStyleName = CodeTranslator.GetAttributeValue(element, "style");
					if (!IsNullOrEmpty(titleStyleName))
					{
						CellFormat13 titleStyle = (CellFormat13)styles[titleStyleName];
						if (titleStyle != null)
						{
							// "target" picks the part to style: rqe for "title", rqf for
							// "xaxtitle", rqh for "zaxtitle" and rqg for "yaxtitle". Each gets the
							// style's line color, fill type, line style, yxc value and, when
							// given, a rotation folded by NormalizeRotation.
							switch (target)
							{
								case "title":
								// arfo is called twice: once with the style's Color (ywf) and once
								// with its FillType2 (ywp).
								chart.rqe().tyw().arfo(titleStyle.ywf());
								chart.rqe().tyw().arfo(titleStyle.ywp());
								chart.rqe().tzj().aksf().xqy(titleStyle.ywr().xrg());
								chart.rqe().tyd(titleStyle.yxc());
								if (titleStyle.ywm() != null)
								{
									chart.rqe().tzj().aksi(NormalizeRotation(titleStyle.ywm()));
								}
								break;
								case "xaxtitle":
								chart.rqf().tyw().arfo(titleStyle.ywf());
								chart.rqf().tyw().arfo(titleStyle.ywp());
								chart.rqf().tzj().aksf().xqy(titleStyle.ywr().xrg());
								chart.rqf().tyd(titleStyle.yxc());
								if (titleStyle.ywm() != null)
								{
									chart.rqf().tzj().aksi(NormalizeRotation(titleStyle.ywm()));
								}
								break;
								case "zaxtitle":
								chart.rqh().tyw().arfo(titleStyle.ywf());
								chart.rqh().tyw().arfo(titleStyle.ywp());
								chart.rqh().tzj().aksf().xqy(titleStyle.ywr().xrg());
								chart.rqh().tyd(titleStyle.yxc());
								if (titleStyle.ywm() != null)
								{
									chart.rqh().tzj().aksi(NormalizeRotation(titleStyle.ywm()));
								}
								break;
								case "yaxtitle":
								chart.rqg().tyw().arfo(titleStyle.ywf());
								chart.rqg().tyw().arfo(titleStyle.ywp());
								chart.rqg().tzj().aksf().xqy(titleStyle.ywr().xrg());
								chart.rqg().tyd(titleStyle.yxc());
								if (titleStyle.ywm() != null)
								{
									chart.rqg().tzj().aksi(NormalizeRotation(titleStyle.ywm()));
								}
								break;
							}
						}
					}
					// ReadTitle reports the last "strref" formula it finds. Only the first
					// non-null reference across all title elements is kept for use after the loop.
					ReadTitle(element.ChildNodes, chart, target, out nodeReference);
					if (titleReference == null)
					{
						titleReference = nodeReference;
					}
					break;
				}
				case 3:
				{
					// The series style is looked up by the "ref" attribute and may be null; the
					// copies below check for null before reading it.
					string seriesStyleName = CodeTranslator.GetAttributeValue(element, "ref");
					CellFormat13 seriesStyle = (CellFormat13)styles[seriesStyleName];
					string formula = ParseReference(CodeTranslator.GetAttributeValue(element, "fmt"));
					string typeName = CodeTranslator.GetAttributeValue(element, "code");
					string axisFlag = CodeTranslator.GetAttributeValue(element, "ns");
					// The index is incremented before use, so the first series is 0. The same
					// value numbers the series and selects its row in expandedReferences.
					seriesIndex = seriesIndex + 1;
					CellRecord3 series = new CellRecord3(workbook.aytc.afos(), chart.rpz(), seriesIndex);
					TokenKind5 seriesKind = chart.rpx();
					string seriesName = CodeTranslator.GetAttributeValue(element, "name");
					if (!IsNullOrEmpty(seriesName))
					{
						// The name is stored as a formula: "=" followed by the first part that
						// ExtractFirstPart returns.
						series.auka(string.Concat("=", SpreadsheetTextHelper.ExtractFirstPart(seriesName)));
					}
					// An AREA_3D_STACKED_100 chart keeps the chart's kind for every series; all
					// other charts derive it from the "code" attribute.
					if (chart.rpx() != TokenKind5.AREA_3D_STACKED_100)
					{
						seriesKind = GetSeriesKind(chart, typeName, plotStyle, seriesStyle, isThreeD);
					}
					bool isSecondary = axisFlag == "r";
					// Series with the same kind and the same secondary flag share a CellData
					// group. Each matching group is passed to auju, and a new group is created and
					// registered only when none matched.
					for (int dataIndex = 0; dataIndex < chart.rpy().Count; dataIndex++)
					{
						if (chart.rpy().mkq(dataIndex).akux() == seriesKind && isSecondary == chart.rpy().mkq(dataIndex).akvb())
						{
							series.auju(chart.rpy().mkq(dataIndex));
						}
					}
					if (series.aujl() == null)
					{
						CellData data = new CellData(chart.rpy(), seriesKind, isSecondary);
						chart.rpy().mkp(data);
						series.auju(data);
					}
					series.aujk(seriesKind);
					// A numeric ywq value is turned around: 90 minus the value, with 360 added
					// when the result is negative. For example, 30 gives 60 and 120 gives -30,
					// then 330. A value that is not a number is ignored by the empty catch.
					if (plotStyle.ywq() != null && !"auto".Equals(plotStyle.ywq()))
					{
						try
						{
							int angle = int.Parse(plotStyle.ywq());
							angle = 90 - angle;
							if (angle < 0)
							{
								angle += 360;
							}
							series.aujk((short)angle);
						}
						catch
						{
						}
					}
					series.aukg(formula);
					// Only a missing "fmt" attribute falls back to the range, because
					// ParseReference returns "" unchanged. The range is expanded once per call,
					// and seriesIndex must stay below the number of rows it yields.
					if (formula == null && reference != null)
					{
						if (expandedReferences == null)
						{
							expandedReferences = ExpandRange(reference, rangeMode);
						}
						series.aukg(expandedReferences[seriesIndex]);
					}
					chart.rpz().aksw(series);
					// Style values are copied only when they differ from their empty or default
					// form, so unset style parts leave the series defaults alone.
					if (seriesStyle != null && !seriesStyle.ywe().IsEmpty)
					{
						series.auji().orr(seriesStyle.ywe());
					}
					if (seriesStyle != null && !seriesStyle.ywf().IsEmpty)
					{
						series.aujr().arfo(seriesStyle.ywf());
					}
					if (seriesStyle != null && seriesStyle.ywp() != FillType2.NONE)
					{
						series.aujr().arfo(seriesStyle.ywp());
					}
					if (seriesStyle != null && seriesStyle.ywv() != 0)
					{
						series.aujr().arge((double)seriesStyle.ywv());
					}
					if (seriesStyle != null)
					{
						if (seriesStyle.ywz() != AlignmentKind4.NONE)
						{
							series.aukv().aebn(seriesStyle.ywz());
						}
						series.aukv().aebi(seriesStyle.ywj());
						if (seriesStyle.yxb())
						{
							series.aukv().aebl(true);
						}
						if (seriesStyle.ywg())
						{
							series.aukv().aebi(PaperSize2.Value, true);
						}
						// "all" turns on both the Count and Formula flags; "count" and "formula"
						// each turn on one.
						if (seriesStyle.yxa() == "all")
						{
							series.aukv().aebi(PaperSize2.Count, true);
							series.aukv().aebi(PaperSize2.Formula, true);
						}
						else if (seriesStyle.yxa() == "count")
						{
							series.aukv().aebi(PaperSize2.Count, true);
						}
						else if (seriesStyle.yxa() == "formula")
						{
							series.aukv().aebi(PaperSize2.Formula, true);
						}
					}
					// Points are read last so that they work on a series that already has its kind
					// and style.
					ReadDataPoints(element.ChildNodes, chart, series, seriesStyle);
					break;
				}
				// Picks the target by chart.rrq(): the plot rectangle's fill and border when it is
				// false, rra() when it is true. A missing color or an ywn value of "none" gives
				// white.
				case 4:
				{
					string areaStyleName = CodeTranslator.GetAttributeValue(element, "style");
					if (IsNullOrEmpty(areaStyleName))
					{
						break;
					}
					CellFormat13 areaStyle = (CellFormat13)styles[areaStyleName];
					System.Drawing.Color areaColor = areaStyle.ywe();
					if (!areaColor.IsEmpty && areaStyle.ywn() != "none")
					{
						if (!chart.rrq())
						{
							chart.rqc().rla().orr(areaStyle.ywe());
						}
						else
						{
							chart.rra().orr(areaStyle.ywe());
						}
					}
					else
					{
						if (!chart.rrq())
						{
							chart.rqc().rla().orr(System.Drawing.Color.White);
						}
						else
						{
							chart.rra().orr(System.Drawing.Color.White);
						}
					}
					System.Drawing.Color borderColor = areaStyle.ywf();
					if (!borderColor.IsEmpty)
					{
						if (!chart.rrq())
						{
							chart.rqc().rky().arfo(areaStyle.ywf());
						}
						else
						{
							chart.rra().osc().arfo(areaStyle.ywf());
						}
					}
					break;
				}
			}
		}
		// The title reference is applied only when it is non-empty and HasDataReference returns
		// false for it.
		if (!IsNullOrEmpty(titleReference) && !HasDataReference(titleReference))
		{
			chart.rpz().aksv(ParseReference(titleReference));
		}
		chart.rpm(false);
	}
	/// <summary>
	/// Scans the title's children: "v" applies the text with the style named by "r", "tx" applies
	/// the line color of the style named by "sid", and "strref" reports its "f" formula, with later
	/// ones replacing earlier ones.
	/// </summary>
	private void ReadTitle(XmlNodeList nodes, WorkbookContext2 chart, string target, out string reference)
	{
		reference = null;
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			string name = element.LocalName;
			if (name == "v")
			{
				string styleName = CodeTranslator.GetAttributeValue(element, "r");
				ApplyTitleText(element.ChildNodes, chart, target, styleName);
			}
			else if (name == "tx")
			{
				CodeTranslator.GetAttributeValue(element, "id");
				string colorStyleName = CodeTranslator.GetAttributeValue(element, "sid");
				if (IsNullOrEmpty(colorStyleName))
				{
					continue;
				}
				// A "sid" that is given must name an existing style, because ywf() is read without
				// a null check.
				CellFormat13 style = (CellFormat13)styles[colorStyleName];
				switch (target)
				{
					case "title":
					chart.rqe().tzy().arfo(style.ywf());
					break;
					case "xaxtitle":
					chart.rqf().tzy().arfo(style.ywf());
					break;
					case "zaxtitle":
					chart.rqh().tzy().arfo(style.ywf());
					break;
					case "yaxtitle":
					chart.rqg().tzy().arfo(style.ywf());
					break;
				}
			}
			else if (name == "strref")
			{
				reference = CodeTranslator.GetAttributeValue(element, "f");
			}
		}
	}
	/// <summary>
	/// Writes the InnerText of each "p" child into the title selected by target, so a later
	/// paragraph replaces an earlier one. A rotation is applied only when the style exists and has
	/// a non-empty ywm value.
	/// </summary>
	private void ApplyTitleText(XmlNodeList nodes, WorkbookContext2 chart, string target, string styleName)
	{
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			if (element.LocalName != "p")
			{
				continue;
			}
			CellFormat13 style = (CellFormat13)styles[styleName];
			if (target == "title")
			{
				chart.rqe().tzr().adxm = element.InnerText;
				if (style != null && !IsNullOrEmpty(style.ywm()))
				{
					chart.rqe().tzr().adxz(NormalizeAngle(style.ywm()));
				}
			}
			if (target == "xaxtitle")
			{
				chart.rqf().tzr().adxm = element.InnerText;
				if (style != null && !IsNullOrEmpty(style.ywm()))
				{
					chart.rqf().tzr().adxz(NormalizeAngle(style.ywm()));
				}
			}
			if (target == "zaxtitle")
			{
				chart.rqh().tzr().adxm = element.InnerText;
				if (style != null && !IsNullOrEmpty(style.ywm()))
				{
					chart.rqh().tzr().adxz(NormalizeAngle(style.ywm()));
				}
			}
			if (target == "yaxtitle")
			{
				chart.rqg().tzr().adxm = element.InnerText;
				if (style != null && !IsNullOrEmpty(style.ywm()))
				{
					chart.rqg().tzr().adxz(NormalizeAngle(style.ywm()));
				}
			}
		}
	}
	/// <summary>
	/// Walks the point list while pointIndex counts positions. "text" elements do not advance it,
	/// other non-"pt" elements advance it by one, and a "pt" advances it by one or by its "repeat"
	/// count. The four branches cover every combination of an empty or present style and repeat.
	/// </summary>
	private void ReadDataPoints(XmlNodeList nodes, WorkbookContext2 chart, CellRecord3 series, CellFormat13 seriesStyle)
	{
		int pointIndex = 0;
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			string name = element.LocalName;
			if (name == "text")
			{
				continue;
			}
			if (name != "pt")
			{
				pointIndex++;
				continue;
			}
			string styleName = CodeTranslator.GetAttributeValue(element, "style");
			string repeat = CodeTranslator.GetAttributeValue(element, "repeat");
			// A series style whose ywo is "none" turns the flag off on the point at the current
			// index before that point is formatted.
			if (seriesStyle.ywo() == "none")
			{
				series.aujm().khc(pointIndex).abee().argg(false);
			}
			// For these four kinds, ApplyPointFormat formats the series-wide aulc() instead of a
			// single point, so it does not use pointIndex; the index still advances.
			bool variesByPoint = chart.rpx() == TokenKind5.CONE_CLUSTERED || chart.rpx() == TokenKind5.DOUGHNUT || chart.rpx() == TokenKind5.DOUGHNUT_EXPLODED || chart.rpx() == TokenKind5.RADAR;
			if (IsNullOrEmpty(repeat) && IsNullOrEmpty(styleName))
			{
				if (variesByPoint)
				{
					ApplyPointFormat(series, seriesStyle);
				}
				else if (!seriesStyle.ywe().IsEmpty)
				{
					series.aujm().khc(pointIndex).abeg().orr(seriesStyle.ywe());
				}
				pointIndex++;
			}
			else if (IsNullOrEmpty(styleName))
			{
				if (variesByPoint)
				{
					// repeat is parsed on every pass. "3" covers three points, and text that is
					// not a number throws FormatException.
					for (int count = 0; count < int.Parse(repeat); count++)
					{
						ApplyPointFormat(series, seriesStyle);
						pointIndex++;
					}
				}
				else
				{
					for (int count = 0; count < int.Parse(repeat); count++)
					{
						if (seriesStyle != null && !seriesStyle.ywe().IsEmpty)
						{
							series.aujm().khc(pointIndex).abeg().orr(seriesStyle.ywe());
						}
						pointIndex++;
					}
				}
			}
			else if (IsNullOrEmpty(repeat))
			{
				CellFormat13 pointStyle = (CellFormat13)styles[styleName];
				if (variesByPoint)
				{
					ApplyPointFormat(series, seriesStyle);
				}
				else if (!seriesStyle.ywe().IsEmpty)
				{
					// When the series has a color, the point's own color wins unless it is empty,
					// in which case the series color is used.
					if (!pointStyle.ywe().IsEmpty)
					{
						series.aujm().khc(pointIndex).abeg().orr(pointStyle.ywe());
					}
					else
					{
						series.aujm().khc(pointIndex).abeg().orr(seriesStyle.ywe());
					}
				}
				// A non-empty ywl value on the point style is parsed as an integer and stored on
				// the point through abdz.
				if (!IsNullOrEmpty(pointStyle.ywl()))
				{
					series.aujm().khc(pointIndex).abdz(int.Parse(pointStyle.ywl()));
				}
				pointIndex++;
			}
			else
			{
				CellFormat13 pointStyle = (CellFormat13)styles[styleName];
				if (variesByPoint)
				{
					for (int count = 0; count < int.Parse(repeat); count++)
					{
						ApplyPointFormat(series, seriesStyle);
						pointIndex++;
					}
				}
				else
				{
					// In the repeat-with-style case, the point style's color is applied only when
					// the series color is not empty.
					for (int count = 0; count < int.Parse(repeat); count++)
					{
						if (!seriesStyle.ywe().IsEmpty)
						{
							series.aujm().khc(pointIndex).abeg().orr(pointStyle.ywe());
						}
						pointIndex++;
					}
				}
				if (!IsNullOrEmpty(pointStyle.ywl()))
				{
					series.aujm().khc(pointIndex).abdz(int.Parse(pointStyle.ywl()));
				}
			}
		}
	}
	/// <summary>
	/// Copies the set parts of a style onto series.aulc(): line color, fill color, format kind, a
	/// width converted to pixels, and ywy stored as 1 minus its value, so 0.25 becomes 0.75. Zero,
	/// empty and NA values are skipped.
	/// </summary>
	private void ApplyPointFormat(CellRecord3 series, CellFormat13 style)
	{
		if (!style.ywf().IsEmpty)
		{
			series.aulc().agjc(style.ywf());
		}
		if (!style.ywe().IsEmpty)
		{
			series.aulc().agjb(style.ywe());
		}
		if (style.ywa() != CellFormatKind.NA)
		{
			series.aulc().agjb(style.ywa());
		}
		if (style.ywx() != 0d)
		{
			series.aulc().agjc((int)SpreadsheetTextHelper.ConvertCentimetersToPixelsTruncated(workbook.aytc.afos(), style.ywx()));
		}
		if (style.ywy() != 0d)
		{
			series.aulc().agiz().orp(1d - style.ywy());
		}
	}
	/// <summary>
	/// Rebuilds the table from the "style" children of each node. Hashtable.Add throws
	/// ArgumentException on a repeated "value" and ArgumentNullException when "value" is missing.
	/// </summary>
	private void ReadStyles(XmlNodeList nodes)
	{
		styles.Clear();
		for (int index = 0; index < nodes.Count; index++)
		{
			XmlElement parent = (XmlElement)(object)nodes[index];
			XmlNodeList children = parent.ChildNodes;
			foreach (object child in children)
			{
				if (!(child is System.Xml.XmlText))
				{
					switch (((XmlElement)child).LocalName)
					{
						case "style":
						string key = CodeTranslator.GetAttributeValue((XmlElement)child, "value");
						CodeTranslator.GetAttributeValue((XmlElement)child, "id");
						CellFormat13 style = ReadStyle(((XmlElement)child).ChildNodes);
						styles.Add(key, style);
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Merges the "txt", "line" and "h" children into one format. When an element repeats, the
	/// later values replace the earlier ones, and attributes that are absent leave the defaults.
	/// </summary>
	private CellFormat13 ReadStyle(XmlNodeList nodes)
	{
		CellFormat13 style = new CellFormat13();
		for (int index = 0; index < nodes.Count; index++)
		{
			object node = nodes[index];
			if (node is System.Xml.XmlText)
			{
				continue;
			}
			XmlElement element = (XmlElement)node;
			string name = element.LocalName;
			if (name == "txt")
			{
				string fontName = CodeTranslator.GetAttributeValue(element, "font");
				if (!IsNullOrEmpty(fontName))
				{
					style.ywg(fontName);
				}
				string color = CodeTranslator.GetAttributeValue(element, "color");
				if (!IsNullOrEmpty(color))
				{
					style.ywc(ParseColor(color));
				}
				string family = CodeTranslator.GetAttributeValue(element, "family");
				if (!IsNullOrEmpty(family))
				{
					style.ywj(family);
				}
				string dash = CodeTranslator.GetAttributeValue(element, "dash");
				if (!IsNullOrEmpty(dash))
				{
					style.ywc(ParseDashStyle(dash));
				}
				string background = CodeTranslator.GetAttributeValue(element, "bg");
				if (!IsNullOrEmpty(background))
				{
					style.ywg(ParseColor(background));
				}
				string size = CodeTranslator.GetAttributeValue(element, "size");
				if (!IsNullOrEmpty(size))
				{
					// The last two characters are dropped as a unit suffix, so "10pt" gives 10,
					// which is then converted with the workbook's afos().
					double value = double.Parse(size.Substring(0, size.Length - 2));
					style.ywc((int)SpreadsheetTextHelper.ConvertCentimetersToPixelsScaled(workbook.aytc.afos(), value));
				}
				CodeTranslator.GetAttributeValue(element, "x");
				CodeTranslator.GetAttributeValue(element, "y");
				// Only a percentage is used: "40%" gives 0.4, and text without a trailing "%" is
				// ignored.
				string opacity = CodeTranslator.GetAttributeValue(element, "red");
				if (!IsNullOrEmpty(opacity) && opacity.EndsWith("%"))
				{
					style.ywg(CodeTranslator.ParseDouble(opacity.Substring(0, opacity.Length - 1)) / 100d);
				}
			}
			else if (name == "line")
			{
				// afos() is applied before the line attributes, so that width, color, style and
				// smoothing are set afterwards.
				style.ywc(workbook.aytc.afos());
				string width = CodeTranslator.GetAttributeValue(element, "w");
				if (!IsNullOrEmpty(width))
				{
					style.ywr().xqy((int)ParseLength(width));
				}
				string lineColor = CodeTranslator.GetAttributeValue(element, "color");
				if (!IsNullOrEmpty(lineColor))
				{
					style.ywr().xqp(ParseColor(lineColor));
				}
				string lineStyle = CodeTranslator.GetAttributeValue(element, "style");
				if (!IsNullOrEmpty(lineStyle))
				{
					style.ywr().xqy(lineStyle);
				}
				string smooth = CodeTranslator.GetAttributeValue(element, "smooth");
				if (!IsNullOrEmpty(smooth))
				{
					// Smoothing is on only for "true" in any letter case.
					style.ywr().xqs(smooth.ToLower() == "true");
				}
			}
			else if (name == "h")
			{
				string bold = CodeTranslator.GetAttributeValue(element, "bold");
				if (!IsNullOrEmpty(bold))
				{
					// bool.Parse accepts "true" or "false" in any case and throws FormatException
					// for anything else.
					style.ywc(bool.Parse(bold));
				}
				string italic = CodeTranslator.GetAttributeValue(element, "italic");
				if (!IsNullOrEmpty(italic))
				{
					style.ywj(bool.Parse(italic));
				}
				string horizontalMerge = CodeTranslator.GetAttributeValue(element, "hmerge");
				if (!IsNullOrEmpty(horizontalMerge))
				{
					style.ywa(bool.Parse(horizontalMerge));
				}
				string verticalMerge = CodeTranslator.GetAttributeValue(element, "vmerge");
				if (!IsNullOrEmpty(verticalMerge))
				{
					style.ywe(bool.Parse(verticalMerge));
				}
				string verticalAlign = CodeTranslator.GetAttributeValue(element, "valign");
				if (!IsNullOrEmpty(verticalAlign))
				{
					style.ywe(verticalAlign);
				}
				CodeTranslator.GetAttributeValue(element, "wrap");
				string unit = CodeTranslator.GetAttributeValue(element, "unit");
				if (!IsNullOrEmpty(unit))
				{
					style.ywc(ParseUnit(unit));
				}
				string indent = CodeTranslator.GetAttributeValue(element, "offset");
				CodeTranslator.GetAttributeValue(element, "rot");
				// The offset is used only with a "pt" suffix: "4.5pt" gives 4.5.
				if (!IsNullOrEmpty(indent) && indent.EndsWith("pt"))
				{
					indent = indent.Substring(0, indent.Length - 2);
					style.ywc(CodeTranslator.ParseDouble(indent));
				}
				string format = CodeTranslator.GetAttributeValue(element, "format");
				if (!IsNullOrEmpty(format))
				{
					style.ywn(format);
				}
				string numberFormat = CodeTranslator.GetAttributeValue(element, "numfmt");
				if (!IsNullOrEmpty(numberFormat))
				{
					style.ywl(numberFormat);
				}
				string shrink = CodeTranslator.GetAttributeValue(element, "shrink");
				if (!IsNullOrEmpty(shrink))
				{
					style.ywk(bool.Parse(shrink));
				}
				string shadow = CodeTranslator.GetAttributeValue(element, "shadow");
				if (!IsNullOrEmpty(shadow))
				{
					style.ywg(bool.Parse(shadow));
				}
				string stack = CodeTranslator.GetAttributeValue(element, "stack");
				if (!IsNullOrEmpty(stack))
				{
					style.ywc(ParseStackMode(stack));
				}
				string border = CodeTranslator.GetAttributeValue(element, "linestyle");
				if (!IsNullOrEmpty(border))
				{
					style.ywc(SpreadsheetTextHelper.ParseLineStyle(border));
				}
				string fill = CodeTranslator.GetAttributeValue(element, "fill");
				if (!IsNullOrEmpty(fill))
				{
					style.ywc(SpreadsheetTextHelper.ParseFillPattern(fill));
				}
				string horizontalAlign = CodeTranslator.GetAttributeValue(element, "halign");
				if (!IsNullOrEmpty(horizontalAlign))
				{
					style.ywk(horizontalAlign);
				}
				string underline = CodeTranslator.GetAttributeValue(element, "uline");
				if (!IsNullOrEmpty(underline))
				{
					// Only the exact text "true" sets underline; any other non-empty value clears
					// it.
					style.ywn(underline == "true");
				}
				string strike = CodeTranslator.GetAttributeValue(element, "strike");
				if (!IsNullOrEmpty(strike))
				{
					style.ywl(strike == "true");
				}
				// A pattern is read only when the element has exactly one child and that child is
				// named "v".
				if (element.ChildNodes.Count == 1)
				{
					XmlNodeList children = element.ChildNodes;
					XmlNode child = children[0];
					if (child != null && child.LocalName == "v")
					{
						string pattern = child.InnerText;
						if (!IsNullOrEmpty(pattern))
						{
							style.ywc(CodeTranslator.ParsePatternKind(pattern));
						}
					}
				}
			}
		}
		return style;
	}
	/// <summary>
	/// Reads "#" colors with ColorTranslator.FromHtml. "rgb(255, 0, 0)" loses its first four
	/// characters and the closing parenthesis, and the three comma-separated parts give red 255,
	/// green 0 and blue 0. FromArgb throws ArgumentException for a part outside 0..255. Any other
	/// text is passed to Color.FromName, and null returns Color.Empty.
	/// </summary>
	public static System.Drawing.Color ParseColor(string value)
	{
		if (value == null)
		{
			return System.Drawing.Color.Empty;
		}
		if (value.StartsWith("#"))
		{
			return System.Drawing.ColorTranslator.FromHtml(value);
		}
		if (value.StartsWith("rgb"))
		{
			string body = value.Substring(4);
			string inner = body.Substring(0, body.Length - 1);
			string trimmed = inner.Trim();
			char[] separators = new char[] { ',' };
			string[] parts = trimmed.Split(separators);
			int red = CodeTranslator.ParseInt32(parts[0].Trim());
			int green = CodeTranslator.ParseInt32(parts[1].Trim());
			int blue = CodeTranslator.ParseInt32(parts[2].Trim());
			return System.Drawing.Color.FromArgb(red, green, blue);
		}
		return System.Drawing.Color.FromName(value);
	}
	/// <summary>
	/// Maps the "stack" keyword; null and unknown text give NONE, which GetStackedKind treats as
	/// its first group.
	/// </summary>
	private AttributeKind2 ParseStackMode(string value)
	{
		if (value == null)
		{
			return AttributeKind2.NONE;
		}
		if (value == "stacked100")
		{
			return AttributeKind2.STACKED3;
		}
		if (value == "stacked")
		{
			return AttributeKind2.STACKED;
		}
		if (value == "stackedrotated100")
		{
			return AttributeKind2.PERCENTSTACKED;
		}
		return AttributeKind2.NONE;
	}
	/// <summary>
	/// Reads an archive entry line by line and joins the lines with no separator, so line breaks
	/// are dropped.
	/// </summary>
	private string ReadEntryText(string path)
	{
		System.IO.Stream stream = OpenEntry(path);
		System.IO.StreamReader reader = new StreamReader(stream);
		StringBuilder text = new StringBuilder();
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			text.Append(line);
		}
		return text.ToString();
	}
	/// <summary>
	/// Matches the type case-sensitively against a table built once and cached. Null or unknown
	/// types give LINE_STACKED.
	/// </summary>
	private TokenKind5 GetPlotKind(string type)
	{
		string key = type;
		int kindIndex;
		if (key != null)
		{
			if (LookupTables.bcyd == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(8);
				table.Add("hist", 0);
				table.Add("catlabels", 1);
				table.Add("pnums", 2);
				table.Add("h1labels", 3);
				table.Add("a5num", 4);
				table.Add("nlit", 5);
				table.Add("x2vals", 6);
				table.Add("y2vals", 7);
				LookupTables.bcyd = table;
			}
			if (LookupTables.bcyd.TryGetValue(key, out kindIndex))
			{
				switch (kindIndex)
				{
					case 0:
					return TokenKind5.COLUMN_CLUSTERED;
					case 1:
					return TokenKind5.DOUGHNUT;
					case 2:
					return TokenKind5.LINE_STACKED;
					case 3:
					return TokenKind5.SURFACE_WIREFRAME_3D;
					case 4:
					return TokenKind5.AREA_3D_STACKED;
					case 5:
					return TokenKind5.CONE_CLUSTERED;
					case 6:
					return TokenKind5.CYLINDER_BAR_CLUSTERED;
					case 7:
					return TokenKind5.PYRAMID_CLUSTERED;
				}
			}
		}
		return TokenKind5.LINE_STACKED;
	}
	/// <summary>
	/// Lower-cases the "code" value and maps it through a cached table. An empty code keeps the
	/// chart's kind, and an unknown code gives LINE_STACKED. Within a case, the ywk test comes
	/// after ywi, so ywk wins when both are set: "plusminus" on a flat chart with both flags gives
	/// COLUMN_STACKED_100.
	/// </summary>
	private TokenKind5 GetSeriesKind(WorkbookContext2 chart, string typeName, CellFormat13 plotStyle, CellFormat13 seriesStyle, bool isThreeD)
	{
		if (typeName == null || typeName == "")
		{
			return chart.rpx();
		}
		TokenKind5 kind = chart.rpx();
		string key = typeName.ToLower();
		if (LookupTables.bcye == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(9);
			table.Add("plusminus", 0);
			table.Add("percent", 1);
			table.Add("positive", 2);
			table.Add("negative", 3);
			table.Add("curve", 4);
			table.Add("lit", 5);
			table.Add("mean", 6);
			table.Add("minax", 7);
			table.Add("maxax", 8);
			LookupTables.bcye = table;
		}
		int kindIndex;
		if (!LookupTables.bcye.TryGetValue(key, out kindIndex))
		{
			return TokenKind5.LINE_STACKED;
		}
		switch (kindIndex)
		{
			case 0:
			if (isThreeD)
			{
				kind = TokenKind5.COLUMN_3D_CLUSTERED;
				if (plotStyle.ywi())
				{
					kind = TokenKind5.COLUMN_3D_STACKED;
				}
				if (plotStyle.ywk())
				{
					kind = TokenKind5.COLUMN_3D_STACKED_100;
				}
			}
			else
			{
				kind = TokenKind5.COLUMN_CLUSTERED;
				if (plotStyle.ywi())
				{
					kind = TokenKind5.COLUMN_STACKED;
				}
				if (plotStyle.ywk())
				{
					kind = TokenKind5.COLUMN_STACKED_100;
				}
			}
			break;
			case 1:
			if (plotStyle.ywi())
			{
				kind = TokenKind5.DOUGHNUT_EXPLODED;
			}
			else if (plotStyle.ywk())
			{
				kind = TokenKind5.RADAR;
			}
			else
			{
				kind = isThreeD ? TokenKind5.SURFACE_3D : TokenKind5.DOUGHNUT;
			}
			break;
			case 2:
			// For 3D charts the choice goes to GetStackedKind, with the chart's current kind as
			// the fallback.
			if (isThreeD)
			{
				kind = GetStackedKind(plotStyle, seriesStyle, chart.rpx());
			}
			else if (plotStyle.ywh())
			{
				kind = TokenKind5.COLUMN_3D;
				if (plotStyle.ywi())
				{
					kind = TokenKind5.BAR_CLUSTERED;
				}
				if (plotStyle.ywk())
				{
					kind = TokenKind5.BAR_STACKED;
				}
			}
			else
			{
				kind = TokenKind5.LINE_STACKED;
				if (plotStyle.ywi())
				{
					kind = TokenKind5.LINE_STACKED_100;
				}
				if (plotStyle.ywk())
				{
					kind = TokenKind5.LINE_MARKERS;
				}
			}
			break;
			case 3:
			// An AREA_3D_STACKED chart keeps its area family. Otherwise the 3D flag chooses
			// between two families, and a non-empty ywl on the series style picks the second
			// member of each.
			if (chart.rpx() == TokenKind5.AREA_3D_STACKED)
			{
				kind = TokenKind5.AREA_3D_STACKED;
				if (!IsNullOrEmpty(seriesStyle.ywl()))
				{
					kind = TokenKind5.AREA_3D_STACKED_100;
				}
			}
			else if (isThreeD)
			{
				kind = TokenKind5.SURFACE_CONTOUR;
				if (!IsNullOrEmpty(seriesStyle.ywl()))
				{
					kind = TokenKind5.BUBBLE_3D;
				}
			}
			else
			{
				kind = TokenKind5.SURFACE_WIREFRAME_3D;
				if (!IsNullOrEmpty(seriesStyle.ywl()))
				{
					kind = TokenKind5.BUBBLE;
				}
			}
			break;
			case 4:
			kind = TokenKind5.AREA_3D_STACKED;
			if (!IsNullOrEmpty(seriesStyle.ywl()))
			{
				kind = TokenKind5.AREA_3D_STACKED_100;
			}
			break;
			case 5:
			kind = TokenKind5.CONE_CLUSTERED;
			break;
			case 6:
			kind = TokenKind5.CYLINDER_BAR_CLUSTERED;
			break;
			case 7:
			kind = TokenKind5.PYRAMID_CLUSTERED;
			break;
			case 8:
			// "maxax" depends only on the 3D flag: LINE when it is set, BAR_3D_STACKED_100 when it
			// is not.
			kind = isThreeD ? TokenKind5.LINE : TokenKind5.BAR_3D_STACKED_100;
			break;
			default:
			kind = TokenKind5.LINE_STACKED;
			break;
		}
		return kind;
	}
	/// <summary>
	/// Chooses a group from the series style's stack mode, then one half of it by ywh. Within a
	/// half, the later tests override the earlier ones in the order yww, ywi, ywk. A stack value
	/// without a case returns defaultKind.
	/// </summary>
	private TokenKind5 GetStackedKind(CellFormat13 plotStyle, CellFormat13 seriesStyle, TokenKind5 defaultKind)
	{
		TokenKind5 kind = defaultKind;
		switch (seriesStyle.ywu())
		{
			case AttributeKind2.NONE:
			if (seriesStyle.ywh())
			{
				kind = TokenKind5.BAR_STACKED_100;
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.BAR_3D_CLUSTERED;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.BAR_3D_STACKED;
				}
			}
			else
			{
				kind = TokenKind5.LINE_MARKERS_STACKED_100;
				if (seriesStyle.yww())
				{
					kind = TokenKind5.LINE_MARKERS_STACKED;
				}
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.LINE_3D;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.PIE;
				}
			}
			break;
			case AttributeKind2.STACKED:
			if (seriesStyle.ywh())
			{
				kind = TokenKind5.STOCK_VOLUME_OPEN_HIGH_LOW_CLOSE;
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.CYLINDER_CLUSTERED;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.CYLINDER_STACKED;
				}
			}
			else
			{
				kind = TokenKind5.STOCK_HIGH_LOW_CLOSE;
				if (seriesStyle.yww())
				{
					kind = TokenKind5.CYLINDER_STACKED_100;
				}
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.STOCK_OPEN_HIGH_LOW_CLOSE;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.STOCK_VOLUME_HIGH_LOW_CLOSE;
				}
			}
			break;
			case AttributeKind2.STACKED3:
			if (seriesStyle.ywh())
			{
				kind = TokenKind5.AREA;
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.AREA_STACKED;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.AREA_STACKED_100;
				}
			}
			else
			{
				kind = TokenKind5.SCATTER_SMOOTHED_LINE;
				if (seriesStyle.yww())
				{
					kind = TokenKind5.AREA_3D;
				}
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.SCATTER_LINE_MARKERS;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.SCATTER_LINE;
				}
			}
			break;
			case AttributeKind2.PERCENTSTACKED:
			if (seriesStyle.ywh())
			{
				kind = TokenKind5.PIE_3D_EXPLODED;
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.PIE_BAR;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.SCATTER_MARKERS;
				}
			}
			else
			{
				kind = TokenKind5.PIE_3D;
				if (seriesStyle.yww())
				{
					kind = TokenKind5.SCATTER_SMOOTHED_LINE_MARKERS;
				}
				if (seriesStyle.ywi())
				{
					kind = TokenKind5.PIE_OF_PIE;
				}
				if (seriesStyle.ywk())
				{
					kind = TokenKind5.PIE_EXPLODED;
				}
			}
			break;
		}
		return kind;
	}
	/// <summary>
	/// Treats null and "" alike. Whitespace counts as content.
	/// </summary>
	private bool IsNullOrEmpty(string value)
	{
		if (value == null)
		{
			return true;
		}
		if (value == "")
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns null or "" unchanged. Text without a double quote must contain '!', because the part
	/// after the first '!' is appended after a quote. Text with a quote is split on backslashes, on
	/// spaces when it holds more than one quote, or kept whole. Each piece goes through ParseArea,
	/// the pieces are joined with backslashes, and every quote is removed at the end.
	/// </summary>
	private string ParseReference(string value)
	{
		if (value == null || value == "")
		{
			return value;
		}
		string[] parts;
		if (value.IndexOf("\"") >= 0)
		{
			if (value.IndexOf("\\") > -1)
			{
				parts = Regex.Split(value, "\\\\");
			}
			else if (value.IndexOf("\"") != value.LastIndexOf("\""))
			{
				parts = value.Split(new char[] { ' ' });
			}
			else
			{
				parts = new string[] { value };
			}
		}
		else
		{
			value = value.Replace("\"", "\\\"");
			return value + "\"" + value.Split('!')[1];
		}
		StringBuilder builder = new StringBuilder();
		string separator = "";
		for (int index = 0; index < parts.Length; index++)
		{
			builder.Append(separator);
			builder.Append(ParseArea(parts[index]));
			separator = "\\";
		}
		return builder.Replace("\"", "").ToString();
	}
	/// <summary>
	/// Each area needs a ':' between its start and end. When the first "$" sits at different
	/// positions in the two halves, the end loses its first character; otherwise only the text
	/// after the end's last "$" is kept. The start loses every "$".
	/// </summary>
	private string ParseArea(string area)
	{
		string[] parts = area.Split(':');
		string start = parts[0], end = parts[1];
		int position = start.IndexOf("$");
		if (position != end.IndexOf("$"))
		{
			end = end.Substring(1);
		}
		else
		{
			end = end.Substring(end.LastIndexOf("$") + 1);
		}
		StringBuilder builder = new StringBuilder(start.Replace("$", "\"").Replace("\"", ""));
		builder.Append("\"");
		builder.Append(end.Replace("\"", ""));
		return builder.ToString();
	}
	/// <summary>
	/// "a/b/c.png" gives "c.png". Text without '/' is returned whole, because LastIndexOf returns
	/// -1.
	/// </summary>
	private string GetFileName(string path)
	{
		if (path == null)
		{
			return null;
		}
		return path.Substring(path.LastIndexOf("/") + 1);
	}
	/// <summary>
	/// Returns true only when the reference mentions "data" and none of the afos() entries has a
	/// loo() value containing "data".
	/// </summary>
	private bool HasDataReference(string reference)
	{
		bool found = false;
		for (int index = 0; index < workbook.aytc.afos().Count; index++)
		{
			if (workbook.aytc.afos().tdj(index).loo().IndexOf("data") > -1)
			{
				found = true;
				break;
			}
		}
		if (reference.IndexOf("data") > -1)
		{
			return !found;
		}
		return false;
	}
	/// <summary>
	/// Splits the text at the first ")" and the first "(": the prefix keeps the ")", the first cell
	/// lies between the two, and the last cell follows the "(". The ")" must come first, or
	/// Substring throws. The mode moves the first cell past a header: "$" moves both row and
	/// column, "+" the column only, "(" the row only. One entry is built per row; for example, rows
	/// 2 to 5 with mode "(" give three entries, for rows 3, 4 and 5.
	/// </summary>
	private string[] ExpandRange(string text, string mode)
	{
		string[] result = null;
		if (IsNullOrEmpty(text))
		{
			return result;
		}
		int close = text.IndexOf(")");
		int open = text.IndexOf("(");
		string prefix = text.Substring(0, close + 1);
		string first = text.Substring(close + 1, open - close - 1);
		string last = text.Substring(open + 1);
		int firstRow = -1, firstColumn = -1, lastRow = -1, lastColumn = -1;
		DateConverter.avgo(first, out firstRow, out firstColumn);
		DateConverter.avgo(last, out lastRow, out lastColumn);
		switch (mode)
		{
			case "$":
			firstRow++;
			firstColumn++;
			break;
			case "+":
			firstColumn++;
			break;
			case "(":
			firstRow++;
			break;
		}
		// When lastRow is one less than firstRow the array is empty; a larger gap makes the size
		// negative and the allocation throws.
		result = new string[lastRow - firstRow + 1];
		for (int index = 0; index < lastRow - firstRow + 1; index++)
		{
			result[index] = prefix + DateConverter.avgo(firstRow + index, firstColumn) + "$" + DateConverter.avgo(firstRow + index, lastColumn);
		}
		return result;
	}
	/// <summary>
	/// Looks the unit up case-sensitively in a table built once and cached; null or unknown units
	/// give NULL.
	/// </summary>
	private CellFormatKind ParseUnit(string unit)
	{
		if (unit == null)
		{
			return CellFormatKind.NULL;
		}
		if (LookupTables.bcyf == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(11);
			table.Add("undef", 0);
			table.Add("in", 1);
			table.Add("cm", 2);
			table.Add("ft", 3);
			table.Add("naname", 4);
			table.Add("m", 5);
			table.Add("pt", 6);
			table.Add("mm", 7);
			table.Add("pc", 8);
			table.Add("sec", 9);
			table.Add("msec", 10);
			LookupTables.bcyf = table;
		}
		int unitIndex;
		if (LookupTables.bcyf.TryGetValue(unit, out unitIndex))
		{
			switch (unitIndex)
			{
				case 0:
				return CellFormatKind.UNDEF;
				case 1:
				return CellFormatKind.IN;
				case 2:
				return CellFormatKind.CM;
				case 3:
				return CellFormatKind.FT;
				case 4:
				return CellFormatKind.NAME;
				case 5:
				return CellFormatKind.M;
				case 6:
				return CellFormatKind.PT;
				case 7:
				return CellFormatKind.PT;
				case 8:
				return CellFormatKind.PC;
				case 9:
				return CellFormatKind.SEC;
				case 10:
				return CellFormatKind.SEC;
			}
		}
		return CellFormatKind.NULL;
	}
	/// <summary>
	/// Returns null when the archive has no entry at this path; otherwise returns the stream from
	/// goa.
	/// </summary>
	private System.IO.Stream OpenEntry(string path)
	{
		RecordCollection4 entries = workbook.aytl;
		ArchiveEntry entry = entries.gok(path);
		if (entry == null)
		{
			return null;
		}
		System.IO.Stream stream = entries.goa(entry);
		return stream;
	}
	/// <summary>
	/// Folds an angle given in degrees: 45 stays 45, 120 gives 60, 200 gives -20, 270 gives 90 and
	/// 300 gives 60. int.Parse throws on text that is not a number.
	/// </summary>
	private int NormalizeAngle(string value)
	{
		int angle = int.Parse(value);
		if (angle > 90 && angle < 270)
		{
			return 180 - angle;
		}
		if (angle < 270)
		{
			return angle;
		}
		return 360 - angle;
	}
	/// <summary>
	/// Folds like NormalizeAngle, but 90 and 270 fall into the lower branches: 135 gives 45, 270
	/// gives -90 and 300 gives 60.
	/// </summary>
	private int NormalizeRotation(string value)
	{
		int angle = CodeTranslator.ParseInt32(value);
		if (angle <= 90)
		{
			return angle;
		}
		if (angle <= 270)
		{
			return 180 - angle;
		}
		return 360 - angle;
	}
	/// <summary>
	/// Maps a dash keyword to its fill type; null and unknown words give NONE.
	/// </summary>
	private FillType2 ParseDashStyle(string value)
	{
		if (value == null)
		{
			return FillType2.NONE;
		}
		if (value == "dot")
		{
			return FillType2.DOT;
		}
		if (value == "dash")
		{
			return FillType2.DASH;
		}
		if (value == "longdash")
		{
			return FillType2.LONGDASH;
		}
		if (value == "dashdot")
		{
			return FillType2.DASHDOT;
		}
		if (value == "dashdotdot")
		{
			return FillType2.DASHDOTDOT;
		}
		return FillType2.NONE;
	}
	/// <summary>
	/// Strips an "in" or "pt" suffix without scaling, so "2.5in" gives 2.5 and "10pt" gives 10. Any
	/// other suffix makes double.Parse throw FormatException, as does null.
	/// </summary>
	private double ParseLength(string value)
	{
		if (value.EndsWith("in"))
		{
			return double.Parse(value.Substring(0, value.Length - 2));
		}
		if (value.EndsWith("pt"))
		{
			return double.Parse(value.Substring(0, value.Length - 2));
		}
		return double.Parse(value);
	}
	/// <summary>
	/// Maps a legend position keyword. Null and unknown text give TNONE, which is distinct from the
	/// NONE returned for "none".
	/// </summary>
	private ValueKind7 ParseTickMark(string value)
	{
		if (value == null)
		{
			return ValueKind7.TNONE;
		}
		if (value == "out")
		{
			return ValueKind7.OUT;
		}
		if (value == "none")
		{
			return ValueKind7.NONE;
		}
		if (value == "inout")
		{
			return ValueKind7.INOUT;
		}
		if (value == "in")
		{
			return ValueKind7.IN;
		}
		return ValueKind7.TNONE;
	}
}
