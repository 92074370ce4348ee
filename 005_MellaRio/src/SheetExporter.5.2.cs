/*
 * Exports sheet-level data into structures built by the exporter's factory: auto-filter column
 * styles, conditional-format rule settings, drawn objects and their scaled bounds, row and column
 * outline groups, and cell text flattened from archived values. Each method reads from the shared
 * context, renderer or book and writes into factory-created writers. CollectGroups does the
 * grouping for WriteAllGroups, and ReadCellText formats archived values through the book's number
 * formats.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class SheetExporter : IDisposable
{
	private void WriteCellFills()
	{
		AutoFilterInfo filter = this.context.AutoFilter;
		ContentWriter writer = this.factory.CreateContentWriter();
		for(int i = 0; i < filter.Columns.Count; i++)
		{
			ColumnDefinition2 column = filter.Columns.GetItem(i);
			ElementBase element = writer.Columns.Add(column.Index);
			element.SetFont(this.BuildFont(column.Font));
			Color color = column.Font.Color;
			// An empty color leaves the element's color unset; a color with zero alpha has its
			// alpha byte forced to 255, since OR with -16777216 sets the top byte, so a
			// transparent font color is written opaque.
			if(!color.IsEmpty)
			{
				Color fontColor = column.Font.Color;
				if(fontColor.A != 0)
				{
					element.SetColor(column.Font.Color);
				}
				else
				{
					Color baseColor = column.Font.Color;
					element.SetColor(Color.FromArgb(baseColor.ToArgb() | -16777216));
				}
			}
			element.SetFilter(column.Filter);
		}
	}
	
	private void WriteSheetProperties()
	{
		// The auto-fit flag is passed to the factory whether or not it is enabled; only the rule
		// details below depend on it.
		this.factory.SetAutoFit(this.context.IsAutoFitEnabled());
		if(!this.context.IsAutoFitEnabled())
		{
			return;
		}
		
		ConditionalFormatCollection formats = this.context.ConditionalFormats;
		FormatRule rule = this.factory.CreateFormatRule();
		this.WriteFillFormat(formats.Fill, rule.Fill);
		// Font and color are written only when a custom font exists or FontIndex is not the -1
		// sentinel.
		if(formats.CustomFont != null || formats.FontIndex != -1)
		{
			rule.SetFont(this.BuildFont(formats.Font));
			Color color = formats.Font.Color;
			if(!color.IsEmpty)
			{
				rule.SetColor(this.ToOpaque(formats.Font.Color));
			}
		}
		
		rule.SetPriority(formats.Priority);
		rule.SetStopIfTrue(formats.StopIfTrue);
		rule.SetLocked(formats.IsLocked);
		rule.SetHidden(formats.IsHidden);
	}
	
	private void WriteEntries(SheetRenderer renderer, ChartArea area)
	{
		if(renderer.PeekCellFormat() == null || renderer.PeekCellFormat().Count == 0)
		{
			return;
		}
		
		foreach(BinaryDocument document in renderer.CellFormat)
		{
			// Hidden items and groups get no shape; every other item becomes one shape of the
			// mapped type.
			if(document.IsHidden || document.Kind == ItemKind3.Group)
			{
				continue;
			}
			
			ShapeStyle style = area.Shapes.Add(ItemHelper.GetShapeType(document.Kind));
			ItemHelper.CopyProperties(document, style);
		}
	}
	
	private void WriteEntryBounds(SheetRenderer renderer, ChartSeries series)
	{
		if(renderer.PeekCellFormat() == null || renderer.PeekCellFormat().Count == 0)
		{
			return;
		}
		
		// The margin from AxisScaleCalculator.ThirdValue is kept on each side of the series area
		// when anchors are mapped.
		int margin = AxisScaleCalculator.ThirdValue;
		foreach(BinaryDocument document in renderer.CellFormat)
		{
			if(document.IsHidden || document.Kind == ItemKind3.Group)
			{
				continue;
			}
			
			ShapeStyle2 style = series.Shapes.Add(StyleHelper.GetShapeType(document.Kind));
			StyleHelper.CopyProperties(document, style);
			StyleTable anchor = document.Placement.Anchor;
			Rectangle source = Rectangle.Empty;
			// Anchors end up in a 0 to 4000 unit space: an absolute anchor's width is X2 minus
			// Left, a relative one's is X2 scaled by 4000 over the series width, and any other
			// kind gets zero size.
			if(anchor.Kind == ShapeKind2.Absolute)
			{
				source = new Rectangle(anchor.Left, anchor.Top, anchor.X2 - anchor.Left, anchor.Y2 - anchor.Top);
			}
			else if(anchor.Kind == ShapeKind2.Relative)
			{
				source = new Rectangle(anchor.Left, anchor.Top, (int)(4000f * anchor.X2 / series.Width), (int)(4000f * anchor.Y2 / series.Height));
			}
			else
			{
				source = new Rectangle(anchor.Left, anchor.Top, 0, 0);
			}
			
			Rectangle bounds = Rectangle.Empty;
			// The inner area shrinks by the margin on both sides and is clamped at zero, so a
			// series narrower than two margins gives zero-sized shapes instead of negative sizes.
			int width = series.Width - 2 * margin;
			int height = series.Height - 2 * margin;
			if(width < 0)
			{
				width = 0;
			}
			if(height < 0)
			{
				height = 0;
			}
			
			// Units map to pixels. With width 1000 and margin 10 the inner width is 980, so Left
			// 2000 becomes 2000 * 980 / 4000 = 490, plus 10, giving X = 500.
			bounds.X = (int)(source.Left * width / 4000f) + margin;
			bounds.Y = (int)(source.Top * height / 4000f) + margin;
			bounds.Width = (int)(source.Width * width / 4000f);
			bounds.Height = (int)(source.Height * height / 4000f);
			style.SetLeft(bounds.X);
			style.SetTop(bounds.Y);
			style.SetWidth(bounds.Width);
			style.SetHeight(bounds.Height);
		}
	}
	
	private ArrayList[] CollectGroups(bool isColumn, Archive archive, ItemList2 items, ref bool hasItems)
	{
		int depth = 1;
		bool hasContent = false;
		hasItems = true;
		// The first archive of the same orientation that has content decides whether values are
		// read with content.
		for(int c = 0; c < this.context.CellCollection.Count; c++)
		{
			Archive linked = this.context.CellCollection.GetItem(c).LinkedArchive;
			if(this.context.CellCollection.GetItem(c).IsColumn == isColumn && linked != null && linked.HasContent)
			{
				hasContent = true;
				break;
			}
		}
		
		// ReadValues reports the number of levels through depth. At depth 1 the result is a flat
		// list of values; deeper results hold one list per level, each indexed by column.
		ArrayList values = archive.ReadValues(hasContent, this.includeHidden, ref depth);
		if(values == null || values.Count == 0)
		{
			return null;
		}
		
		if(depth == 1)
		{
			for(int g = 0; g < values.Count; g++)
			{
				CellValue2 value = (CellValue2)values[g];
				// With auto-update on, invisible values are dropped from the flat list.
				if(this.context.IsAutoUpdate && !value.IsVisible)
				{
					continue;
				}
				
				IMeasurable item = items.Add(value.Value);
				item.SetCollapsed(value.IsCollapsed);
				item.SetFormat(value.FormatString);
				if(value.Kind == ValueKind6.Numeric)
				{
					item.SetNumber(value.Number);
				}
				if(value.FormatIndex != 0)
				{
					item.SetFormat(this.book.Styles.NumberFormats.GetFormatString(value.FormatIndex));
				}
			}
			
			hasItems = items.Count != 0;
			// If nothing was added, one collapsed empty item is added as a placeholder, and
			// hasItems reports false to the caller.
			if(!hasItems)
			{
				IMeasurable empty = items.Add("");
				empty.SetCollapsed(true);
			}
			return null;
		}
		
		int levelCount = values.Count;
		ArrayList[] levels = new ArrayList[levelCount];
		ArrayList[] groups = new ArrayList[levelCount];
		for(int t = 0; t < groups.Length; t++)
		{
			levels[t] = (ArrayList)values[t];
			groups[t] = new ArrayList();
		}
		levels[levelCount - 1] = (ArrayList)values[levelCount - 1];
		
		int columnCount = levels[0].Count;
		for(int col = 0; col < columnCount; col++)
		{
			bool started = false;
			for(int level = 0; level < levels.Length; level++)
			{
				CellValue2 value = (CellValue2)levels[level][col];
				if(!value.IsVisible)
				{
					continue;
				}
				
				// In every column after the first, blank or null values at upper levels are
				// skipped until a value is placed, so a repeated parent label left blank does not
				// start a new group; the last level is always placed.
				if(col != 0 && !started && level != levels.Length - 1)
				{
					if(value.Value == null)
					{
						continue;
					}
					if(value.Value is string && (string)value.Value == "")
					{
						continue;
					}
				}
				
				started = true;
				IMeasurable item;
				if(level != 0)
				{
					// A child hangs on the most recent item of the level above, so that level must
					// already hold an item, or the index of -1 throws.
					ArrayList parents = groups[level - 1];
					IMeasurable parent = (IMeasurable)parents[parents.Count - 1];
					item = parent.Children.Add(value.Value);
				}
				else
				{
					item = items.Add(value.Value);
				}
				
				item.SetCollapsed(value.IsCollapsed);
				item.SetFormat(value.FormatString);
				if(value.Kind == ValueKind6.Numeric)
				{
					item.SetNumber(value.Number);
				}
				if(value.FormatIndex != 0)
				{
					item.SetFormat(this.book.Styles.NumberFormats.GetFormatString(value.FormatIndex));
				}
				// Each level's list is kept in column order, so its last entry is the current
				// parent for the next level down.
				groups[level].Add(item);
			}
		}
		
		return groups;
	}
	
	private void WriteAllGroups()
	{
		if(this.context.CellCollection.Count == 0)
		{
			return;
		}
		
		bool rowsDone = false;
		bool columnsDone = false;
		bool rowsHaveItems = true;
		bool columnsHaveItems = true;
		// Only the first usable row source and the first usable column source are grouped. A
		// source with no archive marks its axis as done without writing anything, while a flagged
		// source is skipped and leaves its axis open.
		foreach(RecordSource source in this.context.CellCollection)
		{
			if(source.Archive == null)
			{
				if(!source.IsColumn)
				{
					rowsDone = true;
				}
				else
				{
					columnsDone = true;
				}
				continue;
			}
			
			if(!source.IsColumn)
			{
				if(!rowsDone && !FlagChecker.IsSet(source.Flags))
				{
					this.CollectGroups(false, source.Archive, this.factory.Outline.GetRowItems(), ref rowsHaveItems);
					rowsDone = true;
				}
			}
			else if(!columnsDone && !FlagChecker.IsSet(source.Flags))
			{
				this.CollectGroups(true, source.Archive, this.factory.Outline.GetColumnItems(), ref columnsHaveItems);
				columnsDone = true;
			}
			
			if(rowsDone && columnsDone)
			{
				return;
			}
		}
	}
	
	private string ReadCellText(RecordSource source)
	{
		if(source.Data == null)
		{
			return null;
		}
		// For string data the text comes from the Text property, not from Data itself.
		if(source.Data is string)
		{
			return source.Text;
		}
		
		bool cached = false;
		Archive archive = ArchiveFactory.Create(source.ArchiveType, source.Version);
		archive.Load((byte[])source.Data);
		ArrayList values = archive.ReadValues(false, this.includeHidden, ref cached);
		// When ReadValues sets the flag, the source's cached text is returned and the values are
		// not formatted.
		if(cached)
		{
			return source.CachedText;
		}
		if(values == null || values.Count == 0)
		{
			return null;
		}
		
		string text = "";
		for(int e = 0; e < values.Count; e++)
		{
			CellValue2 value = (CellValue2)values[e];
			// An empty format string is passed to the formatter as null.
			string format = value.FormatString == "" ? null : value.FormatString;
			ConversionResult result = this.book.Styles.NumberFormats.Format(format, value.Value, false);
			text += result.Text;
			// Formatted values are joined with a separator placed between values, never after the
			// last one.
			if(e != values.Count - 1)
			{
				text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
			}
		}
		
		return text;
	}
}
