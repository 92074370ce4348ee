/*
 * Reads chart shape-property XML from an XmlReader into chart formatting objects.
 * ReadShapeProperties checks that the reader sits on the expected element and resets the interior.
 * It then walks the child elements, turning each local name into an index through a table built on
 * first use, and the index picks a line, fill, gradient, pattern, shadow, light-rig or
 * material/bevel handler. ReadLightRig and ParseLightingType turn a lighting attribute into a
 * lighting type by its position in a name table. ReadScene3DProperties copies attribute values of
 * known child elements into a TextHolder's text slots.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartLineReader
{
	/// <summary>
	/// When ignoreFill is true, the fill children (indexes 1 to 4) are skipped whole, while line,
	/// pattern, shadow, light-rig and material children are still read.
	/// </summary>
	internal static void ReadShapeProperties(XmlReader reader, ChartShapeProperties shapeProperties, WorkbookSerializer serializer,
		RelationsCollection relations,
		bool ignoreFill)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (reader.LocalName != RecordTableEnumerator.DecodeString("", 19))
			throw new XmlException(RecordTableEnumerator.DecodeString("", 19));

		if (shapeProperties == null)
			throw new ArgumentNullException("shapeProperties");

		// The interior is reset to no pattern and default format before any child is read, so a
		// shape with no fill child keeps the default interior; only the gradient case later clears
		// UseDefaultFormat.
		XlsChartInterior interior = shapeProperties.GetInterior();
		if (interior != null)
		{
			interior.Pattern = ExcelPatternType.None;
			interior.UseDefaultFormat = true;
		}

		ColorParser colorParser = serializer.GetColorParser();

		// An empty element is consumed and the method returns before the border default flag below
		// is touched.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		reader.Read();

		if (shapeProperties.IsBorderDefault())
			shapeProperties.GetBorder().UseDefaultFormat = true;

		// Every branch must move the reader forward, or this loop never reaches the closing tag;
		// non-element nodes such as whitespace are skipped.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string local = reader.LocalName;
			if (local == null)
			{
				reader.Skip();
				continue;
			}

			// The name-to-index table is built once, on first use, and reused by later calls; its
			// indexes must stay in step with the switch cases below.
			if (LookupTables.ShapePropertyElementIndexes == null)
			{
				LookupTables.ShapePropertyElementIndexes = new Dictionary<string, int>(9)
				{
					{"Copyright", 0},
					{"Version", 1},
					{"Revision", 2},
					{"WordCount", 3},
					{"TotalEditingTime", 4},
					{"LastPrinted", 5},
					{"Category", 6},
					{"Status", 7},
					{"Comments", 8},
				};
			}

			int local2;
			// Names not in the table are skipped together with their whole subtree.
			if (!LookupTables.ShapePropertyElementIndexes.TryGetValue(local, out local2))
			{
				reader.Skip();
				continue;
			}

			switch (local2)
			{
				case 0:
					ReadChartLine(reader, shapeProperties.GetBorder(), colorParser);
					break;
				case 1:
					if (ignoreFill)
					{
						reader.Skip();
						break;
					}
					int alpha;
					ReadSolidFill(reader, shapeProperties.GetInterior(), colorParser, out alpha);
					// Alpha is scaled against 100000, so alpha 100000 gives transparency 0 and
					// alpha 25000 gives 0.75.
					shapeProperties.GetFill().Transparency = 1f - alpha / 100000f;
					if (shapeProperties.GetFill() != null)
						shapeProperties.GetFill().FillType = ShapeFillType.SolidColor;
					break;
				case 2:
					if (ignoreFill)
					{
						reader.Skip();
						break;
					}
					ReadShapeFill(reader, shapeProperties.GetFill(), colorParser);
					break;
				case 3:
					if (ignoreFill)
					{
						reader.Skip();
						break;
					}
					// The parsed stops are both applied to the fill and kept as PreservedGradient,
					// and the interior is marked non-default so the reset at the top no longer
					// holds.
					GradientStops stops = ReadGradientStops(reader, colorParser);
					ApplyGradientFill(stops, shapeProperties.GetFill());
					shapeProperties.GetFill().PreservedGradient = stops;
					shapeProperties.GetInterior().UseDefaultFormat = false;
					break;
				case 4:
					if (ignoreFill)
					{
						reader.Skip();
						break;
					}
					// This call uses the ReadShapeFill overload that also takes the relations and
					// the serializer, unlike the case-2 call.
					ReadShapeFill(reader, shapeProperties.GetFill(), relations, serializer);
					break;
				case 5:
					if (shapeProperties.GetFill() == null)
					{
						reader.Skip();
						break;
					}
					// The pattern fill gets the default pattern value and the interior pattern
					// stays None; the element's attributes and content are not read, only skipped.
					shapeProperties.GetFill().FillType = ShapeFillType.Pattern;
					shapeProperties.GetFill().Pattern = default(GradientPatternType);
					shapeProperties.GetInterior().Pattern = ExcelPatternType.None;
					reader.Skip();
					break;
				case 6:
					ReadShadowElement(reader, shapeProperties.GetShadow(), relations, serializer, colorParser);
					break;
				case 7:
					ReadLightRig(reader, shapeProperties.GetFormat3D(), relations, serializer);
					break;
				case 8:
					// A missing material attribute sets the material to None; MoveToElement
					// returns from the attribute to the element so that IsEmptyElement and Read
					// act on the element.
					if (reader.MoveToAttribute("LastPrinted"))
					{
						string material = reader.Value;
						shapeProperties.GetFormat3D().MaterialType = ReadMaterialType(material, reader);
					}
					else
					{
						shapeProperties.GetFormat3D().MaterialType = XLSXChartMaterialType.None;
					}
					reader.MoveToElement();

					if (reader.IsEmptyElement)
					{
						reader.Read();
						break;
					}

					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							reader.Skip();
							continue;
						}

						// These three values are reset for each child, so attributes from an
						// earlier bevel child do not carry over; any attribute that is absent
						// keeps this decoded value.
						string bevelWidth = RecordTableEnumerator.DecodeString("", 19);
						string bevelHeight = RecordTableEnumerator.DecodeString("", 19);
						string bevelPreset = RecordTableEnumerator.DecodeString("", 19);

						string bevelName = reader.LocalName;
						// The element name decides whether the parsed bevel goes to the top or the
						// bottom bevel type.
						if (bevelName == RecordTableEnumerator.DecodeString("", 19))
						{
							if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 19)))
								bevelWidth = reader.Value;
							if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 19)))
								bevelHeight = reader.Value;
							if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 19)))
								bevelPreset = reader.Value;
							shapeProperties.GetFormat3D().BevelTopType = ReadBevelType(bevelWidth, bevelHeight, bevelPreset, reader);
						}
						else if (bevelName == RecordTableEnumerator.DecodeString("", 19))
						{
							if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 19)))
								bevelWidth = reader.Value;
							if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 19)))
								bevelHeight = reader.Value;
							if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 19)))
								bevelPreset = reader.Value;
							shapeProperties.GetFormat3D().BevelBottomType = ReadBevelType(bevelWidth, bevelHeight, bevelPreset, reader);
						}
						else
						{
							reader.Skip();
						}
					}
					// Consumes the closing tag of the material element so that the outer loop
					// resumes on the next sibling.
					reader.Read();
					break;
				default:
					reader.Skip();
					break;
			}
		}

		// Consumes the closing tag of the shape-properties element, leaving the reader on what
		// follows it.
		reader.Read();
	}

	/// <summary>
	/// Walks the children of the light-rig element and sets the format's LightingType from the
	/// attribute of the matching child; every other child is skipped.
	/// </summary>
	private static void ReadLightRig(XmlReader reader, Format3D format, RelationsCollection relations, WorkbookSerializer serializer)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 1));

		if (reader.LocalName != RecordTableEnumerator.DecodeString("", 1))
			throw new XmlException(RecordTableEnumerator.DecodeString("", 1));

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
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
			{
				reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 1));
				string lighting = reader.Value;
				format.LightingType = ParseLightingType(lighting);
			}
			else
			{
				reader.Skip();
			}
		}

		// Consumes the light-rig closing tag.
		reader.Read();
	}

	/// <summary>
	/// Stores attribute values of the recognised children of a nested element into the holder's
	/// Text fields; unknown children are ignored.
	/// </summary>
	internal static void ReadScene3DProperties(XmlReader reader, TextHolder holder, WorkbookSerializer serializer)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (reader.LocalName != RecordTableEnumerator.DecodeString("", 0))
			throw new XmlException(RecordTableEnumerator.DecodeString("", 0));

		if (reader.IsEmptyElement)
		{
			ColorParser.SkipToContent(reader);
			return;
		}

		ColorParser.SkipToContent(reader);
		// If the reader is not then on the expected nested element, the method returns and leaves
		// the reader where it is.
		if (reader.LocalName != RecordTableEnumerator.DecodeString("", 0))
			return;

		if (reader.IsEmptyElement)
		{
			reader.Read();
			reader.Read();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Non-element nodes get a null name, so they bypass the lookup and fall through to the
			// Skip below.
			string local = reader.NodeType == XmlNodeType.Element ? reader.LocalName : null;
			if (local != null)
			{
				if (LookupTables.TextHolderElementIndexes == null)
				{
					LookupTables.TextHolderElementIndexes = new Dictionary<string, int>(9)
					{
						{"Copyright", 0},
						{"Version", 1},
						{"Revision", 2},
						{"WordCount", 3},
						{"TotalEditingTime", 4},
						{"LastPrinted", 5},
						{"Category", 6},
						{"Status", 7},
						{"Comments", 8},
					};
				}

				int local2;
				if (LookupTables.TextHolderElementIndexes.TryGetValue(local, out local2))
				{
					// Indexes map to text slots out of order (for example 0 goes to Text5 and 5 to
					// Text8), and cases 1 and 2 both read the same attribute name.
					switch (local2)
					{
						case 0:
							reader.MoveToAttribute("Copyright");
							holder.Text5 = reader.Value;
							break;
						case 1:
							reader.MoveToAttribute("WordCount");
							holder.Text1 = reader.Value;
							break;
						case 2:
							reader.MoveToAttribute("WordCount");
							holder.Text2 = reader.Value;
							break;
						case 3:
							reader.MoveToAttribute("TotalEditingTime");
							holder.Text3 = reader.Value;
							break;
						case 4:
							reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 0));
							holder.Text4 = reader.Value;
							break;
						case 5:
							reader.MoveToAttribute("LastPrinted");
							holder.Text8 = reader.Value;
							break;
						case 6:
							reader.MoveToAttribute("Category");
							holder.Text9 = reader.Value;
							break;
						case 7:
							reader.MoveToAttribute("Status");
							holder.Text6 = reader.Value;
							break;
						case 8:
							reader.MoveToAttribute("Comments");
							holder.Text7 = reader.Value;
							break;
					}
				}
			}

			// Each node is skipped after its value is copied, matched or not, which keeps the loop
			// moving toward the closing tag.
			reader.Skip();
		}

		ColorParser.SkipToContent(reader);
		ColorParser.SkipToContent(reader);
	}

	/// <summary>
	/// Does a linear, case-sensitive scan of the first entry of each row in LightingValueNames and
	/// casts the index of the first match to the enum; a match in row 2, for example, returns
	/// (XLSXChartLightingType)2. If nothing matches, it returns ThreePoint, and a null argument
	/// throws a NullReferenceException from Equals.
	/// </summary>
	internal static XLSXChartLightingType ParseLightingType(string A_0)
	{
		XLSXChartLightingType tyoe = XLSXChartLightingType.ThreePoint;
		for (int i = 0; i < ChartTextWriter.LightingValueNames.GetLength(0); ++i)
		{
			if (A_0.Equals(ChartTextWriter.LightingValueNames[i][0]))
				return (XLSXChartLightingType)i;
		}

		return tyoe;
	}
}
