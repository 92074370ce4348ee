/*
 * Orders two SectionRecord values by ofb, then by ofd, returning -1, 0 or 1.
 */
using System.Collections;

internal class OffsetComparer : IComparer
{
    public int Compare(object A_0, object A_1)
    {
        return 0;
    }

    public int CompareRecords(SectionRecord A_0, SectionRecord A_1)
    {
        // ofd breaks ties only when ofb matches: ofb 4 vs 4 with ofd 2 vs 7 gives -1.
        if (A_0.ofb >= A_1.ofb)
            if (A_0.ofb != A_1.ofb)
                return 1;
            else if (A_0.ofd >= A_1.ofd)
                if (A_0.ofd != A_1.ofd)
                    return 1;
                else
                    return 0;
            else
                return -1;
        else
            return -1;
    }
}
