using System;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
	/// <summary>
    /// Represents one Line of the <see cref="Worksheet">Excel Worksheet</see>.
	/// </summary>
	[CLSCompliant(false)]
    public interface ILineShape : IShape, IPrstGeomShape, IExcelApplication
	{
        #region Properties
        #region Public

        /// <summary>
        /// Gets/Sets the color of the shape.
        /// </summary>
        System.Drawing.Color Color { get; set; }

        /// <summary>
        /// Gets/Sets the arrow style type of the line's begin.
        /// </summary>
        ShapeArrowStyleType BeginArrowHeadStyle { get; set; }

        /// <summary>
        /// Gets/Sets the arrow length type of the line's begin.
        /// </summary>
        ShapeArrowLengthType BeginArrowheadLength { get; set; }
        
        /// <summary>
        /// Gets/Sets the arrow width type of the line's begin.
        /// </summary>
        ShapeArrowWidthType BeginArrowheadWidth { get; set; }

        /// <summary>
        /// Gets/Sets the arrow style type of the line's end.
        /// </summary>
        ShapeArrowStyleType EndArrowHeadStyle { get; set; }
        
        /// <summary>
        /// Gets/Sets the arrow length type of the line's end.
        /// </summary>
        ShapeArrowLengthType EndArrowheadLength { get; set; }
        
        /// <summary>
        /// Gets/Sets the arrow width type of the line's end.
        /// </summary>
        ShapeArrowWidthType EndArrowheadWidth { get; set; }
        
        /// <summary>
        /// Gets/Sets the dash line style type.
        /// </summary>
        ShapeDashLineStyleType DashStyle { get; set; }
        
        /// <summary>
        /// Gets/Sets the line style type.
        /// </summary>
        ShapeLineStyleType Style { get; set; }
        
        /// <summary>
        /// Gets/Sets the transparency of line.
        /// </summary>
        double Transparency { get; set; }
        
        /// <summary>
        /// Gets/Sets the weight of line.
        /// </summary>
        double Weight { get; set; }

        /// <summary>
        /// Gets/Sets the middle offset percent of the line
        /// <remarks>Specific for Curve shapes.</remarks>
        /// </summary>
        double MiddleOffsetPercent { get; set; }

        /// <summary>
        ///  Gets the shape line type(Straight or Curved).
        /// </summary>
        LineShapeType LineShapeType { get; }
        
        /// <summary>
        /// Gets/Sets the current shape's rotation.
        /// </summary>
        int Rotation { get; set; }

        /// <summary>
        /// Gets a <see cref="IHyperLink">hyperlink</see> attached to the worksheet.
        /// </summary>
        IHyperLink HyLink { get; }
        
        #endregion
		#endregion
	}
}
