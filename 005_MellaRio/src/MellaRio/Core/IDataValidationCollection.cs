using System;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents a collection of <see cref="T:MellaRio.Core.IDataValidation"/>.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDataValidationCollection
	{
		/// <summary>
		/// Gets a value indicating whether the position of prompt box is fixed.
		/// </summary>
		bool IsPromptBoxPositionFixed { get; }

		/// <summary>
		/// Gets a value indicating whether the prompt box is visible.
		/// </summary>
		bool IsPromptBoxVisible { get; }

		/// <summary>
		/// Gets parent table.
		/// </summary>
		IDataValidationTable ParentTable { get; }

		/// <summary>
		/// Gets or sets the position of the upper-left corner of the prompt box 
		/// (as the horizontal distance, in points, from the upper-left corner of the sheet's visible area).
		/// </summary>
		int PromptBoxHPosition { get; set; }

		/// <summary>
		/// Gets or sets the position of the upper-left corner of the prompt box
		/// (as the vertical distance, in points, from the upper-left corner of the sheet's visible area).
		/// </summary>
		int PromptBoxVPosition { get; set; }

		/// <summary>
		/// Gets shapes count.
		/// </summary>
		int ShapesCount { get; }

        /// <summary>
        /// Indexer to access validation by index.
        /// </summary>
        IDataValidation this[int index] { get; }
		

		/// <summary>
		/// Gets workbook.
		/// </summary>
		Workbook Workbook { get; }

		/// <summary>
		/// Gets worksheet
		/// </summary>
		Worksheet Worksheet { get; }

		/// <summary>
		/// Removes a data validations collection
		/// </summary>
		/// <param name="rectangles">Rectangles to remove.</param>
		void Remove(System.Drawing.Rectangle[] rectangles);
    }
}
