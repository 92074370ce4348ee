/// <summary>
/// Keeps a nullable bool per combined range in two spr6300 instances, trueRanges and falseRanges,
/// each fed the range's rectangles. GetRangeFlag asks trueRanges before falseRanges, so true wins
/// if both match, and the result stays null if neither does.
/// </summary>
internal class RangeFlagChecker
{
    public bool? GetRangeFlag(MellaRio.Core.ICombinedRange range)
    {
        System.Drawing.Rectangle[] rectangles = range.GetRectangles();

        bool? flag = default(bool?);

        if(trueRanges.nao(rectangles))
        {
            flag = new System.Nullable<bool>(true);
        }
        else if(falseRanges.nao(rectangles))
        {
            flag = new System.Nullable<bool>(false);
        }
        return flag;
    }

    public void SetRangeFlag(MellaRio.Core.ICombinedRange range, bool? flag)
    {
        System.Drawing.Rectangle[] rectangles = range.GetRectangles();

        // A null flag calls the same method on both sets; true or false calls nar on the matching
        // set and the other method on the opposite one.
        if(! flag.HasValue)
        {
            trueRanges.__n5feceb66ffc86f38d952786c(rectangles); falseRanges.__n5feceb66ffc86f38d952786c(rectangles);
        }
        else if(flag.GetValueOrDefault())
        {
            trueRanges.nar(rectangles); falseRanges.__n5feceb66ffc86f38d952786c(rectangles);
        }
        else
        {
            trueRanges.__n5feceb66ffc86f38d952786c(rectangles); falseRanges.nar(rectangles);
        }
    }

    /// <summary>
    /// Calls nap on both sets, since GetRangeFlag reads both.
    /// </summary>
    public void ResetRangeChecks()
    {
        trueRanges.nap();
        falseRanges.nap();
    }

    private spr6300 trueRanges = new spr6300();

    private spr6300 falseRanges = new spr6300();
}
