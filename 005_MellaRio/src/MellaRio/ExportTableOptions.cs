using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// The export table options class.
    /// </summary>
    public class ExportTableOptions
    {
        /// <summary>
        /// Defaults: column names are not exported, formula values are not computed, data format is
        /// kept, and renameStrategy starts at its enum default.
        /// </summary>
        internal bool exportColumnNames = false;
        internal RenameStrategy renameStrategy;
        internal bool computedFormulaValue = false;
        internal bool keepDataFormat = true;

        public ExportTableOptions()
        {

        }

        /// <summary>
        /// Gets or sets export table keeping data format or not. 
        /// </summary>
        public bool KeepDataFormat
        {
            get { return keepDataFormat; }
            set { keepDataFormat = value; }
        }

        /// <summary>
        /// Gets or sets column names exported flag. 
        /// </summary>
        public bool ExportColumnNames
        {
            get { return exportColumnNames; }
            set { exportColumnNames = value; }
        }

        /// <summary>
        /// Gets or sets the strategy for processing column name.
        /// </summary>
        public RenameStrategy RenameStrategy
        {
            get { return renameStrategy; }
            set { renameStrategy = value; }
        }

        /// <summary>
        /// Gets or sets computed formula value or not. 
        /// </summary>
        public bool ComputedFormulaValue
        {
            get { return computedFormulaValue; }
            set { computedFormulaValue = value; }
        }
    }
}
