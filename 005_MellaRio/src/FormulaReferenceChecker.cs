/*
 * Answers questions about formula parse trees and cell positions during reference evaluation.
 * IsSelfOperandOfParent reads a node's first token byte, then its parent's kind, function name and
 * child position, to decide whether the node is an operand of its parent. It looks up argument
 * positions in a name-to-mode table kept in FunctionRegistry.ArgumentModes. ClipToBounds projects
 * the evaluating cell onto a one-row or one-column range, and MatchesWildcardPattern compares
 * strings with * and ? wildcards, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaReferenceChecker
{
	public FormulaReferenceChecker()
	{
	}

	internal static bool IsSelfOperandOfParent(FormulaNode node, bool flag)
	{
		bool result = false;
		// A missing node or a root node counts as an operand, so the result is true.
		if (node == null || node.Parent() == null)
		{
			return true;
		}
		FormulaNode parent = node.Parent();
		// When flag is false, the first token byte decides: some codes set flag directly, and the
		// rest defer to the parent function's name and child index.
		if (!flag)
		{
			byte tokenCode = node.GetTokenData()[0];
			bool checkParentFunction = false;
			if (tokenCode > 69)
			{
				if (tokenCode == 77 || tokenCode == 89 || tokenCode == 91)
				{
					flag = true;
				}
				else
				{
					checkParentFunction = true;
				}
			}
			else if (tokenCode == 24)
			{
				if (node.GetTokenData()[1] == 7)
				{
					flag = true;
				}
			}
			else if (tokenCode == 69)
			{
				flag = true;
			}
			else
			{
				checkParentFunction = true;
			}
			if (checkParentFunction)
			{
				FormulaNodeKind kind = parent.GetKind();
				if (kind == FormulaNodeKind.Function || kind == FormulaNodeKind.FunctionVar || kind == FormulaNodeKind.MacroFunction)
				{
					string name = parent.GetFunctionName();
					if (name != null)
					{
						if (name == RecordTableEnumerator.b("", 16))
						{
							if (parent.GetChildren()[0] != node)
							{
								// Recurses with flag true, so the parent is tested against its own
								// parent.
								return IsSelfOperandOfParent(parent, true);
							}
						}
						else if (name == RecordTableEnumerator.b("", 16))
						{
							if (parent.GetChildren()[2] == node)
							{
								return true;
							}
						}
					}
				}
			}
		}
		if (!flag)
		{
			return result;
		}
		switch (parent.GetKind())
		{
		case FormulaNodeKind.Reference:
		case FormulaNodeKind.NameReference:
			return true;
		case FormulaNodeKind.Function:
		case FormulaNodeKind.FunctionVar:
		case FormulaNodeKind.MacroFunction:
			break;
		default:
			return result;
		}
		string text = parent.GetFunctionName();
		if (text == null)
		{
			return result;
		}
		// The table is built on the first call and kept in a static field, so later calls reuse
		// it.
		if (FunctionRegistry.ArgumentModes == null)
		{
			Dictionary<string, int> modes = new Dictionary<string, int>(7);
			modes.Add(RecordTableEnumerator.b("", 16), 0);
			modes.Add(RecordTableEnumerator.b("", 16), 1);
			modes.Add(RecordTableEnumerator.b("", 16), 2);
			modes.Add(RecordTableEnumerator.b("", 16), 3);
			modes.Add(RecordTableEnumerator.b("", 16), 4);
			modes.Add(RecordTableEnumerator.b("", 16), 5);
			modes.Add(RecordTableEnumerator.b("", 16), 6);
			FunctionRegistry.ArgumentModes = modes;
		}
		int num;
		if (!FunctionRegistry.ArgumentModes.TryGetValue(text, out num))
		{
			return result;
		}
		// Modes 0 and 1 accept any child. Mode 2 needs the first child and a parent token byte of
		// 34. Modes 3 and 4 need the first child. Modes 5 and 6 accept odd-indexed children, such
		// as index 1 or 3.
		switch (num)
		{
		case 0:
		case 1:
			return true;
		case 2:
			return parent.GetChildren()[0] == node && parent.GetTokenData()[0] == 34;
		case 3:
		case 4:
			return parent.GetChildren()[0] == node;
		case 5:
		case 6:
			for (int j = 0; j < parent.GetChildren().Count; j++)
			{
				if (parent.GetChildren()[j] == node && j % 2 == 1)
				{
					return true;
				}
			}
			return result;
		default:
			return result;
		}
	}

	/// <summary>
	/// Returns {row, column}, starting from the context cell, or (0,0) when there is no context. A
	/// cell inside the range is returned as is. A one-row range keeps the cell's column, and a
	/// one-column range keeps its row. Anything else gives null. For example, rows 5–5, columns 2–8
	/// and context (10,4) give (5,4).
	/// </summary>
	internal static int[] ClipToBounds(EvaluationContext context, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int[] array = new int[2];
		if (context != null)
		{
			array[0] = context.GetRow();
			array[1] = context.GetColumn();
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

	/// <summary>
	/// Climbs from the node's parent to the root and returns true at the first Function ancestor
	/// named SUM.
	/// </summary>
	internal static bool IsChainedNamedReference(FormulaNode node)
	{
		while (node.Parent() != null)
		{
			node = node.Parent();
			if (node.GetKind() == FormulaNodeKind.Function)
			{
				string text = node.GetFunctionName();
				if (text != null && text == "SUM")
				{
					return true;
				}
			}
		}
		return false;
	}

	internal static bool MatchesWildcardPattern(string stringA, string stringB)
	{
		bool flag = false;
		bool result;
		// Each * becomes .* and each ? becomes .?, so the pattern runs as an unanchored regex. For
		// example, "b*" matches "abc".
		if (stringB.IndexOf('*') != -1)
		{
			stringB = stringB.Replace("*", ".*");
			flag = true;
		}
		if (stringB.IndexOf('?') != -1)
		{
			stringB = stringB.Replace("?", ".?");
			flag = true;
		}
		if (flag)
		{
			result = Regex.IsMatch(stringA, stringB, RegexOptions.IgnoreCase);
		}
		else
		{
			// Without wildcards, the strings are compared for equality after upper-casing both.
			result = (stringA.ToUpper() == stringB.ToUpper());
		}
		return result;
	}
}
