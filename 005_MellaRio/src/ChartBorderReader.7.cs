/*
 * Reads chart drawing settings from an XmlReader and turns attribute strings into chart enum
 * values. ReadShapeProperties copies one attribute from each recognised child of a nested element
 * into a TextFields object. ReadShadow walks a shadow element's children, gathers their attribute
 * strings and hands them to ParseShadowOuterType, ParsePerspectiveType or ReadInnerShadow, or sets
 * the soft edge itself. The Parse methods map strings to enum members by scanning string tables on
 * ChartXmlWriter, so an enum value comes from the matching row index, shifted by one for material
 * and outer-shadow types. Both reading methods first check that the reader sits on the expected
 * start element.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Schema;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ExcelParsers;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartBorderReader
{
	/// <summary>
	/// Expects the reader on an outer element that wraps one inner element whose children each
	/// carry one attribute of interest. An empty outer element, or an inner element with another
	/// name, ends the call after a single AdvanceToContent.
	/// </summary>
	internal static void ReadShapeProperties(XmlReader reader, TextFields fields, ChartContext context)
	{
		int key = 14;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			WorksheetReader2.AdvanceToContent(reader);
			return;
		}
		WorksheetReader2.AdvanceToContent(reader);
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			return;
		}
		// Two Reads step past the empty inner element and the node that follows it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			reader.Read();
			return;
		}
		reader.Read();
		// Every child node, element or not, is passed over by the Skip at the bottom, so the loop
		// stops on the inner element's end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The name-to-case map lives in the static LookupTables.bbwq and is built only
					// when it is still null, so later calls reuse it. Names not in the map fall
					// through and their child is just skipped.
					if (LookupTables.bbwq == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
						dictionary.Add(RecordTableEnumerator.b("", key), 0);
						dictionary.Add(RecordTableEnumerator.b("", key), 1);
						dictionary.Add(RecordTableEnumerator.b("", key), 2);
						dictionary.Add(RecordTableEnumerator.b("", key), 3);
						dictionary.Add(RecordTableEnumerator.b("", key), 4);
						dictionary.Add(RecordTableEnumerator.b("", key), 5);
						dictionary.Add(RecordTableEnumerator.b("", key), 6);
						dictionary.Add(RecordTableEnumerator.b("", key), 7);
						dictionary.Add(RecordTableEnumerator.b("", key), 8);
						LookupTables.bbwq = dictionary;
					}
					int index;
					if (LookupTables.bbwq.TryGetValue(localName, out index))
					{
						switch (index)
						{
						// Each case copies one attribute value into its own TextFields member.
						// Cases 5 and 6 fill TextPart8 and TextPart9 and case 8 fills TextPart7,
						// so case numbers and field suffixes do not line up.
						case 0:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.awps = reader.Value;
							break;
						case 1:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart1 = reader.Value;
							break;
						case 2:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart2 = reader.Value;
							break;
						case 3:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart3 = reader.Value;
							break;
						case 4:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart4 = reader.Value;
							break;
						case 5:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart8 = reader.Value;
							break;
						case 6:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart9 = reader.Value;
							break;
						case 7:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.awpt = reader.Value;
							break;
						case 8:
							reader.MoveToAttribute(RecordTableEnumerator.b("", key));
							fields.TextPart7 = reader.Value;
							break;
						}
					}
				}
			}
			reader.Skip();
		}
		// The two advances move past the inner element's end tag and then the outer one.
		WorksheetReader2.AdvanceToContent(reader);
		WorksheetReader2.AdvanceToContent(reader);
	}

	/// <summary>
	/// Returns the index of the first LightingNames row whose first column equals value, cast to
	/// the enum. With no match the result stays ThreePoint, and a null value throws
	/// NullReferenceException from the Equals call.
	/// </summary>
	internal static XLSXChartLightingType ParseLightingType(string value)
	{
		XLSXChartLightingType result = XLSXChartLightingType.ThreePoint;
		for (int i = 0; i < ChartXmlWriter.LightingNames.GetLength(0); i++)
		{
			if (value.Equals(ChartXmlWriter.LightingNames[i][0]))
			{
				result = (XLSXChartLightingType)i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// One fixed triple is tested first and yields Circle. Only that path calls reader.Skip, so the
	/// reader moves past the current node there and nowhere else. Otherwise the first Entries row
	/// whose three columns equal the three values gives its index as the enum, and no match gives
	/// None.
	/// </summary>
	internal static XLSXChartBevelType ParseBevelType(string value1, string value2, string value3, XmlReader reader)
	{
		int key = 16;
		XLSXChartBevelType result = XLSXChartBevelType.None;
		if (value1.Equals(RecordTableEnumerator.b("", key)) && value2.Equals(RecordTableEnumerator.b("", key)) && value3.Equals(RecordTableEnumerator.b("", key)))
		{
			result = XLSXChartBevelType.Circle;
			reader.Skip();
			return result;
		}
		for (int i = 0; i < ChartXmlWriter.Entries.GetLength(0); i++)
		{
			if (value1.Equals(ChartXmlWriter.Entries[i][0]) && value2.Equals(ChartXmlWriter.Entries[i][1]) && value3.Equals(ChartXmlWriter.Entries[i][2]))
			{
				result = (XLSXChartBevelType)i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The matching MaterialNames row index is shifted by one, so row 0 maps to enum value 1 and no
	/// match returns None.
	/// </summary>
	internal static XLSXChartMaterialType ParseMaterialType(string value, XmlReader reader)
	{
		XLSXChartMaterialType result = XLSXChartMaterialType.None;
		for (int i = 0; i < ChartXmlWriter.MaterialNames.GetLength(0); i++)
		{
			if (value.Equals(ChartXmlWriter.MaterialNames[i][0]))
			{
				result = (XLSXChartMaterialType)(i + 1);
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the shadow element's children in document order, choosing a handler by each child's
	/// local name. Non-element nodes and unknown element names are skipped.
	/// </summary>
	private static void ReadShadow(XmlReader reader, ChartShadow shadow, RelationsCollection relations, ChartContext context, WorksheetReader2 worksheetReader)
	{
		int key = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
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
				// The eight value strings are reset for every child, so attributes read from one
				// child never carry over into the next.
				string value1 = RecordTableEnumerator.b("", key);
				string value2 = RecordTableEnumerator.b("", key);
				string value3 = RecordTableEnumerator.b("", key);
				string value4 = RecordTableEnumerator.b("", key);
				string value5 = RecordTableEnumerator.b("", key);
				string value6 = RecordTableEnumerator.b("", key);
				string value7 = RecordTableEnumerator.b("", key);
				string value8 = RecordTableEnumerator.b("", key);
				string localName = reader.LocalName;
				if (localName == null)
				{
					reader.Skip();
				}
				else if (localName == RecordTableEnumerator.b("", key))
				{
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value1 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value2 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value3 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value8 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value4 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value5 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value6 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value7 = reader.Value;
					}
					// Branch order decides the target. The first two tests and the final else set
					// ShadowOuterType, while the third test sets ShadowPrespectiveType. Only
					// ParsePerspectiveType receives value8; the outer-shadow parser never gets it.
					if (value8 == RecordTableEnumerator.b("", key) && value1.Equals(RecordTableEnumerator.b("", key)))
					{
						shadow.ShadowOuterType = ParseShadowOuterType(value1, value2, value3, value4, value5, value6, value7, shadow, reader, worksheetReader);
					}
					else if (value8 == RecordTableEnumerator.b("", key) && value1.Equals(RecordTableEnumerator.b("", key)) && !value2.Equals(RecordTableEnumerator.b("", key)))
					{
						shadow.ShadowOuterType = ParseShadowOuterType(value1, value2, value3, value4, value5, value6, value7, shadow, reader, worksheetReader);
					}
					else if (!value8.Equals(RecordTableEnumerator.b("", key)) || (value2.Equals(RecordTableEnumerator.b("", key)) && value8.Equals(RecordTableEnumerator.b("", key))))
					{
						shadow.ShadowPrespectiveType = ParsePerspectiveType(value1, value2, value3, value8, value4, value5, value6, value7);
					}
					else
					{
						shadow.ShadowOuterType = ParseShadowOuterType(value1, value2, value3, value4, value5, value6, value7, shadow, reader, worksheetReader);
					}
				}
				else if (localName == RecordTableEnumerator.b("", key))
				{
					// This child kind supplies three attributes, passed to ReadInnerShadow as
					// value1, value4 and value5.
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value1 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value4 = reader.Value;
					}
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
					{
						value5 = reader.Value;
					}
					shadow.ShadowInnerType = ReadInnerShadow(value1, value4, value5, reader, shadow, worksheetReader);
				}
				else if (localName == RecordTableEnumerator.b("", key))
				{
					reader.MoveToAttribute(RecordTableEnumerator.b("", key));
					// The attribute is in EMUs, 12700 to a point, and integer division truncates:
					// 63500 gives 5 and 19050 gives 1. int.Parse throws on text that is not an
					// integer.
					shadow.SoftEdge = int.Parse(reader.Value) / 12700;
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// This Read steps past the empty shadow element, or past its end tag once the loop has
		// finished.
		reader.Read();
	}

	/// <summary>
	/// A fixed set of six values returns None before any table lookup, and value7 plays no part in
	/// that test.
	/// </summary>
	internal static XLSXChartShadowOuterType ParseShadowOuterType(string value1, string value2, string value3, string value4, string value5, string value6, string value7, ChartShadow shadow, XmlReader reader, WorksheetReader2 worksheetReader)
	{
		int key = 16;
		int count = 0;
		XLSXChartShadowOuterType result = XLSXChartShadowOuterType.None;
		if (value1.Equals(RecordTableEnumerator.b("", key)) && value2.Equals(RecordTableEnumerator.b("", key)) && value3.Equals(RecordTableEnumerator.b("", key)) && value4.Equals(RecordTableEnumerator.b("", key)) && value5.Equals(RecordTableEnumerator.b("", key)) && value6.Equals(RecordTableEnumerator.b("", key)))
		{
			return XLSXChartShadowOuterType.None;
		}
		for (int i = 0; i < ChartXmlWriter.ShadowAttributeTable.GetLength(0); i++)
		{
			count++;
			if (value1.Equals(ChartXmlWriter.ShadowAttributeTable[i][0]) && value2.Equals(ChartXmlWriter.ShadowAttributeTable[i][1]) && value3.Equals(ChartXmlWriter.ShadowAttributeTable[i][2]) && value4.Equals(ChartXmlWriter.ShadowAttributeTable[i][3]) && value5.Equals(ChartXmlWriter.ShadowAttributeTable[i][4]) && value6.Equals(ChartXmlWriter.ShadowAttributeTable[i][5]) && value7.Equals(ChartXmlWriter.ShadowAttributeTable[i][6]))
			{
				// A match returns its row index plus one, so row 0 maps to enum value 1.
				result = (XLSXChartShadowOuterType)(i + 1);
				break;
			}
		}
		// count tallies the rows visited, so it reaches the table length only when the loop ran to
		// the last row, whether or not that row matched. In that case ReadOuterShadow supplies the
		// result in place of the row index.
		if (count == ChartXmlWriter.ShadowAttributeTable.GetLength(0))
		{
			result = ReadOuterShadow(value1, value2, value4, value5, value6, value7, shadow, reader, worksheetReader);
		}
		return result;
	}
}
