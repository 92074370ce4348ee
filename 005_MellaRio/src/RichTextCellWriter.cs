/*
 * Collects a cell's text as a list of runs, plus a base format, indent, alignment overrides, data
 * type and template name, and writes them into several kinds of target objects. ParseTemplate and
 * SetPlainText fill the run list with a single entry. Most Write methods first make sure a base
 * format exists, merge the sheet's format into it through ApplyScaledSize, and copy the indent and
 * any alignment that was explicitly set. They then emit either one run's text and format, or the
 * concatenated text of all runs with one ParsedToken per run giving that run's offset and length.
 * The data type is written last.
 */
using System.Collections;
using System.Text;

internal class RichTextCellWriter
{
	internal bool isEnabled;
	internal CellFormat3 currentFormat;
	internal bool isWrapped;
	/// <summary>
	/// Holds DrawingEntry items: hld is the run text, appended to build the cell text, and hlc is
	/// that run's optional CellFormat3. Entries with null text are skipped everywhere and do not
	/// advance offsets.
	/// </summary>
	internal ArrayList runs;
	internal string styleName;
	internal string templateName;
	/// <summary>
	/// -1 means no indent was given, and the writers then skip writing an indent. WriteRichRuns
	/// instead derives one from the content.
	/// </summary>
	internal int indentLevel = -1;
	/// <summary>
	/// Both flags start true and are cleared only by the alignment setters. Writers push an
	/// alignment only when its flag is false, so the General/Bottom defaults never overwrite a
	/// target's own alignment.
	/// </summary>
	internal bool isDefaultHorizontal = true;
	internal bool isDefaultVertical = true;
	private AlignmentKind horizontalAlignment = AlignmentKind.General;
	private AlignmentKind verticalAlignment = AlignmentKind.Bottom;
	internal DataTypeKind dataType = DataTypeKind.Text;

	public RichTextCellWriter()
	{
	}

	public AlignmentKind HorizontalAlignment
	{
		get
		{
			return horizontalAlignment;
		}
		// Any assignment counts as explicit, even assigning General.
		set
		{
			horizontalAlignment = value;
			isDefaultHorizontal = false;
		}
	}

