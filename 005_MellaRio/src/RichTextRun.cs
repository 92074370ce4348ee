/*
 * Copies stored label settings onto several kinds of target objects: character format, text
 * colour, layout, text or position, and display options packed in bit flags. WriteCommon is the
 * shared step that every writer except WriteStyle and WriteDecoration calls first or part-way
 * through, and the caller-specific writers then add their own fields. WriteFields and WriteItem
 * write to a hyperlink set, either passed in or found through the Span indices. When a whole
 * series is written, WriteChildren pushes the result onto each point's own set through
 * CopyProperties, skipping points listed in the spans.
 */
using System.Collections;
using System.Drawing;

internal class RichTextRun : TextElement2
{
	private CharacterFormat format;

	private BorderStyleKind kind;

	private string text;

	private int position;

	private RangeInfo span;

	private Color textColor;

	private SheetContext3 sheetContext;

	/// <summary>
	/// Stays true until the Kind setter runs; WriteFields and WriteItem only write kind when this
	/// is false.
	/// </summary>
	internal bool defaultKind = true;

	internal bool showLegendKey;

	internal bool autoText = true;

	internal bool autoPosition;

	/// <summary>
	/// Bits tested below: 0x10 and 0x40 drive text options, 4 ShowValue, 0x1000 ShowPercent, 0x2000
	/// ShowBubbleSize, and 0x4000 ShowCategoryName or, for some chart kinds, ShowSeriesName.
	/// </summary>
	internal ushort flags;

	internal ColorRecord colorRecord;

	internal bool autoLayout;

	internal bool customFrame;

	/// <summary>
	/// WriteBinary copies both arrays only when non-null; WriteFields assigns this one to the
	/// target even when it is null.
	/// </summary>
	internal byte[] primaryExtra;

	internal byte[] secondaryExtra;

	private bool isHidden;

	internal RichTextRun(SheetContext3 sheetContext, SheetContext2 context) : base(context)
	{
		this.sheetContext = sheetContext;
	}

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	/// <summary>
	/// Lazily created here, but WriteCommon and WriteRun read the field directly, so they pass null
	/// if this getter was never read.
	/// </summary>
	internal CharacterFormat Format
	{
		get
		{
			if (format == null)
			{
				format = new CharacterFormat();
			}
			return format;
		}
	}

	internal Color TextColor
	{
		get
		{
			return textColor;
		}
		set
		{
			textColor = value;
		}
	}

	internal RangeInfo Span
	{
		get
		{
			if (span == null)
			{
				span = new RangeInfo();
			}
			return span;
		}
	}

	/// <summary>
	/// Returns the raw field, so it is null until Span has been read once.
	/// </summary>
	internal RangeInfo ResolveSpan()
	{
		return span;
	}

	internal int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal BorderStyleKind Kind
	{
		get
		{
			return kind;
		}
		set
		{
			// Any assignment, even of the current value, marks the kind as explicitly set.
			defaultKind = false;
			kind = value;
		}
	}

	/// <summary>
	/// Picks the sheet colour entry for rjt(), shifting indices above 4 down by one (rjt() 6 reads
	/// entry 5, rjt() 3 reads entry 3), then compares it with textColor. Callers only reach here
	/// when rjt() is not -1.
	/// </summary>
	internal bool HasMatchingColor()
	{
		ArrayList colors = sheetContext.tax();
		int num;
		if (rjt() > 4)
		{
			num = rjt() - 1;
		}
		else
		{
			num = rjt();
		}
		CellInfo3 info = (CellInfo3)colors[num];
		return ColorMatcher.agmv(info, textColor);
	}

	internal void WriteStyle(CellInfo2 target)
	{
		// An rjt() of -1 skips the colour block; an explicit colour is written only when textColor
		// differs from the indexed entry.
		if (rjt() != -1)
		{
			target.ttf(rjt());
			target.ttg(colorRecord != null);
			if (!HasMatchingColor())
			{
				target.ttc().xpf(textColor);
			}
		}
		target.ttf(rja());
	}

