/*
 * Prunes entries that nothing refers to any more, in three steps. Synchronize first reads every
 * workbook's lek.axgb items. It records one name per item, and a link target for each item whose
 * XML part resolves. It then drops PendingItems image parts that match no target, along with the
 * Workbook.hsz records whose kil mentions a dropped part. Last, it drops records of another kind
 * whose kil matches none of the collected names. Both removal steps depend on the lists that the
 * collection step fills, so collection has to run first.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System.Xml;

internal class RecordRefresher
{
	internal WorkbookContext2 Workbook;

	internal string FirstText;

	internal string SecondText;

	internal string ThirdText;

	internal string FourthText;

	internal string FifthText;

	internal string SixthText;

	internal string SeventhText;

	internal ArrayList CachedRows = new ArrayList();

	internal ArrayList PendingItems = new ArrayList();

	internal ArrayList RemovedNames = new ArrayList();

	internal ArrayList CollectedEntries = new ArrayList();

	internal RecordRefresher(WorkbookContext2 A_0)
	{
		Workbook = A_0;
	}

	/// <summary>
	/// Removal of parts comes before removal of records, because each step works from its own list
	/// that was filled beforehand.
	/// </summary>
	internal void Synchronize()
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		CollectSourceNames(arrayList, arrayList2);
		RemoveUnusedParts(arrayList2);
		RemoveUnusedRecords(arrayList);
	}

	/// <summary>
	/// A_0 gets one name for each non-null item, but A_1 gets an entry only when ResolveLink
	/// succeeds, so A_1 can be shorter than A_0.
	/// </summary>
	private void CollectSourceNames(ArrayList A_0, ArrayList A_1)
	{
		int b = 5;
		Workbook2 workbooks = Workbook.hsx.aenb();
		for (int i = 0; i < workbooks.Count; i++)
		{
			Workbook4 book = workbooks.srt(i);
			// Workbooks with no lek, or with an empty axgb table, add nothing to either list.
			if (book.lek == null || book.lek.axgb.Count == 0)
			{
				continue;
			}
			IDictionaryEnumerator enumerator = book.lek.axgb.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SourceItem item = (SourceItem)enumerator.Value;
				if (item == null)
				{
					continue;
				}
				string text2 = NameNormalizer.ztm(item.ovt);
				A_0.Add(RecordTableEnumerator.b("", b) + text2);
				// The normalized name is wrapped to form the part path that ResolveLink looks up.
				string text3 = RecordTableEnumerator.b("", b) + text2 + RecordTableEnumerator.b("", b);
				string text = ResolveLink(text3, RecordTableEnumerator.b("", b));
				if (text != null)
				{
					A_1.Add(text);
				}
			}
		}
	}

	/// <summary>
	/// Returns null at any of three stages: the part path is not found (glc returns -1), the parsed
	/// table is null or empty, or the table has no entry for A_1. Otherwise it returns that entry's
	/// aavx.
	/// </summary>
	private string ResolveLink(string A_0, string A_1)
	{
		int i = 9;
		if (Workbook.hsy.mrf.glc(A_0, true) == -1)
		{
			return null;
		}
		XmlTextReader xmlTextReader = XmlTextHelper.OpenReader(Workbook.hsy.mrf, A_0);
		Hashtable hashtable2 = StreamUtil.msr(xmlTextReader);
		xmlTextReader.Close();
		if (hashtable2 == null || hashtable2.Count <= 0)
		{
			return null;
		}
		LinkInfo sPR = StreamUtil.msr(hashtable2, A_1);
		if (sPR == null)
		{
			return null;
		}
		string result = sPR.aavx;
		// When the target begins with the given prefix, its first three characters are cut off.
		if (result.StartsWith(RecordTableEnumerator.b("", i)))
		{
			result = result.Substring(3);
		}
		return result;
	}

	/// <summary>
	/// Collects the unmatched parts first and removes them afterwards, because removing from
	/// PendingItems during the indexed scan would skip the item that follows each removal.
	/// </summary>
	private void RemoveUnusedParts(ArrayList A_0)
	{
		ImagePart sPR = null;
		bool flag = false;
		int num = 0;
		string value = null;
		ArrayList arrayList = null;
		int num2 = 0;
		string text = null;
		ArrayList arrayList2 = null;
		int num3 = 0;
		int num4 = 0;
		FormulaRecord2 sPR2 = null;
		int num5 = 0;
		ArrayList arrayList3 = new ArrayList();
		for (int i = 0; i < PendingItems.Count; i++)
		{
			sPR = (ImagePart)PendingItems[i];
			flag = false;
			num = 0;
			while (num < A_0.Count)
			{
				value = (string)A_0[num];
				// A part counts as matched only if the ztm and the ztk results both agree with a
				// resolved target.
				if (NameNormalizer.ztm(value) == NameNormalizer.ztm(sPR.aqvg) && NameNormalizer.ztk(value) == NameNormalizer.ztk(sPR.aqvg))
				{
					flag = true;
					break;
				}
				num++;
			}
			if (!flag)
			{
				arrayList3.Add(sPR);
			}
		}
		arrayList = new ArrayList();
		for (num2 = 0; num2 < arrayList3.Count; num2++)
		{
			ImagePart sPR3 = (ImagePart)arrayList3[num2];
			// Each removed part contributes its normalized name and, when resolvable, its link
			// target to the list that records are searched against.
			PendingItems.Remove(sPR3);
			arrayList.Add(NameNormalizer.ztm(sPR3.aqvg));
			string text2 = RecordTableEnumerator.b("", 12) + NameNormalizer.ztm(sPR3.aqvg) + RecordTableEnumerator.b("", 12);
			text = ResolveLink(text2, RecordTableEnumerator.b("", 12));
			if (text != null)
			{
				arrayList.Add(text);
			}
		}
		arrayList2 = new ArrayList();
		num3 = Workbook.hsz.Count;
		for (num4 = 0; num4 < num3; num4++)
		{
			sPR2 = (FormulaRecord2)Workbook.hsz[num4];
			// Records with kij set are never removed by this method.
			if (sPR2.kij)
			{
				continue;
			}
			if (sPR2.kim != RecordTableEnumerator.b("", 12))
			{
				continue;
			}
			// Matching here is by substring through ContainsAny, not by equality.
			if (ContainsAny(sPR2.kil, arrayList))
			{
				arrayList2.Add(sPR2);
			}
		}
		// Deletion waits until after the scan, because num3 was captured up front, so removing
		// during the loop would shift indexes past the end.
		for (num5 = 0; num5 < arrayList2.Count; num5++)
		{
			FormulaRecord2 item = (FormulaRecord2)arrayList2[num5];
			Workbook.hsz.Remove(item);
		}
	}

	/// <summary>
	/// Returns true at the first normalized entry found inside A_0, and false when A_1 is empty.
	/// </summary>
	private bool ContainsAny(string A_0, ArrayList A_1)
	{
		int num = 0;
		string str;
		while (num < A_1.Count)
		{
			str = NameNormalizer.ztm((string)A_1[num]);
			if (A_0.IndexOf(str) == -1)
			{
				num++;
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// When A_0 is empty, every record that is not kij and has the matching kim is removed.
	/// Matching requires equal ztm and ztk values.
	/// </summary>
	private void RemoveUnusedRecords(ArrayList A_0)
	{
		FormulaRecord2 sPR = null;
		bool flag = false;
		int num = 0;
		string value = null;
		ArrayList arrayList = new ArrayList();
		int count = Workbook.hsz.Count;
		for (int i = 0; i < count; i++)
		{
			sPR = (FormulaRecord2)Workbook.hsz[i];
			if (sPR.kij)
			{
				continue;
			}
			if (sPR.kim != RecordTableEnumerator.b("", 7))
			{
				continue;
			}
			flag = false;
			for (num = 0; num < A_0.Count; num++)
			{
				value = (string)A_0[num];
				if (NameNormalizer.ztm(value) == NameNormalizer.ztm(sPR.kil) && NameNormalizer.ztk(value) == NameNormalizer.ztk(sPR.kil))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				arrayList.Add(sPR);
			}
		}
		foreach (FormulaRecord2 item in arrayList)
		{
			Workbook.hsz.Remove(item);
		}
	}
}
