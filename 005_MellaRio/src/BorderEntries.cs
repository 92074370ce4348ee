/*
 * Copies an item list and three alignment entries from another instance into new list and entry
 * objects.
 */
using System.Collections;

internal class BorderEntries
{
    internal ArrayList Items;

    internal AlignmentEntry FirstEntry;

    internal AlignmentEntry SecondEntry;

    internal AlignmentEntry ThirdEntry;

    internal void CopyFrom(BorderEntries source)
    {
        // When a source field is null it is skipped, so this object's current value for that field
        // stays rather than being cleared.
        if (source.Items != null)
        {
            Items = new ArrayList();
            // The list is new, but AddRange stores the same element references as the source list.
            Items.AddRange(source.Items);
        }

        if (source.FirstEntry != null)
        {
            FirstEntry = new AlignmentEntry();
            FirstEntry.atar(source.FirstEntry);
        }

        if (source.SecondEntry != null)
        {
            SecondEntry = new AlignmentEntry();
            SecondEntry.atar(source.SecondEntry);
        }

        if (source.ThirdEntry != null)
        {
            ThirdEntry = new AlignmentEntry();
            ThirdEntry.atar(source.ThirdEntry);
        }
    }
}
