/*
 * Base class for nodes held in a revision's child list, with empty virtual hooks for revision
 * events and helpers that query sibling revisions. AccumulateOffsets walks every node of every
 * revision in a given owner. It picks edit and move nodes on the same sheet whose revision lies on
 * the other side of revisionId, and sums the row and column shifts they imply.
 * IsInsertedInRevisions decides which side applies by looking for an inserted conditional-format
 * node with the matching revision id. The summed offsets are added to the caller's range only
 * after the walk, and a move may also switch the caller's sheet id.
 */
using System;
using System.Collections;

internal class ChangeNode {
    /// <summary>
    /// Its Owner must be a Revision for the helpers below: they cast it with as and dereference the
    /// result, so any other owner throws NullReferenceException.
    /// </summary>
    internal ChangeList Children;

    /// <summary>
    /// Nodes are cast to EditNode, MoveNode or ConditionalFormatRevision based solely on this
    /// value, so a subclass must set the kind matching its own type or the cast throws.
    /// </summary>
    public NodeKind4 Kind = NodeKind4.Unknown;

    internal ChangeNode()
    {
    }

    /// <summary>
    /// The three revision hooks do nothing here; derived nodes override the ones they need.
    /// </summary>
    internal virtual void OnRevisionStateChanged(bool accepted, Revision revision)
    {
    }

    internal virtual void OnRevisionAdded(bool accepted, Revision revision, DateTime timestamp, string userName, string description)
    {
    }

    internal virtual void OnRevisionRemoved(Revision revision)
    {
    }

    internal bool IsLineInRevision(int lineIndex)
    {
        RevisionHeader header = (Children.Owner as Revision).Header;
        // True only when the header lists lineIndex; a null Lines array counts as no match.
        if (header.Lines != null && Array.IndexOf(header.Lines, lineIndex) != -1) {
            return true;
        }
        return false;
    }

    internal bool IsInsertedInRevisions(int revisionId, Revision currentRevision)
    {
        // Searches the whole collection that owns this node's revision, not the owner passed to
        // AccumulateOffsets, for an inserted conditional-format node carrying revisionId.
        foreach (Revision revision in (Children.Owner as Revision).Owner) {
            foreach (ChangeNode node in revision.Children) {
                if (node.Kind == NodeKind4.ConditionalFormat) {
                    ConditionalFormatRevision formatRevision = (ConditionalFormatRevision)node;
                    if (formatRevision.RevisionId == revisionId && formatRevision.IsInserted) {
                        return true;
                    }
                }
            }
        }
        // A null currentRevision only skips the second scan, so the result then rests on the
        // collection alone.
        if (currentRevision == null) {
            return false;
        }
        foreach (ChangeNode node in currentRevision.Children) {
            if (node.Kind == NodeKind4.ConditionalFormat) {
                ConditionalFormatRevision formatRevision = (ConditionalFormatRevision)node;
                if (formatRevision.RevisionId == revisionId && formatRevision.IsInserted) {
                    return true;
                }
            }
        }
        return false;
    }

