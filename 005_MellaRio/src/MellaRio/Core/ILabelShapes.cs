using System;
using MellaRio.Core;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents Labels collection of the Excel Worksheet.
    /// </summary>
    [CLSCompliant(false)]
    public interface ILabelShapes
    {
        #region Methods
        #region Public
        #endregion

        #region Protected
        #endregion
        #endregion

        #region Properties
        #region Public
        /// <summary>
        /// Gets the count of Labels.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns Label by it's number in collection.
        /// </summary>
        ILabelShape this[int index] { get; }

        /// <summary>
        /// Returns Label by it's name. Case-insensitive.
        /// </summary>
        ILabelShape this[string name] { get;}

        /// <summary>
        /// Adds new Label. When Name is empty string it's name is generating automatically.
        /// </summary>
        ILabelShape AddLabel(int int_0, int column, int height, int width);
        #endregion
        #endregion
   }
}
