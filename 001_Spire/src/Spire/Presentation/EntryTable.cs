/*
 * Reads value pairs and then trailing shorts from a RecordReader; GetEntry serves indexes past the
 * pairs from the last pair and those shorts.
 */
namespace Spire.Presentation
{
	internal class EntryTable
	{
		internal ValuePair[] Entries;

		internal short[] Extras;

		internal EntryTable(RecordReader reader, int entryCount, int totalCount)
		{
			Entries = new ValuePair[entryCount];
			for (int i = 0; i < Entries.Length; i++)
			{
				Entries[i].First = reader.__n19581e27de7ced00ff1ce50b();
				Entries[i].Second = reader.__ne7f6c011776e8db7cd330b54();
			}
			int extraCount = totalCount - entryCount;
			Extras = new short[extraCount];
			for (int i = 0; i < Extras.Length; i++)
			{
				Extras[i] = reader.__ne7f6c011776e8db7cd330b54();
			}
		}

		internal ValuePair GetEntry(int index)
		{
			ValuePair last = default(ValuePair);
			if (index < Entries.Length)
			{
				return Entries[index];
			}
			// Example: with 3 pairs and 2 extras, index 4 gives (Entries[2].First, Extras[1]) and
			// index 5 gives (Entries[2].First, 0); an empty Entries throws here.
			last = Entries[Entries.Length - 1];
			if (index - Entries.Length < Extras.Length)
			{
				short extra = Extras[index - Entries.Length];
				return new ValuePair(last.First, extra);
			}
			return new ValuePair(last.First, 0);
		}
	}
}
