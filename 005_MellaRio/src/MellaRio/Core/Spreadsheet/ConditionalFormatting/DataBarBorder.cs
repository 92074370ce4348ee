/*
 * Exposes the border settings of a data bar rule, its color and its border type, by reading and
 * writing the rule's border core.
 */
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    public class DataBarBorder 
    {
        private DataBarBorderCore m_databar;
        internal DataBarBorder(DataBarRule value)
        {
            // The core is taken only when the rule is non-null and has a data bar record;
            // otherwise m_databar stays null.
            if (DataBarRule.IsNotEqual(value, null))
            {
                if(value.dataBarRecord != null)
                m_databar = value.dataBarRecord.GetBorder();
            }
        }

        internal void CopyFrom(DataBarBorder dataBarBorder)
        {
            this.m_databar.CopyFrom(dataBarBorder.m_databar);
        }

        public Color Color
        {
            get { return this.m_databar.GetColor(); }
            set { this.m_databar.SetColor(value); }
        }


        public DataBarBorderType Type
        {
            get 
            { 
                    // Converts between the core's border mode and the public enum through
                    // ConditionalFormatEnumMapper.
                    return ConditionalFormatEnumMapper.ToDataBarBorderType(
                        this.m_databar.GetBorderMode());
            }
            set
            {
                    this.m_databar.SetBorderMode(
                        ConditionalFormatEnumMapper.ToDataBarBorderMode(value));
            }
        }
    }
}
