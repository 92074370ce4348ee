/*
 * Holds a text field's settings (rotation level, two alignments, scale, flags, a base format, an
 * instruction and the text split into segments) and copies them onto chart and cell targets: a
 * title, a title element, an element that may belong to an axis, tick label settings, a cell and a
 * display unit label. SetInstruction or SetText fill Segments before any Apply method runs.
 * Several Apply methods pass formats through ResolveFormat to pick theme fonts. When there are
 * several segments, one CellRecord is built per non-null segment, with its offset equal to the
 * summed lengths of the earlier segments, while their text is joined into the target's text.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FieldCode
{
	/// <summary>
	/// -1 means no rotation was given, and the apply methods then leave rotation alone;
	/// ApplyToContainer also skips 0.
	/// </summary>
	internal int Level = -1;

	/// <summary>
	/// Paired with HasAlignment; the value reaches a target only after the setter below has cleared
	/// that flag.
	/// </summary>
	private CellAlignment alignment = CellAlignment.const_9;

	internal bool IsLocked = false;

	/// <summary>
	/// True until the Alignment setter runs; only a false value makes the apply methods push
	/// Alignment() as the secondary or back alignment.
	/// </summary>
	internal bool HasAlignment = true;

	/// <summary>
	/// Same inverted sense as HasAlignment, but for DefaultAlignment; ApplyToHyperlink ignores it
	/// and always copies DefaultAlignment().
	/// </summary>
	internal bool HasDefaultAlignment = true;

	/// <summary>
	/// -1 unless set; copied unchanged into each run's float_0 by ApplyToRun and ApplyToHyperlink.
	/// </summary>
	internal float Scale = -1f;

	/// <summary>
	/// Read only by ApplyToField, which passes it to SetVisible2.
	/// </summary>
	internal bool AllowBreak = true;

	private CellAlignment defaultAlignment = CellAlignment.const_7;

	/// <summary>
	/// Handed to the target's TitlePosition, SetMode, StackMode or LabelPosition at the end of the
	/// apply methods.
	/// </summary>
	internal ResultKind Kind = ResultKind.Value1;

	/// <summary>
	/// ApplyToHyperlink appends this object to the cell's method_6 list once for every non-null
	/// segment.
	/// </summary>
	internal LayoutHost Owner;

	internal bool KeepFormatting;

	/// <summary>
	/// Each target receives this flag and PreserveSpacing under its own property names, e.g.
	/// IsLocked3 and IsPinned on a title, IsPinned and IsHighlighted on an element.
	/// </summary>
	internal bool PreserveLines;

	internal bool PreserveSpacing;

	internal string Prefix;

	/// <summary>
	/// Copied to element.Extras only on the ApplyToField path for an axis-owned element with no
	/// ResultFormat and more than one segment; ArrayList.Clone copies the list but not its items.
	/// </summary>
	internal ArrayList ExtraItems;

	/// <summary>
	/// Base format. Segment formats receive method_37(ResultFormat, 1.0), and a segment without a
	/// format falls back to this one; ApplyToElement, ApplyToFrame and the non-axis path of
	/// ApplyToField create an empty one when it is null.
	/// </summary>
	internal EntryRecord2 ResultFormat;

	/// <summary>
	/// Used only in ApplyToRun's single-segment case, where it makes font.method_11(true) run if
	/// the format's Value2 channel is not set.
	/// </summary>
	internal bool AutoFormat;

	/// <summary>
	/// ArrayList of TextSegment. Null means no text; SetText replaces any earlier list with one
	/// segment.
	/// </summary>
	internal ArrayList Segments;

	internal string BookmarkName;

	internal string Instruction;

	/// <summary>
	/// Read and written here only through the IsHidden pair below.
	/// </summary>
	private bool isHidden = false;

	public CellAlignment Alignment()
	{
		return alignment;
	}

	/// <summary>
	/// Clears HasAlignment, so from now on the apply methods push this value to the target; nothing
	/// here sets the flag back to true.
	/// </summary>
	public void Alignment(CellAlignment value)
	{
		alignment = value;
		HasAlignment = false;
	}

	public CellAlignment DefaultAlignment()
	{
		return defaultAlignment;
	}

	public void DefaultAlignment(CellAlignment value)
	{
		defaultAlignment = value;
		HasDefaultAlignment = false;
	}

	/// <summary>
	/// Instruction is always stored; text is stripped of at most one leading '{' and one trailing
	/// '}', so "{abc}" becomes "abc", "{{x}}" becomes "{x}" and "{" becomes "", which still yields
	/// one empty segment. Null text leaves Segments as it was.
	/// </summary>
	internal void SetInstruction(string instruction, string text)
	{
		Instruction = instruction;
		if (text != null)
		{
			if (text.Length > 0 && text[0] == '{')
			{
				text = text.Substring(1);
			}
			int length = text.Length;
			if (length > 0)
			{
				if (text[length - 1] == '}')
				{
					text = text.Substring(0, length - 1);
				}
			}
			SetText(text);
		}
	}

	/// <summary>
	/// Joins the segments and skips null strings; returns null only when Segments is null, and ""
	/// for an empty list or one holding only null strings.
	/// </summary>
	internal string Text()
	{
		if (Segments != null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < Segments.Count; i++)
			{
				TextSegment segment = (TextSegment)Segments[i];
				if (segment.string_0 != null)
				{
					stringBuilder.Append(segment.string_0);
				}
			}
			return stringBuilder.ToString();
		}
		return null;
	}

	internal void SetText(string text)
	{
		if (text != null)
		{
			TextSegment segment = new TextSegment();
			segment.string_0 = text;
			Segments = new ArrayList();
			Segments.Add(segment);
		}
	}

	internal bool IsHidden()
	{
		return isHidden;
	}

	internal void IsHidden(bool value)
	{
		isHidden = value;
	}

	/// <summary>
	/// Scales ResultFormat against the chart's format by 1.2 when enlarge is true and by 1.0
	/// otherwise, and does nothing when either the chart or its format is null. ResultFormat must
	/// be non-null when both are present, and every caller here ensures that first.
	/// </summary>
	internal void ApplyScale(ChartModel2 chart, bool enlarge)
	{
		if (chart != null)
		{
			EntryRecord2 chartFormat = chart.formatInfo.class2769_0;
			if (chartFormat != null)
			{
				double factor = ((!enlarge) ? 1.0 : 1.2);
				ResultFormat.method_37(chartFormat, factor);
			}
		}
	}

	internal void ApplyToRun(EntryRecord2 defaultFormat, ChartTitle2 title, Workbook3 workbook, bool enlarge)
	{
		// With no format of its own, the field adopts defaultFormat as its ResultFormat reference,
		// with no scaling or theme resolution.
		if (ResultFormat == null)
		{
			ResultFormat = defaultFormat;
		}
		else if (ResultFormat != null)
		{
			ApplyScale(title.method_15(), enlarge);
			ResolveFormat(ResultFormat, workbook);
		}
		if (Level != -1)
		{
			title.SetRotation(Level);
		}
		if (!HasAlignment)
		{
			title.SecondaryAlignment(Alignment());
		}
		if (!HasDefaultAlignment)
		{
			title.PrimaryAlignment(DefaultAlignment());
		}
		if (Segments != null && Segments.Count > 0)
		{
			// The single segment's own format, if any, receives method_37(ResultFormat, 1.0);
			// otherwise ResultFormat itself is resolved and written with method_40 into the font
			// from title.BuildSurface().
			if (Segments.Count == 1)
			{
				TextSegment segment = (TextSegment)Segments[0];
				EntryRecord2 format = segment.class2769_0;
				if (format == null)
				{
					format = ResultFormat;
				}
				else
				{
					format.method_37(ResultFormat, 1.0);
				}
				FontRecord font = title.BuildSurface();
				if (format != null)
				{
					ResolveFormat(format, workbook);
					format.method_40(font);
					if (AutoFormat && !format.class2770_0.method_0(ChannelMask.Value2))
					{
						font.method_11(true);
					}
				}
				title.SetTextInternal(segment.string_0);
			}
			else
			{
				// Each run gets a fresh font laid out by ApplyTitleLayout before its format is
				// applied. For segments "Q1", null and " total" the runs are (0,2) and (2,6), and
				// the title text is "Q1 total".
				title.CustomPoints(new ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int offset = 0;
				for (int i = 0; i < Segments.Count; i++)
				{
					TextSegment segment = (TextSegment)Segments[i];
					if (segment.string_0 == null)
					{
						continue;
					}
					int length = segment.string_0.Length;
					CellRecord run = new CellRecord(offset, length, workbook, true);
					run.float_0 = Scale;
					EntryRecord2 format = segment.class2769_0;
					if (format == null)
					{
						format = ResultFormat;
					}
					else
					{
						segment.class2769_0.method_37(ResultFormat, 1.0);
					}
					FontRecord runFont = new FontRecord(workbook, null, true);
					ChartTitle2.ApplyTitleLayout(title.method_15(), runFont, enlarge);
					if (format != null)
					{
						ResolveFormat(format, workbook);
						format.method_39(runFont);
					}
					run.method_8(runFont);
					offset += length;
					stringBuilder.Append(segment.string_0);
					title.CustomPoints().Add(run);
				}
				title.SetTextInternal(stringBuilder.ToString());
			}
		}
		// An instruction equal to "#REF!" in any letter case is not applied as rich text.
		if (Instruction != null && !"#REF!".Equals(Instruction.ToUpper()))
		{
			title.SetRichText(Instruction);
		}
		title.IsLocked3 = PreserveLines;
		title.IsPinned = PreserveSpacing;
		title.TitlePosition(Kind);
	}

	/// <summary>
	/// Unlike ApplyToRun, this always builds a ResultFormat and scales it. When enlarge is true and
	/// channel Value2048 is unset, it sets method_36(360); it also sets method_7(true) when channel
	/// Value2 is unset.
	/// </summary>
	internal void ApplyToElement(ChartTitle2 title, Workbook3 workbook, bool enlarge)
	{
		if (ResultFormat == null)
		{
			ResultFormat = new EntryRecord2();
		}
		ApplyScale(title.method_15(), enlarge);
		ResolveFormat(ResultFormat, workbook);
		if (enlarge && !ResultFormat.class2770_0.method_0(ChannelMask.Value2048))
		{
			ResultFormat.method_36(360);
		}
		if (!ResultFormat.class2770_0.method_0(ChannelMask.Value2))
		{
			ResultFormat.method_7(true);
		}
		// If the title already has a font, the format is written into its surface; otherwise a new
		// font is built from the format and attached.
		FontRecord existingFont = title.method_25();
		if (existingFont != null)
		{
			ResultFormat.method_39(title.BuildSurface());
		}
		else
		{
			FontRecord font = TextUtil.smethod_128(ResultFormat, workbook);
			title.method_27(font);
		}
		if (Level != -1)
		{
			title.SetRotation(Level);
		}
		if (!HasAlignment)
		{
			title.SecondaryAlignment(Alignment());
		}
		if (!HasDefaultAlignment)
		{
			title.PrimaryAlignment(DefaultAlignment());
		}
		if (Segments != null && Segments.Count > 0)
		{
			if (Segments.Count == 1)
			{
				TextSegment segment = (TextSegment)Segments[0];
				EntryRecord2 format = segment.class2769_0;
				if (format == null)
				{
					format = ResultFormat;
				}
				if (format != null)
				{
					ResolveFormat(format, workbook);
					format.method_39(title.BuildSurface());
				}
				title.SetTextInternal(segment.string_0);
			}
			else
			{
				title.CustomPoints(new ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int offset = 0;
				for (int i = 0; i < Segments.Count; i++)
				{
					TextSegment segment = (TextSegment)Segments[i];
					if (segment.string_0 == null)
					{
						continue;
					}
					int length = segment.string_0.Length;
					CellRecord run = new CellRecord(offset, length, workbook, true);
					if (segment.class2769_0 != null)
					{
						segment.class2769_0.method_37(ResultFormat, 1.0);
						FontRecord runFont = new FontRecord(workbook, null, true);
						ResolveFormat(segment.class2769_0, workbook);
						segment.class2769_0.method_39(runFont);
						run.method_8(runFont);
					}
					else
					{
						// A segment with no format gets ResultFormat written straight into the
						// run's own method_6 object instead of a new font.
						ResultFormat.method_39(run.method_6());
					}
					offset += length;
					stringBuilder.Append(segment.string_0);
					title.CustomPoints().Add(run);
				}
				title.SetTextInternal(stringBuilder.ToString());
			}
		}
		// Here the instruction is applied even when it is "#REF!".
		if (Instruction != null)
		{
			title.SetRichText(Instruction);
		}
		title.IsLocked3 = PreserveLines;
		title.IsPinned = PreserveSpacing;
		title.TitlePosition(Kind);
	}

	/// <summary>
	/// Writes a theme font name into format through method_19, and only when the lookup returns
	/// non-null. Three cases are tried in order: method_18 is empty while string_4, string_5 or
	/// string_6 is set; method_18 starts with "+" and equals one of those three; or method_18 is
	/// null and method_2 is set. When Options().method_48() is not const_0, that option drives the
	/// lookup; otherwise method_10 and method_12 do.
	/// </summary>
	internal void ResolveFormat(EntryRecord2 format, Workbook3 workbook)
	{
		EntryRecord2 source = format;
		Workbook2 book = workbook.method_34();
		if (string.IsNullOrEmpty(source.method_18()) && (!string.IsNullOrEmpty(source.string_4) || !string.IsNullOrEmpty(source.string_6) || !string.IsNullOrEmpty(source.string_5)))
		{
			if (book.Options().method_48() != Enum832.const_0)
			{
				string themeFont = book.theme.class2815_0.method_2(book.Options().method_48(), source);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
			else
			{
				string themeFont = book.theme.class2815_0.method_11(source.method_10(), source.method_12(), source);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
		}
		else if (!string.IsNullOrEmpty(source.method_18()) && source.method_18().StartsWith("+") && (source.method_18().Equals(source.string_4) || source.method_18().Equals(source.string_6) || source.method_18().Equals(source.string_5)))
		{
			if (book.Options().method_48() != Enum832.const_0)
			{
				string themeFont = book.theme.class2815_0.method_2(book.Options().method_48(), source);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
			else if (source.method_10() != null)
			{
				string themeFont = book.theme.class2815_0.method_11(source.method_10(), source.method_12(), source);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
			else
			{
				string themeFont = book.theme.class2815_0.method_2(book.Options().method_48(), source);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
		}
		else if (source.method_18() == null && source.method_2() != null)
		{
			if (book.Options().method_48() != Enum832.const_0)
			{
				bool isMajor = true;
				if (source.method_2().ToLower() == "minor")
				{
					isMajor = false;
				}
				string themeFont = book.theme.class2815_0.method_1(book.Options().method_48(), isMajor);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
			else
			{
				bool isMajor2 = true;
				if (source.method_2().ToLower() == "minor")
				{
					isMajor2 = false;
				}
				string themeFont = book.theme.class2815_0.method_9(source.method_10(), source.method_12(), isMajor2);
				if (themeFont != null)
				{
					format.method_19(themeFont);
				}
			}
		}
	}

	/// <summary>
	/// Prefix and a non-empty Instruction are applied first. The element is marked non-automatic
	/// only when the encoded instruction leaves it with text.
	/// </summary>
	internal void ApplyToField(ElementState element, Workbook3 workbook)
	{
		if (Prefix != null)
		{
			element.Label = Prefix;
		}
		if (Instruction != null && Instruction != "")
		{
			element.SetEncodedText(Instruction);
			if (element.Text() != null)
			{
				element.SetAutomatic(false);
			}
		}
		if (ResultFormat == null)
		{
			// A null ResultFormat on an axis-owned element takes a text-only path that returns
			// early. It leaves ResultFormat null and skips scaling, rotation, alignment, mode and
			// flags.
			if (element.Owner() == null || !(element.Owner() is Axis3))
			{
				ResultFormat = new EntryRecord2();
			}
			else
			{
				if (Segments != null)
				{
					if (Segments.Count == 1)
					{
						TextSegment segment = (TextSegment)Segments[0];
						if (segment.string_0 != null)
						{
							element.SetRawText(segment.string_0);
							element.SetAutomatic(false);
							EntryRecord2 format = segment.class2769_0;
							if (format != null)
							{
								// An existing font is filled from the segment format without
								// ResolveFormat and the method returns; only a new font gets the
								// resolved format.
								FontRecord existingFont = element.method_25();
								if (existingFont != null)
								{
									format.method_39(element.BuildSurface());
									return;
								}
								ResolveFormat(format, workbook);
								FontRecord font = TextUtil.smethod_128(format, workbook);
								element.method_27(font);
								return;
							}
						}
					}
					else
					{
						if (ExtraItems != null)
						{
							element.Extras = (ArrayList)ExtraItems.Clone();
						}
						element.SetLinks(new ArrayList());
						StringBuilder stringBuilder = new StringBuilder();
						int offset = 0;
						for (int i = 0; i < Segments.Count; i++)
						{
							TextSegment segment = (TextSegment)Segments[i];
							if (segment.string_0 == null)
							{
								continue;
							}
							int length = segment.string_0.Length;
							CellRecord run = new CellRecord(offset, length, workbook, true);
							// In this path a run gets a font only when its segment carries a
							// format; other runs are left as constructed.
							if (segment.class2769_0 != null)
							{
								FontRecord runFont = new FontRecord(workbook, null, true);
								ResolveFormat(segment.class2769_0, workbook);
								segment.class2769_0.method_39(runFont);
								run.method_8(runFont);
							}
							offset += length;
							stringBuilder.Append(segment.string_0);
							element.Links().Add(run);
						}
						// The element stays automatic when all segments were null or empty.
						if (stringBuilder.Length > 0)
						{
							element.SetAutomatic(false);
						}
						element.SetRawText(stringBuilder.ToString());
					}
				}
				return;
			}
		}
		// ResultFormat is non-null by this point, because the null cases either created it or
		// returned above.
		ApplyScale(element.method_15(), false);
		if (ResultFormat != null)
		{
			ResolveFormat(ResultFormat, workbook);
		}
		if (Level != -1)
		{
			element.ApplyRotation(Level);
		}
		if (!HasAlignment)
		{
			element.SetBackFlip(Alignment());
		}
		if (!HasDefaultAlignment)
		{
			element.SetFrontFlip(DefaultAlignment());
		}
		element.SetVisible2(AllowBreak);
		if (Segments == null)
		{
			FontRecord existingFont = element.method_25();
			if (existingFont != null)
			{
				ResultFormat.method_39(element.BuildSurface());
			}
			else
			{
				FontRecord font = TextUtil.smethod_128(ResultFormat, workbook);
				element.method_27(font);
			}
		}
		else if (Segments.Count == 1)
		{
			TextSegment segment = (TextSegment)Segments[0];
			if (segment.string_0 != null)
			{
				element.SetRawText(segment.string_0);
				element.SetAutomatic(false);
				EntryRecord2 format = segment.class2769_0;
				if (segment.class2769_0 == null)
				{
					format = ResultFormat;
				}
				if (format != null)
				{
					ResolveFormat(format, workbook);
					FontRecord existingFont = element.method_25();
					if (existingFont != null)
					{
						format.method_39(element.BuildSurface());
					}
					else
					{
						FontRecord font = TextUtil.smethod_128(format, workbook);
						element.method_27(font);
					}
				}
			}
		}
		else
		{
			FontRecord existingFont = element.method_25();
			if (existingFont != null)
			{
				ResultFormat.method_39(element.BuildSurface());
			}
			else
			{
				FontRecord font = TextUtil.smethod_128(ResultFormat, workbook);
				element.method_27(font);
			}
			element.SetLinks(new ArrayList());
			StringBuilder stringBuilder2 = new StringBuilder();
			int offset2 = 0;
			for (int j = 0; j < Segments.Count; j++)
			{
				TextSegment segment = (TextSegment)Segments[j];
				if (segment.string_0 == null)
				{
					continue;
				}
				int length2 = segment.string_0.Length;
				CellRecord run = new CellRecord(offset2, length2, workbook, true);
				if (segment.class2769_0 != null)
				{
					ResolveFormat(segment.class2769_0, workbook);
					segment.class2769_0.method_37(ResultFormat, 1.0);
					FontRecord runFont = new FontRecord(workbook, null, true);
					segment.class2769_0.method_39(runFont);
					run.method_8(runFont);
				}
				else
				{
					ResultFormat.method_39(run.method_6());
				}
				offset2 += length2;
				stringBuilder2.Append(segment.string_0);
				element.Links().Add(run);
			}
			element.SetRawText(stringBuilder2.ToString());
			if (stringBuilder2.Length > 0)
			{
				element.SetAutomatic(false);
			}
		}
		element.SetMode(Kind);
		element.IsPinned = PreserveLines;
		element.IsHighlighted = PreserveSpacing;
		element.IsLinked = KeepFormatting;
	}

	/// <summary>
	/// Rotation is skipped for both -1 and 0. A font is built only when ResultFormat exists, after
	/// scaling it against chart.
	/// </summary>
	internal void ApplyToContainer(TickLabelSettings labels, ChartModel2 chart, Workbook3 workbook)
	{
		if (Level != -1 && Level != 0)
		{
			labels.SetRotationUnchecked(Level);
		}
		if (ResultFormat != null)
		{
			ApplyScale(chart, false);
			labels.method_3(TextUtil.smethod_128(ResultFormat, workbook));
		}
		labels.StackMode(Kind);
		labels.IsStacked = PreserveLines;
		labels.IsVertical = PreserveSpacing;
	}

	/// <summary>
	/// Appends runs after any text the cell already holds and resolves each segment's theme font
	/// inline. The first segment's font becomes the cell font when the field has no ResultFormat.
	/// </summary>
	internal void ApplyToHyperlink(CellFormat4 cell, Workbook3 workbook)
	{
		cell.method_18(DefaultAlignment());
		if (cell.method_0() == null)
		{
			if (class563_0 != null)
			{
				cell.method_1(class563_0);
			}
		}
		else if (class563_0 != null)
		{
			cell.method_0().method_15(class563_0);
			class563_0.method_2(cell.method_0());
		}
		else
		{
			ListBuilder.smethod_5(cell.method_0(), Segments, false);
		}
		if (ResultFormat != null)
		{
			cell.method_34(TextUtil.smethod_128(ResultFormat, workbook));
		}
		if (Segments != null)
		{
			if (cell.method_38() == null)
			{
				cell.method_39(new ArrayList());
			}
			StringBuilder stringBuilder = new StringBuilder();
			int offset = 0;
			// Offsets start at the existing text length. With existing "ab" and segments "cd" and
			// "e", the runs are (2,2) and (4,1) and the text becomes "abcde".
			if (cell.method_21() != null)
			{
				offset = cell.method_21().Length;
			}
			for (int i = 0; i < Segments.Count; i++)
			{
				TextSegment segment = (TextSegment)Segments[i];
				if (segment.string_0 == null)
				{
					continue;
				}
				int length = segment.string_0.Length;
				CellRecord run = new CellRecord(offset, length, workbook, true);
				run.float_0 = Scale;
				FontRecord runFont = null;
				EntryRecord2 format = segment.class2769_0;
				if (segment.class2769_0 != null)
				{
					Workbook2 book = workbook.method_34();
					// This mirrors the first and third cases of ResolveFormat but has no "+" case.
					// The major/minor choice comes from the cell's method_26().method_0(), not
					// from the segment.
					if (string.IsNullOrEmpty(format.method_18()) && (!string.IsNullOrEmpty(format.string_4) || !string.IsNullOrEmpty(format.string_6) || !string.IsNullOrEmpty(format.string_5)))
					{
						if (book.Options().method_48() != Enum832.const_0)
						{
							string themeFont = book.theme.class2815_0.method_2(book.Options().method_48(), format);
							if (themeFont != null)
							{
								segment.class2769_0.method_19(themeFont);
							}
						}
						else
						{
							string themeFont = book.theme.class2815_0.method_11(segment.class2769_0.method_10(), segment.class2769_0.method_12(), format);
							if (themeFont != null)
							{
								segment.class2769_0.method_19(themeFont);
							}
						}
					}
					else if (segment.class2769_0.method_18() == null && cell.method_26().method_0() != null)
					{
						if (book.Options().method_48() != Enum832.const_0)
						{
							bool isMajor = true;
							if (cell.method_26().method_0().ToLower() == "minor")
							{
								isMajor = false;
							}
							string themeFont = book.theme.class2815_0.method_1(book.Options().method_48(), isMajor);
							if (themeFont != null)
							{
								segment.class2769_0.method_19(themeFont);
							}
						}
						else
						{
							bool isMajor2 = true;
							if (cell.method_26().method_0().ToLower() == "minor")
							{
								isMajor2 = false;
							}
							string themeFont = book.theme.class2815_0.method_9(segment.class2769_0.method_10(), segment.class2769_0.method_12(), isMajor2);
							if (themeFont != null)
							{
								segment.class2769_0.method_19(themeFont);
							}
						}
					}
					if (segment.class2769_0.method_22() != null && segment.class2769_0.method_22().method_2())
					{
						segment.class2769_0.method_23(cell.method_26().class2360_0);
					}
					segment.class2769_0.method_37(ResultFormat, 1.0);
					runFont = new FontRecord(workbook, null, true);
					// True only when every character is at most U+00FF or in U+1E00–U+1EFF; the
					// loop stops at the first other character, and an empty string stays false.
					bool isLatin = false;
					if (segment.string_0 != null)
					{
						char[] chars = segment.string_0.ToCharArray();
						foreach (char ch in chars)
						{
							if (ch <= '\u00ff' || (ch >= '\u1e00' && ch <= '\u1eff'))
							{
								isLatin = true;
								continue;
							}
							isLatin = false;
							break;
						}
					}
					// Only such text with no method_18 and no string_4 gets the theme's
					// class2771_1.string_0 as its run font name.
					if (isLatin && segment.class2769_0.method_18() == null && segment.class2769_0.string_4 == null)
					{
						runFont.method_35(book.theme.class2815_0.class2771_1.string_0);
					}
					segment.class2769_0.method_39(runFont);
					run.method_8(runFont);
					segment.class2769_0.method_24().method_1(book);
					run.class2348_0 = segment.class2769_0.method_24();
					run.int_2 = segment.class2769_0.int_0;
				}
				else if (ResultFormat != null)
				{
					ResultFormat.method_39(run.method_6());
				}
				offset += length;
				stringBuilder.Append(segment.string_0);
				cell.method_38().Add(run);
				if (cell.method_6() == null)
				{
					cell.method_7(new ArrayList());
				}
				cell.method_6().Add(Owner);
				// Only index 0 qualifies, so if the first segment is null (skipped above), no run
				// font becomes the cell font.
				if (ResultFormat == null && i == 0 && runFont != null)
				{
					cell.method_34(TextUtil.smethod_127(runFont, workbook));
				}
			}
			if (cell.method_21() != null)
			{
				cell.method_25(cell.method_21() + stringBuilder.ToString());
			}
			else
			{
				cell.method_25(stringBuilder.ToString());
			}
		}
		if (BookmarkName != null)
		{
			cell.method_13().method_0(AttributeKind.const_0, BookmarkName);
		}
	}

	/// <summary>
	/// Loads the instruction as rich text and creates ResultFormat if needed, but never calls
	/// ResolveFormat. Only the first segment is used, and any further segments are ignored.
	/// </summary>
	internal void ApplyToFrame(DisplayUnitLabel label, Workbook3 workbook)
	{
		if (Instruction != null)
		{
			label.LoadRichTextBytes(Instruction);
		}
		if (ResultFormat == null)
		{
			ResultFormat = new EntryRecord2();
		}
		ApplyScale(label.method_15(), false);
		if (Level != -1)
		{
			label.Rotation(Level);
		}
		if (!HasAlignment)
		{
			label.SecondaryAlignment2(Alignment());
		}
		if (!HasDefaultAlignment)
		{
			label.PrimaryAlignment2(DefaultAlignment());
		}
		if (Segments == null)
		{
			FontRecord existingFont = label.method_25();
			if (existingFont != null)
			{
				ResultFormat.method_39(label.BuildSurface());
			}
			else
			{
				FontRecord font = TextUtil.smethod_128(ResultFormat, workbook);
				label.method_27(font);
			}
		}
		else
		{
			TextSegment segment = (TextSegment)Segments[0];
			if (segment.string_0 != null)
			{
				label.SetCustomText(segment.string_0);
				EntryRecord2 format = segment.class2769_0;
				if (segment.class2769_0 == null)
				{
					format = ResultFormat;
				}
				if (format != null)
				{
					FontRecord existingFont = label.method_25();
					if (existingFont != null)
					{
						format.method_39(label.BuildSurface());
					}
					else
					{
						FontRecord font = TextUtil.smethod_128(format, workbook);
						label.method_27(font);
					}
				}
			}
		}
		// The two preserve flags map here to HasOverlay and IsAutoScaled.
		label.LabelPosition(Kind);
		label.HasOverlay = PreserveLines;
		label.IsAutoScaled = PreserveSpacing;
	}
}
