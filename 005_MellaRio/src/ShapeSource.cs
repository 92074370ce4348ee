/// <summary>
/// Holds the text, the alignment and font settings, and the per-range font runs of a text box tied
/// to a BIFF record, and reports changes back to that record. Most setters call MarkDirty first, so
/// the owning record gets the TextBox dirty flag. The default font and the options object are
/// created lazily on first read. GetOrAddRun adds runs by exact start and length.
/// MergeOverlappingRuns splits overlapping ranges into pieces with combined fonts. GetCompleteRuns
/// sorts the runs and fills uncovered gaps with the default font so the result spans the whole
/// text.
/// </summary>
internal class ShapeSource
{
    private string text;
    private ContentItem font;
    /// <summary>
    /// Formatting ranges as ShapeItem objects; null until the first run is added, and reset to null
    /// whenever Text is assigned.
    /// </summary>
    private System.Collections.ArrayList runs;
    private bool isTextLocked;
    private TextDirection textDirection;
    private int objectId;
    private BiffRecord record;
    internal TextBoxOptions options;
    /// <summary>
    /// Used only while no font object exists; once font is set or created, FontIndex reports
    /// font.Index instead.
    /// </summary>
    private int fontIndex;

    internal int ObjectId
    {
        get
        {
            return objectId;
        }
        set
        {
            objectId = value;
        }
    }

    public TextDirection TextDirection
    {
        get
        {
            return textDirection;
        }
        set
        {
            textDirection = value;
        }
    }

    internal TextDirection ParagraphDirection
    {
        get
        {
            return paragraphDirection;
        }
        set
        {
            paragraphDirection = value;
        }
    }

    /// <summary>
    /// Resolved through the owning record, so it needs a non-null record.
    /// </summary>
    private WorkbookContext Context
    {
        get
        {
            return record.Context;
        }
    }

    /// <summary>
    /// Creates the options object on the first call and returns that same instance afterwards;
    /// unlike the setters, it does not mark the record dirty.
    /// </summary>
    internal TextBoxOptions GetOptions()
    {
        if (options == null)
        {
            options = new TextBoxOptions();
        }
        return options;
    }

    private ArrowDirection horizontalAlignment = ArrowDirection.Left;
    private ArrowDirection verticalAlignment = ArrowDirection.Top;
    private TextOrientation orientation = TextOrientation.Horizontal;
    private TextDirection paragraphDirection = TextDirection.Horizontal;
    internal bool IsVisible = true;

    internal ShapeSource(BiffRecord record)
    {
        this.record = record;
    }

    /// <summary>
    /// Copies scalar state and the font reference, then replays the source runs through
    /// GetOrAddRun, so a run with the same start and length is reused and overwritten rather than
    /// duplicated; record, options and IsVisible are not copied, and MarkDirty is not called.
    /// </summary>
    internal void CopyFrom(ShapeSource source)
    {
        textDirection = source.textDirection;
        paragraphDirection = source.paragraphDirection;
        text = source.text;
        font = source.font;
        horizontalAlignment = source.horizontalAlignment;
        verticalAlignment = source.verticalAlignment;
        isTextLocked = source.isTextLocked;
        orientation = source.orientation;
        fontIndex = source.fontIndex;
        objectId = source.objectId;
        if (source.runs == null || source.runs.Count == 0)
        {
            return;
        }
        foreach (ShapeItem sourceRun in source.runs)
        {
            ShapeItem run = GetOrAddRun(sourceRun.Start, sourceRun.Length);
            run.CopyFrom(sourceRun);
        }
    }

    internal TextOrientation Orientation
    {
        get
        {
            return orientation;
        }
        set
        {
            MarkDirty();
            orientation = value;
        }
    }

    internal ArrowDirection HorizontalAlignment
    {
        get
        {
            return horizontalAlignment;
        }
        set
        {
            // The record is marked dirty before the check, so a value outside the list below still
            // flags the record even though the stored alignment stays unchanged.
            MarkDirty();
            switch (value)
            {
            case ArrowDirection.Center:
            case ArrowDirection.Justify:
            case ArrowDirection.Distributed:
            case ArrowDirection.Left:
            case ArrowDirection.Right:
                horizontalAlignment = value;
                break;
            }
        }
    }

