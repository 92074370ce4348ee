/*
 * Reads spreadsheet fill definitions from an XmlReader into XlsFill objects. The list reader walks
 * the children of a container element and hands each one to ReadFill. ReadFill looks at the next
 * node's name: "pattern" goes to ReadPatternFill, and "background" goes to ReadFillElement, which
 * uses its bgColor attribute to choose a path or a linear gradient. Both gradient readers collect
 * child colors through ReadGradientColors and map numeric attributes, read as NaN when absent,
 * onto gradient style and variant values. Every method advances the one shared reader, so each
 * must be entered positioned on the element it checks for.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Returns an empty list unless the reader is on the element named "A_:" + 932; otherwise each
	/// child element is read as one fill until the first end element at that level.
	/// </summary>
	private List<XlsFill> ReadFillList(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xlsxRowr");
		}
		List<XlsFill> list = new List<XlsFill>();
		if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "A_:" + 932)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Because print is always true here, non-solid pattern fills read through this
					// list get their two colors swapped in ReadPatternFill.
					XlsFill fill = ReadFill(reader, print: true);
					list.Add(fill);
				}
				reader.Read();
			}
		}
		return list;
	}

	private XlsFill ReadFill(XmlReader reader, bool print)
	{
		XlsFill xlsFill = null;
		if (reader == null)
		{
			throw new ArgumentNullException("xlsxRowr");
		}
		if (reader.LocalName != "A_:" + 933)
		{
			throw new XmlException("Unknown element: " + reader.LocalName);
		}
		// Moves to the node after the "A_:" + 933 start tag, whose local name picks the reader;
		// any other name throws ArgumentException.
		reader.Read();
		switch (reader.LocalName)
		{
		case "pattern":
			xlsFill = ReadPatternFill(reader, print);
			break;
		case "background":
			xlsFill = ReadFillElement(reader);
			break;
		default:
			throw new ArgumentException("Unknown element: " + reader.LocalName);
		}
		return xlsFill;
	}

	private XlsFill ReadFillElement(XmlReader reader)
	{
		XlsFill xlsFill = null;
		if (reader == null)
		{
			throw new ArgumentNullException("xlsxRowr");
		}
		if (reader.LocalName != "background")
		{
			throw new XmlException("Unknown element: " + reader.LocalName);
		}
		// A path gradient is chosen only when bgColor exists and equals "A_:" + 934; a missing or
		// different value gives a linear gradient.
		if (reader.MoveToAttribute("bgColor") && reader.Value == "A_:" + 934)
		{
			xlsFill = ReadPathGradient(reader);
		}
		else
		{
			xlsFill = ReadLinearGradient(reader);
		}
		// Skip moves the reader past the node where the gradient reader stopped, before the fill
		// is returned.
		reader.Skip();
		return xlsFill;
	}

	private XlsFill ReadPathGradient(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xlsxRowr");
		}
		XlsFill xlsFill = new XlsFill();
		xlsFill.FillType = ShapeFillType.Gradient;
		double num = ReadDoubleAttribute(reader, "deg");
		double num2 = ReadDoubleAttribute(reader, "focus");
		double num3 = ReadDoubleAttribute(reader, "focusposition");
		double num4 = ReadDoubleAttribute(reader, "focussize");
		// The branches are tested in order, so the all-0.5 and all-1.0 cases win over the partial
		// ones; for example deg 1, focus 1 and focusposition 0 give From_Corner with variant 3. If
		// no branch matches, style and variant keep whatever XlsFill starts with.
		if (num == 0.5 && num2 == 0.5 && num3 == 0.5 && num4 == 0.5)
		{
			xlsFill.GradientStyle = GradientStyleType.From_Center;
			xlsFill.GradientVariant = GradientVariantsType.ShadingVariants1;
		}
		else if (num == 1.0 && num2 == 1.0 && num3 == 1.0 && num4 == 1.0)
		{
			xlsFill.GradientStyle = GradientStyleType.From_Corner;
			xlsFill.GradientVariant = GradientVariantsType.ShadingVariants4;
		}
		else if (num == 1.0 && num2 == 1.0)
		{
			xlsFill.GradientStyle = GradientStyleType.From_Corner;
			xlsFill.GradientVariant = GradientVariantsType.ShadingVariants3;
		}
		else if (num3 == 1.0 && num4 == 1.0)
		{
			xlsFill.GradientStyle = GradientStyleType.From_Corner;
			xlsFill.GradientVariant = GradientVariantsType.ShadingVariants2;
		}
		else if (double.IsNaN(num) && double.IsNaN(num2) && double.IsNaN(num3) && double.IsNaN(num4))
		{
			xlsFill.GradientStyle = GradientStyleType.From_Corner;
			xlsFill.GradientVariant = GradientVariantsType.ShadingVariants1;
		}
		reader.Read();
		List<OColor> list = ReadGradientColors(reader);
		// The first collected color becomes the pattern color and the second the fill color; any
		// further colors are not used.
		xlsFill.PatternColorObject.CopyFrom(list[0], true);
		xlsFill.OColor.CopyFrom(list[1], true);
		return xlsFill;
	}

	private List<OColor> ReadGradientColors(XmlReader xmlReader)
	{
		List<OColor> list = new List<OColor>();
		// For each "color" element it reads into it, parses it with ReadColor and skips it; every
		// pass then skips to the next sibling until an end element is reached.
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.LocalName == "color")
			{
				xmlReader.Read();
				list.Add(ReadColor(xmlReader));
				xmlReader.Skip();
			}
			xmlReader.Skip();
		}
		return list;
	}

	private XlsFill ReadLinearGradient(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xlsxRowr");
		}
		XlsFill xlsFill = new XlsFill();
		xlsFill.FillType = ShapeFillType.Gradient;
		// The linear angle is read from the bgColor attribute, and a missing attribute gives NaN.
		double num = ReadDoubleAttribute(reader, "bgColor");
		reader.Read();
		List<OColor> list = ReadGradientColors(reader);
		xlsFill.PatternColorObject.CopyFrom(list[0], true);
		xlsFill.OColor.CopyFrom(list[1], true);
		// With exactly three colors the angle picks only the style and the variant is fixed at 3;
		// any other count leaves both style and variant to ApplyGradientAngle.
		if (list.Count != 3)
		{
			ApplyGradientAngle(xlsFill, num);
			return xlsFill;
		}
		xlsFill.GradientVariant = GradientVariantsType.ShadingVariants3;
		// NaN counts as 0, and the cast truncates, so 45.7 becomes 45; any angle other than 0, 45,
		// 90 or 135 throws.
		int num2 = double.IsNaN(num) ? 0 : (int)num;
		switch (num2)
		{
		case 0:
			xlsFill.GradientStyle = GradientStyleType.Vertical;
			break;
		case 45:
			xlsFill.GradientStyle = GradientStyleType.Diagonl_Up;
			break;
		case 90:
			xlsFill.GradientStyle = GradientStyleType.Horizontal;
			break;
		case 135:
			xlsFill.GradientStyle = GradientStyleType.Diagonl_Down;
			break;
		default:
			throw new ArgumentException("Unknown preset: ");
		}
		return xlsFill;
	}

	/// <summary>
	/// Angles 0, 45, 90 and 135 give variant 1, and their opposites 180 degrees away give the same
	/// style with variant 2; for example 225 gives Diagonl_Up with variant 2.
	/// </summary>
	private void ApplyGradientAngle(XlsFill fill, double gradRow)
	{
		int num = double.IsNaN(gradRow) ? 0 : (int)gradRow;
		switch (num)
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
			throw new ArgumentException("Unknown preset: ");
		}
	}

	/// <summary>
	/// Returns NaN for an absent attribute so callers can test with double.IsNaN; XmlConvert parses
	/// the XML number format and throws on malformed text.
	/// </summary>
	private double ReadDoubleAttribute(XmlReader reader, string name)
	{
		if (!reader.MoveToAttribute(name))
		{
			return double.NaN;
		}
		return XmlConvert.ToDouble(reader.Value);
	}

	private XlsFill ReadPatternFill(XmlReader reader, bool print)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xlsxRowr");
		}
		if (reader.LocalName != "pattern")
		{
			throw new XmlException("Unknown element: " + reader.LocalName);
		}
		XlsFill xlsFill = new XlsFill();
		if (reader.MoveToAttribute("patternType"))
		{
			// The pattern name is parsed case-insensitively, and an unknown name throws from
			// Enum.Parse.
			xlsFill.Pattern = ParsePatternType(reader.Value);
		}
		reader.Read();
		OColor patternColor = null;
		OColor oColor = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == "A_:" + 939)
				{
					// Each color starts from a default known color before its attributes are read,
					// so any attribute the element lacks keeps that default.
					patternColor = new OColor(ExcelColors.BlackCustom);
					ReadColorAttributes(reader, patternColor);
				}
				else if (localName == "bgColor")
				{
					oColor = new OColor((ExcelColors)65);
					ReadColorAttributes(reader, oColor);
				}
			}
			reader.Read();
		}
		// If the loop stopped on the pattern's end tag, this steps past it so the caller continues
		// after the pattern.
		if (reader.LocalName == "pattern")
		{
			reader.Read();
		}
		// For non-solid patterns with print set, the fill color then comes from the "A_:" + 939
		// element and the pattern color from bgColor.
		if (print && xlsFill.Pattern != ExcelPatternType.Solid)
		{
			OColor swap = oColor;
			oColor = patternColor;
			patternColor = swap;
		}
		// A color element that never appeared falls back to the same default used when creating it
		// above.
		if (oColor != null)
		{
			xlsFill.OColor.CopyFrom(oColor, true);
		}
		else
		{
			xlsFill.OColor.SetKnownColor((ExcelColors)65);
		}
		if (patternColor != null)
		{
			xlsFill.PatternColorObject.CopyFrom(patternColor, true);
		}
		else
		{
			xlsFill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);
		}
		return xlsFill;
	}

	private static ExcelPatternType ParsePatternType(string value)
	{
		// The parsed XLSXPattern is converted to ExcelPatternType by numeric cast, so the two
		// enums need matching underlying values.
		XLSXPattern pattern = (XLSXPattern)Enum.Parse(typeof(XLSXPattern), value, true);
		return (ExcelPatternType)pattern;
	}
}
