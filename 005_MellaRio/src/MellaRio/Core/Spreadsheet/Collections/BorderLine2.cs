/*
 * Pairs an index string with a color spec; the global alias lets other files use the type name
 * without its namespace.
 */
global using BorderLine2 = MellaRio.Core.Spreadsheet.Collections.BorderLine2;
#region Used Namespaces

using System;
using System.Drawing;

#endregion

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class BorderLine2
	{
		internal string Index;

		internal ColorSpec Color;

		internal BorderLine2(string index)
		{
			Index = index;
			Color = new ColorSpec(true);
		}

		internal void CopyFrom(BorderLine2 source)
		{
			Index = source.Index;
			// Keeps its own color object and updates it from the source's.
			Color.CopyFrom(source.Color);
		}
	}
}
