using System;
using MellaRio.Core;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents CheckBoxes collection of Worksheet.
    /// </summary>
	[CLSCompliant(false)]
    public interface ICheckBoxes
	{
        /// <summary>
        /// Gets the count of CheckBoxes.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns CheckBox by it's number in collection.
        /// </summary>
        ICheckBox this[int index] { get; }

        /// <summary>
        /// Returns CheckBox by it's name. Case-insensitive.
        /// </summary>
        ICheckBox this[string name] { get; }

        /// <summary>
        /// Adds new CheckBox. When Name is empty string it's name is generating automatically.
        /// </summary>
        ICheckBox AddCheckBox(int int_0, int column, int height, int width);
	}
}