	/// <summary>
	/// skipLayout leaves the target's layout values untouched; keepOffsets stops the two booleans
	/// set by rjy and rka from being cleared.
	/// </summary>
	internal void WriteCommon(BorderStyle3 target, bool skipLayout, bool keepOffsets)
	{
		target.riw(format);
		if (rjt() != -1)
		{
			target.rju(rjt());
			target.riw(colorRecord != null, colorRecord);
			if (!HasMatchingColor())
			{
				target.__n2c624232cdd221771294dfbb().xpf(textColor);
			}
		}
		if (!skipLayout)
		{
			// The layout is copied unless rjm is Automatic and rkh or rkj is at most -2000, for
			// example an Automatic target with rkh at -2000 is skipped.
			if (target.rjm() != ColorIndex.Automatic || (rkh() > -2000 && rkj() > -2000))
			{
				target.rkg(rkh());
				target.rki(rkj());
				target.rkm(rkn());
				target.rkl(rkk());
				target.rjz(rjy());
				target.rkb(rka());
				target.rkd(rkc());
				// Overrides the values rjy and rka just wrote when layout is automatic or either
				// offset is nonzero.
				if (!keepOffsets && (autoLayout || rkh() != 0 || rkj() != 0))
				{
					target.rjz(false);
					target.rkb(false);
				}
			}
		}
		target.riw(rja());
		if (!rkq())
		{
			target.rjq().oqf(rjq());
			target.rjo().ared(rjo());
			target.rkp(rko());
			target.rkr(rkq());
		}
	}

	internal void WriteBinary(BinaryWriter2 writer, bool skipLayout)
	{
		// Passes keepOffsets true, unlike every other caller of WriteCommon.
		WriteCommon(writer, skipLayout, true);
		if (secondaryExtra != null)
		{
			writer.abay = secondaryExtra;
		}
		if (primaryExtra != null)
		{
			writer.abax = primaryExtra;
		}
	}

	internal void WriteDecoration(ConditionalFormat target)
	{
		if (rjt() != -1)
		{
			target.xvr(rjt());
			target.xvr(colorRecord != null);
			if (!HasMatchingColor())
			{
				target.xvr().xpf(textColor);
			}
		}
		if (!rkq())
		{
			target.xvy().ared(rjo());
			target.xvr(rja());
		}
	}

	/// <summary>
	/// The rjo and rjq presets come before WriteCommon, which replaces them when rkq is false; the
	/// customFrame check at the end then resets them, so this order matters.
	/// </summary>
	internal void WriteRun(TextElement2 target)
	{
		target.adwf = adwf;
		target.rjo().arev(true);
		target.rjo().arfl(true);
		target.rjq().oqf(BooleanKind.None);
		WriteCommon(target, false, false);
		target.riw(format);
		target.rkd(true);
		// With bit 0x40 clear the text comes from adws; with it set the text is cleared to null.
		if ((flags & 0x40) == 0)
		{
			target.adwu(adws());
			target.adwy(false);
			target.adwk((flags & 0x10) != 0);
		}
		else
		{
			target.adwu((string)null);
		}
		target.adwm(adwz());
		target.adwk(adwj());
		target.adwm(adwl());
		// With autoPosition set the target keeps its own position.
		if (!autoPosition)
		{
			target.adwo(adwn());
		}
		if (adwq() != null)
		{
			target.adwm(adwq());
		}
		if (!customFrame)
		{
			target.rjo().arev(false);
			target.rjq().oqf(BooleanKind.Automatic);
		}
	}

	/// <summary>
	/// Like WriteRun but without the frame presets; bit 0x40 here switches an option off on the
	/// cell data rather than clearing the text.
	/// </summary>
	internal void WriteListItem(CellData2 data, ElementWriter writer, ArrayList items)
	{
		WriteCommon(writer, false, false);
		writer.aphw(adws());
		if ((flags & 0x40) != 0)
		{
			data.txb(false);
		}
		writer.aphs = adwf;
		writer.aphu(adwz());
		writer.aphv(adwj());
		writer.aphu(adwl());
		if (!autoPosition)
		{
			writer.aphv(adwn());
		}
	}

