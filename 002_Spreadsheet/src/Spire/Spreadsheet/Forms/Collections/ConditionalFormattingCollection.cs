using System.Collections;

namespace Spire.Spreadsheet.Forms.Collections
{
    using System.Collections;

    /// <summary>
    /// Represents a collection of conditional formattings per worksheet.
    /// </summary>

    public class ConditionalFormattingCollection
    {
        private string m_buttonTooltip;
        private string m_fileDownloadName;
        private float[] m_reportHeaderHeightMM;
        internal Spreadsheet owner;
        private byte[] m_imagePixel;
        private bool m_visible;
        private byte[] m_downloadDataData;
        private ArrayList m_conditionalFormattings = new ArrayList();

        /// <summary>
        /// Gets and sets a value representing the list of ConditionalFormattings stored in a collection.
        /// </summary>
        public ArrayList ConditionalFormattings
        {
            get { return m_conditionalFormattings; }
            set { m_conditionalFormattings = value; }
        }

        internal ConditionalFormattingCollection(Spreadsheet e)
        {
            owner = e;
        }

        #region Properties

        /// <summary>
        /// Gets the conditional formatting based on its index in the list.
        /// </summary>

        public IConditionalFormatting this[int index]
        {
            get
            {
                return (ConditionalFormatCollection)ConditionalFormattings[index];
            }
            set
            {
                ConditionalFormattings[index] = value;
            }
        }

        #endregion Properties

        internal int GetFormattingCount()
        {
            return ConditionalFormattings.Count;
        }

        /// <summary>
        /// Adds a new conditional formatting and returns its index.
        /// </summary>
        /// <returns>The added index.</returns>
        public int Add()
        {
            return ConditionalFormattings.Add(new ConditionalFormatCollection(owner));
        }
    }
}
