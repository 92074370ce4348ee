/*
 * Collects a list of text runs, each with a string and an optional FontFormat, together with
 * rotation, alignment, ratio and plain-text settings, and writes them onto a shape text box, a
 * border record, an attribute bag, a cell value source or a cell style. SetSingleRun and
 * SetTemplatedText fill the run list, and the Write methods read it along with the shared font and
 * flags. Most writers follow the same order: settle the current font, optionally merge the
 * workbook style into it, resolve its name through WriteFontRuns, and apply rotation and alignment
 * only when they were set. A single run is then written as plain text, while several runs become
 * GridCells with character offsets into the joined text. The value -1 marks rotation and ratio as
 * unset.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Collects text runs with their fonts and writes them to shapes, labels and cell values.
/// For internal purposes only.
/// </summary>
internal class RichTextBuilder
{
	#region Fields
	internal bool isEnabled;
	/// <summary>
	/// Base font for the builder; runs whose hur font is null fall back to it, and writers either
	/// create it or, in WriteRuns, adopt the font passed in when it is null.
	/// </summary>
	internal FontFormat currentFont;
	internal bool isFirstRun;
	/// <summary>
	/// Holds TextRun2 items whose hus string is the run text and whose hur FontFormat is the run's
	/// own font; runs with null text are skipped by every loop.
	/// </summary>
	internal ArrayList runs;
	internal string defaultName;
	/// <summary>
	/// When not null, passed to the target's source or text setter by WriteRuns,
	/// WriteFormattedRuns, WriteTextRuns and WriteLabels.
	/// </summary>
	internal string plainText;
	/// <summary>
	/// -1 means no rotation was requested, so writers store a rotation only when this holds another
	/// value.
	/// </summary>
	internal int rotation = -1;
	/// <summary>
	/// Cleared by the VerticalAlign setter; writers push vertical alignment only once it is false.
	/// </summary>
	internal bool isVerticalAlignDefault = true;
	/// <summary>
	/// Cleared by the PendingKind setter; most writers push horizontal alignment only once it is
	/// false, but WriteParagraphs always writes PendingKind.
	/// </summary>
	internal bool isSpaceStart = true;
	private TextAlignment3 verticalAlign = TextAlignment3.Top;
	/// <summary>
	/// Copied to each GridCell's Ratio in WriteRuns and WriteParagraphs; -1 is the initial value.
	/// </summary>
	internal float ratio = -1f;
	private TextAlignment3 pendingKind = TextAlignment3.Left;
	/// <summary>
	/// Written as the final step of WriteRuns, WriteFormattedRuns, WriteTextRuns, WriteRunHeader
	/// and WriteLabels; WriteParagraphs does not write it.
	/// </summary>
	internal ValueKind2 EmptyValue = ValueKind2.Auto;
	#endregion

	#region Properties
	public TextAlignment3 VerticalAlign
	{
		get { return verticalAlign; }
		set
		{
			verticalAlign = value;
			isVerticalAlignDefault = false;
		}
	}

	public TextAlignment3 PendingKind
	{
		get { return pendingKind; }
		set
		{
			pendingKind = value;
			isSpaceStart = false;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Stores text as plainText and turns the template into the only run after removing one leading
	/// '{' and one trailing '}'. For example, "{abc}" becomes the run "abc", and "{}" becomes a
	/// single empty run. A null template leaves the current runs unchanged.
	/// </summary>
	internal void SetTemplatedText(string text, string template)
	{
		plainText = text;
		if (template == null)
			return;

		if (template.Length > 0 && template[0] == '{')
			template = template.Substring(1);

		// The length is read after the leading brace is removed, so the trailing check looks at
		// the last character of the shortened string.
		int length = template.Length;
		if (length > 0 && template[length - 1] == '}')
			template = template.Substring(0, length - 1);

		SetSingleRun(template);
	}

	/// <summary>
	/// Get string from all runs.
	/// </summary>
	internal string JoinRunText()
	{
		// Returns null when no list exists and an empty string for an empty list; runs with null
		// text add nothing.
		if (runs == null)
			return null;

		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < runs.Count; i++)
		{
			TextRun2 run = (TextRun2)runs[i];
			if (run.hus == null)
				continue;

			builder.Append(run.hus);
		}

		return builder.ToString();
	}

	/// <summary>
	/// Replaces any existing run list with a new one-item list; a null value keeps the previous
	/// runs.
	/// </summary>
	internal void SetSingleRun(string value)
	{
		if (value == null)
			return;

		TextRun2 run = new TextRun2();
		run.hus = value;

		runs = new ArrayList();
		runs.Add(run);
	}

	/// <summary>
	/// Merges the workbook's rlw.pfo font into currentFont, scaled by 1.2 when useLargeScale is set
	/// and by 1 otherwise. currentFont must be non-null whenever such a font exists, so callers
	/// create or check it before calling.
	/// </summary>
	internal void ApplyStyleSource(WorkbookContext2 workbook, bool useLargeScale)
	{
		if (workbook == null)
			return;

		FontFormat font = workbook.rlw.pfo;
		if (font == null)
			return;

		double scale = useLargeScale ? 1.2 : 1d;
		currentFont.yqj(font, scale);
	}

	internal void WriteRuns(FontFormat font, ShapeTextBox shape, SheetContext3 context, bool useLargeScale)
	{
		// With no current font, the passed font is adopted as is, and the style merge and name
		// resolution are skipped for it.
		if (currentFont == null)
		{
			currentFont = font;
		}
		else
		{
			ApplyStyleSource(shape.rka(), useLargeScale);
			WriteFontRuns(currentFont, context);
		}

		// An explicit rotation is stored directly. Otherwise, when the shape's parent is not a
		// Chart record, the shape's own rotation minus one is stored.
		if (rotation != -1)
		{
			shape.StoreRotation(rotation);
		}
		else if (shape.parent != null && shape.parent.txg().rpc() != RecordKind.Chart)
		{
			shape.StoreRotation(shape.GetRotation() - 1);
		}

		if (!isVerticalAlignDefault)
			shape.SetVerticalAlign(VerticalAlign);

		if (!isSpaceStart)
			shape.SetHorizontalAlign(PendingKind);

		if (runs != null && runs.Count > 0)
		{
			// One run is written as plain shape text without cells. The current font is merged
			// into the run's own font, or the current font is used directly when the run has none.
			if (runs.Count == 1)
			{
				TextRun2 run = (TextRun2)runs[0];
				FontFormat runFont = run.hur;
				if (runFont != null)
					runFont.yqj(currentFont, 1d);
				else
					runFont = currentFont;

				CellData3 data = shape.__n2c624232cdd221771294dfbb();
				if (runFont != null)
				{
					WriteFontRuns(runFont, context);
					runFont.yqn(data);
				}

				shape.SetTextInternal(run.hus);
			}
			else
			{
				// Each run gets a GridCell spanning its characters in the joined text. For
				// example, runs "ab" and "cde" yield cells (0,2) and (2,3) and the text "abcde".
				// Null-text runs are skipped without moving start.
				shape.SetCells(new ArrayList());
				StringBuilder builder = new StringBuilder();
				int start = 0;

				for (int i = 0; i < runs.Count; i++)
				{
					TextRun2 run = (TextRun2)runs[i];
					if (run.hus == null)
						continue;

					int length = run.hus.Length;
					GridCell cell = new GridCell(start, length, context, true);
					cell.Ratio = ratio;

					FontFormat runFont = run.hur;
					if (runFont != null)
						run.hur.yqj(currentFont, 1d);
					else
						runFont = currentFont;

					CellData3 data = new CellData3(context, null, true);
					// Each cell's data takes the shape style first, so the run font written next
					// can override it.
					ShapeTextBox.ApplyStyleToShape(shape.rka(), data, useLargeScale);
					if (runFont != null)
					{
						WriteFontRuns(runFont, context);
						runFont.yqj(data);
					}

					cell.SetCachedEntry(data);
					start += length;
					builder.Append(run.hus);
					shape.GetCells().Add(cell);
				}

				shape.SetTextInternal(builder.ToString());
			}
		}

		if (plainText != null)
			shape.SetSource(plainText);

		shape.SetFormat(EmptyValue);
	}

	/// <summary>
	/// Always ensures a current font and merges the shape style into it before resolving names.
	/// Unlike WriteRuns, rotation has no fallback when it is unset.
	/// </summary>
	internal void WriteFormattedRuns(ShapeTextBox shape, SheetContext3 context, bool useLargeScale)
	{
		if (currentFont == null)
			currentFont = new FontFormat();

		ApplyStyleSource(shape.rka(), useLargeScale);
		WriteFontRuns(currentFont, context);

		// 360 is applied only for large scale and only when the Kerning flag is not already set;
		// likewise yqp(true) is called only when the Bold flag is not set.
		if (useLargeScale && !currentFont.ypn.yrc(StyleFlags.Kerning))
			currentFont.yqn(360);

		if (!currentFont.ypn.yrc(StyleFlags.Bold))
			currentFont.yqp(true);

		// A shape without an existing format gets one built from currentFont; otherwise
		// currentFont is merged into the existing data.
		if (shape.rkh() == null)
			shape.rkj(ValueFormatter.angb(currentFont, context));
		else
			currentFont.yqj(shape.__n2c624232cdd221771294dfbb());

		if (rotation != -1)
			shape.StoreRotation(rotation);

		if (!isVerticalAlignDefault)
			shape.SetVerticalAlign(VerticalAlign);

		if (!isSpaceStart)
			shape.SetHorizontalAlign(PendingKind);

		if (runs != null && runs.Count > 0)
		{
			if (runs.Count == 1)
			{
				TextRun2 run = (TextRun2)runs[0];
				FontFormat runFont = run.hur;
				if (runFont == null)
					runFont = currentFont;

				if (runFont != null)
				{
					WriteFontRuns(runFont, context);
					runFont.yqj(shape.__n2c624232cdd221771294dfbb());
				}

				shape.SetTextInternal(run.hus);
			}
			else
			{
				shape.SetCells(new ArrayList());
				StringBuilder builder = new StringBuilder();
				int start = 0;

				for (int i = 0; i < runs.Count; i++)
				{
					TextRun2 run = (TextRun2)runs[i];
					if (run.hus == null)
						continue;

					int length = run.hus.Length;
					GridCell cell = new GridCell(start, length, context, true);

					// A run without its own font writes currentFont into the cell's default entry
					// and gets no cached entry. A run with its own font gets fresh CellData3 after
					// currentFont is merged into it.
					if (run.hur == null)
					{
						currentFont.yqj(cell.GetEntry());
					}
					else
					{
						run.hur.yqj(currentFont, 1d);
						CellData3 data = new CellData3(context, null, true);
						WriteFontRuns(run.hur, context);
						run.hur.yqj(data);
						cell.SetCachedEntry(data);
					}

					start += length;
					builder.Append(run.hus);
					shape.GetCells().Add(cell);
				}

				shape.SetTextInternal(builder.ToString());
			}
		}

		if (plainText != null)
			shape.SetSource(plainText);

		shape.SetFormat(EmptyValue);
	}

	/// <summary>
	/// Resolves a value through evaluation.afne.bbmi.bbme and stores it with yqo. Three cases
	/// apply: yqn is empty while ypv, ypx or ypw is set; yqn starts with a fixed string and equals
	/// one of those three; or yqn is null and yqk is set. A zero zrl() selects the overload that
	/// takes yqq and yqj. A null result leaves the font unchanged.
	/// </summary>
	internal void WriteFontRuns(FontFormat font, SheetContext3 context)
	{
		int stringKey = 1;
		EvaluationContext evaluation = context.tcn();
		string value;

		if (string.IsNullOrEmpty(font.yqn()))
		{
			if (!string.IsNullOrEmpty(font.ypv) || !string.IsNullOrEmpty(font.ypx) || !string.IsNullOrEmpty(font.ypw))
			{
				if ((int)evaluation.afnp().zrl() == 0)
					value = evaluation.afne.bbmi.bbme(font.yqq(), font.yqj(), font);
				else
					value = evaluation.afne.bbmi.bbme(evaluation.afnp().zrl(), font);

				if (value != null)
					font.yqo(value);
				return;
			}
		}
		else if (font.yqn().StartsWith(RecordTableEnumerator.b("", stringKey))
			&& (font.yqn().Equals(font.ypv) || font.yqn().Equals(font.ypx) || font.yqn().Equals(font.ypw)))
		{
			// Here a nonzero zrl() wins first, then a non-null yqq. The last overload is reached
			// only when zrl() is zero and yqq is null.
			if ((int)evaluation.afnp().zrl() != 0)
				value = evaluation.afne.bbmi.bbme(evaluation.afnp().zrl(), font);
			else if (font.yqq() != null)
				value = evaluation.afne.bbmi.bbme(font.yqq(), font.yqj(), font);
			else
				value = evaluation.afne.bbmi.bbme(evaluation.afnp().zrl(), font);

			if (value != null)
				font.yqo(value);
			return;
		}

		// This also returns for a non-empty yqn that matched neither earlier case.
		if (font.yqn() != null || font.yqk() == null)
			return;

		if ((int)evaluation.afnp().zrl() == 0)
		{
			bool isOther = !(font.yqk().ToLower() == RecordTableEnumerator.b("", stringKey));
			value = evaluation.afne.bbmi.bbme(font.yqq(), font.yqj(), isOther);
		}
		else
		{
			bool isOther = !(font.yqk().ToLower() == RecordTableEnumerator.b("", stringKey));
			value = evaluation.afne.bbmi.bbme(evaluation.afnp().zrl(), isOther);
		}

		if (value != null)
			font.yqo(value);
	}

	/// <summary>
	/// Has two paths. With no current font and a BoundsSource from aecg(), only the run text and
	/// run fonts are written, with no rotation, alignment or EmptyValue. Every other case takes the
	/// full path below.
	/// </summary>
	internal void WriteTextRuns(BorderRecord2 record, SheetContext3 context)
	{
		if (plainText != null && plainText != "")
		{
			record.aear(plainText);
			if (record.aeba() != null)
				record.aean(false);
		}

		if (currentFont == null && record.aecg() != null && record.aecg() is BoundsSource)
		{
			if (runs == null)
				return;

			// In the short path, one run sets the text and then either builds the record's format
			// from the run font or merges the font into existing data. A missing text or font ends
			// the method early.
			if (runs.Count == 1)
			{
				TextRun2 run = (TextRun2)runs[0];
				if (run.hus == null)
					return;

				record.aeau(run.hus);
				record.aean(false);
				FontFormat runFont = run.hur;
				if (runFont == null)
					return;

				if (record.rkh() == null)
				{
					WriteFontRuns(runFont, context);
					record.rkj(ValueFormatter.angb(runFont, context));
					return;
				}

				runFont.yqj(record.__n2c624232cdd221771294dfbb());
				return;
			}

			record.aean(new ArrayList());
			StringBuilder text = new StringBuilder();
			int position = 0;

			for (int i = 0; i < runs.Count; i++)
			{
				TextRun2 run = (TextRun2)runs[i];
				if (run.hus == null)
					continue;

				int length = run.hus.Length;
				GridCell cell = new GridCell(position, length, context, true);
				if (run.hur != null)
				{
					CellData3 data = new CellData3(context, null, true);
					WriteFontRuns(run.hur, context);
					run.hur.yqj(data);
					cell.SetCachedEntry(data);
				}

				position += length;
				text.Append(run.hus);
				record.aeay().Add(cell);
			}

			// aean(false) is called only when the joined run text is non-empty.
			if (text.Length > 0)
				record.aean(false);

			record.aeau(text.ToString());
			return;
		}

		if (currentFont == null)
			currentFont = new FontFormat();

		ApplyStyleSource(record.rka(), false);
		if (currentFont != null)
			WriteFontRuns(currentFont, context);

		if (rotation != -1)
			record.aeax(rotation);

		if (!isVerticalAlignDefault)
			record.aean(VerticalAlign);

		if (!isSpaceStart)
			record.aear(PendingKind);

		// With no runs, only the record's format is built or merged from currentFont.
		if (runs == null)
		{
			if (record.rkh() == null)
				record.rkj(ValueFormatter.angb(currentFont, context));
			else
				currentFont.yqj(record.__n2c624232cdd221771294dfbb());
		}
		else if (runs.Count == 1)
		{
			TextRun2 run = (TextRun2)runs[0];
			if (run.hus != null)
			{
				record.aeau(run.hus);
				FontFormat runFont = run.hur;
				if (run.hur == null)
					runFont = currentFont;

				if (runFont != null)
				{
					WriteFontRuns(runFont, context);
					if (record.rkh() == null)
						record.rkj(ValueFormatter.angb(runFont, context));
					else
						runFont.yqj(record.__n2c624232cdd221771294dfbb());
				}
			}
		}
		else
		{
			// The record's format comes from currentFont before the per-run cells are built.
			if (record.rkh() == null)
				record.rkj(ValueFormatter.angb(currentFont, context));
			else
				currentFont.yqj(record.__n2c624232cdd221771294dfbb());

			record.aean(new ArrayList());
			StringBuilder builder = new StringBuilder();
			int start = 0;

			for (int i = 0; i < runs.Count; i++)
			{
				TextRun2 run = (TextRun2)runs[i];
				if (run.hus == null)
					continue;

				int length = run.hus.Length;
				GridCell cell = new GridCell(start, length, context, true);
				if (run.hur == null)
				{
					currentFont.yqj(cell.GetEntry());
				}
				else
				{
					// In this writer, the run font's name is resolved before currentFont is merged
					// into it.
					WriteFontRuns(run.hur, context);
					run.hur.yqj(currentFont, 1d);
					CellData3 data = new CellData3(context, null, true);
					run.hur.yqj(data);
					cell.SetCachedEntry(data);
				}

				start += length;
				builder.Append(run.hus);
				record.aeay().Add(cell);
			}

			record.aeau(builder.ToString());
		}

		record.aeas(EmptyValue);
	}

	/// <summary>
	/// Writes only rotation, a format built from currentFont after the workbook style merge, and
	/// EmptyValue; runs are not read.
	/// </summary>
	internal void WriteRunHeader(AttributeBag bag, WorkbookContext2 workbook, SheetContext3 context)
	{
		if (rotation != -1)
			bag.akro(rotation);

		if (currentFont != null)
		{
			ApplyStyleSource(workbook, false);
			bag.akrk(ValueFormatter.angb(currentFont, context));
		}

		bag.akrq(EmptyValue);
	}

	/// <summary>
	/// Appends runs to any existing source text, so cell offsets start at that text's length. For
	/// example, existing "Hi" plus run "ab" gives the cell (2,2) and the text "Hiab". Font names
	/// are resolved inline here rather than through WriteFontRuns, and the second case reads xpo()
	/// from the source instead of the font's yqk.
	/// </summary>
	internal void WriteParagraphs(CellValueSource source, SheetContext3 context)
	{
		int stringKey = 15;

		source.vxd(PendingKind);
		if (currentFont != null)
			source.vxf(ValueFormatter.angb(currentFont, context));

		if (runs != null)
		{
			if (source.vxr() == null)
				source.vxf(new ArrayList());

			StringBuilder builder = new StringBuilder();
			int start = 0;
			if (source.vxl() != null)
				start = source.vxl().Length;

			for (int i = 0; i < runs.Count; i++)
			{
				TextRun2 run = (TextRun2)runs[i];
				if (run.hus == null)
					continue;

				int length = run.hus.Length;
				GridCell cell = new GridCell(start, length, context, true);
				cell.Ratio = ratio;
				CellData3 data = null;
				FontFormat runFont = run.hur;

				if (run.hur == null)
				{
					if (currentFont != null)
						currentFont.yqj(cell.GetEntry());
				}
				else
				{
					EvaluationContext evaluation = context.tcn();
					string value;

					if (string.IsNullOrEmpty(runFont.yqn())
						&& (!string.IsNullOrEmpty(runFont.ypv) || !string.IsNullOrEmpty(runFont.ypx) || !string.IsNullOrEmpty(runFont.ypw)))
					{
						if ((int)evaluation.afnp().zrl() == 0)
							value = evaluation.afne.bbmi.bbme(run.hur.yqq(), run.hur.yqj(), runFont);
						else
							value = evaluation.afne.bbmi.bbme(evaluation.afnp().zrl(), runFont);

						if (value != null)
							run.hur.yqo(value);
					}
					else if (run.hur.yqn() == null && source.vxd().xpo() != null)
					{
						if ((int)evaluation.afnp().zrl() == 0)
						{
							bool isOther = !(source.vxd().xpo().ToLower() == RecordTableEnumerator.b("", stringKey));
							value = evaluation.afne.bbmi.bbme(run.hur.yqq(), run.hur.yqj(), isOther);
						}
						else
						{
							bool isOther = !(source.vxd().xpo().ToLower() == RecordTableEnumerator.b("", stringKey));
							value = evaluation.afne.bbmi.bbme(evaluation.afnp().zrl(), isOther);
						}

						if (value != null)
							run.hur.yqo(value);
					}

					if (run.hur.yqr() != null && run.hur.yqr().gzn())
						run.hur.yqj(source.vxd().xpc);

					run.hur.yqj(currentFont, 1d);
					data = new CellData3(context, null, true);
					run.hur.yqj(data);
					cell.SetCachedEntry(data);
				}

				start += length;
				builder.Append(run.hus);
				source.vxr().Add(cell);

				// When there is no current font, the source's format comes from the first run's
				// data only. If that run has null text or no font, no format is set.
				if (currentFont == null && i == 0 && data != null)
					source.vxf(ValueFormatter.angb(data, context));
			}

			if (source.vxl() != null)
				source.vxf(source.vxl() + builder.ToString());
			else
				source.vxf(builder.ToString());
		}

		if (defaultName != null)
			source.vxh().ayph(PartKind.Name, defaultName);
	}

	/// <summary>
	/// Writes only the first run's text and font; later runs are not read. Unlike the other
	/// writers, no font name resolution is done.
	/// </summary>
	internal void WriteLabels(CellStyle6 style, SheetContext3 context)
	{
		if (plainText != null)
			style.apil(plainText);

		if (currentFont == null)
			currentFont = new FontFormat();

		ApplyStyleSource(style.rka(), false);

		if (rotation != -1)
			style.apil(rotation);

		if (!isVerticalAlignDefault)
			style.apik(VerticalAlign);

		if (!isSpaceStart)
			style.apil(PendingKind);

		if (runs == null)
		{
			if (style.rkh() == null)
				style.rkj(ValueFormatter.angb(currentFont, context));
			else
				currentFont.yqj(style.__n2c624232cdd221771294dfbb());
		}
		else
		{
			TextRun2 run = (TextRun2)runs[0];
			if (run.hus != null)
			{
				style.apim(run.hus);
				FontFormat runFont = run.hur;
				if (run.hur == null)
					runFont = currentFont;

				if (runFont != null)
				{
					if (style.rkh() == null)
						style.rkj(ValueFormatter.angb(runFont, context));
					else
						runFont.yqj(style.__n2c624232cdd221771294dfbb());
				}
			}
		}

		style.apik(EmptyValue);
	}
	#endregion
}
