/*
 * Reads XML line and fill descriptions into the workbook's chart border and shape fill objects.
 * Each reader checks that it sits on the expected element, walks the children until the matching
 * end tag, skips anything it does not recognise, then consumes that end tag so the caller's reader
 * sits on the next sibling. ReadChartLine collects colour and dash information in locals and
 * settles the line pattern only after the loop. ReadShapeFill resolves pictures through the
 * relations collection and hands tiling and stretching to ReadPicTile and ReadPicStretch.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

internal partial class ChartLineReader
{
	private static void ReadChartLine(XmlReader reader, XlsChartBorder border, bool applyDefaults, ColorParser colorParser)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (border == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		// Captured before any attribute move, because the attribute moves below leave the reader
		// on an attribute.
		bool isEmpty = reader.IsEmptyElement;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
		{
			// Integer width scaled by 12700 and rounded to two decimals, e.g. 19050 gives 1.5.
			// Without the attribute the border falls back to a hairline weight.
			float weight = (float)Math.Round(int.Parse(reader.Value) / 12700d, 2);
			border.CustomLineWeight = weight;
		}
		else
		{
			border.Weight = ChartLineWeightType.Hairline;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
		{
			string compoundType = reader.Value;
			border.CompoundLineType = compoundType;
		}
		// Full opacity. Transparency is computed as 1 - alpha / 100000, so an alpha of 40000 gives
		// 0.6.
		int alpha = 100000;
		bool hasColor = false;
		string dash = null;
		// An element with no children still counts as having a colour, so it ends up with a solid
		// pattern and the default line colour.
		if (isEmpty)
		{
			hasColor = true;
			border.UseDefaultLineColor = true;
		}
		else
		{
			// Read advances from the current attribute position past the start tag onto the first
			// child.
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					// This only holds when nothing later sets hasColor. The block after the loop
					// overwrites it with Solid.
					border.Pattern = ChartLinePatternType.None;
					reader.Read();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					border.JoinType = XLSXBorderJoinType.Round;
					reader.Read();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					border.JoinType = XLSXBorderJoinType.Mitter;
					reader.Read();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					border.JoinType = XLSXBorderJoinType.Bevel;
					reader.Read();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					// The change handler stays attached only while the colour is parsed, so later
					// edits to OColor made elsewhere do not trigger it.
					border.OColor.AfterChange += border.OnColorChanged;
					ReadColorInto(reader, colorParser, border.OColor, out alpha);
					border.Transparency = 1f - alpha / 100000f;
					border.OColor.AfterChange -= border.OnColorChanged;
					border.UseDefaultFormat = false;
					hasColor = true;
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					// The dash value is only stored here. It is turned into a pattern after the
					// loop, so its position among the children does not matter.
					dash = ReadDashValue(reader);
					hasColor = true;
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					reader.Skip();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					border.UseDefaultFormat = false;
					GradientStops gradient = ReadGradientStops(reader, colorParser);
					ApplyGradientFill(gradient, border.Fill);
					border.Fill.PreservedGradient = gradient;
					border.HasLineProperties = true;
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
					{
						border.HeadEnd = reader.Value;
					}
					reader.Skip();
				}
				else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
				{
					if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
					{
						border.TailEnd = reader.Value;
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Solid is the fallback. A dash value replaces it only if the map has the key (dash, empty
		// string). An unknown dash therefore stays Solid.
		if (hasColor)
		{
			border.Pattern = ChartLinePatternType.Solid;
			if (dash != null)
			{
				ChartLinePatternType pattern;
				if (LinePatternMap.TryGetValue(new KeyValuePair<string, string>(dash, string.Empty), out pattern))
				{
					border.Pattern = pattern;
				}
			}
		}
		// Consumes the end tag, or the whole self-closing element when isEmpty was true.
		reader.Read();
	}

	public static void ReadShapeFill(XmlReader reader, IShapeFill fill, RelationsCollection relations, WorkbookSerializer serializer)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (fill == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		reader.Read();
		// Null when the fill is some other IShapeFill. The tile and stretch branches then skip
		// their elements instead of reading them.
		XlsShapeFill shapeFill = fill as XlsShapeFill;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				// Uses the overload that takes a local name and a namespace, so the relationship
				// id must carry the expected namespace.
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
				{
					string relationId = reader.Value;
					PackageRelationship relation = relations[relationId];
					// Two trailing path segments are dropped before the relationship target is
					// joined. For example, "xl/drawings/_rels/drawing1.xml.rels" becomes
					// "xl/drawings". A path with fewer than two '/' makes LastIndexOf return -1,
					// and Substring then throws.
					string path = relations.ItemPath;
					int index = path.LastIndexOf('/');
					path = path.Substring(0, index);
					index = path.LastIndexOf('/');
					path = path.Substring(0, index);
					path = WorkbookSerializer.CombinePath(path, relation.GetTarget());
					Image image = serializer.LoadImage(path);
					fill.CustomPicture(image, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
				}
				// Moves back from the attribute, so Skip passes over the whole element and not
				// just the attribute.
				reader.MoveToElement();
				reader.Skip();
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				// The Tile flag is set on any ShapeFill, even when the tile details are skipped
				// because the fill is not an XlsShapeFill.
				ShapeFill tiledFill = fill as ShapeFill;
				if (tiledFill != null)
				{
					tiledFill.Tile = true;
				}
				if (shapeFill == null)
				{
					reader.Skip();
				}
				else
				{
					PicTile tile = null;
					ReadPicTile(reader, out tile);
					shapeFill.PicTile = tile;
				}
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				if (shapeFill == null)
				{
					reader.Skip();
				}
				else
				{
					PicStretch stretch = null;
					ReadPicStretch(reader, out stretch);
					shapeFill.PicStretch = stretch;
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the fill's end tag.
		reader.Read();
	}

	private static void ReadPicStretch(XmlReader reader, out PicStretch stretch)
	{
		// A new stretch is always returned, even for an empty element, so the caller never gets
		// null.
		stretch = new PicStretch();
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Moves past whitespace and comments so that the element-type test below sees real
			// content.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				reader.Skip();
				continue;
			}
			// Each attribute that is absent leaves that edge of the stretch at its default.
			string left = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			string top = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			string right = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			string bottom = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			reader.Skip();
			if (left != null)
			{
				// Integer division truncates toward zero, e.g. 12345 gives 12 and -1500 gives -1.
				stretch.Left = int.Parse(left, CultureInfo.InvariantCulture) / 1000;
			}
			if (top != null)
			{
				stretch.Top = int.Parse(top, CultureInfo.InvariantCulture) / 1000;
			}
			if (right != null)
			{
				stretch.Right = int.Parse(right, CultureInfo.InvariantCulture) / 1000;
			}
			if (bottom != null)
			{
				stretch.Bottom = int.Parse(bottom, CultureInfo.InvariantCulture) / 1000;
			}
		}
		// Needs the reader to be on the stretch element's end tag, which the loop guarantees on
		// exit.
		reader.ReadEndElement();
	}
}
