using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Interfaces
{
	/// <summary>Written from the members its implementations declare.</summary>
	internal interface IExtendIndex
	{
		int ExtendedFormatIndex { get; }

	}
}
