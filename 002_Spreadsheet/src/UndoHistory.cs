/*
 * Keeps two capped stacks of sheet actions and moves each action between them: Undo pops an
 * action, reverts it and pushes it for redo, and Redo does the reverse. MarkChanged opens a
 * numbered group, and that number is stamped on actions recorded until ClearChanged. UndoAll and
 * RedoAll then replay a whole group in one call. RecordCellChange asks both stacks to drop entries
 * for one cell, and Pause and Resume switch the flag that CanRecord and IsRecording report.
 */
using System;

#pragma warning disable CS0108

internal class UndoHistory
{
    private bool isLocked;
    internal bool isPaused;
    private uint currentRevision;
    private bool isChanged;
    private CappedStack undoStack = new CappedStack();
    private CappedStack redoStack = new CappedStack();

    internal UndoHistory()
    {
    }

    /// <summary>
    /// A null action is ignored. The revision is stamped only while changes are marked; otherwise
    /// the action keeps the revision it already has.
    /// </summary>
    internal void RecordAction(SheetActionBase action)
    {
        if (action == null)
        {
            return;
        }
        if (isChanged)
        {
            action.revision = currentRevision;
        }
        undoStack.Clear();
        redoStack.Push(action);
    }

    /// <summary>
    /// These three methods forward to RecordAction and have the same effect.
    /// </summary>
    internal void Push(SheetActionBase action) { RecordAction(action); }
    internal void AddAction(SheetActionBase action) { RecordAction(action); }
    internal void Record(SheetActionBase action) { RecordAction(action); }
    internal void ClearSheetHistory(Worksheet2 sheet, int row, int column) { RecordCellChange(sheet, row, column); }

    /// <summary>
    /// Edits are recorded unless recording is paused.
    /// </summary>
    internal bool CanRecord { get { return !isPaused; } }
    internal bool IsRecording { get { return !isPaused; } }

    public void Undo()
    {
        SheetActionBase action = null;
        // An InvalidOperationException from the stack or from the action is written to the console
        // and not rethrown. A null entry is popped and dropped.
        try
        {
            if (undoStack.Count() > 0)
            {
                action = undoStack.Pop();
                if (action != null)
                {
                    action.Undo();
                    redoStack.Push(action);
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    public void Redo()
    {
        SheetActionBase action = null;
        try
        {
            if (redoStack.Count() > 0)
            {
                action = redoStack.Pop();
                if (action != null)
                {
                    action.Redo();
                    undoStack.Push(action);
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    public void UndoAll()
    {
        SheetActionBase action = null;
        try
        {
            // The first action peeked sets the group revision, and consecutive actions with that
            // revision are undone. The loop stops at the first different revision or when the
            // stack is empty. For example, revisions 3, 3, 2 from the top undo both 3s and stop at
            // the 2. An action with revision 0 leaves the target at 0, so it is undone on its own
            // and the loop ends.
            uint revision = 0u;
            do
            {
                if (undoStack.Count() <= 0)
                {
                    revision = 0u;
                }
                else
                {
                    action = undoStack.Peek();
                    if (action != null)
                    {
                        if (revision == 0u)
                        {
                            revision = action.revision;
                        }
                        if (action.revision != revision)
                        {
                            revision = 0u;
                        }
                        else
                        {
                            undoStack.Pop();
                            action.Undo();
                            redoStack.Push(action);
                        }
                    }
                }
            }
            while (revision > 0u);
        }
        catch (InvalidOperationException ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    public void RedoAll()
    {
        SheetActionBase action = null;
        try
        {
            // Works like UndoAll but on the redo stack: the top action's revision selects the
            // group, and revision 0 redoes a single action.
            uint revision = 0u;
            do
            {
                if (redoStack.Count() <= 0)
                {
                    revision = 0u;
                }
                else
                {
                    action = redoStack.Peek();
                    if (action != null)
                    {
                        if (revision == 0u)
                        {
                            revision = action.revision;
                        }
                        if (action.revision != revision)
                        {
                            revision = 0u;
                        }
                        else
                        {
                            redoStack.Pop();
                            action.Redo();
                            undoStack.Push(action);
                        }
                    }
                }
            }
            while (revision > 0u);
        }
        catch (InvalidOperationException ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    public void ClearHistory()
    {
        ClearUndoStack();
        ClearRedoStack();
    }

    internal void ClearUndoStack()
    {
        undoStack.Clear();
    }

    internal void ClearRedoStack()
    {
        redoStack.Clear();
    }

    public int UndoCount
    {
        get
        {
            return undoStack.Count();
        }
    }

    public int RedoCount
    {
        get
        {
            return redoStack.Count();
        }
    }

    public int RedoCapacity
    {
        get
        {
            return redoStack.Capacity();
        }
    }

    /// <summary>
    /// Only positive values are applied, and they set the redo stack's capacity; zero or a negative
    /// value is ignored.
    /// </summary>
    public int Capacity
    {
        set
        {
            if (value > 0)
            {
                redoStack.SetCapacity(value);
            }
        }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Resume()
    {
        isPaused = false;
    }

    /// <summary>
    /// The counter starts at 0, so the first call gives revision 1. A marked group therefore does
    /// not use 0, the value that makes UndoAll and RedoAll step one action at a time.
    /// </summary>
    public void MarkChanged()
    {
        currentRevision += 1u;
        isChanged = true;
    }

    public void ClearChanged()
    {
        isChanged = false;
    }

    /// <summary>
    /// ClearSheetHistory forwards here. The same sheet, row and column are passed to both stacks.
    /// </summary>
    internal void RecordCellChange(Worksheet2 sheet, int row, int column)
    {
        redoStack.RemoveCellsIn(sheet, row, column);
        undoStack.RemoveCellsIn(sheet, row, column);
    }
}
