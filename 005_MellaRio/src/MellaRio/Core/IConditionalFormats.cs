using System;
using System.Collections.Generic;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents conditional formats.
    /// </summary>
    [CLSCompliant(false)]
    public interface IConditionalFormats : IEnumerable, IExcelApplication
	{
        /// <summary>
        /// Gets the number of conditional format as integer.
        /// </summary>
        int Count { get;}
        /// <summary>
        /// Gets conditional format on specific index.
        /// </summary>
        IConditionalFormat this[int index] { get;}

        /// <summary>
        /// Adds conditional format.
        /// </summary>
        IConditionalFormat AddCondition();
        /// <summary>
        /// Removes the <see cref="T:MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats">ConditionalFormat</see> 
        /// at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the <see cref="T:MellaRio.Core.Spreadsheet.ConditionalFormat">item</see> to remove.</param>
        void RemoveAt(int index);
    }
}
