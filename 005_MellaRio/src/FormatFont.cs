/*
 * Treats every font in the enclosing format collection as one font. Each read returns a value only
 * when all fonts agree. If they differ, or there are no fonts, it returns a fixed fallback such as
 * false, None, an empty string, null or Baseline. Each write sets the value on every font in the
 * collection. The constructor finds the owning FormatCollection2 once and stores it. FontAt and
 * GetCount read from that collection, and every property goes through those two methods.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Most IFont members are explicit interface implementations, so callers reach them only through an
/// IFont reference.
/// </summary>
internal class FormatFont : MellaRio.Core.Spreadsheet.XlsObject, MellaRio.Core.IFont {
	#region Fields
	/// <summary>
	/// Set once in the constructor. Every read and write depends on it being non-null.
	/// </summary>
	private FormatCollection2 formats;
	#endregion

	#region Constructors
	internal FormatFont( CollectionOwner owner, object parent ) : base( owner, parent )
	{
		// This must run before any property is used. Without it, formats stays null and FontAt
		// throws NullReferenceException.
		this.SetParents();
	}
	#endregion

	#region Utilities
	private void SetParents()
	{
		// The as cast yields null if the parent that was found is not a FormatCollection2, and
		// that null is caught just below.
		this.formats = (this.FindParent( typeof( FormatCollection2 ) ) as FormatCollection2);
		if( this.formats == null )
		{
			// A FormatFont cannot be built without an enclosing collection.
			throw new System.ArgumentOutOfRangeException( RecordTableEnumerator.b( "", 0 ), RecordTableEnumerator.b( "", 0 ) );
		}
	}
	#endregion

	#region Methods
	public MellaRio.Core.IFont FontAt( int index )
	{
		// The index is passed straight to the collection, so the valid range is whatever that
		// collection accepts.
		return this.formats.anyk( index ).Font;
	}

	public int GetCount()
	{
		return this.formats.anyk();
	}

	public bool ReadMacOSOutlineFont()
	{
		// Example: fonts true, true, false stop at index 2 and return false, while true, true,
		// true returns true. A false result cannot tell "all false" apart from "mixed".
		int count = this.GetCount();
		if( count == 0 )
		{
			return false;
		}
		// The cast throws InvalidCastException if any font is an IFont that is not an XlsFont.
		bool result = ((MellaRio.Core.Spreadsheet.XlsFont)this.FontAt( 0 )).MacOSOutlineFont;
		for( int num = 1; num < count; num++ )
		{
			if( result != ((MellaRio.Core.Spreadsheet.XlsFont)this.FontAt( num )).MacOSOutlineFont )
			{
				return false;
			}
		}
		return result;
	}

	public void WriteMacOSOutlineFont( bool value )
	{
		// With zero fonts the loop does nothing.
		int count = this.GetCount();
		for( int num = 0; num < count; num++ )
		{
			((MellaRio.Core.Spreadsheet.XlsFont)this.FontAt( num )).MacOSOutlineFont = value;
		}
	}

	public bool ReadMacOSShadow()
	{
		int count = this.GetCount();
		if( count == 0 )
		{
			return false;
		}
		// Same agreement rule as the outline flag, with the same cast requirement.
		bool result = ((MellaRio.Core.Spreadsheet.XlsFont)this.FontAt( 0 )).MacOSShadow;
		for( int num = 1; num < count; num++ )
		{
			if( result != ((MellaRio.Core.Spreadsheet.XlsFont)this.FontAt( num )).MacOSShadow )
			{
				return false;
			}
		}
		return result;
	}

	public void WriteMacOSShadow( bool value )
	{
		int count = this.GetCount();
		for( int num = 0; num < count; num++ )
		{
			((MellaRio.Core.Spreadsheet.XlsFont)this.FontAt( num )).MacOSShadow = value;
		}
	}

	public System.Drawing.Font GenerateNativeFont()
	{
		// Always throws, so no native font can be produced from a group of fonts.
		throw new System.NotSupportedException();
	}

	/// <summary>
	/// Has no body, so each setter below writes to the fonts immediately.
	/// </summary>
	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}
	#endregion

	#region IFont
	bool MellaRio.Core.IFont.IsBold
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				return false;
			}
			// The first font is the reference value, and the loop stops at the first font that
			// disagrees.
			bool result = this.FontAt( 0 ).IsBold;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).IsBold )
				{
					return false;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).IsBold = value;
			}
		}
	}

	MellaRio.ExcelColors MellaRio.Core.IFont.KnownColor
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				// None is returned both for an empty collection and for mixed colors.
				return MellaRio.ExcelColors.None;
			}
			MellaRio.ExcelColors result = this.FontAt( 0 ).KnownColor;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).KnownColor )
				{
					return MellaRio.ExcelColors.None;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).KnownColor = value;
			}
		}
	}

	System.Drawing.Color MellaRio.Core.IFont.Color
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				// The same fallback color is returned for an empty collection and for mixed
				// colors.
				return DefaultColors.ezp;
			}
			System.Drawing.Color result = this.FontAt( 0 ).Color;
			for( int num = 1; num < count; num++ )
			{
				// System.Drawing.Color equality also compares whether the color is named, so a
				// named color and the same ARGB built by FromArgb count as different.
				if( result != this.FontAt( num ).Color )
				{
					return DefaultColors.ezp;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).Color = value;
			}
		}
	}

	bool MellaRio.Core.IFont.IsItalic
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				return false;
			}
			bool result = this.FontAt( 0 ).IsItalic;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).IsItalic )
				{
					return false;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).IsItalic = value;
			}
		}
	}

	double MellaRio.Core.IFont.Size
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				// An empty collection returns this literal, while mixed sizes return
				// double.MinValue below.
				return -2.147483648E+09;
			}
			double result = this.FontAt( 0 ).Size;
			for( int num = 1; num < count; num++ )
			{
				// Exact comparison, so 11.0 and 11.0000001 count as mixed.
				if( result != this.FontAt( num ).Size )
				{
					return double.MinValue;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).Size = value;
			}
		}
	}

	bool MellaRio.Core.IFont.IsStrikethrough
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				return false;
			}
			bool result = this.FontAt( 0 ).IsStrikethrough;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).IsStrikethrough )
				{
					return false;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).IsStrikethrough = value;
			}
		}
	}

	string MellaRio.Core.IFont.StrikethroughType
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				// An empty string is returned for an empty collection, for mixed values, and when
				// every font's value is itself empty.
				return "";
			}
			string result = this.FontAt( 0 ).StrikethroughType;
			for( int num = 1; num < count; num++ )
			{
				// String inequality is ordinal and case-sensitive, so values that differ only in
				// case count as mixed.
				if( result != this.FontAt( num ).StrikethroughType )
				{
					return "";
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).StrikethroughType = value;
			}
		}
	}

	bool MellaRio.Core.IFont.IsSubscript
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				return false;
			}
			bool result = this.FontAt( 0 ).IsSubscript;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).IsSubscript )
				{
					return false;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).IsSubscript = value;
			}
		}
	}

	bool MellaRio.Core.IFont.IsSuperscript
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				return false;
			}
			bool result = this.FontAt( 0 ).IsSuperscript;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).IsSuperscript )
				{
					return false;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).IsSuperscript = value;
			}
		}
	}

	MellaRio.FontUnderlineType MellaRio.Core.IFont.Underline
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				return MellaRio.FontUnderlineType.None;
			}
			MellaRio.FontUnderlineType result = this.FontAt( 0 ).Underline;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).Underline )
				{
					return MellaRio.FontUnderlineType.None;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).Underline = value;
			}
		}
	}

	string MellaRio.Core.IFont.FontName
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				// Null is returned both for an empty collection and for mixed names.
				return null;
			}
			string result = this.FontAt( 0 ).FontName;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).FontName )
				{
					return null;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).FontName = value;
			}
		}
	}

	MellaRio.FontVertialAlignmentType MellaRio.Core.IFont.VerticalAlignment
	{
		get
		{
			int count = this.GetCount();
			if( count == 0 )
			{
				// Baseline is also what an all-baseline set returns, so the result cannot separate
				// "all baseline" from "mixed".
				return MellaRio.FontVertialAlignmentType.Baseline;
			}
			MellaRio.FontVertialAlignmentType result = this.FontAt( 0 ).VerticalAlignment;
			for( int num = 1; num < count; num++ )
			{
				if( result != this.FontAt( num ).VerticalAlignment )
				{
					return MellaRio.FontVertialAlignmentType.Baseline;
				}
			}
			return result;
		}
		set
		{
			int count = this.GetCount();
			for( int num = 0; num < count; num++ )
			{
				this.FontAt( num ).VerticalAlignment = value;
			}
		}
	}

	bool MellaRio.Core.IFont.IsAutoColor
	{
		get
		{
			// Get-only and always false, so auto color is never reported through this type.
			return false;
		}
	}
	#endregion
}