	/// <summary>
	/// Span.Kind picks the target; kinds 2, 3 and 7 are handled on the primary path and only 2 and
	/// 3 on the secondary one, and any other kind writes nothing.
	/// </summary>
	internal void WriteParagraph(SheetContext2 context, bool secondary)
	{
		if (!secondary)
		{
			switch (Span.Kind)
			{
			case 2:
				WriteRun(context.rou().tyh());
				break;
			case 3:
				WriteRun(context.rot().tyh());
				break;
			case 7:
				WriteRun(context.roy().tyh());
				break;
			}
		}
		else
		{
			switch (Span.Kind)
			{
			case 2:
				WriteRun(context.rov().tyh());
				break;
			case 3:
				WriteRun(context.rox().tyh());
				break;
			}
		}
	}

	/// <summary>
	/// For each cell whose hyperlink set is not yet present, points the span at that whole cell
	/// (LastIndex at its maximum) and writes it; seriesIndex -1 means no child points are touched,
	/// and the span is left at the last cell handled.
	/// </summary>
	internal void WriteSpans(SheetContext2 context)
	{
		for (int i = 0; i < context.roo().Count; i++)
		{
			WorksheetCell cell = context.roo().akrk(i);
			if (cell.PeekHyperlinks() == null)
			{
				Span.FirstIndex = (ushort)i;
				Span.LastIndex = ushort.MaxValue;
				WriteItem(cell.Hyperlinks(), -1, null);
			}
		}
	}

