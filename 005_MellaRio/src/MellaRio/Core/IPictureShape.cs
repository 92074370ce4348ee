using System;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents a shape that contain picture.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPictureShape : IExcelApplication, IShape
    {
        /// <summary>
        /// Gets file name
        /// </summary>
        string FileName { get; }
        /// <summary>
        /// Gets picture.
        /// </summary>
        Image Picture { get; }
        /// <summary>
        /// Gets/sets color from.
        /// </summary>
        Color ColorFrom { get; set; }
        /// <summary>
        /// Gets/sets color to.
        /// </summary>
        Color ColorTo { get; set; }
        /// <summary>
        /// Gets fill.
        /// </summary>
        IShapeFill Fill { get; }
        /// <summary>
        /// Gets shape's line.
        /// </summary>
        IShapeLineFormat Line { get; }

        /// <summary>
        /// Removes the picture.
        /// </summary>
        /// <param name="removeImage">Indicates if remove the image. </param>
        void Remove(bool removeImage);
    }
}
