/*
 * Keeps a list of entries, each holding a list of rectangular cell ranges plus cell records, and
 * reshapes those ranges when a region is copied, a column band is copied, a fill is applied or
 * columns or rows are inserted. Entries whose ranges stop being one block are split: extra ranges
 * move into new entries appended to the list, and their cells are cloned with fresh indexes taken
 * from the workbook's CellIndexCounter. After ranges move, formula and value byte buffers are
 * passed to CellWriter2 so their references follow the new position. Most reshaping methods call
 * Normalize on an entry before asking NeedsSplit or splitting its ranges.
 */
using System.Collections;

internal class RowCollection2 : CollectionBase {
	/// <summary>
	/// Owning workbook; supplies CellIndexCounter for cloned cells and the maximum bounds used by
	/// the insert fill.
	/// </summary>
	internal Workbook2 document;
	internal RowCollection2( Workbook2 document ) {
		this.document= document;
	}
	/// <summary>
	/// Drops every entry whose Contains test is true for the given bounds, comparing each entry
	/// separately.
	/// </summary>
	public void RemoveMatchingRows( int firstRow, int firstCol, int lastRow, int lastCol ) {
		CellRangeContext item;
		for( int i= 0;i < Count;i++ ) {
			item= this[i];
			if( item.Contains( firstRow, firstCol, lastRow, lastCol ) ) {
				// Stepping i back makes the next pass read the entry that slid into slot i, so
				// adjacent matches are not skipped.
				InnerList.RemoveAt( i-- );
			}
		}
	}
	/// <summary>
	/// Counter is copied before cloning so later cells numbered in this workbook continue after the
	/// source's indexes; each entry is cloned with no format.
	/// </summary>
	public void CopyRowsFrom( RowCollection2 source ) {
		document.CellIndexCounter= source.document.CellIndexCounter;
		for( int i= 0;i < source.Count;i++ ) {
			var item= new CellRangeContext( this );
			item.CopyFrom( source[i], (CellFormat9)null );
			InnerList.Add( item );
		}
	}
	/// <summary>
	/// Same as CopyRowsFrom, except every clone is made with the given format.
	/// </summary>
	internal void CopyRowsWithStyle( RowCollection2 source, CellFormat9 format ) {
		document.CellIndexCounter= source.document.CellIndexCounter;
		for( int i= 0;i < source.Count;i++ ) {
			var item= new CellRangeContext( this );
			item.CopyFrom( source[i], format );
			InnerList.Add( item );
		}
	}
	/// <summary>
	/// Maps the part of each source range lying inside sourceRange to the same offset inside
	/// destRange. Example: sourceRange starts at row 2, column 3 and destRange at row 10, column 5;
	/// an overlap of rows 4..5, columns 3..4 becomes rows 12..13, columns 5..6. Does nothing when
	/// skip is true.
	/// </summary>
	internal void ShiftRegion( RowCollection2 source, CellRange4 sourceRange, CellRange4 destRange, CellFormat9 format, bool skip ) {
		if( skip ) {
			return;
		}
		CellRangeContext row;
		CellRange4 range, target;
		object intersection;
		int rangeCount;
		for( int i= 0;i < source.Count;i++ ) {
			row= source[i];
			// The count is read once, so only the ranges present at the start are visited, not
			// targets added to the same list below.
			rangeCount= row.Ranges.Count;
			for( int j= 0;j < rangeCount;j++ ) {
				range= (CellRange4)row.Ranges[j];
				intersection= CellRangeUtil.Intersect( range, sourceRange );
				if( intersection == null ) {
					continue;
				}
				range= (CellRange4)intersection;
				target= new CellRange4();
				target.FirstColumn= range.FirstColumn - sourceRange.FirstColumn + destRange.FirstColumn;
				target.FirstRow= range.FirstRow - sourceRange.FirstRow + destRange.FirstRow;
				target.LastColumn= range.LastColumn - range.FirstColumn + target.FirstColumn;
				target.LastRow= range.LastRow - range.FirstRow + target.FirstRow;
				// Copying between collections makes one new entry per overlap; within one
				// collection the target is added to the entry's own range list through
				// CellRangeUtil.AddRange.
				if( source != this ) {
					var copy= new CellRangeContext( this );
					copy.CopyFrom( row, target );
					InnerList.Add( copy );
				} else {
					CellRangeUtil.AddRange( row.Ranges, target );
				}
			}
		}
	}
	/// <summary>
	/// Casts the stored object; any element that is not a CellRangeContext throws here.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName( "Item" )]
	public CellRangeContext this[int index] => (CellRangeContext)InnerList[index];
	/// <summary>
	/// Returns the index of the new empty entry, which is always the last one.
	/// </summary>
	public int AppendNewRow() {
		InnerList.Add( new CellRangeContext( this ) );
		return Count - 1;
	}
	internal int AppendRow( CellRangeContext row ) {
		InnerList.Add( row );
		return Count - 1;
	}
	/// <summary>
	/// Finds the first entry having a range that contains the source cell, then joins the target
	/// cell to that entry's ranges and stops; later entries are never examined.
	/// </summary>
	internal void ApplyRegionChange( int sourceColumn, int sourceRow, int column, int row ) {
		CellRangeContext item;
		CellRange4 range, added;
		for( int i= 0;i < Count;i++ ) {
			item= this[i];
			// Every change below is followed at once by a return, so the ArrayList enumerator is
			// never advanced after its list changes, which would throw.
			foreach( CellRange4 area in item.Ranges ) {
				if( ( sourceColumn < area.FirstColumn ) || ( sourceColumn > area.LastColumn ) || ( sourceRow < area.FirstRow ) || ( sourceRow > area.LastRow ) ) {
					continue;
				}
				// Scans ranges from the end; the first range that already covers the target cell
				// ends the call with no change.
				for( int j= item.GetRangeCount() - 1;j >= 0;j-- ) {
					range= (CellRange4)item.Ranges[j];
					if( ( column >= range.FirstColumn ) && ( column <= range.LastColumn ) ) {
						if( ( row >= range.FirstRow ) && ( row <= range.LastRow ) ) {
							return;
						}
						// A one-column range grows by a row when the cell touches it. Example:
						// column 4, rows 2..5, target row 6 makes rows 2..6; target row 1 makes
						// rows 1..5.
						if( range.FirstColumn == range.LastColumn ) {
							if( row == range.FirstRow - 1 ) {
								range.FirstRow= range.FirstRow - 1;
								item.Ranges[j]= range;
								return;
							}
							if( row == range.LastRow + 1 ) {
								range.LastRow= range.LastRow + 1;
								item.Ranges[j]= range;
								return;
							}
						}
					}
					// A one-row range grows by a column when the cell is immediately left or right
					// of it.
					if( ( range.FirstRow == range.LastRow ) && ( row == range.FirstRow ) ) {
						if( column == range.FirstColumn - 1 ) {
							range.FirstColumn= range.FirstColumn - 1;
							item.Ranges[j]= range;
							return;
						}
						if( column == range.LastColumn + 1 ) {
							range.LastColumn= range.LastColumn + 1;
							item.Ranges[j]= range;
							return;
						}
					}
				}
				// No range could absorb the cell, so a one-cell range is inserted at the front of
				// the list.
				added= new CellRange4();
				added.FirstColumn= column;
				added.FirstRow= row;
				added.LastColumn= column;
				added.LastRow= row;
				item.Ranges.Insert( 0, added );
				return;
			}
		}
	}
	/// <summary>
	/// Another collection as source gets shifted copies of its entries; within one collection a
	/// single column goes to ExtendRanges and wider bands to ShiftRanges.
	/// </summary>
	internal void CopyColumns( RowCollection2 source, int sourceColumn, int destColumn, int count ) {
		if( source != this ) {
			for( int i= 0;i < source.Count;i++ ) {
				CopyShiftedRow( source[i], sourceColumn, destColumn, count );
			}
			return;
		}
		if( count == 1 ) {
			for( int i= 0;i < Count;i++ ) {
				ExtendRanges( this[i].Ranges, sourceColumn, destColumn );
			}
			return;
		}
		for( int i= 0;i < Count;i++ ) {
			ShiftRanges( this[i].Ranges, sourceColumn, destColumn, count );
		}
	}
	/// <summary>
	/// Builds one new entry holding every part of the row's ranges that IntersectColumns finds in
	/// the band, moved to the destination. Example: sourceColumn 2, destColumn 10, range starting
	/// at column 4 with overlap columns 4..5 gives columns 12..13 with the original rows.
	/// </summary>
	private void CopyShiftedRow( CellRangeContext row, int sourceColumn, int destColumn, int count ) {
		ArrayList ranges= row.Ranges;
		ArrayList shifted= new ArrayList();
		CellRange4 range, part, target;
		object intersection;
		int offset, column, width;
		for( int i= ranges.Count - 1;i >= 0;i-- ) {
			range= (CellRange4)ranges[i];
			intersection= CellRangeUtil.IntersectColumns( range, sourceColumn, count );
			if( intersection == null ) {
				continue;
			}
			part= (CellRange4)intersection;
			// A range starting left of the band has a negative offset; clamping makes its part
			// begin exactly at destColumn.
			offset= range.FirstColumn - sourceColumn;
			if( offset < 0 ) {
				offset= 0;
			}
			column= destColumn + offset;
			width= part.LastColumn - part.FirstColumn + 1;
			target= new CellRange4();
			target.FirstColumn= column;
			target.LastColumn= column + width - 1;
			target.FirstRow= range.FirstRow;
			target.LastRow= range.LastRow;
			shifted.Add( target );
		}
		// When nothing overlapped the band, no entry is added.
		if( shifted.Count == 0 ) {
			return;
		}
		var copy= new CellRangeContext( this );
		copy.CopyFrom( row, shifted );
		InnerList.Add( copy );
	}
	/// <summary>
	/// Handles only the last range, scanning from the end, that overlaps the band, then returns.
	/// </summary>
	private void ShiftRanges( ArrayList ranges, int sourceColumn, int destColumn, int count ) {
		CellRange4 range, part, added;
		object intersection;
		int lastColumn, offset, column, width;
		for( int i= ranges.Count - 1;i >= 0;i-- ) {
			range= (CellRange4)ranges[i];
			intersection= CellRangeUtil.IntersectColumns( range, sourceColumn, count );
			if( intersection == null ) {
				continue;
			}
			part= (CellRange4)intersection;
			lastColumn= part.LastColumn;
			offset= range.FirstColumn - sourceColumn;
			if( offset < 0 ) {
				offset= 0;
			}
			column= destColumn + offset;
			// Destination starting right after the overlap widens the range. Example: sourceColumn
			// 2, range 2..4, destColumn 5: column 5 equals 4 + 1, becomes 5 + 4 - 2 = 7, so the
			// range becomes 2..7.
			if( column == lastColumn + 1 ) {
				column= column + lastColumn - sourceColumn;
				if( column > range.LastColumn ) {
					range.LastColumn= column;
					ranges[i]= range;
				}
				return;
			}
			// When sourceColumn lies outside column+1..column+count, a separate range of the
			// overlap's width is appended at the destination.
			if( ( sourceColumn < column + 1 ) || ( sourceColumn > column + count ) ) {
				width= lastColumn - part.FirstColumn + 1;
				added= new CellRange4();
				added.FirstColumn= column;
				added.LastColumn= column + width - 1;
				added.FirstRow= range.FirstRow;
				added.LastRow= range.LastRow;
				ranges.Add( added );
				return;
			}
			// Otherwise the range only grows left. Example: sourceColumn 5, count 3, range 5..7,
			// destColumn 3 gives 3..7.
			if( column < range.FirstColumn ) {
				range.FirstColumn= column;
				ranges[i]= range;
			}
			return;
		}
	}
	/// <summary>
	/// Adds one column to the ranges of the last range, scanning from the end, that contains
	/// sourceColumn: nothing if it already covers the column, growth by one if adjacent.
	/// </summary>
	private void ExtendRanges( ArrayList ranges, int sourceColumn, int column ) {
		CellRange4 range, other, added;
		for( int i= ranges.Count - 1;i >= 0;i-- ) {
			range= (CellRange4)ranges[i];
			if( ( range.FirstColumn > sourceColumn ) || ( range.LastColumn < sourceColumn ) ) {
				continue;
			}
			if( ( range.FirstColumn <= column ) && ( range.LastColumn >= column ) ) {
				return;
			}
			if( range.FirstColumn == column + 1 ) {
				range.FirstColumn= range.FirstColumn - 1;
				ranges[i]= range;
				return;
			}
			if( range.LastColumn == column - 1 ) {
				range.LastColumn= range.LastColumn + 1;
				ranges[i]= range;
				return;
			}
			// Checks the other ranges for cover or adjacency without comparing their rows.
			for( int j= ranges.Count - 1;j >= 0;j-- ) {
				if( j == i ) {
					continue;
				}
				other= (CellRange4)ranges[j];
				if( ( other.FirstColumn <= column ) && ( other.LastColumn >= column ) ) {
					return;
				}
				if( other.FirstColumn == column + 1 ) {
					other.FirstColumn= other.FirstColumn - 1;
					ranges[j]= other;
					return;
				}
				if( other.LastColumn == column - 1 ) {
					other.LastColumn= other.LastColumn + 1;
					ranges[j]= other;
					return;
				}
			}
			// No range could absorb the column, so a one-column range with the matched range's
			// rows is appended.
			added= new CellRange4();
			added.FirstColumn= column;
			added.LastColumn= column;
			added.FirstRow= range.FirstRow;
			added.LastRow= range.LastRow;
			ranges.Add( added );
			return;
		}
	}
	/// <summary>
	/// Gives every span after the first its own new entry with the same Options and a clone of each
	/// cell; spans must hold at least one item.
	/// </summary>
	internal void RebuildRowSpans( CellRangeContext row, ArrayList spans ) {
		CellRangeContext added;
		CellRecord7 cell;
		int index;
		for( int i= spans.Count - 1;i > 0;i-- ) {
			index= AppendNewRow();
			added= this[index];
			added.Options= row.Options;
			added.Ranges.Add( spans[i] );
			for( int j= 0;j < row.GetCellCount();j++ ) {
				cell= new CellRecord7( added );
				cell.CopyFrom( row.GetCell( j ), null );
				// Post-increment: the clone takes the current counter value and the counter moves
				// on, so clones never share an index.
				cell.Index= document.CellIndexCounter++;
				added.AddCell( cell );
			}
		}
		// The original entry is left with the first span only.
		row.Ranges.Clear();
		row.Ranges.Add( spans[0] );
	}
	/// <summary>
	/// Moves every range except the first into its own appended entry with cloned cells, leaving
	/// the original with one range.
	/// </summary>
	internal void CopyCellsFrom( CellRangeContext row ) {
		ArrayList ranges= row.Ranges;
		CellRangeContext added;
		CellRange4 range, copy;
		CellRecord7 cell;
		int index;
		// Walking from the end lets RemoveAt(i) drop a range without shifting the ranges still to
		// visit.
		for( int i= ranges.Count - 1;i > 0;i-- ) {
			index= AppendNewRow();
			added= this[index];
			added.Options= row.Options;
			range= (CellRange4)ranges[i];
			copy= new CellRange4();
			copy.FirstColumn= range.FirstColumn;
			copy.FirstRow= range.FirstRow;
			copy.LastRow= range.LastRow;
			copy.LastColumn= range.LastColumn;
			added.Ranges.Add( copy );
			for( int j= 0;j < row.GetCellCount();j++ ) {
				cell= new CellRecord7( added );
				cell.CopyFrom( row.GetCell( j ), null );
				cell.Index= document.CellIndexCounter++;
				added.AddCell( cell );
			}
			ranges.RemoveAt( i );
		}
		// Text is cleared on the original's cells only after all clones have been made from them.
		for( int i= 0;i < row.GetCellCount();i++ ) {
			row.GetCell( i ).formulaText= null;
			row.GetCell( i ).valueText= null;
		}
	}
	/// <summary>
	/// Only Copy and Insert modes change anything; any other mode returns without effect.
	/// </summary>
	internal void ApplyFillMode( CellRange4 range, int count, FillMode mode, Workbook2 workbook, bool flag ) {
		if( mode == FillMode.Copy ) {
			ApplyCopyFill( range, count, workbook, flag );
			return;
		}
		if( mode == FillMode.Insert ) {
			ApplyInsertFill( range, count, workbook, flag );
		}
	}
	/// <summary>
	/// Rewrites references in each cell's formula bytes and, for formula kinds, value bytes, using
	/// the given start and end positions.
	/// </summary>
	private void UpdateFormulas( CellRangeContext row, CellRange4 range, int count, FillMode mode, Workbook2 workbook, bool flag, int startColumn, int startRow, int endColumn, int endRow ) {
		CellRecord7 cell;
		byte[] bytes;
		for( int i= 0;i < row.GetCellCount();i++ ) {
			cell= row.GetCell( i );
			if( cell.FormulaBytes != null ) {
				bytes= cell.FormulaBytes;
				CellWriter2.UpdateFillReferences( range, count, mode, workbook, flag, bytes, -1, bytes.Length, startColumn, startRow, endColumn, endRow );
				cell.FormulaBytes= bytes;
			}
			// Value bytes are only treated as formula data for Formula and SharedFormula cells.
			if( ( cell.Kind == CellKind2.Formula || cell.Kind == CellKind2.SharedFormula ) && cell.ValueBytes != null ) {
				bytes= cell.ValueBytes;
				CellWriter2.UpdateFillReferences( range, count, mode, workbook, flag, bytes, -1, bytes.Length, startColumn, startRow, endColumn, endRow );
				cell.ValueBytes= bytes;
			}
		}
	}
	/// <summary>
	/// Divides each entry's ranges into parts before and after the insertion, then keeps, replaces
	/// or splits the entry so each part's formulas get the right start position.
	/// </summary>
	private void ApplyInsertFill( CellRange4 range, int count, Workbook2 workbook, bool flag ) {
		CellRangeContext row;
		bool split;
		ArrayList before, after;
		int[] bounds;
		int column, rowIndex;
		for( int i= 0;i < Count;i++ ) {
			row= this[i];
			if( row.Ranges == null || row.Ranges.Count == 0 ) {
				continue;
			}
			row.Normalize();
			// Read before splitting because the entry's ranges are replaced below.
			split= row.NeedsSplit();
			before= new ArrayList();
			after= new ArrayList();
			CellRangeUtil.SplitRanges( row.Ranges, document.GetApplication().GetVersionInfo().GetMaxBounds(), range, count, before, after );
			// Bounds come from the ranges as they were before the split.
			bounds= row.GetBounds();
			column= bounds[0];
			rowIndex= bounds[1];
			// Entries that need no split keep both parts in one range list, and formulas use the
			// old bounds for start and end.
			if( !split ) {
				row.Ranges.Clear();
				row.Ranges.AddRange( before );
				row.Ranges.AddRange( after );
				UpdateFormulas( row, range, count, FillMode.Insert, workbook, flag, column, rowIndex, column, rowIndex );
				continue;
			}
			row.Ranges.Clear();
			// Only after-parts remain, so the start passed to formulas is the new second bound
			// minus count. Example: second bound 12, count 3 gives 9.
			if( before.Count == 0 ) {
				if( after.Count == 0 ) {
					continue;
				}
				row.Ranges.AddRange( after );
				bounds= row.GetBounds();
				column= bounds[0];
				rowIndex= bounds[1];
				UpdateFormulas( row, range, count, FillMode.Insert, workbook, flag, column, rowIndex - count, column, rowIndex );
				continue;
			}
			row.Ranges.AddRange( before );
			UpdateFormulas( row, range, count, FillMode.Insert, workbook, flag, column, rowIndex, column, rowIndex );
			if( after.Count == 0 ) {
				continue;
			}
			// The clone takes the after-parts and is inserted at i, pushing the original to i+1;
			// the extra i++ steps past the original so it is not processed twice.
			var copy= new CellRangeContext( this );
			copy.CopyFrom( row );
			row= copy;
			InnerList.Insert( i, row );
			row.Ranges.AddRange( after );
			bounds= row.GetBounds();
			column= bounds[0];
			rowIndex= bounds[1];
			UpdateFormulas( row, range, count, FillMode.Insert, workbook, flag, column, rowIndex - count, column, rowIndex );
			i++;
		}
	}
	/// <summary>
	/// Applies a copy fill to each entry, either filling its ranges in place or first splitting it
	/// so one range with its cells is filled.
	/// </summary>
	private void ApplyCopyFill( CellRange4 range, int count, Workbook2 workbook, bool flag ) {
		CellRangeContext row;
		CellRange4 first, current;
		ArrayList filled, spans;
		CellRecord7 cell;
		bool changed;
		int rangeCount;
		int startColumn, startRow, endColumn, endRow;
		int[] bounds;
		byte[] bytes;
		for( int i= 0;i < Count;i++ ) {
			row= this[i];
			if( row.Ranges == null || row.Ranges.Count == 0 ) {
				continue;
			}
			// Appended fill results sit past this count, so the loop below does not fill them
			// again.
			rangeCount= row.Ranges.Count;
			changed= false;
			row.Normalize();
			// In-place path: each changed range is replaced by FillRange's result, and no formulas
			// are rewritten here.
			if( row.IsContiguous() || !row.NeedsSplit() ) {
				for( int j= 0;j < rangeCount;j++ ) {
					current= (CellRange4)row.Ranges[j];
					filled= CellRangeUtil.FillRange( workbook.GetApplication().GetVersionInfo().GetMaxBounds(), range, count, current, out changed );
					if( !changed ) {
						continue;
					}
					if( filled.Count == 1 ) {
						row.Ranges[j]= filled[0];
					} else {
						// A range that fills into several pieces is removed and its pieces are
						// appended; j and the count step back to keep the scan aligned.
						row.Ranges.RemoveAt( j-- );
						rangeCount--;
						row.Ranges.AddRange( filled );
					}
				}
				continue;
			}
			// Extra ranges become appended entries, which this same loop visits later because
			// Count is read on every pass.
			if( rangeCount > 1 ) {
				CopyCellsFrom( row );
			}
			first= (CellRange4)row.Ranges[0];
			// Parts of the first range that SplitByRange separates go to new entries via
			// RebuildRowSpans.
			spans= CellRangeUtil.SplitByRange( range, first, out changed );
			if( changed && spans != null && spans.Count > 1 ) {
				RebuildRowSpans( row, spans );
			}
			// Read again because RebuildRowSpans may have replaced the first range.
			first= (CellRange4)row.Ranges[0];
			startColumn= first.FirstColumn;
			startRow= first.FirstRow;
			// End equals start unless the fill changes the range, in which case it becomes the
			// entry's new bounds.
			endColumn= startColumn;
			endRow= startRow;
			spans= CellRangeUtil.FillRange( workbook.GetApplication().GetVersionInfo().GetMaxBounds(), range, count, first, out changed );
			if( changed ) {
				row.Ranges= spans;
				bounds= row.GetBounds();
				endColumn= bounds[0];
				endRow= bounds[1];
			}
			for( int j= 0;j < row.GetCellCount();j++ ) {
				cell= row.GetCell( j );
				if( cell.FormulaBytes != null ) {
					bytes= cell.FormulaBytes;
					CellWriter2.UpdateFillReferences( range, count, FillMode.Copy, workbook, flag, bytes, -1, bytes.Length, startColumn, startRow, endColumn, endRow );
					cell.FormulaBytes= bytes;
				}
				if( ( cell.Kind == CellKind2.Formula || cell.Kind == CellKind2.SharedFormula ) && cell.ValueBytes != null ) {
					bytes= cell.ValueBytes;
					CellWriter2.UpdateFillReferences( range, count, FillMode.Copy, workbook, flag, bytes, -1, bytes.Length, startColumn, startRow, endColumn, endRow );
					cell.ValueBytes= bytes;
				}
			}
		}
	}
	/// <summary>
	/// Reshapes each entry's ranges around an insertion at index of count columns, removes entries
	/// left with no range, and rewrites column references in their cells.
	/// </summary>
	internal void ExpandRows( int index, int count ) {
		CellRangeContext row;
		CellRange4 first, range;
		bool remove;
		int start, last;
		int[] bounds;
		byte[] bytes;
		for( int i= 0;i < Count;i++ ) {
			row= this[i];
			if( row.Ranges == null || row.Ranges.Count == 0 ) {
				continue;
			}
			row.Normalize();
			// Multi-range entries needing a split are broken up first so start and last below
			// describe one block.
			if( row.Ranges.Count > 1 && row.NeedsSplit() ) {
				CopyCellsFrom( row );
			}
			first= (CellRange4)row.Ranges[0];
			start= first.FirstColumn;
			for( int j= row.GetRangeCount() - 1;j >= 0;j-- ) {
				range= (CellRange4)row.Ranges[j];
				remove= false;
				// A range ending just before the insertion absorbs it. Example: columns 3..5,
				// index 6, count 2 gives 3..7.
				if( count > 0 && index == range.LastColumn + 1 ) {
					range.LastColumn= index + count - 1;
				} else {
					range= CellRangeUtil.InsertColumns( range, index, count, ref remove );
				}
				if( remove ) {
					row.Ranges.RemoveAt( j );
				} else {
					row.Ranges[j]= range;
				}
			}
			// Removing and stepping i back lets the entry that slides into slot i still be
			// processed.
			if( row.GetRangeCount() == 0 ) {
				RemoveAt( i );
				i--;
				continue;
			}
			bounds= row.GetBounds();
			last= bounds[0];
			// Value bytes are only rewritten for cells that also have formula bytes.
			foreach( CellRecord7 cell in row.GetCells() ) {
				bytes= cell.FormulaBytes;
				if( bytes == null ) {
					continue;
				}
				CellWriter2.InsertColumnReferences( document, true, index, count, start, last, -1, bytes.Length - 1, bytes );
				cell.FormulaBytes= bytes;
				if( cell.ValueBytes == null ) {
					continue;
				}
				bytes= cell.ValueBytes;
				CellWriter2.InsertColumnReferences( document, true, index, count, start, last, -1, bytes.Length - 1, bytes );
				cell.ValueBytes= bytes;
			}
		}
	}
	/// <summary>
	/// Row counterpart of ExpandRows: adjusts each entry's row extents, removes emptied entries and
	/// rewrites row references.
	/// </summary>
	internal void ShrinkRows( int index, int count ) {
		CellRangeContext row;
		CellRange4 first, range;
		bool remove;
		int start, last;
		int[] bounds;
		byte[] bytes;
		for( int i= 0;i < Count;i++ ) {
			row= this[i];
			if( row.Ranges == null || row.Ranges.Count == 0 ) {
				continue;
			}
			row.Normalize();
			if( row.Ranges.Count > 1 && row.NeedsSplit() ) {
				CopyCellsFrom( row );
			}
			first= (CellRange4)row.Ranges[0];
			start= first.FirstRow;
			for( int j= row.GetRangeCount() - 1;j >= 0;j-- ) {
				range= (CellRange4)row.Ranges[j];
				remove= false;
				// Example: rows 10..12, index 13, count 4 gives 10..16; a count of zero or less
				// always goes to InsertRows.
				if( count > 0 && index == range.LastRow + 1 ) {
					range.LastRow= index + count - 1;
				} else {
					range= CellRangeUtil.InsertRows( range, index, count, ref remove );
				}
				if( remove ) {
					row.Ranges.RemoveAt( j );
				} else {
					row.Ranges[j]= range;
				}
			}
			if( row.GetRangeCount() == 0 ) {
				RemoveAt( i );
				i--;
				continue;
			}
			bounds= row.GetBounds();
			last= bounds[1];
			// Formula and value bytes are rewritten independently, whichever exists.
			foreach( CellRecord7 cell in row.GetCells() ) {
				bytes= cell.FormulaBytes;
				if( bytes != null ) {
					CellWriter2.InsertRowReferences( document, true, index, count, start, last, -1, bytes.Length - 1, bytes );
					cell.FormulaBytes= bytes;
				}
				if( cell.ValueBytes != null ) {
					bytes= cell.ValueBytes;
					CellWriter2.InsertRowReferences( document, true, index, count, start, last, -1, bytes.Length - 1, bytes );
					cell.ValueBytes= bytes;
				}
			}
		}
	}
	/// <summary>
	/// Removes entries with no ranges, null cells and text or empty cells that yield no formula
	/// bytes, then entries left with no cells; the result is true on every path.
	/// </summary>
	internal bool ValidateCells() {
		CellRangeContext row;
		CellRecord7 cell;
		CellKind4 result;
		for( int i= 0;i < Count;i++ ) {
			row= this[i];
			if( row.GetRangeCount() == 0 ) {
				RemoveAt( i-- );
				continue;
			}
			for( int j= 0;j < row.GetCellCount();j++ ) {
				cell= row.GetCell( j );
				if( cell == null ) {
					row.RemoveCellAt( j-- );
					continue;
				}
				result= cell.Result;
				// Text or empty results are turned into bytes first; a cell still without formula
				// bytes, or a formula cell lacking value bytes while resultKind is None, is
				// dropped.
				if( result == CellKind4.None || result == CellKind4.Text ) {
					cell.SyncBytesFromText();
					if( cell.FormulaBytes == null ) {
						row.RemoveCellAt( j-- );
						continue;
					}
					if( cell.resultKind != CellKind4.None ) {
						continue;
					}
					if( ( cell.valueKind == CellKind2.Formula || cell.valueKind == CellKind2.SharedFormula ) && cell.ValueBytes == null ) {
						row.RemoveCellAt( j-- );
					}
				} else if( result != CellKind4.Number && result != CellKind4.Boolean && result != CellKind4.Error ) {
					cell.FormulaText= cell.ToFormulaString();
				}
			}
			if( row.GetCellCount() == 0 ) {
				RemoveAt( i-- );
			}
		}
		return true;
	}
	/// <summary>
	/// Calls Reset on each entry in order.
	/// </summary>
	internal void ResetRows() {
		if( Count <= 0 ) {
			return;
		}
		for( int i= 0;i < Count;i++ ) {
			this[i].Reset();
		}
	}
	/// <summary>
	/// True as soon as any entry reports IsEmpty; false for an empty collection.
	/// </summary>
	internal bool HasEmptyRows() {
		if( Count <= 0 ) {
			return false;
		}
		for( int i= 0;i < Count;i++ ) {
			if( this[i].IsEmpty() ) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// True as soon as any entry reports IsUnmerged.
	/// </summary>
	internal bool HasUnmergedRows() {
		if( Count <= 0 ) {
			return false;
		}
		for( int i= 0;i < Count;i++ ) {
			if( this[i].IsUnmerged() ) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// True as soon as any entry reports HasContent.
	/// </summary>
	internal bool HasRowsWithContent() {
		if( Count <= 0 ) {
			return false;
		}
		for( int i= 0;i < Count;i++ ) {
			if( this[i].HasContent() ) {
				return true;
			}
		}
		return false;
	}
}
