/*
 * Decides whether a formula node sits where a reference is expected, using the node's first token
 * byte and its parent's kind and function name, and may recurse toward the root. ClampRange picks
 * one cell of a rectangle from an evaluation context's row and column. IsRootChain searches a
 * node's ancestors for one function name. MatchWildcard compares text against a pattern by regex
 * or by plain equality. The only shared state is a static name-to-kind table, built on the first
 * lookup.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class ParseTreeSearch
{
	internal static bool FindMatchingNode(FormulaNode node, bool referenceExpected)
	{
		// A null node or one with no parent counts as a match.
		if (node == null || node.ᜅ() == null)
		{
			return true;
		}
		FormulaNode parent = node.ᜅ();
		if (!referenceExpected)
		{
			byte token = node.ᜁ()[0];
			bool checkParent = false;
			// Token bytes 69, 77, 89 and 91, or 24 with a second byte of 7, mark a reference as
			// expected. Other values above or below 69 defer to the parent check, except 24 with
			// any other second byte.
			if (token > 69)
			{
				if (token == 77 || token == 89 || token == 91)
				{
					referenceExpected = true;
				}
				else
				{
					checkParent = true;
				}
			}
			else if (token == 24)
			{
				if (node.ᜁ()[1] == 7)
				{
					referenceExpected = true;
				}
			}
			else if (token == 69)
			{
				referenceExpected = true;
			}
			else
			{
				checkParent = true;
			}
			if (checkParent)
			{
				sprᫀ parentKind = parent.ᜄ();
				if (parentKind == sprᫀ.ᜃ || parentKind == sprᫀ.ᜄ || parentKind == sprᫀ.ᜅ)
				{
					string name = parent.ᜀ();
					if (name != null)
					{
						if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
						{
							if (parent.ᜃ()[0] != node)
							{
								// Re-evaluates from the parent with a reference expected whenever
								// this node is not the parent's first argument.
								return FindMatchingNode(parent, true);
							}
						}
						else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
						{
							if (parent.ᜃ()[2] == node)
							{
								return true;
							}
						}
					}
				}
			}
		}
		if (!referenceExpected)
		{
			return false;
		}
		switch (parent.ᜄ())
		{
		case sprᫀ.ᜂ:
		case sprᫀ.ᜆ:
			return true;
		case sprᫀ.ᜃ:
		case sprᫀ.ᜄ:
		case sprᫀ.ᜅ:
		{
			string functionName = parent.ᜀ();
			if (functionName == null)
			{
				return false;
			}
			// The seven names map to kinds 0 through 6. The table is reused by later calls.
			if (sprὍ.ᢔ == null)
			{
				Dictionary<string, int> t = new Dictionary<string, int>(7);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 0);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 1);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 2);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 3);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 4);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 5);
				t.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 6);
				sprὍ.ᢔ = t;
			}
			int functionKind;
			if (!sprὍ.ᢔ.TryGetValue(functionName, out functionKind))
			{
				return false;
			}
			switch (functionKind)
			{
			case 0:
			case 1:
				return true;
			case 2:
				return parent.ᜃ()[0] == node && parent.ᜁ()[0] == 34;
			case 3:
			case 4:
				return parent.ᜃ()[0] == node;
			case 5:
			case 6:
				// Only odd argument positions qualify. For example, the node at index 3 gives
				// true, but at index 2 it gives false.
				for (int index = 0; index < parent.ᜃ().Count; index++)
				{
					if (parent.ᜃ()[index] == node && index % 2 == 1)
					{
						return true;
					}
				}
				return false;
			default:
				return false;
			}
		}
		default:
			return false;
		}
	}

	internal static int[] ClampRange(EvaluationContext context, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// The position stays (0, 0) when no context is given.
		int[] position = new int[2];
		if (context != null)
		{
			position[0] = context.kdy();
			position[1] = context.ᜧ();
		}
		// A context cell inside the rectangle is returned unchanged.
		if (position[0] >= firstRow && position[0] <= lastRow && position[1] >= firstColumn && position[1] <= lastColumn)
		{
			return position;
		}
		if (firstRow == lastRow)
		{
			if (firstColumn == lastColumn)
			{
				position[0] = firstRow;
				position[1] = firstColumn;
				return position;
			}
			// For one row spanning columns 2 to 5, context (7, 4) becomes (3, 4) when the row is
			// 3. A column outside 2 to 5 gives null.
			if (position[1] < firstColumn || position[1] > lastColumn)
			{
				return null;
			}
			position[0] = firstRow;
			return position;
		}
		// A rectangle with several rows and several columns has no single cell to snap to.
		if (firstColumn != lastColumn)
		{
			return null;
		}
		if (position[0] < firstRow || position[0] > lastRow)
		{
			return null;
		}
		position[1] = firstColumn;
		return position;
	}

	internal static bool IsRootChain(FormulaNode node)
	{
		// The check starts at the parent, so the node itself is never tested.
		while (node.ᜅ() != null)
		{
			node = node.ᜅ();
			string name;
			if (node.ᜄ() == sprᫀ.ᜃ && (name = node.ᜀ()) != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				return true;
			}
		}
		return false;
	}

	internal static bool MatchWildcard(string text, string pattern)
	{
		bool isRegex = false;
		// Each substitution that occurs rewrites the pattern and switches matching to a
		// case-insensitive regex.
		if (pattern.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) != -1)
		{
			pattern = pattern.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			isRegex = true;
		}
		if (pattern.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) != -1)
		{
			pattern = pattern.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			isRegex = true;
		}
		if (isRegex)
		{
			return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase);
		}
		// Without a substitution, the whole strings are compared after upper-casing both.
		return text.ToUpper() == pattern.ToUpper();
	}
}