	public AlignmentKind VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
	}

	/// <summary>
	/// VerticalAlignment has no setter, so this is the only way to mark the vertical alignment as
	/// explicit.
	/// </summary>
	public void SetVerticalAlignment(AlignmentKind value)
	{
		verticalAlignment = value;
		isDefaultVertical = false;
	}

	/// <summary>
	/// The name is stored even when the text is null, and in that case the existing runs are kept.
	/// </summary>
	internal void ParseTemplate(string name, string text)
	{
		templateName = name;
		if (text == null)
		{
			return;
		}
		// At most one leading '{' and one trailing '}' are removed: "{abc}" becomes "abc", and "{"
		// becomes "", which is still stored as a run.
		if (text.Length > 0 && text[0] == '{')
		{
			text = text.Substring(1);
		}
		int length = text.Length;
		if (length > 0 && text[length - 1] == '}')
		{
			text = text.Substring(0, length - 1);
		}
		SetPlainText(text);
	}

	/// <summary>
	/// Returns null when there is no run list, and "" when the list exists but every run's text is
	/// null.
	/// </summary>
	internal string GetRunText()
	{
		if (runs == null)
		{
			return null;
		}
		StringBuilder builder = new StringBuilder();
		for (int index = 0; index < runs.Count; index++)
		{
			DrawingEntry entry = (DrawingEntry)runs[index];
			if (entry.hld != null)
			{
				builder.Append(entry.hld);
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Replaces the whole run list with one unformatted run. A null text leaves the previous runs
	/// in place.
	/// </summary>
	internal void SetPlainText(string text)
	{
		if (text == null)
		{
			return;
		}
		DrawingEntry entry = new DrawingEntry();
		entry.hld = text;
		runs = new ArrayList();
		runs.Add(entry);
	}

	/// <summary>
	/// Merges the sheet's format into currentFormat with factor 1.2 when scaled and 1 otherwise. It
	/// does nothing when the sheet or its format is null. currentFormat must be non-null, and every
	/// caller ensures that before calling.
	/// </summary>
	internal void ApplyScaledSize(SheetContext sheet, bool scaled)
	{
		if (sheet == null)
		{
			return;
		}
		CellFormat3 format = sheet.qqd.oku;
		if (format == null)
		{
			return;
		}
		double scale = scaled ? 1.2 : 1d;
		currentFormat.xid(format, scale);
	}

	internal void WriteRichRuns(CellFormat3 defaultFormat, CellContent content, WorkbookContext context, bool scaled)
	{
		// A missing format is taken from defaultFormat and is not scaled; scaling applies only
		// when this writer already had its own format.
		if (currentFormat == null)
		{
			currentFormat = defaultFormat;
		}
		else
		{
			ApplyScaledSize(content.qoh(), scaled);
		}
		if (indentLevel != -1)
		{
			content.acit(indentLevel);
		}
		else if (content.acib != null)
		{
			content.acit(content.acis() - 1);
		}
		if (!isDefaultHorizontal)
		{
			content.acir(HorizontalAlignment);
		}
		if (!isDefaultVertical)
		{
			content.acip(VerticalAlignment);
		}
		if (runs != null && runs.Count > 0)
		{
			// With a single run, the run's own format is merged with the base format and applied
			// to the content's format object. With no run format, the base format is applied
			// directly.
			if (runs.Count == 1)
			{
				DrawingEntry first = (DrawingEntry)runs[0];
				CellFormat3 format = first.hlc;
				if (format != null)
				{
					format.xid(currentFormat, 1d);
				}
				else
				{
					format = currentFormat;
				}
				CellFormat6 cellFormat = content.__n2c624232cdd221771294dfbb();
				if (format != null)
				{
					format.xih(cellFormat);
				}
				content.aciz(first.hld);
			}
			else
			{
				// With several runs, the text is concatenated and each run gets a token. For runs
				// "ab" and "c", the tokens are (0,2) and (2,1) and the text is "abc".
				content.acir(new ArrayList());
				StringBuilder builder = new StringBuilder();
				int offset = 0;
				for (int index = 0; index < runs.Count; index++)
				{
					DrawingEntry entry = (DrawingEntry)runs[index];
					if (entry.hld == null)
					{
						continue;
					}
					int length = entry.hld.Length;
					ParsedToken token = new ParsedToken(offset, length, context, true);
					CellFormat3 runFormat = entry.hlc;
					if (runFormat != null)
					{
						entry.hlc.xid(currentFormat, 1d);
					}
					else
					{
						runFormat = currentFormat;
					}
					CellFormat6 runCellFormat = new CellFormat6(context, (object)null, true);
					// Each run's format is first initialised from the content's sheet, with
					// scaling, before the run's own or the base format is written over it.
					CellContent.acir(content.qoh(), runCellFormat, scaled);
					if (runFormat != null)
					{
						runFormat.xid(runCellFormat);
					}
					token.aksr(runCellFormat);
					offset += length;
					builder.Append(entry.hld);
					content.aciv().Add(token);
				}
				content.aciz(builder.ToString());
			}
		}
		if (templateName != null)
		{
			content.acip(templateName);
		}
		content.acir(dataType);
	}

	/// <summary>
	/// Unlike WriteRichRuns, this always creates a base format when missing and always merges in
	/// the sheet's format.
	/// </summary>
	internal void WriteRuns(CellContent content, WorkbookContext context, bool scaled)
	{
		if (currentFormat == null)
		{
			currentFormat = new CellFormat3();
		}
		ApplyScaledSize(content.qoh(), scaled);
		// When scaled and the format has no size flag, the size 360 is set. Bold is set whenever
		// no bold flag is present.
		if (scaled && !currentFormat.xhh.xiw(FontFlag.Size))
		{
			currentFormat.xih(360);
		}
		if (!currentFormat.xhh.xiw(FontFlag.Bold))
		{
			currentFormat.xij(true);
		}
		// If the content already has a format object, the base format is merged into it; otherwise
		// a new one is built with XmlHelper.alnv.
		if (content.qoo() != null)
		{
			currentFormat.xid(content.__n2c624232cdd221771294dfbb());
		}
		else
		{
			content.qoq(XmlHelper.alnv(currentFormat, context));
		}
		if (indentLevel != -1)
		{
			content.acit(indentLevel);
		}
		if (!isDefaultHorizontal)
		{
			content.acir(HorizontalAlignment);
		}
		if (!isDefaultVertical)
		{
			content.acip(VerticalAlignment);
		}
		if (runs != null && runs.Count > 0)
		{
			if (runs.Count == 1)
			{
				DrawingEntry first = (DrawingEntry)runs[0];
				CellFormat3 format = first.hlc;
				if (format == null)
				{
					format = currentFormat;
				}
				if (format != null)
				{
					format.xid(content.__n2c624232cdd221771294dfbb());
				}
				content.aciz(first.hld);
			}
			else
			{
				content.acir(new ArrayList());
				StringBuilder builder = new StringBuilder();
				int offset = 0;
				for (int index = 0; index < runs.Count; index++)
				{
					DrawingEntry entry = (DrawingEntry)runs[index];
					if (entry.hld == null)
					{
						continue;
					}
					int length = entry.hld.Length;
					ParsedToken token = new ParsedToken(offset, length, context, true);
					// A run without its own format writes the base format into the token's
					// existing format object instead of allocating a new CellFormat6.
					if (entry.hlc == null)
					{
						currentFormat.xid(token.akst());
					}
					else
					{
						entry.hlc.xid(currentFormat, 1d);
						CellFormat6 runCellFormat = new CellFormat6(context, (object)null, true);
						entry.hlc.xid(runCellFormat);
						token.aksr(runCellFormat);
					}
					offset += length;
					builder.Append(entry.hld);
					content.aciv().Add(token);
				}
				content.aciz(builder.ToString());
			}
		}
		if (templateName != null)
		{
			content.acip(templateName);
		}
		content.acir(dataType);
	}

	/// <summary>
	/// The template name is written only when non-empty, unlike the other writers, which also pass
	/// "".
	/// </summary>
	internal void WriteCellRuns(AttributeSet attributes, WorkbookContext context)
	{
		if (templateName != null && templateName != "")
		{
			attributes.acmg(templateName);
		}
		if (currentFormat == null)
		{
			// For a formula cell with no base format, no base format is created and only the runs
			// are written. When runs is null, nothing more is done.
			if (attributes.acnv() != null && attributes.acnv() is FormulaCell)
			{
				if (runs == null)
				{
					return;
				}
				if (runs.Count != 1)
				{
					attributes.acmc(new ArrayList());
					StringBuilder formulaBuilder = new StringBuilder();
					int formulaOffset = 0;
					for (int index = 0; index < runs.Count; index++)
					{
						DrawingEntry entry = (DrawingEntry)runs[index];
						if (entry.hld == null)
						{
							continue;
						}
						int length = entry.hld.Length;
						ParsedToken token = new ParsedToken(formulaOffset, length, context, true);
						if (entry.hlc != null)
						{
							CellFormat6 runCellFormat = new CellFormat6(context, (object)null, true);
							entry.hlc.xid(runCellFormat);
							token.aksr(runCellFormat);
						}
						formulaOffset += length;
						formulaBuilder.Append(entry.hld);
						attributes.acmn().Add(token);
					}
					// acmc(false) is called only when the concatenated text is non-empty.
					if (formulaBuilder.Length > 0)
					{
						attributes.acmc(false);
					}
					attributes.acmj(formulaBuilder.ToString());
					return;
				}
				// With a single run, the text and flag are written only if the run has text, and a
				// format only if the run has one.
				DrawingEntry single = (DrawingEntry)runs[0];
				if (single.hld == null)
				{
					return;
				}
				attributes.acmj(single.hld);
				attributes.acmc(false);
				CellFormat3 singleFormat = single.hlc;
				if (singleFormat == null)
				{
					return;
				}
				if (attributes.qoo() == null)
				{
					attributes.qoq(XmlHelper.alnv(singleFormat, context));
				}
				else
				{
					singleFormat.xid(attributes.__n2c624232cdd221771294dfbb());
				}
				return;
			}
			// For non-formula cells, an empty base format is created. The sheet merge below never
			// scales here.
			currentFormat = new CellFormat3();
		}
		ApplyScaledSize(attributes.qoh(), false);
		if (indentLevel != -1)
		{
			attributes.acmm(indentLevel);
		}
		if (!isDefaultHorizontal)
		{
			attributes.acmc(HorizontalAlignment);
		}
		if (!isDefaultVertical)
		{
			attributes.acmg(VerticalAlignment);
		}
		// With no runs, only the base format reaches the attributes.
		if (runs == null)
		{
			if (attributes.qoo() == null)
			{
				attributes.qoq(XmlHelper.alnv(currentFormat, context));
			}
			else
			{
				currentFormat.xid(attributes.__n2c624232cdd221771294dfbb());
			}
		}
		else if (runs.Count == 1)
		{
			DrawingEntry first = (DrawingEntry)runs[0];
			if (first.hld != null)
			{
				attributes.acmj(first.hld);
				CellFormat3 format = first.hlc;
				if (first.hlc == null)
				{
					format = currentFormat;
				}
				if (format != null)
				{
					if (attributes.qoo() == null)
					{
						attributes.qoq(XmlHelper.alnv(format, context));
					}
					else
					{
						format.xid(attributes.__n2c624232cdd221771294dfbb());
					}
				}
			}
		}
		else
		{
			// With several runs, the base format is applied to the whole cell first, then each run
			// gets a token over the concatenated text.
			if (attributes.qoo() == null)
			{
				attributes.qoq(XmlHelper.alnv(currentFormat, context));
			}
			else
			{
				currentFormat.xid(attributes.__n2c624232cdd221771294dfbb());
			}
			attributes.acmc(new ArrayList());
			StringBuilder builder = new StringBuilder();
			int offset = 0;
			for (int index = 0; index < runs.Count; index++)
			{
				DrawingEntry entry = (DrawingEntry)runs[index];
				if (entry.hld == null)
				{
					continue;
				}
				int length = entry.hld.Length;
				ParsedToken token = new ParsedToken(offset, length, context, true);
				if (entry.hlc == null)
				{
					currentFormat.xid(token.akst());
				}
				else
				{
					entry.hlc.xid(currentFormat, 1d);
					CellFormat6 runCellFormat = new CellFormat6(context, (object)null, true);
					entry.hlc.xid(runCellFormat);
					token.aksr(runCellFormat);
				}
				offset += length;
				builder.Append(entry.hld);
				attributes.acmn().Add(token);
			}
			attributes.acmj(builder.ToString());
		}
		attributes.acmh(dataType);
	}

	/// <summary>
	/// Writes only the indent, the base format (after the sheet merge) and the data type; runs and
	/// alignments are not written.
	/// </summary>
	internal void WriteFormatted(TextBlockWriter writer, SheetContext sheet, WorkbookContext context)
	{
		if (indentLevel != -1)
		{
			writer.ajaf(indentLevel);
		}
		if (currentFormat != null)
		{
			ApplyScaledSize(sheet, false);
			writer.ajab(XmlHelper.alnv(currentFormat, context));
		}
		writer.ajah(dataType);
	}

	/// <summary>
	/// Appends the runs to any text already present. Offsets start at the existing text's length,
	/// so with "Hi" already present and runs "a" and "bc", the tokens are (2,1) and (3,2) and the
	/// text becomes "Hiabc".
	/// </summary>
	internal void WriteTextElements(FormattedText text, WorkbookContext context)
	{
		text.StartStyle = VerticalAlignment;
		if (currentFormat != null)
		{
			text.Format = XmlHelper.alnv(currentFormat, context);
		}
		if (runs != null)
		{
			if (text.Runs == null)
			{
				text.Runs = new ArrayList();
			}
			StringBuilder builder = new StringBuilder();
			int offset = 0;
			if (text.Text != null)
			{
				offset = text.Text.Length;
			}
			for (int index = 0; index < runs.Count; index++)
			{
				DrawingEntry entry = (DrawingEntry)runs[index];
				if (entry.hld == null)
				{
					continue;
				}
				int length = entry.hld.Length;
				ParsedToken token = new ParsedToken(offset, length, context, true);
				CellFormat6 runCellFormat = null;
				CellFormat3 runFormat = entry.hlc;
				if (entry.hlc == null)
				{
					if (currentFormat != null)
					{
						currentFormat.xid(token.akst());
					}
				}
				else
				{
					StyleSheet styles = context.sfj();
					// When the run's xih() is empty but one of xhp, xhr or xhq is set, a font name
					// is looked up. The lookup's arguments depend on whether styles.adyz().yin()
					// is zero. A null result leaves the run unchanged.
					if (string.IsNullOrEmpty(runFormat.xih())
						&& (!string.IsNullOrEmpty(runFormat.xhp) || !string.IsNullOrEmpty(runFormat.xhr) || !string.IsNullOrEmpty(runFormat.xhq)))
					{
						if ((int)styles.adyz().yin() == 0)
						{
							string fontName = styles.adyo.azmu.azmq(entry.hlc.xik(), entry.hlc.xid(), runFormat);
							if (fontName != null)
							{
								entry.hlc.xii(fontName);
							}
						}
						else
						{
							string fontName = styles.adyo.azmu.azmq(styles.adyz().yin(), runFormat);
							if (fontName != null)
							{
								entry.hlc.xii(fontName);
							}
						}
					}
					else if (entry.hlc.xih() == null && text.Format.whi() != null)
					{
						bool useDefault = true;
						if (text.Format.whi().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
						{
							useDefault = false;
						}
						string fontName;
						if ((int)styles.adyz().yin() == 0)
						{
							fontName = styles.adyo.azmu.azmq(entry.hlc.xik(), entry.hlc.xid(), useDefault);
						}
						else
						{
							fontName = styles.adyo.azmu.azmq(styles.adyz().yin(), useDefault);
						}
						if (fontName != null)
						{
							entry.hlc.xii(fontName);
						}
					}
					if (entry.hlc.xil() != null && entry.hlc.xil().gpz())
					{
						entry.hlc.xid(text.Format.wgw);
					}
					// The base format is merged only after the font name is resolved, and then the
					// run format is copied into a new CellFormat6 for the token.
					entry.hlc.xid(currentFormat, 1d);
					runCellFormat = new CellFormat6(context, (object)null, true);
					entry.hlc.xid(runCellFormat);
					token.aksr(runCellFormat);
				}
				offset += length;
				builder.Append(entry.hld);
				text.Runs.Add(token);
				// With no base format, the format of the first run becomes the text's format, but
				// only if that first run has text and its own format.
				if (currentFormat == null && index == 0 && runCellFormat != null)
				{
					text.Format = XmlHelper.alnv(runCellFormat, context);
				}
			}
			if (text.Text == null)
			{
				text.ReplaceText(builder.ToString());
			}
			else
			{
				text.ReplaceText(text.Text + builder.ToString());
			}
		}
		// The style name is added to the text's styles only when set.
		if (styleName != null)
		{
			text.GetStyles().awqy(AttributeKey.StyleName, styleName);
		}
	}

	internal void WriteAttributes(FieldEntry field, WorkbookContext context)
	{
		if (templateName != null)
		{
			field.annv(templateName);
		}
		if (currentFormat == null)
		{
			currentFormat = new CellFormat3();
		}
		ApplyScaledSize(field.qoh(), false);
		if (indentLevel != -1)
		{
			field.annv(indentLevel);
		}
		if (!isDefaultHorizontal)
		{
			field.annu(HorizontalAlignment);
		}
		if (!isDefaultVertical)
		{
			field.annv(VerticalAlignment);
		}
		// Only the first run's text and format are written; later runs are not written to the
		// field.
		if (runs != null)
		{
			DrawingEntry first = (DrawingEntry)runs[0];
			if (first.hld != null)
			{
				field.annw(first.hld);
				CellFormat3 format = first.hlc;
				if (first.hlc == null)
				{
					format = currentFormat;
				}
				if (format != null)
				{
					if (field.qoo() == null)
					{
						field.qoq(XmlHelper.alnv(format, context));
					}
					else
					{
						format.xid(field.__n2c624232cdd221771294dfbb());
					}
				}
			}
		}
		else
		{
			if (field.qoo() == null)
			{
				field.qoq(XmlHelper.alnv(currentFormat, context));
			}
			else
			{
				currentFormat.xid(field.__n2c624232cdd221771294dfbb());
			}
		}
		// The data type is written after everything else, as in the other writers.
		field.annu(dataType);
	}
}
