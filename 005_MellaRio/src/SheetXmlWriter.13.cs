using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

partial class SheetXmlWriter
{
	/// <summary>
	/// Builds the styles borders list: each entry of aido.InnerExtFormats is mapped to the index of
	/// an equal border set, and each distinct set is written once. The returned array gives, for
	/// each format position, its border index; for example, formats A, B, A give [1, 2, 1], because
	/// slot 0 is taken by the empty default.
	/// </summary>
	int[] WriteBorders(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// Deduplication relies on the Equals and GetHashCode of XlsBordersCollection, since the
		// collection itself is the dictionary key.
		Dictionary<XlsBordersCollection, int> dictionary = new Dictionary<XlsBordersCollection, int>();
		ExtFormatCollection innerExtFormats = aido.InnerExtFormats;
		int count = innerExtFormats.Count;
		int[] array = new int[count];
		// Holds the distinct border sets in the order of first appearance, so the position of a
		// set in this array equals its written index.
		XlsBordersCollection[] array2 = new XlsBordersCollection[count];
		// Stays -1 until the first entry is stored, then holds the highest index used; -1 also
		// marks the first pass, which builds the default set instead of reading a format.
		int num2 = -1;
		for (int i = 0; i < count; i++)
		{
			XlsBordersCollection xlsBordersCollection;
			if (num2 != -1)
			{
				xlsBordersCollection = (XlsBordersCollection)innerExtFormats.kzm(i).__n73475cb40a568e8da8a045ce();
			}
			else
			{
				// Builds a standalone set of six border lines with no color, bound to a fresh
				// 2007-version workbook, so it can be stored as entry 0 of the borders list.
				XlsWorkbook xlsWorkbook = new XlsWorkbook((AppImplementation2)aido.AppImplementation, aido, ExcelVersion.Version2007);
				XlsBordersCollection xlsBordersCollection2 = new XlsBordersCollection((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, true);
				AddtionalFormatWrapper parent = new AddtionalFormatWrapper(xlsWorkbook, 0);
				xlsBordersCollection2.InnerList.Clear();
				xlsBordersCollection2.InnerList.Add(new XlsBorder((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, parent, BordersLineType.DiagonalDown));
				xlsBordersCollection2.InnerList.Add(new XlsBorder((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, parent, BordersLineType.DiagonalUp));
				xlsBordersCollection2.InnerList.Add(new XlsBorder((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, parent, BordersLineType.EdgeBottom));
				xlsBordersCollection2.InnerList.Add(new XlsBorder((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, parent, BordersLineType.EdgeLeft));
				xlsBordersCollection2.InnerList.Add(new XlsBorder((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, parent, BordersLineType.EdgeRight));
				xlsBordersCollection2.InnerList.Add(new XlsBorder((AppImplementation2)xlsWorkbook.AppImplementation, xlsWorkbook, parent, BordersLineType.EdgeTop));
				xlsBordersCollection2.KnownColor = ExcelColors.None;
				xlsBordersCollection = xlsBordersCollection2;
			}
			// A set whose own style and every line style are None gets its color reset to None,
			// the same value the default set carries.
			if (xlsBordersCollection.LineStyle == LineStyleType.None && xlsBordersCollection.InnerList != null)
			{
				bool flag = true;
				for (int j = 0; j < xlsBordersCollection.InnerList.Count; j++)
				{
					if (xlsBordersCollection.InnerList[j].LineStyle != LineStyleType.None)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					xlsBordersCollection.KnownColor = ExcelColors.None;
				}
			}
			// A set that equals one already stored reuses that index; only a new set grows the
			// list.
			if (dictionary.ContainsKey(xlsBordersCollection))
			{
				array[i] = dictionary[xlsBordersCollection];
			}
			else
			{
				num2 = dictionary.Count;
				dictionary.Add(xlsBordersCollection, num2);
				array2[num2] = xlsBordersCollection;
				array[i] = num2;
				if (num2 == 0)
				{
					// the empty border takes the first slot, so the first format is read again
					i--;
				}
			}
		}
		writer.WriteStartElement("borders");
		// Written as num2 + 1, the number of distinct sets; with no formats the loop never runs
		// and this gives 0.
		writer.WriteAttributeString("count", (num2 + 1).ToString());
		for (int num3 = 0; num3 <= num2; num3++)
		{
			WriteBorder(writer, array2[num3]);
		}
		writer.WriteEndElement();
		return array;
	}

	void WriteIndexedColor(XmlWriter writer, string name, ExcelColors color)
	{
		WriteIndexedColor(writer, name, color, false);
	}

	void WriteIndexedColor(XmlWriter writer, string name, ExcelColors color, bool isAuto)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException("name");
		}
		writer.WriteStartElement(name);
		// Any value above 65 is written as auto="1" whatever isAuto says; for example, 64 gives
		// indexed="64".
		if ((int)color > 65)
		{
			writer.WriteAttributeString("auto", "1");
		}
		else if (isAuto)
		{
			writer.WriteAttributeString("auto", "1");
		}
		else
		{
			writer.WriteAttributeString("indexed", ((int)color).ToString());
		}
		writer.WriteEndElement();
	}

	void WriteRgbColor(XmlWriter writer, string name, OColor color)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException("name");
		}
		// Hex digits are uppercase with no padding, so 255 is written as "FF"; a negative int
		// gives its eight-digit two's-complement form.
		int value = color.Value;
		writer.WriteStartElement(name);
		writer.WriteAttributeString("rgb", value.ToString("X"));
		// Passes 0 as the default for the tint, the same as in the theme variant below.
		WriteDoubleAttribute(writer, "tint", color.Tint, 0d);
		writer.WriteEndElement();
	}

	void WriteThemeColor(XmlWriter writer, string name, OColor color)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException("name");
		}
		writer.WriteStartElement(name);
		writer.WriteAttributeString("theme", color.Value.ToString());
		WriteDoubleAttribute(writer, "tint", color.Tint, 0d);
		writer.WriteEndElement();
	}

