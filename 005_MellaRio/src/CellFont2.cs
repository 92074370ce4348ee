/*
 * Presents a group of fonts as one font, for a set of cells that may each carry their own font.
 * The constructor finds a FontHost among the object's parents and keeps it, and every member then
 * reads the host's font count and its fonts by index. Each getter returns a value only when all
 * fonts agree on it, and otherwise returns a per-property fallback. Each setter writes the same
 * value into every font in turn. The constructor must find the host, or the object is never
 * created.
 */
using System;

using System.Drawing;

using MellaRio.Core;

using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;

using MellaRio;

/// <summary>
/// The default-member attribute names "Item", so COM or late-bound callers that index the object
/// directly are routed to a member of that name.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class CellFont2 : XlsObject, IFont
{
	/// <summary>
	/// Set once in the constructor and never changed, so every later call reads fonts from the same
	/// host.
	/// </summary>
	private FontHost m_host;

	internal CellFont2(AppContext application, object parent) : base(application, parent)
	{
		SetParents();
	}

	private void SetParents()
	{
		int key = 5;
		// The as cast gives null rather than an exception when the parent found is not a FontHost,
		// so the check below catches both that case and no parent at all.
		this.m_host = this.FindParent(typeof(FontHost)) as FontHost;
		if (this.m_host == null)
		{
			// Stops construction, so the getters and setters never meet a null host.
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
	}

	public IFont GetFont(int index)
	{
		// Takes the font of the host entry at index; valid indexes run from 0 to GetCount() minus
		// 1.
		return this.m_host.ᜀ(index).Font;
	}

	public int GetCount()
	{
		return this.m_host.ᜤ();
	}

	bool IFont.IsBold
	{
		get
		{
			// With sizes-style data such as true, true, false, the loop compares entry 0 with
			// entries 1 and 2 and returns false at the first mismatch; it returns true only when
			// every font is bold.
			int count = this.GetCount();
			if (count == 0)
			{
				return false;
			}

			// Font 0 is the reference value; the loop starts at 1, so a single font returns its
			// own value unchanged.
			bool result = this.GetFont(0).IsBold;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).IsBold)
				{
					return false;
				}
			}

			return result;
		}

		set
		{
			// The count is read once before the loop; if a font setter throws partway through, the
			// fonts before it keep the new value.
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).IsBold = value;
			}
		}
	}

	ExcelColors IFont.KnownColor
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				return ExcelColors.None;
			}

			ExcelColors result = this.GetFont(0).KnownColor;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).KnownColor)
				{
					return ExcelColors.None;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).KnownColor = value;
			}
		}
	}

	Color IFont.Color
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				// The same fixed Color is returned for no fonts and for mixed colours, so callers
				// cannot tell the two cases apart.
				return sprῥ.ᜂ;
			}

			Color result = this.GetFont(0).Color;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).Color)
				{
					return sprῥ.ᜂ;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).Color = value;
			}
		}
	}

	bool IFont.IsItalic
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				return false;
			}

			bool result = this.GetFont(0).IsItalic;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).IsItalic)
				{
					return false;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).IsItalic = value;
			}
		}
	}

	public bool GetMacOutlineFont()
	{
		int count = this.GetCount();
		if (count == 0)
		{
			return false;
		}

		// The cast throws InvalidCastException if the host holds a font that is not an XlsFont;
		// the Mac getters and setters all need this.
		bool result = ((XlsFont)this.GetFont(0)).MacOSOutlineFont;
		for (int i = 1; i < count; i++)
		{
			if (result != ((XlsFont)this.GetFont(i)).MacOSOutlineFont)
			{
				return false;
			}
		}

		return result;
	}

	public void SetMacOutlineFont(bool value)
	{
		for (int i = 0, count = this.GetCount(); i < count; i++)
		{
			((XlsFont)this.GetFont(i)).MacOSOutlineFont = value;
		}
	}

	public bool GetMacShadow()
	{
		int count = this.GetCount();
		if (count == 0)
		{
			return false;
		}

		bool result = ((XlsFont)this.GetFont(0)).MacOSShadow;
		for (int i = 1; i < count; i++)
		{
			if (result != ((XlsFont)this.GetFont(i)).MacOSShadow)
			{
				return false;
			}
		}

		return result;
	}

	public void SetMacShadow(bool value)
	{
		for (int i = 0, count = this.GetCount(); i < count; i++)
		{
			((XlsFont)this.GetFont(i)).MacOSShadow = value;
		}
	}

	double IFont.Size
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				// No fonts gives int.MinValue as a double, while mixed sizes give double.MinValue
				// below. For sizes 11, 11, 14 the third font differs from 11, so the result is
				// double.MinValue.
				return -2147483648.0;
			}

			double result = this.GetFont(0).Size;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).Size)
				{
					return double.MinValue;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).Size = value;
			}
		}
	}

	bool IFont.IsStrikethrough
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				return false;
			}

			bool result = this.GetFont(0).IsStrikethrough;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).IsStrikethrough)
				{
					return false;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).IsStrikethrough = value;
			}
		}
	}

	string IFont.StrikethroughType
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				// An empty string stands for both no fonts and mixed types.
				return string.Empty;
			}

			string result = this.GetFont(0).StrikethroughType;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).StrikethroughType)
				{
					return string.Empty;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).StrikethroughType = value;
			}
		}
	}

	bool IFont.IsSubscript
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				return false;
			}

			bool result = this.GetFont(0).IsSubscript;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).IsSubscript)
				{
					return false;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).IsSubscript = value;
			}
		}
	}

	bool IFont.IsSuperscript
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				return false;
			}

			bool result = this.GetFont(0).IsSuperscript;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).IsSuperscript)
				{
					return false;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).IsSuperscript = value;
			}
		}
	}

	FontUnderlineType IFont.Underline
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				return FontUnderlineType.None;
			}

			FontUnderlineType result = this.GetFont(0).Underline;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).Underline)
				{
					return FontUnderlineType.None;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).Underline = value;
			}
		}
	}

	string IFont.FontName
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				// Null rather than an empty string marks no fonts or mixed names, so callers must
				// check for null before using the result.
				return null;
			}

			string result = this.GetFont(0).FontName;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).FontName)
				{
					return null;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).FontName = value;
			}
		}
	}

	FontVertialAlignmentType IFont.VerticalAlignment
	{
		get
		{
			int count = this.GetCount();
			if (count == 0)
			{
				// Baseline is returned for no fonts, for mixed values and when every font really
				// is baseline; the three cannot be told apart.
				return FontVertialAlignmentType.Baseline;
			}

			FontVertialAlignmentType result = this.GetFont(0).VerticalAlignment;
			for (int i = 1; i < count; i++)
			{
				if (result != this.GetFont(i).VerticalAlignment)
				{
					return FontVertialAlignmentType.Baseline;
				}
			}

			return result;
		}

		set
		{
			for (int i = 0, count = this.GetCount(); i < count; i++)
			{
				this.GetFont(i).VerticalAlignment = value;
			}
		}
	}

	bool IFont.IsAutoColor
	{
		get
		{
			// Always false, whatever the host's fonts hold; no setter is given.
			return false;
		}
	}

	public Font GenerateNativeFont()
	{
		// Throws on every call, so callers have to build a native font from single fonts got
		// through GetFont.
		throw new NotSupportedException();
	}

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}
}
