using System;

namespace MellaRio
{
	/// <summary>What a sheet's protection covers, as flags; None covers nothing.</summary>
	[Flags]
	public enum SheetProtectionType
	{
		None = 0
	}
}
