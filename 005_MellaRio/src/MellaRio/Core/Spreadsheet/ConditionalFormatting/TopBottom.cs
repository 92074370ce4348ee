/*
 * Presents a TopBottomCore's rank, bottom flag and percent flag as a top/bottom conditional format
 * rule, with Type combining the two flags into four values.
 */
using System;

namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    public class TopBottom 
    {
        internal TopBottomCore topBottomCore = new TopBottomCore();

        /// <summary>
        /// A null argument keeps the new core from the field initializer.
        /// </summary>
        internal TopBottom(TopBottomCore value)
        {
            if(value != null)
                this.topBottomCore = value;
        }

        internal void CopyFrom(TopBottom topBottom)
        {
            this.topBottomCore.CopyFrom(topBottom.topBottomCore);
        }

        internal bool IsPercent
        {
            get { return this.topBottomCore.GetIsPercent(); }
            set { this.topBottomCore.SetIsPercent(value); }
        }

        internal bool IsBottom
        {
            get { return this.topBottomCore.GetIsBottom(); }
            set { this.topBottomCore.SetIsBottom(value); }
        }

        /// <summary>
        /// The accepted range depends on IsPercent, so set Type before Rank: while TopPercent is
        /// active a rank of 500 is dropped, but after Top it is stored.
        /// </summary>
        public int Rank
        {
            get { return this.topBottomCore.GetRank(); }
            set 
            {
                // Out-of-range values are ignored, not rejected: percent ranks must lie in 0 to
                // 100, and count ranks in 1 to 1000.
                if (IsPercent == true)
                {
                    if (value < 0 || value > 100)
                        return;
                }
                else
                {
                    if (value <= 0 || value > 1000)
                        return;
                }

                this.topBottomCore.SetRank(value); 
            }
        }

        public TopBottomType Type
        {
            get 
            {
                if (this.IsPercent == true)
                {
                    if (this.IsBottom == true)
                        return TopBottomType.BottomPercent;
                    else
                        return TopBottomType.TopPercent;
                }
                else
                {
                    if (this.IsBottom == true)
                        return TopBottomType.Bottom;
                    else
                        return TopBottomType.Top;
                }

            }
            set 
            {
                // Top and TopPercent clear the bottom flag, and every other value sets it.
                if (value == TopBottomType.Top ||
                    value == TopBottomType.TopPercent)
                    this.IsBottom = false;
                else
                    this.IsBottom = true;

                // Only the two percent types set the percent flag, so Bottom gives bottom true and
                // percent false.
                if (value == TopBottomType.BottomPercent ||
                    value == TopBottomType.TopPercent)
                    this.IsPercent = true;
                else
                    this.IsPercent = false;
            }
        }
    }
}
