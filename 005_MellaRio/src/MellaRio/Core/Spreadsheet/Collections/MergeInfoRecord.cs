/*
 * Lays out 4 bytes from ValueConverter2.ᝌ, then A_0.ᜃ and A_0.ᜁ written back to back by
 * BiffTextReader through the shared offset A_.
 */
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class MergeInfoRecord : BaseRecord
	{
		internal MergeInfoRecord(MergeRecord A_0)
		{
			ᜁ = 644;
			int num = A_0.ᜃ.Length;
			int num2 = A_0.ᜁ.Length;
			// The size is 12 fixed bytes plus two bytes per element of each value.
			flv = new byte[12 + num * 2 + num2 * 2];
			Array.Copy(BitConverter.GetBytes(ValueConverter2.ᝌ(A_0.ᜀ)), 0, flv, 0, 4);
			int A_ = 4;
			BiffTextReader.ᜀ(flv, ref A_, A_0.ᜃ);
			BiffTextReader.ᜀ(flv, ref A_, A_0.ᜁ);
		}
	}
}
