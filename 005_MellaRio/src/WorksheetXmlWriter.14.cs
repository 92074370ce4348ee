/*
 * Writes the border and cell-format parts of a styles XML stream from the workbook's extended
 * formats, which come from aibg. WriteBorders removes duplicate border sets, puts a blank default
 * set first, writes one border element per distinct set and returns, per format, the index of its
 * set. WriteExtFormats takes that array together with font ids, passes both to WriteCellXfs and
 * returns maps from format index to written position, so WriteBorders must run first. The color
 * writers choose between an indexed, RGB or theme form based on the color's type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.OleFile;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Rich;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Calculations;
using MellaRio.Core.Spreadsheet.Extended;
using MellaRio.Core.Security;
using MellaRio.Core.Interfaces;

internal partial class WorksheetXmlWriter
{
	#region Functional


	/// <summary>
	/// Builds one entry per extended format in the returned array, each the position of its border
	/// set among the distinct sets written, so several formats can share one border element.
	/// </summary>
	private int[] WriteBorders(XmlWriter writer)
	{
		if(writer == null)
			throw new ArgumentNullException("writer");

		//unique border formats
		Dictionary<XlsBordersCollection, int> dictBorders = 
			new Dictionary<XlsBordersCollection, int>();

		ExtFormatCollection extFormats = aibg.InnerExtFormats;
		int ifmtCount = extFormats.Count;
		int[] returnRul = new int[ifmtCount];
		XlsBordersCollection[] arrBorders = new XlsBordersCollection[ifmtCount];
		// Stays -1 until the blank default set has been added, which makes the first pass of the
		// loop build that default instead of reading format 0.
		int bordersCount = -1;

		for (int i = 0; i < ifmtCount; i++)
		{
			XlsBordersCollection borders = null;
			if (bordersCount != -1)
			{
				borders = (XlsBordersCollection)extFormats.GetFormat(i).GetBorders();
			}
			else
			{
				// On the first pass a set is built with all six line types in this order and no
				// color, so it is stored at dictionary index 0 and written first.
				XlsWorkbook book = new XlsWorkbook((AppContext)aibg.AppImplementation, aibg, ExcelVersion.Version2007);
				XlsBordersCollection bo = new XlsBordersCollection((AppContext)book.AppImplementation, book, true);
				AddtionalFormatWrapper initFormat = new AddtionalFormatWrapper(book, 0);
				bo.InnerList.Clear();

				#region  new borders in sequense to what excel use
				bo.InnerList.Add(new XlsBorder((AppContext)book.AppImplementation, book, initFormat, BordersLineType.DiagonalDown));
				bo.InnerList.Add(new XlsBorder((AppContext)book.AppImplementation, book, initFormat, BordersLineType.DiagonalUp));
				bo.InnerList.Add(new XlsBorder((AppContext)book.AppImplementation, book, initFormat, BordersLineType.EdgeBottom));
				bo.InnerList.Add(new XlsBorder((AppContext)book.AppImplementation, book, initFormat, BordersLineType.EdgeLeft));
				bo.InnerList.Add(new XlsBorder((AppContext)book.AppImplementation, book, initFormat, BordersLineType.EdgeRight));
				bo.InnerList.Add(new XlsBorder((AppContext)book.AppImplementation, book, initFormat, BordersLineType.EdgeTop));
				#endregion

				bo.KnownColor = ExcelColors.None;
				borders = bo;
			}

			// A set whose collection style and every member style are None gets the same color
			// value as the default built above, whatever color it held before.
			if (borders.LineStyle == LineStyleType.None && borders.InnerList != null)
			{
				bool isEmpty = true;
				for (int j = 0; j < borders.InnerList.Count; j++)
				{
					if (borders.InnerList[j].LineStyle != LineStyleType.None)
					{
						isEmpty = false;
						break;
					}
				}

				if (isEmpty)
					borders.KnownColor = ExcelColors.None;
			}

			// Repeated sets reuse their first index; for example, if formats 1 and 3 hold equal
			// sets and format 1 added index 2, then returnRul[3] is also 2.
			if (!dictBorders.ContainsKey(borders))
			{
				bordersCount = dictBorders.Count;
				dictBorders.Add(borders, bordersCount);
				arrBorders[bordersCount] = borders;
				returnRul[i] = bordersCount;

				//the default borders come first, then this format is read again
				if (bordersCount == 0)
					i--;
			}
			else
				returnRul[i] = dictBorders[borders];
		}

		writer.WriteStartElement(XlsxDictionary.borders);
		// bordersCount is the highest index used, so the count is one more than it; when there are
		// no formats the loop never runs and the count is 0.
		writer.WriteAttributeString(XlsxDictionary.count, 
			(bordersCount + 1).ToString());

		for (int i = 0; i <= bordersCount; ++i)
			WriteBorder(writer, arrBorders[i]);				

		writer.WriteEndElement();

		return returnRul;
	}

	private void WriteColor(XmlWriter writer, string tagName, ExcelColors color)
	{
		WriteColor(writer, tagName, color, false);
	}

	private void WriteColor(XmlWriter writer, string tagName, ExcelColors color, bool isAuto)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));

		writer.WriteStartElement(tagName);

		// Values above 65 and auto colors both write fixed attribute pairs taken from
		// RecordTableEnumerator.b; any other value is written as its plain integer, so color 10
		// without auto gives "10".
		if ((int)color > 65)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		else if (isAuto)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
		else
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), ((int)color).ToString());

		writer.WriteEndElement();
	}

	private void WriteRgbColor(XmlWriter writer, string tagName, OColor color)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));

		int value = color.Value;
		writer.WriteStartElement(tagName);
		// The RGB value is formatted with a format string, and the tint is passed with 0d as its
		// default.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), value.ToString(RecordTableEnumerator.b("", 15)));
		WriteDoubleAttributeIfChanged(writer, RecordTableEnumerator.b("", 15), color.Tint, 0d);
		writer.WriteEndElement();
	}

	private void WriteIndexedColor(XmlWriter writer, string tagName, OColor color)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 11));

		writer.WriteStartElement(tagName);
		int value = color.Value;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 11), value.ToString());
		WriteDoubleAttributeIfChanged(writer, RecordTableEnumerator.b("", 11), color.Tint, 0d);
		writer.WriteEndElement();
	}

	private void WriteColor(XmlWriter writer, string tagName, OColor color)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));

		// A color type other than these three cases writes no element at all.
		switch (color.ColorType)
		{
			case ColorType.Known:
				WriteColor(writer, tagName, (ExcelColors)color.Value, color.IsAuto);
				break;
			case ColorType.RGB:
				WriteRgbColor(writer, tagName, color);
				break;
			case ColorType.Theme:
				WriteIndexedColor(writer, tagName, color);
				break;
		}
	}

	private Dictionary<int, int> WriteExtFormats(XmlWriter writer, int[] borderIds, int[] fontIds)
	{
		if (writer == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		if (borderIds == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		if (fontIds == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		writer.WriteStartElement(XlsxDictionary.cellXfs);
		ExtFormatCollection _extFormats = aibg.InnerExtFormats;
		// The count attribute comes from aibg.Styles.Count, not from the number of records this
		// loop writes.
		int _s = aibg.Styles.Count;
		writer.WriteAttributeString(XlsxDictionary.count, _s.ToString()); 

		Dictionary<int, int> dictMask = new Dictionary<int, int>();

		int newUniqueCount = 0;
		int ifmtCount = _extFormats.Count;
		for (int i = 0; i < ifmtCount; i++)
		{
			ExtendedFormat record = _extFormats.GetFormat(i);
			// Records that have their own xf are skipped here and written by the overload that
			// takes a dictionary.
			if (record.HasOwnXf())
				continue;

			WriteCellXfs(writer, borderIds, fontIds, record, null, true);

			// An index above 4096 is keyed by its low 12 bits when that key is still free, so 4097
			// maps to key 1; otherwise the raw index is added, and Dictionary.Add throws if that
			// key already exists.
			if (record.GetExtendedFormatIndex() > 4096 && !dictMask.ContainsKey(record.GetExtendedFormatIndex() & 0xfff))
				dictMask.Add(record.GetExtendedFormatIndex() & 0xfff, newUniqueCount);
			else
				dictMask.Add(record.GetExtendedFormatIndex(), newUniqueCount);

			// Counts only the records written, so each map value is the record's position within
			// cellXfs.
			++newUniqueCount;
		}

		writer.WriteEndElement();
		return dictMask;
	}

	private Dictionary<int, int> WriteExtFormats(XmlWriter writer, int[] borderIds, int[] fontIds, 
		Dictionary<int, int> dictionary)
	{
		ExtFormatCollection extFormats = aibg.InnerExtFormats;
		int recordCount = extFormats.Count;
		int styleCount = aibg.InnerStyles.Count;
		writer.WriteStartElement(XlsxDictionary.cellXfs);
		int index = 0;
		Dictionary<int, int> dictAll = new Dictionary<int, int>();

		for (int i = 0; i < recordCount; i++)
		{
			ExtendedFormat record = extFormats.GetFormat(i);

			// Writes only records that have their own xf, once for each distinct extended format
			// index, and gives them positions in the order they are first met.
			if(record.HasOwnXf())
			{
				if(!dictAll.ContainsKey(record.GetExtendedFormatIndex()))
				{
					dictAll.Add(record.GetExtendedFormatIndex(), index);
					// The dictionary argument is passed through to WriteCellXfs with false, the
					// reverse of the flag used by the first overload.
					this.WriteCellXfs(writer, borderIds, fontIds, record, dictionary, false);
					index++;
				}
			}
		}

		writer.WriteEndElement();
		return dictAll;
	}

	private void WriteBorder(XmlWriter writer, XlsBordersCollection borders)
	{
		if(writer == null)
			throw new ArgumentNullException(XlsxDictionary.writer);
		if(borders == null)
			throw new ArgumentNullException(XlsxDictionary.writer);

		writer.WriteStartElement(XlsxDictionary.border);

		// The two diagonal flags become attributes; the child elements follow as left, right, top,
		// bottom, then the DiagonalUp border, so the DiagonalDown border adds only its flag.
		WriteBorderAttributes(writer, XlsxDictionary.diagonalUp, borders[BordersLineType.DiagonalUp].ShowDiagonalLine, false);
		WriteBorderAttributes(writer, XlsxDictionary.diagonalDown, borders[BordersLineType.DiagonalDown].ShowDiagonalLine, false);
		WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeLeft]);
		WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeRight]);
		WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeTop]);
		WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeBottom]);
		WriteBorder(writer, (XlsBorder)borders[BordersLineType.DiagonalUp]);
		writer.WriteEndElement();
	}

	///<summary>
	///Writes border info.
	///</summary>
	private void WriteBorder(XmlWriter writer, XlsBorder border)
	{
		if (writer == null)
			throw new ArgumentNullException(XlsxDictionary.writer);
		if (border == null)
			throw new ArgumentNullException(XlsxDictionary.border);

		// A border whose index maps to XLSXBorderIndex.none gets a null name and writes nothing.
		string borderTag = GetBorderNodeName(border.BorderIndex);
	
		if(borderTag != null)
		{
			writer.WriteStartElement(borderTag);
			// With no line style, an empty element is still written, without style or color.
			if(border.LineStyle != LineStyleType.None)
			{
				writer.WriteAttributeString(XlsxDictionary.style, 
					this.GetLineStyle(border));

				WriteColor(writer, RecordTableEnumerator.b("", 10), border.OColor);
			}
			writer.WriteEndElement();
		}
	}

	private static string GetBorderNodeName(BordersLineType lineType)
	{
		string sReturn = null;

		// The element name is the enum member name of XLSXBorderIndex whose number equals the line
		// type.
		XLSXBorderIndex bt = (XLSXBorderIndex)lineType;
		if(bt != XLSXBorderIndex.none)
			sReturn = bt.ToString();

		return sReturn;
	}

	private string GetLineStyle(XlsBorder border)
	{
		// The line style number is cast to XLSXBorderLineStyle, and that member's name, passed
		// through ToCamelCase, becomes the style value.
		XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)border.LineStyle;
		return ToCamelCase(lineStyle.ToString());
	}

	#endregion
}
