/*
 * Builds a SparklineGroup and its sparklines from worksheet XML, read forward-only through an
 * XmlReader. ReadSparklineGroup copies the group element's attributes into a new group, then walks
 * the child elements. Each known child name is mapped through a lazily built name-to-index table
 * to a color, a date-axis range or a ReadSparklines call. ReadSparklines gathers the matching
 * children into a SparklineCollection through ReadSparkline. Each method needs the reader on its
 * own element, and the name check throws XmlException when it is not.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Attribute text is compared with strings from RecordTableEnumerator.b; a value that matches
	/// none leaves the property as the constructor set it.
	/// </summary>
	private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet sheet)
	{
		SparklineGroup sparklineGroup = null;
		// The same key goes to every RecordTableEnumerator.b call in this method.
		int key = 9;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException();
		}
		// The group is bound to the sheet's parent workbook, while the colors below are resolved
		// with this.workbook.
		sparklineGroup = new SparklineGroup(sheet.ParentWorkbook);
		// XmlConvert parses without regard to the thread culture, so "0.75" always gives 0.75.
		if (reader.MoveToAttribute("lineWeight"))
		{
			sparklineGroup.LineWeight = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			string sparklineType = reader.Value;
			if (sparklineType != null)
			{
				if (sparklineType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.SparklineType = SparklineType.Line;
				}
				else if (sparklineType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.SparklineType = SparklineType.Column;
				}
				else if (sparklineType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.SparklineType = SparklineType.Stacked;
				}
			}
		}
		// Only the attribute's presence is tested and its value is not read, so any value sets the
		// flag; rightToLeft below works the same way.
		if (reader.MoveToAttribute("dateAxis"))
		{
			sparklineGroup.IsHorizontalDateAxis = true;
		}
		if (reader.MoveToAttribute("displayEmptyCellsAs"))
		{
			string emptyCells = reader.Value;
			if (emptyCells != null)
			{
				if (emptyCells == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.EmptyCellsType = SparklineEmptyCells.Line;
				}
				else if (emptyCells == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.EmptyCellsType = SparklineEmptyCells.Gaps;
				}
				else if (emptyCells == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.EmptyCellsType = SparklineEmptyCells.Zero;
				}
			}
		}
		// XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; markers="1" turns markers on,
		// and other text throws FormatException.
		if (reader.MoveToAttribute("markers"))
		{
			sparklineGroup.ShowMarkers = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("high"))
		{
			sparklineGroup.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("low"))
		{
			sparklineGroup.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("first"))
		{
			sparklineGroup.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("last"))
		{
			sparklineGroup.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("negative"))
		{
			sparklineGroup.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("displayXAxis"))
		{
			sparklineGroup.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			sparklineGroup.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);
		}
		// Each of the three possible matches passes a different SpartlineVerticalAxisType to ᜀ on
		// VerticalAxisMaximum; minAxisType below does the same for VerticalAxisMinimum.
		if (reader.MoveToAttribute("maxAxisType"))
		{
			string maxAxisType = reader.Value;
			if (maxAxisType != null)
			{
				if (maxAxisType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.VerticalAxisMaximum.ᜀ(SpartlineVerticalAxisType.Automatic);
				}
				else if (maxAxisType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.VerticalAxisMaximum.ᜀ(SpartlineVerticalAxisType.Same);
				}
				else if (maxAxisType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.VerticalAxisMaximum.ᜀ(SpartlineVerticalAxisType.Custom);
				}
			}
		}
		if (reader.MoveToAttribute("minAxisType"))
		{
			string minAxisType = reader.Value;
			if (minAxisType != null)
			{
				if (minAxisType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.VerticalAxisMinimum.ᜀ(SpartlineVerticalAxisType.Automatic);
				}
				else if (minAxisType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.VerticalAxisMinimum.ᜀ(SpartlineVerticalAxisType.Same);
				}
				else if (minAxisType == RecordTableEnumerator.b("", key))
				{
					sparklineGroup.VerticalAxisMinimum.ᜀ(SpartlineVerticalAxisType.Custom);
				}
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			sparklineGroup.VerticalAxisMaximum.ᜀ(Convert.ToDouble(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			sparklineGroup.VerticalAxisMinimum.ᜀ(Convert.ToDouble(reader.Value));
		}
		if (reader.MoveToAttribute("rightToLeft"))
		{
			sparklineGroup.PlotRightToLeft = true;
		}
		// A self-closing element has no children, so one Read moves past it and the group is
		// returned with only its attributes applied.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return sparklineGroup;
		}
		// Moves from the start tag to the first child node; the loop then runs until it reaches an
		// end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Text, whitespace and comments between children are stepped over one node at a time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == null)
			{
				reader.Read();
				continue;
			}
			// The table is stored in a static field, so it is built on the first call and reused
			// by later calls.
			if (StringIndexTables.StringIndexTable34 == null)
			{
				StringIndexTables.StringIndexTable34 = new Dictionary<string, int>(10)
				{
					{ "colorSeries", 0 },
					{ "colorNegative", 1 },
					{ "colorAxis", 2 },
					{ "colorMarkers", 3 },
					{ "colorFirst", 4 },
					{ "colorLast", 5 },
					{ "colorHigh", 6 },
					{ "colorLow", 7 },
					{ RecordTableEnumerator.b("", key), 8 },
					{ RecordTableEnumerator.b("", key), 9 }
				};
			}
			int index;
			// Names that are not in the table are passed over with a single Read.
			if (!StringIndexTables.StringIndexTable34.TryGetValue(localName, out index))
			{
				reader.Read();
				continue;
			}
			switch (index)
			{
			// Each color child is read by ReadColor and passed through ᜁ with this.workbook before
			// it is stored.
			case 0:
				sparklineGroup.SparklineColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 1:
				sparklineGroup.NegativePointColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 2:
				sparklineGroup.HorizontalAxisColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 3:
				sparklineGroup.MarkersColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 4:
				sparklineGroup.FirstPointColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 5:
				sparklineGroup.LastPointColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 6:
				sparklineGroup.HighPointColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 7:
				sparklineGroup.LowPointColor = this.ReadColor(reader).ᜁ(this.workbook);
				break;
			case 8:
			{
				// The flag is taken before Read, because after Read the reader is on the content
				// node rather than on the element.
				bool isEmptyElement = reader.IsEmptyElement;
				if (!isEmptyElement)
				{
					reader.Read();
				}
				// For <x>A1:B1</x>, the Read above lands on the text node, so Value is "A1:B1";
				// that address is looked up through sheet.Range and cast to CellRange.
				sparklineGroup.HorizontalDateAxisRange = (CellRange)sheet.Range[reader.Value];
				if (!isEmptyElement)
				{
					reader.Skip();
				}
				// When the element has content, the first Skip reaches its end tag and this Skip
				// moves past it; a self-closing element is passed by this Skip alone.
				reader.Skip();
				break;
			}
			case 9:
				// ReadSparklines parses this element, and the collection it returns is added to
				// the group.
				sparklineGroup.Add(this.ReadSparklines(reader, sheet));
				break;
			default:
				reader.Read();
				break;
			}
		}
		// Consumes the group's end tag, so the caller resumes at the following node.
		reader.Read();
		return sparklineGroup;
	}

	/// <summary>
	/// Needs the reader on the container element, and returns an empty collection when that element
	/// is self-closing.
	/// </summary>
	private SparklineCollection ReadSparklines(XmlReader reader, XlsWorksheet sheet)
	{
		SparklineCollection result = null;
		// This method passes its own key to its RecordTableEnumerator.b calls.
		int key = 10;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException();
		}
		result = new SparklineCollection();
		if (reader.IsEmptyElement)
		{
			return result;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Unlike the group loop, this loop passes non-element nodes with Skip.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null && localName == RecordTableEnumerator.b("", key))
			{
				// Each matching child is parsed by ReadSparkline and appended in document order,
				// and one Read follows each call.
				result.Add(this.ReadSparkline(reader, sheet));
				reader.Read();
			}
			else
			{
				// Any other element is skipped whole, together with its descendants.
				reader.Skip();
			}
		}
		return result;
	}
}
