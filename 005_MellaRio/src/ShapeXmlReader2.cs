/*
 * Reads one shape element from an XML stream and turns it into a drawing object with chart
 * settings. ReadShape creates and positions the object with CreateShapeSheet, then opens an XML
 * resource named from the element's style. ReadStyles fills the shared styles table from that
 * resource's layoutAttributes, and ReadTextProperties walks the textProperties tree. That walk
 * runs through ReadShapeProperties, ReadShapeElements and ReadSeries, down to ReadSeriesParts,
 * ReadSeriesTitle and ReadDataPoints, and each step looks up style keys in the table. ReadStyles
 * must therefore run first. Positions are scaled against the object's size into a 0–4000 relative
 * range.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal class ShapeXmlReader2
{
	/// <summary>
	/// Source of the collection passed to UnitConverter2 and CellContainer through awty.adzh(), and
	/// of the options through awuh that OpenResource reads entries from.
	/// </summary>
	private WorkbookContext3 workbook;

	/// <summary>
	/// Style key to StyleRecord4. It is cleared and refilled by ReadStyles for each resource, so
	/// lookups only see the styles of the shape being read. Looking up a key that was never added
	/// yields null.
	/// </summary>
	private Hashtable styles;

	internal ShapeXmlReader2(WorkbookContext3 workbook)
	{
		this.workbook = workbook;
		styles = new Hashtable();
	}

	/// <summary>
	/// Builds an object only when the current element has attributes. The reader ends past this
	/// element and its children either way, so the caller's loop continues at the next sibling.
	/// </summary>
	internal void ReadShape(RecordContext context, int row, int column, Hashtable attributes, XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			StyleRecord4 style = new StyleRecord4();
			// Walks every attribute. Only the matching one feeds the style record through
			// UnitConverter2.aaou; the rest are ignored.
			while (reader.MoveToNextAttribute())
			{
				string name = reader.LocalName.ToLower();
				if (name == "")
				{
					style.xnb(UnitConverter2.aaou(reader.Value));
				}
			}
			// Attribute traversal leaves the reader on an attribute node. Moving back to the
			// element is needed so that the Skip below skips the whole element rather than acting
			// from an attribute.
			reader.MoveToElement();
			SheetContext sheet = CreateShapeSheet(context, attributes, style, row, column);
			sheet.qsq(false);
			// The resource name is the style's xna() value plus ".xml". OpenResource returns null
			// when the options hold no entry by that name.
			Stream stream = OpenResource(style.xna() + ".xml");
			XmlDocument xmlDocument = NodeChecks.ayyp(stream);
			XmlNodeList xmlNodes = xmlDocument.GetElementsByTagName("layoutAttributes");
			// Styles must be loaded before the text properties are read, because every later step
			// resolves style keys against this table.
			ReadStyles(xmlNodes);
			XmlNodeList xmlNodes2 = xmlDocument.GetElementsByTagName("textProperties");
			ReadTextProperties(xmlNodes2, sheet);
		}
		// Runs for elements with or without attributes, so the reader always moves past the
		// element's end tag.
		reader.Skip();
	}

	/// <summary>
	/// Converts a length string to whole pixels at 96 per inch. The unit is found anywhere in the
	/// lowercased text, but the last two characters are always stripped as the unit. Examples:
	/// "12pt" gives 12 × 96 / 72 = 16.0, plus 0.005, truncated to 16; "1.5cm" gives 144; "20pc"
	/// gives 20. double.Parse follows the current culture's number format.
	/// </summary>
	public static int ParsePixels(string value)
	{
		if (value.ToLower().IndexOf("pt") > -1)
		{
			// The 0.005 added before the int cast keeps results like 15.9999 from truncating down
			// a whole pixel.
			return (int)(double.Parse(value.Substring(0, value.Length - 2)) * 96.0 / 72.0 + 0.005);
		}
		if (value.ToLower().IndexOf("cm") > -1)
		{
			return (int)(double.Parse(value.Substring(0, value.Length - 2)) * 96.0);
		}
		if (value.ToLower().IndexOf("pc") > -1)
		{
			return (int)double.Parse(value.Substring(0, value.Length - 2));
		}
		// A value with none of the three units is parsed as a plain number and truncated toward
		// zero.
		return (int)double.Parse(value);
	}

	/// <summary>
	/// Creates the drawing object and sets its cell position. Attributes x, y, cx and cy must all
	/// be present, or ToString on a missing entry throws NullReferenceException. With no adj
	/// attribute, the object is placed by pixel box through akuv. Otherwise the adj value names an
	/// anchor cell, and akuw is called with both the current and the anchor cell.
	/// </summary>
	private SheetContext CreateShapeSheet(RecordContext context, Hashtable attributes, StyleRecord4 style, int row, int column)
	{
		int firstRow = -1;
		int firstColumn = -1;
		// GetFileName keeps only the text after the last '/', so a path-like adj value is reduced
		// to its final segment before it is parsed as a cell reference.
		string anchor = GetFileName((string)attributes["adj"]);
		int x = ParsePixels(attributes["x"].ToString());
		int y = ParsePixels(attributes["y"].ToString());
		int width = ParsePixels(attributes["cx"].ToString());
		int height = ParsePixels(attributes["cy"].ToString());
		int index;
		if (anchor == null)
		{
			index = context.kve().akuv(style.xnc(), x, y, width, height);
			SheetContext sheet = context.kve().akuv(index);
			// fiv receives row, y, column, x, height, width in interleaved order; both branches
			// pass the same arguments.
			sheet.qsj().fiv(row, y, column, x, height, width);
			return sheet;
		}
		CellReferenceParser2.atin(anchor, out firstRow, out firstColumn);
		index = context.kve().akuw(style.xnc(), row, column, firstRow, firstColumn);
		SheetContext anchored = context.kve().akuv(index);
		anchored.qsj().fiv(row, y, column, x, height, width);
		return anchored;
	}

	/// <summary>
	/// Descends from each textProperties element into its spPr children. Text nodes are skipped,
	/// and every other child is cast to XmlElement, so other node kinds would throw
	/// InvalidCastException.
	/// </summary>
	private void ReadTextProperties(XmlNodeList nodes, SheetContext sheet)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			// GetElementsByTagName returns only elements, so this cast holds for every item.
			XmlElement parent = (XmlElement)(object)nodes[i];
			XmlNodeList childNodes = parent.ChildNodes;
			for (int j = 0; j < childNodes.Count; j++)
			{
				object obj = childNodes[j];
				if (obj is XmlText)
				{
					continue;
				}
				XmlElement xmlElement = (XmlElement)obj;
				if (xmlElement.LocalName == "spPr")
				{
					ReadShapeProperties(xmlElement.ChildNodes, sheet);
				}
			}
		}
	}

	/// <summary>
	/// Handles the matching child of spPr. A missing or empty kind attribute returns at once, so
	/// the matching children after it are not read either. Otherwise it sets the chart kind, two
	/// lengths, and the fill colour from the referenced style, then descends into the element's
	/// children.
	/// </summary>
	private void ReadShapeProperties(XmlNodeList nodes, SheetContext sheet)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			if (xmlElement.LocalName != "")
			{
				continue;
			}
			string kind = XmlHelper.alnw((XmlNode)xmlElement, "");
			if (kind == "")
			{
				return;
			}
			sheet.qsf(ParseChartKind(kind));
			// ParseLength strips pt or pc without scaling, and the (int) cast then drops the
			// fraction before widening back to double: "10.7pt" becomes 10.0.
			sheet.qsj().fli((double)(int)ParseLength(XmlHelper.alnw((XmlNode)xmlElement, "")));
			sheet.qsj().fka((double)(int)ParseLength(XmlHelper.alnw((XmlNode)xmlElement, "")));
			string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
			if (!IsNullOrEmpty(styleKey))
			{
				StyleRecord4 fillStyle = (StyleRecord4)styles[(object)styleKey];
				// An empty colour on the referenced style falls back to white rather than leaving
				// the fill unset.
				if (fillStyle.xnd().IsEmpty)
				{
					sheet.qto().qom().nwd(Color.White);
				}
				else
				{
					sheet.qto().qom().nwd(fillStyle.xnd());
				}
			}
			ReadShapeElements(xmlElement.ChildNodes, sheet);
		}
	}

	/// <summary>
	/// Dispatches each child element by name into one of three handlers: a frame handler that also
	/// reads clip text, a shape handler, and a plot-area handler that reads the series. Left and
	/// top offsets go through ParseLength, UnitConverter2.aaov and ToRelativeX or ToRelativeY
	/// before being truncated to int.
	/// </summary>
	private void ReadShapeElements(XmlNodeList nodes, SheetContext sheet)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			string localName = xmlElement.LocalName;
			if (localName == "")
			{
				string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(styleKey))
				{
					StyleRecord4 frameStyle = (StyleRecord4)styles[(object)styleKey];
					if (frameStyle != null)
					{
						// The frame's line settings come from the style's xnq() record; the
						// rotation below is folded into ±90 by NormalizeAngle.
						sheet.qtl().__n2c624232cdd221771294dfbb().whx(frameStyle.xnq());
					}
					if (frameStyle != null && !IsNullOrEmpty(frameStyle.xnl()))
					{
						sheet.qtl().acit(NormalizeAngle(frameStyle.xnl()));
					}
					string left = XmlHelper.alnw((XmlNode)xmlElement, "");
					if (!IsNullOrEmpty(left))
					{
						sheet.qtl().__n4e07408562bedb8b60ce05c1((int)ToRelativeX(sheet, UnitConverter2.aaov(ParseLength(left))));
					}
					string top = XmlHelper.alnw((XmlNode)xmlElement, "");
					if (!IsNullOrEmpty(top))
					{
						sheet.qtl().qos((int)ToRelativeY(sheet, UnitConverter2.aaov(ParseLength(top))));
					}
				}
				// Clip text is read even when no style key is present.
				ReadClip(xmlElement.ChildNodes, sheet);
			}
			else if (localName == "")
			{
				string shapeKind = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(shapeKind))
				{
					sheet.qsp().zsx(ParseShapeKind(shapeKind));
				}
				string left = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(left))
				{
					sheet.qsp().__n4e07408562bedb8b60ce05c1((int)ToRelativeX(sheet, UnitConverter2.aaov(ParseLength(left))));
				}
				string top = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(top))
				{
					sheet.qsp().qos((int)ToRelativeY(sheet, UnitConverter2.aaov(ParseLength(top))));
				}
				// qsq(true) is set only by this branch, undoing the qsq(false) that ReadShape sets
				// before the resource is read.
				sheet.qsq(true);
			}
			else if (localName == "")
			{
				string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				string range = NormalizeReference(XmlHelper.alnw((XmlNode)xmlElement, ""));
				string categories = XmlHelper.alnw((XmlNode)xmlElement, "");
				string left = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(left))
				{
					sheet.qtn().__n4e07408562bedb8b60ce05c1((int)ToRelativeX(sheet, UnitConverter2.aaov(ParseLength(left))));
				}
				string top = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(top))
				{
					sheet.qtn().qos((int)ToRelativeY(sheet, UnitConverter2.aaov(ParseLength(top))));
				}
				string right = XmlHelper.alnw((XmlNode)xmlElement, "");
				// Width is right minus left, measured before conversion. ParseLength is called on
				// both without a null check, so right and left must both be present here, and
				// likewise bottom and top below.
				sheet.qtn().__nef2d127de37b942baad06145((int)ToRelativeX(sheet, UnitConverter2.aaov(ParseLength(right) - ParseLength(left))));
				string bottom = XmlHelper.alnw((XmlNode)xmlElement, "");
				sheet.qtn().__ne7f6c011776e8db7cd330b54((int)ToRelativeY(sheet, UnitConverter2.aaov(ParseLength(bottom) - ParseLength(top))));
				string ratio = XmlHelper.alnw((XmlNode)xmlElement, "");
				sheet.qtn().zru(ratio);
				// Without a style key, the chart-kind promotion and the series reading below are
				// skipped for this element.
				if (IsNullOrEmpty(styleKey))
				{
					continue;
				}
				StyleRecord4 chartStyle = (StyleRecord4)styles[(object)styleKey];
				// When xnr() is set, the current kind is promoted to its variant form: 37 → 43, 44
				// → 45, 0 → 3, and 14 → 9 or 18 depending on xng(). Other kinds are left alone.
				if (chartStyle.xnr())
				{
					TokenKind2 kind = sheet.qti();
					if (kind > (TokenKind2)14)
					{
						if (kind == (TokenKind2)37)
						{
							sheet.qsf((TokenKind2)43);
						}
						else if (kind == (TokenKind2)44)
						{
							sheet.qsf((TokenKind2)45);
						}
					}
					else if (kind == (TokenKind2)0)
					{
						sheet.qsf((TokenKind2)3);
					}
					else if (kind == (TokenKind2)14)
					{
						if (chartStyle.xng())
						{
							sheet.qsf((TokenKind2)9);
						}
						else
						{
							sheet.qsf((TokenKind2)18);
						}
					}
				}
				sheet.qsf(chartStyle.xns());
				// The range and categories read above are passed on so that ReadSeries can name
				// series that carry no explicit name.
				ReadSeries(xmlElement.ChildNodes, sheet, chartStyle, range, categories);
			}
		}
	}

	/// <summary>
	/// Scales a converted length into 1/4000 units of the object's width from flu(). For example,
	/// 100 with flu() = 800 gives 500.
	/// </summary>
	private double ToRelativeX(SheetContext sheet, double value)
	{
		return value * 4000.0 / sheet.qsj().flu();
	}

	/// <summary>
	/// Same as ToRelativeX, but against the height from fma().
	/// </summary>
	private double ToRelativeY(SheetContext sheet, double value)
	{
		return value * 4000.0 / sheet.qsj().fma();
	}

	/// <summary>
	/// Every clip child overwrites acig, so the last one wins.
	/// </summary>
	private void ReadClip(XmlNodeList nodes, SheetContext sheet)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			if (xmlElement.LocalName == "clip")
			{
				sheet.qtl().acig = xmlElement.InnerText;
			}
		}
	}

	/// <summary>
	/// Reads the series, axes and plot-area fill of one chart element. seriesIndex starts at -1 and
	/// is pre-incremented for each series, so the first series is 0; the same index selects the
	/// name from ExpandRange. valuesReference keeps the first non-null reference returned by
	/// ReadSeriesParts.
	/// </summary>
	private void ReadSeries(XmlNodeList nodes, SheetContext sheet, StyleRecord4 chartStyle, string seriesRange, string categoryRange)
	{
		int seriesIndex = -1;
		bool useVariant = chartStyle.xnr();
		string valuesReference = null;
		string partReference = null;
		string[] ranges = null;
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			switch (xmlElement.LocalName)
			{
			case "gradient":
			{
				string axis = XmlHelper.alnw((XmlNode)xmlElement, "");
				string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(styleKey))
				{
					// The axis value picks one of four axis objects (qtp, qtq, qts, qtr). Each
					// gets the same colour, alignment, line width, xob and optional folded
					// rotation.
					StyleRecord4 lineStyle = (StyleRecord4)styles[(object)styleKey];
					if (lineStyle != null && axis != null)
					{
						if (axis == "")
						{
							sheet.qtp().taz().apix(lineStyle.xne());
							sheet.qtp().taz().apix(lineStyle.xno());
							sheet.qtp().tbm().ajab().whx(lineStyle.xnq().wif());
							sheet.qtp().taf(lineStyle.xob());
							if (lineStyle.xnl() != null)
							{
								sheet.qtp().tbm().ajae(NormalizeRotation(lineStyle.xnl()));
							}
						}
						else if (axis == "")
						{
							sheet.qtq().taz().apix(lineStyle.xne());
							sheet.qtq().taz().apix(lineStyle.xno());
							sheet.qtq().tbm().ajab().whx(lineStyle.xnq().wif());
							sheet.qtq().taf(lineStyle.xob());
							if (lineStyle.xnl() != null)
							{
								sheet.qtq().tbm().ajae(NormalizeRotation(lineStyle.xnl()));
							}
						}
						else if (axis == "")
						{
							sheet.qts().taz().apix(lineStyle.xne());
							sheet.qts().taz().apix(lineStyle.xno());
							sheet.qts().tbm().ajab().whx(lineStyle.xnq().wif());
							sheet.qts().taf(lineStyle.xob());
							if (lineStyle.xnl() != null)
							{
								sheet.qts().tbm().ajae(NormalizeRotation(lineStyle.xnl()));
							}
						}
						else if (axis == "")
						{
							sheet.qtr().taz().apix(lineStyle.xne());
							sheet.qtr().taz().apix(lineStyle.xno());
							sheet.qtr().tbm().ajab().whx(lineStyle.xnq().wif());
							sheet.qtr().taf(lineStyle.xob());
							if (lineStyle.xnl() != null)
							{
								sheet.qtr().tbm().ajae(NormalizeRotation(lineStyle.xnl()));
							}
						}
					}
				}
				// Parts are read even when the style key or axis is missing. partReference is
				// overwritten on each call, but only the first non-null value is kept below.
				ReadSeriesParts(xmlElement.ChildNodes, sheet, axis, out partReference);
				if (valuesReference == null)
				{
					valuesReference = partReference;
				}
				break;
			}
			case "pattern":
			{
				string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				// A key not in the table gives a null pointStyle, and the styling below checks for
				// null. A null key, though, makes the Hashtable indexer throw
				// ArgumentNullException.
				StyleRecord4 pointStyle = (StyleRecord4)styles[(object)styleKey];
				string seriesName = NormalizeReference(XmlHelper.alnw((XmlNode)xmlElement, ""));
				string kindName = XmlHelper.alnw((XmlNode)xmlElement, "");
				string visibleText = XmlHelper.alnw((XmlNode)xmlElement, "");
				CellContainer series = new CellContainer(workbook.awty.adzh(), sheet.qtk(), seriesIndex = seriesIndex + 1);
				TokenKind2 seriesKind = sheet.qti();
				string number = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(number))
				{
					series.asma("" + UnitConverter2.aaoi(number));
				}
				// For charts of kind 36, every series keeps that kind. Otherwise each series
				// resolves its own kind from kindName and the styles.
				if (sheet.qti() != (TokenKind2)36)
				{
					seriesKind = ResolveChartKind(sheet, kindName, chartStyle, pointStyle, useVariant);
				}
				bool isVisible = visibleText == "";
				// Looks for existing label formats with the same kind and visibility. Each match
				// is handed to aslu.
				for (int j = 0; j < sheet.qtj().Count; j++)
				{
					if (sheet.qtj().lqp(j).ObjectType() == seriesKind && isVisible == sheet.qtj().lqp(j).IsVisible())
					{
						series.aslu(sheet.qtj().lqp(j));
					}
				}
				// When nothing matched, a new format is created and added to qtj(), so later
				// series of the same kind and visibility find it in the loop above.
				if (series.asll() == null)
				{
					DataLabelFormat format = new DataLabelFormat(sheet.qtj(), seriesKind, isVisible);
					sheet.qtj().lqo(format);
					series.aslu(format);
				}
				series.aslk(seriesKind);
				// Converts the style angle to 90 minus the angle, wrapped into 0–359: 30 gives 60,
				// and 120 gives -30 then 330. A value that int.Parse rejects is ignored by the
				// empty catch and the angle stays unset.
				if (chartStyle.xnp() != null && !"".Equals(chartStyle.xnp()))
				{
					try
					{
						int angle = int.Parse(chartStyle.xnp());
						angle = 90 - angle;
						if (angle < 0)
						{
							angle += 360;
						}
						series.aslk((short)angle);
					}
					catch
					{
					}
				}
				series.asmg(seriesName);
				// Series without a name take one from the expanded range. ExpandRange is called
				// once per ReadSeries call, and seriesIndex must stay below the number of rows it
				// returns.
				if (seriesName == null && seriesRange != null)
				{
					if (ranges == null)
					{
						ranges = ExpandRange(seriesRange, categoryRange);
					}
					series.asmg(ranges[seriesIndex]);
				}
				sheet.qtk().ajas(series);
				if (pointStyle != null && !pointStyle.xnd().IsEmpty)
				{
					series.asli().nwd(pointStyle.xnd());
				}
				if (pointStyle != null && !pointStyle.xne().IsEmpty)
				{
					series.aslr().apix(pointStyle.xne());
				}
				// Alignment 6 is what ParseAlignment returns for missing or unknown input, so it
				// is treated as unset.
				if (pointStyle != null && pointStyle.xno() != (CellAlignment2)6)
				{
					series.aslr().apix(pointStyle.xno());
				}
				if (pointStyle != null && pointStyle.xnu() != 0)
				{
					series.aslr().apjn((double)pointStyle.xnu());
				}
				if (pointStyle != null)
				{
					if (pointStyle.xny() != (Alignment2)8)
					{
						series.asmv().acmh(pointStyle.xny());
					}
					series.asmv().acmc(pointStyle.xni());
					if (pointStyle.xoa())
					{
						series.asmv().acmf(true);
					}
					if (pointStyle.xnf())
					{
						series.asmv().acmc((ShapeLineRole)5, true);
					}
					// The three matches set both line roles 1 and 2, only role 1, or only role 2
					// on the series.
					if (pointStyle.xnz() == "")
					{
						series.asmv().acmc((ShapeLineRole)1, true);
						series.asmv().acmc((ShapeLineRole)2, true);
					}
					else if (pointStyle.xnz() == "")
					{
						series.asmv().acmc((ShapeLineRole)1, true);
					}
					else if (pointStyle.xnz() == "")
					{
						series.asmv().acmc((ShapeLineRole)2, true);
					}
				}
				// Point-level overrides are applied after the series-level styling so they can
				// replace it for single points.
				ReadDataPoints(xmlElement.ChildNodes, sheet, series, pointStyle);
				break;
			}
			case "texture":
			{
				string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (IsNullOrEmpty(styleKey))
				{
					break;
				}
				StyleRecord4 fillStyle = (StyleRecord4)styles[(object)styleKey];
				// An empty colour, or an xnm() that matches the checked value, fills white. qvb()
				// decides whether qul() or qtn().qom() receives the fill, and the same target is
				// used for the line colour below.
				if (fillStyle.xnd().IsEmpty || fillStyle.xnm() == "")
				{
					if (sheet.qvb())
					{
						sheet.qul().nwd(Color.White);
					}
					else
					{
						sheet.qtn().qom().nwd(Color.White);
					}
				}
				else if (sheet.qvb())
				{
					sheet.qul().nwd(fillStyle.xnd());
				}
				else
				{
					sheet.qtn().qom().nwd(fillStyle.xnd());
				}
				if (!fillStyle.xne().IsEmpty)
				{
					if (sheet.qvb())
					{
						sheet.qul().nwo().apix(fillStyle.xne());
					}
					else
					{
						sheet.qtn().qok().apix(fillStyle.xne());
					}
				}
				break;
			}
			}
		}
		// Only the first values reference is applied, after '$' removal and normalising, and only
		// when IsForeignReference does not flag it.
		if (!IsNullOrEmpty(valuesReference) && !IsForeignReference(valuesReference))
		{
			sheet.qtk().ajar(NormalizeReference(valuesReference));
		}
		sheet.qsx(false);
	}

	/// <summary>
	/// Reads the title, line style and reference children of one axis element. reference is reset
	/// to null and then set by each reference child, so the last one wins.
	/// </summary>
	private void ReadSeriesParts(XmlNodeList nodes, SheetContext sheet, string axis, out string reference)
	{
		reference = null;
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			string localName = xmlElement.LocalName;
			if (localName == "")
			{
				string titleStyleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				ReadSeriesTitle(xmlElement.ChildNodes, sheet, axis, titleStyleKey);
			}
			else if (localName == "")
			{
				string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (IsNullOrEmpty(styleKey))
				{
					continue;
				}
				StyleRecord4 lineStyle = (StyleRecord4)styles[(object)styleKey];
				// A missing axis leaves the line style unapplied, because the four axis objects
				// are chosen only by name.
				if (axis == null)
				{
					continue;
				}
				if (axis == "")
				{
					sheet.qtp().tcb().apix(lineStyle.xne());
				}
				else if (axis == "")
				{
					sheet.qtq().tcb().apix(lineStyle.xne());
				}
				else if (axis == "")
				{
					sheet.qts().tcb().apix(lineStyle.xne());
				}
				else if (axis == "")
				{
					sheet.qtr().tcb().apix(lineStyle.xne());
				}
			}
			else if (localName == "")
			{
				reference = XmlHelper.alnw((XmlNode)xmlElement, "");
			}
		}
	}

	/// <summary>
	/// Sets the title text of the chosen axis from the matching child's InnerText, with the
	/// rotation folded by NormalizeAngle when the title style has one.
	/// </summary>
	private void ReadSeriesTitle(XmlNodeList nodes, SheetContext sheet, string axis, string styleKey)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			if (xmlElement.LocalName != "")
			{
				continue;
			}
			StyleRecord4 titleStyle = (StyleRecord4)styles[(object)styleKey];
			if (axis == "")
			{
				sheet.qtp().tbu().acig = xmlElement.InnerText;
				if (titleStyle != null && !IsNullOrEmpty(titleStyle.xnl()))
				{
					sheet.qtp().tbu().acit(NormalizeAngle(titleStyle.xnl()));
				}
			}
			else if (axis == "")
			{
				sheet.qtq().tbu().acig = xmlElement.InnerText;
				if (titleStyle != null && !IsNullOrEmpty(titleStyle.xnl()))
				{
					sheet.qtq().tbu().acit(NormalizeAngle(titleStyle.xnl()));
				}
			}
			else if (axis == "")
			{
				sheet.qtr().tbu().acig = xmlElement.InnerText;
				if (titleStyle != null && !IsNullOrEmpty(titleStyle.xnl()))
				{
					sheet.qtr().tbu().acit(NormalizeAngle(titleStyle.xnl()));
				}
			}
			else if (axis == "")
			{
				sheet.qts().tbu().acig = xmlElement.InnerText;
				if (titleStyle != null && !IsNullOrEmpty(titleStyle.xnl()))
				{
					sheet.qts().tbu().acit(NormalizeAngle(titleStyle.xnl()));
				}
			}
		}
	}

	/// <summary>
	/// Applies per-point styles along the series. pointIndex counts points: children of the first
	/// skipped name do not advance it, other non-point children advance it by one unstyled, and
	/// point children style one point or a run of count points. For marker kinds, ApplyMarkerStyle
	/// styles the whole series instead of single points.
	/// </summary>
	private void ReadDataPoints(XmlNodeList nodes, SheetContext sheet, CellContainer series, StyleRecord4 style)
	{
		int pointIndex = 0;
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			string localName = xmlElement.LocalName;
			if (localName == "")
			{
				continue;
			}
			if (localName != "")
			{
				pointIndex++;
				continue;
			}
			string styleKey = XmlHelper.alnw((XmlNode)xmlElement, "");
			string countText = XmlHelper.alnw((XmlNode)xmlElement, "");
			if (style.xnn() == "")
			{
				series.aslm().jno(pointIndex).zul().apjp(false);
			}
			// Without a count, the element covers a single point; a style key, when present, can
			// override the colour and set zug from xnk().
			if (IsNullOrEmpty(countText))
			{
				if (IsNullOrEmpty(styleKey))
				{
					// A point's own colour is used only when the series style has a non-empty
					// colour; otherwise no colour is set for it.
					if (IsMarkerKind(sheet.qti()))
					{
						ApplyMarkerStyle(series, style);
					}
					else if (!style.xnd().IsEmpty)
					{
						series.aslm().jno(pointIndex).zun().nwd(style.xnd());
					}
					pointIndex++;
				}
				else
				{
					StyleRecord4 pointStyle = (StyleRecord4)styles[(object)styleKey];
					if (IsMarkerKind(sheet.qti()))
					{
						ApplyMarkerStyle(series, style);
					}
					else if (!style.xnd().IsEmpty)
					{
						if (!pointStyle.xnd().IsEmpty)
						{
							series.aslm().jno(pointIndex).zun().nwd(pointStyle.xnd());
						}
						else
						{
							series.aslm().jno(pointIndex).zun().nwd(style.xnd());
						}
					}
					if (!IsNullOrEmpty(pointStyle.xnk()))
					{
						series.aslm().jno(pointIndex).zug(int.Parse(pointStyle.xnk()));
					}
					pointIndex++;
				}
			}
			else if (IsNullOrEmpty(styleKey))
			{
				// int.Parse throws FormatException on a non-numeric count. With count 3 at
				// pointIndex 2, points 2, 3 and 4 are coloured and pointIndex ends at 5.
				int count = int.Parse(countText);
				if (IsMarkerKind(sheet.qti()))
				{
					for (int j = 0; j < count; j++)
					{
						ApplyMarkerStyle(series, style);
						pointIndex++;
					}
				}
				else
				{
					for (int j = 0; j < count; j++)
					{
						if (style != null && !style.xnd().IsEmpty)
						{
							series.aslm().jno(pointIndex).zun().nwd(style.xnd());
						}
						pointIndex++;
					}
				}
			}
			else
			{
				StyleRecord4 pointStyle = (StyleRecord4)styles[(object)styleKey];
				int count = int.Parse(countText);
				if (IsMarkerKind(sheet.qti()))
				{
					for (int j = 0; j < count; j++)
					{
						ApplyMarkerStyle(series, style);
						pointIndex++;
					}
				}
				else
				{
					for (int j = 0; j < count; j++)
					{
						// The series style's colour is tested, but the point style's colour is the
						// one applied.
						if (!style.xnd().IsEmpty)
						{
							series.aslm().jno(pointIndex).zun().nwd(pointStyle.xnd());
						}
						pointIndex++;
					}
				}
				if (!IsNullOrEmpty(pointStyle.xnk()))
				{
					series.aslm().jno(pointIndex).zug(int.Parse(pointStyle.xnk()));
				}
			}
		}
	}

	/// <summary>
	/// Marker-based kinds: 37, 38 and 39 come from one branch of ResolveChartKind and 60 from
	/// another.
	/// </summary>
	private static bool IsMarkerKind(TokenKind2 kind)
	{
		return kind == (TokenKind2)60 || kind == (TokenKind2)37 || kind == (TokenKind2)38 || kind == (TokenKind2)39;
	}

	/// <summary>
	/// Copies the marker settings of the style onto the series marker. Empty colours, marker shape
	/// 5 and zero size or transparency are skipped, so a style cannot set any of them to those
	/// values.
	/// </summary>
	private void ApplyMarkerStyle(CellContainer series, StyleRecord4 style)
	{
		if (!style.xne().IsEmpty)
		{
			series.asnc().aetr(style.xne());
		}
		if (!style.xnd().IsEmpty)
		{
			series.asnc().aetq(style.xnd());
		}
		if (style.xmz() != (BorderWeight)5)
		{
			series.asnc().aetq(style.xmz());
		}
		if (style.xnw() != 0d)
		{
			series.asnc().aetr((int)UnitConverter2.aaoi(workbook.awty.adzh(), style.xnw()));
		}
		if (style.xnx() != 0d)
		{
			// The stored fraction is inverted before nwb: xnx() 0.25 gives 0.75.
			series.asnc().aeto().nwb(1d - style.xnx());
		}
	}

	/// <summary>
	/// Rebuilds the styles table from every layoutAttribute element under each layoutAttributes
	/// node. Hashtable.Add throws ArgumentException on a key that repeats within one resource, and
	/// ArgumentNullException on a missing key.
	/// </summary>
	private void ReadStyles(XmlNodeList nodes)
	{
		styles.Clear();
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlElement parent = (XmlElement)(object)nodes[i];
			XmlNodeList childNodes = parent.ChildNodes;
			for (int j = 0; j < childNodes.Count; j++)
			{
				object obj = childNodes[j];
				if (obj is XmlText)
				{
					continue;
				}
				XmlElement xmlElement = (XmlElement)obj;
				if (xmlElement.LocalName != "layoutAttribute")
				{
					continue;
				}
				string key = XmlHelper.alnw((XmlNode)xmlElement, "");
				StyleRecord4 value = ReadStyle(xmlElement.ChildNodes);
				styles.Add(key, value);
			}
		}
	}

	/// <summary>
	/// Fills one StyleRecord4 from up to three child element kinds. Each attribute is applied only
	/// when present and non-empty, so absent attributes keep the record's defaults. The xnb, xnf
	/// and similar overloads are chosen by argument type.
	/// </summary>
	private StyleRecord4 ReadStyle(XmlNodeList nodes)
	{
		StyleRecord4 style = new StyleRecord4();
		for (int i = 0; i < nodes.Count; i++)
		{
			object obj = nodes[i];
			if (obj is XmlText)
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)obj;
			string localName = xmlElement.LocalName;
			string value;
			if (localName == "")
			{
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnf(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnb(ParseColor(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xni(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnb(ParseAlignment(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnf(ParseColor(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					// The last two characters are dropped as a unit before the number is converted
					// by UnitConverter2.aaoh.
					double size = double.Parse(value.Substring(0, value.Length - 2));
					style.xnb((int)UnitConverter2.aaoh(workbook.awty.adzh(), size));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value) && value.EndsWith(""))
				{
					// One trailing suffix character is removed and the number divided by 100, so a
					// value of 40 plus the suffix stores 0.4.
					style.xnf(XmlHelper.alpl(value.Substring(0, value.Length - 1)) / 100d);
				}
			}
			else if (localName == "")
			{
				// The collection is set on the record before any line attributes are read.
				style.xnb(workbook.awty.adzh());
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnq().whx((int)ParseLength(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnq().who(ParseColor(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnq().whx(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					// Only "true" in any letter case counts as true; any other text is false.
					style.xnq().whr(value.ToLower() == "true");
				}
			}
			else if (localName == "")
			{
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					// bool.Parse accepts only "true" or "false" (case-insensitive, surrounding
					// whitespace allowed) and throws FormatException for anything else.
					style.xnb(bool.Parse(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xni(bool.Parse(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xmz(bool.Parse(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnd(bool.Parse(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnd(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnb(ParseMarkerStyle(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value) && value.EndsWith(""))
				{
					value = value.Substring(0, value.Length - 2);
					style.xnb(XmlHelper.alpl(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnm(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnk(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnj(bool.Parse(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnf(bool.Parse(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnb(ParseTextDirection(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnb(UnitConverter2.aaov(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnb(UnitConverter2.aaoh(value));
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnj(value);
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnm(value == "");
				}
				value = XmlHelper.alnw((XmlNode)xmlElement, "");
				if (!IsNullOrEmpty(value))
				{
					style.xnk(value == "");
				}
				// When the element has exactly one child named ext, its inner text is parsed by
				// alpz as an extra setting.
				if (xmlElement.ChildNodes.Count == 1)
				{
					XmlNodeList childNodes = xmlElement.ChildNodes;
					XmlNode xmlNode = childNodes[0];
					if (xmlNode != null && xmlNode.LocalName == "ext")
					{
						string text = xmlNode.InnerText;
						if (!IsNullOrEmpty(text))
						{
							style.xnb(XmlHelper.alpz(text));
						}
					}
				}
			}
		}
		return style;
	}

	/// <summary>
	/// Parses a colour string. Null gives Color.Empty, which callers test with IsEmpty to mean no
	/// colour. Values with the checked prefix go through ColorTranslator.FromHtml. "rgb(255, 128,
	/// 0)" is cut to "255, 128, 0", split on commas and gives (255, 128, 0). Anything else goes to
	/// Color.FromName, whose result is not IsEmpty even for unknown names.
	/// </summary>
	public static Color ParseColor(string value)
	{
		if (value == null)
		{
			return Color.Empty;
		}
		if (value.StartsWith(""))
		{
			return ColorTranslator.FromHtml(value);
		}
		if (value.StartsWith("rgb("))
		{
			string text = value.Substring(4);
			string text2 = text.Substring(0, text.Length - 1);
			string[] array = text2.Trim().Split(new char[1] { ',' });
			int red = XmlHelper.alpm(array[0].Trim());
			int green = XmlHelper.alpm(array[1].Trim());
			int blue = XmlHelper.alpm(array[2].Trim());
			// Color.FromArgb throws ArgumentException for a component outside 0–255.
			return Color.FromArgb(red, green, blue);
		}
		return Color.FromName(value);
	}

	/// <summary>
	/// Maps text direction to AlignmentKind3: btlr → 3, vert → 1, vert270 → 4, anything else or
	/// null → 0. These are the same four values ResolveVariant switches on.
	/// </summary>
	private AlignmentKind3 ParseTextDirection(string value)
	{
		if (value == null)
		{
			return (AlignmentKind3)0;
		}
		if (value == "btlr")
		{
			return (AlignmentKind3)3;
		}
		if (value == "vert")
		{
			return (AlignmentKind3)1;
		}
		if (value == "vert270")
		{
			return (AlignmentKind3)4;
		}
		return (AlignmentKind3)0;
	}

	/// <summary>
	/// Returns the resource text with its lines concatenated, so line breaks are dropped.
	/// </summary>
	private string ReadResourceText(string name)
	{
		Stream stream = OpenResource(name);
		StreamReader reader = new StreamReader(stream);
		StringBuilder builder = new StringBuilder();
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			builder.Append(line);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Maps a kind name to its chart kind. Null and unmatched names give 14.
	/// </summary>
	private TokenKind2 ParseChartKind(string kind)
	{
		if (kind == null)
		{
			return (TokenKind2)14;
		}
		if (kind == "")
		{
			return (TokenKind2)0;
		}
		if (kind == "")
		{
			return (TokenKind2)37;
		}
		if (kind == "")
		{
			return (TokenKind2)14;
		}
		if (kind == "")
		{
			return (TokenKind2)44;
		}
		if (kind == "")
		{
			return (TokenKind2)35;
		}
		if (kind == "")
		{
			return (TokenKind2)60;
		}
		if (kind == "")
		{
			return (TokenKind2)57;
		}
		if (kind == "")
		{
			return (TokenKind2)65;
		}
		return (TokenKind2)14;
	}

	/// <summary>
	/// Picks a series' kind from its kind name and the styles, starting from the object's current
	/// kind. An empty name keeps that kind. Within a branch, later checks overwrite earlier ones:
	/// with useVariant, xnh() and xnj() all true, the first branch gives 3, then 4, then 5.
	/// </summary>
	private TokenKind2 ResolveChartKind(SheetContext sheet, string kind, StyleRecord4 chartStyle, StyleRecord4 pointStyle, bool useVariant)
	{
		if (kind == null || kind == "")
		{
			return sheet.qti();
		}
		TokenKind2 result = sheet.qti();
		string key = kind.ToLower();
		if (key == "")
		{
			if (useVariant)
			{
				result = (TokenKind2)3;
				if (chartStyle.xnh())
				{
					result = (TokenKind2)4;
				}
				if (chartStyle.xnj())
				{
					result = (TokenKind2)5;
				}
			}
			else
			{
				result = (TokenKind2)0;
				if (chartStyle.xnh())
				{
					result = (TokenKind2)1;
				}
				if (chartStyle.xnj())
				{
					result = (TokenKind2)2;
				}
			}
		}
		else if (key == "")
		{
			if (chartStyle.xnh())
			{
				result = (TokenKind2)38;
			}
			else if (chartStyle.xnj())
			{
				result = (TokenKind2)39;
			}
			else if (useVariant)
			{
				result = (TokenKind2)43;
			}
			else
			{
				result = (TokenKind2)37;
			}
		}
		else if (key == "")
		{
			// With useVariant, the result depends on the point style's text direction through
			// ResolveVariant. Otherwise xng() picks 6–8 and its absence picks 14–16.
			if (useVariant)
			{
				result = ResolveVariant(chartStyle, pointStyle, sheet.qti());
			}
			else if (chartStyle.xng())
			{
				result = (TokenKind2)6;
				if (chartStyle.xnh())
				{
					result = (TokenKind2)7;
				}
				if (chartStyle.xnj())
				{
					result = (TokenKind2)8;
				}
			}
			else
			{
				result = (TokenKind2)14;
				if (chartStyle.xnh())
				{
					result = (TokenKind2)15;
				}
				if (chartStyle.xnj())
				{
					result = (TokenKind2)16;
				}
			}
		}
		else if (key == "")
		{
			// Kind 35 stays in its 35/36 family. pointStyle must be non-null here, because xnk()
			// is read without a check.
			if (sheet.qti() == (TokenKind2)35)
			{
				result = (TokenKind2)35;
				if (!IsNullOrEmpty(pointStyle.xnk()))
				{
					result = (TokenKind2)36;
				}
			}
			else if (useVariant)
			{
				result = (TokenKind2)45;
				if (!IsNullOrEmpty(pointStyle.xnk()))
				{
					result = (TokenKind2)48;
				}
			}
			else
			{
				result = (TokenKind2)44;
				if (!IsNullOrEmpty(pointStyle.xnk()))
				{
					result = (TokenKind2)47;
				}
			}
		}
		else if (key == "")
		{
			result = (TokenKind2)35;
			if (!IsNullOrEmpty(pointStyle.xnk()))
			{
				result = (TokenKind2)36;
			}
		}
		else if (key == "")
		{
			result = (TokenKind2)60;
		}
		else if (key == "")
		{
			result = (TokenKind2)57;
		}
		else if (key == "")
		{
			result = (TokenKind2)65;
		}
		else if (key == "")
		{
			result = useVariant ? (TokenKind2)13 : (TokenKind2)12;
		}
		else
		{
			// Unmatched names fall back to 14, not to the current kind.
			result = (TokenKind2)14;
		}
		return result;
	}

	/// <summary>
	/// Switches on the point style's xnt() value. Each of four groups has an xng() base and a
	/// non-xng base, with later flags overwriting earlier ones. For example, xnt() 1 with xng()
	/// false and only xnv() true gives 56. Any other xnt() value keeps the current kind.
	/// </summary>
	private TokenKind2 ResolveVariant(StyleRecord4 chartStyle, StyleRecord4 pointStyle, TokenKind2 current)
	{
		TokenKind2 result = current;
		switch (pointStyle.xnt())
		{
		case (AlignmentKind3)0:
			if (pointStyle.xng())
			{
				result = (TokenKind2)9;
				if (pointStyle.xnh())
				{
					result = (TokenKind2)10;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)11;
				}
			}
			else
			{
				result = (TokenKind2)18;
				if (pointStyle.xnv())
				{
					result = (TokenKind2)17;
				}
				if (pointStyle.xnh())
				{
					result = (TokenKind2)19;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)20;
				}
			}
			break;
		case (AlignmentKind3)1:
			if (pointStyle.xng())
			{
				result = (TokenKind2)53;
				if (pointStyle.xnh())
				{
					result = (TokenKind2)54;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)55;
				}
			}
			else
			{
				result = (TokenKind2)50;
				if (pointStyle.xnv())
				{
					result = (TokenKind2)56;
				}
				if (pointStyle.xnh())
				{
					result = (TokenKind2)51;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)52;
				}
			}
			break;
		case (AlignmentKind3)3:
			if (pointStyle.xng())
			{
				result = (TokenKind2)31;
				if (pointStyle.xnh())
				{
					result = (TokenKind2)32;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)33;
				}
			}
			else
			{
				result = (TokenKind2)28;
				if (pointStyle.xnv())
				{
					result = (TokenKind2)34;
				}
				if (pointStyle.xnh())
				{
					result = (TokenKind2)29;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)30;
				}
			}
			break;
		case (AlignmentKind3)4:
			if (pointStyle.xng())
			{
				result = (TokenKind2)24;
				if (pointStyle.xnh())
				{
					result = (TokenKind2)25;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)26;
				}
			}
			else
			{
				result = (TokenKind2)21;
				if (pointStyle.xnv())
				{
					result = (TokenKind2)27;
				}
				if (pointStyle.xnh())
				{
					result = (TokenKind2)22;
				}
				if (pointStyle.xnj())
				{
					result = (TokenKind2)23;
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Treats null and "" alike; whitespace counts as non-empty.
	/// </summary>
	private bool IsNullOrEmpty(string value)
	{
		return value == null || value == "";
	}

	/// <summary>
	/// Rewrites a range reference. Null and empty come back unchanged. Text without '!' has its
	/// spaces turned into '!' and its second segment appended, so it must contain a space or
	/// Split(...)[1] throws IndexOutOfRangeException. Other text is split, each part rewritten by
	/// NormalizeRangePart, and the parts joined with single spaces, with every '$' removed.
	/// </summary>
	private string NormalizeReference(string reference)
	{
		if (reference == null || reference == "")
		{
			return reference;
		}
		if (reference.IndexOf("!") < 0)
		{
			reference = reference.Replace(" ", "!");
			return reference + "" + reference.Split('!')[1];
		}
		string[] parts;
		if (reference.IndexOf("!") > -1)
		{
			parts = Regex.Split(reference, "\\b");
		}
		else if (reference.IndexOf("!") != reference.LastIndexOf("!"))
		{
			parts = reference.Split(' ');
		}
		else
		{
			parts = new string[1] { reference };
		}
		StringBuilder builder = new StringBuilder();
		string separator = "";
		for (int i = 0; i < parts.Length; i++)
		{
			builder.Append(separator);
			builder.Append(NormalizeRangePart(parts[i]));
			separator = " ";
		}
		return builder.Replace("$", "").ToString();
	}

	/// <summary>
	/// Rewrites one "start:end" part. It needs a ':' or array[1] throws IndexOutOfRangeException.
	/// The start loses its '!' and '$' characters, then '!' and the end follow; when both halves
	/// have '!' at the same index, only the text after the end's last '!' is kept.
	/// </summary>
	private string NormalizeRangePart(string part)
	{
		string[] array = part.Split(':');
		string text = array[0];
		string text2 = array[1];
		int num = text.IndexOf('!');
		if (num != text2.IndexOf('!'))
		{
			text2 = text2.Substring(1);
		}
		else
		{
			text2 = text2.Substring(text2.LastIndexOf('!') + 1);
		}
		StringBuilder stringBuilder = new StringBuilder(text.Replace("!", "").Replace("$", ""));
		stringBuilder.Append('!');
		stringBuilder.Append(text2.Replace("$", ""));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns the text after the last '/'. With no '/', LastIndexOf gives -1, so the whole string
	/// comes back: "a/b/C3" gives "C3" and "C3" gives "C3".
	/// </summary>
	private string GetFileName(string path)
	{
		if (path == null)
		{
			return null;
		}
		return path.Substring(path.LastIndexOf('/') + 1);
	}

	/// <summary>
	/// Returns true only when the reference contains the searched substring and no entry of the
	/// collection does. A reference without it is always treated as local.
	/// </summary>
	private bool IsForeignReference(string reference)
	{
		bool found = false;
		for (int i = 0; i < workbook.awty.adzh().Count; i++)
		{
			if (workbook.awty.adzh().sfk(i).kuo().IndexOf("") > -1)
			{
				found = true;
				break;
			}
		}
		if (reference.IndexOf("") <= -1)
		{
			return false;
		}
		return !found;
	}

	private string[] ExpandRange(string range, string mode)
	{
		if (IsNullOrEmpty(range))
		{
			return null;
		}
		int num = range.IndexOf(":");
		int num2 = range.IndexOf(":");
		string text = range.Substring(0, num + 1);
		string text2 = range.Substring(num + 1, num2 - num - 1);
		string text3 = range.Substring(num2 + 1);
		int firstRow = -1;
		int firstColumn = -1;
		int lastRow = -1;
		int lastColumn = -1;
		CellReferenceParser2.atin(text2, out firstRow, out firstColumn);
		CellReferenceParser2.atin(text3, out lastRow, out lastColumn);
		// The mode moves the start past the category header row, header column, or both, before
		// one reference per row is built.
		if (mode != null)
		{
			if (mode == "")
			{
				firstRow++;
				firstColumn++;
			}
			else if (mode == "")
			{
				firstColumn++;
			}
			else if (mode == "")
			{
				firstRow++;
			}
		}
		// The result has one entry per row from firstRow to lastRow, each spanning firstColumn to
		// lastColumn with the sheet prefix in front: rows 2 to 4 give three references.
		string[] array = new string[lastRow - firstRow + 1];
		for (int i = 0; i < lastRow - firstRow + 1; i++)
		{
			array[i] = text + CellReferenceParser2.atin(firstRow + i, firstColumn) + ":" + CellReferenceParser2.atin(firstRow + i, lastColumn);
		}
		return array;
	}

	/// <summary>
	/// Maps a marker name to a marker shape. Null and unknown names give 0.
	/// </summary>
	private BorderWeight ParseMarkerStyle(string value)
	{
		if (value == null)
		{
			return (BorderWeight)0;
		}
		switch (value)
		{
		case "center":
			return (BorderWeight)7;
		case "circle":
			return (BorderWeight)1;
		case "diamond":
			return (BorderWeight)3;
		case "dot":
			return (BorderWeight)9;
		case "none":
			return (BorderWeight)4;
		case "picture":
			return (BorderWeight)2;
		case "plus":
			return (BorderWeight)6;
		case "square":
			return (BorderWeight)6;
		case "star":
			return (BorderWeight)8;
		case "triangle":
			return (BorderWeight)10;
		case "x":
			return (BorderWeight)10;
		default:
			return (BorderWeight)0;
		}
	}

	/// <summary>
	/// Looks up a named entry in the workbook's options and returns its stream, or null when there
	/// is no entry.
	/// </summary>
	private Stream OpenResource(string name)
	{
		ConvertOptions options = workbook.awuh;
		ImageEntry entry = options.geb(name);
		if (entry == null)
		{
			return null;
		}
		return options.gdr(entry);
	}

	/// <summary>
	/// Folds an angle into ±90: values up to 90 are kept, 270 and above become 360 − n, and others
	/// become 180 − n. For example, 300 gives 60, 120 gives 60, and 200 gives −20. int.Parse throws
	/// on non-numeric text.
	/// </summary>
	private int NormalizeAngle(string value)
	{
		int num = int.Parse(value);
		if (num <= 90)
		{
			return num;
		}
		if (num >= 270)
		{
			return 360 - num;
		}
		return 180 - num;
	}

	/// <summary>
	/// Same folding as NormalizeAngle but parsed with alpm, and 270 itself falls in the middle
	/// case: it gives −90 here where NormalizeAngle gives 90.
	/// </summary>
	private int NormalizeRotation(string value)
	{
		int num = XmlHelper.alpm(value);
		if (num <= 90)
		{
			return num;
		}
		if (num > 270)
		{
			return 360 - num;
		}
		return 180 - num;
	}

	/// <summary>
	/// Maps b, r, l, t and ctr to alignment values. Null and unknown text give 6, which ReadSeries
	/// treats as unset.
	/// </summary>
	private CellAlignment2 ParseAlignment(string value)
	{
		if (value == null)
		{
			return (CellAlignment2)6;
		}
		if (value == "b")
		{
			return (CellAlignment2)1;
		}
		if (value == "r")
		{
			return (CellAlignment2)0;
		}
		if (value == "l")
		{
			return (CellAlignment2)3;
		}
		if (value == "t")
		{
			return (CellAlignment2)2;
		}
		if (value == "ctr")
		{
			return (CellAlignment2)4;
		}
		return (CellAlignment2)6;
	}

	/// <summary>
	/// Strips a trailing pt or pc without scaling: "12pt" gives 12.0 and "3pc" gives 3.0. Unlike
	/// ParsePixels, the suffix check is case-sensitive. Null input throws NullReferenceException.
	/// </summary>
	private double ParseLength(string value)
	{
		if (value.EndsWith("pt"))
		{
			return double.Parse(value.Substring(0, value.Length - 2));
		}
		if (value.EndsWith("pc"))
		{
			return double.Parse(value.Substring(0, value.Length - 2));
		}
		return double.Parse(value);
	}

	/// <summary>
	/// Maps shape names: squareRoot → 2, heart → 4, cylinder → 1. Null and unmatched names give 3.
	/// </summary>
	private AlignmentKind2 ParseShapeKind(string value)
	{
		if (value == null)
		{
			return (AlignmentKind2)3;
		}
		if (value == "squareRoot")
		{
			return (AlignmentKind2)2;
		}
		if (value == "")
		{
			return (AlignmentKind2)0;
		}
		if (value == "heart")
		{
			return (AlignmentKind2)4;
		}
		if (value == "")
		{
			return (AlignmentKind2)3;
		}
		if (value == "cylinder")
		{
			return (AlignmentKind2)1;
		}
		return (AlignmentKind2)3;
	}
}
