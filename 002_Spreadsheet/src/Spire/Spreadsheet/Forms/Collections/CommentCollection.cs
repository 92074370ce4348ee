/*
 * Stores a worksheet's cell comments in the base class's cells table, keyed by CellKey.Pack(row,
 * col), and addresses them by row and column or by a cell reference string. The public add and
 * remove methods take their undo-recording flag from UndoManager.CanRecord, while the internal
 * variants let callers pass the flag themselves. Adding to an existing key replaces that comment's
 * text, whereas adding a new key creates a comment and may push an add command for undo. Most
 * mutating paths end with Invalidate so the sheet redraws.
 */
namespace Spire.Spreadsheet.Forms.Collections
{
    using System;

    public class CommentCollection : CellObjectCollection
    {
        internal CommentCollection(Worksheet2 worksheet) : base(worksheet)
        {
        }

        public IComment this[int row, int col]
        {
            get
            {
                return (CellComment) this.FindCell(row, col);
            }
        }

        public IComment this[string rangeName]
        {
            get
            {
                int row;
                int col;
                // The reference string is parsed into the row and column used by the positional
                // indexer.
                CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
                return this[row, col];
            }
        }

        internal void InsertComment(int row, int col, string text, int width, int height)
        {
            // The size is applied after the text, so calling this on an existing comment also
            // overwrites its width and height.
            CellComment comment = this.GetOrCreateComment(row, col, text, this.owner.GetSpreadsheet().UndoManager.CanRecord);
            comment.SetHeight(height);
            comment.SetWidth(width);
            this.owner.GetSpreadsheet().Invalidate();
        }

        public void AddComment(int row, int col, string comment)
        {
            this.GetOrCreateComment(row, col, comment, this.owner.GetSpreadsheet().UndoManager.CanRecord);
            this.owner.GetSpreadsheet().Invalidate();
        }

        internal CellComment GetOrCreateComment(int row, int col, string text, bool recordUndo)
        {
            // The lookup happens before the key check; its result is used only in the existing-key
            // branch.
            CellComment comment = this[row, col] as CellComment;
            uint key = CellKey.Pack(row, col);
            if (this.cells.Contains(key))
            {
                // For an existing comment, the text is replaced through ApplyText, which receives
                // the recording flag; no CellEntryAddCommand is pushed in this branch.
                comment.ApplyText(text, recordUndo);
                this.cells[key] = comment;
                return comment;
            }
            comment = new CellComment(this.owner, row, col, text);
            this.cells.Add(key, comment);
            // The add command is recorded only when the spreadsheet has undo enabled and the
            // caller asked for recording.
            if (this.owner.GetSpreadsheet().EnableUndo && recordUndo)
            {
                this.owner.GetSpreadsheet().UndoManager.AddAction(CellEntryAddCommand.Create(comment));
            }
            return comment;
        }

        /// <summary>
        /// Unlike InsertComment, this does not call Invalidate.
        /// </summary>
        internal CellComment CreateComment(int row, int col, string text, int width, int height, bool recordUndo)
        {
            CellComment comment = this.GetOrCreateComment(row, col, text, recordUndo);
            comment.SetHeight(height);
            comment.SetWidth(width);
            return comment;
        }

        internal void InsertCommentAt(string cell, string text, int width, int height)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(cell, out row, out col);
            this.InsertComment(row, col, text, width, height);
        }

        public void AddComment(string rangeName, string comment)
        {
            int row;
            int col;
            CellReferenceConverter.ParseCellReference(rangeName, out row, out col);
            this.AddComment(row, col, comment);
        }

        internal void RemoveComment(int row, int col, bool recordUndo)
        {
            uint key = CellKey.Pack(row, col);
            // A missing comment is a no-op and triggers no redraw.
            if (!this.cells.Contains(key))
            {
                return;
            }
            // The comment is fetched before removal so that the remove command can hold it for
            // undo.
            CellComment comment = this[row, col] as CellComment;
            this.cells.Remove(key);
            if (this.owner.GetSpreadsheet().EnableUndo && recordUndo)
            {
                CellEntryRemoveCommand command = CellEntryRemoveCommand.Create(comment);
                this.owner.GetSpreadsheet().UndoManager.AddAction(command);
            }
            this.owner.GetSpreadsheet().Invalidate();
        }

        /// <summary>
        /// Routes the base-class removal through the undo-aware path, using the manager's current
        /// recording state.
        /// </summary>
        public override void RemoveAt(int row, int col)
        {
            this.RemoveComment(row, col, this.owner.GetSpreadsheet().UndoManager.CanRecord);
        }
    }
}
