/*
 * Holds ExternalConnection items for a parent object. Items are added only through the internal
 * AddConnection and are read by position through the indexer.
 */
namespace MellaRio.Collections
{
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;

    public class DataConnections : CollectionExtended<ExternalConnection>
    {
        public DataConnections(object parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Appends to the end and returns the new item's position, which works with the indexer;
        /// for example, the first connection added to an empty list gets 0.
        /// </summary>
        internal int AddConnection(ExternalConnection connection)
        {
            base.InnerList.Add(connection);
            return base.InnerList.Count - 1;
        }

        public ExternalConnection this[int index]
        {
            get
            {
                return (ExternalConnection)base.InnerList[index];
            }
        }
    }
}
