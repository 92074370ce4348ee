/*
 * Keeps an ordered list of entries, one for each distinct directory, and maps an image to the
 * index of the entry for its file's directory.
 */
using System.IO;

internal class EntryCollection
{
	private Entry[] entries;

	internal EntryCollection()
	{
		entries = new Entry[0];
	}

	public Entry this[int index]
	{
		get
		{
			return entries[index];
		}
	}

	internal int Add(ImageContainer image)
	{
		string directory = Path.GetDirectoryName(image.fileName);
		// The match is on directory alone, so a second image in the same folder gets the existing
		// index, and its own file name is not stored.
		for (int index = 0; index < entries.Length; index++)
		{
			if (entries[index].GetDirectory() == directory)
			{
				return index;
			}
		}

		Entry[] grown = new Entry[entries.Length + 1];
		for (int index = 0; index < entries.Length; index++)
		{
			grown[index] = entries[index];
		}

		grown[grown.Length - 1] = new Entry(directory, image.fileName);
		entries = grown;
		return entries.Length - 1;
	}
}
