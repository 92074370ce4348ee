/*
 * Categories of number format pattern, with None last at 5.
 */
using System;

namespace Spire.Spreadsheet.Forms.Utility
{
    enum NumberPatternType
    {
        Text,
        Number,
        DateTime,
        Fraction,
        Scientific,
        None
    }
}
