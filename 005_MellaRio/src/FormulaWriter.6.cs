/*
 * Prunes name entries and relation records in Owner that no longer line up with the per-sheet name
 * tables. Build gathers two lists from every sheet returned by Owner.fmg.ola(): prefixed name
 * paths, and relation targets resolved from those paths. It uses the targets to drop unmatched
 * PendingNames entries, together with Owner.fmi relations whose ᜂ text mentions them. It then
 * drops relations of one encoded type that match no gathered path. Both removal steps edit
 * Owner.fmi, so they depend on CollectNames running first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

// ReSharper disable InconsistentNaming

internal partial class FormulaWriter
{
	internal spr᳧ Owner;

	internal string Title;

	internal string Prefix;

	internal string Suffix;

	internal string Alias;

	internal string Source;

	internal ArrayList Keys = new ArrayList();

	internal ArrayList PendingNames = new ArrayList();

	internal ArrayList ResolvedNames = new ArrayList();

	internal ArrayList RemovedNames = new ArrayList();

	internal string Target;

	internal string Marker;

	internal FormulaWriter(spr᳧ owner)
	{
		Owner = owner;
	}

	/// <summary>
	/// With no sheet name entries, both lists stay empty: every pending entry is then dropped, and
	/// every relation of the checked type whose gkn is false is removed.
	/// </summary>
	internal void Build()
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		CollectNames(arrayList, arrayList2);
		RemoveUnmatchedPending(arrayList2);
		RemoveUnreferencedRelations(arrayList);
	}

	private void CollectNames(ArrayList names, ArrayList targets)
	{
		WorkbookContext4 sheets = Owner.fmg.ola();
		for (int index = 0; index < sheets.Count; index++)
		{
			SheetContext3 sheet = sheets.ᜊ(index);
			// A sheet with no name table, or an empty one, adds nothing to either list.
			if (sheet.gva == null || sheet.gva.wiz.Count == 0)
			{
				continue;
			}
			IDictionaryEnumerator enumerator = sheet.gva.wiz.GetEnumerator();
			while (enumerator.MoveNext())
			{
				NameEntry entry = (NameEntry)enumerator.Value;
				if (entry == null)
				{
					continue;
				}
				string name = sprḑ.ᜁ(entry.ᜀ);
				// The names list keeps the prefixed form, while the lookup path also gets the
				// prefix appended; only entries whose path resolves add a target.
				names.Add(RecordTableEnumerator.b("quvx!}w!", 6) + name);
				string text2 = RecordTableEnumerator.b("quvx!}w!", 6) + name + RecordTableEnumerator.b("quvx!}w!", 6);
				string text = ResolveTarget(text2, RecordTableEnumerator.b("tuxz\"\u007fu\"", 6));
				if (text != null)
				{
					targets.Add(text);
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the path is not found (index -1), when the parsed table is empty, or when
	/// it lacks relationType. Otherwise it returns the entry's ᜃ text, cutting the first three
	/// characters when that text starts with the decoded prefix. The reader is closed before the
	/// lookup.
	/// </summary>
	private string ResolveTarget(string path, string relationType)
	{
		if (Owner.fmh.hjr.ᜃ(path, true) == -1)
		{
			return null;
		}
		XmlTextReader reader = ReaderHelper.ᜀ(Owner.fmh.hjr, path);
		Hashtable table = CollectionHelper.ᜂ(reader);
		reader.Close();
		if (table == null || table.Count <= 0)
		{
			return null;
		}
		PartEntry entry = CollectionHelper.ᜂ(table, relationType);
		if (entry == null)
		{
			return null;
		}
		string text = entry.ᜃ;
		if (text.StartsWith(RecordTableEnumerator.b("amr", 14)))
		{
			text = text.Substring(3);
		}
		return text;
	}

	private void RemoveUnmatchedPending(ArrayList targets)
	{
		ArrayList unmatched = new ArrayList();
		// Unmatched entries are gathered first and removed afterwards, because removing from
		// PendingNames inside this indexed loop would skip the element that follows.
		for (int i = 0; i < PendingNames.Count; i++)
		{
			CellEntry3 pending = (CellEntry3)PendingNames[i];
			bool found = false;
			for (int j = 0; j < targets.Count; j++)
			{
				string @string = (string)targets[j];
				// A match needs both sprḑ.ᜁ and sprḑ.ᜀ to agree between the target and the entry's
				// ᜁ value.
				if (sprḑ.ᜁ(@string) == sprḑ.ᜁ(pending.ᜁ) && sprḑ.ᜀ(@string) == sprḑ.ᜀ(pending.ᜁ))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				unmatched.Add(pending);
			}
		}
		ArrayList arrayList = new ArrayList();
		for (int k = 0; k < unmatched.Count; k++)
		{
			CellEntry3 blb2 = (CellEntry3)unmatched[k];
			PendingNames.Remove(blb2);
			// Each dropped entry contributes its ᜁ form and, when it resolves, its target;
			// relations whose ᜂ contains any of these are removed below.
			arrayList.Add(sprḑ.ᜁ(blb2.ᜁ));
			string text = RecordTableEnumerator.b("tuxz\"\u007fu\"", 0) + sprḑ.ᜁ(blb2.ᜁ) + RecordTableEnumerator.b("tuxz\"\u007fu\"", 0);
			string text2 = ResolveTarget(text, RecordTableEnumerator.b("tuxz\"\u007fu\"", 0));
			if (text2 != null)
			{
				arrayList.Add(text2);
			}
		}
		ArrayList toRemove = new ArrayList();
		int num = Owner.fmi.Count;
		for (int i = 0; i < num; i++)
		{
			RelationEntry relation = (RelationEntry)Owner.fmi[i];
			// Relations with gkn set are never removed here, whatever their type or text.
			if (!relation.gkn && relation.ᜃ == RecordTableEnumerator.b("3456:7>4;6=<?c<0c17", 0) && ContainsAny(relation.ᜂ, arrayList))
			{
				toRemove.Add(relation);
			}
		}
		for (int i = 0; i < toRemove.Count; i++)
		{
			RelationEntry relation = (RelationEntry)toRemove[i];
			Owner.fmi.Remove(relation);
		}
	}

	/// <summary>
	/// Substring test of each part's sprḑ.ᜁ form against text; an empty list returns false.
	/// </summary>
	private bool ContainsAny(string text, ArrayList parts)
	{
		int i = 0;
		string b;
		while (i < parts.Count)
		{
			b = sprḑ.ᜁ((string)parts[i]);
			if (text.IndexOf(b) == -1)
			{
				i++;
				continue;
			}
			return true;
		}
		return false;
	}

	private void RemoveUnreferencedRelations(ArrayList names)
	{
		ArrayList arrayList = new ArrayList();
		int num = Owner.fmi.Count;
		for (int num2 = 0; num2 < num; num2++)
		{
			RelationEntry relation = (RelationEntry)Owner.fmi[num2];
			// Relations with gkn set, or of any other type, are kept without checking.
			if (relation.gkn || relation.ᜃ != RecordTableEnumerator.b("3456:7>4;6=<?c<0c17", 15))
			{
				continue;
			}
			bool found = false;
			for (int j = 0; j < names.Count; j++)
			{
				string name = (string)names[j];
				if (sprḑ.ᜁ(name) == sprḑ.ᜁ(relation.ᜂ) && sprḑ.ᜀ(name) == sprḑ.ᜀ(relation.ᜂ))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				// Removal is deferred to the next loop so that num and the indices into Owner.fmi
				// stay valid.
				arrayList.Add(relation);
			}
		}
		for (int num3 = 0; num3 < arrayList.Count; num3++)
		{
			RelationEntry relation = (RelationEntry)arrayList[num3];
			Owner.fmi.Remove(relation);
		}
	}
}
