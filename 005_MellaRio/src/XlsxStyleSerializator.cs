/*
 * Writes the workbook's fill and border styles to XML by reducing the extended formats in
 * workbook.InnerExtFormats to lists of distinct entries. WriteFills and WriteBorders each put
 * fixed leading entries first, give each distinct fill or border set an index in first-seen order,
 * and return an array that maps every format index to its entry's position. They then write a
 * container element with a count attribute, followed by the distinct entries in index order.
 * WriteFill sends each fill either to the pattern writer or to the gradient writers, which turn
 * style and variant into an angle or side positions plus colour stops.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

using Color = System.Drawing.Color;

internal partial class XlsxStyleSerializator
{
	#region Fills
	
	/// <summary>
	/// The returned array has one slot per extended format, holding the position of that format's
	/// fill in the written list. The two seeded fills come ahead of any fill taken from a format.
	/// </summary>
	private int[] WriteFills(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 0));
		}

		Dictionary<XlsFill, int> dict = new Dictionary<XlsFill, int>();
		XfCollection extFormats = workbook.InnerExtFormats;
		int count = extFormats.Count;
		int[] mapFills = new int[count];
		// It is sized to the format count, but the seeds can add up to two more entries, which is
		// why the array is resized when needed.
		XlsFill[] newFills = new XlsFill[count];

		// -1 means nothing has been added yet. After that it holds the most recently assigned
		// index, so the written count is fillCount + 1.
		int fillCount = -1;

		for (int i = 0; i < count; i++)
		{
			XlsFill fill;

			// The first pass builds an empty fill (pattern None) and the second a Percent10 fill.
			// Both set their colours explicitly so they can be compared with the fills read from
			// formats.
			if (fillCount == -1)
			{
				fill = new XlsFill();
				fill.Pattern = ExcelPatternType.None;
				fill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);
				fill.OColor.SetKnownColor(ExcelColors.None);
			}
			else if (fillCount == 0)
			{
				fill = new XlsFill();
				fill.Pattern = ExcelPatternType.Percent10;
				fill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);
				fill.OColor.SetKnownColor(ExcelColors.None);
			}
			else
				fill = new XlsFill(extFormats.GetXf(i));

			// Indexes are taken from dict.Count, so they run from 0 without gaps in first-seen
			// order, and equal fills share one index.
			if (!dict.ContainsKey(fill))
			{
				fillCount = dict.Count;
				dict.Add(fill, fillCount);

				if (fillCount >= newFills.Length)
					Array.Resize(ref newFills, fillCount + 1);

				newFills[fillCount] = fill;
				mapFills[i] = fillCount;

				// Decrementing i makes the loop revisit index 0. Trace: the first pass adds the
				// empty fill as 0, the second adds the Percent10 fill as 1, and the third reads
				// format 0's own fill and overwrites mapFills[0].
				if (fillCount == 0 || fillCount == 1)
					i--;
			}
			else
			{
				mapFills[i] = dict[fill];
			}
		}

		// With no formats the loop never runs, fillCount stays -1, and the element gets a count of
		// 0 and no children.
		writer.WriteStartElement(RecordTableEnumerator.TagOrder("", 0));

		int itemCount = fillCount + 1; 
		writer.WriteAttributeString(RecordTableEnumerator.TagOrder("", 0), itemCount.ToString());
		for (int i = 0; i < itemCount; i++)
			WriteFill(writer, newFills[i]);

		writer.WriteEndElement();

		return mapFills;
	}
	
	private void WriteFill(XmlWriter writer, XlsFill fill)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 3));
		}

		if (fill == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 3));
		}

		writer.WriteStartElement(RecordTableEnumerator.TagOrder("", 3));

		// Only Gradient takes the gradient path. Every other pattern, including None and Solid, is
		// written as a pattern fill.
		if (fill.Pattern == ExcelPatternType.Gradient)
			WriteGradientFill(writer, fill);
		else
			WritePatternFill(writer, fill);

		writer.WriteEndElement();
	}

	private void WritePatternFill(XmlWriter writer, XlsFill fill)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 8));
		}

		if (fill == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 8));
		}

		writer.WriteStartElement(RecordTableEnumerator.TagOrder("", 8));
		writer.WriteAttributeString(RecordTableEnumerator.TagOrder("", 8), this.PatternTypeName(fill.Pattern));

		// For non-solid patterns, the pattern colour is skipped when it is the indexed None, and
		// the background colour is skipped when it is the indexed BlackCustom.
		if (fill.Pattern != ExcelPatternType.Solid)
		{
			OColor patternColor = fill.PatternColorObject;
			if (patternColor.ColorType != ColorType.Indexed ||
				patternColor.GetIndexedColor(workbook) != ExcelColors.None)
				this.WriteColor(writer, RecordTableEnumerator.TagOrder("", 8), patternColor);

			OColor backColor = fill.OColor;
			if (backColor.ColorType != ColorType.Indexed ||
				backColor.GetIndexedColor(workbook) != ExcelColors.BlackCustom)
				this.WriteColor(writer, RecordTableEnumerator.TagOrder("", 8), backColor);
		}
		else
		{
			// Solid fills always write both colours, the background colour first.
			this.WriteColor(writer, RecordTableEnumerator.TagOrder("", 8), fill.OColor);
			this.WriteColor(writer, RecordTableEnumerator.TagOrder("", 8), fill.PatternColorObject);
		}

		writer.WriteEndElement();
	}

	private void WriteGradientFill(XmlWriter writer, XlsFill fill)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 15));
		}

		if (fill == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 15));
		}

		writer.WriteStartElement(RecordTableEnumerator.TagOrder("", 15));
		GradientStyleType style = fill.GradientStyle;

		// Corner and centre styles get side positions. Every other style goes to the linear
		// writer, which throws on styles it does not know. Both paths close the element opened
		// above.
		if (style == GradientStyleType.From_Corner || style == GradientStyleType.From_Center)
		{
			this.WriteGradientStops(writer, fill);
			writer.WriteEndElement();
			return;
		}


		this.WriteLinearGradient(writer, fill);
		writer.WriteEndElement();
	}

	private void WriteLinearGradient(XmlWriter writer, XlsFill fill)
	{
		GradientStyleType style = fill.GradientStyle;
		GradientVariantsType variant = fill.GradientVariant;

		double degree = 0;

		// Variant 3 puts OColor at both ends and the pattern colour at 0.5. The angles are
		// Horizontal 90, Vertical 0, Diagonl_Up 45 and Diagonl_Down 135.
		if (variant == GradientVariantsType.ShadingVariants3)
		{
			switch (style)
			{
				case GradientStyleType.Horizontal:
				{
					degree = 90;
					break;
				}

				case GradientStyleType.Vertical:
				{
					break;
				}

				case GradientStyleType.Diagonl_Up:
				{
					degree = 45;
					break;
				}

				case GradientStyleType.Diagonl_Down:
				{
					degree = 135;
					break;
				}

				default: throw new ArgumentException(RecordTableEnumerator.TagOrder("", 5));
			}

			WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 5), degree, 0);
			this.WriteColorStop(writer, 0, fill.OColor);
			this.WriteColorStop(writer, 0.5, fill.PatternColorObject);
			this.WriteColorStop(writer, 1, fill.OColor);
			return;
		}

		// Variant 1 uses the base angle and any other variant adds 180. For example, Diagonl_Up
		// gives 45 for variant 1 and 225 otherwise.
		switch (style)
		{
			case GradientStyleType.Horizontal:
			{
				degree =
					variant != GradientVariantsType.ShadingVariants1 ? 270 : 90;

				break;
			}

			case GradientStyleType.Vertical:
			{
				degree =
					variant != GradientVariantsType.ShadingVariants1 ? 180 : 0;

				break;
			}

			case GradientStyleType.Diagonl_Up:
			{
				degree = 
					variant != GradientVariantsType.ShadingVariants1 ? 225 : 45;

				break;
			}

			case GradientStyleType.Diagonl_Down:
			{
				degree = 
					variant != GradientVariantsType.ShadingVariants1 ? 315 : 135;

				break;
			}

			default: throw new ArgumentException(RecordTableEnumerator.TagOrder("", 5));
		}

		// Two stops run from OColor at 0 to the pattern colour at 1.
		WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 5), degree, 0);
		this.WriteColorStop(writer, 0, fill.OColor);
		this.WriteColorStop(writer, 1, fill.PatternColorObject);
	}

	private void WriteGradientStops(XmlWriter writer, XlsFill fill)
	{
		GradientStyleType style = fill.GradientStyle;
		GradientVariantsType variant = fill.GradientVariant;

		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.TagOrder("", 5), RecordTableEnumerator.TagOrder("", 5), string.Empty);

		// Each side starts at double.MinValue, the same value passed as the last argument of the
		// WriteDoubleAttribute calls below. A side the switch leaves unset keeps that value.
		double left = double.MinValue,
			right = double.MinValue,
			top = double.MinValue,
			bottom = double.MinValue;

		// From_Center sets all four sides to 0.5. For From_Corner the variant chooses which sides
		// move to 1: variant 1 leaves all four unset, and variant 4 sets all four to 1.
		if (style == GradientStyleType.From_Center)
		{
			left = right = top = bottom = 0.5;
		}
		else
		{
			switch (variant)
			{
				case GradientVariantsType.ShadingVariants1:
				{
					break;
				}

				case GradientVariantsType.ShadingVariants2:
				{
					top = bottom = 1;
					break;
				}

				case GradientVariantsType.ShadingVariants3:
				{
					left = right = 1;
					break;
				}

				case GradientVariantsType.ShadingVariants4:
				{
					left = right = top = bottom = 1;
					break;
				}

				default: throw new ArgumentException(RecordTableEnumerator.TagOrder("", 5));
			}
		}

		WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 5), left, double.MinValue);
		WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 5), right, double.MinValue);
		WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 5), top, double.MinValue);
		WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 5), bottom, double.MinValue);

		this.WriteColorStop(writer, 0, fill.OColor);
		this.WriteColorStop(writer, 1, fill.PatternColorObject);
	}

	/// <summary>
	/// Writes one stop element carrying its position and then the colour.
	/// </summary>
	private void WriteColorStop(XmlWriter writer, double position, OColor color)
	{		
		writer.WriteStartElement(RecordTableEnumerator.TagOrder("", 17));
		WriteDoubleAttribute(writer, RecordTableEnumerator.TagOrder("", 17), position, double.MinValue);
		this.WriteColor(writer, RecordTableEnumerator.TagOrder("", 17), color);
		writer.WriteEndElement();
	}

	private string PatternTypeName(ExcelPatternType style)
	{
		// The cast keeps the numeric value, so the result depends on XLSXPattern having a member
		// with each ExcelPatternType value. When no member matches, enum ToString returns the
		// number as text.
		XLSXPattern newStyle = (XLSXPattern)style;
		return newStyle.ToString();
	}
	
	#endregion Fills

	#region Borders
	/// <summary>
	/// Works like WriteFills but with only one seeded entry, an empty border set at index 0.
	/// </summary>
	private int[] WriteBorders(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.TagOrder("", 6));
		}

		Dictionary<XlsBordersCollection, int> dict = new Dictionary<XlsBordersCollection, int>();
		XfCollection extFormats = workbook.InnerExtFormats;
		int count = extFormats.Count;
		int[] mapBorders = new int[count];
		XlsBordersCollection[] newBorders = new XlsBordersCollection[count];

		int borderCount = -1;

		for (int i = 0; i < count; i++)
		{
			XlsBordersCollection border;

			if (borderCount == -1)
			{
				// The seed is built in a separate 2007 workbook. Its list is cleared so that it
				// holds exactly the six line types added below, and its colour is set to None.
				XlsWorkbook book = new XlsWorkbook(workbook.AppImplementation, workbook, ExcelVersion.Version2007);
				XlsBordersCollection additionalBorders = new XlsBordersCollection(book.AppImplementation, book, true);
				AddtionalFormatWrapper wrapper = new AddtionalFormatWrapper(book, 0);
				additionalBorders.InnerList.Clear();
				additionalBorders.InnerList.Add(new XlsBorder(book.AppImplementation, book, wrapper, BordersLineType.DiagonalDown));
				additionalBorders.InnerList.Add(new XlsBorder(book.AppImplementation, book, wrapper, BordersLineType.DiagonalUp));
				additionalBorders.InnerList.Add(new XlsBorder(book.AppImplementation, book, wrapper, BordersLineType.EdgeBottom));
				additionalBorders.InnerList.Add(new XlsBorder(book.AppImplementation, book, wrapper, BordersLineType.EdgeLeft));
				additionalBorders.InnerList.Add(new XlsBorder(book.AppImplementation, book, wrapper, BordersLineType.EdgeRight));
				additionalBorders.InnerList.Add(new XlsBorder(book.AppImplementation, book, wrapper, BordersLineType.EdgeTop));
				additionalBorders.KnownColor = ExcelColors.None;
				border = additionalBorders;
			}
			else
				border = (XlsBordersCollection)extFormats.GetXf(i).GetBorders();

			// When neither the set nor any of its lines has a style, the colour is forced to None
			// before the dictionary lookup, so every set that draws nothing carries the same
			// colour as a key. This writes to the collection returned by GetBorders.
			if (border.LineStyle == LineStyleType.None && border.InnerList != null)
			{
				bool all = true;

				for (int j = 0; j < border.InnerList.Count; j++)
				{
					if (border.InnerList[j].LineStyle != LineStyleType.None)
					{
						all = false;
						break;
					}
				}

				if (all == true)
					border.KnownColor = ExcelColors.None;
			}

			if (!dict.ContainsKey(border))
			{
				borderCount = dict.Count;
				dict.Add(border, borderCount);

				if (borderCount >= newBorders.Length)
					Array.Resize(ref newBorders, borderCount + 1);

				newBorders[borderCount] = border;
				mapBorders[i] = borderCount;

				// Only the seed makes the loop revisit index 0, so format 0's own borders are read
				// on the second pass and overwrite mapBorders[0].
				if (borderCount == 0)
					i--;
			}
			else
			{
				mapBorders[i] = dict[border];
			}
		}

		writer.WriteStartElement(RecordTableEnumerator.TagOrder("", 6));
		
		int itemCount = borderCount + 1; 
		writer.WriteAttributeString(RecordTableEnumerator.TagOrder("", 6), itemCount.ToString());

		// Entries are written in index order, so each value in mapBorders matches a position in
		// the output.
		for (int i = 0; i < itemCount; i++)
			WriteBorders(writer, newBorders[i]);

		writer.WriteEndElement();

		return mapBorders;
	}

	#endregion Borders
}
