namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Represents the write protection for the workbook.
    /// </summary>
    public class WriteProtection
    {
        private Workbook2 workbook;

        /// <summary>
        /// Creates an instance of WriteProtection class.
        /// </summary>
        /// <param name="workbook">The specified workbook</param>
        public WriteProtection(XlsWorkbook workbook)
        {
            // Keeps the workbook's inner object, so every property below reads and writes live
            // workbook options rather than a copy held here.
            this.workbook = workbook.class1580_0;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the name of person that created this workbook.
        /// </summary>
        public string Author
        {
            get
            {
                return workbook.Options().method_58();
            }
            set
            {
                workbook.Options().method_59(value);
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the workbook is write protected.
        /// </summary>
        public bool IsWriteProtected
        {
            // Read-only here, because nothing in this class sets the state directly.
            get
            {
                return workbook.Options().method_62();
            }
        }

        /// <summary>
        /// Sets a password for protecting the workbook.
        /// </summary>
        public string Password
        {
            // Write-only: the password can be set through this class but never read back.
            set
            {
                workbook.Options().method_64(value);
            }
        }

        /// <summary>
        /// Gets or sets whether the workbook is recommended to be read-only.
        /// </summary>
        public bool RecommendReadOnly
        {
            get
            {
                return workbook.Options().method_60();
            }
            // This only sets the flag recommending read-only; it does not block writes.
            set
            {
                workbook.Options().method_61(value);
            }
        }
        #endregion
    }
}
