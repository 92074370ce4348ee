/*
 * Holds the formatting state of one cell or one row: alignment, rotation, font flags, display text
 * and indent, borders, line style and formula text. Read accessors fall back to the row's format
 * when a cell has not set a value of its own. Row-owned instances push font-flag, container and
 * display-text changes down to the cells of that row. Two bits of `flags` and the
 * `HasPendingChange` field record which values were set locally. Formula text is kept both as a
 * string and as serialized bytes, and is converted between them by a FormulaParser built from the
 * context.
 */
using System;
using System.Collections;

internal class CellFormat3 : BorderRenderer
{
	private object owner;
	/// <summary>
	/// Bit 1 means display text, indent or auto-size was set locally. Bit 2 means borders were set
	/// locally. The getters for those values fall back to the row's format while their bit is
	/// clear.
	/// </summary>
	private byte flags;
	internal byte[] AuxiliaryData;
	private bool isDirty;
	private int rotation;
	private ArrayList entries;
	private string text;
	internal byte[] SerializedData;
	private AlignmentMode2 style;
	private bool isBold;
	private bool isItalic;
	private bool isStrikethrough;
	private bool isShrinkToFit;
	private bool isLocked;
	private bool isHidden;
	private string displayText;
	private int indent;
	private BorderSet borders;
	/// <summary>
	/// Marks font flags as set locally. The Resolve* getters defer to the row's format while this
	/// is false, and row propagation skips cells where it is true.
	/// </summary>
	internal bool HasPendingChange;
	private bool usesDefaultValue = true;
	private AlignMode2 horizontalAlignment = AlignMode2.General;
	private AlignMode2 verticalAlignment = AlignMode2.General;
	private bool autoSized = true;
	private BorderLineStyle lineStyle = BorderLineStyle.Default;
	/// <summary>
	/// Stays true until SetLineStyle or SetLineStyleDirect runs. While it is true,
	/// EffectiveLineStyle may report Hair instead of the stored style.
	/// </summary>
	internal bool isLineStyleDefault = true;


	internal CellFormat3(object owner, WorkbookContext4 context) : base(context)
	{
		this.owner = owner;
		if ((context != null) && (context.pri() != null))
		{
			plc = context.pri().pln();
		}
		// When both checks pass on the context's pra() value, the line style starts as None
		// instead of Default.
		if (FeatureChecks.ajsx(context.pra()) && FeatureChecks.ajsz(context.pra()))
		{
			lineStyle = BorderLineStyle.None;
		}
		// ExpressionNode owners are initialised with ErrorKind.Expression. Every other owner is
		// initialised with ErrorKind.Value.
		if (owner is ExpressionNode)
		{
			plj(ErrorKind.Expression);
			return;
		}
		plj(ErrorKind.Value);
	}


	public bool UsesDefaultValue
	{
		get { return usesDefaultValue; }
		set { usesDefaultValue = value; }
	}


	public bool IsDirty
	{
		get { return isDirty; }
		set { isDirty = value; }
	}


	public AlignMode2 HorizontalAlignment
	{
		get { return horizontalAlignment; }
		// Any value outside the five listed cases is silently ignored and the field keeps its old
		// value. SetHorizontalAlignment below skips this filter.
		set
		{
			switch (value)
			{
				case AlignMode2.General:
				case AlignMode2.Center:
				case AlignMode2.Justify:
				case AlignMode2.CenterAcross:
				case AlignMode2.Distributed:
					horizontalAlignment = value;
					break;
			}
		}
	}


	internal void SetHorizontalAlignment(AlignMode2 value)
	{
		horizontalAlignment = value;
	}


	public AlignMode2 VerticalAlignment
	{
		get { return verticalAlignment; }
		// Only None, General, Center, Justify and Bottom are stored; other values leave the field
		// unchanged. SetVerticalAlignment skips the filter.
		set
		{
			switch (value)
			{
				case AlignMode2.None:
				case AlignMode2.General:
				case AlignMode2.Center:
				case AlignMode2.Justify:
				case AlignMode2.Bottom:
					verticalAlignment = value;
					break;
			}
		}
	}


	internal void SetVerticalAlignment(AlignMode2 value)
	{
		verticalAlignment = value;
	}


	public int Rotation
	{
		get { return rotation; }
		set { SetRotation(value); }
	}


	public int CurrentRotation
	{
		get { return rotation; }
	}


