/*
 * A read-only, by-position view over ExternalLink items that belong to a parent object; this type
 * itself offers no way to insert items.
 */
namespace MellaRio.Collections
{
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;

    public class ExternalLinkCollection : CollectionExtended<ExternalLink>
    {
        public ExternalLinkCollection(object parent) : base(parent)
        {
        }

        public ExternalLink this[int index]
        {
            get
            {
                return base.List[index];
            }
        }
    }
}