    internal ArrowDirection VerticalAlignment
    {
        get
        {
            return verticalAlignment;
        }
        set
        {
            MarkDirty();
            // Only Bottom, Center, Justify, Distributed and Top are stored; other values are
            // ignored.
            switch (value)
            {
            case ArrowDirection.Bottom:
            case ArrowDirection.Center:
            case ArrowDirection.Justify:
            case ArrowDirection.Distributed:
            case ArrowDirection.Top:
                verticalAlignment = value;
                break;
            }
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
            MarkDirty();
            text = value;
            // Runs describe ranges of the old text, so they are dropped; ReplaceText keeps them
            // instead.
            runs = null;
        }
    }

    internal string AlternativeText
    {
        get
        {
            return string.Empty;
        }
        set
        {
        }
    }

    /// <summary>
    /// Swaps the text but keeps the existing runs, so their ranges must still fit the new text.
    /// </summary>
    internal void ReplaceText(string value)
    {
        MarkDirty();
        text = value;
    }

    internal ContentItem Font
    {
        get
        {
            // Created on first access; comment shapes get a fixed name with Latin script, size 8
            // and bold, while other shapes keep the new item's defaults.
            if (font == null)
            {
                font = new ContentItem(Context, null, true);
                if (record != null && record.Kind == ElementKind.Comment)
                {
                    font.SetName(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 13), FontScript.Latin);
                    font.Size = 8;
                    font.Bold = true;
                }
            }
            return font;
        }
        set
        {
            MarkDirty();
            font = value;
        }
    }

    /// <summary>
    /// Returns null when Font has never been read or set, so callers can avoid creating a default
    /// font.
    /// </summary>
    internal ContentItem GetFontIfCreated()
    {
        return font;
    }

    internal bool IsTextLocked
    {
        get
        {
            return isTextLocked;
        }
        set
        {
            MarkDirty();
            isTextLocked = value;
        }
    }

    internal int FontIndex
    {
        get
        {
            // The font object's index wins over the stored value, so setting FontIndex has no
            // visible effect while a font object exists.
            if (font != null)
            {
                return font.Index;
            }
            return fontIndex;
        }
        set
        {
            MarkDirty();
            fontIndex = value;
        }
    }

    /// <summary>
    /// Sets the index without marking the record dirty.
    /// </summary>
    internal void InitFontIndex(int value)
    {
        fontIndex = value;
    }

    /// <summary>
    /// Linear search for a run with exactly this start and length; partly overlapping runs don't
    /// match, so the list can hold overlaps until MergeOverlappingRuns runs.
    /// </summary>
    internal ShapeItem GetOrAddRun(int start, int length)
    {
        if (runs == null)
        {
            runs = new System.Collections.ArrayList();
        }
        int index;
        index = 0;
        while (true)
        {
            if (index < runs.Count)
            {
                ShapeItem run = (ShapeItem)runs[index];
                if (run.Start == start && run.Length == length)
                {
                    return run;
                }
            }
            else
            {
                ShapeItem run = new ShapeItem(start, length, Context, true);
                // The field is checked directly, so adding a run never creates the default font;
                // only an existing shape font is copied into the run.
                if (font != null)
                {
                    run.Font.CopyFrom(font);
                    run.Font.Detach();
                }
                runs.Add(run);
                return run;
            }
            index++;
        }
    }

    /// <summary>
    /// Compares each run with every later one and rewrites overlaps into non-overlapping pieces;
    /// each shared part gets a new font that copies the earlier run's font and merges the later
    /// one's on top. Needs runs to be non-null.
    /// </summary>
    internal void MergeOverlappingRuns()
    {
        ShapeItem current = null;
        for (int i = 0; i < runs.Count; i++)
        {
            current = (ShapeItem)runs[i];
            bool removed = false;
            for (int j = i + 1; j < runs.Count; j++)
            {
                ShapeItem other = (ShapeItem)runs[j];
                // Other starts first: other is cut to end at current.Start, current takes the
                // combined font up to the nearer end, and a tail up to the farther end keeps the
                // font of whichever run reached it. Example: current [5,10) and other [2,8) give
                // other [2,5), current [5,8) combined, and tail [8,10) with current's original
                // font.
                if (current.Start > other.Start)
                {
                    if (other.Start + other.Length <= current.Start)
                    {
                        continue;
                    }
                    int end = current.Start + current.Length;
                    int otherEnd = other.Start + other.Length;
                    other.Length = current.Start - other.Start;
                    ContentItem originalFont = current.Font;
                    ContentItem tailFont = other.Font;
                    ContentItem combined = new ContentItem(current.Context, null, true);
                    combined.CopyFrom(current.Font);
                    combined.MergeFrom(other.Font);
                    current.Font = combined;
                    if (end > otherEnd)
                    {
                        int swap;
                        swap = otherEnd;
                        otherEnd = end;
                        end = swap;
                        tailFont = originalFont;
                    }
                    current.Length = end - current.Start;
                    if (end != otherEnd)
                    {
                        ShapeItem tail = new ShapeItem(end, otherEnd - end, current.Context, true);
                        tail.Font = tailFont;
                        // Inserting right after j and stepping past it stops the new tail from
                        // being compared with current again.
                        runs.Insert(j + 1, tail);
                        j++;
                    }
                    continue;
                }
                if (current.Start + current.Length <= other.Start)
                {
                    continue;
                }
                // With identical fonts, current is extended to other's end and other is removed,
                // and j is stepped back so the following run is not skipped.
                if (current.Font.IsSameAs(other.Font))
                {
                    if (current.Start + current.Length < other.Start + other.Length)
                    {
                        current.Length = other.Start + other.Length - current.Start;
                    }
                    runs.RemoveAt(j--);
                    continue;
                }
                int currentEnd = current.Start + current.Length;
                int nextEnd = other.Start + other.Length;
                // Current keeps only the part before other; when both start at the same place
                // nothing is left, so current is removed once, and i and j are stepped back to
                // match the shifted list.
                if (other.Start != current.Start)
                {
                    current.Length = other.Start - current.Start;
                }
                else if (!removed)
                {
                    runs.RemoveAt(i);
                    i--;
                    j--;
                    removed = true;
                }
                ContentItem merged = new ContentItem(current.Context, null, true);
                merged.CopyFrom(current.Font);
                merged.MergeFrom(other.Font);
                ContentItem remainderFont = other.Font;
                // Example: current [0,10) with font A and other [4,6) with font B give current
                // [0,4), other [4,6) with A merged with B, and a remainder [6,10) with font A.
                if (currentEnd > nextEnd)
                {
                    int swap = currentEnd;
                    currentEnd = nextEnd;
                    nextEnd = swap;
                    remainderFont = current.Font;
                }
                other.Length = currentEnd - other.Start;
                other.Font = merged;
                if (currentEnd != nextEnd)
                {
                    ShapeItem remainder = new ShapeItem(currentEnd, nextEnd - currentEnd, current.Context, true);
                    remainder.Font = remainderFont;
                    runs.Insert(j + 1, remainder);
                    j++;
                }
            }
        }
    }

    internal System.Collections.ArrayList Runs
    {
        get
        {
            return runs;
        }
        set
        {
            MarkDirty();
            runs = value;
        }
    }

    internal bool HasRuns
    {
        get
        {
            if (Runs == null)
            {
                return false;
            }
            if (Runs.Count <= 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Returns null when there are no runs; otherwise sorts the runs in place by Start and returns
    /// a new list in which the gaps before, between and after them are filled with default-font
    /// runs.
    /// </summary>
    internal System.Collections.ArrayList GetCompleteRuns()
    {
        if (!HasRuns)
        {
            return null;
        }
        // Bubble sort that moves the smallest Start toward the front, stopping after a pass with
        // no swaps; runs with equal Start keep their order.
        for (int pass = 0; pass < runs.Count; pass++)
        {
            bool swapped = false;
            for (int index = runs.Count - 2; index >= pass; index--)
            {
                ShapeItem next = (ShapeItem)runs[index + 1];
                ShapeItem previous = (ShapeItem)runs[index];
                if (next.Start < previous.Start)
                {
                    runs[index + 1] = previous;
                    runs[index] = next;
                    swapped = true;
                }
            }
            if (!swapped)
            {
                break;
            }
        }
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int position = 0;
        // Reading Font creates the default font if it doesn't exist yet.
        ContentItem defaultFont = Font;
        for (int index = 0; index < runs.Count; index++)
        {
            ShapeItem run = (ShapeItem)runs[index];
            // Example: text of length 10 with a single run [2,5) yields [0,2) with the default
            // font, the run [2,5), then [5,10) with the default font.
            if (run.Start != position)
            {
                ShapeItem gap = new ShapeItem(position, run.Start - position, Context, true);
                gap.Font.CopyFrom(defaultFont);
                result.Add(gap);
            }
            result.Add(run);
            position = run.Start + run.Length;
        }
        string currentText = Text;
        if (position < currentText.Length)
        {
            ShapeItem last = new ShapeItem(position, currentText.Length - position, Context, true);
            last.Font.CopyFrom(defaultFont);
            result.Add(last);
        }
        return result;
    }

    /// <summary>
    /// A source without a record skips flagging.
    /// </summary>
    internal void MarkDirty()
    {
        if (record != null)
        {
            record.SetDirty(DirtyFlags.TextBox);
        }
    }
}