	/// <summary>
	/// Accepts -90 through 90 inclusive, or exactly 255. For example, 45 and 255 are stored, while
	/// 91 or -91 throws ArgumentException. AssignRotation writes the value without this check.
	/// </summary>
	public void SetRotation(int value)
	{
		if ((value >= -90 && value <= 90) || value == 255)
		{
			rotation = value;
			return;
		}
		throw new ArgumentException();
	}


	internal void AssignRotation(int value)
	{
		rotation = value;
	}


	internal ArrayList Entries
	{
		get { return entries; }
		set { entries = value; }
	}


	internal void ClearEntries()
	{
		entries = null;
	}


	/// <summary>
	/// Searches linearly for an entry whose ajql() equals first and ajqk() equals second, so a
	/// given pair is never added twice. The list is created on first use. A new entry is appended
	/// using ply().pqv().
	/// </summary>
	internal FormatEntry FindOrAddEntry(int first, int second)
	{
		if (entries == null)
		{
			entries = new ArrayList();
		}
		for (int i = 0; i < entries.Count; i++)
		{
			FormatEntry entry = (FormatEntry) entries[i];
			if (entry.ajqk() == second && entry.ajql() == first)
			{
				return entry;
			}
		}
		FormatEntry added = new FormatEntry(first, second, ply().pqv(), true);
		entries.Add(added);
		return added;
	}


	public string ComputedText
	{
		get
		{
			// When serialized bytes exist, each read re-parses them and overwrites the cached
			// text. Without bytes, the last text assigned is returned unchanged.
			if (SerializedData != null)
			{
				WorkbookContext4 context = ply();
				FormulaParser parser = FormulaParserFactory.amly(context.pqv(), context.pqu());
				parser.__n5feceb66ffc86f38d952786c(SerializedData);
				text = parser.__n7902699be42c8a8e46fbbb45();
			}
			return text;
		}
	}


	public string Text
	{
		// Marks the value as no longer default and discards the entries list. isDirty is raised
		// only for null; a non-null value does not clear it.
		set
		{
			text = value;
			usesDefaultValue = false;
			if (value == null)
			{
				isDirty = true;
			}
			entries = null;
		}
	}


	internal string CachedText()
	{
		return text;
	}


	internal void SetCachedText(string value)
	{
		text = value;
	}


	public string ExportedText
	{
		get
		{
			// With no serialized bytes there is nothing to export, so the result is null.
			// Otherwise the bytes are loaded, the Compact option is applied, and the parser's
			// string result is returned.
			if (SerializedData == null)
			{
				return null;
			}
			WorkbookContext4 context = ply();
			FormulaParser parser = FormulaParserFactory.amly(context.pqv(), context.pqu());
			parser.__n5feceb66ffc86f38d952786c(SerializedData);
			parser.__n5feceb66ffc86f38d952786c(SerializeOption.Compact);
			return parser.__ne7f6c011776e8db7cd330b54();
		}
	}


	public string ImportText
	{
		// Parses the string once and stores both the serialized bytes and the parser's text,
		// keeping the two representations in step.
		set
		{
			WorkbookContext4 context = ply();
			FormulaParser parser = FormulaParserFactory.amly(context.pqv(), context.pqu(), value);
			SerializedData = parser.__n4b227777d4dd1fc61c6f884f();
			text = parser.__n7902699be42c8a8e46fbbb45();
		}
	}


	/// <summary>
	/// Refreshes only the bytes. The cached text stays stale until ComputedText re-parses the
	/// bytes.
	/// </summary>
	internal void ImportTextOnly(string value)
	{
		WorkbookContext4 context = ply();
		FormulaParser parser = FormulaParserFactory.amly(context.pqv(), context.pqu(), value);
		SerializedData = parser.__n4b227777d4dd1fc61c6f884f();
	}


	public AlignmentMode2 Style
	{
		get { return style; }
		set { style = value; }
	}


	internal void SetStyle(AlignmentMode2 value)
	{
		style = value;
	}


	internal bool ShouldInherit
	{
		get
		{
			// Returns false only when pmb().aohr() is false and pmd().muh() is Thin; every other
			// combination inherits.
			if (!pmb().aohr() && pmd().muh() == BorderStyle3.Thin)
			{
				return false;
			}
			return true;
		}
	}


	internal CellStyle Parent()
	{
		return pmf();
	}


