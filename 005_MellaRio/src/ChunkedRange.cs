/*
 * Presents an array of row chunks as one tall range: chunk i covers rows i*chunkHeight up to
 * i*chunkHeight+chunkHeight-1, and a null entry stands for a chunk with no content. The
 * constructor scans the chunks once. It nulls out chunks that report no start index and caches the
 * index and min/max values that the getters return. Iteration keeps a chunk position and the
 * active chunk, so Reset or MoveTo must come before Advance. MoveToNextChunk carries iteration
 * across chunk boundaries and skips null chunks.
 */
using System;

internal class ChunkedRange : RangeBase
{
    private readonly RangeBase[] chunks;
    private readonly int chunkHeight;
    private readonly int width;
    private readonly int endIndex;
    private readonly int startIndex;
    private readonly int minValue;
    private readonly int maxValue;
    /// <summary>
    /// Chunk index of the cursor; it equals chunks.Length when the cursor is exhausted or has not
    /// started.
    /// </summary>
    private int currentChunk;
    private RangeBase current;

    public ChunkedRange(RangeBase[] chunks, int chunkHeight, int width)
    {
        this.chunks = chunks;
        this.chunkHeight = chunkHeight;
        this.width = width;

        int end = -1;
        int start = -1;
        int min = int.MaxValue;
        int max = -1;
        int lastColumn = width - 1;

        for (int i = 0; i < chunks.Length; i++)
        {
            current = chunks[i];
            if (current == null)
                continue;

            int chunkStart = current.GetStartIndex();
            if (chunkStart <= -1)
            {
                // This writes into the caller's array, so GetCell, Slice and GetChunks also see
                // the entry as null afterwards.
                chunks[i] = null;
                continue;
            }

            start = i * chunkHeight + chunkStart;
            if (end < 0)
                end = i * chunkHeight + current.GetEndIndex();
            // These guards stop querying min once it reaches 0 and max once it reaches width - 1.
            if (min > 0)
                min = Math.Min(current.GetMinValue(), min);
            if (max < lastColumn)
                max = Math.Max(current.GetMaxValue(), max);
        }

        if (start >= 0)
        {
            startIndex = start;
            endIndex = end;
            maxValue = max;
            minValue = min;
        }
        else
        {
            startIndex = -1;
            endIndex = -1;
            maxValue = -1;
            minValue = -1;
        }

        // The cursor starts exhausted, so Advance returns false until Reset or MoveTo is called.
        currentChunk = chunks.Length;
    }

    internal RangeBase[] GetChunks()
    {
        return chunks;
    }

    public int Height
    {
        // Null chunks are counted too, so this is the full span rather than the populated rows.
        get { return chunkHeight * chunks.Length; }
    }

    public int Width
    {
        get { return width; }
    }

    public int Area
    {
        get { return Height * width; }
    }

    public bool IsEmpty
    {
        get { return false; }
    }

    public TokenKind3 Kind
    {
        get { return TokenKind3.Range; }
    }

    public IWorkbookNode GetCell(int row, int column)
    {
        // Integer division picks the chunk and the remainder picks the row inside it: with
        // chunkHeight 100, row 250 reads row 50 of chunk 2.
        RangeBase chunk = chunks[row / chunkHeight];
        if (chunk == null)
            return null;
        return chunk.GetCell(row % chunkHeight, column);
    }

    public void Reset()
    {
        // No chunk had content, so currentChunk stays at chunks.Length and Advance keeps returning
        // false.
        if (startIndex < 0)
            return;

        currentChunk = 0;
        current = chunks[currentChunk];
        while (current == null)
        {
            currentChunk++;
            if (currentChunk == chunks.Length)
                return;
            current = chunks[currentChunk];
        }
        current.Reset();
    }

    public bool MoveTo(int row, int column)
    {
        // The row must be below Height, otherwise the array index throws.
        currentChunk = row / chunkHeight;
        current = chunks[currentChunk];
        if (current != null && current.MoveTo(row % chunkHeight, column))
            return true;
        // If the target cell is absent, this falls through to the first item of the next non-null
        // chunk, so true means some item exists at or after the position.
        return MoveToNextChunk();
    }

    public bool Advance()
    {
        if (currentChunk >= chunks.Length)
            return false;
        if (current.Advance())
            return true;
        return MoveToNextChunk();
    }

    private bool MoveToNextChunk()
    {
        while (++currentChunk != chunks.Length)
        {
            current = chunks[currentChunk];
            if (current == null)
                continue;

            current.Reset();
            if (current.Advance())
                return true;
        }
        return false;
    }

    public IWorkbookNode Current
    {
        get { return current.Current; }
    }

    public int CurrentIndex
    {
        // Maps the chunk-local index back to the whole range: chunk 2, local index 7 and
        // chunkHeight 100 give 207.
        get { return chunkHeight * currentChunk + current.CurrentIndex; }
    }

    public int CurrentLevel
    {
        get { return current.CurrentLevel; }
    }

    public RangeBase GetSubRange(int row)
    {
        RangeBase chunk = chunks[row / chunkHeight];
        if (chunk == null)
            return new ArrayRange((IWorkbookNode[])null, false, 0, width, 0, 1, TokenKind3.Range);
        return chunk.GetSubRange(row % chunkHeight);
    }

    public RangeBase Slice(int column)
    {
        // Null entries stay at the same positions, so chunk i of the slice still covers the same
        // rows.
        RangeBase[] sliced = new RangeBase[chunks.Length];
        for (int i = 0; i < sliced.Length; i++)
        {
            if (chunks[i] != null)
                sliced[i] = chunks[i].Slice(column);
        }
        return new ChunkedRange(sliced, chunkHeight, 1);
    }

    public int GetEndIndex()
    {
        return endIndex;
    }

    public int GetStartIndex()
    {
        return startIndex;
    }

    public int GetMinValue()
    {
        return minValue;
    }

    public int GetMaxValue()
    {
        return maxValue;
    }
}
