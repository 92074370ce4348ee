using System;

using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents one Label of the Excel Worksheet.
    /// </summary>
    [CLSCompliant(false)]
    public interface ILabelShape : IExcelApplication, IShape
	{		
		/// <summary>
		/// Gets/Sets the text of the Label.
		/// </summary>
		string Text { get; set; }

        /// <summary>
        /// Get / set Whether the text of the shape is locked or not
        /// </summary>
        bool IsTextLocked { get; set; }

	}
}