	internal CellKind OwnerKind
	{
		// Cells and rows report their own kind; any other owner yields None. ApplyItalic,
		// ApplyStrikethrough and SetLineStyle use this kind to decide whether a value is accepted.
		get
		{
			if (owner is CellRenderer)
			{
				return ((CellRenderer) owner).yrl();
			}
			if (owner is RowInfo)
			{
				return ((RowInfo) owner).arkc();
			}
			return CellKind.None;
		}
	}


	public FormatContainer Container
	{
		get { return pld; }
		set { AttachContainer(value); }
	}


	public FormatContainer ContainerValue
	{
		get { return pld; }
	}


	/// <summary>
	/// For a row owner, cascades the container to each cell whose ysg() is non-null before storing
	/// it here. Unlike font propagation, cells with their own pending changes are not skipped.
	/// </summary>
	public void AttachContainer(FormatContainer container)
	{
		RowInfo row = owner as RowInfo;
		if (row != null && row.arir() != null)
		{
			for (int i = 0; i < row.arin().ilr(); i++)
			{
				CellRenderer cell = row.arin().iln(i);
				if (cell.ysg() != null)
				{
					cell.ysf().AttachContainer(container);
				}
			}
		}
		pld = container;
	}


	public bool IsBold
	{
		get { return isBold; }
		set { ApplyBold(value); }
	}