    internal void AccumulateOffsets(OwnerObject owner, Revision currentRevision, int revisionId, SortDirection direction, ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn, ref int sheetId)
    {
        // Offsets are summed here and applied at the end, so every test in the loop compares
        // against the caller's original bounds, not shifted ones.
        int rowOffset = 0;
        int columnOffset = 0;
        // Hold a start row or column that a Code6 or Code5 edit began at, so a Code4 or Code3 edit
        // ending there can cancel that shift once. Example: an earlier Code5 edit on columns 4..6
        // with firstColumn 4 gives -3 and records 4; an earlier Code3 edit on columns 2..4 then
        // finds 4 pending and adds 3 back, netting 0.
        ArrayList pendingRows = new ArrayList();
        ArrayList pendingColumns = new ArrayList();
        foreach (Revision revision in owner) {
            foreach (ChangeNode node in revision.Children) {
                if (node.Kind == NodeKind4.Edit) {
                    EditNode edit = (EditNode)node;
                    // Kept only for same-sheet, not-undone edits that are either earlier than
                    // revisionId and inserted, or later than revisionId and not inserted. Because
                    // sheetId is a ref updated by moves, a move met earlier in the walk changes
                    // which later edits match.
                    if (sheetId != edit.SheetId || edit.IsUndone || ((edit.RevisionId <= revisionId || IsInsertedInRevisions(edit.RevisionId, currentRevision)) && (edit.RevisionId >= revisionId || !IsInsertedInRevisions(edit.RevisionId, currentRevision))))
                        continue;
                    // Code3 and Code5 shift columns and are ignored when direction is Code6 or
                    // Code4; Code4 and Code6 shift rows and are ignored when direction is Code3 or
                    // Code5. Each shift is the edit's span, LastColumn - FirstColumn + 1 or its
                    // row counterpart.
                    switch (edit.Action) {
                    case SortDirection.Code3:
                        if (direction == SortDirection.Code6 || direction == SortDirection.Code4)
                            break;
                        // An earlier edit adds the span when the range starts past the edit's last
                        // column, or exactly on it while that column is pending; a later edit
                        // subtracts the span under the same tests.
                        if (edit.RevisionId < revisionId) {
                            if (firstColumn == edit.Range.LastColumn && pendingColumns.Contains(firstColumn)) {
                                columnOffset += edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                                pendingColumns.Remove(firstColumn);
                            }
                            else if (firstColumn > edit.Range.LastColumn) {
                                columnOffset += edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                            }
                        }
                        else if (firstColumn > edit.Range.LastColumn && edit.RevisionId > revisionId) {
                            columnOffset -= edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                        }
                        else if (firstColumn == edit.Range.LastColumn && edit.RevisionId > revisionId && pendingColumns.Contains(firstColumn)) {
                            pendingColumns.Remove(firstColumn);
                            columnOffset -= edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                        }
                        break;
                    case SortDirection.Code4:
                        if (direction == SortDirection.Code3 || direction == SortDirection.Code5)
                            break;
                        // Row mirror of the Code3 case, keyed on the edit's LastRow and the
                        // pending rows.
                        if (edit.RevisionId < revisionId) {
                            if (firstRow == edit.Range.LastRow && pendingRows.Contains(firstRow)) {
                                pendingRows.Remove(firstRow);
                                rowOffset += edit.Range.LastRow - edit.Range.FirstRow + 1;
                            }
                            else if (firstRow > edit.Range.LastRow) {
                                rowOffset += edit.Range.LastRow - edit.Range.FirstRow + 1;
                            }
                        }
                        else if (firstRow > edit.Range.LastRow && edit.RevisionId > revisionId) {
                            rowOffset -= edit.Range.LastRow - edit.Range.FirstRow + 1;
                        }
                        else if (firstRow == edit.Range.LastRow && edit.RevisionId > revisionId && pendingRows.Contains(firstRow)) {
                            pendingRows.Remove(firstRow);
                            rowOffset -= edit.Range.LastRow - edit.Range.FirstRow + 1;
                        }
                        break;
                    case SortDirection.Code5:
                        if (direction == SortDirection.Code6 || direction == SortDirection.Code4)
                            break;
                        // Opposite sign to Code3: an earlier edit subtracts its span and a later
                        // one adds it, when firstColumn is at or past the edit's first column;
                        // landing exactly on it also records the column as pending.
                        if (edit.RevisionId < revisionId) {
                            if (firstColumn == edit.Range.FirstColumn) {
                                columnOffset -= edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                                pendingColumns.Add(firstColumn);
                            }
                            else if (firstColumn > edit.Range.FirstColumn) {
                                columnOffset -= edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                            }
                        }
                        else if (edit.RevisionId > revisionId) {
                            if (firstColumn == edit.Range.FirstColumn) {
                                pendingColumns.Add(firstColumn);
                                columnOffset += edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                            }
                            else if (firstColumn > edit.Range.FirstColumn) {
                                columnOffset += edit.Range.LastColumn - edit.Range.FirstColumn + 1;
                            }
                        }
                        break;
                    case SortDirection.Code6:
                        if (direction == SortDirection.Code3 || direction == SortDirection.Code5)
                            break;
                        // Row mirror of the Code5 case, keyed on the edit's FirstRow.
                        if (edit.RevisionId < revisionId) {
                            if (firstRow == edit.Range.FirstRow) {
                                rowOffset -= edit.Range.LastRow - edit.Range.FirstRow + 1;
                                pendingRows.Add(firstRow);
                            }
                            else if (firstRow > edit.Range.FirstRow) {
                                rowOffset -= edit.Range.LastRow - edit.Range.FirstRow + 1;
                            }
                        }
                        else if (edit.RevisionId > revisionId) {
                            if (firstRow == edit.Range.FirstRow) {
                                rowOffset += edit.Range.LastRow - edit.Range.FirstRow + 1;
                                pendingRows.Add(firstRow);
                            }
                            else if (firstRow > edit.Range.FirstRow) {
                                rowOffset += edit.Range.LastRow - edit.Range.FirstRow + 1;
                            }
                        }
                        break;
                    }
                }
                else {
                    // Move nodes count only when direction is the enum's default value and one of
                    // the move's sheets is the current sheetId.
                    if (node.Kind != NodeKind4.Move || direction != default(SortDirection))
                        continue;
                    MoveNode move = (MoveNode)node;
                    if (move.SourceSheetId != sheetId && move.DestinationSheetId != sheetId)
                        continue;
                    if (!move.IsUndone) {
                        if (move.RevisionId < revisionId && IsInsertedInRevisions(move.RevisionId, currentRevision)) {
                            // An earlier inserted move carries the range along only when it lies
                            // wholly inside the source rectangle on the source sheet; the sheet
                            // becomes the destination and the offset is destination start minus
                            // source start, so source row 10 to destination row 25 adds 15.
                            if (firstRow >= move.Source.FirstRow && lastRow <= move.Source.LastRow && firstColumn >= move.Source.FirstColumn && lastColumn <= move.Source.LastColumn && sheetId == move.SourceSheetId) {
                                sheetId = move.DestinationSheetId;
                                rowOffset += move.Destination.FirstRow - move.Source.FirstRow;
                                columnOffset += move.Destination.FirstColumn - move.Source.FirstColumn;
                            }
                        }
                        else if (move.RevisionId > revisionId && !IsInsertedInRevisions(move.RevisionId, currentRevision) && firstRow >= move.Destination.FirstRow && lastRow <= move.Destination.LastRow && firstColumn >= move.Destination.FirstColumn && lastColumn <= move.Destination.LastColumn && sheetId == move.DestinationSheetId) {
                            // Undoes a later, not-inserted move when the range lies wholly inside
                            // its destination on the destination sheet, sending it back to the
                            // source sheet with the negated offset.
                            sheetId = move.SourceSheetId;
                            rowOffset -= move.Destination.FirstRow - move.Source.FirstRow;
                            columnOffset -= move.Destination.FirstColumn - move.Source.FirstColumn;
                        }
                    }
                }
            }
        }
        // All four bounds get the same shift, so the range keeps its width and height.
        firstRow += rowOffset;
        firstColumn += columnOffset;
        lastRow += rowOffset;
        lastColumn += columnOffset;
    }
}
