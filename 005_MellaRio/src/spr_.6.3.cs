/*
 * Parses a cell reference into a row and column on the sheet found by key, shifts the unanchored
 * parts by the formula cell's distance from stored base coordinates, and returns whatever the
 * sheet-level overload makes of that position.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
	{
		internal void ᜁ(abs source, abs target)
		{
			if (mpg == 0)
			{
				target.ᜇ(source);
			}
		}

		private object ᜀ(ajv reference, wt context, abs formulaCell, int sheetKey)
		{
			if (!mpo.olg())
			{
				return bfg.ᜃ;
			}
			string text = reference.ᜌ();
			text = text.Replace(RecordTableEnumerator.b("", 9), "");
			int row;
			int column;
			if (!bbc.ᜀ(text, out row, out column))
			{
				return bfg.ᜃ;
			}
			mpo.oku().ᜋ().ᜃ(sheetKey);
			int sheetIndex = mpo.oku().ᜋ().ᜂ(sheetKey);
			// Sheet indexes outside zero to Count minus one return the same fallback as a failed
			// parse.
			if (sheetIndex >= mpo.oku().Count)
			{
				return bfg.ᜃ;
			}
			if (sheetIndex < 0)
			{
				return bfg.ᜃ;
			}
			if (formulaCell.ᜈ())
			{
				byte[] data = formulaCell.ᜇ();
				int rowOffset = BitConverter.ToUInt16(data, 3);
				int columnOffset = data[5];
				// The row shifts unless the reference begins with '$'; for example, row 5 read
				// from a cell on row 12 with stored base row 10 becomes 7.
				if (reference.ᜌ().IndexOf('$') != 0)
				{
					row += formulaCell.kci() - rowOffset;
				}
				if (reference.ᜌ().LastIndexOf('$') != 0)
				{
					column += formulaCell.ᜧ() - columnOffset;
				}
			}
			return ᜀ(context, mpo.oku().ᜊ(sheetIndex), formulaCell, row, column);
		}
	}
