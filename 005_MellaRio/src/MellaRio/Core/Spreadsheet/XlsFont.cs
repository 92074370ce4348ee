using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// A font of the workbook's font list: the IFont that the format, rich text, chart text and the
	/// readers and writers hand on. Written from its callers; its BIFF data stands in a FontRecord,
	/// its colour in an OColor, and the text-run (DrawingML) settings that the record has no room for
	/// in fields of their own.
	/// </summary>
	internal class XlsFont : XlsObject, IFont
	{
		private const ushort NormalWeight = 400;

		private const ushort BoldWeight = 700;

		private FontRecord record;

		private OColor color;

		private int index;

		private string strikethroughType;

		private bool macOSOutlineFont;

		private string scheme;

		private string language;

		private string altLanguage;

		private string fontEAName;

		private string fontCSName;

		private bool hasLatin;

		private bool hasEastAsianFont;

		private bool hasCsFont;

		private bool hasCustomFontName;

		public XlsFont(object parent) : this(null, parent)
		{
		}

		public XlsFont(object application, object parent) : base(application, parent)
		{
			record = new FontRecord();
			color = new OColor(ExcelColors.BlackCustom);
			color.AfterChange += ColorChanged;
		}

		/// <summary>Position of the font in the workbook's font list.</summary>
		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		/// <summary>The workbook the font belongs to, found through its parents.</summary>
		public XlsWorkbook ParentWorkbook
		{
			get { return (XlsWorkbook)FindParent(typeof(XlsWorkbook)); }
		}

		public OColor OColor
		{
			get { return color; }
		}

		public bool IsBold
		{
			get { return record.Weight >= BoldWeight; }
			set { record.Weight = value ? BoldWeight : NormalWeight; }
		}

		public ExcelColors KnownColor
		{
			get { return color.ColorType == ColorType.Known ? (ExcelColors)color.Value : (ExcelColors)record.ColorIndex; }
			set { color.SetKnownColor(value); }
		}

		public Color Color
		{
			get { return color.GetRGB(ParentWorkbook); }
			set { color.SetRGB(value, ParentWorkbook); }
		}

		public bool IsAutoColor
		{
			get { return color.IsAuto; }
		}

		public bool IsItalic
		{
			get { return record.IsItalic; }
			set { record.IsItalic = value; }
		}

		/// <summary>Size in points; the record holds it in twentieths of a point.</summary>
		public double Size
		{
			get { return record.Height / 20.0; }
			set { record.Height = (ushort)Math.Round(value * 20); }
		}

		public bool IsStrikethrough
		{
			get { return record.IsStrikeout; }
			set { record.IsStrikeout = value; }
		}

		/// <summary>The kind of strike line of a text run (single or double), as read.</summary>
		public string StrikethroughType
		{
			get { return strikethroughType; }
			set { strikethroughType = value; }
		}

		public bool IsSubscript
		{
			get { return record.VerticalAlignment == FontVertialAlignmentType.Subscript; }
			set
			{
				if (value)
				{
					record.VerticalAlignment = FontVertialAlignmentType.Subscript;
				}
				else if (IsSubscript)
				{
					record.VerticalAlignment = FontVertialAlignmentType.Baseline;
				}
			}
		}

		public bool IsSuperscript
		{
			get { return record.VerticalAlignment == FontVertialAlignmentType.Superscript; }
			set
			{
				if (value)
				{
					record.VerticalAlignment = FontVertialAlignmentType.Superscript;
				}
				else if (IsSuperscript)
				{
					record.VerticalAlignment = FontVertialAlignmentType.Baseline;
				}
			}
		}

		public FontVertialAlignmentType VerticalAlignment
		{
			get { return record.VerticalAlignment; }
			set { record.VerticalAlignment = value; }
		}

		public FontUnderlineType Underline
		{
			get { return record.Underline; }
			set { record.Underline = value; }
		}

		public string FontName
		{
			get { return record.FontName; }
			set { record.FontName = value; }
		}

		public byte CharSet
		{
			get { return record.Charset; }
			set { record.Charset = value; }
		}

		public byte Family
		{
			get { return record.Family; }
			set { record.Family = value; }
		}

		/// <summary>The theme font scheme (major or minor) the font follows, as read.</summary>
		public string Scheme
		{
			get { return scheme; }
			set { scheme = value; }
		}

		public bool MacOSShadow
		{
			get { return record.IsShadow; }
			set { record.IsShadow = value; }
		}

		public bool MacOSOutlineFont
		{
			get { return macOSOutlineFont; }
			set { macOSOutlineFont = value; }
		}

		public string Language
		{
			get { return language; }
			set { language = value; }
		}

		public string AltLanguage
		{
			get { return altLanguage; }
			set { altLanguage = value; }
		}

		public string FontEAName
		{
			get { return fontEAName; }
			set { fontEAName = value; }
		}

		public string FontCSName
		{
			get { return fontCSName; }
			set { fontCSName = value; }
		}

		public bool HasLatin
		{
			get { return hasLatin; }
			set { hasLatin = value; }
		}

		public bool HasEastAsianFont
		{
			get { return hasEastAsianFont; }
			set { hasEastAsianFont = value; }
		}

		public bool HasCsFont
		{
			get { return hasCsFont; }
			set { hasCsFont = value; }
		}

		public bool HasCustomFontName
		{
			get { return hasCustomFontName; }
			set { hasCustomFontName = value; }
		}

		/// <summary>A GDI+ font of this font's name, size and style.</summary>
		public Font GenerateNativeFont()
		{
			FontStyle style = FontStyle.Regular;
			if (IsBold)
			{
				style |= FontStyle.Bold;
			}
			if (IsItalic)
			{
				style |= FontStyle.Italic;
			}
			if (IsStrikethrough)
			{
				style |= FontStyle.Strikeout;
			}
			if (Underline != FontUnderlineType.None)
			{
				style |= FontStyle.Underline;
			}
			return new Font(FontName, (float)Size, style);
		}

		/// <summary>A copy of this font under another parent (a workbook or its font list).</summary>
		public XlsFont Clone(object parent)
		{
			XlsFont result = new XlsFont(Application, parent);
			CopyTo(result);
			return result;
		}

		/// <summary>Copies all settings of this font, not its index, to <paramref name="target"/>.</summary>
		public void CopyTo(XlsFont target)
		{
			record.CopyTo(target.record);
			target.color.CopyFrom(color, false);
			target.strikethroughType = strikethroughType;
			target.macOSOutlineFont = macOSOutlineFont;
			target.scheme = scheme;
			target.language = language;
			target.altLanguage = altLanguage;
			target.fontEAName = fontEAName;
			target.fontCSName = fontCSName;
			target.hasLatin = hasLatin;
			target.hasEastAsianFont = hasEastAsianFont;
			target.hasCsFont = hasCsFont;
			target.hasCustomFontName = hasCustomFontName;
		}

		/// <summary>Keeps the record's palette index in step with a palette colour.</summary>
		private void ColorChanged()
		{
			if (color.ColorType == ColorType.Known)
			{
				record.ColorIndex = (ushort)color.Value;
			}
		}
	}
}
