/*
 * Exposes how negative values in a data bar rule are drawn: fill color, border color, and how each
 * color is chosen. Every property reads or writes the rule's negative bar core directly,
 * converting color modes with ConditionalFormatEnumMapper.
 */
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    public class NegativeBarFormat 
    {

        private NegativeBarCore m_databar;
        internal NegativeBarFormat(DataBarRule value)
        {
            // Unlike DataBarBorder there is no null check, so the rule and its data bar record
            // must both exist.
            this.m_databar = value.dataBarRecord.GetNegativeBar();
        }

        internal void CopyFrom(NegativeBarFormat negativeBarFormat)
        {
            this.m_databar.CopyFrom(negativeBarFormat.m_databar);
        }


        public Color BorderColor
        {
            get { return this.m_databar.GetBorderColor(); }
            set { this.m_databar.SetBorderColor(value); }
        }

        /// <summary>
        /// Fill and border each have their own mode; this one governs the border, and ColorType
        /// governs the fill.
        /// </summary>
        public DataBarNegativeColorType BorderColorType
        {
            get 
            {
                    return ConditionalFormatEnumMapper.ToDataBarNegativeColorType(
                        this.m_databar.GetBorderColorMode());
            }
            set
            {
                    this.m_databar.SetBorderColorMode(
                        ConditionalFormatEnumMapper.ToNegativeColorMode(value));
            }
        }

        public Color Color
        {
            get { return this.m_databar.GetFillColor(); }
            set { this.m_databar.SetFillColor(value); }
        }

        public DataBarNegativeColorType ColorType
        {
            get 
            {
                    return ConditionalFormatEnumMapper.ToDataBarNegativeColorType(
                        this.m_databar.GetFillColorMode());
            }
            set
            {
                this.m_databar.SetFillColorMode(
                    ConditionalFormatEnumMapper.ToNegativeColorMode(value));
            }
        }
    }
}