	void WriteColor(XmlWriter writer, string name, OColor color)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException("name");
		}
		// Any color type other than Known, RGB or Theme leaves no element at all.
		switch (color.ColorType)
		{
		case ColorType.Known:
			WriteIndexedColor(writer, name, (ExcelColors)color.Value, color.IsAuto);
			break;
		case ColorType.RGB:
			WriteRgbColor(writer, name, color);
			break;
		case ColorType.Theme:
			WriteThemeColor(writer, name, color);
			break;
		}
	}

	void WriteBorder(XmlWriter writer, XlsBordersCollection borders)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (borders == null)
		{
			throw new ArgumentNullException("borders");
		}
		writer.WriteStartElement("border");
		// The two diagonal flags are attributes on border, while only the DiagonalUp line is
		// written as a child element and stands for both diagonals.
		WriteBoolAttribute(writer, "diagonalUp", borders[BordersLineType.DiagonalUp].ShowDiagonalLine, false);
		WriteBoolAttribute(writer, "diagonalDown", borders[BordersLineType.DiagonalDown].ShowDiagonalLine, false);
		// The child order is left, right, top, bottom, diagonal, the sequence the SpreadsheetML
		// border element lists.
		WriteBorderLine(writer, (XlsBorder)borders[BordersLineType.EdgeLeft]);
		WriteBorderLine(writer, (XlsBorder)borders[BordersLineType.EdgeRight]);
		WriteBorderLine(writer, (XlsBorder)borders[BordersLineType.EdgeTop]);
		WriteBorderLine(writer, (XlsBorder)borders[BordersLineType.EdgeBottom]);
		WriteBorderLine(writer, (XlsBorder)borders[BordersLineType.DiagonalUp]);
		writer.WriteEndElement();
	}

	void WriteBorderLine(XmlWriter writer, XlsBorder border)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (border == null)
		{
			throw new ArgumentNullException("border");
		}
		// A null name means no element is written for this line.
		string text = GetBorderElementName(border.BorderIndex);
		if (text == null)
		{
			return;
		}
		writer.WriteStartElement(text);
		// A line with style None is still written, as an empty element with no style or color.
		if (border.LineStyle != LineStyleType.None)
		{
			writer.WriteAttributeString("style", GetBorderStyleName(border));
			WriteColor(writer, "color", border.OColor);
		}
		writer.WriteEndElement();
	}

	static string GetBorderElementName(BordersLineType borderIndex)
	{
		string result = null;
		// Converts by numeric value, so the order of BordersLineType must match XLSXBorderIndex;
		// the enum member name becomes the element name.
		XLSXBorderIndex xLSXBorderIndex = (XLSXBorderIndex)borderIndex;
		if (xLSXBorderIndex != XLSXBorderIndex.none)
		{
			result = xLSXBorderIndex.ToString();
		}
		return result;
	}

	string GetBorderStyleName(XlsBorder border)
	{
		// Converts by numeric value into XLSXBorderLineStyle and turns that member name into camel
		// case for the style attribute.
		XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)border.LineStyle;
		string styleName = lineStyle.ToString();
		return ToCamelCase(styleName);
	}

	/// <summary>
	/// Writes every non-custom format in collection order and returns a map from format index to
	/// its written position, counted from 0. The count attribute comes from aido.Styles.Count, not
	/// from the number of entries written.
	/// </summary>
	Dictionary<int, int> WriteCellStyleXfs(XmlWriter writer, int[] fillIndexes, int[] borderIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (fillIndexes == null)
		{
			throw new ArgumentNullException("cellXfArray");
		}
		if (borderIndexes == null)
		{
			throw new ArgumentNullException("borderIndexes");
		}
		writer.WriteStartElement("cellXfs");
		ExtFormatCollection innerExtFormats = aido.InnerExtFormats;
		int count = aido.Styles.Count;
		writer.WriteAttributeString("count", count.ToString());
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		int num = 0;
		int count2 = innerExtFormats.Count;
		for (int i = 0; i < count2; i++)
		{
			ExtendedFormat extendedFormat = innerExtFormats.kzm(i);
			if (!extendedFormat.IsCustomXf())
			{
				WriteExtendedFormat(writer, fillIndexes, borderIndexes, extendedFormat, null, true);
				// An index above 4096 is keyed by its low 12 bits when that key is free; for
				// example, 4100 becomes 4100 & 4095 = 4. Otherwise the raw index is added, and Add
				// throws if that key already exists.
				if (extendedFormat.GetExtendedFormatIndex() > 4096 && !dictionary.ContainsKey(extendedFormat.GetExtendedFormatIndex() & 4095))
				{
					dictionary.Add(extendedFormat.GetExtendedFormatIndex() & 4095, num);
				}
				else
				{
					dictionary.Add(extendedFormat.GetExtendedFormatIndex(), num);
				}
				num++;
			}
		}
		writer.WriteEndElement();
		return dictionary;
	}

	/// <summary>
	/// Writes only custom formats, keeping the first one of each index. It returns a map from
	/// format index to its written position, which starts at 0 and is separate from the numbering
	/// in the style map. styleIndexes is passed to WriteExtendedFormat, unlike the null used for
	/// the style entries.
	/// </summary>
	Dictionary<int, int> WriteCellXfs(XmlWriter writer, int[] fillIndexes, int[] borderIndexes, Dictionary<int, int> styleIndexes)
	{
		ExtFormatCollection innerExtFormats = aido.InnerExtFormats;
		int count = innerExtFormats.Count;
		writer.WriteStartElement("cellXfs");
		int num = 0;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		for (int i = 0; i < count; i++)
		{
			ExtendedFormat extendedFormat = innerExtFormats.kzm(i);
			// A repeated custom index is skipped, so it is neither written nor counted.
			if (extendedFormat.IsCustomXf() && !dictionary.ContainsKey(extendedFormat.GetExtendedFormatIndex()))
			{
				dictionary.Add(extendedFormat.GetExtendedFormatIndex(), num);
				WriteExtendedFormat(writer, fillIndexes, borderIndexes, extendedFormat, styleIndexes, false);
				num++;
			}
		}
		writer.WriteEndElement();
		return dictionary;
	}
}
