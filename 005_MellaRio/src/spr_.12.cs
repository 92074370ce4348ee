/*
 * Resolves a reference token to a value, and copies source into target only while mpm is default.
 * GetReferenceValue parses row and column, range-checks an index-derived position, then shifts
 * relative coordinates by the record's offset from its stored base cell.
 */
using System;

internal partial class sprᮧ
{
	internal void AddTo(abl source, abl target)
	{
		if (mpm != default(sprᣉ))
		{
			return;
		}
		target.ᜇ(source);
	}

	private object GetReferenceValue(ajl token, wn context, abl record, int index)
	{
		int seed = 9;
		if (!mpu.olm())
		{
			return bfh.ᜃ;
		}
		string reference = token.ᜌ();
		reference = reference.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), "");
		int row;
		int column;
		if (!bbc.ᜀ(reference, out row, out column))
		{
			return bfh.ᜃ;
		}
		mpu.ola().ᜋ().ᜃ(index);
		int position = mpu.ola().ᜋ().ᜂ(index);
		// A position outside either end of the collection returns the bfh.ᜃ fallback.
		if (position >= mpu.ola().Count)
		{
			return bfh.ᜃ;
		}
		if (position < 0)
		{
			return bfh.ᜃ;
		}
		if (!record.ᜈ())
		{
			return ᜀ(context, mpu.ola().ᜊ(position), record, row, column);
		}
		byte[] data = record.ᜇ();
		int baseRow = BitConverter.ToUInt16(data, 3);
		int baseColumn = data[5];
		if (token.ᜌ().IndexOf('$') != 0)
		{
			// The row shifts only when the text doesn't start with '$'; for example kcp() 10, base
			// row 4 and row 2 give 8.
			row += record.kcp() - baseRow;
		}
		if (token.ᜌ().LastIndexOf('$') != 0)
		{
			column += record.ᜧ() - baseColumn;
		}
		return ᜀ(context, mpu.ola().ᜊ(position), record, row, column);
	}
}
