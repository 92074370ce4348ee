using System;

namespace MellaRio.Core
{
	/// <summary>The members of INamedRange whose types are not public in the build yet; out of the build until they are.</summary>
	public partial interface INamedRange
	{
		MellaRio.Core.IWorksheet Worksheet { get; }
	}
}
