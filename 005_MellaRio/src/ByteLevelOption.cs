/*
 * Stores a PrintScope as a byte code and maps it back. BLACK is kept as 1, WHITE as 0x20 and every
 * other scope as 0, and GetScope turns those codes back into scopes.
 */
using System.Security.Cryptography;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.License;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Drawings;

class ByteLevelOption: OptionBase
		{
			private readonly byte level;

			public ByteLevelOption(PrintScope scope)
			{
				// Starts at 0, so any scope other than BLACK or WHITE is stored as 0.
				byte num = 0;
				switch (scope)
				{
					case PrintScope.BLACK:
						num = 1;
						break;

					case PrintScope.WHITE:
						num = 0x20;
						break;
				}
				this.level = num;
			}

			[SpecialName]
			public PrintScope GetScope()
			{
				if (this.level == 1)
				{
					return PrintScope.BLACK;
				}
				if (this.level == 0x20)
				{
					return PrintScope.WHITE;
				}
				// Any other stored level, including the 0 set for scopes other than BLACK and
				// WHITE, comes back as TRANSPARENT, so those scopes do not round-trip.
				return PrintScope.TRANSPARENT;
			}

			/// <summary>
			/// Ignores value and always returns TRANSPARENT; ResolveLevel behaves the same way.
			/// </summary>
			public PrintScope GetScope(int value)
			{
				return PrintScope.TRANSPARENT;
			}

			public PrintScope ResolveLevel(int value)
			{
				return PrintScope.TRANSPARENT;
			}

			[SpecialName]
			public int Offset()
			{
				return 0;
			}

			[SpecialName]
			public int Padding()
			{
				return 0;
			}

			[SpecialName]
			public bool IsEnabled()
			{
				return true;
			}

		}
