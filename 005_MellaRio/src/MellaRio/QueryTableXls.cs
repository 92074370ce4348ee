using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// The query table xls.
    /// </summary>
    public class QueryTableXls
    {
        internal string queryName;
        /// <summary>
        /// The local fields and queryData are meant to match. The getters read only the local copy,
        /// so changes made directly on queryData are not seen here.
        /// </summary>
        internal bool adjustColumnWidth = true;
        internal bool preserveFormatting = true;
        internal QueryTableData queryData;


        /// <summary>
        /// Gets or sets whether column widths are adjusted.
        /// </summary>
        public bool AdjustColumnWidth
        {
            get { return adjustColumnWidth; }
            set
            {
                // The field is written before queryData. If queryData is null, the field changes,
                // then the call throws, and the two disagree.
                adjustColumnWidth = value;
                queryData.SetAdjustColumnWidth(value);
            }
        }

        /// <summary>
        /// Gets or sets whether formatting is preserved.
        /// </summary>
        public bool PreserveFormatting
        {
            get { return preserveFormatting; }
            set
            {
                preserveFormatting = value;
                queryData.SetPreserveFormatting(value);
            }
        }

    }
}
