/*
 * Holds three export settings, a template plus enabled and hidden flags, as plain get/set
 * properties with no validation or side effects.
 */
using System.Runtime.InteropServices.ComTypes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal class ExportOptions2
    {
        /// <summary>
        /// No constructor sets this, so Template keeps its default until assigned.
        /// </summary>
        ExportTemplate m_template;
        bool m_btEnabled;
        bool m_btHidden;
        #region Properties
        public ExportTemplate Template
        {
            get
            {
                return m_template;
            }

            set
            {
                m_template = value;
            }
        }

        /// <summary>
        /// Both flags start false and change only through their setters.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_btEnabled;
            }

            set
            {
                m_btEnabled = value;
            }
        }

        public bool IsHidden
        {
            get
            {
                return m_btHidden;
            }

            set
            {
                m_btHidden = value;
            }
        }
        #endregion
    }
}
