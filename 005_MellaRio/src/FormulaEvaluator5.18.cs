/*
 * Checks and rewrites formula text for the evaluator. It tests whether a string looks like a cell
 * or range address, parses dates against a lower bound and compares doubles within a tolerance. It
 * also rewrites quoted text, marker strings and parenthesised groups. ParseSheetReferences works
 * through each closing parenthesis: named calls go through ExpandNamedTokens, unknown names raise
 * referenceFound and throw, and plain groups are braced until the end. ReplaceInBoth and
 * ReplaceMarkers edit two strings in step, so positions found in the first string must also be
 * valid in the second.
 */
using System;
using MellaRio.Calculation;

internal partial class FormulaEvaluator5 : IDisposable
{
	private bool IsValidRangeAddress(string A_0)
	{
		bool b = false;
		bool c = false;
		// Sheet references are normalised and the leading token is stripped, so only the address
		// part is scanned.
		this.NormalizeSheetRefs(ref A_0);
		string d = this.ExtractLeadingToken(A_0);
		if (!string.IsNullOrEmpty(d))
		{
			A_0 = A_0.Replace(d, "");
		}
		// Different first and last colon positions mean two or more colons, which is rejected.
		if (A_0.IndexOf(':') != A_0.LastIndexOf(':'))
		{
			return false;
		}
		// On each side of the colon, letters must come before digits. For example, "A1:B2" passes,
		// while "1A" fails at its first digit and "AB1C" fails at the C. The colon resets both
		// flags.
		for (int f = 0; f < A_0.Length; f++)
		{
			char g = A_0[f];
			if (Char.IsLetter(g))
			{
				if (c)
				{
					return false;
				}
				b = true;
			}
			if (Char.IsDigit(g))
			{
				if (!b)
				{
					return false;
				}
				c = true;
			}
			if (g == Convert.ToChar(":"))
			{
				b = false;
				c = false;
			}
		}
		return b && c;
	}

	private bool TryParseDate(object A_0, out DateTime A_1)
	{
		if (DateTime.TryParse(A_0.ToString(), out A_1))
		{
			// A parsed date counts only if it is not earlier than aidw.
			return A_1 >= aidw;
		}
		return false;
	}

	private void ReplaceInBoth(ref string A_0, ref string A_1, string A_2, char A_3, bool A_4)
	{
		int d;
		if (A_4)
		{
			// With A_4 set, matches are found by FindWildcardIndex instead of a plain IndexOf.
			d = this.FindWildcardIndex(ref A_0, A_2, 0);
		}
		else
		{
			d = A_0.IndexOf(A_2);
		}
		int e = A_2.Length;
		while (d > -1)
		{
			// The index found in A_0 is also applied to A_1. Each match of length e becomes the
			// single character A_3, so "a<>b" with "<>" and '!' gives "a!b". The search then
			// resumes at d.
			A_0 = A_0.Substring(0, d) + A_3 + A_0.Substring(d + e);
			A_1 = A_1.Substring(0, d) + A_3 + A_1.Substring(d + e);
			if (A_4)
			{
				d = this.FindWildcardIndex(ref A_0, A_2, d);
			}
			else
			{
				d = A_0.IndexOf(A_2, d);
			}
		}
	}

	private bool AreApproximatelyEqual(double A_0, double A_1)
	{
		return Math.Abs(A_0 - A_1) < aicu;
	}

