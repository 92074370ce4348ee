using System;
using MellaRio.Core;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents ListBoxes collection of the Excel Worksheet.
    /// </summary>
    [CLSCompliant(false)]
    public interface IListBoxes
    {
        #region Methods
        #region Public

        #endregion

        #endregion

        #region Properties
        #region Public
        /// <summary>
        /// Gets the count of ListBoxes.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns ListBox by it's number in collection.
        /// </summary>
        IListBox this[int index] { get; }

        /// <summary>
        /// Returns ListBox by it's name. Case-insensitive.
        /// </summary>
        IListBox this[string name] { get;}

        /// <summary>
        /// Adds new ListBox. When Name is empty string it's name is generating automatically.
        /// </summary>
        IListBox AddListBox(int int_0, int column, int height, int width);
        #endregion
        #endregion
   }
}
