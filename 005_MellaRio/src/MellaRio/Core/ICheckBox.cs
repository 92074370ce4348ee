using System;
using MellaRio.Core;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents one CheckBox of the Excel Worksheet.
    /// </summary>
	[CLSCompliant(false)]
    public interface ICheckBox : IExcelApplication, IShape
	{
        /// <summary>
        /// Gets/Sets element check state.
        /// </summary>
        CheckState CheckState { get; set; }

        /// <summary>
        /// Gets <see cref="T:MellaRio.Core.IShapeLineFormat">shape border</see>.
        /// </summary>
        IShapeLineFormat Line { get; }

        /// <summary>
        /// Gets/Sets the text of the CheckBox.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Get / set Whether the text of the shape is locked or not
        /// </summary>
        bool IsTextLocked { get; set; }

        /// <summary>
        /// Get / set whether the shape will be drawn with 3D shading or not.
        /// </summary>
        bool Display3DShading { get; set; }
	}
}
