/// <summary>
/// Holds an untyped list of items with a start and an end offset, each behind a plain get/set
/// property that stores any value, including null or an end before the start.
/// </summary>
internal class TransferState
{
    private System.Collections.ArrayList items;
    private long startOffset;
    private long endOffset;

    internal System.Collections.ArrayList Items
    {
        get
        {
            return items;
        }
        set
        {
            // The caller's list reference is kept, not copied, so later changes to that list show
            // through Items.
            items = value;
        }
    }

    internal long StartOffset
    {
        get
        {
            return startOffset;
        }
        set
        {
            startOffset = value;
        }
    }

    internal long EndOffset
    {
        get
        {
            return endOffset;
        }
        set
        {
            endOffset = value;
        }
    }
}
