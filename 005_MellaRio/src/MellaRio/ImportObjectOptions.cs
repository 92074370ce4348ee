using System;
using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// Defines the import options for importing data into worksheets.
    /// </summary>
    public class ImportObjectOptions
    {
        /// <summary>
        /// Each instance creates its own ImportOptions. Every property passes straight through to
        /// it, so nothing is stored in this class and reads always reflect the current options.
        /// </summary>
        private ImportOptions options;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportObjectOptions"/> class.
        /// </summary>
        public ImportObjectOptions()
        {
            this.options = new ImportOptions();
        }

        /// <summary>
        /// Gets or sets the number convertable data by Decimal.Parse method. 
        /// </summary>
        public bool ConvertNumericData
        {
            get
            {
                return this.options.GetConvertNumericData();
            }
            set
            {
                this.options.SetConvertNumericData(value);
            }
        }

        /// <summary>
        /// Gets or sets the insert row. 
        /// </summary>
        public bool InsertRows
        {
            get
            {
                return this.options.GetInsertRows();
            }
            set
            {
                this.options.SetInsertRows(value);
            }
        }

        /// <summary>
        /// Gets or sets the check merged cells. 
        /// </summary>
        public bool CheckMergedCells
        {
            get
            {
                return this.options.GetCheckMergedCells();
            }
            set
            {
                this.options.SetCheckMergedCells(value);
            }
        }

        /// <summary>
        /// Gets or sets the field name. 
        /// </summary>
        public bool IsFieldNameShown
        {
            get
            {
                return this.options.GetIsFieldNameShown();
            }
            set
            {
                this.options.SetIsFieldNameShown(value);
            }
        }

        /// <summary>
        /// Gets or sets the sets the date format. 
        /// </summary>
        public string DateFormat
        {
            get
            {
                return this.options.GetDateFormat(); 
            }
            set
            {
                // The format string is passed on as given; nothing here validates it or handles
                // null or empty.
                this.options.SetDateFormat(value);
            }
        }
    }
}
