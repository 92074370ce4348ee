using System;
using MellaRio.Core;
using MellaRio.Core.Exceptions;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents Lines collection of the Excel Worksheet.
    /// </summary>
    [CLSCompliant(false)]
    public interface ILines
    {
        #region Methods
        #region Public

        #endregion
        #endregion

        #region Properties
        #region Public
        /// <summary>
        /// Gets the count of Lines.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns Line by it's number in collection.
        /// </summary>
        ILineShape this[int index] { get; }

        /// <summary>
        /// Returns Line by it's name. Case-insensitive.
        /// </summary>
        ILineShape this[string name] { get;}

        /// <summary>
        /// Adds new Line. When Name is empty string it's name is generating automatically.
        /// </summary>
        ILineShape AddLine(int int_0, int column, int width, int height, LineShapeType lineShapeType);
        #endregion
        #endregion
	}
}
