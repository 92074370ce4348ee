/*
 * Keeps a list of keyed integer ranges, capped at 1024 entries by SetRange. A string reference is
 * resolved by bpk.ᜀ into a position and a key. An entry matches when its ᜁ() equals the key and
 * the position lies from ᜂ() to ᜀ() inclusive. SetRange overwrites the first matching entry or
 * appends a new one. Shift moves entries at or after a position and drops those inside a removed
 * span.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class KeyedRangeCollection : System.Collections.CollectionBase
{
		internal KeyedRangeCollection()
		{
		}
		public bak this[int index]
		{
			get
			{
				return (bak)InnerList[index];
			}
		}
		public bak this[string reference]
		{
			get
			{
				bak entry = null;
				int position;
				int key;
				// Scans in list order and returns the first match, or null when none matches.
				bpk.ᜀ(reference, out position, out key);
				for (int i = 0; i < InnerList.Count; i++)
				{
					entry = this[i];
					if (entry.ᜁ() != key)
					{
						continue;
					}
					if (entry.ᜂ() > position)
					{
						continue;
					}
					if (entry.ᜀ() >= position)
					{
						return entry;
					}
				}
				return null;
			}
		}
		public int SetRange(int start, int end, int key)
		{
			// The limit is checked before searching, so even an update that would overwrite an
			// existing entry throws once 1024 entries exist.
			if (InnerList.Count >= 1024)
			{
				throw new xf(bsc.ᜊ, RecordTableEnumerator.b("^PUZV&SF8CN[([Y\\", 19));
			}
			bak entry = null;
			for (int i = 0; i < InnerList.Count; i++)
			{
				entry = this[i];
				if (entry.ᜁ() != key)
				{
					continue;
				}
				if (entry.ᜂ() > start)
				{
					continue;
				}
				if (entry.ᜀ() < start)
				{
					continue;
				}
				entry.ᜀ(start);
				entry.ᜁ(end);
				return i;
			}
			entry = new bak(key);
			entry.ᜀ(start);
			entry.ᜁ(end);
			InnerList.Add(entry);
			return InnerList.Count - 1;
		}
		internal void AddEntry(int start, int end, int key)
		{
			// Appends without the limit check or the overlap search, so duplicates and overlapping
			// entries are kept.
			bak entry = new bak(key);
			entry.ᜀ(start);
			entry.ᜁ(end);
			InnerList.Add(entry);
		}
		public int AddFullRange(int key)
		{
			return SetRange(0, 1048575, key);
		}
		/// <summary>
		/// The first argument is ignored; this behaves like AddFullRange(key).
		/// </summary>
		public int AddFullRange(int reserved, int key)
		{
			return SetRange(0, 1048575, key);
		}
		public int AddFullRange(string reference)
		{
			int position;
			int key;
			bpk.ᜀ(reference, out position, out key);
			// Only the key taken from the reference is used; the range is 0 to 65535, not 0 to
			// 1048575.
			return SetRange(0, 65535, key);
		}
		internal void CopyFrom(KeyedRangeCollection source)
		{
			for (int i = 0; i < source.InnerList.Count; i++)
			{
				bak entry = source[i];
				AddEntry(entry.ᜂ(), entry.ᜀ(), entry.ᜁ());
			}
		}
		public void RemoveEntry(int index)
		{
			RemoveAt(index);
		}
		internal void Shift(int position, int offset)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				bak entry = (bak)InnerList[i];
				if (entry.ᜁ() < position)
				{
					continue;
				}
				if (offset >= 0)
				{
					entry.ᜂ(entry.ᜁ() + offset);
					continue;
				}
				// For a negative offset, entries inside the removed span are dropped and the rest
				// move back. Example: position 10 and offset -3 remove an entry with ᜁ() of 11,
				// and an entry with ᜁ() of 15 becomes 12.
				if (position - offset > entry.ᜁ())
				{
					// The post-decrement revisits the index so that the entry sliding into this
					// slot is not skipped.
					InnerList.RemoveAt(i--);
				}
				else
				{
					int newKey = entry.ᜁ() + offset;
					if (newKey < position)
					{
						newKey = position;
					}
					entry.ᜂ(newKey);
				}
			}
		}
}
