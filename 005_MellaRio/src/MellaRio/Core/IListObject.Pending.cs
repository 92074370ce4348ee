using System;
using System.Collections.Generic;

namespace MellaRio.Core
{
	/// <summary>The members of IListObject whose types no built file declares (AutoFiltersCollection) or that are not public yet (IWorksheet); out of the build until they are.</summary>
	public partial interface IListObject
	{
		MellaRio.Core.IWorksheet Worksheet { get; }

		MellaRio.Collections.AutoFiltersCollection AutoFilters { get; }
	}
}
