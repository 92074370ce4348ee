using System;
using System.Collections.Generic;
using System.Collections;

using MellaRio.Core;

namespace MellaRio.Core
{
    /// <summary>
    /// IPivotDataField interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPivotDataField
    {
        /// <summary>
        /// Gets name of the data field.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets its subtotal.
        /// </summary>
        SubtotalTypes Subtotal { get; }

        /// <summary>
        /// Gets/Sets the index (Field Record Offset) of the base item within the base field.
        /// </summary>
        int BaseItem { get; set; }

        /// <summary>
        /// Gets/Sets the base field index (Set Record Offset).
        /// </summary>
        int BaseField { get; set; }
    }

    /// <summary>
    /// IPivotDataFields interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPivotDataFields
    {
        /// <summary>
        /// Gets a PivotDataField by index.
        /// </summary>
        MellaRio.Core.Spreadsheet.PivotTables.PivotDataField this[int index] { get; }

        /// <summary>
        /// Gets a PivotDataField with a specific name.
        /// </summary>
        IPivotDataField this[string name] { get; }

        /// <summary>
        /// Adds a new data field.
        /// </summary>
        /// <param name="field">Data field.</param>
        /// <param name="name">Name.</param>
        /// <param name="subtotal">Subtotal.</param>
        /// <returns>New IPivotDataField.</returns>
        IPivotDataField Add(IPivotField field, string name, SubtotalTypes subtotal);

        /// <summary>
        /// Gets a count of data fields.
        /// </summary>
        int Count { get; }
    }

    /// <summary>
    /// IPivotFields interface.
    /// </summary>
    [CLSCompliant(false)]
    public interface IPivotFields : IEnumerable
    {
        #region Properties
        #region Public
        /// <summary>
        /// Gets a count of fields.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a field with a specific index.
        /// </summary>
        IPivotField this[int index] { get; }

        /// <summary>
        /// Gets a field with a specific name.
        /// </summary>
        IPivotField this[string name] { get; }
        #endregion
        #endregion
    }

}
