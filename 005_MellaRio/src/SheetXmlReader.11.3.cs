/*
 * Reads parts of a sheet's XML and binds its cells. ResolveFormat turns a name into a configured
 * CellBinder. ReadElement walks the children of the current element, recursing into nested scopes,
 * and sets flags and values on an ElementScope. ApplyEntries runs after parsing: it pairs the
 * first few pending items and registers them with the workbook. It then resolves each
 * space-separated name pair in the entries table, scaling the values of some targets by 100 once
 * each.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader
{
	/// <summary>
	/// Names that match none of the compared strings keep the default kind, so an unknown name
	/// still yields a binder rather than an error.
	/// </summary>
	private CellBinder ResolveFormat(string A_0)
	{
		CellKind3 kind = CellKind3.ᜀ;
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䆄além迤等", 19))
		{
			kind = CellKind3.ᜀ;
		}
		else if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ﷅ楳楘牔욝㙟楦﬙", 19))
		{
			kind = CellKind3.ᜁ;
		}
		else if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ۄE╇龉烋䈍烏", 19))
		{
			kind = CellKind3.ᜀ;
		}
		else if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("謄䇆獈奊", 19))
		{
			kind = CellKind3.ᜂ;
		}
		CellBinder binder = new CellBinder(kind, true, this.workbook);
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
		{
			binder.ᜀ(DataKind.ᜂ);
		}
		else if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
		{
			binder.ᜀ(DataKind.ᜁ);
		}
		binder.ᜀ(sprῖ.ᜃ);
		binder.ᜁ(sprῖ.ᜂ);
		return binder;
	}

	/// <summary>
	/// Clears the scope flag first, so only a matching child can set it again. Each branch must
	/// move the reader past its child, or the loop would never reach the end tag.
	/// </summary>
	private void ReadElement(XmlTextReader A_0, ElementScope A_1)
	{
		A_1.ᜂ(false);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				string first = this.ReadAttributeValue(A_0);
				if (first != null)
				{
					A_1.ᜃ(first != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				string second = this.ReadAttributeValue(A_0);
				if (second != null)
				{
					A_1.ᜀ(second != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				string third = this.ReadAttributeValue(A_0);
				if (third != null)
				{
					A_1.ᜅ(third != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				string fourth = this.ReadAttributeValue(A_0);
				if (fourth != null)
				{
					A_1.ᜂ(fourth != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				ParsedValue item = this.ReadItem(A_0);
				if (item.ᜆ != null)
				{
					item.ᜀ(this.workbook, false);
					A_1.ᜀ(ValueConverter2.ᜀ(item.ᜆ, this.stringTable));
				}
			}
			else if (A_0.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孅劇弉昋䈍烏", 13) && !A_0.IsEmptyElement)
			{
				this.ReadElement(A_0, A_1.ᜋ());
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes the closing tag so the caller's loop resumes at the next sibling.
		A_0.ReadEndElement();
	}

	private void ApplyEntries()
	{
		bool assigned = false;
		// Only the first four pending items are paired; any later ones are never matched here.
		int num = Math.Min(this.pendingItems.Count, 4);
		for (int i = 0; i < num; i++)
		{
			ElementWrapper item = (ElementWrapper)this.pendingItems[i];
			// Items that already hold a partner were filled in as the partner of an earlier item,
			// so they are skipped.
			if (item.ᜁ != null)
			{
				continue;
			}
			ElementWrapper partner = this.MatchAndSwap(item);
			if (partner == null)
			{
				throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᙥ逰阳潯樶愹", 4) + item.ᜃ + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("±̴̵̶̷̲̳", 4));
			}
			// Merges in both directions, so each side receives the values it lacked.
			this.MergeItemValues(item, partner);
			this.MergeItemValues(partner, item);
			if (item.ᜀ.kcx() == CellKind3.ᜂ)
			{
				this.workbook.ᜀ(false, item.ᜀ);
			}
			else
			{
				// Only the first non-ᜂ pair is registered with false and marked ᜇ true. For pairs
				// A-B then C-D, A and B get ᜇ true, while C and D get false.
				this.workbook.ᜀ(assigned, item.ᜀ);
				this.workbook.ᜀ(assigned, partner.ᜀ);
				item.ᜇ = !assigned;
				partner.ᜇ = !assigned;
				assigned = true;
			}
		}
		IDictionaryEnumerator enumerator = this.entries.GetEnumerator();
		while (enumerator.MoveNext())
		{
			sprỦ key = (sprỦ)enumerator.Key;
			string text = (string)enumerator.Value;
			if (text == null || text == "")
			{
				continue;
			}
			// Each entry value holds two item names separated by a space.
			string[] array = text.Split(new char[]
			{
				' '
			});
			ElementWrapper first = this.FindByName(array[0]);
			ElementWrapper second = this.FindByName(array[1]);
			if (first == null)
			{
				throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᙥ逰阳潯嬶㭸䩵椶浵桵", 4) + array[0] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("藥妮谯糱呷徸辫挷", 4));
			}
			if (second == null)
			{
				throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + array[1] + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			}
			key.ᜆ(!first.ᜇ);
			if (first.ᜀ.kcx() == CellKind3.ᜂ || !this.IsSpecialKey(key))
			{
				continue;
			}
			ElementWrapper target = first;
			if (first.ᜀ.kcx() == CellKind3.ᜀ)
			{
				target = second;
			}
			if (target.ᜀ.kcx() != CellKind3.ᜁ)
			{
				target = this.MatchAndSwap(first);
			}
			// The ᜈ flag ensures a target is scaled only once, even when several entries name it.
			if (target.ᜈ)
			{
				continue;
			}
			CellBinder binder = target.ᜀ;
			// Positive values are multiplied by 100, so 0.25 becomes 25. Zero and negative values
			// are left as they are.
			if (binder.ᜌ() > 0.0)
			{
				binder.ᜄ(100.0 * binder.ᜌ());
			}
			if (binder.ᜥ() > 0.0)
			{
				binder.ᜆ(100.0 * binder.ᜥ());
			}
			if (binder.kdf() == sprᾣ.ᜂ && binder.kde() != 0.0)
			{
				binder.ᜂ(100.0 * binder.kde());
			}
			if (!binder.ᜉ())
			{
				binder.ᜃ((object)(100.0 * (double)binder.ᜂ()));
			}
			if (!binder.ᜎ())
			{
				binder.ᜁ((object)(100.0 * (double)binder.ᜨ()));
			}
			target.ᜈ = true;
		}
	}

	/// <summary>
	/// Returns true for exactly fourteen CellType values of the key; every other type leaves its
	/// target unscaled.
	/// </summary>
	private bool IsSpecialKey(sprỦ A_0)
	{
		CellType type = A_0.ᜰ();
		return type == CellType.ᜂ || type == CellType.ᜅ || type == CellType.ᜈ || type == CellType.ᜋ || type == CellType.ᜐ || type == CellType.Value20 || type == CellType.Value23 || type == CellType.Value26 || type == CellType.Value30 || type == CellType.ᜡ || type == CellType.ᜧ || type == CellType.ᜪ || type == CellType.Value52 || type == CellType.Value55;
	}
}
