using System;

namespace MellaRio
{
	/// <summary>Written from its callers: the kinds of cell error a range ignores, as flags that
	/// the readers combine with |, the writers test with &amp;, and All holds every one of.</summary>
	[Flags]
	public enum IgnoreErrorType
	{
		None = 0,
		EvaluateToError = 1,
		EmptyCellReferences = 2,
		NumberAsText = 4,
		OmittedCells = 8,
		InconsistentFormula = 16,
		TextDate = 32,
		UnlockedFormulaCells = 64,
		All = EvaluateToError | EmptyCellReferences | NumberAsText | OmittedCells | InconsistentFormula | TextDate | UnlockedFormulaCells
	}
}
