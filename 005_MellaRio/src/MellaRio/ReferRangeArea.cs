namespace MellaRio
{
    /// <summary>
    /// Represents a RangeArea class that specifies the refers to cells.
    /// </summary>
    public class ReferRangeArea
    {
        /// <summary>
        /// The public members are read-only; the values are filled in through these internal
        /// fields. Nothing here checks that a start row or column is not after its end.
        /// </summary>
        internal bool isExternalLink;
        /// <summary>
        /// For a reference that is not an external link, these values are whatever internal code
        /// assigned; this class sets no defaults beyond null and zero.
        /// </summary>
        internal string externalFileName;
        internal string sheetName;
        internal int startRow;
        internal int endRow;
        internal int startColumn;
        internal int endColumn;

        /// <summary>
        /// Gets a value indicating whether this instance is external link.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is external link; otherwise, <c>false</c>.
        /// </value>
        public bool IsExternalLink
        {
            get { return isExternalLink; }
        }
        /// <summary>
        /// Gets the external file path.
        /// </summary>
        /// <value>The external file path.</value>
        public string ExternalFileName
        {
            get { return externalFileName; }
        }
        /// <summary>
        /// Gets the sheet name.
        /// </summary>
        /// <value>The name of the sheet.</value>
        public string SheetName
        {
            get { return sheetName; }
        }
        /// <summary>
        /// Gets end column of the cell.
        /// </summary>
        /// <value>The end column.</value>
        public int EndColumn
        {
            get { return endColumn; }
        }
        /// <summary>
        /// Gets start column of the cell.
        /// </summary>
        /// <value>The start column.</value>
        public int StartColumn
        {
            get { return startColumn; }
        }
        /// <summary>
        /// Gets end row of the cell.
        /// </summary>
        /// <value>The end row.</value>
        public int EndRow
        {
            get { return endRow; }
        }
        /// <summary>
        /// Gets start row of the cell.
        /// </summary>
        /// <value>The start row.</value>
        public int StartRow
        {
            get { return startRow; }
        }
    }
}