	private bool IsCellRangeReference(string A_0)
	{
		bool a = false;
		bool d = false;
		int b = A_0.IndexOf(':');
		// The colon needs at least two characters before it and two after it. For example, "A1:B2"
		// has its colon at index 2 of length 5.
		if (b <= 1 || b >= A_0.Length - 2)
		{
			return a;
		}
		// The left part is scanned backwards: digits, then letters, then an optional '&', then
		// either the start of the string or a '!' sheet prefix.
		int c = b - 1;
		if (!Char.IsDigit(A_0[c]))
		{
			return a;
		}
		c--;
		while (c > 0 && Char.IsDigit(A_0[c]))
		{
			c--;
		}
		if (!Char.IsLetter(A_0[c]))
		{
			return a;
		}
		c--;
		while (c >= 0 && Char.IsLetter(A_0[c]))
		{
			c--;
		}
		if (c > -1 && A_0[c] == Convert.ToChar("&"))
		{
			c--;
		}
		if (c < 0)
		{
			d = true;
		}
		else if (A_0[c] == '!')
		{
			c--;
			if (c > 0 && A_0[c] == aidp)
			{
				d = A_0.Substring(0, c - 1).LastIndexOf(aidp) == 0;
			}
			else if (c > 0 && Char.IsDigit(A_0[c]))
			{
				d = A_0.Substring(0, c).LastIndexOf('!') == 0;
			}
		}
		if (!d)
		{
			return a;
		}
		// The right part is scanned forwards: an optional aidp-quoted sheet, an optional '&',
		// letters, then digits that must run to the end. For "A1:B2", the scan ends at index 5,
		// which equals the length, so the result is true.
		c = b + 1;
		if (c < A_0.Length - 6 && A_0[c] == aidp)
		{
			c = A_0.IndexOf('!', c + 1);
			if (c < A_0.Length - 2)
			{
				c++;
			}
		}
		if (c < A_0.Length - 2 && A_0[c] == Convert.ToChar("&"))
		{
			c++;
		}
		if (!Char.IsLetter(A_0[c]))
		{
			return a;
		}
		c++;
		while (c < A_0.Length - 1 && Char.IsLetter(A_0[c]))
		{
			c++;
		}
		if (!Char.IsDigit(A_0[c]))
		{
			return a;
		}
		c++;
		while (c < A_0.Length && Char.IsDigit(A_0[c]))
		{
			c++;
		}
		a = c == A_0.Length;
		return a;
	}

	public bool IsMarkerBalanced(string A_0)
	{
		// The scan starts just after the first QuoteText. A missing QuoteText gives false.
		int a = A_0.IndexOf(QuoteText) + 1;
		bool b = true;
		if (a <= 0)
		{
			return false;
		}
		for (; a < A_0.Length; a++)
		{
			// Each QuoteText[0] toggles b. The result is true at the first aijc() character seen
			// while b is true.
			if (A_0[a] == aijc() && b)
			{
				return true;
			}
			if (A_0[a] == QuoteText[0])
			{
				b = !b;
			}
		}
		return false;
	}

	private void ReplaceMarkers(ref string A_0, ref string A_1)
	{
		// Marker positions are found in A_0 but used to cut both strings, so A_1 must share A_0's
		// layout.
		int c = A_0.IndexOf(aijl()[separatorMarkerIndex]);
		int d = A_0.IndexOf(aijl()[aigg]);
		if (c > -1)
		{
			if (d > -1)
			{
				int e = aijl()[aigh].Length;
				int f = c - e;
				int g = c + aijl()[separatorMarkerIndex].Length;
				int h = d - g;
				int i = d + aijl()[aigg].Length;
				int j = A_1.Length - i;
				// Three segments are wrapped in parentheses and joined by aijc(). The first
				// segment skips the length of the aigh prefix.
				A_1 = string.Format("({0}){1} ({2}){1} ({3})", A_1.Substring(e, f), A_1.Substring(g, h), A_1.Substring(i, j), aijc());
				A_0 = string.Format("({0}){1} ({2}){1} ({3})", A_0.Substring(e, f), A_0.Substring(g, h), A_0.Substring(i, j), aijc());
				return;
			}
			int k = 0;
			int l = c;
			int m = c + aijl()[separatorMarkerIndex].Length;
			int n = A_1.Length - m;
			A_1 = string.Format("({0}){1} ({2})", A_1.Substring(k, l), A_1.Substring(m, n), aijc());
			A_0 = string.Format("({0}){1} ({2})", A_0.Substring(k, l), A_0.Substring(m, n), aijc());
		}
	}

