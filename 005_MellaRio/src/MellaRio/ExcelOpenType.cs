namespace MellaRio
{
    /// <summary>
    /// Describe Excel file types.
    /// </summary>
    internal enum ExcelOpenType
    {
        /// <summary>
        /// Implicit values 0 to 5; inserting a member shifts every later number.
        /// </summary>
        CSV,
        SpreadsheetML,
        BIFF,
        SpreadsheetML2007,
        SpreadsheetML2010,
        Automatic
    }
}
