/*
 * Static checks on trees of DecodeState nodes, where rad() gives the node whose rae() list holds
 * the current node, plus helpers that fit a cell position into an area and match text against a
 * pattern. IsMatchingRecord sorts a node by its rag() bytes and may recurse one level up. It then
 * judges the node by the rad() node's kind and name and by the node's own slot in that rae() list,
 * using a shared name table built once.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.Generic;


/// <summary>
/// 公式节点的静态检查方法
/// </summary>
internal class FormulaChecker
{
  /// <summary>
  /// Maps seven names from RecordTableEnumerator.b to groups 0 to 6 for the switch in
  /// IsMatchingRecord; stays null until a forced check first reaches it.
  /// </summary>
  private static Dictionary<string, int> functionGroups;

  #region 构造函数

  public FormulaChecker()
  {
  }
  #endregion

  #region 静态

	/// <summary>
	/// 判断节点与其父节点是否匹配
	/// </summary>
	/// <param name="node">节点对象</param>
	/// <param name="force">是否直接检查父节点</param>
	internal static bool IsMatchingRecord(DecodeState node, bool force) 
	{
		// A node with no rad() node counts as matching.
		if (node == null || node.rad() == null)
		{
			return true;
		}

		if (!force)
		{
			// Codes 77, 89, 91 and 69, and 24 followed by 7, go straight to the rad() check. Other
			// codes first test the rad() node's name. Code 24 with any other second byte ends in
			// false.
			byte code = node.rag()[0];
			bool checkParent = false;
			if (code > 69)
			{
				if (code == 77 || code == 89 || code == 91)
				{
					force = true;
				}
				else
				{
					checkParent = true;
				}
			}
			else if (code == 24)
			{
				if (node.rag()[1] == 7)
				{
					force = true;
				}
			}
			else if (code == 69)
			{
				force = true;
			}
			else
			{
				checkParent = true;
			}

			if (checkParent)
			{
				OperandKind kind = node.rad().rah();
				if (kind == (OperandKind)3 || kind == (OperandKind)4 || kind == (OperandKind)5)
				{
					string name = node.rad().raf();
					if (name != null)
					{
						if (name == "")
						{
							if (!object.ReferenceEquals(node.rad().rae()[0], node))
							{
								// When the node is not first in the rad() node's rae() list, the
								// verdict is the rad() node's own, checked with force.
								return IsMatchingRecord(node.rad(), true);
							}
						}
						else if (name == "")
						{
							if (object.ReferenceEquals(node.rad().rae()[2], node))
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

		// Kinds 2 and 6 accept; kinds other than 3, 4 and 5 reject.
		OperandKind parentKind = node.rad().rah();
		if (parentKind == (OperandKind)2 || parentKind == (OperandKind)6)
		{
			return true;
		}
		if (parentKind != (OperandKind)3 && parentKind != (OperandKind)4 && parentKind != (OperandKind)5)
		{
			return false;
		}

		string functionName = node.rad().raf();
		if (functionName == null)
		{
			return false;
		}

		if (functionGroups == null)
		{
			Dictionary<string, int> groups = new Dictionary<string, int>(7);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 0);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 1);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 2);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 3);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 4);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 5);
			groups.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 6);
			functionGroups = groups;
		}

		int group;
		if (!functionGroups.TryGetValue(functionName, out group))
		{
			return false;
		}

		// Groups 0 and 1 accept any slot. Group 2 needs the first slot and a rad() node whose
		// first rag() byte is 34. Groups 3 and 4 need the first slot. Groups 5 and 6 need an odd
		// index, so index 1 or 3 passes and 0 or 2 fails.
		switch (group)
		{
		case 0:
		case 1:
			return true;
		case 2:
			return object.ReferenceEquals(node.rad().rae()[0], node) && node.rad().rag()[0] == 34;
		case 3:
		case 4:
			return object.ReferenceEquals(node.rad().rae()[0], node);
		case 5:
		case 6:
			for (int index = 0; index < node.rad().rae().Count; index++)
			{
				if (object.ReferenceEquals(node.rad().rae()[index], node) && index % 2 == 1)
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
	/// 将单元格位置限制在指定区域内
	/// </summary>
	/// <param name="cell">单元格对象</param>
	/// <param name="firstRow">区域的起始行</param>
	/// <param name="firstColumn">区域的起始列</param>
	/// <param name="lastRow">区域的结束行</param>
	/// <param name="lastColumn">区域的结束列</param>
	/// <returns>行列位置，无法对应时返回null</returns>
	internal static int[] ClampToBounds(Cell5 cell, int firstRow, int firstColumn, int lastRow, int lastColumn) 
	{
		// A null cell is treated as row 0, column 0.
		int[] position = new int[2];
		if (cell != null)
		{
			position[0] = cell.RowIndex();
			position[1] = cell.ColumnIndex();
		}

		if (position[0] >= firstRow && position[0] <= lastRow && position[1] >= firstColumn && position[1] <= lastColumn)
		{
			return position;
		}

		// An outside position moves only along a one-row or one-column area, and a one-cell area
		// yields its own cell. For example, row 5 with columns 2 to 8 turns cell (10, 4) into (5,
		// 4) but gives null for (10, 9).
		if (firstRow == lastRow)
		{
			if (firstColumn == lastColumn)
			{
				position[0] = firstRow;
				position[1] = firstColumn;
				return position;
			}
			if (position[1] < firstColumn || position[1] > lastColumn)
			{
				return null;
			}
			position[0] = firstRow;
			return position;
		}

		if (firstColumn != lastColumn || position[0] < firstRow || position[0] > lastRow)
		{
			return null;
		}
		position[1] = firstColumn;
		return position;
	}

	/// <summary>
	/// 判断父节点链中是否有指定名称的函数节点
	/// </summary>
	/// <param name="node">节点对象</param>
	internal static bool IsNamedReference(DecodeState node) 
	{
		// The search starts at the node's rad() node, so the starting node is never tested.
		while (node.rad() != null)
		{
			node = node.rad();
			if (node.rah() == (OperandKind)3 && node.raf() == "")
			{
				return true;
			}
		}
		return false;
	}

  internal static bool MatchesPattern(string text, string pattern)
  {
    bool isIgnoreStringCase = false;
    // Each * or ? is escaped so it matches literally. The pattern is then searched anywhere in
    // text, ignoring case: "a*" becomes "a\*" and matches "xA*y".
    if (pattern.IndexOf("*") != -1)
    {
      pattern = pattern.Replace("*", "\\" + "*");
      isIgnoreStringCase = true;
    }

    if (pattern.IndexOf("?") != -1)
    {
      pattern = pattern.Replace("?", "\\" + "?");
      isIgnoreStringCase = true;
    }

    if (isIgnoreStringCase)
      return System.Text.RegularExpressions.Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
    
    // With no * or ?, the whole strings must be equal after upper-casing.
    return text.ToUpper() == pattern.ToUpper();
  }

  #endregion
}
