/*
 * Presents every font reached through the XfRecordCollection found among this object's parents as
 * one combined font. Each IFont getter reads all of those fonts and returns their shared value if
 * they agree, or a fallback value per property if there are none or they differ. Each setter
 * writes the same value to every font. Construction throws if no such collection is found. The Mac
 * outline and shadow members cast each font to XlsFont, and BeginUpdate and EndUpdate do nothing.
 */
using System;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class XlsFontWrapper : XlsObject, IFont
{
	/// <summary>
	/// Set once by ParseParent during construction and never null afterwards; every indexer, count
	/// and property goes through it.
	/// </summary>
	private XfRecordCollection m_formatProvider;

	internal XlsFontWrapper(ParentContainer parent, object application) : base(parent, application)
	{
		ParseParent();
	}

	private void ParseParent()
	{
		// The as cast yields null whenever the found parent is missing or is not an
		// XfRecordCollection, and both cases throw below.
		m_formatProvider = FindParent(typeof(XfRecordCollection)) as XfRecordCollection;
		if (m_formatProvider == null)
			throw new ArgumentOutOfRangeException("m_formatProvider", "m_formatProvider");
	}

	public IFont this[int index]
	{
		get
		{
			// The index goes straight to the collection, so its range rules apply here; each entry
			// exposes one font.
			return m_formatProvider[index].Font;
		}
	}

	public int FontCount
	{
		get
		{
			// One font per format, so this count bounds every loop in the class.
			return m_formatProvider.FormatsCount;
		}
	}

	#region IFont Members

	bool IFont.IsBold
	{
		get
		{
			bool result = false;
			// With no fonts the result is false, and with one font it is that font's value.
			// Otherwise the first value is compared with every other font, and any mismatch
			// returns false: bold, bold, regular gives false, while bold, bold, bold gives true.
			// False therefore means either "none bold" or "mixed".
			switch (FontCount)
			{
				case 0:
					return false;
				case 1:
					return this[0].IsBold;
				default:
					result = this[0].IsBold;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].IsBold)
							return false;
					break;
			}
			return result;
		}
		set
		{
			// Reads the count once and writes the same value to every font, so after this the
			// getter returns that value whenever the count is non-zero.
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].IsBold = value;
		}
	}

	ExcelColors IFont.KnownColor
	{
		get
		{
			// None serves for an empty collection and for mixed colors alike.
			ExcelColors result = ExcelColors.None;
			switch (FontCount)
			{
				case 0:
					return ExcelColors.None;
				case 1:
					return this[0].KnownColor;
				default:
					result = this[0].KnownColor;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].KnownColor)
							return ExcelColors.None;
					break;
			}
	
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].KnownColor = value;
		}
	}

	Color IFont.Color
	{
		get
		{
			// Color.Empty marks both an empty collection and a mismatch; comparison uses Color's
			// equality operator.
			Color result = Color.Empty;
			switch (FontCount)
			{
				case 0:
					return Color.Empty;
				case 1:
					return this[0].Color;
				default:
					result = this[0].Color;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].Color)
							return Color.Empty;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].Color = value;
		}
	}

	/// <summary>
	/// Same agreement rule as IsBold: false for empty, mixed or all non-italic.
	/// </summary>
	bool IFont.IsItalic
	{
		get
		{
			bool result = false;
			switch (FontCount)
			{
				case 0:
					return false;
				case 1:
					return this[0].IsItalic;
				default:
					result = this[0].IsItalic;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].IsItalic)
							return false;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].IsItalic = value;
		}
	}

	public bool IsMacOSOutlineFont()
	{
		bool result = false;
		switch (FontCount)
		{
			case 0:
				return false;
			case 1:
				// Each font is cast to XlsFont, so a font of any other type throws
				// InvalidCastException here and in the loop.
				return ((XlsFont)this[0]).MacOSOutlineFont;
			default:
				result = ((XlsFont)this[0]).MacOSOutlineFont;
				for (int i = 1; i < FontCount; i++)
					if (result != ((XlsFont)this[i]).MacOSOutlineFont)
						return false;
				break;
		}
		return result;
	}

	/// <summary>
	/// Writes the flag to every font that IsMacOSOutlineFont reads, with the same XlsFont cast.
	/// </summary>
	public void SetMacOSOutlineFont(bool value)
	{
		int count = FontCount;
		for (int i = 0; i < count; i++)
			((XlsFont)this[i]).MacOSOutlineFont = value;
	}

	public bool IsMacOSShadow()
	{
		// Follows the same rule as IsMacOSOutlineFont: false covers empty, mixed and all-false
		// alike.
		bool result = false;
		switch (FontCount)
		{
			case 0:
				return false;
			case 1:
				return ((XlsFont)this[0]).MacOSShadow;
			default:
				result = ((XlsFont)this[0]).MacOSShadow;
				for (int i = 1; i < FontCount; i++)
					if (result != ((XlsFont)this[i]).MacOSShadow)
						return false;
				break;
		}
		return result;
	}

	public void SetMacOSShadow(bool value)
	{
		int count = FontCount;
		for (int i = 0; i < count; i++)
			((XlsFont)this[i]).MacOSShadow = value;
	}

	double IFont.Size
	{
		get
		{
			// The initial value is always overwritten before use. An empty collection returns
			// int.MinValue (-2147483648.0), while mixed sizes return double.MinValue, so callers
			// can tell the two cases apart. Sizes 10, 10 and 12 give double.MinValue.
			double result = -int.MaxValue;
			switch (FontCount)
			{
				case 0:
					return int.MinValue;
				case 1:
					return this[0].Size;
				default:
					result = this[0].Size;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].Size)
							return double.MinValue;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].Size = value;
		}
	}

	bool IFont.IsStrikethrough
	{
		get
		{
			bool result = false;
			switch (FontCount)
			{
				case 0:
					return false;
				case 1:
					return this[0].IsStrikethrough;
				default:
					result = this[0].IsStrikethrough;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].IsStrikethrough)
							return false;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].IsStrikethrough = value;
		}
	}

	string IFont.StrikethroughType
	{
		get
		{
			// Empty string for none or mixed; string != compares contents, so equal texts from
			// different instances still agree.
			string result = "";
			switch (FontCount)
			{
				case 0:
					return "";
				case 1:
					return this[0].StrikethroughType;
				default:
					result = this[0].StrikethroughType;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].StrikethroughType)
							return "";
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].StrikethroughType = value;
		}
	}

	bool IFont.IsSubscript
	{
		get
		{
			bool result = false;
			switch (FontCount)
			{
				case 0:
					return false;
				case 1:
					return this[0].IsSubscript;
				default:
					result = this[0].IsSubscript;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].IsSubscript)
							return false;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].IsSubscript = value;
		}
	}

	bool IFont.IsSuperscript
	{
		get
		{
			bool result = false;
			switch (FontCount)
			{
				case 0:
					return false;
				case 1:
					return this[0].IsSuperscript;
				default:
					result = this[0].IsSuperscript;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].IsSuperscript)
							return false;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].IsSuperscript = value;
		}
	}

	FontUnderlineType IFont.Underline
	{
		get
		{
			// FontUnderlineType.None covers empty, mixed and genuinely not underlined.
			FontUnderlineType result = FontUnderlineType.None;
			switch (FontCount)
			{
				case 0:
					return FontUnderlineType.None;
				case 1:
					return this[0].Underline;
				default:
					result = this[0].Underline;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].Underline)
							return FontUnderlineType.None;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].Underline = value;
		}
	}

	string IFont.FontName
	{
		get
		{
			// Null means no fonts or differing names; the comparison is by value and
			// case-sensitive, so "Arial" and "arial" count as mixed.
			string result = null;
			switch (FontCount)
			{
				case 0:
					return null;
				case 1:
					return this[0].FontName;
				default:
					result = this[0].FontName;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].FontName)
							return null;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].FontName = value;
		}
	}

	FontVertialAlignmentType IFont.VerticalAlignment
	{
		get
		{
			// Baseline is returned for empty and mixed as well as for real baseline alignment.
			FontVertialAlignmentType result = FontVertialAlignmentType.Baseline;
			switch (FontCount)
			{
				case 0:
					return FontVertialAlignmentType.Baseline;
					
				case 1:
					return this[0].VerticalAlignment;
				default:
					result = this[0].VerticalAlignment;
					for (int i = 1; i < FontCount; i++)
						if (result != this[i].VerticalAlignment)
							return FontVertialAlignmentType.Baseline;
					break;
			}
			return result;
		}
		set
		{
			int count = FontCount;
			for (int i = 0; i < count; i++)
				this[i].VerticalAlignment = value;
		}
	}

	#endregion

	/// <summary>
	/// Always false whatever the fonts hold, and there is no setter.
	/// </summary>
	bool IFont.IsAutoColor
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Always throws NotSupportedException, so no System.Drawing.Font can be produced from the
	/// combined view.
	/// </summary>
	public System.Drawing.Font GenerateNativeFont()
	{
		throw new System.NotSupportedException();
	}

	/// <summary>
	/// Returns at once; each setter above writes to the fonts immediately, so no batching takes
	/// place.
	/// </summary>
	public void BeginUpdate()
	{
		return;
	}

	/// <summary>
	/// Returns at once, matching BeginUpdate.
	/// </summary>
	public void EndUpdate()
	{
		return;
	}
}
