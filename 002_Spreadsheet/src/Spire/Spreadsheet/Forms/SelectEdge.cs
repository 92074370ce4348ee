/*
 * Combinable edge flags; for example TOP | LEFT gives 3, and all four give 15.
 */
using System;

namespace Spire.Spreadsheet.Forms
{
    [Flags]
    enum SelectEdge
    {
        TOP = 1,
        LEFT = 2,
        BOTTOM = 4,
        RIGHT = 8
    }
}
