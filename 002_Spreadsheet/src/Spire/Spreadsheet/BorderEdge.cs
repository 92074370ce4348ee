/*
 * Holds one border edge's line style and color; as a struct, each copy is independent.
 */
namespace Spire.Spreadsheet
{
    internal struct BorderEdge
    {
        internal Spire.Spreadsheet.Forms.Utility.BorderLineType LineType;
        internal System.Drawing.Color Color;
    }
}