	internal void WriteFields(SheetContext2 context, ArrayList fields, ArrayList spans)
	{
		TokenKind2 chartKind = context.rom();
		bool fromCell = false;
		CellHyperlinkSet target = null;
		int seriesIndex = -1;
		// An index past the end of the field list writes nothing.
		if (Span.FirstIndex >= fields.Count)
		{
			return;
		}
		FieldItem item = (FieldItem)fields[Span.FirstIndex];
		if (item != null)
		{
			// ardo 0 is a worksheet cell and ardo 1 is a field run. Any other value is skipped. A
			// null item is skipped as well.
			if (item.ardo == 0)
			{
				WorksheetCell cell = (WorksheetCell)item.ardn;
				chartKind = cell.ValueState();
				fromCell = true;
				// A LastIndex at its maximum means the whole cell; any other value selects one
				// point in the cell's rich text.
				if (Span.LastIndex == ushort.MaxValue)
				{
					seriesIndex = Span.FirstIndex;
					target = cell.Hyperlinks();
				}
				else
				{
					Cell3 point = cell.RichText().kfx(Span.LastIndex);
					target = point.abdi();
				}
			}
			else if (item.ardo == 1)
			{
				FieldRun run = (FieldRun)item.ardn;
				target = run.aufw();
			}
			else
			{
				return;
			}
		}
		// A null item leaves target null, so it also ends here.
		if (target == null)
		{
			return;
		}
		target.adyz = primaryExtra;
		WriteCommon(target, false, false);
		target.aeae(adwb);
		target.adzh = adwf;
		target.adzx((flags & 0x10) != 0);
		target.adzz((flags & 0x40) != 0);
		target.adzx(adwq());
		target.aeac(adwz());
		target.aeab(adwj());
		target.adzx(adwl());
		if (!autoPosition)
		{
			target.aeah(adwn());
		}
		if (!defaultKind)
		{
			bool reset = false;
			// A Center kind on a cell-backed Area, StackedArea, Radar or FilledRadar chart is
			// written as Default instead.
			if (fromCell && kind == BorderStyleKind.Center)
			{
				switch (chartKind)
				{
				case TokenKind2.Area:
				case TokenKind2.StackedArea:
				case TokenKind2.Radar:
				case TokenKind2.FilledRadar:
					target.aeab(BorderStyleKind.Default);
					reset = true;
					break;
				}
			}
			if (!reset)
			{
				target.aeab(kind);
			}
		}
		target.aebl(autoText);
		// Manual text wins when non-empty; otherwise the stored position is written.
		if (!autoText)
		{
			if (text != null && text != "")
			{
				target.aeai(text);
			}
			else
			{
				target.aeav(position);
			}
		}
		target.aeaa(showLegendKey);
		// When the span is hidden its Level bits decide the shown parts, for example Level 5 turns
		// on ShowSeriesName and ShowValue only; a Level of 0 falls back to the flags.
		if (Span.IsHidden)
		{
			byte level = Span.Level;
			if (level != 0)
			{
				target.adzx(BorderEdge2.ShowSeriesName, (level & 1) != 0);
				target.adzx(BorderEdge2.ShowCategoryName, (level & 2) != 0);
				target.adzx(BorderEdge2.ShowValue, (level & 4) != 0);
				target.adzx(BorderEdge2.ShowPercent, (level & 8) != 0);
				target.adzx(BorderEdge2.ShowBubbleSize, (level & 0x10) != 0);
			}
			else
			{
				target.adzx(BorderEdge2.ShowValue, (flags & 4) != 0);
				target.adzx(BorderEdge2.ShowPercent, (flags & 0x1000) != 0);
				target.adzx(BorderEdge2.ShowBubbleSize, (flags & 0x2000) != 0);
				target.adzx(BorderEdge2.ShowCategoryName, (flags & 0x4000) != 0);
			}
			if (!string.IsNullOrEmpty(Span.Label))
			{
				// Only the first character counts: ',', '.' and ';' map to modes, other printable
				// characters change nothing, and among control characters only newline maps; a
				// Label of "; " gives Semicolon.
				char separator = Span.Label[0];
				if (separator > ' ')
				{
					switch (separator)
					{
					case ',':
						target.aeac(FormatMode.Comma);
						break;
					case '.':
						target.aeac(FormatMode.Period);
						break;
					case ';':
						target.aeac(FormatMode.Semicolon);
						break;
					}
				}
				else if (separator == '\n')
				{
					target.aeac(FormatMode.NewLine);
				}
				else if (separator == ' ')
				{
					target.aeac(FormatMode.Space);
				}
			}
		}
		else if (!target.adzt)
		{
			target.adzx(BorderEdge2.ShowValue, (flags & 4) != 0);
			target.adzx(BorderEdge2.ShowPercent, (flags & 0x1000) != 0);
			target.adzx(BorderEdge2.ShowBubbleSize, (flags & 0x2000) != 0);
			target.adzx(BorderEdge2.ShowCategoryName, (flags & 0x4000) != 0);
		}
		else
		{
			target.adzx(BorderEdge2.ShowValue, (flags & 4) != 0);
			target.adzx(BorderEdge2.ShowPercent, (flags & 0x1000) != 0);
			target.adzx(BorderEdge2.ShowBubbleSize, (flags & 0x2000) != 0);
			// For chart kinds accepted by ammk, bit 0x4000 moves from category name to series name
			// and category name is turned off.
			if (CellFilter.ammk(chartKind))
			{
				target.adzx(BorderEdge2.ShowSeriesName, (flags & 0x4000) != 0);
				target.adzx(BorderEdge2.ShowCategoryName, false);
			}
			else
			{
				target.adzx(BorderEdge2.ShowCategoryName, (flags & 0x4000) != 0);
			}
		}
		// Only the whole-cell path sets seriesIndex, so only then are the points updated.
		if (seriesIndex != -1)
		{
			WriteChildren(target, seriesIndex, spans);
		}
	}

