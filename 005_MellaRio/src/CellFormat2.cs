/*
 * Holds a set of cell, page and font settings for one workbook, most as plain fields behind paired
 * getter and setter methods. A few values are not stored here at all but are read from or written
 * to the workbook's sheets object. Auto-fit, culture and engine language go through a
 * FormatSettings2 instance, which reaches this object's palette through an adapter. Heights and
 * margins are stored in twips and converted to points, inches and centimetres on access. CopyFrom
 * clones most settings from another instance, Reset restores defaults or only the row and column
 * limits, and GetDecimalPlaces derives and caches decimal counts per number format.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal class CellFormat2
{
	/// <summary>
	/// Created on first use by GetDecimalPlaces; maps a format index to the decimal count found for
	/// it, so each format is parsed only once.
	/// </summary>
	internal Hashtable numberFormatCache;

	/// <summary>
	/// Copied by CopyFrom but not touched by Reset.
	/// </summary>
	internal short defaultWidth = 1200;

	/// <summary>
	/// Bit set; the bit with value 2 is read by both Wrapped and Justified, so the starting value 2
	/// makes both report true.
	/// </summary>
	internal byte flags = 2;

	internal bool isDirty;

	internal bool isReadOnly;

	/// <summary>
	/// Reset sets this to false; nothing else in this class changes it.
	/// </summary>
	internal bool isDefault;

	internal bool isRotated;

	internal bool isMirrored;

	internal bool isFlipped;

	private Workbook2 workbook;

	/// <summary>
	/// Created in the constructor and never replaced; Reset and CopyFrom update it in place.
	/// </summary>
	private FormatSettings2 formatSettings;

	private bool compact;

	/// <summary>
	/// Reset replaces this object, so formatSettings must be handed a new adapter each time;
	/// CopyFrom instead copies into the existing object.
	/// </summary>
	private ColorPalette palette;

	private bool autoFit;

	private bool hidden;

	private int precision = 100;

	private double tolerance = 0.001;

	private string password = "145621";

	private bool locked;

	private Justification alignment;

	private bool shrinkToFit;

	private int capacity = 500;

	private CalculationMode underlineStyle;

	private bool calculated;

	private bool gridlines = true;

	private bool autoSize = true;

	private short padding = 600;

	private bool bold = true;

	private bool italic = true;

	private DateMode locale;

	/// <summary>
	/// Starts as the platform default encoding; encodingOverridden stays true until SetEncoding is
	/// called.
	/// </summary>
	private Encoding encoding = System.Text.Encoding.Default;

	/// <summary>
	/// Cleared by SetEncoding and copied by CopyFrom; Reset leaves it unchanged.
	/// </summary>
	internal bool encodingOverridden = true;

	private bool printable = true;

	private string formula;

	private bool hasColor;

	private ushort colorIndex;

	private bool visible;

	private string label;

	private Hashtable fontAliases;

	private bool fontEmbedded;

	private bool underlined;

	private bool strikeout;

	private bool textWrapped = true;

	/// <summary>
	/// Row and column limits; the starting values equal those Reset sets for its first version case
	/// when limitsOnly is true.
	/// </summary>
	private int maxRows = 1048575;

	private int maxColumns = 16383;

	private bool flagged = true;

	private string fontName = "Arial";

	/// <summary>
	/// The lengths below are in twips, 20 per point and 1440 per inch; the int setters cast to
	/// ushort, so values above 65535 or below zero wrap.
	/// </summary>
	private ushort widthTwips = 200;

	private ushort bottomMarginTwips = 9225;

	private ushort leftMarginTwips = 14940;

	private ushort topMarginTwips = 120;

	private ushort heightTwips = 240;

	private bool shaded = true;

	private int rowCount = 0;

	/// <summary>
	/// Null until FontDescriptor() or SetFontDescriptor assigns it; PeekFontDescriptor reads it
	/// without creating one.
	/// </summary>
	private FontInfo fontDescriptor;

	private bool merged = true;

	private bool hyperlinked = true;

	[System.Runtime.CompilerServices.SpecialName]
	internal ColorPalette Palette()
	{
		return palette;
	}

	internal CellFormat2(Workbook2 workbook, DateMode dateMode)
	{
		// The palette must exist before formatSettings receives an adapter around it, and autoFit
		// (false at this point) is pushed to formatSettings so both start in step.
		this.workbook = workbook;
		palette = new ColorPalette();
		formatSettings = new FormatSettings2(dateMode);
		formatSettings.SetPalette(new PaletteAdapter(palette));
		formatSettings.SetAutoFit(autoFit);
		hasColor = false;
		colorIndex = 0;
		formula = null;
		new FontFactory(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool AutoFit()
	{
		return autoFit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAutoFit(bool value)
	{
		autoFit = value;
		formatSettings.SetAutoFit(value);
	}

	/// <summary>
	/// Read straight from the workbook's sheets object; nothing is stored here.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal Recalculation CalcMode()
	{
		return workbook.Sheets().RecalculationMode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Hidden()
	{
		return hidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHidden(bool value)
	{
		hidden = value;
	}

	/// <summary>
	/// Returns how many decimal digits a number format shows, or -1 when neither its format string
	/// nor its format type gives an answer. An index of -1 is treated as format 15. Results other
	/// than -1 are cached in numberFormatCache, so later calls for the same index skip the format
	/// lookup.
	/// </summary>
	internal int GetDecimalPlaces(int formatIndex)
	{
		if (numberFormatCache == null)
		{
			numberFormatCache = new Hashtable();
		}
		int decimals = -1;
		if (formatIndex == -1)
		{
			formatIndex = 15;
		}
		// A cached entry is a boxed int; a missing key yields null and falls through to the
		// lookup.
		if (numberFormatCache[formatIndex] != null)
		{
			decimals = (int)numberFormatCache[formatIndex];
			return decimals;
		}
		CellFormat5 format = workbook.Sheets().NumberFormats().GetFormat(formatIndex);
		string formatString = format.FormatString();
		// A non-empty format string takes precedence over the format type.
		if (formatString != null && formatString != "")
		{
			// Only the first section before any ';' is examined. Example: "#,##0.00;-#,##0.00"
			// gives "#,##0.00"; its last '.' is at index 5 and two '0' characters follow, so the
			// result is 2.
			string[] sections = formatString.Split(';');
			int position = sections[0].LastIndexOf('.');
			decimals = 0;
			// With no '.' the count stays 0, so a format such as "0" yields 0 and is cached.
			if (position != -1)
			{
				position++;
				// Counting stops at the first character that is neither '0' nor '#', or at the end
				// of the section.
				while (position < sections[0].Length && (sections[0][position] == '0' || sections[0][position] == '#'))
				{
					decimals++;
					position++;
				}
			}
			numberFormatCache[formatIndex] = decimals;
			return decimals;
		}
		// Null or empty format string: types 1, 3, 5 and 6 give 0, types 2, 4, 7 and 8 give 2, and
		// any other type leaves -1.
		switch (format.FormatType())
		{
		case 1:
		case 3:
		case 5:
		case 6:
			decimals = 0;
			break;
		case 2:
		case 4:
		case 7:
		case 8:
			decimals = 2;
			break;
		}
		// A -1 result is not cached, so an unresolved index is looked up again on every call.
		if (decimals != -1)
		{
			numberFormatCache[formatIndex] = decimals;
		}
		return decimals;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Wrapped()
	{
		return (flags & 2) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWrapped(bool value)
	{
		// Sets or clears only the bit with value 2 (253 is every bit except that one), leaving the
		// other bits of flags intact.
		if (value)
		{
			flags |= 2;
		}
		else
		{
			flags &= 253;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Locked()
	{
		return locked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocked(bool value)
	{
		locked = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Justified()
	{
		// Reads the same bit as Wrapped, and SetJustified goes through SetWrapped, so the two
		// report the same value.
		return (flags & 2) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetJustified(bool value)
	{
		SetWrapped(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Justification Alignment()
	{
		return alignment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAlignment(Justification value)
	{
		alignment = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ShrinkToFit()
	{
		return shrinkToFit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetShrinkToFit(bool value)
	{
		shrinkToFit = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Precision()
	{
		return precision;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPrecision(int value)
	{
		precision = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Tolerance()
	{
		return tolerance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTolerance(double value)
	{
		tolerance = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CalculationMode UnderlineStyle()
	{
		return underlineStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetUnderlineStyle(CalculationMode value)
	{
		underlineStyle = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Password()
	{
		return password;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPassword(string value)
	{
		password = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Capacity()
	{
		return capacity;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCapacity(int value)
	{
		capacity = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Calculated()
	{
		return calculated;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCalculated(bool value)
	{
		calculated = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Gridlines()
	{
		return gridlines;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetGridlines(bool value)
	{
		gridlines = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Padding()
	{
		return padding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPadding(int value)
	{
		// Narrows to short; values outside -32768..32767 wrap.
		padding = (short)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool AutoSize()
	{
		return autoSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAutoSize(bool value)
	{
		autoSize = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int PageCount()
	{
		// The page count lives on the sheets object; both accessors pass straight through.
		return workbook.Sheets().PageCount();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPageCount(int value)
	{
		workbook.Sheets().SetPageCount(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Bold()
	{
		return bold;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBold(bool value)
	{
		bold = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Italic()
	{
		return italic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItalic(bool value)
	{
		italic = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Compact()
	{
		return compact;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCompact(bool value)
	{
		compact = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DateMode Locale()
	{
		return locale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocale(DateMode value)
	{
		locale = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DateMode Language()
	{
		// Language and Locale read and write the same locale field; EngineLanguage is separate and
		// lives in formatSettings.
		return locale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLanguage(DateMode value)
	{
		locale = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FormatSettings2 LayoutEngine()
	{
		return formatSettings;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DateMode EngineLanguage()
	{
		return formatSettings.EngineLanguage();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEngineLanguage(DateMode value)
	{
		formatSettings.SetEngineLanguage(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CultureInfo Culture()
	{
		return formatSettings.Culture();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCulture(CultureInfo culture)
	{
		formatSettings.SetCulture(culture);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Encoding Encoding()
	{
		return encoding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEncoding(Encoding value)
	{
		// Any explicit assignment, even of the current encoding, clears encodingOverridden.
		encoding = value;
		encodingOverridden = false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Formula()
	{
		return formula;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFormula(string value)
	{
		formula = value;
		// Whenever sheets exist, their parsed formula is set to null along with the new text; the
		// null check lets this run before sheets exist.
		if (workbook.Sheets() != null)
		{
			workbook.Sheets().SetParsedFormula(null);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Printable()
	{
		return printable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPrintable(bool value)
	{
		printable = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		label = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Visible()
	{
		return visible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVisible(bool value)
	{
		visible = value;
		// Turning visible on also sets hasColor; turning it off leaves hasColor as it was.
		if (value)
		{
			SetHasColor(true);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasColor()
	{
		return hasColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHasColor(bool value)
	{
		hasColor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColorByName(string colorName)
	{
		// A null or empty name clears the colour (index 0, hasColor false); any other name is
		// mapped to an index by ColorConverter and marks the colour as set.
		if (colorName != null && !(colorName == ""))
		{
			colorIndex = (ushort)ColorConverter.GetColorIndex(colorName);
			hasColor = true;
		}
		else
		{
			colorIndex = 0;
			hasColor = false;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort ColorIndex()
	{
		return colorIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColorIndex(ushort value)
	{
		colorIndex = value;
		// Marks the colour as set even for index 0, unlike SetColorByName with an empty name.
		SetHasColor(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsProtected()
	{
		return workbook.Sheets().IsProtected();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Hashtable FontAliases()
	{
		// Built on first read with two entries that map to "Times New Roman"; after
		// SetFontAliases(null) the next read rebuilds these defaults.
		if (fontAliases == null)
		{
			fontAliases = new Hashtable();
			fontAliases.Add("CG Times (W1)", "Times New Roman");
			fontAliases.Add("CG Times", "Times New Roman");
		}
		return fontAliases;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontAliases(Hashtable aliases)
	{
		fontAliases = aliases;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool FontEmbedded()
	{
		return fontEmbedded;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontEmbedded(bool value)
	{
		fontEmbedded = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Underlined()
	{
		return underlined;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetUnderlined(bool value)
	{
		underlined = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Strikeout()
	{
		return strikeout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStrikeout(bool value)
	{
		strikeout = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool TextWrapped()
	{
		return textWrapped;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTextWrapped(bool value)
	{
		textWrapped = value;
	}

	/// <summary>
	/// Copies most settings from source. Fields not assigned here, including label, password,
	/// gridlines, autoSize, fontName, widthTwips, rowCount, merged and fontDescriptor, keep this
	/// instance's values.
	/// </summary>
	internal void CopyFrom(CellFormat2 source)
	{
		textWrapped = source.textWrapped;
		padding = source.padding;
		heightTwips = source.heightTwips;
		topMarginTwips = source.topMarginTwips;
		leftMarginTwips = source.leftMarginTwips;
		bottomMarginTwips = source.bottomMarginTwips;
		underlined = source.underlined;
		fontEmbedded = source.fontEmbedded;
		bold = source.bold;
		italic = source.italic;
		compact = source.compact;
		// Copies into the existing palette rather than sharing source's, so the adapter that
		// formatSettings holds still refers to this instance's palette.
		palette.CopyFrom(source.palette);
		defaultWidth = source.defaultWidth;
		flagged = source.flagged;
		printable = source.printable;
		hasColor = source.hasColor;
		colorIndex = source.colorIndex;
		// Runs after hasColor is copied, so a visible source forces hasColor to true here.
		SetVisible(source.Visible());
		formula = source.formula;
		autoFit = source.autoFit;
		hidden = source.hidden;
		alignment = source.alignment;
		flags = source.flags;
		shrinkToFit = source.shrinkToFit;
		tolerance = source.tolerance;
		precision = source.precision;
		underlineStyle = source.underlineStyle;
		// Copies source's formatSettings state into this instance's own object rather than sharing
		// it.
		formatSettings.CopyFrom(source.formatSettings);
		locale = source.locale;
		encoding = source.encoding;
		encodingOverridden = source.encodingOverridden;
		maxRows = source.maxRows;
		maxColumns = source.maxColumns;
	}

	/// <summary>
	/// Copies only the row and column limits, unlike CopyFrom.
	/// </summary>
	internal void CopyDimensions(CellFormat2 source)
	{
		maxRows = source.maxRows;
		maxColumns = source.maxColumns;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int MaxRows()
	{
		return maxRows;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int MaxColumns()
	{
		return maxColumns;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetMaxColumns(int value)
	{
		maxColumns = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Flagged()
	{
		return flagged;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlagged(bool value)
	{
		flagged = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string FontName()
	{
		return fontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontName(string value)
	{
		fontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort WidthTwips()
	{
		return widthTwips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Width()
	{
		// Twips to points; the initial 200 twips gives 10.
		return widthTwips / 20f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetWidth(double value)
	{
		// Points to twips, with +0.5 so the cast rounds to nearest for positive input: 12.3 gives
		// 246.5, stored as 246.
		widthTwips = (ushort)(value * 20.0 + 0.5);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int HeightTwips()
	{
		return heightTwips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeightTwips(int value)
	{
		heightTwips = (ushort)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double Height()
	{
		return HeightTwips() / 20.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeight(double value)
	{
		SetHeightTwips((int)(value * 20.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double HeightInches()
	{
		// 1440 twips per inch; the initial 240 twips gives about 0.1667 inches.
		return HeightTwips() / 1440f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeightInches(double value)
	{
		// 20 × 72 = 1440 twips per inch; 0.5 inch gives 720.5, stored as 720.
		SetHeightTwips((int)(value * 20.0 * 72.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double HeightCm()
	{
		return HeightInches() * 2.54;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetHeightCm(double value)
	{
		// Converts to inches and reuses that rounding; 2.54 cm becomes 1 inch, stored as 1440
		// twips.
		SetHeightInches(value / 2.54);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int TopMarginTwips()
	{
		return topMarginTwips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopMarginTwips(int value)
	{
		topMarginTwips = (ushort)value;
	}

	/// <summary>
	/// The top, left and bottom margins use the same twips conversions and rounding as the height
	/// accessors.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal double TopMargin()
	{
		return TopMarginTwips() / 20.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopMargin(double value)
	{
		SetTopMarginTwips((int)(value * 20.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double TopMarginInches()
	{
		return TopMarginTwips() / 1440f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopMarginInches(double value)
	{
		SetTopMarginTwips((int)(value * 20.0 * 72.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double TopMarginCm()
	{
		return TopMarginInches() * 2.54;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTopMarginCm(double value)
	{
		SetTopMarginInches(value / 2.54);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int LeftMarginTwips()
	{
		return leftMarginTwips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftMarginTwips(int value)
	{
		leftMarginTwips = (ushort)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double LeftMargin()
	{
		return LeftMarginTwips() / 20.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftMargin(double value)
	{
		SetLeftMarginTwips((int)(value * 20.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double LeftMarginInches()
	{
		return LeftMarginTwips() / 1440f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftMarginInches(double value)
	{
		SetLeftMarginTwips((int)(value * 20.0 * 72.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double LeftMarginCm()
	{
		return LeftMarginInches() * 2.54;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeftMarginCm(double value)
	{
		SetLeftMarginInches(value / 2.54);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int BottomMarginTwips()
	{
		return bottomMarginTwips;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomMarginTwips(int value)
	{
		bottomMarginTwips = (ushort)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double BottomMargin()
	{
		return BottomMarginTwips() / 20.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomMargin(double value)
	{
		SetBottomMarginTwips((int)(value * 20.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double BottomMarginInches()
	{
		return BottomMarginTwips() / 1440f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomMarginInches(double value)
	{
		SetBottomMarginTwips((int)(value * 20.0 * 72.0 + 0.5));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double BottomMarginCm()
	{
		return BottomMarginInches() * 2.54;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBottomMarginCm(double value)
	{
		SetBottomMarginInches(value / 2.54);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Shaded()
	{
		return shaded;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetShaded(bool value)
	{
		shaded = value;
	}

	/// <summary>
	/// With limitsOnly, only maxRows and maxColumns change, and a version matching neither case
	/// leaves them as they were. Otherwise it restores defaults for font, size, colour, alignment
	/// and calculation fields but leaves the row and column limits, encoding, label, gridlines and
	/// printable untouched.
	/// </summary>
	internal void Reset(AccessMode2 accessMode, CalcMode version, bool limitsOnly)
	{
		if (limitsOnly)
		{
			switch (version)
			{
			case global::CalcMode.Excel2007:
				maxColumns = 16383;
				maxRows = 1048575;
				break;
			case global::CalcMode.Excel97:
				maxColumns = 255;
				maxRows = 65535;
				break;
			}
			return;
		}
		autoSize = true;
		padding = 600;
		underlined = false;
		fontEmbedded = false;
		bold = true;
		italic = true;
		compact = false;
		bottomMarginTwips = 9225;
		leftMarginTwips = 14940;
		topMarginTwips = 120;
		heightTwips = 240;
		// A new palette needs a new adapter handed to formatSettings, or formatSettings would keep
		// using the discarded palette.
		palette = new ColorPalette();
		formatSettings.SetPalette(new PaletteAdapter(palette));
		isDefault = false;
		hasColor = false;
		colorIndex = 0;
		// Runs after hasColor is set to false; passing false leaves hasColor false.
		SetVisible(false);
		autoFit = false;
		hidden = false;
		alignment = Justification.Default;
		flags = 2;
		shrinkToFit = false;
		tolerance = 0.001;
		precision = 100;
		underlineStyle = CalculationMode.Default;
		// Only the four OpenXml access modes clear the culture and reset the language; other modes
		// keep them.
		switch (accessMode)
		{
		case AccessMode2.OpenXml:
		case AccessMode2.OpenXmlMacro:
		case AccessMode2.OpenXmlTemplate:
		case AccessMode2.OpenXmlMacroTemplate:
			LayoutEngine().SetCulture(null);
			SetLanguage(DateMode.Default);
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int RowCount()
	{
		return rowCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRowCount(int value)
	{
		rowCount = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Merged()
	{
		return merged;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMerged(bool value)
	{
		merged = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Hyperlinked()
	{
		return hyperlinked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHyperlinked(bool value)
	{
		hyperlinked = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontInfo FontDescriptor()
	{
		// Created lazily, so DefaultFontName and SetDefaultFontName also create it on first use.
		if (fontDescriptor == null)
		{
			fontDescriptor = new FontInfo(true);
		}
		return fontDescriptor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFontDescriptor(FontInfo value)
	{
		fontDescriptor = value;
	}

	internal FontInfo PeekFontDescriptor()
	{
		// Returns the field without creating it, so the result can be null.
		return fontDescriptor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string DefaultFontName()
	{
		// Reads the descriptor's name, which is separate from the fontName field (initially
		// "Arial") returned by FontName().
		return FontDescriptor().FontName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDefaultFontName(string value)
	{
		FontDescriptor().FontName = value;
	}
}
