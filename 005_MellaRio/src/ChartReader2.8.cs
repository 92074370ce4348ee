/*
 * Maps chart shadow and perspective attribute strings onto preset enum values by finding a
 * matching row in the sprᾥ tables. The outer and inner shadow lookups can also fall back to
 * parsing a custom shadow into a ChartShadow after scanning their table. The custom outer-shadow
 * overload converts DrawingML units, then walks the current XmlReader element's children for color
 * and transparency, calling ReadShadowChildren for some color forms. The element readers expect to
 * start on an element and leave the reader after its end tag.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using System.Drawing;
using System.Globalization;

internal partial class ChartReader2
{
	/// <summary>
	/// Returns a preset outer-shadow type when all seven strings match a row of
	/// sprᾥ.OuterShadowAttributes, using the row index plus one as the enum value. Every string
	/// must be non-null, because Equals is called on each.
	/// </summary>
	internal static XLSXChartShadowOuterType ReadOuterShadow(string blur, string size, string skew, string distance, string angle, string alignment, string rotate, ChartShadow shadow, XmlReader reader, ReadContext context)
	{
		XLSXChartShadowOuterType result = XLSXChartShadowOuterType.None;
		// When all six values other than rotate equal the string from RecordTableEnumerator.b with
		// key 12, no shadow is read and the reader is not moved.
		if (blur.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			&& size.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			&& skew.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			&& distance.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			&& angle.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			&& alignment.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			return XLSXChartShadowOuterType.None;
		}
		// visited counts the rows examined. Once it reaches the row count, the custom overload
		// runs and its result replaces whatever the loop set.
		int visited = 0;
		for (int num = 0; num < sprᾥ.OuterShadowAttributes.GetLength(0); num++)
		{
			visited++;
			if (blur.Equals(sprᾥ.OuterShadowAttributes[num][0]) && size.Equals(sprᾥ.OuterShadowAttributes[num][1]) && skew.Equals(sprᾥ.OuterShadowAttributes[num][2]) && distance.Equals(sprᾥ.OuterShadowAttributes[num][3]) && angle.Equals(sprᾥ.OuterShadowAttributes[num][4]) && alignment.Equals(sprᾥ.OuterShadowAttributes[num][5]) && rotate.Equals(sprᾥ.OuterShadowAttributes[num][6]))
			{
				result = (XLSXChartShadowOuterType)(num + 1);
				break;
			}
		}
		if (visited == sprᾥ.OuterShadowAttributes.GetLength(0))
		{
			// skew is not passed on, so the custom overload never sees it.
			result = ReadOuterShadow(blur, size, distance, angle, alignment, rotate, shadow, reader, context);
		}
		return result;
	}

	/// <summary>
	/// Picks the preset type from the first row whose alignment column (index 5) matches. It then
	/// stores the custom values on shadow and consumes the current element's children, so the
	/// reader must start on a non-empty element.
	/// </summary>
	internal static XLSXChartShadowOuterType ReadOuterShadow(string blur, string size, string distance, string angle, string alignment, string rotate, ChartShadow shadow, XmlReader reader, ReadContext context)
	{
		XLSXChartShadowOuterType result = XLSXChartShadowOuterType.None;
		for (int num = 0; num < sprᾥ.OuterShadowAttributes.GetLength(0); num++)
		{
			if (alignment.Equals(sprᾥ.OuterShadowAttributes[num][5]))
			{
				result = (XLSXChartShadowOuterType)(num + 1);
				break;
			}
		}
		shadow.HasCustomStyle = true;
		// Values are DrawingML units, truncated by integer division: 12700 EMUs per point for blur
		// and distance, thousandths of a percent for size, and 60000ths of a degree for angle. For
		// example, blur 38100 gives 3, size 102000 gives 102 and angle 2700000 gives 45. A value
		// equal to the key-16 string falls back to 0, or to 100 for size.
		shadow.Blur = (blur != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) ? (Convert.ToInt32(blur) / 12700) : 0;
		shadow.Size = (size != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) ? (Convert.ToInt32(size) / 1000) : 100;
		shadow.Distance = (distance != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) ? (Convert.ToInt32(distance) / 12700) : 0;
		shadow.Angle = (angle != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) ? (Convert.ToInt32(angle) / 60000) : 0;
		// Steps from the start tag onto the first child; the loop ends on this element's end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string text = reader.LocalName;
			if (text == null)
			{
				reader.Skip();
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
				{
					string value = reader.Value;
					// context.ᜐ turns the attribute text into the shadow color.
					shadow.Color = context.ᜐ(value);
				}
				reader.MoveToElement();
				// ReadShadowChildren accepts only its two element names and consumes this element,
				// so the loop continues with the next sibling.
				ReadShadowChildren(reader, shadow);
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
				{
					string value = reader.Value;
					shadow.Color = context.ᜐ(value);
				}
				reader.MoveToElement();
				ReadShadowChildren(reader, shadow);
			}
			else if (text == "srgbClr")
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
				{
					string val = reader.Value;
					// Parses the attribute as hexadecimal, so "FF0000" becomes 16711680; more than
					// eight digits throws OverflowException.
					int argb = int.Parse(val, NumberStyles.HexNumber, null);
					shadow.Color = sprῥ.ᜀ(argb);
				}
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							reader.Skip();
							continue;
						}
						string childName = reader.LocalName;
						if (childName != null && childName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
						{
							if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
							{
								// Converts thousandths of a percent of opacity into a transparency
								// percentage, so 40000 gives 100 - 40 = 60.
								shadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
							}
							else
							{
								shadow.Transparency = 100000;
							}
						}
						else
						{
							reader.Skip();
						}
					}
				}
				// Consumes the color element's end tag, or the whole element when it was empty.
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}
		// Moves past the shadow element's end tag so the caller resumes at the next sibling.
		reader.Read();
		return result;
	}

	/// <summary>
	/// Checks the reader and its element name, throwing ArgumentNullException or XmlException, then
	/// reads the element's children and leaves the reader after it. An empty element is consumed by
	/// a single Read.
	/// </summary>
	internal static void ReadShadowChildren(XmlReader reader, ChartShadow shadow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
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
				continue;
			}
			string str = reader.LocalName;
			if (str != null && str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
				{
					// XmlConvert parses by XML Schema rules and throws on non-integer text; 25000
					// gives a transparency of 75.
					shadow.Transparency = 100 - XmlConvert.ToInt32(reader.Value) / 1000;
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Returns the attribute's text, or null when it is absent. On success the reader stays on the
	/// attribute, so callers that need the element must call MoveToElement.
	/// </summary>
	internal static string ReadValueAttribute(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		string result = null;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
		{
			result = reader.Value;
		}
		return result;
	}

	/// <summary>
	/// Finds the first row of sprᾥ.AttributeTable that matches all eight strings and uses the row
	/// index itself as the enum value, with no plus-one offset.
	/// </summary>
	internal static XLSXChartPrespectiveType ReadPrespectiveType(string attribute1, string attribute2, string attribute3, string attribute4, string attribute5, string attribute6, string attribute7, string attribute8)
	{
		XLSXChartPrespectiveType result = XLSXChartPrespectiveType.None;
		for (int num = 0; num < sprᾥ.AttributeTable.GetLength(0); num++)
		{
			// Arguments map to columns out of order: attribute1 to 0, attribute6 to 1, attribute5
			// to 2, attribute3 to 3, attribute2 to 4, attribute4 to 5, and attribute7 and
			// attribute8 to 6 and 7.
			if (attribute1.Equals(sprᾥ.AttributeTable[num][0]) && attribute2.Equals(sprᾥ.AttributeTable[num][4]) && attribute3.Equals(sprᾥ.AttributeTable[num][3]) && attribute5.Equals(sprᾥ.AttributeTable[num][2]) && attribute6.Equals(sprᾥ.AttributeTable[num][1]) && attribute4.Equals(sprᾥ.AttributeTable[num][5]) && attribute7.Equals(sprᾥ.AttributeTable[num][6]) && attribute8.Equals(sprᾥ.AttributeTable[num][7]))
			{
				result = (XLSXChartPrespectiveType)num;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Mirrors the outer-shadow lookup for inner shadows over three values in
	/// sprᾥ.InnerShadowAttributes. It returns None without touching the reader when all three equal
	/// the key-10 string.
	/// </summary>
	internal static XLSXChartShadowInnerType ReadInnerShadow(string blur, string distance, string angle, XmlReader reader, ChartShadow shadow, ReadContext context)
	{
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.None;
		if (blur.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			&& distance.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			&& angle.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
		{
			return XLSXChartShadowInnerType.None;
		}
		int visited = 0;
		for (int num = 0; num < sprᾥ.InnerShadowAttributes.GetLength(0); num++)
		{
			visited++;
			if (blur.Equals(sprᾥ.InnerShadowAttributes[num][0]) && distance.Equals(sprᾥ.InnerShadowAttributes[num][1]) && angle.Equals(sprᾥ.InnerShadowAttributes[num][2]))
			{
				result = (XLSXChartShadowInnerType)(num + 1);
				break;
			}
		}
		if (visited == sprᾥ.InnerShadowAttributes.GetLength(0))
		{
			// Hands the three values to a ReadOuterShadow overload with a true flag; as in the
			// outer lookup, this runs whenever visited reaches the row count.
			result = ReadOuterShadow(blur, distance, angle, shadow, reader, true, context);
		}
		return result;
	}
}
