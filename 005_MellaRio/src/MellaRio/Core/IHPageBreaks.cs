using System;
using System.Collections.Generic;
using MellaRio.Core;
using System.Collections;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents a collection of horizontal page breaks.
    /// </summary>
    [CLSCompliant(false)]
    public interface IHPageBreaks :IEnumerable
	{
        /// <summary>
        /// The number of horizontal page breaks as an integer.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Returns the parent object for the specified HPageBreaks object. 
        /// </summary>
        object Parent { get; }
    }
}
