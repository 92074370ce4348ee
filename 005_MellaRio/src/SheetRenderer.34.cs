/*
 * Turns one grid position (column, row) into at most one Fragment. The position must fall inside
 * the rectangle from asie.Left/Top to asie.Right/Bottom, or inside a two-row strip just left of it
 * that is sized by asie.Tertiary().apmf(). Otherwise nothing is written. Each Fragment is
 * registered with asie.FieldCollection, gets fresh LayoutOptions and is passed to WriteRecord. The
 * region tests run in a fixed order, and the first one that matches writes its Fragment and
 * returns. Spans are indexed by row - Center and ColumnBlocks by column - BaseRow, and both lists
 * are built lazily on the first call that lands inside.
 */
using System;

internal partial class SheetRenderer
{
	internal void BuildCells(int column, int row, CellRange range)
	{
		bool inside = false;
		bool inCorner = false;
		if (column >= asie.Left && column <= asie.Right && row >= asie.Top && row <= asie.Bottom)
		{
			inside = true;
		}
		// The corner strip exists only when Tertiary().apmf() = n > 0. It covers columns Left-n-1
		// through Left-2 on rows Top and Top+1. For example, Left=5 and n=2 give columns 2 and 3.
		if (asie.Tertiary().apmf() > 0)
		{
			int firstCornerColumn = asie.Left - asie.Tertiary().apmf() - 1;
			int lastCornerColumn = asie.Left - 2;
			int firstCornerRow = asie.Top;
			int lastCornerRow = asie.Top + 1;
			if (column >= firstCornerColumn && column <= lastCornerColumn && row >= firstCornerRow && row <= lastCornerRow)
			{
				inCorner = true;
				inside = true;
			}
		}
		if (!inside)
		{
			return;
		}
		// This block runs only when either list is null. Every later branch reads Spans or
		// ColumnBlocks, so they must be set up here before any of them runs.
		if (ColumnBlocks == null || Spans == null)
		{
			cellMap = BuildIndexTable(-1);
			CollectSharedFormulas();
			BuildRootNodes();
			InitializeTables();
		}
		if (inCorner)
		{
			// On the corner's top row, anij is the zero-based position within the strip. With
			// Left=5 and n=2, column 2 gives 2-(5-1-2)=0 and column 3 gives 1. anik then takes
			// qdu() of the Tertiary entry at that position.
			if (row == asie.Top)
			{
				Fragment cornerFragment = new Fragment(asie.FieldCollection);
				asie.FieldCollection.aepu(cornerFragment);
				cornerFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
				LayoutOptions cornerOptions = new LayoutOptions();
				cornerFragment.aepq = cornerOptions;
				cornerOptions.anij = (byte)(column - (asie.Left - 1 - asie.Tertiary().apmf()));
				cornerOptions.anit((byte)4);
				cornerOptions.aniu(false);
				cornerOptions.aniw(true);
				cornerOptions.anik = (byte)asie.Tertiary().apmg(cornerOptions.anij).qdu();
				cornerOptions.aniv((byte)5);
				WriteRecord(cornerFragment);
				return;
			}
			// On the corner's second row there is a single ItemLink. Its jng value comes from the
			// same strip-position entry of Tertiary().
			Fragment labelFragment = new Fragment(asie.FieldCollection);
			asie.FieldCollection.aepu(labelFragment);
			labelFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
			LayoutOptions labelOptions = new LayoutOptions();
			labelFragment.aepq = labelOptions;
			labelOptions.aniu(false);
			labelOptions.aniw(true);
			ItemLink labelLink = new ItemLink();
			labelOptions.anin.Add(labelLink);
			labelLink.jnd((ushort)1);
			labelLink.jng((ushort)asie.Tertiary().apmg(column - (asie.Left - 1 - asie.Tertiary().apmf())).qdu());
			WriteRecord(labelFragment);
			return;
		}
		if (asie.Primary().apmf() > 0)
		{
			// The header block normally ends at column BaseRow-2. When Secondary() has no entries,
			// the column BaseRow-1 is not claimed by the row-field branch below, so the header
			// extends one column further.
			int lastHeaderColumn = asie.BaseRow - 2;
			if (asie.Secondary().apmf() == 0)
			{
				lastHeaderColumn = asie.BaseRow - 1;
			}
			if (column >= asie.Left && column <= lastHeaderColumn && row >= asie.Top && row <= asie.Center - 1)
			{
				Fragment headerFragment = new Fragment(asie.FieldCollection);
				asie.FieldCollection.aepu(headerFragment);
				headerFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
				LayoutOptions headerOptions = new LayoutOptions();
				headerFragment.aepq = headerOptions;
				headerOptions.aniu(false);
				headerOptions.aniw(true);
				headerOptions.aniv((byte)4);
				headerOptions.anix(true);
				// Offsets are relative to Left and Top, and each one is written to both members of
				// its pair (anip/anio and anir/aniq).
				byte headerColumn = (byte)(column - asie.Left);
				headerOptions.anip = headerColumn;
				headerOptions.anio = headerColumn;
				byte headerRow = (byte)(row - asie.Top);
				headerOptions.anir = headerRow;
				headerOptions.aniq = headerRow;
				WriteRecord(headerFragment);
				return;
			}
			// Column Left holds one cell per Primary entry, starting at row Center. With Center=4
			// and apmf()=3, rows 4, 5 and 6 map to anij 0, 1 and 2.
			if (column == asie.Left && row >= asie.Center && row <= asie.Center + asie.Primary().apmf() - 1)
			{
				Fragment fieldFragment = new Fragment(asie.FieldCollection);
				asie.FieldCollection.aepu(fieldFragment);
				fieldFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
				LayoutOptions fieldOptions = new LayoutOptions();
				fieldFragment.aepq = fieldOptions;
				fieldOptions.aniu(false);
				fieldOptions.aniw(true);
				fieldOptions.aniv((byte)5);
				fieldOptions.anij = (byte)(row - asie.Center);
				fieldOptions.anit((byte)2);
				fieldOptions.anik = (byte)asie.Primary().apmg(fieldOptions.anij).qdu();
				WriteRecord(fieldFragment);
				return;
			}
			// The rows below the Primary entries, down to Bottom, are numbered from 0 in
			// captionRow.
			if (column == asie.Left && row >= asie.Center + asie.Primary().apmf() && row <= asie.Bottom)
			{
				Fragment captionFragment = new Fragment(asie.FieldCollection);
				asie.FieldCollection.aepu(captionFragment);
				captionFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
				LayoutOptions captionOptions = new LayoutOptions();
				captionFragment.aepq = captionOptions;
				captionOptions.aniu(false);
				captionOptions.aniw(true);
				captionOptions.aniv((byte)6);
				captionOptions.anix(true);
				captionOptions.anip = 0;
				captionOptions.anio = 0;
				byte captionRow = (byte)(row - asie.Center - asie.Primary().apmf());
				captionOptions.anir = captionRow;
				captionOptions.aniq = captionRow;
				WriteRecord(captionFragment);
				return;
			}
			// These are interior columns between Left and BaseRow. A row with no matching Spans
			// entry skips this block and falls through to the later tests.
			if (column > asie.Left && column < asie.BaseRow && row >= asie.Center)
			{
				int spanIndex = row - asie.Center;
				if (spanIndex < Spans.Count)
				{
					Fragment spanFragment = new Fragment(asie.FieldCollection);
					asie.FieldCollection.aepu(spanFragment);
					spanFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
					LayoutOptions spanOptions = new LayoutOptions();
					spanFragment.aepq = spanOptions;
					spanOptions.aniu(false);
					spanOptions.aniw(true);
					spanOptions.aniy(false);
					CellRecord2 span = (CellRecord2)Spans[spanIndex];
					// In a Grand record the row pair is set to 255 and the column pair is the
					// depth past span.jma. For example, column-Left-1=3 with jma=1 gives 2.
					if (span.jmb == RecordKind.Grand)
					{
						spanOptions.aniz(true);
						spanOptions.anix(true);
						spanOptions.anir = 255;
						spanOptions.aniq = 255;
						byte grandOffset = (byte)(column - asie.Left - 1 - span.jma);
						spanOptions.anip = grandOffset;
						spanOptions.anio = grandOffset;
						WriteRecord(spanFragment);
						return;
					}
					// When the column depth is shallower than span.jma, the label belongs to an
					// earlier record. FindNextIndex chooses that owner, and links are built from
					// the owner's jme for levels 0 through depth. The row pair records how many
					// spans back the owner is, and the column pair is 255.
					if (column - asie.Left - 1 < span.jma)
					{
						int depth = column - asie.Left - 1;
						int ownerIndex = FindNextIndex(spanIndex, depth, LayoutMode.Column);
						span = (CellRecord2)Spans[ownerIndex];
						for (int level = 0; level <= depth; level++)
						{
							ItemLink link = new ItemLink();
							spanOptions.anin.Add(link);
							link.jng((ushort)asie.Primary().apmg(level).qdu());
							link.jnd((byte)level);
							link.jng((byte)2);
							link.jnd(true);
							link.jnd((ushort)1);
							link.jmo.Add(span.jme[level]);
						}
						spanOptions.anix(true);
						byte ownerOffset = (byte)(spanIndex - ownerIndex);
						spanOptions.anir = ownerOffset;
						spanOptions.aniq = ownerOffset;
						spanOptions.anip = 255;
						spanOptions.anio = 255;
						WriteRecord(spanFragment);
						return;
					}
					bool totalFound = false;
					// Links stop at the record's own depth (jmd-1) even when the column lies
					// further right. For example, jmd=2 at column depth 3 gives levels 0 and 1.
					int lastLevel = Math.Min(column - asie.Left - 1, span.jmd - 1);
					for (int level = 0; level <= lastLevel; level++)
					{
						ItemLink link = new ItemLink();
						spanOptions.anin.Add(link);
						link.jng((ushort)asie.Primary().apmg(level).qdu());
						link.jnd((byte)level);
						link.jng((byte)2);
						link.jnd(true);
						// Only the record's last level can be marked as a total, and only when its
						// kind is not Data, Blank or Grand. That level then takes BorderEdgeFlag
						// in place of 1.
						if (level != span.jmd - 1 || span.jmb == RecordKind.Data || span.jmb == RecordKind.Blank || span.jmb == RecordKind.Grand)
						{
							link.jnd((ushort)1);
						}
						else
						{
							totalFound = true;
							link.jnd(BorderEdgeFlag(span.jmb));
						}
						link.jmo.Add(span.jme[level]);
					}
					// Only a span with a total level gets explicit offsets, measured the same way
					// as in the Grand case.
					if (totalFound)
					{
						spanOptions.anix(true);
						spanOptions.anir = 255;
						spanOptions.aniq = 255;
						byte totalOffset = (byte)(column - asie.Left - 1 - span.jma);
						spanOptions.anip = totalOffset;
						spanOptions.anio = totalOffset;
					}
					WriteRecord(spanFragment);
					return;
				}
			}
		}
		// This case applies only when there are no Primary entries, some Secondary entries, and
		// asil is not Row. Cells in column BaseRow-1 from row Center down get anit 8 and anij =
		// row-Center.
		if (asie.Primary().apmf() == 0 && asie.Secondary().apmf() > 0 && asil != LayoutMode.Row && column == asie.BaseRow - 1 && row >= asie.Center)
		{
			Fragment dataHeaderFragment = new Fragment(asie.FieldCollection);
			asie.FieldCollection.aepu(dataHeaderFragment);
			dataHeaderFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
			LayoutOptions dataHeaderOptions = new LayoutOptions();
			dataHeaderFragment.aepq = dataHeaderOptions;
			dataHeaderOptions.aniu(false);
			dataHeaderOptions.anit((byte)8);
			dataHeaderOptions.anij = (byte)(row - asie.Center);
			WriteRecord(dataHeaderFragment);
			return;
		}
		if (asie.Secondary().apmf() > 0)
		{
			// Column BaseRow-1 above Center holds one cell per Secondary entry, indexed from Top.
			if (column == asie.BaseRow - 1 && row < asie.Center)
			{
				Fragment rowFieldFragment = new Fragment(asie.FieldCollection);
				asie.FieldCollection.aepu(rowFieldFragment);
				rowFieldFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
				LayoutOptions rowFieldOptions = new LayoutOptions();
				rowFieldFragment.aepq = rowFieldOptions;
				rowFieldOptions.aniu(false);
				rowFieldOptions.aniw(true);
				rowFieldOptions.aniv((byte)5);
				rowFieldOptions.anij = (byte)(row - asie.Top);
				rowFieldOptions.anit((byte)1);
				rowFieldOptions.anik = (byte)asie.Secondary().apmg(rowFieldOptions.anij).qdu();
				WriteRecord(rowFieldFragment);
				return;
			}
			if (column >= asie.BaseRow && row < asie.Center)
			{
				// A column beyond the last ColumnBlocks entry returns without writing anything.
				// Unlike the span case, it does not fall through to the data-cell code.
				int blockIndex = column - asie.BaseRow;
				if (blockIndex >= ColumnBlocks.Count)
				{
					return;
				}
				Fragment blockFragment = new Fragment(asie.FieldCollection);
				asie.FieldCollection.aepu(blockFragment);
				blockFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
				LayoutOptions blockOptions = new LayoutOptions();
				blockFragment.aepq = blockOptions;
				blockOptions.aniu(false);
				blockOptions.aniw(true);
				CellRecord2 block = (CellRecord2)ColumnBlocks[blockIndex];
				// cellCount, found from the block's jma, splits the rows above Center. Rows before
				// it are labels owned by earlier blocks, and rows from it onward belong to this
				// block.
				int cellCount = FindCellCount(block.jma);
				if (block.jmb == RecordKind.Grand)
				{
					blockOptions.aniv(true);
					blockOptions.anix(true);
					byte grandOffset = (byte)(row - asie.Top - cellCount);
					blockOptions.anir = grandOffset;
					blockOptions.aniq = grandOffset;
					blockOptions.anip = 255;
					blockOptions.anio = 255;
					WriteRecord(blockFragment);
					return;
				}
				if (row - asie.Top < cellCount)
				{
					// FindLastVisibleIndex maps the row to a level, and FindNextIndex then chooses
					// the owning block. Unlike the span case, every level below the owner's jmd is
					// linked, not just the levels up to the row.
					int visibleIndex = FindLastVisibleIndex(row - asie.Top);
					int ownerIndex = FindNextIndex(blockIndex, visibleIndex, LayoutMode.Row);
					block = (CellRecord2)ColumnBlocks[ownerIndex];
					for (int level = 0; level < block.jmd; level++)
					{
						ItemLink link = new ItemLink();
						blockOptions.anin.Add(link);
						link.jng((ushort)asie.Secondary().apmg(level).qdu());
						link.jnd((byte)level);
						link.jng((byte)1);
						link.jnd(true);
						link.jnd((ushort)1);
						link.jmo.Add(block.jme[level]);
					}
					blockOptions.anix(true);
					blockOptions.anir = 255;
					blockOptions.aniq = 255;
					byte ownerOffset = (byte)(blockIndex - ownerIndex);
					blockOptions.anip = ownerOffset;
					blockOptions.anio = ownerOffset;
					WriteRecord(blockFragment);
					return;
				}
				// Links stop at whichever is smaller: the block's last level or the row's distance
				// from Top.
				int lastLevel = Math.Min(block.jmd - 1, row - asie.Top);
				bool totalFound = false;
				for (int level = 0; level <= lastLevel; level++)
				{
					ItemLink link = new ItemLink();
					blockOptions.anin.Add(link);
					link.jng((ushort)asie.Secondary().apmg(level).qdu());
					link.jnd((byte)level);
					link.jng((byte)1);
					link.jnd(true);
					if (level != block.jmd - 1 || block.jmb == RecordKind.Data || block.jmb == RecordKind.Blank || block.jmb == RecordKind.Grand)
					{
						link.jnd((ushort)1);
					}
					else
					{
						totalFound = true;
						link.jnd(BorderEdgeFlag(block.jmb));
					}
					link.jmo.Add(block.jme[level]);
				}
				// Offsets are also set when the last linked level is not the final Secondary entry
				// and that entry's qfe() is true, even if no total was found.
				if (totalFound || (lastLevel < asie.Secondary().apmf() - 1 && asie.Secondary().apmg(lastLevel).qfe()))
				{
					blockOptions.anix(true);
					byte totalOffset = (byte)(row - asie.Top - cellCount);
					blockOptions.anir = totalOffset;
					blockOptions.aniq = totalOffset;
					blockOptions.anip = 255;
					blockOptions.anio = 255;
				}
				WriteRecord(blockFragment);
				return;
			}
		}
		// This mirrors the single-axis case above for the opposite layout: no Secondary entries,
		// some Primary entries, and asil not Column. Only the one cell at (BaseRow, Center-1)
		// matches.
		if (asie.Secondary().apmf() == 0 && asie.Primary().apmf() > 0 && asil != LayoutMode.Column && column == asie.BaseRow && row == asie.Center - 1)
		{
			Fragment valuesFragment = new Fragment(asie.FieldCollection);
			asie.FieldCollection.aepu(valuesFragment);
			valuesFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
			LayoutOptions valuesOptions = new LayoutOptions();
			valuesFragment.aepq = valuesOptions;
			valuesOptions.aniu(false);
			valuesOptions.aniw(true);
			valuesOptions.anit((byte)8);
			valuesOptions.anij = 0;
			WriteRecord(valuesFragment);
			return;
		}
		if (asie.Secondary().apmf() <= 0 && asie.Primary().apmf() <= 0)
		{
			return;
		}
		// From here on, only cells at or beyond both BaseRow and Center are data cells.
		if (column < asie.BaseRow || row < asie.Center)
		{
			return;
		}
		int dataBlockIndex = column - asie.BaseRow;
		int dataSpanIndex = row - asie.Center;
		Fragment dataFragment = new Fragment(asie.FieldCollection);
		asie.FieldCollection.aepu(dataFragment);
		dataFragment.aepp = asie.Host.tab.lfy().stt().afeh(range);
		LayoutOptions dataOptions = new LayoutOptions();
		dataFragment.aepq = dataOptions;
		// Data cells invert the aniu and aniw flags used by the label cells.
		dataOptions.aniu(true);
		dataOptions.aniw(false);
		// The row side of a data cell links every level of its ColumnBlocks record with type 1. If
		// the index is past the list, or Secondary has no entries, this half is skipped.
		if (dataBlockIndex < ColumnBlocks.Count && asie.Secondary().apmf() > 0)
		{
			CellRecord2 rowRecord = (CellRecord2)ColumnBlocks[dataBlockIndex];
			if (rowRecord.jmb == RecordKind.Grand)
			{
				dataOptions.aniv(true);
			}
			else
			{
				for (int level = 0; level < rowRecord.jmd; level++)
				{
					ItemLink link = new ItemLink();
					dataOptions.anin.Add(link);
					link.jng((ushort)asie.Secondary().apmg(level).qdu());
					link.jnd((byte)level);
					link.jng((byte)1);
					// Every level except the last gets 1. At the last level, anis is set for Data
					// or Blank records, and any other kind takes BorderEdgeFlag.
					if (level != rowRecord.jmd - 1)
					{
						link.jnd((ushort)1);
					}
					else if (rowRecord.jmb == RecordKind.Data || rowRecord.jmb == RecordKind.Blank || rowRecord.jmb == RecordKind.Grand)
					{
						dataOptions.anis = true;
						link.jnd((ushort)1);
					}
					else
					{
						link.jnd(BorderEdgeFlag(rowRecord.jmb));
					}
					link.jmo.Add(rowRecord.jme[level]);
				}
			}
		}
		// The column side links the Spans record with type 2, so a cell inside both lists carries
		// links for both axes. A Grand record sets aniz in place of any links.
		if (dataSpanIndex < Spans.Count && asie.Primary().apmf() > 0)
		{
			CellRecord2 columnRecord = (CellRecord2)Spans[dataSpanIndex];
			if (columnRecord.jmb == RecordKind.Grand)
			{
				dataOptions.aniz(true);
			}
			else
			{
				for (int level = 0; level < columnRecord.jmd; level++)
				{
					ItemLink link = new ItemLink();
					dataOptions.anin.Add(link);
					link.jng((ushort)asie.Primary().apmg(level).qdu());
					link.jnd((byte)level);
					link.jng((byte)2);
					if (level != columnRecord.jmd - 1 || columnRecord.jmb == RecordKind.Data || columnRecord.jmb == RecordKind.Blank || columnRecord.jmb == RecordKind.Grand)
					{
						link.jnd((ushort)1);
					}
					else
					{
						link.jnd(BorderEdgeFlag(columnRecord.jmb));
					}
					link.jmo.Add(columnRecord.jme[level]);
				}
			}
		}
		// The fragment is written even when both halves were skipped, and it then carries no
		// links.
		WriteRecord(dataFragment);
	}
}
