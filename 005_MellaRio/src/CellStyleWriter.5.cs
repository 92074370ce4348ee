/*
 * Turns workbook cell and chart records into the writer's output model. Cell text goes through the
 * book's number-format writers, and date serials are converted with the workbook's 1904 flag
 * first. The palette comes either from theme colors or from the document palette, and series
 * categories and values are built by expanding cell ranges. Label formatting copies text, run
 * fonts, number format and layout onto sinks. The methods share state held on the instance:
 * context, workbook, factory, hasCustomColors and includeHidden.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellStyleWriter : IDisposable
{
	/// <summary>
	/// Returns the cell's raw text unchanged when the value is null or the text is empty. Otherwise
	/// it formats the value with the resolved format. Date cells are first turned from a serial
	/// number into a DateTime.
	/// </summary>
	private string ResolveCellText(CellEntry entry)
	{
		if (entry.Kind == ValueKind5.DateTime)
		{
			if (entry.Value == null || !(entry.GetText() != ""))
			{
				return entry.GetText();
			}
			double number = 0d;
			try
			{
				// This is an unboxing cast, so it succeeds only for a boxed double. A boxed int or
				// a string throws, and the raw text is returned instead.
				number = (double)entry.Value;
			}
			catch
			{
				return entry.GetText();
			}
			string dateFormat = entry.FormatString;
			// An explicit format string takes precedence. The numeric format index is looked up
			// only when no string is set and the index is nonzero.
			if ((dateFormat == null || dateFormat == "") && entry.FormatIndex != 0)
			{
				dateFormat = this.context.GetBook().GetNumberFormats().GetFormatString(entry.FormatIndex);
			}
			DateTime date = DateConverter3.ToDateTime(number, this.workbook.Book().GetOwner().GetBook().UsesDate1904());
			// An empty format string is passed to CreateWriter as null.
			if (dateFormat == "")
			{
				dateFormat = null;
			}
			CellWriter dateWriter = this.context.GetBook().GetNumberFormats().CreateWriter(dateFormat, (object)date, false);
			return dateWriter.GetText();
		}
		if (entry.Value == null || !(entry.GetText() != ""))
		{
			return entry.GetText();
		}
		string format = entry.FormatString;
		if ((format == null || format == "") && entry.FormatIndex != 0)
		{
			format = this.context.GetBook().GetNumberFormats().GetFormatString(entry.FormatIndex);
		}
		if (format == "")
		{
			format = null;
		}
		CellWriter writer = this.context.GetBook().GetNumberFormats().CreateWriter(format, entry.Value, false);
		return writer.GetText();
	}

	/// <summary>
	/// Number always reports success, falling back to 0 if conversion fails. DateTime and Time
	/// succeed only when they have text. Error always fails. Any other kind succeeds with 0.
	/// </summary>
	private bool TryGetNumber(CellEntry entry, out double number)
	{
		switch (entry.Kind)
		{
		case ValueKind5.Number:
			try
			{
				number = Convert.ToDouble(entry.Value);
			}
			catch
			{
				number = 0d;
			}
			return true;
		case ValueKind5.DateTime:
		case ValueKind5.Time:
			if (entry.GetText() != "")
			{
				number = Convert.ToDouble(entry.Value);
				return true;
			}
			number = 0d;
			return false;
		case ValueKind5.Error:
			number = 0d;
			return false;
		default:
			number = 0d;
			return true;
		}
	}

	/// <summary>
	/// Scans in the table's enumeration order and returns the first key whose value matches, or
	/// null when nothing matches.
	/// </summary>
	private object FindKeyForValue(Hashtable table, object value)
	{
		foreach (DictionaryEntry dictionaryEntry in table)
		{
			if (dictionaryEntry.Value.Equals(value))
			{
				return dictionaryEntry.Key;
			}
		}
		return null;
	}

	private void WritePalette(WorkbookContext source)
	{
		// Custom colors copy at most 12 theme colors. When the theme has fewer than 12, the
		// remaining slots keep the default Color.
		if (this.hasCustomColors)
		{
			ThemeColor[] themeColors = source.Theme.Colors;
			Color[] colors = new Color[12];
			for (int index = 0; index < colors.Length && index < themeColors.Length; index++)
			{
				colors[index] = themeColors[index].ToColor();
			}
			this.factory.SetPalette(colors);
			return;
		}
		SortedList styles = source.GetDocument().GetPalette().GetColors();
		// The palette is read by integer keys: keys 24 and up are written first, then keys 8 to
		// 23. Together that fills exactly Count - 8 slots, assuming keys 8 through Count-1 are
		// present.
		Color[] palette = new Color[styles.Count - 8];
		int position = 0;
		for (int key = 24; key < styles.Count; key++)
		{
			int value = (int)styles[key];
			// The packed int holds red in the low byte, then green, then blue. For example,
			// 0x00FF8040 gives R=0x40, G=0x80, B=0xFF.
			palette[position++] = Color.FromArgb(value & 255, (value & 65280) >> 8, (value & 16711680) >> 16);
		}
		for (int key = 8; key < 24; key++)
		{
			int value = (int)styles[key];
			palette[position++] = Color.FromArgb(value & 255, (value & 65280) >> 8, (value & 16711680) >> 16);
		}
		this.factory.SetPalette(palette);
	}

	private void WriteColumnProperties(FormatTarget target, ColumnFormat format)
	{
		if (!target.UsesDefaultWidth)
		{
			// Converts points to pixels and rounds by adding 0.5 before truncating. For example,
			// 54 pt at 96 dpi gives 54*96/72 = 72, and 72.5 truncates to 72.
			format.SetWidth((int)(target.GetWidth() * this.context.GetDocument().GetDpi() / 72f + 0.5f));
		}
		format.SetKey(ItemKeyFactory.ToColumnKey(target.GetKind()));
		BorderInfo border = target.GetBorder();
		if (border != null)
		{
			this.WriteBorder(border, format.GetBorderFormat());
		}
		AreaFill fill = target.GetFill();
		if (fill != null)
		{
			this.WriteTextStyle(fill, format.GetFillFormat());
		}
	}

	private void WriteBorders(ShapeContainer container, FillSink sink)
	{
		// Fill and border are written independently, each only when the container carries that
		// data.
		if (container.GetFillData() != null)
		{
			this.WriteTextStyle(container.GetFill(), sink.GetFillFormat());
		}
		if (container.GetLineData() != null)
		{
			this.WriteBorder(container.GetBorder(), sink.GetBorderFormat());
		}
	}

	private ArrayList CollectValues(CellValue2 value, RangeDataSource cell)
	{
		bool hasHidden = false;
		ArrayList entries = cell.GetEntries(true, this.includeHidden, ref hasHidden);
		ArrayList values = new ArrayList();
		// A single entry is broadcast to the range's count, so one value over a 4-cell range
		// yields four copies. Otherwise the entries are copied in order. The hidden-state flag
		// returned by GetEntries is not used.
		if (entries.Count == 1)
		{
			int count = value.GetRange().GetCount();
			object single = ((CellEntry)entries[0]).Value;
			for (int index = 0; index < count; index++)
			{
				values.Add(single);
			}
		}
		else
		{
			for (int index = 0; index < entries.Count; index++)
			{
				object item = ((CellEntry)entries[index]).Value;
				values.Add(item);
			}
		}
		return values;
	}

	private void WriteCell(CellFormatRecord record, SeriesBase series)
	{
		series.SetPrimaryKey(ItemKeyFactory.ToKey(record.GetPrimaryKind()));
		series.SetName(record.GetName());
		series.SetSecondaryKey(ItemKeyFactory.ToKey(record.GetSecondaryKind()));
		// Categories and values are filled only for a Standard primary kind with a Standard or
		// Category secondary kind. CollectValues never returns null, so its null checks always
		// pass.
		if (record.GetPrimaryKind() == CellKind2.Standard)
		{
			if (record.GetSecondaryKind() == CellKind2.Standard || record.GetSecondaryKind() == CellKind2.Category)
			{
				RangeDataSource categories = record.GetCategoryCell();
				if (!categories.IsEmpty())
				{
					ArrayList categoryValues = this.CollectValues(record.GetSourceValue(), categories);
					if (categoryValues != null)
					{
						series.SetCategories(categoryValues.ToArray());
					}
				}
				else
				{
					// An empty source range hides labels instead of supplying data.
					series.SetLabelPosition(LabelPosition2.Hidden);
				}
			}
			if (record.GetSecondaryKind() == CellKind2.Standard || record.GetSecondaryKind() == CellKind2.Category)
			{
				RangeDataSource valueCell = record.GetValueCell();
				if (!valueCell.IsEmpty())
				{
					ArrayList values = this.CollectValues(record.GetSourceValue(), valueCell);
					if (values != null)
					{
						series.SetValues(values.ToArray());
					}
				}
				else
				{
					series.SetLabelPosition(LabelPosition2.Hidden);
				}
			}
		}
		series.SetStyle(record.GetStyle());
		this.WriteBorder(record, series.GetBorderFormat());
	}

	private void WriteFormatting(ChartNode node, LabelFormat format, RecordKind2 kind)
	{
		// A deleted node gets empty text and skips all other formatting.
		if (node.IsDeleted())
		{
			format.SetText("");
			return;
		}
		if (!node.UsesAutoText())
		{
			if (node.GetText() != null)
			{
				format.SetText(node.GetText());
				if (node.GetRuns() != null)
				{
					bool written = false;
					// With several runs, WriteRuns decides whether the first run's font is
					// applied. A single run always applies it.
					if (node.GetRuns().Count > 1)
					{
						written = this.WriteRuns(node.GetRuns(), node.GetText(), format.GetRunSink());
					}
					if (written || node.GetRuns().Count == 1)
					{
						RichTextRun run = (RichTextRun)node.GetRuns()[0];
						format.GetFillSink().SetFont(this.CreateFont(run.GetFont()));
						Color runColor = run.GetFont().GetColor();
						if (!runColor.IsEmpty)
						{
							Color shownColor = run.GetFont().GetColor();
							// A color with zero alpha is forced opaque by OR-ing in 0xFF000000.
							// For example, 0x00336699 becomes 0xFF336699.
							if (shownColor.A != 0)
							{
								format.GetFillSink().SetColor(run.GetFont().GetColor());
							}
							else
							{
								FillSink runSink = format.GetFillSink();
								Color opaqueColor = run.GetFont().GetColor();
								runSink.SetColor(Color.FromArgb(opaqueColor.ToArgb() | -16777216));
							}
						}
					}
				}
			}
			else
			{
				format.SetText("");
			}
		}
		format.SetRotation(node.GetRotation());
		format.SetOrientation(node.GetOrientation());
		format.SetOffset(node.GetOffset());
		format.SetShowValue(node.GetShowValue());
		format.SetShowName(node.GetShowName());
		format.SetShowKey(node.GetShowKey());
		format.SetPosition(ItemKeyFactory.ToKey(node.GetPosition()));
		if (node.UsesSourceKind)
		{
			format.SetKind(this.ToValueKind(kind));
		}
		else
		{
			format.SetKind(ItemKeyFactory.ToKey(node.GetKind()));
		}
		this.WriteRunStyle(node, format.GetFillSink());
		// When the label has no surface and no resource index of its own, it takes its font from
		// the source cell's state, if that state has one.
		if (node.ResolveSurface() == null && node.GetResourceIndex() == -1 && node.GetSource() != null && node.GetSource() is CellRecord3)
		{
			CellRecord3 record = (CellRecord3)node.GetSource();
			CellValue2 value = record.GetValue();
			if (value.GetState().ResolveSurface() != null || value.GetState().GetResourceIndex() != -1)
			{
				format.GetFillSink().SetFont(this.CreateFont(value.GetState().BuildSurface()));
				Color surfaceColor = value.GetState().BuildSurface().GetColor();
				if (!surfaceColor.IsEmpty)
				{
					Color shownColor = value.GetState().BuildSurface().GetColor();
					if (shownColor.A != 0)
					{
						format.GetFillSink().SetColor(value.GetState().BuildSurface().GetColor());
					}
					else
					{
						FillSink surfaceSink = format.GetFillSink();
						Color opaqueColor = value.GetState().BuildSurface().GetColor();
						surfaceSink.SetColor(Color.FromArgb(opaqueColor.ToArgb() | -16777216));
					}
				}
			}
		}
		format.SetLinkedFormat(node.IsLinkedFormat());
		if (!node.IsLinkedFormat())
		{
			// A nonzero format index takes precedence over the literal format code. Neither is
			// written for linked formats.
			if (node.GetFormatIndex() != 0)
			{
				format.SetFormatCode(this.context.GetBook().GetNumberFormats().GetFormatString(node.GetFormatIndex()));
			}
			else if (node.GetFormatCode() != null && node.GetFormatCode() != "")
			{
				format.SetFormatCode(node.GetFormatCode());
			}
		}
		format.SetSeparator(node.GetSeparator());
		format.SetHorizontalAlignment(ItemKeyFactory.ToKey(node.GetHorizontalAlignment()));
		format.SetVerticalAlignment(ItemKeyFactory.ToKey(node.GetVerticalAlignment()));
		// Absolute layout returns early, so slice coordinates are applied only when no changes are
		// recorded. Slice layout sets absolute to false.
		if (node.HasChanges())
		{
			format.GetFillSink().SetAbsolute(true);
			format.GetFillSink().SetLeft(node.GetLeft());
			format.GetFillSink().SetTop(node.GetTop());
			format.GetFillSink().SetWidth(node.GetBottom());
			format.GetFillSink().SetHeight(node.GetRight());
			return;
		}
		if (node.HasSlice())
		{
			format.GetFillSink().SetAbsolute(false);
			format.GetFillSink().SetLeft(node.GetSliceLeft());
			format.GetFillSink().SetTop(node.GetSliceTop());
			format.GetFillSink().SetWidth(node.GetSliceRight());
			format.GetFillSink().SetHeight(node.GetSliceBottom());
		}
	}
}
