/*
 * Parses fill, color-list and border markup from an XmlReader into the spreadsheet model's XlsFill
 * and XlsBordersCollection objects. Each reader method expects the reader on its start element. It
 * reads attributes first, then steps into the children with Read and moves past each child with
 * Skip until an EndElement is reached. ReadGradientFill2 uses ReadColors and ApplyGradientAngle.
 * ReadBorders drives ReadBorderCollection, which calls ReadBorderLine for each child element.
 * Element and attribute names come from RecordTableEnumerator.GetString lookups.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Gathers colors from sibling nodes until the first EndElement. For a matching element it
	/// steps inside, parses one color with ReadColor, then skips. A parent with no children yields
	/// an empty list.
	/// </summary>
	private List<OColor> ReadColors(XmlReader reader)
	{
		List<OColor> colors = new List<OColor>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.GetString("", 19))
			{
				reader.Read();
				colors.Add(ReadColor(reader));
				reader.Skip();
			}
			reader.Skip();
		}
		return colors;
	}

	private XlsFill ReadGradientFill2(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));
		}
		XlsFill fill = new XlsFill();
		fill.FillType = ShapeFillType.Gradient;
		// The angle attribute must be read before Read moves the reader off the element, because
		// attributes are only reachable while positioned on it.
		double degree = ReadDoubleAttribute(reader, RecordTableEnumerator.GetString("", 16));
		reader.Read();
		List<OColor> colors = ReadColors(reader);
		fill.PatternColorObject.CopyFrom(colors[0], true);
		fill.OColor.CopyFrom(colors[1], true);
		// With exactly three colors only 0, 45, 90 and 135 are accepted, all with
		// ShadingVariants3. Any other count goes to ApplyGradientAngle. For example, three colors
		// at 90 give Horizontal with ShadingVariants3.
		if (colors.Count != 3)
		{
			ApplyGradientAngle(fill, degree);
			return fill;
		}
		fill.GradientVariant = GradientVariantsType.ShadingVariants3;
		// A missing attribute arrives as NaN and is treated as 0. The cast truncates, so 45.7
		// becomes 45.
		int angle = double.IsNaN(degree) ? 0 : (int)degree;
		switch (angle)
		{
		case 0:
			fill.GradientStyle = GradientStyleType.Vertical;
			break;
		case 45:
			fill.GradientStyle = GradientStyleType.Diagonl_Up;
			break;
		case 90:
			fill.GradientStyle = GradientStyleType.Horizontal;
			break;
		case 135:
			fill.GradientStyle = GradientStyleType.Diagonl_Down;
			break;
		default:
			throw new ArgumentException(RecordTableEnumerator.GetString("", 16));
		}
		return fill;
	}

	/// <summary>
	/// Angles 0, 45, 90 and 135 select ShadingVariants1. Angles 180, 225, 270 and 315 repeat the
	/// same four styles with ShadingVariants2, so an angle and that angle plus 180 share a style.
	/// For example, 225 gives Diagonl_Up with ShadingVariants2. NaN counts as 0, and any other
	/// angle throws ArgumentException.
	/// </summary>
	private void ApplyGradientAngle(XlsFill fill, double degree)
	{
		int angle = double.IsNaN(degree) ? 0 : (int)degree;
		switch (angle)
		{
		case 0:
			fill.GradientStyle = GradientStyleType.Vertical;
			fill.GradientVariant = GradientVariantsType.ShadingVariants1;
			break;
		case 45:
			fill.GradientStyle = GradientStyleType.Diagonl_Up;
			fill.GradientVariant = GradientVariantsType.ShadingVariants1;
			break;
		case 90:
			fill.GradientStyle = GradientStyleType.Horizontal;
			fill.GradientVariant = GradientVariantsType.ShadingVariants1;
			break;
		case 135:
			fill.GradientStyle = GradientStyleType.Diagonl_Down;
			fill.GradientVariant = GradientVariantsType.ShadingVariants1;
			break;
		case 180:
			fill.GradientStyle = GradientStyleType.Vertical;
			fill.GradientVariant = GradientVariantsType.ShadingVariants2;
			break;
		case 225:
			fill.GradientStyle = GradientStyleType.Diagonl_Up;
			fill.GradientVariant = GradientVariantsType.ShadingVariants2;
			break;
		case 270:
			fill.GradientStyle = GradientStyleType.Horizontal;
			fill.GradientVariant = GradientVariantsType.ShadingVariants2;
			break;
		case 315:
			fill.GradientStyle = GradientStyleType.Diagonl_Down;
			fill.GradientVariant = GradientVariantsType.ShadingVariants2;
			break;
		default:
			throw new ArgumentException(RecordTableEnumerator.GetString("", 12));
		}
	}

	/// <summary>
	/// Returns NaN when the attribute is absent, so callers can tell a missing value from zero. On
	/// success MoveToAttribute leaves the reader on the attribute, and XmlConvert parses with
	/// invariant culture, throwing FormatException on bad text.
	/// </summary>
	private double ReadDoubleAttribute(XmlReader reader, string attributeName)
	{
		if (!reader.MoveToAttribute(attributeName))
		{
			return double.NaN;
		}
		return XmlConvert.ToDouble(reader.Value);
	}

	/// <summary>
	/// Checks the element name and reads the pattern attribute. It then scans the child elements
	/// for a pattern color, seeded with BlackCustom, and a back color, seeded with None, before
	/// ReadColor fills each one.
	/// </summary>
	private XlsFill ReadPatternFill(XmlReader reader, bool swapColors)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 1));
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", 1))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 1) + reader.LocalName);
		}
		XlsFill fill = new XlsFill();
		if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 1)))
		{
			fill.Pattern = ParsePatternType(reader.Value);
		}
		// Read from the attribute position moves onto the first child node.
		reader.Read();
		OColor patternColor = null;
		OColor backColor = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.GetString("", 1))
				{
					patternColor = new OColor(ExcelColors.BlackCustom);
					ReadColor(reader, patternColor);
				}
				else if (localName == RecordTableEnumerator.GetString("", 1))
				{
					backColor = new OColor(ExcelColors.None);
					ReadColor(reader, backColor);
				}
			}
			reader.Skip();
		}
		if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
		{
			reader.Read();
		}
		// When swapColors is set, the two colors trade places for every pattern except Solid. A
		// solid fill keeps its colors as read.
		if (swapColors && fill.Pattern != ExcelPatternType.Solid)
		{
			OColor temp = backColor;
			backColor = patternColor;
			patternColor = temp;
		}
		// A color whose element never appeared leaves its slot set to the None known color.
		if (backColor != null)
		{
			fill.OColor.CopyFrom(backColor, true);
		}
		else
		{
			fill.OColor.SetKnownColor(ExcelColors.None);
		}
		if (patternColor != null)
		{
			fill.PatternColorObject.CopyFrom(patternColor, true);
		}
		else
		{
			fill.PatternColorObject.SetKnownColor(ExcelColors.None);
		}
		return fill;
	}

	/// <summary>
	/// Enum.Parse is case-insensitive and throws ArgumentException on unknown text. The numeric
	/// value is cast straight to ExcelPatternType, so both enums must share underlying values.
	/// </summary>
	private static ExcelPatternType ParsePatternType(string value)
	{
		XLSXPattern pattern = (XLSXPattern)Enum.Parse(typeof(XLSXPattern), value, true);
		return (ExcelPatternType)pattern;
	}

	/// <summary>
	/// Non-element children such as whitespace are skipped. Each element child must match the
	/// looked-up name, or an XmlException naming it is thrown. ReadBorderCollection moves the
	/// reader past its element, so the loop does not skip elements itself.
	/// </summary>
	private List<XlsBordersCollection> ReadBorders(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 0));
		}
		List<XlsBordersCollection> list = new List<XlsBordersCollection>();
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.GetString("", 0))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 0) + reader.LocalName);
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.GetString("", 0))
			{
				throw new XmlException(RecordTableEnumerator.GetString("", 0) + reader.LocalName);
			}
			XlsBordersCollection borders = ReadBorderCollection(reader);
			list.Add(borders);
		}
		return list;
	}

	private XlsBordersCollection ReadBorderCollection(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 15));
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.GetString("", 15))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 15) + reader.LocalName);
		}
		XlsBordersCollection borders = new XlsBordersCollection((AppContext)workbook.AppImplementation, workbook, true);
		bool diagonalUp = false;
		bool diagonalDown = false;
		// The diagonal flags are read before stepping in, because they apply to the diagonal child
		// parsed later.
		if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 15)))
		{
			diagonalUp = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 15)))
		{
			diagonalDown = XmlConvert.ToBoolean(reader.Value);
		}
		// An empty element yields a collection with no borders set, after Read moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return borders;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				XLSXBorderIndex borderIndex;
				BorderLine3 border = ReadBorderLine(reader, out borderIndex);
				if (borderIndex != XLSXBorderIndex.diagonal)
				{
					borders.SetBorder((BordersLineType)borderIndex, border);
				}
				else
				{
					// One diagonal child defines both diagonals. The clone gives up and down the
					// same style and color but separate show flags.
					BorderLine3 downBorder = (BorderLine3)border.Clone();
					border.SetShowDiagonalLine(diagonalUp);
					downBorder.SetShowDiagonalLine(diagonalDown);
					borders.SetBorder(BordersLineType.DiagonalUp, border);
					borders.SetBorder(BordersLineType.DiagonalDown, downBorder);
				}
			}
			reader.Skip();
		}
		// Consumes this collection's end tag, so the caller's loop lands on the next sibling.
		reader.Skip();
		return borders;
	}

	private BorderLine3 ReadBorderLine(XmlReader reader, out XLSXBorderIndex borderIndex)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 5) + reader.NodeType);
		}
		// The border index comes from the element name. Two names are mapped through looked-up
		// index names, and any other name is parsed directly, throwing if it is not an
		// XLSXBorderIndex member.
		if (reader.LocalName == RecordTableEnumerator.GetString("", 5))
		{
			borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), RecordTableEnumerator.GetString("", 5), true);
		}
		else if (reader.LocalName == RecordTableEnumerator.GetString("", 5))
		{
			borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), RecordTableEnumerator.GetString("", 5), true);
		}
		else
		{
			borderIndex = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);
		}
		BorderLine3 border = new BorderLine3();
		if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 5)))
		{
			XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
			border.SetLineStyle((LineStyleType)lineStyle);
			// Returns from the attribute, so IsEmptyElement and Read below act on the element
			// itself.
			reader.MoveToElement();
		}
		// A styled line with no color is given black. A color child read below overrides it.
		if (border.GetLineStyle() != LineStyleType.None && border.GetColor() == ExcelColors.None)
		{
			border.GetColorObject().SetColor(ExcelColors.Black);
		}
		// Returns without advancing; the caller's Skip moves past the empty element.
		if (reader.IsEmptyElement)
		{
			return border;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.GetString("", 5))
			{
				ReadColor(reader, border.GetColorObject());
			}
			reader.Skip();
		}
		return border;
	}
}
