/*
 * Renders a value measured in days as a signed whole count of hours, minutes, seconds or days,
 * left-padded with zeros to a minimum digit count.
 */
using System;
using System.Text;

    internal class OffsetFormatter : FormatElement
    {
        private double unitsPerDay;
        private int minDigits;

        internal OffsetFormatter(FormatContext context, string token, string format, int unit, int digits)
                    : base(context, token, format)
        {
            minDigits = digits;
            // Units per day: 0 gives hours, 1 minutes, 2 seconds, and any other code leaves days.
            switch (unit)
            {
                case 0:
                    unitsPerDay = 24.0;
                    break;
                case 1:
                    unitsPerDay = 1440.0;
                    break;
                case 2:
                    unitsPerDay = 86400.0;
                    break;
                default:
                    unitsPerDay = 1.0;
                    break;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool AllowsNegative()
        {
            return true;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool __n5feceb66ffc86f38d952786c()
        {
            return false;
        }

        protected override void __n5feceb66ffc86f38d952786c(DateInfo info, DateTime date, double value, StringBuilder builder)
        {
            // Only seconds exceed 72000 and are rounded half away from zero, e.g. -0.00001 days
            // gives -0.864-0.5 = -1.364, truncated to -1. Other units round the value to the
            // millisecond (1/86,400,000 day), then truncate the scaled count.
            int num = ((!(unitsPerDay > 72000.0)) ? ((int)(Math.Round(value * 8.64E+07) / 8.64E+07 * unitsPerDay)) : ((!(value < 0.0)) ? ((int)((value * unitsPerDay) + 0.5)) : ((int)((value * unitsPerDay) - 0.5))));
            string text = Math.Abs(num).ToString();
            if (num < 0)
            {
                builder.Append('-');
            }

            // Padding counts digits only, so -5 with two digits becomes -05.
            for (int i = text.Length; i < minDigits; i++)
            {
                builder.Append('0');
            }

            builder.Append(text);
        }
    }