	public bool ResolveBold
	{
		get
		{
			// A cell without local font changes reports its row's resolved value. For example,
			// when the cell's bold is false and unmarked and the row's format was set bold, this
			// returns true.
			if (!HasPendingChange)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					RowInfo row = cell.yrk();
					if (row.arka() != null && row.arjz().HasPendingChange)
					{
						return row.arjz().ResolveBold;
					}
				}
			}
			return isBold;
		}
	}


	public void ApplyBold(bool value)
	{
		// Propagation runs before the equality check, so even an unchanged value is pushed to
		// unmarked cells. This instance is marked as pending only when its own value actually
		// changes.
		PropagateToCells(0, value);
		if (isBold == value)
		{
			return;
		}
		isBold = value;
		HasPendingChange = true;
	}


	internal void ApplyFontFlag(FontFlag flag, bool value)
	{
		// Only a true value marks the format as pending; false clears the flag silently. Hidden is
		// not handled here, and other flags fall through without effect.
		if (value)
		{
			HasPendingChange = true;
		}
		switch (flag)
		{
			case FontFlag.Bold:
				isBold = value;
				break;
			case FontFlag.Italic:
				isItalic = value;
				break;
			case FontFlag.ShrinkToFit:
				isShrinkToFit = value;
				break;
			case FontFlag.Strikethrough:
				isStrikethrough = value;
				break;
			case FontFlag.Locked:
				isLocked = value;
				break;
		}
	}


	/// <summary>
	/// Kind codes are 0 for bold, 1 for italic, 2 for shrink-to-fit, 3 for strikethrough, 4 for
	/// locked and 5 for hidden. Cells whose ysg() format is null or already has a pending change
	/// keep their own value.
	/// </summary>
	private void PropagateToCells(byte kind, bool value)
	{
		RowInfo row = owner as RowInfo;
		if (row == null || row.arir() == null)
		{
			return;
		}
		int count = row.arir().ilo();
		for (int i = 0; i < count; i++)
		{
			CellRenderer cell = row.arir().ilm(i);
			if (cell.ysg() == null || cell.ysg().HasPendingChange)
			{
				continue;
			}
			switch (kind)
			{
				case 0:
					cell.ysf().ApplyBold(value);
					break;
				case 1:
					cell.ysf().ApplyItalic(value);
					break;
				case 2:
					cell.ysf().IsShrinkToFit = value;
					break;
				case 3:
					cell.ysf().ApplyStrikethrough(value);
					break;
				case 4:
					cell.ysf().IsLocked = value;
					break;
				case 5:
					cell.ysf().IsHidden = value;
					break;
			}
		}
	}


	public bool IsItalic
	{
		get { return isItalic; }
		set { ApplyItalic(value); }
	}


	public bool ResolveItalic
	{
		get
		{
			if (!HasPendingChange)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					RowInfo row = cell.yrk();
					if (row.arka() != null && row.arjz().HasPendingChange)
					{
						return row.arjz().ResolveItalic;
					}
				}
			}
			return isItalic;
		}
	}


	public void ApplyItalic(bool value)
	{
		PropagateToCells(1, value);
		if (isItalic == value)
		{
			return;
		}
		// The new value has already reached the cells, but this format stores it only for the
		// listed owner kinds. For any other kind the call changes nothing here.
		switch (OwnerKind)
		{
			case CellKind.Header:
			case CellKind.Footer:
			case CellKind.Comment:
			case CellKind.TextBox:
			case CellKind.Shape:
			case CellKind.Button:
			case CellKind.Label:
			case CellKind.Note:
				isItalic = value;
				HasPendingChange = true;
				break;
		}
	}


	public bool IsStrikethrough
	{
		get { return isStrikethrough; }
		set { ApplyStrikethrough(value); }
	}


	public bool ResolveStrikethrough
	{
		get
		{
			if (!HasPendingChange)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					RowInfo row = cell.yrk();
					if (row.arka() != null && row.arjz().HasPendingChange)
					{
						return row.arjz().ResolveStrikethrough;
					}
				}
			}
			return isStrikethrough;
		}
	}


	public void ApplyStrikethrough(bool value)
	{
		PropagateToCells(3, value);
		if (isStrikethrough == value)
		{
			return;
		}
		// Strikethrough is stored only for RichText and FormattedText owners; other kinds leave
		// the field as it was.
		switch (OwnerKind)
		{
			case CellKind.RichText:
			case CellKind.FormattedText:
				isStrikethrough = value;
				HasPendingChange = true;
				break;
		}
	}


	public bool ResolveShrinkToFit
	{
		get
		{
			if (!HasPendingChange)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					RowInfo row = cell.yrk();
					if (row.arka() != null && row.arjz().HasPendingChange)
					{
						return row.arjz().ResolveShrinkToFit;
					}
				}
			}
			return isShrinkToFit;
		}
	}


	public bool IsShrinkToFit
	{
		get { return isShrinkToFit; }
		set
		{
			PropagateToCells(2, value);
			if (isShrinkToFit == value)
			{
				return;
			}
			isShrinkToFit = value;
			HasPendingChange = true;
		}
	}


	public void SetShrinkToFit(bool value)
	{
		IsShrinkToFit = value;
	}


	public bool IsLocked
	{
		get { return isLocked; }
		// Unlike bold or shrink-to-fit, this marks the format pending even when the value is
		// unchanged.
		set
		{
			PropagateToCells(4, value);
			isLocked = value;
			HasPendingChange = true;
		}
	}


	public void SetLocked(bool value)
	{
		IsLocked = value;
	}


	public bool ResolveLocked
	{
		get
		{
			if (!HasPendingChange)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					RowInfo row = cell.yrk();
					if (row.arka() != null && row.arjz().HasPendingChange)
					{
						return row.arjz().ResolveLocked;
					}
				}
			}
			return isLocked;
		}
	}


	public bool ResolveHidden
	{
		get
		{
			if (!HasPendingChange)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					RowInfo row = cell.yrk();
					if (row.arka() != null && row.arjz().HasPendingChange)
					{
						// Reads the row's raw IsHidden value rather than a resolved one.
						return row.arjz().IsHidden;
					}
				}
			}
			return isHidden;
		}
	}


	public void SetHidden(bool value)
	{
		IsHidden = value;
	}


	public bool IsHidden
	{
		get { return isHidden; }
		set
		{
			PropagateToCells(5, value);
			isHidden = value;
			HasPendingChange = true;
		}
	}


	internal void SetHiddenRaw(bool value)
	{
		isHidden = value;
	}


	public string DisplayText
	{
		get
		{
			// Falls back on bit 1 of `flags`, not on HasPendingChange. Display text therefore
			// inherits independently of the font flags.
			if (!HasChangeFlag)
			{
				CellRenderer cell = owner as CellRenderer;
				if (cell != null)
				{
					CellFormat3 rowFormat = cell.yrk().arka();
					if (rowFormat != null && rowFormat.HasChangeFlag)
					{
						return rowFormat.displayText;
					}
				}
			}
			return displayText;
		}
		set
		{
			// Setting display text resets indent to 0 and turns auto-size off. For a row, it is
			// also copied to every cell with a non-null ysg(), overwriting any text those cells
			// set themselves.
			flags |= 1;
			displayText = value;
			indent = 0;
			autoSized = false;
			RowInfo row = owner as RowInfo;
			if (row != null && row.arir() != null)
			{
				for (int i = 0; i < row.arin().ilr(); i++)
				{
					CellRenderer cell = row.arin().iln(i);
					if (cell.ysg() != null)
					{
						cell.ysf().DisplayText = value;
					}
				}
			}
		}
	}


	internal string CachedDisplayText()
	{
		return displayText;
	}


	/// <summary>
	/// Has the same effect on fields and flags as the DisplayText setter, but does not cascade to
	/// cells.
	/// </summary>
	internal void SetCachedDisplayText(string value)
	{
		displayText = value;
		indent = 0;
		autoSized = false;
		flags |= 1;
	}


	public int Indent
	{
		get
		{
			if (!HasChangeFlag)
			{
				CellRenderer cell = owner as CellRenderer;
				if (cell != null)
				{
					CellFormat3 rowFormat = cell.yrk().arka();
					if (rowFormat != null && rowFormat.HasChangeFlag)
					{
						// Indents outside 0..58 read as 0. For example, a stored 60 or -1 reads as
						// 0, while 12 reads as 12.
						if (rowFormat.indent < 0 || rowFormat.indent >= 59)
						{
							return 0;
						}
						return rowFormat.indent;
					}
				}
			}
			if (indent < 0 || indent >= 59)
			{
				return 0;
			}
			return indent;
		}
		set
		{
			// An in-range indent clears display text, so the two cannot both be set. An
			// out-of-range value is stored raw without clearing anything.
			if (value >= 0 && value < 59)
			{
				displayText = null;
			}
			indent = value;
			autoSized = false;
			flags |= 1;
		}
	}


	internal int CachedIndent()
	{
		return indent;
	}


	internal void SetCachedIndent(int value)
	{
		indent = value;
	}


	public bool ResolveAutoSized
	{
		get
		{
			if (!HasChangeFlag)
			{
				CellRenderer cell = owner as CellRenderer;
				if (cell != null)
				{
					CellFormat3 rowFormat = cell.yrk().arka();
					if (rowFormat != null && rowFormat.HasChangeFlag)
					{
						return rowFormat.autoSized;
					}
				}
			}
			return autoSized;
		}
	}


	public bool IsAutoSized
	{
		set
		{
			autoSized = value;
			flags |= 1;
		}
	}


	internal void SetAutoSized(bool value)
	{
		autoSized = value;
		flags |= 1;
	}


	internal bool CachedAutoSized()
	{
		return autoSized;
	}


	internal bool HasChangeFlag
	{
		get { return (flags & 1) != 0; }
	}


	internal void SetChangeFlag(bool value)
	{
		if (value)
		{
			flags |= 1;
			return;
		}
		// Masking with 254 clears bit 1 and keeps the borders bit.
		flags &= 254;
	}


	public override CellStyle BuildRecords
	{
		get
		{
			WorkbookContext4 context = ply();
			// Runs only when no style is cached and pmg() is -1. A cell then prefers a style built
			// from its row's format. Failing that, it copies the row's indent and display text if
			// the row has set them and the cell has not.
			if (pla == null && pmg() == -1)
			{
				CellRenderer cell = owner as CellRenderer;
				if (cell != null)
				{
					CellFormat3 rowFormat = cell.yrk().arka();
					if (rowFormat != null)
					{
						if (rowFormat.pla != null || rowFormat.pmg() != -1)
						{
							pla = new CellStyle(context.pqv(), null, true);
							CellStyle rowStyle = rowFormat.__n4a44dc15364204a80fe80e90();
							pla.CopyFrom(rowStyle);
							if (pln())
							{
								pla.SetTag(new CellRecord3(ply(), rowStyle.GetRowHeightTwips(), true));
							}
							return pla;
						}
						if (rowFormat.HasChangeFlag && !HasChangeFlag)
						{
							indent = rowFormat.indent;
							displayText = rowFormat.displayText;
							SetChangeFlag(true);
						}
					}
				}
			}
			if (pla != null)
			{
				return pla;
			}
			// When nothing was inherited, the style is built fresh with a row height of 10. Its
			// source is the context's base style when plb is -1; otherwise it is the style at
			// index plb, with fill enabled and a copy of the matching record attached.
			pla = new CellStyle(context.pqv(), null, true);
			pla.SetRowHeightTwips(10);
			CellStyle baseStyle;
			if (plb == -1)
			{
				baseStyle = context.pri().__n4a44dc15364204a80fe80e90();
				pla.CopyFrom(baseStyle);
				if (pln())
				{
					pla.SetTag(new CellRecord3(ply(), 10, true));
				}
				return pla;
			}
			baseStyle = ply().pqv().rbr(plb);
			pla.CopyFrom(baseStyle);
			pla.Fill.fni(true);
			CellRecord3 record = ply().pqr(plb);
			if (record != null)
			{
				CellRecord3 copy = new CellRecord3(record.ablw, 0, false);
				copy.ablx(record);
				pla.SetTag(copy);
			}
			return pla;
		}
	}


	public BorderSet Borders
	{
		get
		{
			// Falls back to the row's borders while bit 2 is clear. Setting borders raises that
			// bit.
			if (!HasBorders)
			{
				CellRenderer cell = Owner as CellRenderer;
				if (cell != null)
				{
					CellFormat3 rowFormat = cell.yrk().arka();
					if (rowFormat != null && rowFormat.HasBorders)
					{
						return rowFormat.borders;
					}
				}
			}
			return borders;
		}
		set
		{
			borders = value;
			flags |= 2;
		}
	}


	internal void SetBorders(BorderSet value)
	{
		borders = value;
		flags |= 2;
	}


	internal BorderSet CachedBorders()
	{
		return borders;
	}


	internal bool HasBorders
	{
		get { return (flags & 2) != 0; }
	}


	/// <summary>
	/// Copies every formatting field. The owner, entries, SerializedData and AuxiliaryData stay as
	/// they were on this instance.
	/// </summary>
	internal void CopyFrom(CellFormat3 other)
	{
		plj((BorderRenderer) other);
		flags = other.flags;
		borders = other.borders;
		rotation = other.rotation;
		horizontalAlignment = other.horizontalAlignment;
		verticalAlignment = other.verticalAlignment;
		style = other.style;
		text = other.text;
		isShrinkToFit = other.isShrinkToFit;
		isItalic = other.isItalic;
		isBold = other.isBold;
		isHidden = other.isHidden;
		isStrikethrough = other.isStrikethrough;
		isLocked = other.isLocked;
		HasPendingChange = other.HasPendingChange;
		lineStyle = other.lineStyle;
		isLineStyleDefault = other.isLineStyleDefault;
		displayText = other.displayText;
		indent = other.indent;
		autoSized = other.autoSized;
		usesDefaultValue = other.usesDefaultValue;
		isDirty = other.isDirty;
	}


	/// <summary>
	/// Compares the same fields that CopyFrom copies, so a format just copied from another compares
	/// equal to it.
	/// </summary>
	internal bool IsSameFormat(CellFormat3 other)
	{
		if (flags != other.flags) return false;
		if (borders != other.borders) return false;
		if (rotation != other.rotation) return false;
		if (horizontalAlignment != other.horizontalAlignment) return false;
		if (verticalAlignment != other.verticalAlignment) return false;
		if (style != other.style) return false;
		if (text != other.text) return false;
		if (isShrinkToFit != other.isShrinkToFit) return false;
		if (isItalic != other.isItalic) return false;
		if (isBold != other.isBold) return false;
		if (isHidden != other.isHidden) return false;
		if (isStrikethrough != other.isStrikethrough) return false;
		if (isLocked != other.isLocked) return false;
		if (lineStyle != other.lineStyle) return false;
		if (isLineStyleDefault != other.isLineStyleDefault) return false;
		if (displayText != other.displayText) return false;
		if (indent != other.indent) return false;
		if (autoSized != other.autoSized) return false;
		if (usesDefaultValue != other.usesDefaultValue) return false;
		return isDirty == other.isDirty;
	}


	internal object Owner
	{
		get { return owner; }
	}


	internal bool IsRangeOwned
	{
		get { return owner is RowInfo; }
	}


	internal bool HasMultipleLayers
	{
		get
		{
			// Locked alone is enough. Otherwise the count takes bold and strikethrough from this
			// format, and shrink-to-fit and italic as resolved. Bold plus italic gives 2 and
			// returns true, but shrink-to-fit plus italic alone returns false.
			if (isLocked)
			{
				return true;
			}
			int count = 0;
			if (isBold)
			{
				count++;
			}
			if (ResolveShrinkToFit)
			{
				count++;
			}
			if (ResolveItalic)
			{
				count++;
			}
			if (isStrikethrough)
			{
				count++;
			}
			if (count == 2 && ResolveShrinkToFit && ResolveItalic)
			{
				return false;
			}
			return count > 1;
		}
	}


	internal bool HasMultipleFormats
	{
		get
		{
			// The ajsq check swaps the roles of shrink-to-fit and locked. When it passes,
			// shrink-to-fit forces true and locked is counted; when it fails, locked forces true
			// and shrink-to-fit is counted. A pair made of shrink-to-fit and italic with no
			// borders is not reported.
			bool supported = FeatureChecks.ajsq(ply().pra());
			if (supported)
			{
				if (isShrinkToFit)
				{
					return true;
				}
			}
			else if (isLocked)
			{
				return true;
			}
			int count = 0;
			if (isBold)
			{
				count++;
			}
			if (supported)
			{
				if (isLocked)
				{
					count++;
				}
			}
			else if (isShrinkToFit)
			{
				count++;
			}
			if (isItalic)
			{
				count++;
			}
			if (isStrikethrough)
			{
				count++;
			}
			if (count == 2 && ResolveShrinkToFit && ResolveItalic && borders == BorderSet.None)
			{
				return false;
			}
			return count > 1;
		}
	}


	internal bool HasLocalStyleFlag
	{
		get
		{
			if (isStrikethrough || isShrinkToFit || isItalic)
			{
				return true;
			}
			return isBold;
		}
	}


	internal bool HasAnyFontStyle
	{
		get
		{
			// Locked is consulted only as resolved, and only when no bold, italic, strikethrough
			// or shrink-to-fit flag is set locally.
			if (!HasLocalStyleFlag)
			{
				return ResolveLocked;
			}
			return true;
		}
	}


	internal bool IsAnyEffectSet
	{
		get
		{
			// The owner kind decides which extra flag counts: italic for kinds passing ajst,
			// strikethrough for kinds passing ajsp. For other kinds only locked, shrink-to-fit and
			// bold count.
			if (FeatureChecks.ajst(OwnerKind))
			{
				if (ResolveLocked || isShrinkToFit || isBold)
				{
					return true;
				}
				return isItalic;
			}
			if (FeatureChecks.ajsp(OwnerKind))
			{
				if (ResolveLocked || isShrinkToFit || isBold)
				{
					return true;
				}
				return isStrikethrough;
			}
			if (ResolveLocked || isShrinkToFit)
			{
				return true;
			}
			return isBold;
		}
	}


	public BorderLineStyle LineStyle
	{
		get { return lineStyle; }
		set { SetLineStyle(value); }
	}


	public BorderLineStyle EffectiveLineStyle
	{
		get
		{
			// While no style has been chosen explicitly, contexts passing ajst report Hair
			// whatever is stored.
			if (isLineStyleDefault && FeatureChecks.ajst(ply().pra()))
			{
				return BorderLineStyle.Hair;
			}
			return lineStyle;
		}
	}


	public void SetLineStyle(BorderLineStyle value)
	{
		// Reassigning the current value still marks the style as explicitly chosen.
		if (lineStyle == value)
		{
			isLineStyleDefault = false;
			return;
		}
		bool apply;
		// Whether a style is accepted depends on the owner kind. For example, Hair on an owner
		// failing ajst is ignored, and the default flag also stays set.
		switch (value)
		{
			case BorderLineStyle.None:
				apply = true;
				break;
			case BorderLineStyle.Thin:
			case BorderLineStyle.Medium:
				apply = FeatureChecks.ajsx(OwnerKind) || FeatureChecks.ajst(OwnerKind);
				break;
			case BorderLineStyle.Default:
				apply = (FeatureChecks.ajsx(OwnerKind) && !FeatureChecks.ajsz(OwnerKind)) || FeatureChecks.ajst(OwnerKind);
				break;
			case BorderLineStyle.Dashed:
			case BorderLineStyle.Dotted:
			case BorderLineStyle.Thick:
			case BorderLineStyle.Double:
				apply = FeatureChecks.ajte(OwnerKind) || FeatureChecks.ajtb(OwnerKind) || FeatureChecks.ajsp(OwnerKind);
				break;
			case BorderLineStyle.Hair:
				apply = FeatureChecks.ajst(OwnerKind);
				break;
			default:
				apply = false;
				break;
		}
		if (apply)
		{
			isLineStyleDefault = false;
			lineStyle = value;
		}
	}


	/// <summary>
	/// Stores the style without the owner-kind checks and marks it as explicitly chosen.
	/// </summary>
	internal void SetLineStyleDirect(BorderLineStyle value)
	{
		lineStyle = value;
		isLineStyleDefault = false;
	}
}
