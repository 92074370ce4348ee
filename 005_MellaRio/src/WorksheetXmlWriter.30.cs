/*
 * Serializes one cell format as an XML style element. WriteCellFormat opens the element and writes
 * its id, an optional name and an optional parent reference. It then calls WriteFormatDetails,
 * which adds child elements for font, protection, alignment, borders, pattern and number format in
 * that fixed order, each only when the format marks that part as included. Every helper checks its
 * arguments before opening its own element, so a null argument throws before any markup for that
 * element is emitted.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

#endregion
internal partial class WorksheetXmlWriter : BaseXmlWriter
{
	#region Format Serialization

	/// <summary>
	/// Writes a cell format to an archive.
	/// </summary>
	/// <param name="writer">XML writer data stream.</param>
	/// <param name="style">Archived format.</param>
	/// <param name="usedFormats">Formats already written.</param>
	private void WriteCellFormat(XmlWriter writer, BorderWriter style,
		List<BorderWriter> usedFormats)
	{
		if (writer == null)
			throw new ArgumentNullException( "writer" );

		if(style == null)
			throw new ArgumentNullException("style");

		writer.WriteStartElement(Prefix, CellStyle, null);

		// hasParent is true only when the style reports a parent and that parent's index is
		// nonzero. A parent index of 0 counts as no parent, so no parent attribute is written and
		// the name lookup below can apply.
		Boolean hasParent = false;
		if (style.HasParent())
			hasParent = style.GetParentIndex() != 0;

		String id;
		// Index 0 maps to the fixed default id. Any other index n becomes StyleIdPrefix followed
		// by n, so index 5 yields StyleIdPrefix + "5".
		if (style.GetIndex() == 0)
			id = DefaultStyleId;
		else
			id = String.Concat(StyleIdPrefix, style.GetIndex().ToString());
		writer.WriteAttributeString(Prefix, StyleId, null, id);

		// A name is looked up only for format type 0 without a nonzero parent. It comes from the
		// workbook style whose XF index matches this format, and it is omitted when no such style
		// exists or its name is null or empty.
		if (style.GetFormatType() == 0 && !hasParent)
		{
			XlsStylesCollection styles = (XlsStylesCollection)style.GetWorkbook().Styles;

			XlsStyle defaultStyle = styles.GetByXFIndex(style.GetXFIndex());

			String text = null;
			if (defaultStyle != null)
			{
				text = defaultStyle.Name;
			}

			if (text != null && text.Length > 0)
			{
				writer.WriteAttributeString(Prefix, Name, null, text);
			}
		}

		if (hasParent)
		{
			writer.WriteAttributeString(Prefix, ParentStyle, null,
				String.Concat(ParentStyleIdPrefix, style.GetParentIndex().ToString()));
		}

		// Child elements come after every attribute, because XmlWriter accepts attributes only
		// before the open element gets content.
		WriteFormatDetails(writer, style);

		writer.WriteEndElement();
	}

	private void WriteFormatDetails(XmlWriter writer, BorderWriter style)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (style == null)
			throw new ArgumentNullException("style");

		style.HasParent();

		// The checks below set the order of the child elements inside the style element.
		if (style.IsFontIncluded())
			WriteFont(writer, style.GetFont());

		if (style.IsProtectionIncluded())
			WriteProtection(writer, style);

		if (style.IsAlignmentIncluded())
			WriteAlignment(writer, style);

		if (style.IsBorderIncluded())
			WriteBorders(writer, style.GetBorders());

		if (style.ArePatternsIncluded())
			WriteBorder(writer, style);

		if (style.IsNumberFormatIncluded())
			WriteValueElement(writer, style.GetNumberFormat());
	}

	private void WriteFont(XmlWriter writer, IFont font)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (font == null)
			throw new ArgumentNullException("font");

		writer.WriteStartElement(Prefix, FontElement, null);

		XlsFont xlsFont = font as XlsFont;

		// Boolean font flags are written with an empty value, and only when they are set.
		if (font.IsBold)
			writer.WriteAttributeString(Prefix, Bold, null, "");

		if (font.FontName != "")
			writer.WriteAttributeString(Prefix, Name, null, font.FontName);

		writer.WriteAttributeString(Prefix, ColorAttribute, null, FormatColor(font.Color));

		if (font.IsItalic)
			writer.WriteAttributeString(Prefix, Italic, null, "");

		if(xlsFont.MacOSOutlineFont)
			writer.WriteAttributeString(Prefix, MacOSOutline, null, "");

		if(xlsFont.MacOSShadow)
			writer.WriteAttributeString(Prefix, MacOSShadow, null, "");

		// A size of 10 is left out. Any other size is written through XmlConvert, which gives
		// culture-invariant text.
		if (font.Size != 10)
			writer.WriteAttributeString(Prefix, SizeAttribute, null, XmlConvert.ToString(font.Size));

		if(font.IsStrikethrough)
			writer.WriteAttributeString(Prefix, Strikethrough, null, "");

		if (font.Underline != FontUnderlineType.None)
		{
			writer.WriteAttributeString(Prefix, Underline, null, font.Underline.ToString());
		}

		String verticalAlign = FormatFont(font);
		// FormatFont supplies the vertical alignment text. The NoVerticalAlign result suppresses
		// the attribute.
		if (verticalAlign != NoVerticalAlign)
			writer.WriteAttributeString(Prefix, VertAlign, null, verticalAlign);

		writer.WriteEndElement();
	}

	private void WriteProtection(XmlWriter writer, BorderWriter style)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (style == null)
			throw new ArgumentNullException("style");

		writer.WriteStartElement(Prefix, ProtectionElement, null);

		// The locked attribute appears only for unlocked cells, so the locked state writes
		// nothing.
		if(!style.IsLocked())
			writer.WriteAttributeString(Prefix, Locked, null, "0");

		if(style.IsFormulaHidden())
			writer.WriteAttributeString(Prefix, Hidden, null, "0");

		writer.WriteEndElement();
	}

	private void WriteAlignment(XmlWriter writer, BorderWriter style)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (style == null)
			throw new ArgumentNullException("style");

		writer.WriteStartElement(Prefix, AlignmentElement, null);

		// General horizontal alignment is omitted, and indent and reading order are written only
		// when they are nonzero.
		if (style.GetHorizontalAlignment() != HorizontalAlignType.General)
		{
			String horizontal = FormatHorizontalAlign(style.GetHorizontalAlignment());
			writer.WriteAttributeString(Prefix, Horizontal, null, horizontal);
		}

		if (style.GetIndent() != 0)
			writer.WriteAttributeString(Prefix, Indent, null, style.GetIndent().ToString());

		if (style.GetReadingOrder() != 0)
			writer.WriteAttributeString(Prefix, ReadingOrder, null, style.GetReadingOrder().ToString());

		int rotation = style.GetRotation();
		if (rotation != 0)
		{
			// A rotation of 255 becomes the vertical-text attribute instead of an angle. Values
			// from 1 to 90 are written unchanged, and larger values become 90 minus the value, so
			// 135 is written as -45.
			if (rotation == 255)
			{
				writer.WriteAttributeString(Prefix, VerticalText, null, TrueValue);
			}
			else
			{
				if (rotation > 90)
					rotation = 90 - rotation;
				writer.WriteAttributeString(Prefix, Rotate, null, rotation.ToString());
			}
		}

		if (style.IsShrinkToFit())
			writer.WriteAttributeString(Prefix, ShrinkToFit, null, TrueValue);

		// Vertical alignment is written unconditionally, unlike the other alignment attributes.
		String vertical = FormatVerticalAlign(style.GetVerticalAlignment());
		writer.WriteAttributeString(Prefix, Vertical, null, vertical);

		if (style.IsWrapText())
			writer.WriteAttributeString(Prefix, WrapText, null, TrueValue);

		writer.WriteEndElement();
	}

	private void WriteValueElement(XmlWriter writer, String numberFormat)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (numberFormat == null)
			throw new ArgumentNullException("numberFormat");

		writer.WriteStartElement(Prefix, NumberFormatElement, null);
		// The number format string is written verbatim as the format attribute.
		writer.WriteAttributeString(Prefix, FormatAttribute, null, numberFormat);
		writer.WriteEndElement();
	}

	private void WriteBorder(XmlWriter writer, BorderWriter style)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (style == null)
			throw new ArgumentNullException("style");

		writer.WriteStartElement(Prefix, PatternStyle, null);

		// Background and pattern colors are written only when they are not the defaults.
		if (!style.IsDefaultColor())
		{
			writer.WriteAttributeString(Prefix, Background, null, FormatColor(style.GetColor()));
		}

		if (!style.IsDefaultPatternColor())
		{
			writer.WriteAttributeString(Prefix, Pattern, null, FormatColor(style.GetPatternColor()));
		}

		// Fill pattern 0 is omitted. Any other value is cast to an integer and used as an index
		// into the aydo table to get the attribute text.
		if (style.GetFillPattern() != 0)
		{
			writer.WriteAttributeString(Prefix, PatternSt, null, aydo[(Int32)style.GetFillPattern()]);
		}

		writer.WriteEndElement();
	}
	#endregion

}
