/*
 * Arc shapes and their collection: an arc mixes preset-geometry, shape and text box behaviour, and
 * the collection counts arcs, finds them by index or name and adds new ones.
 */
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
    public interface IArcShape : IExcelApplication, IPrstGeomShape, IShape, ITextBox
    {
        IShapeLineFormat Line { get; }

        int Rotation { get; set; }

        System.Drawing.Color Color { get; set; }

        /// <summary>
        /// Arrowheads are set separately at the begin and end of the arc, each by style, length and
        /// width.
        /// </summary>
        ShapeArrowStyleType BeginArrowHeadStyle { get; set; }

        ShapeArrowLengthType BeginArrowheadLength { get; set; }

        ShapeArrowWidthType BeginArrowheadWidth { get; set; }

        ShapeArrowStyleType EndArrowHeadStyle { get; set; }

        ShapeArrowLengthType EndArrowheadLength { get; set; }

        ShapeArrowWidthType EndArrowheadWidth { get; set; }

        ShapeDashLineStyleType DashStyle { get; set; }

        ShapeLineStyleType Style { get; set; }

        double Weight { get; set; }

        IHyperLink HyLink { get; }

    }

    public interface IArcShapes
    {
        int Count { get; }

        IArcShape this[int index] { get; }

        IArcShape this[string name] { get; }

        IArcShape AddArc(int rowNumber, int column, int height, int width);

    }


}
