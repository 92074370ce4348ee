using System;

using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents one ListBox of the Excel Worksheet.
    /// </summary>
    [CLSCompliant(false)]
    public interface IListBox : IShape, IExcelApplication
	{
        /// <summary>
        /// Get / set whether the shape will be drawn with 3D shading or not.
        /// </summary>
        bool Display3DShading { get; set; }

        /// <summary>
        /// Gets/Sets the list fill range.
        /// </summary>
        IXLSRange ListFillRange { get; set; }

        /// <summary>
        /// Gets/Sets the selected index.
        /// </summary>
        int SelectedIndex { get; set; }

        /// <summary>
        /// Gets/Sets the selection type.
        /// </summary>
        SelectionType SelectionType { get; set;}

	}
}
