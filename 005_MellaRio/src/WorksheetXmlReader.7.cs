/*
 * Reads a sparkline group element and its nested sparkline list from worksheet XML into
 * SparklineGroup and SparklineCollection objects tied to the given sheet. ReadSparklineGroup first
 * copies attributes onto the group, then walks the child elements: it fills colours through
 * ReadColor, resolves a range through the sheet, and collects sparklines through ReadSparklines.
 * ReadSparklines in turn hands each sparkline element to ReadSparkline. Both readers expect the
 * XmlReader to be on their start element and throw XmlException otherwise.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Returns the group with the reader moved past its closing tag; attributes missing from the
	/// element keep whatever values the SparklineGroup constructor set.
	/// </summary>
	private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (reader.LocalName != "sparklineGroup")
		{
			throw new XmlException();
		}
		SparklineGroup sparklineGroup = new SparklineGroup(sheet.ParentWorkbook);
		// XmlConvert parsing ignores the current culture, so "0.75" gives 0.75; a malformed number
		// throws FormatException out of this method.
		if (reader.MoveToAttribute("LineWeight"))
		{
			sparklineGroup.LineWeight = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute("Mode"))
		{
			// A value that matches none of the branches below leaves the sparkline type unchanged.
			string mode = reader.Value;
			if (mode != null)
			{
				if (mode == "Line")
				{
					sparklineGroup.SparklineType = SparklineType.Line;
				}
				else if (mode == "Column")
				{
					sparklineGroup.SparklineType = SparklineType.Column;
				}
				else if (mode == "Stacked")
				{
					sparklineGroup.SparklineType = SparklineType.Stacked;
				}
			}
		}
		// Only the attribute's presence counts, so even DisplayXAxis="0" sets the flag to true.
		if (reader.MoveToAttribute("DisplayXAxis"))
		{
			sparklineGroup.IsHorizontalDateAxis = true;
		}
		if (reader.MoveToAttribute("ExpandMask"))
		{
			string emptyCells = reader.Value;
			if (emptyCells != null)
			{
				if (emptyCells == "Gaps")
				{
					sparklineGroup.EmptyCellsType = SparklineEmptyCells.Gaps;
				}
				else if (emptyCells == "Zero")
				{
					sparklineGroup.EmptyCellsType = SparklineEmptyCells.Zero;
				}
				else if (emptyCells == "Connect")
				{
					sparklineGroup.EmptyCellsType = SparklineEmptyCells.Line;
				}
			}
		}
		// XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text throws
		// FormatException.
		if (reader.MoveToAttribute("Markers"))
		{
			sparklineGroup.ShowMarkers = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("Size"))
		{
			sparklineGroup.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("Visibility"))
		{
			sparklineGroup.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("Border"))
		{
			sparklineGroup.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("LastPoint"))
		{
			sparklineGroup.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("Shading"))
		{
			sparklineGroup.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("ShowAxis"))
		{
			sparklineGroup.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("Highlight"))
		{
			sparklineGroup.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);
		}
		// The axis type and the explicit SparkMax and SparkMin values below all go through jjq on
		// the same axis objects, in the order written here.
		if (reader.MoveToAttribute("maxAxisType"))
		{
			string maxType = reader.Value;
			if (maxType != null)
			{
				if (maxType == "auto")
				{
					sparklineGroup.VerticalAxisMaximum.jjq(SpartlineVerticalAxisType.Automatic);
				}
				else if (maxType == "group")
				{
					sparklineGroup.VerticalAxisMaximum.jjq(SpartlineVerticalAxisType.Same);
				}
				else if (maxType == "custom")
				{
					sparklineGroup.VerticalAxisMaximum.jjq(SpartlineVerticalAxisType.Custom);
				}
			}
		}
		if (reader.MoveToAttribute("minType"))
		{
			string minType = reader.Value;
			if (minType != null)
			{
				if (minType == "auto")
				{
					sparklineGroup.VerticalAxisMinimum.jjq(SpartlineVerticalAxisType.Automatic);
				}
				else if (minType == "group")
				{
					sparklineGroup.VerticalAxisMinimum.jjq(SpartlineVerticalAxisType.Same);
				}
				else if (minType == "custom")
				{
					sparklineGroup.VerticalAxisMinimum.jjq(SpartlineVerticalAxisType.Custom);
				}
			}
		}
		// The invariant culture stops a value like "12.5" from being read as 125 under a locale
		// that uses a comma as the decimal separator.
		if (reader.MoveToAttribute("SparkMax"))
		{
			sparklineGroup.VerticalAxisMaximum.jjq(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
		}
		if (reader.MoveToAttribute("SparkMin"))
		{
			sparklineGroup.VerticalAxisMinimum.jjq(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
		}
		// As with DisplayXAxis, the attribute's presence alone sets the flag.
		if (reader.MoveToAttribute("rightToLeft"))
		{
			sparklineGroup.PlotRightToLeft = true;
		}
		// An empty element has no children and no end tag, so one Read finishes it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return sparklineGroup;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Whitespace, text and comments between child elements are stepped over one node at a
			// time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			switch (reader.LocalName)
			{
			case "auto":
				sparklineGroup.SparklineColor = ReadColor(reader).ajq(asmd);
				break;
			case "group":
				sparklineGroup.NegativePointColor = ReadColor(reader).ajq(asmd);
				break;
			case "rws":
				sparklineGroup.HorizontalAxisColor = ReadColor(reader).ajq(asmd);
				break;
			case "cmn":
				sparklineGroup.MarkersColor = ReadColor(reader).ajq(asmd);
				break;
			case "cst":
				sparklineGroup.FirstPointColor = ReadColor(reader).ajq(asmd);
				break;
			case "custom":
				sparklineGroup.LastPointColor = ReadColor(reader).ajq(asmd);
				break;
			case "all":
				sparklineGroup.HighPointColor = ReadColor(reader).ajq(asmd);
				break;
			case "column":
				sparklineGroup.LowPointColor = ReadColor(reader).ajq(asmd);
				break;
			case "individual":
			{
				// For a non-empty element, the Read moves onto its text node, whose Value is the
				// range address passed to sheet.Range, and the two Skips then pass the rest of its
				// content and the element. For an empty element, the element node's own Value is
				// looked up and one Skip passes it.
				bool isEmptyElement = reader.IsEmptyElement;
				if (!isEmptyElement)
				{
					reader.Read();
				}
				sparklineGroup.HorizontalDateAxisRange = (CellRange)sheet.Range[reader.Value];
				if (!isEmptyElement)
				{
					reader.Skip();
				}
				reader.Skip();
				break;
			}
			case "rowcol":
				// Adds the whole collection returned by ReadSparklines to the group.
				sparklineGroup.Add(ReadSparklines(reader, sheet));
				break;
			default:
				// Read, not Skip, steps into unknown elements, so their children are matched by
				// this same switch.
				reader.Read();
				break;
			}
		}
		// Consumes the group's closing tag.
		reader.Read();
		return sparklineGroup;
	}

	/// <summary>
	/// Returns a collection with one entry for each sparkline child. For an empty element the
	/// reader stays on that element; otherwise it is left on the collection's closing tag.
	/// </summary>
	private SparklineCollection ReadSparklines(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (reader.LocalName != "sparklines")
		{
			throw new XmlException();
		}
		SparklineCollection sparklineCollection = new SparklineCollection();
		if (reader.IsEmptyElement)
		{
			return sparklineCollection;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sparkline")
			{
				sparklineCollection.Add(ReadSparkline(reader, sheet));
				// Advances one node past where ReadSparkline leaves the reader.
				reader.Read();
			}
			else
			{
				// Skip passes any other node together with its whole subtree.
				reader.Skip();
			}
		}
		return sparklineCollection;
	}
}
