/*
 * Holds QueryTableXls items for a parent object. Items are added through the internal
 * AddQueryTable and are read back by position.
 */
namespace MellaRio.Collections
{
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;

    public class QueryTableCollection : CollectionExtended<QueryTableXls>
    {
        public QueryTableCollection(object parent) : base(parent)
        {
        }

        /// <summary>
        /// Returns Count minus one, which is the appended item's index; for example, a second add
        /// to an empty list returns 1.
        /// </summary>
        internal int AddQueryTable(QueryTableXls queryTable)
        {
            base.InnerList.Add(queryTable);
            return base.InnerList.Count - 1;
        }

        public QueryTableXls this[int index]
        {
            get
            {
                return (QueryTableXls) base.InnerList[index];
            }
        }
    }
}