	private void ReplaceColonSeparators(ref string A_0)
	{
		bool b = false;
		for (int d = 0; d < A_0.Length; d++)
		{
			// b tracks whether the scan is inside QuoteText-delimited text. A colon seen there
			// causes a Replace of ':' with aifl across the string.
			if (A_0[d] == QuoteText[0])
			{
				b = !b;
			}
			else if (A_0[d] == ':' && b)
			{
				A_0 = A_0.Replace(':', aifl);
			}
		}
	}

	private void ParseSheetReferences(ref string A_0)
	{
		int a = A_0.IndexOf(')');
		// Text with no parentheses is expanded once as a whole.
		if (a == -1)
		{
			this.ExpandNamedTokens(ref A_0);
		}
		while (a > -1)
		{
			int b = 0;
			int c;
			int d;
			int e;
			// a is the first ')' in the string, so the nearest '(' to its left is its match.
			for (c = a - 1; c > -1; c--)
			{
				if (A_0[c] == '(')
				{
					if (b == 0)
					{
						break;
					}
				}
				else if (A_0[c] == ')')
				{
					b++;
				}
			}
			if (c == -1)
			{
				throw new ArgumentException(aiek[errorIndex]);
			}
			// The walk goes left over letters, digits and operatorChars to find the name before
			// '('. e is the length of that name.
			for (d = c - 1; d > -1; d--)
			{
				if (Char.IsLetterOrDigit(A_0[d]))
				{
					continue;
				}
				if (operatorChars.IndexOf(A_0[d]) > -1)
				{
					continue;
				}
				break;
			}
			e = c - d - 1;
			if (e > 0 && aiji()[A_0.Substring(d + 1, e)] != null)
			{
				string q = A_0.Substring(c, (a - c) + 1);
				this.ExpandNamedTokens(ref q);
				// The arguments of a known name are expanded. Its parentheses become closeChar and
				// ListSeparator, so this ')' is not found again.
				A_0 = A_0.Substring(0, d + 1) + 'q' + A_0.Substring(d + 1, e) + q.Replace('(', closeChar).Replace(')', ListSeparator) + A_0.Substring(a + 1);
			}
			else if (e > 0)
			{
				if (referenceFound != null)
				{
					WorkbookContext g = GetThreadContext(aier);
					IFormulaEngine j = aier;
					string h = this.ExtractLeadingToken(CurrentKey);
					string i = CurrentKey;
					if (h.Length > 0)
					{
						j = g.airc[h] as IFormulaEngine;
						i = i.Substring(i.LastIndexOf('!') + 1);
					}
					// The key whose engine equals j is prefixed to i, so the handler receives a
					// sheet-qualified key.
					foreach (string k in g.aira.Keys)
					{
						if (g.aira[k].Equals(j))
						{
							i = k + "!" + i;
							break;
						}
					}
					RenameEventArgs l = new RenameEventArgs();
					l.airh(A_0.Substring(d + 1, e));
					l.airi(i);
					referenceFound(this, l);
				}
				throw new ArgumentException(aiek[messageArgumentIndex] + "исходная формула" + A_0.Substring(d + 1, e));
			}
			else
			{
				string f = "";
				if (c > 0)
				{
					f = A_0.Substring(0, c);
				}
				// A group with no name is braced, so the next search for ')' moves on. The braces
				// are turned back into parentheses at the end.
				f = f + '{' + A_0.Substring(c + 1, (a - c) - 1) + '}';
				if (a < A_0.Length)
				{
					f += A_0.Substring(a + 1);
				}
				this.ExpandNamedTokens(ref f);
				A_0 = f;
			}
			a = A_0.IndexOf(')');
		}
		A_0 = A_0.Replace('{', '(').Replace('}', ')');
	}
}
