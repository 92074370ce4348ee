/*
 * Holds one chart text label's parsed state and copies it onto chart objects: axis titles, series
 * and point label styles, text items, anchors and cursors. WriteBody is the shared step: it writes
 * bounds, the palette color or an override, position and size, formatting, and line, fill and
 * shadow. RenderNode picks an axis title from Style.LinkKind. RenderList finds a series or row
 * buffer from Style.SeriesIndex and applies the label flags to it. WriteTagBody then pushes a
 * series-wide label onto each point that has its own brush. Node and Style create their records on
 * first read.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLabelRecord : FormattedTextRecord
{
	/// <summary>
	/// Only created by the Node getter. WriteBody and CopyTo pass this field directly, so they pass
	/// null when Node was never read.
	/// </summary>
	private BoundsRecord bounds;

	private BorderKind2 mode;

	private string text;

	private int index;

	private RowRecord style;

	private Color color;

	private WorkbookContext4 context;

	internal bool IsRoot;

	/// <summary>
	/// The Mode setter clears this flag. RenderList and WriteTag push a label position only when it
	/// is false.
	/// </summary>
	internal bool IsDefaultMode = true;

	internal bool IsEnabled = true;

	internal bool IsHeader;

	/// <summary>
	/// The code reads these bits: 0x40 means automatic text (text is cleared or disabled) and 0x10
	/// sets the default flag. Bits 0x4, 0x1000, 0x2000 and 0x4000 switch the Left, Top, Bottom and
	/// Right sides.
	/// </summary>
	internal ushort flags;

	internal IndexedEntry Value;

	internal bool IsHidden;

	internal bool IsFinal;

	internal byte[] PayloadBytes;

	internal byte[] NameBytes;

	private bool isVisible;

	internal TextLabelRecord(WorkbookContext4 formatContext, WorkbookContext2 workbook)
		: base(workbook)
	{
		context = formatContext;
	}

	internal bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	internal BoundsRecord Node
	{
		get
		{
			if (bounds == null)
			{
				bounds = new BoundsRecord();
			}
			return bounds;
		}
	}

	internal Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	internal RowRecord Style
	{
		get
		{
			if (style == null)
			{
				style = new RowRecord();
			}
			return style;
		}
	}

	/// <summary>
	/// Returns the raw field, so it is null until Style has been read, whereas Style creates the
	/// record.
	/// </summary>
	internal RowRecord CurrentStyle()
	{
		return style;
	}

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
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

	internal BorderKind2 Mode
	{
		get
		{
			return mode;
		}
		set
		{
			// Any assignment, even of the current value, marks the mode as explicit.
			IsDefaultMode = false;
			mode = value;
		}
	}

	internal bool MatchesColor()
	{
		ArrayList formats = context.GetFormats();
		// Indices above 4 shift down one palette slot: index 4 reads slot 4 and index 6 reads slot
		// 5. Callers check that GetColorIndex is not -1 first.
		CellFormat9 format = (CellFormat9)formats[(GetColorIndex() <= 4) ? GetColorIndex() : (GetColorIndex() - 1)];
		return SheetRecordReader2.ColorMatches(format, color);
	}

	internal void WriteState(BlockOwner owner)
	{
		// -1 means no color index, so no color data is written.
		if (GetColorIndex() != -1)
		{
			owner.SetColorIndex(GetColorIndex());
			owner.SetHasEntry(Value != null);
			// The explicit color is written only when it differs from the palette entry at this
			// index.
			if (!MatchesColor())
			{
				owner.GetColorSlot().SetColor(color);
			}
		}
		owner.SetFormatting(GetFormatting());
	}

	internal void WriteBody(BaseRecord3 target, bool skipPosition, bool keepAnchor)
	{
		target.SetBounds(bounds);
		if (GetColorIndex() != -1)
		{
			target.SetColorIndex(GetColorIndex());
			target.SetEntry(Value != null, Value);
			if (!MatchesColor())
			{
				target.GetColorSlot().SetColor(color);
			}
		}
		// Position is copied unless skipPosition is set. For Floating nodes, both coordinates must
		// also exceed -2000: X = -2500 skips the whole block, and the target keeps its own
		// position and size.
		if (!skipPosition && (target.GetNodeKind() != NodeKind.Floating || (GetPositionX() > -2000 && GetPositionY() > -2000)))
		{
			target.SetPositionX(GetPositionX());
			target.SetPositionY(GetPositionY());
			target.SetSizeX(GetSizeX());
			target.SetSizeY(GetSizeY());
			target.SetMoveWithCells(GetMoveWithCells());
			target.SetSizeWithCells(GetSizeWithCells());
			target.SetPrintable(GetPrintable());
			// Without keepAnchor, a hidden label or a nonzero offset clears move-with-cells and
			// size-with-cells, overriding the values just copied.
			if (!keepAnchor && (IsHidden || GetPositionX() != 0 || GetPositionY() != 0))
			{
				target.SetMoveWithCells(false);
				target.SetSizeWithCells(false);
			}
		}
		target.SetFormatting(GetFormatting());
		// Line, fill and shadow are copied only for opaque labels, so SetTransparent here always
		// writes false.
		if (!IsTransparent())
		{
			target.GetLine().CopyFrom(GetLine());
			target.GetFill().CopyFrom(GetFill());
			target.SetShadow(GetShadow());
			target.SetTransparent(IsTransparent());
		}
	}

	internal void WriteEncoded(AnchorRecord anchor, bool skipPosition)
	{
		// keepAnchor is true, so the anchoring flags are copied unchanged.
		WriteBody(anchor, skipPosition, true);
		if (PayloadBytes != null)
		{
			anchor.PayloadData = PayloadBytes;
		}
		if (NameBytes != null)
		{
			anchor.NameData = NameBytes;
		}
	}

	internal void Serialize(CellCursor cursor)
	{
		if (GetColorIndex() != -1)
		{
			cursor.SetColorIndex(GetColorIndex());
			cursor.SetHasEntry(Value != null);
			if (!MatchesColor())
			{
				cursor.GetColorSlot().SetColor(color);
			}
		}
		if (!IsTransparent())
		{
			cursor.GetFill().CopyFrom(GetFill());
			cursor.SetFormatting(GetFormatting());
		}
	}

	internal void CopyTo(FormattedTextRecord target)
	{
		target.Data = Data;
		// These defaults survive only when the label is transparent, because WriteBody then skips
		// line and fill. Otherwise WriteBody overwrites them.
		target.GetFill().SetVisible(true);
		target.GetFill().SetAutomatic(true);
		target.GetLine().SetPattern(PatternKind.Solid);
		WriteBody(target, false, false);
		target.SetBounds(bounds);
		target.SetPrintable(true);
		// With automatic text, the text is cleared and the override and default flags on the
		// target keep their old values.
		if ((flags & 0x40) != 0)
		{
			target.AssignText(null);
		}
		else
		{
			target.AssignText(GetText());
			target.SetIsOverridden(false);
			target.SetIsDefault((flags & 0x10) != 0);
		}
		target.SetFormat(GetFormat());
		target.SetHorizontalAlignment(GetHorizontalAlignment());
		target.SetVerticalAlignment(GetVerticalAlignment());
		// Header labels keep the target's rotation.
		if (!IsHeader)
		{
			target.ApplyRotation(ReadRotation());
		}
		if (GetRuns() != null)
		{
			target.SetRuns(GetRuns());
		}
		// For a label that is not final, the fill is hidden and the line removed after every other
		// copy, overriding WriteBody.
		if (!IsFinal)
		{
			target.GetFill().SetVisible(false);
			target.GetLine().SetPattern(PatternKind.None);
		}
	}

	internal void WriteItems(IRecordSink sink, TextItemRecord item, ArrayList records)
	{
		WriteBody(item, false, false);
		item.SetText(GetText());
		// The text is still written to the item. The automatic-text bit only disables text on the
		// sink.
		if ((flags & 0x40) != 0)
		{
			sink.SetTextEnabled(false);
		}
		item.Data = Data;
		item.SetFormat(GetFormat());
		item.SetHorizontalAlignment(GetHorizontalAlignment());
		item.SetVerticalAlignment(GetVerticalAlignment());
		if (!IsHeader)
		{
			item.SetRotation(ReadRotation());
		}
	}

	internal void RenderNode(WorkbookContext2 workbook, bool secondary)
	{
		if (secondary)
		{
			// LinkKind 2 targets the value axis and 3 the category axis. 7 targets the series
			// axis, which exists only on the primary side. Other values change nothing.
			switch (Style.LinkKind)
			{
			case 2:
				CopyTo(workbook.GetSecondaryValueAxis().GetTitle());
				break;
			case 3:
				CopyTo(workbook.GetSecondaryCategoryAxis().GetTitle());
				break;
			}
		}
		else
		{
			switch (Style.LinkKind)
			{
			case 2:
				CopyTo(workbook.GetPrimaryValueAxis().GetTitle());
				break;
			case 3:
				CopyTo(workbook.GetPrimaryCategoryAxis().GetTitle());
				break;
			case 7:
				CopyTo(workbook.GetSeriesAxis().GetTitle());
				break;
			}
		}
	}

	internal void RenderChildren(WorkbookContext2 workbook)
	{
		for (int i = 0; i < workbook.GetSeries().Count; i++)
		{
			CellRecord4 series = workbook.GetSeries().Get(i);
			if (series.GetSource() == null)
			{
				// Writes into the shared Style record, so its SeriesIndex and PointIndex are left
				// at the last series without a source. PointIndex MaxValue marks a series-wide
				// label.
				Style.SeriesIndex = (ushort)i;
				Style.PointIndex = ushort.MaxValue;
				// seriesIndex -1 stops WriteTag from spreading the label onto data points.
				WriteTag(series.GetLabelStyle(), -1, null);
			}
		}
	}

	internal void RenderList(WorkbookContext2 workbook, ArrayList blocks, ArrayList records)
	{
		TokenKind3 kind = workbook.GetChartType();
		bool isSeries = false;
		BrushStyle labelStyle = null;
		int seriesIndex = -1;
		// An index past the block list is ignored silently.
		if (Style.SeriesIndex >= blocks.Count)
		{
			return;
		}
		PayloadBlock block = (PayloadBlock)blocks[Style.SeriesIndex];
		if (block != null)
		{
			// Flags 0 is a series, 1 is a row buffer, and any other value is ignored. Only a
			// series-wide label on a series sets seriesIndex, so only that case reaches
			// WriteTagBody.
			if (block.Flags == 0)
			{
				CellRecord4 series = (CellRecord4)block.Value;
				kind = series.GetChartType();
				isSeries = true;
				if (Style.PointIndex != ushort.MaxValue)
				{
					// GetOrAdd creates the point when absent, so a point-level label always has a
					// style to write into.
					labelStyle = series.GetPoints().GetOrAdd(Style.PointIndex).Brush();
				}
				else
				{
					seriesIndex = Style.SeriesIndex;
					labelStyle = series.GetLabelStyle();
				}
			}
			else if (block.Flags == 1)
			{
				labelStyle = ((CellRowBuffer)block.Value).GetLabelStyle();
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
		// Assigned even when null, which replaces any earlier payload.
		labelStyle.PayloadData = PayloadBytes;
		WriteBody(labelStyle, false, false);
		labelStyle.SetFormattedText(formattedText);
		labelStyle.Data = Data;
		labelStyle.SetIsDefault((flags & 0x10) != 0);
		labelStyle.SetAutoText((flags & 0x40) != 0);
		labelStyle.SetRuns(GetRuns());
		labelStyle.SetFormat(GetFormat());
		labelStyle.SetHorizontalAlignment(GetHorizontalAlignment());
		labelStyle.SetVerticalAlignment(GetVerticalAlignment());
		if (!IsHeader)
		{
			labelStyle.SetRotation(ReadRotation());
		}
		if (!IsDefaultMode)
		{
			bool positionSet = false;
			// OutsideEnd on Area, AreaStacked, Radar or RadarFilled series is replaced with
			// Center. Any other mode is passed through as is.
			if (isSeries && mode == BorderKind2.OutsideEnd)
			{
				switch (kind)
				{
				case TokenKind3.Area:
				case TokenKind3.AreaStacked:
				case TokenKind3.Radar:
				case TokenKind3.RadarFilled:
					labelStyle.SetPosition(BorderKind2.Center);
					positionSet = true;
					break;
				}
			}
			if (!positionSet)
			{
				labelStyle.SetPosition(mode);
			}
		}
		labelStyle.ApplySourceLinked(IsEnabled);
		// When not source-linked, a nonempty format string takes priority over the numeric format
		// index.
		if (!IsEnabled)
		{
			if (!string.IsNullOrEmpty(text))
			{
				labelStyle.SetNumberFormat(text);
			}
			else
			{
				labelStyle.SetNumberFormatIndex(index);
			}
		}
		labelStyle.SetRoot(IsRoot);
		if (Style.HasShowFlags)
		{
			// A nonzero mask sets all five sides from its bits. For example, 0x06 turns Right and
			// Left on and the others off. A zero mask falls back to the side bits in flags and
			// leaves Diagonal as it was.
			byte shown = Style.ShowFlags;
			if (shown != 0)
			{
				labelStyle.SetSide(BorderSide.Diagonal, (shown & 1) != 0);
				labelStyle.SetSide(BorderSide.Right, (shown & 2) != 0);
				labelStyle.SetSide(BorderSide.Left, (shown & 4) != 0);
				labelStyle.SetSide(BorderSide.Top, (shown & 8) != 0);
				labelStyle.SetSide(BorderSide.Bottom, (shown & 0x10) != 0);
			}
			else
			{
				labelStyle.SetSide(BorderSide.Left, (flags & 4) != 0);
				labelStyle.SetSide(BorderSide.Top, (flags & 0x1000) != 0);
				labelStyle.SetSide(BorderSide.Bottom, (flags & 0x2000) != 0);
				labelStyle.SetSide(BorderSide.Right, (flags & 0x4000) != 0);
			}
			if (Style.Separator != null)
			{
				// Only the first character is checked. Any character other than these five leaves
				// the separator unchanged.
				switch (Style.Separator[0])
				{
				case ',':
					labelStyle.SetSeparator(TokenKind4.Comma);
					break;
				case '.':
					labelStyle.SetSeparator(TokenKind4.Period);
					break;
				case ';':
					labelStyle.SetSeparator(TokenKind4.Semicolon);
					break;
				case '\n':
					labelStyle.SetSeparator(TokenKind4.NewLine);
					break;
				case ' ':
					labelStyle.SetSeparator(TokenKind4.Space);
					break;
				}
			}
		}
		else if (labelStyle.HasLabelFlags)
		{
			labelStyle.SetSide(BorderSide.Left, (flags & 4) != 0);
			labelStyle.SetSide(BorderSide.Top, (flags & 0x1000) != 0);
			labelStyle.SetSide(BorderSide.Bottom, (flags & 0x2000) != 0);
			// On circular chart types, the 0x4000 bit drives Diagonal instead, and Right is forced
			// off.
			if (!BlankTest.IsCircular(kind))
			{
				labelStyle.SetSide(BorderSide.Right, (flags & 0x4000) != 0);
			}
			else
			{
				labelStyle.SetSide(BorderSide.Diagonal, (flags & 0x4000) != 0);
				labelStyle.SetSide(BorderSide.Right, false);
			}
		}
		else
		{
			labelStyle.SetSide(BorderSide.Left, (flags & 4) != 0);
			labelStyle.SetSide(BorderSide.Top, (flags & 0x1000) != 0);
			labelStyle.SetSide(BorderSide.Bottom, (flags & 0x2000) != 0);
			labelStyle.SetSide(BorderSide.Right, (flags & 0x4000) != 0);
		}
		if (seriesIndex != -1)
		{
			WriteTagBody(labelStyle, seriesIndex, records);
		}
	}

	internal void WriteTag(BrushStyle target, int seriesIndex, ArrayList records)
	{
		WriteBody(target, false, false);
		target.SetText(GetText());
		target.SetIsDefault((flags & 0x10) != 0);
		target.SetFormat(GetFormat());
		target.SetHorizontalAlignment(GetHorizontalAlignment());
		target.SetVerticalAlignment(GetVerticalAlignment());
		if (!IsHeader)
		{
			target.SetRotation(ReadRotation());
		}
		if (!IsDefaultMode)
		{
			target.SetPosition(mode);
		}
		target.ApplySourceLinked(IsEnabled);
		if (!IsEnabled)
		{
			if (!string.IsNullOrEmpty(text))
			{
				target.ApplyNumberFormat(text);
			}
			else
			{
				target.SetNumberFormatIndex(index);
			}
		}
		target.ApplyRoot(IsRoot);
		if (Style.HasShowFlags)
		{
			byte shown = Style.ShowFlags;
			// Unlike RenderList, a zero mask here turns all five sides off instead of falling back
			// to flags.
			target.SetDiagonal((shown & 1) != 0);
			target.SetRight((shown & 2) != 0);
			target.SetLeft((shown & 4) != 0);
			target.SetTop((shown & 8) != 0);
			target.SetBottom((shown & 0x10) != 0);
			if (Style.Separator != null)
			{
				switch (Style.Separator[0])
				{
				case ',':
					target.SetSeparator(TokenKind4.Comma);
					break;
				case '.':
					target.SetSeparator(TokenKind4.Period);
					break;
				case ';':
					target.SetSeparator(TokenKind4.Semicolon);
					break;
				case '\n':
					target.SetSeparator(TokenKind4.NewLine);
					break;
				case ' ':
					target.SetSeparator(TokenKind4.Space);
					break;
				}
			}
		}
		else if (target.HasLabelFlags)
		{
			target.SetLeft((flags & 4) != 0);
			target.SetTop((flags & 0x1000) != 0);
			target.SetBottom((flags & 0x2000) != 0);
			target.SetRight((flags & 0x4000) != 0);
		}
		if (seriesIndex != -1)
		{
			WriteTagBody(target, seriesIndex, records);
		}
	}

	internal void WriteTagBody(BrushStyle target, int seriesIndex, ArrayList records)
	{
		// The target's owner is cast to a series. A series without point data has no points to
		// update.
		CellRecord4 series = (CellRecord4)target.GetOwner();
		if (series.GetPointData() == null)
		{
			return;
		}
		ArrayList excluded = new ArrayList();
		if (records != null)
		{
			// Collects the points that have their own label record for this series. Those points
			// keep their own style and do not receive the series label.
			for (int i = records.Count - 1; i >= 0; i--)
			{
				RowRecord record = (RowRecord)records[i];
				if (record.SeriesIndex == seriesIndex && record.PointIndex != ushort.MaxValue)
				{
					excluded.Add(record.PointIndex);
				}
			}
		}
		if (excluded.Count != 0)
		{
			for (int i = 0; i < series.GetPoints().GetCount(); i++)
			{
				DataPointEntry point = series.GetPoints().GetAt(i);
				BrushStyle pointStyle = point.PeekBrush();
				if (pointStyle == null)
				{
					continue;
				}
				bool apply = true;
				foreach (ushort pointIndex in excluded)
				{
					// Matches on the point's Order, not on its position i in the collection.
					if (pointIndex == point.Order)
					{
						apply = false;
						break;
					}
				}
				if (apply)
				{
					CopyTagState(target, pointStyle);
				}
			}
		}
		else
		{
			// With no exclusions, every point that already has a brush receives the series label
			// state.
			for (int i = 0; i < series.GetPoints().GetCount(); i++)
			{
				BrushStyle pointStyle = series.GetPoints().GetAt(i).PeekBrush();
				if (pointStyle != null)
				{
					CopyTagState(target, pointStyle);
				}
			}
		}
	}

	/// <summary>
	/// Copies the series label (source) onto one point's label (target). The color slot is copied
	/// only when the source has one, and the number format only when the source is not
	/// source-linked. The side flags can only be turned on: Left, Top and Right are copied when
	/// set, while Bottom and Diagonal are not copied.
	/// </summary>
	internal void CopyTagState(BrushStyle source, BrushStyle target)
	{
		target.SetEntry(source.HasEntry(), null);
		target.SetAutoFormat(source.GetAutoFormat());
		target.SetTransparent(source.IsTransparent());
		target.GetFill().CopyFrom(source.GetFill());
		target.GetLine().CopyFrom(source.GetLine());
		target.SetColorIndex(source.GetColorIndex());
		if (source.GetColorSource() != null)
		{
			target.GetColorSlot().CopyFrom(source.GetColorSource());
		}
		target.SetSourceLinked(source.IsSourceLinked());
		if (!source.IsSourceLinked())
		{
			if (!string.IsNullOrEmpty(source.GetNumberFormat()))
			{
				target.SetNumberFormat(source.GetNumberFormat());
			}
			else
			{
				target.SetNumberFormatIndex(source.GetNumberFormatIndex());
			}
		}
		target.SetFormat(source.GetFormat());
		target.SetHorizontalAlignment(source.GetHorizontalAlignment());
		target.SetVerticalAlignment(source.GetVerticalAlignment());
		target.SetRotation(source.GetRotation());
		if (source.HasLabelFlags)
		{
			if (source.ShowsLeft())
			{
				target.SetLeft(true);
			}
			if (source.ShowsTop())
			{
				target.SetTop(true);
			}
			if (source.ShowsRight())
			{
				target.SetRight(true);
			}
		}
	}
}
