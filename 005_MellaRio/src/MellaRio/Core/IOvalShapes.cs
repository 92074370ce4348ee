using System;
using MellaRio.Core;


namespace MellaRio.Core
{
    /// <summary>
    /// Represents OvalShapes collection of the Excel Worksheet.
    /// </summary>
    [CLSCompliant(false)]
    public interface IOvalShapes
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
        /// Gets the count of OvalShapes.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns OvalShape by it's number in collection.
        /// </summary>
        IOvalShape this[int index] { get; }

        /// <summary>
        /// Returns OvalShape by it's name. Case-insensitive.
        /// </summary>
        IOvalShape this[string name] { get;}

        /// <summary>
        /// Adds new OvalShape. When Name is empty string it's name is generating automatically.
        /// </summary>
        IOvalShape AddOval(int int_0, int column, int height, int width);
        #endregion
        #endregion
   }
}
