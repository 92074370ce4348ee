/*
 * Holds a set of AnimationItem entries keyed by id, each with a type, a target and a target mode,
 * and reads them from XML and writes them back out. ReadEntries parses matching elements and
 * resolves relative targets against a parent path. WriteEntries maps each target through a
 * PropertyBag and turns it back into a path relative to the parent root. FindOrCreateEntry,
 * LocateEntry and the removal methods maintain the set, generate fresh ids and keep a one-item
 * lookup cache. Entries whose type is a key in the filter table are written and enumerated only
 * while enabled. Many members lock Entries.SyncRoot; Monitor is reentrant, so the nested calls
 * between them do not deadlock.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class XmlEntryCollection : IEnumerable
{
	/// <summary>
	/// Keyed by entry id and kept sorted by key, so WriteEntries and enumeration visit entries in
	/// key order.
	/// </summary>
	internal SortedList Entries = new SortedList();

	/// <summary>
	/// One-item cache for FindOrCreateEntry; both removal methods clear it because the cached item
	/// may have just been removed.
	/// </summary>
	private AnimationItem lastGottenitem;

	/// <summary>
	/// Counts removals since the last numbering reset; FindOrCreateEntry compares it with a fifth
	/// of the count to decide when to restart id numbering.
	/// </summary>
	private int removeCount;

	/// <summary>
	/// the iLastTempName is the number of the next temp name, it is used for generating a new unit in the collection
	/// </summary>
	private int iLastTempName = 1;

	/// <summary>
	/// Its keys are the entry types whose output depends on the Enabled flag; other types are
	/// always treated as enabled.
	/// </summary>
	private Hashtable relationshipTypeFilter;

	/// <summary>
	/// Chains to the shared empty table so the filter is never null after construction.
	/// </summary>
	public XmlEntryCollection()
		: this(emptyTable)
	{
	}

	/// <summary>
	/// Each item is rebuilt through the AnimationItem copy constructor, but the filter table is
	/// shared by reference. The cache, removal count and name counter start fresh.
	/// </summary>
	public XmlEntryCollection(XmlEntryCollection copy)
	{
		this.Entries = new SortedList(copy.Entries.Count);
		foreach (DictionaryEntry kvp in copy.Entries)
			this.Entries.Add(kvp.Key, new AnimationItem((AnimationItem)kvp.Value));
		this.relationshipTypeFilter = copy.relationshipTypeFilter;
	}

	public XmlEntryCollection(Hashtable relationshipTypeFilter)
	{
		this.relationshipTypeFilter = relationshipTypeFilter;
		if (this.relationshipTypeFilter == null)
			this.relationshipTypeFilter = emptyTable;
	}

	/// <summary>
	/// Runs under the lock and walks the whole reader to end of file, skipping any node that is not
	/// an element with the expected namespace and local name.
	/// </summary>
	internal void ReadEntries(XmlReader reader, string parentRoot)
	{
		Monitor.Enter(Entries.SyncRoot);
		try
		{
			string readID;
			string readType;
			string readTarget;
			TriState readTargetMode;
			string[] arrParent;
			int index, parentIndex;
			string part;
			reader.MoveToContent();
			while (reader.ReadState != ReadState.EndOfFile)
			{
				if (reader.NodeType != XmlNodeType.Element ||
					reader.NamespaceURI != AnimationEffectCollection.b("", 11) ||
					reader.LocalName != AnimationEffectCollection.b("", 11))
				{
					reader.Read();
					continue;
				}
				readID = null;
				readType = null;
				readTarget = null;
				// Stays Null when TargetMode is absent or has a value matching neither recognised
				// value; WriteEntries then omits the attribute.
				readTargetMode = TriState.Null;
				if (reader.MoveToFirstAttribute())
				{
					do
					{
						part = reader.LocalName;
						//根据元素属性名称解析节点的属性值
						switch (part)
						{
							case "id":
								readID = reader.Value;
								break;

							case "type":
								readType = reader.Value;
								break;

							case "Target":
								readTarget = reader.Value;
								break;

							case "TargetMode":
								if (reader.Value == "Internal")
									readTargetMode = TriState.True;
								else if (reader.Value == AnimationEffectCollection.b("", 11))
									readTargetMode = TriState.False;
								break;
							default:
								break;
						}
					} while (reader.MoveToNextAttribute());

					// An element missing id, type or Target is skipped silently. A repeated id
					// makes SortedList.Add throw.
					if (readID != null && readType != null && readTarget != null)
					{
						// Only targets that are not internal, not empty, not rooted at '/' and
						// free of the marker substring are resolved against parentRoot; all others
						// are stored unchanged.
						if (readTargetMode != TriState.True &&
							readTarget.Length > 0 &&
							readTarget[0] != '/' &&
							readTarget.IndexOf(AnimationEffectCollection.b("", 11)) < 0)
						{
							// Joins parentRoot and the target and splits them on '/'. For
							// parentRoot "a/b" and target "c", the segments are a, b and c.
							arrParent = (parentRoot + '/' + readTarget).Split(trimSlash);
							for (index = 0; index < arrParent.Length; index++)
							{
								// A segment equal to the marker cancels itself and the nearest
								// earlier segment still present, by nulling both.
								if (arrParent[index] != AnimationEffectCollection.b("", 11))
									continue;
								arrParent[index] = null;
								parentIndex = index - 1;
								while (parentIndex > 0 && arrParent[parentIndex] == null)
									--parentIndex;
								arrParent[parentIndex] = null;
							}
							// Rebuilds the path from the surviving non-empty segments, each
							// prefixed by the separator string.
							readTarget = "";
							foreach (string segment in arrParent)
							{
								if (segment == null || segment.Length <= 0)
									continue;
								readTarget = readTarget + AnimationEffectCollection.b("", 11) + segment;
							}
						}
						Entries.Add(readID, new AnimationItem(readID, readType, readTarget, readTargetMode));
					}
					// Returns from the attributes to the element so the following Read advances
					// past it.
					reader.MoveToElement();
				}

				reader.Read();
			}
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}
	}

	/// <summary>
	/// Writes the entries in key order. The writer is flushed but never closed, so the caller's
	/// stream stays open.
	/// </summary>
	public void WriteEntries(PropertyBag clientCore, Stream elementToSave, string parentRoot)
	{
		AnimationItem localUnit;
		string partURI;
		int i, lastSlash, lastAntiSlash;
		StringBuilder sb;
		XmlTextWriter relWriter = new XmlTextWriter(elementToSave, Encoding.UTF8);

		relWriter.Namespaces = true;
		relWriter.Formatting = clientCore.IsLocked ? Formatting.Indented : Formatting.None;
		relWriter.WriteStartDocument(true);
		relWriter.WriteStartElement(AnimationEffectCollection.b("", 4));
		relWriter.WriteAttributeString(AnimationEffectCollection.b("", 4), AnimationEffectCollection.b("", 4));
		foreach (DictionaryEntry pair in Entries)
		{
			localUnit = (AnimationItem)pair.Value;
			// Disabled entries are dropped only when their type is in the filter, matching the
			// enumerator's rule.
			if (!localUnit.Enabled && relationshipTypeFilter.Contains(localUnit.Type))
				continue;
			partURI = localUnit.TargetURI;
			if (localUnit.tgMode != TriState.True &&
				localUnit.TargetURI.IndexOf(AnimationEffectCollection.b("", 4)) < 0)
			{
				// An entry whose target has no mapping in the bag is left out of the output.
				partURI = clientCore.GetValue(partURI);
				if (partURI == null)
					continue;
				i = 0;
				lastSlash = Math.Min(parentRoot.Length, partURI.Length);
				lastAntiSlash = 0;
				// Finds the last '/' inside the common prefix of parentRoot and the mapped target.
				while (i < lastSlash && parentRoot[i] == partURI[i])
				{
					if (parentRoot[i] == '/')
						lastAntiSlash = i;
					++i;
				}
				// Starts at Length-2 to skip a trailing '/'. For parentRoot "/x/y/w/" and target
				// "/x/z.xml", the shared '/' is at 2, the scan meets one '/' at 4 and appends one
				// marker, then "z.xml" is appended.
				i = parentRoot.Length - 2;
				sb = new StringBuilder();
				while (i > lastAntiSlash)
				{
					if (parentRoot[i--] == '/')
						sb.Append(AnimationEffectCollection.b("", 4));
				}
				sb.Append(partURI, lastAntiSlash + 1, partURI.Length - lastAntiSlash - 1);
				partURI = sb.ToString();
			}

			relWriter.WriteStartElement(AnimationEffectCollection.b("", 4));
			relWriter.WriteAttributeString(AnimationEffectCollection.b("", 4), localUnit.Id);
			relWriter.WriteAttributeString(AnimationEffectCollection.b("", 4), localUnit.Type);
			relWriter.WriteAttributeString(AnimationEffectCollection.b("", 4), partURI);
			// The mode attribute is written only when the mode was known; the value depends on
			// whether the mode is True.
			if (localUnit.tgMode != TriState.Null)
				relWriter.WriteAttributeString(AnimationEffectCollection.b("", 4), (localUnit.tgMode == TriState.True) ? AnimationEffectCollection.b("", 4) : AnimationEffectCollection.b("", 4));
			relWriter.WriteEndElement();
		}
		relWriter.WriteEndElement();
		relWriter.WriteEndDocument();
		relWriter.Flush();
	}

	public AnimationItem GetEntry(string type, string target)
	{
		return FindOrCreateEntry(type, target, TriState.Null);
	}

	/// <summary>
	/// Matches on target, type and mode together; the cache is checked before the linear scan.
	/// </summary>
	public AnimationItem FindOrCreateEntry(string type, string target, TriState tgMode)
	{
		AnimationItem nrel, found;
		string name;
		Monitor.Enter(Entries.SyncRoot);
		try
		{
			if (lastGottenitem != null &&
				lastGottenitem.TargetURI == target &&
				lastGottenitem.Type == type &&
				lastGottenitem.tgMode == tgMode)
				return lastGottenitem;

			foreach (DictionaryEntry pair in Entries)
			{
				nrel = (AnimationItem)pair.Value;
				if (nrel.TargetURI == target &&
					nrel.Type == type &&
					nrel.tgMode == tgMode)
				{
					lastGottenitem = nrel;
					return nrel;
				}
			}

			// Once removals exceed a fifth of the count (for example 3 removals with 10 entries),
			// numbering restarts at 1 so ids freed by removals get reused.
			if (removeCount > Entries.Count / 5)
			{
				removeCount = 0;
				iLastTempName = 1;
			}
			name = this.GenerateNextName();
			found = new AnimationItem(name, type, target, tgMode);
			lastGottenitem = found;
			// The indexer setter adds the new key; GenerateNextName has already made sure it is
			// unused.
			Entries[name] = nrel = found;
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}

		return nrel;
	}

	internal void ResetAll()
	{
		SetAllStates(false);
	}

	/// <summary>
	/// Types not in the filter are always set enabled; only filtered types take the given state.
	/// </summary>
	internal void SetAllStates(bool state)
	{
		AnimationItem r;
		foreach (DictionaryEntry pair in Entries)
		{
			r = (AnimationItem)pair.Value;
			if (!relationshipTypeFilter.Contains(r.Type))
				r.Enabled = true;
			else
				r.Enabled = state;
		}
	}

	/// <summary>
	/// Remove unit by specified iid
	/// </summary>
	/// <param name="iid">the element iid need to remove</param>
	public void RemoveEntry(string iid)
	{
		Monitor.Enter(Entries.SyncRoot);
		try
		{
			// Removing a missing id changes nothing, but it still counts toward the numbering
			// reset.
			Entries.Remove(iid);
			++removeCount;
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}
		//clear the buffer
		lastGottenitem = null;
	}

	/// <summary>
	/// Remove unit by specified type
	/// </summary>
	/// <param name="type">the element type need to remove</param>
	public void RemoveAllNamed(string type)
	{
		Monitor.Enter(Entries.SyncRoot);
		try
		{
			// The matches are collected before removal because the list cannot be changed while it
			// is being enumerated.
			ArrayList ral = FilterByKind(type);
			foreach (AnimationItem r in ral)
				Entries.Remove(r.Id);

			removeCount += ral.Count;
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}
		//clear the buffer
		lastGottenitem = null;
	}

	/// <summary>
	/// Exposes the filter table itself rather than a copy; the setter does not fall back to the
	/// empty table.
	/// </summary>
	internal Hashtable ExcludedNames
	{
		get
		{
			return relationshipTypeFilter;
		}
		set
		{
			relationshipTypeFilter = value;
		}
	}

	/// <summary>
	/// Each key is a fixed prefix plus the source string, and the value is the bare string. A
	/// repeated source string makes Hashtable.Add throw.
	/// </summary>
	internal static Hashtable BuildLookup(string[] src)
	{
		Hashtable result;
		int start;
		int end;
		string t;
		const int prefix = 18;
		result = new Hashtable(src.Length);
		end = src.Length;
		start = 0;
		while (start < end)
		{
			t = src[start];
			result.Add(AnimationEffectCollection.b("", prefix) + t, t);
			++start;
		}
		return result;
	}

	/// <summary>
	/// Counts upward from iLastTempName, skipping ids already present, and leaves the counter past
	/// the id it returns.
	/// </summary>
	private string GenerateNextName()
	{
		string result;
		int t;
		const int prefix = 4;

		while (Entries.ContainsKey(result = AnimationEffectCollection.b("", prefix) + (t = iLastTempName++)))
			continue;
		return result;
	}

	/// <summary>
	/// Yields null when no entry has this id.
	/// </summary>
	public AnimationItem this[string index]
	{
		get
		{
			Monitor.Enter(Entries.SyncRoot);
			AnimationItem result;
			try
			{
				result = (AnimationItem)Entries[index];
			}
			finally
			{
				Monitor.Exit(Entries.SyncRoot);
			}
			return result;
		}
	}

	/// <summary>
	/// Returns a snapshot array, so later changes to the set do not affect it.
	/// </summary>
	public AnimationItem[] FindAll(string kind)
	{
		Monitor.Enter(Entries.SyncRoot);
		AnimationItem[] ral;
		try
		{
			ral = (AnimationItem[])FilterByKind(kind).ToArray(typeof(AnimationItem));
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}
		return ral;
	}

	/// <summary>
	/// Retargets the first entry in key order whose type matches, and changes its target and mode
	/// in place. If none matches, it falls back to FindOrCreateEntry.
	/// </summary>
	public AnimationItem LocateEntry(string oldType, string target, TriState tgMode)
	{
		AnimationItem theOnly = null;
		Monitor.Enter(Entries.SyncRoot);
		try
		{
			if (oldType.IndexOf('/') < 0)
			{
				foreach (AnimationItem tempUnit in Entries.Values)
				{
					if (tempUnit.ShortType == oldType)
					{
						theOnly = tempUnit;
						break;
					}
				}
			}
			else
			{
				foreach (AnimationItem tempUnit in Entries.Values)
				{
					if (tempUnit.Type == oldType)
					{
						theOnly = tempUnit;
						break;
					}
				}
			}

			if (theOnly == null)
				return FindOrCreateEntry(oldType, target, tgMode);

			theOnly.TargetURI = target;
			theOnly.tgMode = tgMode;
			return theOnly;
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}
	}

	/// <summary>
	/// A kind without '/' is compared with ShortType, and one with '/' with the full Type.
	/// </summary>
	private ArrayList FilterByKind(string kind)
	{
		ArrayList es;
		Monitor.Enter(Entries.SyncRoot);
		try
		{
			es = new ArrayList();
			if (kind.IndexOf('/') < 0)
			{
				foreach (AnimationItem r in Entries.Values)
				{
					if (r.ShortType == kind)
						es.Add(r);
				}
			}
			else
			{
				foreach (AnimationItem r in Entries.Values)
				{
					if (r.Type == kind)
						es.Add(r);
				}
			}
			return es;
		}
		finally
		{
			Monitor.Exit(Entries.SyncRoot);
		}
	}

	/// <summary>
	/// Checks the Enabled flag alone, ignoring the filter table.
	/// </summary>
	internal bool AnyEnabled
	{
		get
		{
			foreach (AnimationItem r in Entries.Values)
			{
				if (r.Enabled)
					return true;
			}
			return false;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return new EntryEnumerator(this);
	}

	private static readonly Hashtable emptyTable = new Hashtable(0);

	private static readonly char[] trimSlash = new char[] { '/' };

	/// <summary>
	/// Walks the live Values list, so changing the set during enumeration makes SortedList's
	/// enumerator throw.
	/// </summary>
	internal class EntryEnumerator : IEnumerator
	{
		private XmlEntryCollection src;
		private IEnumerator realEnm;

		public EntryEnumerator(XmlEntryCollection src)
		{
			this.src = src;
			this.realEnm = src.Entries.Values.GetEnumerator();
		}

		public void Reset()
		{
			realEnm.Reset();
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return realEnm.Current;
			}
		}

		/// <summary>
		/// Skips disabled entries whose type is in the filter, the same entries WriteEntries leaves
		/// out.
		/// </summary>
		public bool MoveNext()
		{
			AnimationItem r;
			while (realEnm.MoveNext())
			{
				r = (AnimationItem)realEnm.Current;
				if (r.Enabled || !src.relationshipTypeFilter.Contains(r.Type))
					return true;
			}
			return false;
		}
	}
}
