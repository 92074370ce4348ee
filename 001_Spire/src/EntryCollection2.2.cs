/*
 * Keeps a name-sorted table of Entry objects, each holding a value, a path and a TriState, and
 * reads and writes that table as XML. Lookups reuse an entry whose value, path and state all
 * match, checking a one-entry cache first, or else create one under a name built from a counter. A
 * filter table lists values whose entries count only while flagged as used: WriteXml and the
 * enumerator skip unused entries with such values. Removals clear the cache and add to a counter
 * that decides when name numbering restarts from 1. Many methods lock the SortedList's SyncRoot.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using Spire.Presentation;

    #pragma warning disable 1570, 1591
internal class EntryCollection2 : IEnumerable
{
	/// <summary>
	/// Keyed by entry name; SortedList orders entries by key, so enumeration and output follow name
	/// order, where a name ending in 10 sorts before one ending in 2.
	/// </summary>
	internal SortedList entries = new SortedList();
	private int nextId = 1;
	/// <summary>
	/// Entry last returned or created by GetOrAddWithState; Remove and RemoveMatching clear it so
	/// it never points at a removed entry.
	/// </summary>
	private Entry lastEntry;
	private int removedCount = 0;
	/// <summary>
	/// Keys are entry values; only entries whose value is a key here can be left out while unused.
	/// </summary>
	private Hashtable filter;
	private static readonly Hashtable EmptyFilter;
	private static readonly char[] PathSeparators;
	public EntryCollection2()
	  : this(EmptyFilter)
	{
	}
	/// <summary>
	/// Each Entry is copied, but the filter table is shared by reference; nextId restarts at 1,
	/// which is harmless because NextName skips taken names.
	/// </summary>
	public EntryCollection2(EntryCollection2 source)
	{
		entries = new SortedList(source.entries.Count);
		foreach (DictionaryEntry item in source.entries)
		{
			this.entries.Add(item.Key, new Entry((Entry)item.Value));
		}
		this.filter = source.filter;
	}
	/// <summary>
	/// A null filter becomes the shared empty table, so later Contains calls need no null check.
	/// </summary>
	public EntryCollection2(Hashtable filter)
	{
		this.filter = filter;
		if (this.filter == null)
		{
			this.filter = EmptyFilter;
		}
	}
	internal Hashtable Filter
	{
		get
		{
			return this.filter;
		}
		set
		{
			this.filter = value;
		}
	}
	/// <summary>
	/// Walks every node to end of file; SortedList.Add throws on a name already present, including
	/// one read earlier in the same document.
	/// </summary>
	internal void ReadXml(XmlReader reader, string basePath)
	{
		lock (this.entries.SyncRoot)
		{
			reader.MoveToContent();
			while (reader.ReadState != ReadState.EndOfFile)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "" && reader.LocalName == "")
				{
					string name = null;
					string value = null;
					string path = null;
					// Stays Null when the state attribute is absent or holds an unrecognised
					// value.
					TriState state = TriState.Null;
					if (reader.MoveToFirstAttribute())
					{
						do
						{
							string attributeName;
							if ((attributeName = reader.LocalName) != null)
							{
								if (attributeName == "")
								{
									if (reader.Value == @"")
									{
										state = TriState.True;
									}
									else if (reader.Value == "")
									{
										state = TriState.False;
									}
								}
								else if (attributeName == "")
								{
									path = reader.Value;
								}
								else if (attributeName == "value")
								{
									value = reader.Value;
								}
								else if (attributeName == "name")
								{
									name = reader.Value;
								}
							}
						}
						while (reader.MoveToNextAttribute());
						// Elements lacking any of name, value or path are ignored.
						if (name != null && value != null && path != null)
						{
							if (state != TriState.True && path.Length > 0 && path[0] != '/' && !(path.IndexOf("/") >= 0))
							{
								// Joins the relative path to basePath and splits on '/'; a marked
								// segment nulls itself and the nearest earlier non-null segment.
								string[] segments = (basePath + '/' + path).Split(PathSeparators);
								for (int i = 0; i < segments.Length; i++)
								{
									if (segments[i] == "")
									{
										segments[i] = null;
										int previous = i - 1;
										while (previous > 0 && segments[previous] == null)
										{
											previous--;
										}
										segments[previous] = null;
									}
								}
								// Rebuilds the path from surviving non-empty segments, each after
								// a '/', so it starts with '/' or ends up empty.
								path = "";
								foreach (string segment in segments)
								{
									if (segment != null && segment.Length > 0)
									{
										path = path + "/" + segment;
									}
								}
							}
							entries.Add(name, new Entry(name, value, path, state));
						}
						// Returns from the attributes to the element so the following Read moves
						// past it.
						reader.MoveToElement();
					}
				}
				reader.Read();
			}
		}
	}
	/// <summary>
	/// Writes UTF-8 with a standalone declaration, indenting per context.Indent; the stream is
	/// flushed but left open for the caller.
	/// </summary>
	public void WriteXml(ArchiveContext context, Stream stream, string basePath)
	{
		XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, Encoding.UTF8);
		xmlTextWriter.Namespaces = true;
		xmlTextWriter.Formatting = context.Indent ? Formatting.Indented : Formatting.None;
		xmlTextWriter.WriteStartDocument(true);
		xmlTextWriter.WriteStartElement("");
		xmlTextWriter.WriteAttributeString("", "");
		foreach (DictionaryEntry dictionaryEntry in this.entries)
		{
			Entry entry = (Entry)dictionaryEntry.Value;
			if (!entry.IsUsed() && this.filter.Contains(entry.GetValue()))
			{
				continue;
			}
			string path = entry.GetPath();
			if (entry.GetState() != TriState.True && !(path.IndexOf("") >= 0))
			{
				// A null from ResolvePath drops the entry from the output.
				path = context.ResolvePath(path);
				if (path == null)
				{
					continue;
				}
				// Finds the last '/' inside the common prefix of basePath and path; for "/a/b/"
				// and "/a/c/d" that is index 2.
				int index = 0;
				int length = Math.Min(basePath.Length, path.Length);
				int lastCommonSeparator = 0;
				while (index < length && basePath[index] == path[index])
				{
					if (basePath[index] == '/')
					{
						lastCommonSeparator = index;
					}
					index++;
				}
				StringBuilder builder = new StringBuilder();
				// Appends its literal once per '/' in basePath after the common separator,
				// skipping the final character; for the example above none is found and the result
				// is "c/d".
				index = basePath.Length - 2;
				while (index > lastCommonSeparator)
				{
					if (basePath[index--] == '/')
					{
						builder.Append("");
					}
				}
				builder.Append(path, lastCommonSeparator + 1, path.Length - lastCommonSeparator - 1);
				path = builder.ToString();
			}
			xmlTextWriter.WriteStartElement("");
			xmlTextWriter.WriteAttributeString("", entry.GetName());
			xmlTextWriter.WriteAttributeString("", entry.GetValue());
			xmlTextWriter.WriteAttributeString("", path);
			// The state attribute is written only for non-Null states, matching how ReadXml leaves
			// state Null when absent.
			if (entry.GetState() != TriState.Null)
			{
				if (entry.GetState() == TriState.True)
				{
					xmlTextWriter.WriteAttributeString("", "");
				}
				else
				{
					xmlTextWriter.WriteAttributeString("", "");
				}
			}
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
	}
	public Entry GetOrAdd(string value, string path)
	{
		return this.GetOrAddWithState(value, path, TriState.Null);
	}
	/// <summary>
	/// Checks the cache, then scans every entry, then creates a new one; the new entry becomes the
	/// cache.
	/// </summary>
	public Entry GetOrAddWithState(string value, string path, TriState state)
	{
		lock (entries.SyncRoot)
		{
			if (lastEntry != null && lastEntry.GetPath() == path && lastEntry.GetValue() == value && lastEntry.GetState() == state)
			{
				return this.lastEntry;
			}
			foreach (DictionaryEntry dictionaryEntry in this.entries)
			{
				Entry candidate = (Entry)dictionaryEntry.Value;
				if (candidate.GetPath() == path && candidate.GetValue() == value && candidate.GetState() == state)
				{
					this.lastEntry = candidate;
					return candidate;
				}
			}
			// Integer division makes the threshold coarse: with 10 entries, 3 removals exceed 2
			// and restart numbering at 1 so freed names are reused; with 4 entries any removal
			// does.
			if ((long)this.removedCount > (long)this.entries.Count / 5L)
			{
				this.removedCount = 0;
				this.nextId = 1;
			}
			string name = this.NextName();
			this.lastEntry = new Entry(name, value, path, state);
			this.entries[name] = this.lastEntry;
			return this.lastEntry;
		}
	}
	/// <summary>
	/// Takes no lock, does no duplicate check and leaves the cache untouched.
	/// </summary>
	public void AddEntry(string value, string path, TriState state = TriState.Null)
	{
		string name = this.NextName();
		Entry entry = new Entry(name, value, path, state);
		this.entries.Add(entry.GetName(), entry);
	}
	internal void ResetFlags()
	{
		this.SetAllFlags(false);
	}
	/// <summary>
	/// Only filtered values get the given flag; others are forced to used, so ResetFlags leaves
	/// them used.
	/// </summary>
	internal void SetAllFlags(bool used)
	{
		foreach (DictionaryEntry dictionaryEntry in this.entries)
		{
			Entry entry = (Entry)dictionaryEntry.Value;
			if (this.filter.Contains(entry.GetValue()))
			{
				entry.SetUsed(used);
			}
			else
			{
				entry.SetUsed(true);
			}
		}
	}
	/// <summary>
	/// Example: with names numbered 1 and 2 taken and nextId 1, it tries 1 and 2, returns 3 and
	/// leaves nextId at 4.
	/// </summary>
	private string NextName()
	{
		string text;
		while (true)
		{
			text = "ᜏᜏᜏᜏ" + this.nextId++;
			if (!this.entries.ContainsKey(text))
			{
				break;
			}
		}
		return text;
	}
	public Entry GetByName(string name)
	{
		Entry result;
		lock (this.entries.SyncRoot)
		{
			// The SortedList indexer yields null for an unknown name.
			result = (Entry)this.entries[name];
		}
		return result;
	}
	public Entry[] FindAllByName(string name)
	{
		Entry[] result;
		lock (this.entries.SyncRoot)
		{
			result = (Entry[])this.CollectByName(name).ToArray(typeof(Entry));
		}
		return result;
	}
	/// <summary>
	/// A value containing '/' is compared with each entry's full value, otherwise with its short
	/// name; the first match in name order gets the new path and state. Without a match it falls
	/// through to GetOrAddWithState, whose lock on the same SyncRoot is reentrant.
	/// </summary>
	public Entry FindEntry(string value, string path, TriState state)
	{
		lock (this.entries.SyncRoot)
		{
			Entry found = null;
			if (value.IndexOf('/') >= 0)
			{
				foreach (Entry entry in this.entries.Values)
				{
					if (entry.GetValue() == value)
					{
						found = entry;
						break;
					}
				}
			}
			else
			{
				foreach (Entry entry in this.entries.Values)
				{
					if (entry.GetShortName() == value)
					{
						found = entry;
						break;
					}
				}
			}
			if (found != null)
			{
				found.SetPath(path);
				found.SetState(state);
				return found;
			}
			return this.GetOrAddWithState(value, path, state);
		}
	}
	private ArrayList CollectByName(string name)
	{
		ArrayList result;
		lock (this.entries.SyncRoot)
		{
			ArrayList arrayList = new ArrayList();
			if (name.IndexOf('/') >= 0)
			{
				foreach (Entry entry in this.entries.Values)
				{
					if (entry.GetValue() == name)
					{
						arrayList.Add(entry);
					}
				}
			}
			else
			{
				foreach (Entry entry in this.entries.Values)
				{
					if (entry.GetShortName() == name)
					{
						arrayList.Add(entry);
					}
				}
			}
			result = arrayList;
		}
		return result;
	}
	/// <summary>
	/// removedCount grows even when the name was not present.
	/// </summary>
	public void Remove(string name)
	{
		lock (this.entries.SyncRoot)
		{
			this.entries.Remove(name);
			this.removedCount++;
		}
		this.lastEntry = null;
	}
	public void RemoveMatching(string name)
	{
		lock (this.entries.SyncRoot)
		{
			// Matches are gathered first because removing while enumerating Values would
			// invalidate the enumerator.
			ArrayList arrayList = this.CollectByName(name);
			foreach (Entry entry in arrayList)
			{
				this.entries.Remove(entry.GetName());
			}
			this.removedCount += arrayList.Count;
		}
		this.lastEntry = null;
	}
	/// <summary>
	/// Keys are the prefix joined to each value, mapped to the bare value; a repeated value makes
	/// Hashtable.Add throw.
	/// </summary>
	internal static Hashtable BuildLookup(string[] values)
	{
		Hashtable hashtable = new Hashtable(values.Length);
		foreach (string text in values)
		{
			hashtable.Add("ᜏᜏᜏᜏ.ᜨᜣᜱᜢᜭᜯᜣᜨᜯ" + text, text);
		}
		return hashtable;
	}
	/// <summary>
	/// After ResetFlags this still returns true whenever an entry with an unfiltered value exists.
	/// </summary>
	internal bool HasDirtyEntries()
	{
		foreach (Entry entry in this.entries.Values)
		{
			if (entry.IsUsed())
			{
				return true;
			}
		}
		return false;
	}
	public IEnumerator GetEnumerator()
	{
		return new EntryEnumerator(this);
	}
	static EntryCollection2()
	{
		EmptyFilter = new Hashtable(0);
		PathSeparators = new char[]
		{
			'/'
		};
	}
	internal class EntryEnumerator : IEnumerator
	{
		private EntryCollection2 owner;
		private IEnumerator inner;
		public EntryEnumerator(EntryCollection2 owner)
		{
			this.owner = owner;
			this.inner = owner.entries.Values.GetEnumerator();
		}
		public void Reset()
		{
			this.inner.Reset();
		}
		object IEnumerator.Current
		{
			get
			{
				return this.inner.Current;
			}
		}
		/// <summary>
		/// Uses the same visibility rule as WriteXml: an entry is skipped only when unused and its
		/// value is in the owner's filter.
		/// </summary>
		public bool MoveNext()
		{
			while (this.inner.MoveNext())
			{
				Entry entry = (Entry)this.inner.Current;
				if (entry.IsUsed() || !this.owner.filter.Contains(entry.GetValue()))
				{
					return true;
				}
			}
			return false;
		}
	}
	#pragma warning restore 1570, 1591
}
