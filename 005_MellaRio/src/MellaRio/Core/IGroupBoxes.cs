using System;
using MellaRio.Core;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents GroupBoxes collection of Worksheet.
    /// </summary>
	[CLSCompliant(false)]
    public interface IGroupBoxes
	{
        /// <summary>
        /// Gets the count of GroupBoxes.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns GroupBox by it's number in collection.
        /// </summary>
        IGroupBox this[int index] { get; }

        /// <summary>
        /// Returns GroupBox by it's name. Case-insensitive.
        /// </summary>
        IGroupBox this[string name] { get; }

        /// <summary>
        /// Adds new GroupBox. When Name is empty string it's name is generating automatically.
        /// </summary>
        IGroupBox AddGroupBox(int int_0, int column, int height, int width);
	}
}