	/// <summary>
	/// Unlike WriteFields, the target is given, the kind is written without chart-kind
	/// substitution, Level bits are used even when zero, and flags are written only when adzt is
	/// set.
	/// </summary>
	internal void WriteItem(CellHyperlinkSet target, int seriesIndex, ArrayList spans)
	{
		WriteCommon(target, false, false);
		target.aeae(adws());
		target.adzx((flags & 0x10) != 0);
		target.aeac(adwz());
		target.aeab(adwj());
		target.adzx(adwl());
		if (!autoPosition)
		{
			target.aeah(adwn());
		}
		if (!defaultKind)
		{
			target.aeab(kind);
		}
		target.aebl(autoText);
		if (!autoText)
		{
			if (text != null && text != "")
			{
				target.aeai(text);
			}
			else
			{
				target.aeav(position);
			}
		}
		target.aeai(showLegendKey);
		if (Span.IsHidden)
		{
			byte level = Span.Level;
			target.aeao((level & 1) != 0);
			target.aeap((level & 2) != 0);
			target.aeav((level & 4) != 0);
			target.aeax((level & 8) != 0);
			target.aebb((level & 0x10) != 0);
			if (!string.IsNullOrEmpty(Span.Label))
			{
				char separator = Span.Label[0];
				if (separator > ' ')
				{
					switch (separator)
					{
					case ',':
						target.aeac(FormatMode.Comma);
						break;
					case '.':
						target.aeac(FormatMode.Period);
						break;
					case ';':
						target.aeac(FormatMode.Semicolon);
						break;
					}
				}
				else if (separator == '\n')
				{
					target.aeac(FormatMode.NewLine);
				}
				else if (separator == ' ')
				{
					target.aeac(FormatMode.Space);
				}
			}
		}
		else if (target.adzt)
		{
			target.aeav((flags & 4) != 0);
			target.aeax((flags & 0x1000) != 0);
			target.aebb((flags & 0x2000) != 0);
			target.aeap((flags & 0x4000) != 0);
		}
		if (seriesIndex != -1)
		{
			WriteChildren(target, seriesIndex, spans);
		}
	}

	/// <summary>
	/// Gathers point indices that spans give their own settings for this series, then copies the
	/// target's settings to every other point that has a set; with a span (3, 2) and seriesIndex 3,
	/// point 2 is skipped.
	/// </summary>
	internal void WriteChildren(CellHyperlinkSet target, int seriesIndex, ArrayList spans)
	{
		WorksheetCell cell = (WorksheetCell)target.aebq();
		// A cell with no rich text has no points to update.
		if (cell.PeekRichText() == null)
		{
			return;
		}
		ArrayList excluded = new ArrayList();
		if (spans != null)
		{
			for (int i = spans.Count - 1; i >= 0; i--)
			{
				RangeInfo info = (RangeInfo)spans[i];
				if (info.FirstIndex == seriesIndex && info.LastIndex != ushort.MaxValue)
				{
					excluded.Add(info.LastIndex);
				}
			}
		}
		for (int i = 0; i < cell.RichText().kfx(); i++)
		{
			Cell3 point = cell.RichText().kfv(i);
			CellHyperlinkSet child = point.abdd();
			if (child == null)
			{
				continue;
			}
			bool apply = true;
			foreach (ushort index in excluded)
			{
				if (index == point.abcd)
				{
					apply = false;
					break;
				}
			}
			if (apply)
			{
				CopyProperties(target, child);
			}
		}
	}

	/// <summary>
	/// Copies from source to target; the colour record is passed as null, and the adzt block only
	/// turns options on, never off.
	/// </summary>
	internal void CopyProperties(CellHyperlinkSet source, CellHyperlinkSet target)
	{
		target.riw(source.rjc(), (ColorRecord)null);
		target.rjw(source.aeas());
		target.rkr(source.rkq());
		target.rjo().ared(source.rjo());
		target.rjq().oqf(source.rjq());
		target.rju(source.rjt());
		if (source.aeap() != null)
		{
			target.__n2c624232cdd221771294dfbb().xpo(source.aeap());
		}
		target.aeaw(source.aebm());
		if (!source.aebm())
		{
			if (source.aebi() != null && source.aebi() != "")
			{
				target.aeai(source.aebi());
			}
			else
			{
				target.aeav(source.aebk());
			}
		}
		target.aeah(source.aeag());
		target.aeab(source.aeaa());
		target.adzx(source.aead());
		target.aeac(source.aean());
		if (source.adzt)
		{
			if (source.aeau())
			{
				target.aeav(true);
			}
			if (source.aeae())
			{
				target.aeax(true);
			}
			if (source.aebc())
			{
				target.aeap(true);
			}
		}
	}
}
