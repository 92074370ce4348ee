using System;
using MellaRio.Core;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents one GroupBox of the Excel Worksheet.
    /// </summary>
	[CLSCompliant(false)]
    public interface IGroupBox : IExcelApplication, IShape
	{
        /// <summary>
        /// Get / set whether the shape will be drawn with 3D shading or not.
        /// </summary>
        bool Display3DShading { get; set; }

        /// <summary>
        /// Gets/Sets the text of the GroupBox.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Get / set Whether the text of the shape is locked or not
        /// </summary>
        bool IsTextLocked { get; set; }
	}
}
