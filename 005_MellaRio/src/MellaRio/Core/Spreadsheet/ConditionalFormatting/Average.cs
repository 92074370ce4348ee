/*
 * Presents an AverageCore's three stored settings (above flag, equal flag and standard deviation
 * count) as a single AverageType value. The Type getter decodes these settings and the setter
 * encodes them, so the internal properties and Type are two views of the same state.
 */
using System;

namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    public class Average
    {
        internal AverageCore core = new AverageCore();

        /// <summary>
        /// A null argument keeps the new core from the field initializer.
        /// </summary>
        internal Average(AverageCore value)
        {
            if (value != null)
                core = value;
        }

        internal void CopyFrom(Average avg)
        {
            this.core.CopyFrom(avg.core);
        }

        internal bool IsAboveAverage
        {
            get { return this.core.GetIsAbove(); }
            set { this.core.SetIsAbove(value); }
        }

        internal bool IsEqualAverage
        {
            get { return this.core.GetIsEqual(); }
            set { this.core.SetIsEqual(value); }
        }

        /// <summary>
        /// A value of 0 means a plain above or below comparison, while 1 to 3 give the deviation
        /// level reported by Type.
        /// </summary>
        internal int StdDev
        {
            get { return this.core.GetStdDev(); }
            set { this.core.SetStdDev(value); }
        }

        public AverageType Type
        {
            get 
            {
                // A nonzero StdDev selects the standard-deviation types, and IsEqualAverage is
                // then ignored.
                if (this.StdDev != 0)
                {
                    if (this.IsAboveAverage == true)
                    {
                        // Any count other than 1 or 2 decodes as the third level, so a stored 5
                        // with the above flag yields AboveStdDev3.
                        if (this.StdDev == 1)
                            return AverageType.AboveStdDev1;
                        else if (this.StdDev == 2)
                            return AverageType.AboveStdDev2;
                        else
                            return AverageType.AboveStdDev3;
                    }
                    else
                    {
                        if (this.StdDev == 1)
                            return AverageType.BelowStdDev1;
                        else if (this.StdDev == 2)
                            return AverageType.BelowStdDev2;
                        else
                            return AverageType.BelowStdDev3;
                    }
                }
                else
                {
                    // With StdDev 0, the two flags choose among the four plain types; for example,
                    // above plus equal gives AboveEqual.
                    if (this.IsAboveAverage == true)
                    {
                        if (this.IsEqualAverage == true)
                            return AverageType.AboveEqual;
                        else
                            return AverageType.Above;
                    }
                    else
                    {
                        if (this.IsEqualAverage == true)
                            return AverageType.BelowEqual;
                        else
                            return AverageType.Below;
                    }
                }
            }
            set 
            {
                // Every type outside the four plain ones that is not a level 1 or level 2 type
                // gets 3, including AboveStdDev3 and BelowStdDev3.
                if (value != AverageType.Above && value != AverageType.AboveEqual &&
                    value != AverageType.Below && value != AverageType.BelowEqual)
                {
                    if (value == AverageType.AboveStdDev1 ||
                        value == AverageType.BelowStdDev1)
                        this.StdDev = 1;
                    else if (value == AverageType.AboveStdDev2 ||
                        value == AverageType.BelowStdDev2)
                        this.StdDev = 2;
                    else
                        this.StdDev = 3;
                }
                else
                {
                    this.StdDev = 0;
                }

                // All three settings are written on each set, so no earlier value carries over;
                // BelowStdDev2, for example, stores StdDev 2, above false and equal false.
                if (value == AverageType.Above ||
                    value == AverageType.AboveEqual ||
                    value == AverageType.AboveStdDev1 ||
                    value == AverageType.AboveStdDev2 ||
                    value == AverageType.AboveStdDev3)
                    this.IsAboveAverage = true;
                else
                    this.IsAboveAverage = false;

                if (value == AverageType.AboveEqual ||
                    value == AverageType.BelowEqual)
                    this.IsEqualAverage = true;
                else
                    this.IsEqualAverage = false;
            }
        }
    }
}
