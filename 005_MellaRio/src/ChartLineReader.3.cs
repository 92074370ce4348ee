/*
 * Reads chart XML with a forward-only XmlReader, filling picture-tile settings and the text of a
 * chart text source. Each Read method here expects the reader on the start tag of its element and
 * leaves it past that element, so callers can chain them inside their own child loops. ReadText
 * hands its children to ReadRichText or ReadStringReference, and ReadRichText passes body
 * properties, list style and each paragraph on, all sharing one source object. Elements and
 * attributes that match no name are skipped rather than rejected.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartLineReader
{
	/// <summary>
	/// Walks every attribute. Offsets are divided by 12700 and scales by 1000, so a raw 25400
	/// becomes 2 and 50000 becomes 50. Numbers parse with the invariant culture, and a malformed
	/// one throws FormatException. Attributes matching no name are ignored, so the new PicTile
	/// keeps its defaults.
	/// </summary>
	private static void ReadPicTile(XmlReader reader, out PicTile picTile)
	{
		picTile = new PicTile();
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", 6))
				{
					picTile.OffsetX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700d;
				}
				else if (name == RecordTableEnumerator.b("", 6))
				{
					picTile.OffsetY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700d;
				}
				else if (name == RecordTableEnumerator.b("", 6))
				{
					picTile.ScaleX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000d;
				}
				else if (name == RecordTableEnumerator.b("", 6))
				{
					picTile.ScaleY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000d;
				}
				else if (name == RecordTableEnumerator.b("", 6))
				{
					picTile.TileFlipMode = ParseTileFlipMode(reader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 6))
				{
					picTile.RectAlignmentType = ParseRectAlignment(reader.Value);
				}
			}
			// Returning to the element is needed before Skip, so that Skip moves past the whole
			// element rather than acting from an attribute node.
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// Any value not matched, including null, falls through to None.
	/// </summary>
	private static TileFlipMode ParseTileFlipMode(string value)
	{
		if (value == RecordTableEnumerator.b("", 6))
		{
			return TileFlipMode.Horizonal;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return TileFlipMode.Vertical;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return TileFlipMode.Both;
		}
		return TileFlipMode.None;
	}

	/// <summary>
	/// An unmatched value yields Top, the same result as the explicit Top match.
	/// </summary>
	private static RectAlignmentType ParseRectAlignment(string value)
	{
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.Bottom;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.BottomLeft;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.BottomRight;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.Center;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.Left;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.Right;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.Top;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.TopLeft;
		}
		if (value == RecordTableEnumerator.b("", 6))
		{
			return RectAlignmentType.TopRight;
		}
		return RectAlignmentType.Top;
	}

	/// <summary>
	/// The arguments and the element name are checked before the reader moves, so a failed check
	/// leaves the position unchanged.
	/// </summary>
	private static void ReadText(XmlReader reader, ChartLayoutSource source, ColorParser colorParser, float? fontSize)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
		{
			throw new XmlException(RecordTableEnumerator.b("", 0));
		}
		// Steps into the children. The loop runs until the matching end tag, and the final Read
		// moves past it. Non-element nodes such as whitespace are skipped one at a time.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", 0))
				{
					ReadRichText(reader, source, colorParser, fontSize);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					ReadStringReference(reader, source);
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

	/// <summary>
	/// The content of the matched child becomes the source's Text, and the formula flag is set on
	/// whichever of the two concrete types the source is. A source of any other type gets only the
	/// Text.
	/// </summary>
	private static void ReadStringReference(XmlReader reader, ChartLayoutSource source)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 12))
		{
			throw new XmlException(RecordTableEnumerator.b("", 12));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 12))
				{
					object target = source;
					XlsChartTextArea textArea = target as XlsChartTextArea;
					if (textArea != null)
					{
						textArea.IsFormula = true;
					}
					else
					{
						XlsChartDataLabels dataLabels = target as XlsChartDataLabels;
						if (dataLabels != null)
						{
							dataLabels.HasFormula = true;
						}
					}
					// ReadElementContentAsString consumes the whole element, so the loop resumes
					// on the next sibling without an extra Skip.
					source.Text = reader.ReadElementContentAsString();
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

	private static void ReadRichText(XmlReader reader, ChartLayoutSource source, ColorParser colorParser, float? fontSize)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8));
		}
		reader.Read();
		// Before every paragraph but the first, a newline is appended to Text, so three paragraphs
		// add two separators.
		bool isFirstParagraph = true;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", 8))
				{
					// These casts throw InvalidCastException if the source does not implement
					// IChartTextArea.
					ReadBodyProperties(reader, (IChartTextArea)source);
				}
				else if (name == RecordTableEnumerator.b("", 8))
				{
					ReadListStyle(reader, (IChartTextArea)source);
				}
				else if (name == RecordTableEnumerator.b("", 8))
				{
					if (isFirstParagraph)
					{
						isFirstParagraph = false;
					}
					else
					{
						source.Text = string.Concat(source.Text, '\n');
					}
					ReadTextAreaContent(reader, source, colorParser, fontSize);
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

	private static void ReadBodyProperties(XmlReader reader, IChartTextArea textArea)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 9))
		{
			throw new XmlException(RecordTableEnumerator.b("", 9));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
		{
			// XmlConvert.ToInt32 throws on non-integer text. Values from -5400000 to 5400000 are
			// divided by 60000 with integer division, so 5400000 gives 90, 3000000 gives 50 and
			// 100000 gives 1. Values outside that range leave the angle unchanged.
			int rotation = XmlConvert.ToInt32(reader.Value);
			if (rotation >= -5400000 && rotation <= 5400000)
			{
				textArea.TextRotationAngle = rotation / 60000;
			}
			reader.MoveToElement();
		}
		reader.Skip();
	}

	/// <summary>
	/// Only checks its arguments and the element name, then skips the element, so the text area is
	/// never changed.
	/// </summary>
	private static void ReadListStyle(XmlReader reader, IChartTextArea textArea)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 16))
		{
			throw new XmlException(RecordTableEnumerator.b("", 16));
		}
		reader.Skip();
	}
}
