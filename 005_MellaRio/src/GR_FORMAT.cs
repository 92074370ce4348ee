/*
 * Two formatters built on shared base classes. RoundedNumberFormat rounds the value to a whole
 * number, passes the digit characters through unchanged, and emits them through repeated aeus
 * calls. FractionalSecondsFormat appends the decimal separator from ApplicationHost's number
 * format, then the DateTime's milliseconds cut to the configured digit count and left-padded with
 * zeros.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet;
using MellaRio.Base.Model;
using MellaRio.Core.Parser.Biff_Records;

    internal class RoundedNumberFormat : FormatterBase
    {
        internal RoundedNumberFormat(FormatContext2 A_0, string A_1) : base(A_0, A_1) { }

        protected override double RoundValue(double A_0)
        {
            // Math.Round without a mode rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            return Math.Round(A_0);
        }

        protected override char[] TransformDigits(char[] A_0, int[] A_1, int[] A_2)
        {
            return A_0;
        }

        protected override void FormatDigits(char[] A_0, int A_1, int A_2, FormatBuffer A_3)
        {
            FormatHelper.acmj(-1);
            while (A_1 < A_2)
            {
                // aeus returns the next index to process; the loop ends only once that index
                // reaches A_2.
                A_1 = aeus(A_0, A_1, A_2, A_3);
            }
            A_3.azkf(false, 0);
        }        
    }

    internal class FractionalSecondsFormat : DateFormatterBase
    {
        internal FractionalSecondsFormat(FormatContext2 A_0, string A_1, string A_2, int A_3) : base(A_0, A_1, A_2) { m_digitCount = A_3; }

        private int m_digitCount;

        protected override void FormatPart(ConvertContext A_0, System.DateTime A_1, double A_2, System.Text.StringBuilder A_3)
        {
            int num = A_1.Millisecond;

            string text;
            int length;

            // A count of 1 keeps tenths and 2 keeps hundredths, truncating: 457 ms gives 4 or 45.
            // Any other count keeps all the milliseconds.
            switch (this.m_digitCount)
            {
                case 1:
                    num = (int)(num / 100f);
                    break;

                case 2:
                    num = (int)(num / 10f);
                    break;
            }

            A_3.Append(ApplicationHost.aevs().nyk().NumberFormat.NumberDecimalSeparator);
            text = num.ToString();
            length = text.Length;

            // Pads on the left, so 5 ms with three digits prints 005.
            while (length < this.m_digitCount)
            {
                A_3.Append('0');
                length++;
            }

            A_3.Append(text);
        }
    }
