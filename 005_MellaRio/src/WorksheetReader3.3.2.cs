/*
 * Reads the attributes of the reader's current SpreadsheetML element and copies them onto an
 * XfRecord, with one method each for alignment, font and fill attributes and one for a `hidden`
 * attribute. Each method checks its arguments and returns early when the element has no
 * attributes. It then looks up each known attribute by name in the SpreadsheetML main namespace,
 * and an absent attribute leaves the record untouched. Before returning it moves the reader back
 * to the owning element, and it ends with a call on the record that depends on `kyv()`.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using System;
using System.Xml;

internal partial class WorksheetReader3 : XlsObject
{
	/// <summary>
	/// Values are converted with XmlConvert and Enum.Parse, so a malformed value throws and stops
	/// the remaining attributes from being read.
	/// </summary>
	private void ReadAlignment(XmlReader reader, XfRecord format)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (format == null)
		{
			throw new ArgumentNullException("reader");
		}
		// An early return needs no MoveToElement because the reader has not left the element yet.
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("textRotation", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			// TryParse sets num to 0 on failure, so an unparsable rotation is passed on as 0.
			double num = 0.0;
			double.TryParse(reader.Value, out num);
			// Negative angles are mapped past 90 and positive ones are truncated: -45 gives 90 -
			// (-45) = 135, and 45.7 gives 45.
			format.kyr((num < 0.0) ? ((int)(90.0 - num)) : ((int)num));
		}
		if (reader.MoveToAttribute("wrapText", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.__n19581e27de7ced00ff1ce50b(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("indent", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.__nef2d127de37b942baad06145(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute("", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.__n5feceb66ffc86f38d952786c((ReadingOrderType)Enum.Parse(typeof(ReadingOrderType), reader.Value, true));
		}
		if (reader.MoveToAttribute("shrinkToFit", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.__n2c624232cdd221771294dfbb(XmlConvert.ToBoolean(reader.Value));
		}
		// This reaches kyr after the rotation step, so when both attributes are present the last
		// call passes 255.
		if (reader.MoveToAttribute("justifyLastLine", "http://schemas.openxmlformats.org/spreadsheetml/2006/main") && XmlConvert.ToBoolean(reader.Value))
		{
			format.kyr(255);
		}
		if (reader.MoveToAttribute("horizontal", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.__n5feceb66ffc86f38d952786c(acyb[reader.Value]);
		}
		if (reader.MoveToAttribute("vertical", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.__n5feceb66ffc86f38d952786c(acyc[reader.Value]);
		}
		// Moves the reader off the last attribute probed and back to the element, so the caller's
		// next read continues from there.
		reader.MoveToElement();
		if (format.kyv() == 0)
		{
			format.__n6b51d431df5d7f141cbececc(false);
		}
	}

	/// <summary>
	/// Builds a fresh XlsFont from the attributes, then either adds it to the record's font
	/// collection or copies it over the collection's first font, and stores the resulting index in
	/// the record.
	/// </summary>
	private void ReadFont(XmlReader reader, XfRecord format)
	{
		IFont font = null;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (format == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		font = new XlsFont(ReservedHandle, format.__nf369cb89fc627e668987007d().InnerFonts);
		if (reader.MoveToAttribute("b", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			font.IsBold = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("color", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			font.Color = ParseColor(reader.Value);
		}
		if (reader.MoveToAttribute("name", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			font.FontName = reader.Value;
		}
		else
		{
			// A missing name sets an empty font name instead of keeping the font's initial one.
			font.FontName = "";
		}
		if (reader.MoveToAttribute("i", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			font.IsItalic = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("outline", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			((XlsFont)font).MacOSOutlineFont = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			((XlsFont)font).MacOSShadow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("sz", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			// The size is read as a double and truncated, so "10.5" becomes 10.
			font.Size = (int)XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute("strike", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			font.IsStrikethrough = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("u", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			// The underline name is matched without regard to case, and a name with no enum member
			// throws ArgumentException.
			font.Underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), reader.Value, ignoreCase: true);
		}
		if (reader.MoveToAttribute("vertAlign", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			// The returned font replaces the local reference, and the collection steps below use
			// that returned font.
			font = ApplyFontVerticalAlign(font, reader.Value);
		}
		// In this branch the font returned by Add is the one whose index is stored, not
		// necessarily the object built above.
		if (format.kyx() != 0)
		{
			font = format.__nf369cb89fc627e668987007d().InnerFonts.Add(font);
			format.kyn(((IInternalFont)font).Index);
		}
		else
		{
			// Here the new font is never added to the collection; only its properties are copied
			// into slot 0, and slot 0's index is stored.
			XlsFont xlsFont = (XlsFont)font;
			xlsFont.CopyTo((XlsFont)format.__nf369cb89fc627e668987007d().InnerFonts[0]);
			format.kyn(((IInternalFont)format.__nf369cb89fc627e668987007d().InnerFonts[0]).Index);
		}
		reader.MoveToElement();
		if (format.kyv() == 0)
		{
			format.__ne629fa6598d732768f7c726b(false);
		}
	}

	private void ReadFill(XmlReader reader, XfRecord format)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (format == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.kyr(ParseColor(reader.Value));
		}
		if (reader.MoveToAttribute("", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			format.kyn(ParseColor(reader.Value));
		}
		if (reader.MoveToAttribute("patternType", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			// The pattern is the name's position in BorderLineNames.azmi, so a name that is not
			// listed there yields -1 before the cast.
			format.__n5feceb66ffc86f38d952786c((ExcelPatternType)Array.IndexOf(BorderLineNames.azmi, reader.Value));
		}
		reader.MoveToElement();
		if (format.kyv() == 0)
		{
			format.kyr(false);
		}
	}

	private void ReadFormatAttribute(XmlReader reader, XfRecord format)
	{
		string text = default(string);
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (format == null)
		{
			throw new ArgumentNullException("reader");
		}
		// "Calibri" is passed before the attribute check, so it is applied even when the element
		// has no attributes.
		format.__n5feceb66ffc86f38d952786c("Calibri");
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("hidden", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			text = reader.Value;
			// A value found as a key in acyd is replaced by its mapped string, and any other value
			// is passed on unchanged.
			if (acyd.ContainsKey(text))
			{
				text = acyd[text];
			}
			format.__n5feceb66ffc86f38d952786c(text);
		}
		if (format.kyv() == 0)
		{
			format.__n4a44dc15364204a80fe80e90(false);
		}
		reader.MoveToElement();
	}
}
