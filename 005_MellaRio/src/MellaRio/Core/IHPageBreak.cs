using System;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Represents horizontal page break.
    /// </summary>
    [CLSCompliant(false)]
    public interface IHPageBreak
	{
        /// <summary>
        /// Returns the parent object for the specified PagreBreak object.
        /// </summary>
        object Parent { get; }
    }
}
