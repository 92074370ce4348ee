/*
 * Static helpers over FormulaBuffer trees and worksheet ranges: IsTargetNode and HasNamedRoot walk
 * a node's parent chain and test each parent's BiffVersion, name and child position, ClipRange
 * fits a worksheet point into a row and column range, and MatchesPattern compares text either as a
 * case-insensitive regex or as plain upper-cased strings. The only state the methods share is the
 * lookup table that IsTargetNode caches in ErrorLiteralTable.bazz.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordMatcher
{
	public RecordMatcher()
	{
	}

	/// <summary>
	/// Returns true for a null node or a node without a parent. Otherwise the force flag, either
	/// passed in or set from the node's leading codes, decides whether the parent's version and
	/// name are examined; without it the result is false.
	/// </summary>
	internal static bool IsTargetNode(FormulaBuffer node, bool force)
	{
		if (node == null)
		{
			return true;
		}
		FormulaBuffer parent = node.qqa();
		if (parent == null)
		{
			return true;
		}
		if (!force)
		{
			// Code 24 forces the check only when its second byte is 7, while codes 69, 77, 89 and
			// 91 force it on their own.
			byte code = node.qpz()[0];
			if (code == 24)
			{
				if (node.qpz()[1] == 7)
				{
					force = true;
				}
			}
			else if (code == 69 || code == 77 || code == 89 || code == 91)
			{
				force = true;
			}
			else
			{
				BiffVersion parentVersion = parent.qqc();
				if (parentVersion == BiffVersion.Biff3 || parentVersion == BiffVersion.Biff4 || parentVersion == BiffVersion.Biff5)
				{
					string parentName = parent.qpy();
					if (parentName != null)
					{
						if (parentName == RecordTableEnumerator.b("", 2))
						{
							if (!object.ReferenceEquals(parent.qqb()[0], node))
							{
								// A node that is not the parent's first child takes the parent's
								// result, with the parent tested under force.
								return IsTargetNode(parent, true);
							}
						}
						else if (parentName == RecordTableEnumerator.b("", 2))
						{
							if (object.ReferenceEquals(parent.qqb()[2], node))
							{
								return true;
							}
						}
					}
				}
			}
		}
		if (!force)
		{
			return false;
		}
		BiffVersion version = parent.qqc();
		if (version == BiffVersion.Biff2 || version == BiffVersion.Biff8)
		{
			return true;
		}
		if (version != BiffVersion.Biff3 && version != BiffVersion.Biff4 && version != BiffVersion.Biff5)
		{
			return false;
		}
		string text = parent.qpy();
		if (text == null)
		{
			return false;
		}
		// The name-to-case table is built on the first call and reused by every later call.
		if (ErrorLiteralTable.bazz == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(7);
			table.Add(RecordTableEnumerator.b("", 2), 0);
			table.Add(RecordTableEnumerator.b("", 2), 1);
			table.Add(RecordTableEnumerator.b("", 2), 2);
			table.Add(RecordTableEnumerator.b("", 2), 3);
			table.Add(RecordTableEnumerator.b("", 2), 4);
			table.Add(RecordTableEnumerator.b("", 2), 5);
			table.Add(RecordTableEnumerator.b("", 2), 6);
			ErrorLiteralTable.bazz = table;
		}
		int item;
		if (!ErrorLiteralTable.bazz.TryGetValue(text, out item))
		{
			return false;
		}
		switch (item)
		{
		case 0:
		case 1:
			return true;
		case 2:
			return object.ReferenceEquals(parent.qqb()[0], node) && parent.qpz()[0] == 34;
		case 3:
		case 4:
			return object.ReferenceEquals(parent.qqb()[0], node);
		case 5:
		case 6:
			// Cases 5 and 6 accept the node only at an odd child index, such as 1 or 3.
			for (int i = 0; i < parent.qqb().Count; i++)
			{
				if (object.ReferenceEquals(parent.qqb()[i], node) && i % 2 == 1)
				{
					return true;
				}
			}
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// A null sheet makes the point (0,0). Example: point (5,2) with rows 3..3 and columns 1..4
	/// lies outside the range, but its column fits the single row, so the result is (3,2). A point
	/// outside a range spanning several rows and several columns gives null.
	/// </summary>
	internal static int[] ClipRange(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int[] array = new int[2];
		if (sheet != null)
		{
			array[0] = sheet.toz();
			array[1] = sheet.tpa();
		}
		if (array[0] >= firstRow && array[0] <= lastRow && array[1] >= firstColumn && array[1] <= lastColumn)
		{
			return array;
		}
		if (firstRow == lastRow)
		{
			if (firstColumn == lastColumn)
			{
				array[0] = firstRow;
				array[1] = firstColumn;
				return array;
			}
			if (array[1] < firstColumn || array[1] > lastColumn)
			{
				return null;
			}
			array[0] = firstRow;
			return array;
		}
		if (firstColumn != lastColumn)
		{
			return null;
		}
		if (array[0] < firstRow || array[0] > lastRow)
		{
			return null;
		}
		array[1] = firstColumn;
		return array;
	}

	internal static bool HasNamedRoot(FormulaBuffer node)
	{
		FormulaBuffer current = node;
		// The walk starts at the parent, so the node's own version and name are never tested. The
		// node must not be null.
		while (current.qqa() != null)
		{
			current = current.qqa();
			if (current.qqc() == BiffVersion.Biff3)
			{
				string text = current.qpy();
				if (text != null && text == RecordTableEnumerator.b("", 11))
				{
					return true;
				}
			}
		}
		return false;
	}

	internal static bool MatchesPattern(string text, string pattern)
	{
		bool isPattern = false;
		// Finding either substitution switches to regex matching. Otherwise the strings are
		// compared ignoring case.
		if (pattern.IndexOf(RecordTableEnumerator.b("", 6)) != -1)
		{
			pattern = pattern.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			isPattern = true;
		}
		if (pattern.IndexOf(RecordTableEnumerator.b("", 6)) != -1)
		{
			pattern = pattern.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			isPattern = true;
		}
		if (isPattern)
		{
			return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
		}
		return text.ToUpper() == pattern.ToUpper();
	}
}
