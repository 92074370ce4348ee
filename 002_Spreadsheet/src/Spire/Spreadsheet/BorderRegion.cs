/*
 * Pairs an array of border edges with a rectangle and an index; Edges starts null, Index zero and
 * Bounds an all-zero rectangle.
 */
using System;

namespace Spire.Spreadsheet
{
    internal class BorderRegion
    {
        public int Index;
        public BorderEdge[] Edges;
        public System.Drawing.Rectangle Bounds = default(System.Drawing.Rectangle);

        public BorderRegion()
        {
        }
    }
}
