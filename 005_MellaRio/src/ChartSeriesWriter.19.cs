/*
 * Writes a chart's series and everything attached to them (data formats, point formats,
 * trendlines, error bars, data labels and legend entries) as a flat stream of records through one
 * shared ContinueRecordWriter. CollectItems makes three passes: series records first, then
 * trendlines, then error bars. It builds a list of SeriesEntry objects whose positions become the
 * index numbers written into later records. EmitAll writes the label records in a separate call.
 * Nested groups are bracketed by a 4147 marker and a matching 4148 marker, so every method must
 * close each group it opens before the next record is written.
 */
using System;
using System.Collections;

internal partial class ChartSeriesWriter
{
	private ContinueRecordWriter writer;
	private EmitContext context;
	private IRenderContext chart;
	/// <summary>
	/// Passed to LinkedDataRecord both for the ordinary series links and for custom error-bar range
	/// formulas.
	/// </summary>
	private int sheetIndex;
	/// <summary>
	/// Read from the context once, here; WriteColor and WriteSeriesHeader use it, while other
	/// methods ask the context again or pass FileVersion.Biff8 directly.
	/// </summary>
	private FileVersion version;
	internal ChartSeriesWriter(ContinueRecordWriter writer, EmitContext context, int sheetIndex, IRenderContext chart)
	{
		this.writer = writer;
		this.context = context;
		this.chart = chart;
		this.sheetIndex = sheetIndex;
		this.version = context.GetVersion();
	}
	/// <summary>
	/// A null color writes nothing; otherwise a TextLinkRecord built from the color is followed by
	/// whatever text records WriteTextLink adds for it.
	/// </summary>
	private void WriteColor(ColorSink color)
	{
		if (color == null)
		{
			return;
		}
		TextLinkRecord link = new TextLinkRecord(this.version, this.context.GetWorkbook());
		link.SetSource(color);
		link.Write(this.writer);
		this.WriteTextLink(link);
	}
	/// <summary>
	/// Writes nothing and returns null for a null link. Formatted content gives a TextRecord, plus
	/// a bracketed FontRecord only when the format kind is Custom and its style has a font.
	/// Unformatted content gives a plain TextRecord only if the link HasContent. The returned
	/// record is ignored by both callers here.
	/// </summary>
	private TextRecord WriteTextLink(TextLinkRecord link)
	{
		TextRecord record = null;
		if (link == null)
		{
			return null;
		}
		if (link.GetContent().IsFormatted())
		{
			TextFormat format = link.GetContent().GetFormat();
			record = new TextRecord();
			record.SetFormat(format);
			record.Write(this.writer);
			FontData font = null;
			if (format.GetKind() == FormatKind.Custom)
			{
				font = format.GetStyle().GetFont();
			}
			if (font != null)
			{
				this.writer.WriteMarker(4147);
				FontRecord fontRecord = new FontRecord(font);
				fontRecord.Write(this.writer);
				this.writer.WriteMarker(4148);
			}
		}
		else if (link.HasContent())
		{
			record = new TextRecord();
			record.SetContent(link.GetContent());
			record.Write(this.writer);
		}
		return record;
	}
	/// <summary>
	/// Nothing is written when there is neither a clip nor a font index (-1). A clip's font index
	/// replaces the one passed in. For example, with clip null, fontIndex 5 and no runs, a single
	/// FontIndexRecord holding 5 is written.
	/// </summary>
	private void WriteFontReference(ClipContext clip, int fontIndex, int length, ArrayList runs)
	{
		if (clip == null && fontIndex == -1)
		{
			return;
		}
		if (clip != null)
		{
			fontIndex = clip.GetFontIndex();
		}
		if (runs != null && runs.Count > 0)
		{
			RunListRecord runList = new RunListRecord();
			// Build returns -1 when the runs must be written out; any other value is written alone
			// as the font index, and the run list is dropped.
			int runIndex = runList.Build(length, fontIndex, runs);
			if (runIndex != -1)
			{
				FontIndexRecord runRecord = new FontIndexRecord(runIndex);
				runRecord.Write(this.writer);
				return;
			}
			FontIndexRecord indexRecord = new FontIndexRecord(fontIndex);
			indexRecord.Write(this.writer);
			runList.Write(this.writer);
			return;
		}
		FontIndexRecord fontRecord = new FontIndexRecord(fontIndex);
		fontRecord.Write(this.writer);
	}
	/// <summary>
	/// The order of the passes is what makes the entry indices line up. The first N entries are the
	/// series (kind 0), so trendlines start at index N, and error bars are appended after them. For
	/// example, with two series, one trendline on series 0 and a Both X error bar on series 1, the
	/// list is [S0, S1, T, E+, E−], and the two error-bar bodies carry entry indices 3 and 4.
	/// </summary>
	internal ArrayList CollectItems()
	{
		LayoutSource source;
		ArrayList entries = new ArrayList();
		for (int i = 0; i < this.chart.GetSeries().Count; i++)
		{
			this.WriteSeries(this.chart.GetSeries().GetAt(i), i);
			entries.Add(new SeriesEntry(this.chart.GetSeries().GetAt(i), 0));
		}
		for (int i = 0; i < this.chart.GetSeries().Count; i++)
		{
			source = this.chart.GetSeries().GetAt(i);
			if (source.GetTrendlines() != null && source.GetTrendlines().Count > 0)
			{
				// The series count is passed as the start, so trendlines are sorted only among the
				// entries that follow the series entries.
				this.InsertTrendlines(source, i, entries, this.chart.GetSeries().Count);
			}
		}
		this.WriteTrendlines(entries, this.chart.GetSeries().Count);
		for (int i = 0; i < this.chart.GetSeries().Count; i++)
		{
			source = this.chart.GetSeries().GetAt(i);
			this.EmitEntry(source.GetXErrorBar(), i, entries);
			this.EmitEntry(source.GetYErrorBar(), i, entries);
		}
		EndMarkerRecord marker = new EndMarkerRecord(this.chart);
		// The position is taken before Write, so the stored marker points at the start of its own
		// record.
		marker.Position = this.writer.GetPosition();
		marker.Write(this.writer);
		this.chart.SetEndMarker(marker);
		return entries;
	}
	/// <summary>
	/// Null or None-direction error bars write nothing. Each written half becomes one body and one
	/// kind-2 entry; Marked is true only for the plus half.
	/// </summary>
	internal void EmitEntry(ErrorBarSource errorBar, int seriesIndex, ArrayList entries)
	{
		if (errorBar == null || errorBar.GetDirection() == ErrorBarDirection.None)
		{
			return;
		}
		// With custom values, each non-null range is written whatever the stored direction is, and
		// the direction is set temporarily so the record carries the matching side.
		if (errorBar.GetValueType() == ErrorBarValueType.Custom)
		{
			ErrorBarDirection direction = errorBar.GetDirection();
			if (errorBar.GetPlusRange() != null)
			{
				errorBar.SetDirection(ErrorBarDirection.Plus);
				this.EmitBody(errorBar, this.context.GetWorkbook(), seriesIndex, errorBar.GetPlusRange(), entries.Count);
				this.AddEntry(errorBar, 2, true, entries);
			}
			if (errorBar.GetMinusRange() != null)
			{
				errorBar.SetDirection(ErrorBarDirection.Minus);
				this.EmitBody(errorBar, this.context.GetWorkbook(), seriesIndex, errorBar.GetMinusRange(), entries.Count);
				this.AddEntry(errorBar, 2, false, entries);
			}
			// Puts back the direction changed above, so the source object is left as it was found.
			errorBar.SetDirection(direction);
		}
		else if (errorBar.GetDirection() != ErrorBarDirection.Both)
		{
			this.EmitBody(errorBar, this.context.GetWorkbook(), seriesIndex, null, entries.Count);
			this.AddEntry(errorBar, 2, errorBar.GetDirection() == ErrorBarDirection.Plus, entries);
		}
		else
		{
			// Both is split into a Plus body and a Minus body, then Both is restored.
			errorBar.SetDirection(ErrorBarDirection.Plus);
			this.EmitBody(errorBar, this.context.GetWorkbook(), seriesIndex, null, entries.Count);
			this.AddEntry(errorBar, 2, true, entries);
			errorBar.SetDirection(ErrorBarDirection.Minus);
			this.EmitBody(errorBar, this.context.GetWorkbook(), seriesIndex, null, entries.Count);
			this.AddEntry(errorBar, 2, false, entries);
			errorBar.SetDirection(ErrorBarDirection.Both);
		}
	}
	/// <summary>
	/// entryIndex must be the position the matching AddEntry call is about to fill, which is why
	/// callers pass entries.Count. The series record is always written as Biff8 here, whatever
	/// version the writer was created with.
	/// </summary>
	internal void EmitBody(ErrorBarSource errorBar, WorkbookData workbook, int seriesIndex, FormulaData range, int entryIndex)
	{
		SeriesRecord series = new SeriesRecord(FileVersion.Biff8);
		series.Apply(errorBar);
		series.Write(this.writer);
		this.writer.WriteMarker(4147);
		// Link slots 0 to 3 are always written; slot 1 carries the range formula instead when a
		// custom range is given.
		for (int i = 0; i < 4; i++)
		{
			LinkedDataRecord linkedData = new LinkedDataRecord();
			if (i == 1 && range != null)
			{
				linkedData.WriteFormula(1, range, this.sheetIndex, this.writer, 0);
			}
			else
			{
				linkedData.SetLinkIndex(i);
				linkedData.Write(this.writer);
			}
		}
		PacketBuilder packet = new PacketBuilder();
		packet.SetCode(entryIndex);
		packet.Write(this.writer);
		this.writer.WriteMarker(4147);
		ChartFormatRecord format = new ChartFormatRecord();
		format.Write(this.writer);
		LineFormatRecord line = new LineFormatRecord(FileVersion.Biff8, workbook);
		// For automatic bars the line record is written with defaults only.
		if (!errorBar.IsAutomatic())
		{
			line.Apply(errorBar, false);
		}
		line.Write(this.writer);
		TextLinkRecord link = new TextLinkRecord(FileVersion.Biff8, workbook);
		link.Write(this.writer);
		FrameRecord frame = new FrameRecord();
		frame.Write(this.writer);
		MarkerRecord marker = new MarkerRecord(FileVersion.Biff8, workbook);
		marker.Write(this.writer);
		this.writer.WriteMarker(4148);
		GroupLinkRecord group = new GroupLinkRecord();
		// The group number is one-based; series index 0 is written as group 1.
		group.SetGroup((ushort)(seriesIndex + 1));
		group.Write(this.writer);
		ErrorBarRecord errorRecord = new ErrorBarRecord();
		errorRecord.Apply(errorBar);
		errorRecord.Write(this.writer);
		this.writer.WriteMarker(4148);
	}
	/// <summary>
	/// The kind byte follows the callers: 0 for series, 1 for trendlines and 2 for error-bar
	/// halves.
	/// </summary>
	private void AddEntry(object source, byte kind, bool marked, ArrayList entries)
	{
		SeriesEntry entry = new SeriesEntry(source, kind);
		entry.Marked = marked;
		entries.Add(entry);
	}
	private void WriteSeries(LayoutSource source, int index)
	{
		this.WriteSeriesHeader(source);
		// This marker is left open here and closed by the final 4148 at the end of EmitColumn.
		this.writer.WriteMarker(4147);
		new LinkedDataRecord().WriteSeriesLinks(this.chart, source, this.context, this.sheetIndex, this.writer);
		this.EmitColumn(source, index, source.GetGroupIndex(), source.GetKind());
	}
	private void WriteSeriesHeader(LayoutSource source)
	{
		SeriesRecord series = new SeriesRecord(this.version);
		series.Apply(source, source.GetKind());
		series.Write(this.writer);
	}
	/// <summary>
	/// Point labels are written only when visible or carrying custom text; a series-wide label uses
	/// point index 65535.
	/// </summary>
	internal void EmitAll(IRenderContext renderContext)
	{
		for (int i = 0; i < renderContext.GetSeries().Count; i++)
		{
			LayoutSource source = renderContext.GetSeries().GetAt(i);
			if (source.GetPoints() != null)
			{
				for (int j = 0; j < source.GetLabels().GetCount(); j++)
				{
					DataPoint point = source.GetLabels().GetAt(j);
					if (point.GetLabel() != null && (point.GetLabel().IsVisible() || point.GetLabel().HasCustomText()))
					{
						this.EmitRecord(point.GetLabel(), i, point.Index);
					}
				}
			}
			if (source.GetLabel() != null && source.GetLabel().IsVisible())
			{
				this.EmitRecord(source.GetLabel(), i, 65535);
			}
		}
		// Trendline labels are numbered from the series count upward. The counter advances for
		// every border item, labelled or not, so the numbers keep matching the items' positions.
		int seriesIndex = renderContext.GetSeries().Count;
		for (int i = 0; i < renderContext.GetSeries().Count; i++)
		{
			LayoutSource source = renderContext.GetSeries().GetAt(i);
			if (source.GetTrendlines() != null && source.GetBorderItems().Count != 0)
			{
				for (int j = 0; j < source.GetBorderItems().Count; j++)
				{
					BorderItem item = source.GetBorderItems().GetAt(j);
					if (item.GetDataLabels() != null)
					{
						this.EmitRecord(item.GetLabel(), seriesIndex, 65535);
					}
					seriesIndex++;
				}
			}
		}
	}
	/// <summary>
	/// The data format uses point index 65535 to cover the whole series, with groupIndex as its
	/// third field.
	/// </summary>
	internal void EmitColumn(LayoutSource source, int index, int groupIndex, RecordKind kind)
	{
		bool automatic = false;
		if (source.GetFill() != null)
		{
			automatic = source.GetFormat().IsAuto;
		}
		this.WriteDataFormat(65535, index, groupIndex, automatic);
		this.writer.WriteMarker(4147);
		ChartFormatRecord format = new ChartFormatRecord();
		if (ShapeHelper.UsesFormat(source.GetKind()))
		{
			format.Apply(source.GetSeriesFormat());
		}
		format.Write(this.writer);
		// When inherit is true, missing line, color and marker settings fall back to the group's
		// values, and their records are still written even if both are absent.
		bool inherit = false;
		if (source.GetFill() != null)
		{
			inherit = !source.GetFormat().IsDefault();
		}
		// Any series label forces inheritance. A marker forces it only when the group's options
		// exist and are not varied.
		inherit |= source.GetLabel() != null;
		if (source.GetGroup().GetOptions() != null && !source.GetGroup().GetOptions().IsVaried() && !inherit)
		{
			inherit = source.GetMarker() != null;
		}
		TextWriter lineFormat = source.GetLineFormat();
		if (lineFormat == null && inherit)
		{
			lineFormat = source.GetGroup().GetLineFormat();
		}
		if (lineFormat != null || inherit)
		{
			LineFormatRecord line = new LineFormatRecord(this.context.GetVersion(), this.context.GetWorkbook());
			if (lineFormat != null)
			{
				line.Apply(lineFormat, index);
			}
			line.Write(this.writer);
		}
		ColorSink color = source.GetColor();
		if (color == null && inherit)
		{
			color = source.GetGroup().GetColor();
		}
		TextLinkRecord link = null;
		if (color != null || inherit)
		{
			link = new TextLinkRecord(this.context.GetVersion(), this.context.GetWorkbook());
			if (color != null)
			{
				link.SetSource(color);
			}
			link.Write(this.writer);
		}
		// The link is never null here, because a non-null color always creates it above.
		if (color != null)
		{
			this.WriteTextLink(link);
		}
		if (source.GetGroup().GetFrame() != null)
		{
			FrameRecord frame = new FrameRecord();
			frame.Apply(source.GetGroup().GetFrame());
			frame.Write(this.writer);
		}
		// The flags record is written only if at least one of the three properties is set.
		if (source.IsSmoothed() || source.Is3D() || source.HasShadow())
		{
			SeriesFlagsRecord flags = new SeriesFlagsRecord(source.IsSmoothed(), source.HasShadow(), source.Is3D());
			flags.Write(this.writer);
		}
		MarkerFormat marker = source.GetMarker();
		if (marker == null && inherit)
		{
			marker = source.GetGroup().GetMarker();
		}
		if (marker != null || inherit)
		{
			MarkerRecord markerRecord = new MarkerRecord(this.context.GetVersion(), this.context.GetWorkbook());
			if (marker != null)
			{
				markerRecord.Apply(marker, index);
			}
			markerRecord.Write(this.writer);
		}
		if (source.GetLabel() != null && source.GetLabel().HasLayout())
		{
			LayoutRecord layout = new LayoutRecord();
			layout.Apply(source.GetLabel(), this.context.GetVersion());
			layout.Write(this.writer);
		}
		// The outer 12 block stays open until after the legend records below; only the inner 14
		// block closes right after the picture.
		bool hasPicture = false;
		if (source.GetFill() != null && source.GetFill().Picture != null)
		{
			hasPicture = true;
			StartBlockRecord start = new StartBlockRecord();
			start.Set(12, 0, index, 0);
			start.Write(this.writer);
			StartBlockRecord block = new StartBlockRecord();
			block.Set(14, index, 65535, 0);
			block.Write(this.writer);
			PictureRecord picture = new PictureRecord();
			picture.Set(0, source.GetFill().Picture);
			picture.Write(this.writer);
			EndBlockRecord blockEnd = new EndBlockRecord();
			blockEnd.Set(14, 0, 0, 0);
			blockEnd.Write(this.writer);
		}
		// Closes the group opened after the data format; point formats follow outside it.
		this.writer.WriteMarker(4148);
		if (source.GetPoints() != null && source.GetPoints().GetCount() > 0)
		{
			this.WritePoints(source, index, kind);
		}
		// The second word is the byte count that follows, as in WriteDataFormat's 8 for four
		// 16-bit fields; here it is the 2 bytes of the series index.
		this.writer.WriteWord(4165);
		this.writer.WriteWord(2);
		this.writer.Write((short)source.GetIndex());
		// For radial, ring or area series, or for a lone vary-colors series, every legend entry is
		// written once while the first series is processed. Otherwise only this series' own entry
		// is written, and only if it is deleted or clipped.
		if (this.chart.GetDataTable() != null && this.chart.GetDataTable().GetSource() != null && this.chart.GetLegend().GetEntries().Count != 0)
		{
			LegendEntryCollection legendEntries = this.chart.GetLegend().GetEntries();
			if (ShapeHelper.IsRadial(source.GetKind()) || ShapeHelper.IsRing(source.GetKind()) || ShapeHelper.IsArea(source.GetKind()) || (this.chart.GetSeries().Count == 1 && source.IsVaryColors()))
			{
				if (index == 0)
				{
					foreach (LegendEntry entry in legendEntries)
					{
						this.WriteLegendEntry(entry, entry.GetIndex());
					}
				}
			}
			else
			{
				LegendEntry entry = legendEntries.Find(index);
				if (entry != null && (entry.IsDeleted() || entry.GetClip() != null))
				{
					this.WriteLegendEntry(entry, 65535);
				}
			}
		}
		if (hasPicture)
		{
			EndBlockRecord end = new EndBlockRecord();
			end.Set(12, 0, 0, 0);
			end.Write(this.writer);
		}
		this.writer.WriteMarker(4148);
	}
	/// <summary>
	/// A deleted entry is the bare record. Otherwise two nested groups are opened, and both are
	/// closed by the two 4148 markers at the end.
	/// </summary>
	private void WriteLegendEntry(LegendEntry entry, int index)
	{
		LegendEntryRecord record = new LegendEntryRecord(entry.IsDeleted(), index);
		record.Write(this.writer);
		if (entry.IsDeleted())
		{
			return;
		}
		this.writer.WriteMarker(4147);
		TextBlockRecord text = new TextBlockRecord(this.context.GetVersion());
		text.Apply(entry.GetPosition());
		text.Apply(entry.GetLayout());
		text.Write(this.writer);
		this.writer.WriteMarker(4147);
		PositionRecord position = new PositionRecord(false);
		position.Write(this.writer);
		this.WriteFontReference(entry.GetClip(), entry.GetFontIndex(), 0, null);
		LinkedDataRecord linkedData = new LinkedDataRecord();
		linkedData.SetDefault();
		linkedData.Write(this.writer);
		this.writer.WriteMarker(4148);
		this.writer.WriteMarker(4148);
	}
	/// <summary>
	/// Default points are skipped entirely. Every other point always gets line, frame and marker
	/// records, even when it has no settings of its own.
	/// </summary>
	private void WritePoints(LayoutSource source, int index, RecordKind kind)
	{
		PointCollection points = source.GetPoints();
		for (int i = 0; i < source.GetPoints().GetCount(); i++)
		{
			DataPoint point = points.GetAt(i);
			if (point.IsDefault())
			{
				continue;
			}
			// Unlike the series-wide data format, the series index is passed as both the series
			// field and the order field.
			this.WriteDataFormat(point.Index, index, index, point.GetFormat().IsAuto);
			this.writer.WriteMarker(4147);
			ChartFormatRecord format = new ChartFormatRecord();
			format.Apply(source.GetPointFormat());
			format.Write(this.writer);
			LineFormatRecord line = new LineFormatRecord(this.context.GetVersion(), this.context.GetWorkbook());
			line.Apply(point.GetLineFormat(), false);
			line.Write(this.writer);
			this.WriteColor(point.GetColor());
			FrameRecord frame = new FrameRecord();
			if (point.GetFrame() != null)
			{
				frame.Apply(point.GetFrame());
			}
			frame.Write(this.writer);
			MarkerRecord marker = new MarkerRecord(this.context.GetVersion(), this.context.GetWorkbook());
			marker.Apply(point.GetMarker(), index);
			marker.Write(this.writer);
			if (point.GetLabel() != null && point.GetLabel().HasLayout())
			{
				LayoutRecord layout = new LayoutRecord();
				layout.Apply(point.GetLabel(), this.context.GetVersion());
				layout.Write(this.writer);
			}
			this.writer.WriteMarker(4148);
		}
	}
	/// <summary>
	/// Insertion sort by GetOrder over the entries from start onward. A tie goes after the existing
	/// entry, because only a strictly smaller order stops the scan. For example, with orders [0, 2]
	/// already present, a trendline of order 1 lands between them. The cast holds because error-bar
	/// entries are only added after this pass.
	/// </summary>
	private void InsertTrendlines(LayoutSource source, int seriesIndex, ArrayList entries, int start)
	{
		BorderItemCollection trendlines = source.GetTrendlines();
		for (int i = 0; i < trendlines.Count; i++)
		{
			BorderItem trendline = trendlines.GetAt(i);
			SeriesEntry entry = new SeriesEntry(trendline, 1);
			entry.GroupIndex = seriesIndex;
			entry.Order = i;
			int position = start;
			while (position < entries.Count)
			{
				BorderItem current = (BorderItem)((SeriesEntry)entries[position]).Source;
				if (trendline.GetOrder() < current.GetOrder())
				{
					break;
				}
				position++;
			}
			if (position >= entries.Count)
			{
				entries.Add(entry);
			}
			else
			{
				entries.Insert(position, entry);
			}
		}
	}
	/// <summary>
	/// Each trendline's packet gets its position in the list and its index within its own series'
	/// trendline list. The legend lookup uses the trendline's order offset by the series count.
	/// </summary>
	private void WriteTrendlines(ArrayList entries, int start)
	{
		for (int i = start; i < entries.Count; i++)
		{
			SeriesEntry entry = (SeriesEntry)entries[i];
			BorderItem trendline = (BorderItem)entry.Source;
			LayoutSource owner = trendline.GetOwner();
			owner.GetKind();
			SeriesRecord series = new SeriesRecord(FileVersion.Biff8);
			series.Apply(trendline);
			series.Write(this.writer);
			this.writer.WriteMarker(4147);
			for (int j = 0; j < 4; j++)
			{
				LinkedDataRecord linkedData = new LinkedDataRecord();
				linkedData.SetLinkIndex(j);
				linkedData.Write(this.writer);
				if (j == 0 && !trendline.HasAutoName())
				{
					SeriesNameRecord name = new SeriesNameRecord(FileVersion.Biff8, trendline.GetName());
					name.Write(this.writer);
				}
			}
			PacketBuilder packet = new PacketBuilder();
			packet.SetRange(i, entry.Order);
			packet.Write(this.writer);
			this.writer.WriteMarker(4147);
			ChartFormatRecord format = new ChartFormatRecord();
			format.Write(this.writer);
			LineFormatRecord line = new LineFormatRecord(this.context.GetVersion(), this.context.GetWorkbook());
			if (!trendline.IsAutomatic())
			{
				line.Apply(trendline, false);
			}
			line.Write(this.writer);
			TextLinkRecord link = new TextLinkRecord(this.context.GetVersion(), this.context.GetWorkbook());
			link.Write(this.writer);
			FrameRecord frame = new FrameRecord();
			frame.Write(this.writer);
			MarkerRecord marker = new MarkerRecord(this.context.GetVersion(), this.context.GetWorkbook());
			marker.Write(this.writer);
			this.writer.WriteMarker(4148);
			GroupLinkRecord group = new GroupLinkRecord();
			// GroupIndex was set by InsertTrendlines to the owning series' index, made one-based
			// here.
			group.SetGroup((ushort)(entry.GroupIndex + 1));
			group.Write(this.writer);
			TrendlineRecord trendRecord = new TrendlineRecord();
			trendRecord.Apply(trendline);
			trendRecord.Write(this.writer);
			if (this.chart.GetDataTable() != null && this.chart.GetDataTable().GetSource() != null && this.chart.GetLegend().GetEntries().Count != 0)
			{
				LegendEntryCollection legendEntries = this.chart.GetLegend().GetEntries();
				if (!ShapeHelper.IsRadial(owner.GetKind()) && !ShapeHelper.IsRing(owner.GetKind()) && !ShapeHelper.IsArea(owner.GetKind()) && !(this.chart.GetSeries().Count == 1 && owner.IsVaryColors()))
				{
					LegendEntry legendEntry = legendEntries.Find(trendline.GetOrder() + start);
					if (legendEntry != null && (legendEntry.IsDeleted() || legendEntry.GetClip() != null))
					{
						this.WriteLegendEntry(legendEntry, 65535);
					}
				}
			}
			this.writer.WriteMarker(4148);
		}
	}
	/// <summary>
	/// Writes a fixed record: id 4102, a length of 8, three 16-bit indices truncated by the ushort
	/// casts, and a word that is 1 when automatic and 0 otherwise.
	/// </summary>
	private void WriteDataFormat(int pointIndex, int seriesIndex, int order, bool automatic)
	{
		this.writer.WriteWord(4102);
		this.writer.WriteWord(8);
		this.writer.Write((ushort)pointIndex);
		this.writer.Write((ushort)seriesIndex);
		this.writer.Write((ushort)order);
		if (automatic)
		{
			this.writer.WriteWord(1);
			return;
		}
		this.writer.WriteWord(0);
	}
	/// <summary>
	/// Font runs are used only when runs exist and the text is non-empty, with the text's length as
	/// the run span; otherwise only the font index is written.
	/// </summary>
	internal void EmitRecord(TextLabel label, int seriesIndex, int pointIndex)
	{
		TextBlockRecord text = new TextBlockRecord(this.context.GetVersion());
		text.Apply(label);
		text.Write(this.writer);
		this.writer.WriteMarker(4147);
		PositionRecord position = new PositionRecord(false);
		position.Apply(label);
		position.Write(this.writer);
		if (label.GetRuns() != null && label.GetRuns().Count > 0 && label.GetText() != null && label.GetText().Length > 0)
		{
			this.WriteFontReference(label.GetClip(), label.GetFontIndex(), label.GetText().Length, label.GetRuns());
		}
		else
		{
			this.WriteFontReference(label.GetClip(), label.GetFontIndex(), 0, null);
		}
		LinkedDataRecord linkedData = new LinkedDataRecord();
		linkedData.Apply(label, this.context, this.context.GetVersion(), label.LinkData);
		linkedData.Write(this.writer);
		// The name record is written only for non-automatic, non-empty text.
		if (!label.IsAutoText() && label.GetText() != null && label.GetText() != "")
		{
			SeriesNameRecord name = new SeriesNameRecord(this.context.GetVersion(), label.GetText());
			name.Write(this.writer);
		}
		// The label is itself passed as the ShapeFormat, so its shape and line settings go into a
		// nested shape group.
		if (!label.IsDeleted() && label.HasShape())
		{
			this.EmitStatement(label);
		}
		ObjectLinkRecord objectLink = new ObjectLinkRecord();
		objectLink.Set(4, seriesIndex, pointIndex);
		objectLink.Write(this.writer);
		bool hasExtension = label.HasExtension();
		bool hasData = label.ExtensionData != null;
		// A single 2 block wraps both optional parts and is written only if at least one of them
		// is present.
		if (hasExtension || hasData)
		{
			StartBlockRecord start = new StartBlockRecord();
			start.Set(2, 5, pointIndex, seriesIndex);
			start.Write(this.writer);
		}
		if (hasExtension)
		{
			ExtensionRecord extension = new ExtensionRecord();
			extension.Apply(label);
			extension.Write(this.writer);
		}
		if (hasData)
		{
			// A rotated label stores 0. Otherwise the flags are XORed with the mask and then bit 0
			// is toggled: flags 6 and mask 2 give 4, then 5. The result overwrites bytes 12 to 15
			// of the label's own ExtensionData, in the machine's byte order.
			int flags = 0;
			if (!label.IsRotated())
			{
				flags = label.GetFlags() ^ label.GetMask();
				flags ^= 1;
			}
			Array.Copy(BitConverter.GetBytes(flags), 0, label.ExtensionData, 12, 4);
			int length = label.ExtensionData.Length;
			// The buffer holds a two-byte header, then the first two bytes of the int length from
			// BitConverter, then the data, so it is four bytes longer than the data.
			byte[] buffer = new byte[length + 4];
			buffer[0] = 157;
			buffer[1] = 8;
			Array.Copy(BitConverter.GetBytes(length), 0, buffer, 2, 2);
			Array.Copy(label.ExtensionData, 0, buffer, 4, length);
			this.writer.Write(buffer);
		}
		if (hasExtension || hasData)
		{
			EndBlockRecord end = new EndBlockRecord();
			end.Set(2, 0, 0, 0);
			end.Write(this.writer);
		}
		this.writer.WriteMarker(4148);
	}
	/// <summary>
	/// Rounded shapes use record type 3 and others type 2; the line format and color are nested in
	/// one bracketed group.
	/// </summary>
	internal void EmitStatement(ShapeFormat shape)
	{
		ShapeFormatRecord record;
		if (shape.IsRounded())
		{
			record = new ShapeFormatRecord(3);
		}
		else
		{
			record = new ShapeFormatRecord(2);
		}
		record.Apply(shape);
		record.Write(this.writer);
		this.writer.WriteMarker(4147);
		LineFormatRecord line = new LineFormatRecord(this.context.GetVersion(), this.context.GetWorkbook());
		line.Apply(shape.GetLineFormat(), false);
		line.Write(this.writer);
		this.WriteColor(shape.GetColor());
		this.writer.WriteMarker(4148);
	}
}
