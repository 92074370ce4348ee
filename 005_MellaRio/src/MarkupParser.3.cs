/*
 * Parses a date and time format pattern into an ordered array of segment rules, then renders a
 * value through those segments. ParseString must run first. It strips string symbols and protect
 * marks, then scans the characters. Runs of date letters become DateFormatter text, runs started
 * by '*' or '_' become FormatFraction values, and special codes become dedicated tokens. While
 * scanning it records argument offsets, a break flag, a content flag and a millisecond delay.
 * Format asks the base Matcher for a result and, only while that result is pending, joins every
 * segment's output into Date text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

internal class MarkupParser : Matcher
{
	/// <summary>
	/// Built by ParseString in pattern order; stays null when the pattern yields no section at all.
	/// </summary>
	private Rule[] segments;
	private bool needsBreak;
	private bool hasContent;
	/// <summary>
	/// Argument positions gathered from every FormatFraction, in the order those fractions were
	/// created.
	/// </summary>
	private int[] offsets;
	/// <summary>
	/// Starts at 500 on each parse and can only shrink: one zero after "s." gives 50, two give 5,
	/// three or more give 0.
	/// </summary>
	private int delayMilliseconds;
	/// <summary>
	/// Set only while the delay is positive, to DateTime.MaxValue minus the delay, so that adding
	/// the delay to any time at or before it cannot overflow.
	/// </summary>
	private DateTime deadline;

	internal MarkupParser(FormatContext A_0, String A_1) : base ( A_0,  A_1) 
	{
	}

	internal override int[] GetOffsets()
	{
		return offsets;
	}

	internal override FormatWriter Format(FormatSource A_0, DateTime A_1, double A_2, bool A_3)
	{
		// The delay applies only when the caller passes true, the parsed delay is nonzero and some
		// segment carries content.
		if(A_3 && delayMilliseconds != 0 && HasContent())
		{
			// Times past the deadline are formatted unshifted, because AddMilliseconds would go
			// beyond DateTime.MaxValue.
			if(A_1.CompareTo(deadline) > 0)
			{
				FormatWriter f = base.Format(A_0,A_1,A_2,A_3);
				if(f.GetKind() == OutputKind.Pending)
				{
					// A result that is still pending on this path is given the source's fallback
					// in place of segment text.
					f.Assign(A_0.GetFallback());
				}
				return f;
			}
			A_1 = A_1.AddMilliseconds(delayMilliseconds);
		}
		// The base call always gets false, so the delay is never applied twice.
		FormatWriter fp = base.Format(A_0,A_1,A_2,false);
		if(fp.GetKind() != OutputKind.Pending)
		{
			return fp;
		}
		if(offsets != null)
		{
			fp.Assign(offsets);
		}
		StringBuilder sb = new StringBuilder();
		// Running position passed into and returned from each AppendValue call, so that
		// consecutive numeric segments continue where the last one stopped.
		int iL_0 = 0;
		for(int iIndex = 0;iIndex < segments.Length;iIndex++)
		{
			if(segments[iIndex].GetSegmentKind() == OutputKind.Number)
			{
				FormatFraction fpSection = (FormatFraction)(object)segments[iIndex];
				iL_0 = this.AppendValue(fp,fpSection.Evaluate(A_0,System.TypeCode.Double,0d),sb,iL_0);
			}
			else
			{
				FormatWriter fpTmp = ((Matcher)(object)segments[iIndex]).Format(A_0,A_1,A_2,false);
				sb.Append(fpTmp.GetText());
			}
		}
		fp.Assign(OutputKind.Date,sb.ToString());
		return fp;
	}
	
	/// <summary>
	/// Besides the segments, each call resets and recomputes needsBreak, hasContent and the delay.
	/// bcSection means sbTmp holds date letters, and bcValue means it holds a value run.
	/// </summary>
	protected override void ParseString(char[] chars,int iOffset,int iEnd)
	{
		needsBreak = false;
		hasContent = false;
		delayMilliseconds = 500;
		bool bcSection=false;
		bool bcValue=false;
		ArrayList arySection = new ArrayList(3);
		ArrayList aryValue = new ArrayList(3);
		StringBuilder sbTmp=new StringBuilder(iEnd-iOffset);
		this.FilterStringSymbolAndProtectMark(chars,iOffset,iEnd,sbTmp);
		chars = sbTmp.ToString().ToCharArray();
		sbTmp.Length = 0;
		iOffset = 0;
		iEnd = chars.Length;
		int i = iOffset;
		while(i < iEnd)
		{
			char ch = chars[i];
			switch(ch)
			{
				case '*':
				case '_':
				{
					if(bcSection)
					{
						arySection.Add(sbTmp.ToString());
						sbTmp.Length = 0;
						bcSection = false;
					}
					bcValue = true;
					sbTmp.Append(chars[i]);
					i++;
					// '*' and '_' consume the next character too; these codes at the very end
					// take only the marker.
					if(i < iEnd)
					{
						sbTmp.Append(chars[i]);
						i++;
					}
					break;
				}
				case '.':
				{
					// Only a '.' directly after 's' can start a zero-digit token. For "ss.00" the
					// two zeros make a ListItemToken of width 2 and set the delay to at most 5.
					if(i > 0 && chars[i - 1] == 's')
					{
						i++;
						int iStart = i;
						while(i < iEnd && chars[i] == '0')
						{
							i++;
						}
						if(i > iStart)
						{
							CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new ListItemToken(CharBufferFactory,null,null,i - iStart));
							bcSection = false;
							bcValue = false;
							switch(i - iStart)
							{
								case 1:
									delayMilliseconds = Math.Min(50, delayMilliseconds);
									break;
								case 2:
									delayMilliseconds = Math.Min(5, delayMilliseconds);
									break;
								default:
									delayMilliseconds = 0;
									break;
							}
						}
						else
						{
							sbTmp.Append('.');
						}
					}
					else
					{
						sbTmp.Append('.');
						i++;
					}
					break;
				}
				case 'A':
				case 'a':
				{
					// Needs at least two characters after the letter. "A/P" yields one-letter
					// ColorTagToken texts, "AM/PM" yields two-letter texts, and three or more A's
					// yield a LocalizedDateFormatter whose flag is true from four A's up.
					if(i + 2 < chars.Length)
					{
						char cTmp1 = chars[i + 1];
						if(cTmp1 == '/')
						{
							if(chars[i + 2] == 'p' || chars[i + 2] == 'P')
							{
								CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new ColorTagToken(CharBufferFactory, null, null, new string(chars, i, 1), new string(chars, i + 2, 1)));
								bcSection = false;
								bcValue = false;
								i += 3;
								SetFlag((short)128, true);
								break;
							}
						}
						else if(cTmp1 == 'M' || cTmp1 == 'm')
						{
							if(chars[i + 2] == '/' && i + 4 < chars.Length
								&& (chars[i + 3] == 'p' || chars[i + 3] == 'P')
								&& (chars[i + 4] == 'm' || chars[i + 4] == 'M'))
							{
								CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new ColorTagToken(CharBufferFactory, null, null, new string(chars, i, 2), new string(chars, i + 3, 2)));
								bcSection = false;
								bcValue = false;
								SetFlag((short)128, true);
								i += 5;
								break;
							}
						}
						else if(cTmp1 == 'A' || cTmp1 == 'a')
						{
							int olg = i + 2;
							while(olg < chars.Length && (chars[olg] == 'A' || chars[olg] == 'a'))
							{
								olg++;
							}
							if(olg - i > 2)
							{
								CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new LocalizedDateFormatter(CharBufferFactory, null, null, olg - i > 3));
								bcSection = false;
								bcValue = false;
								i = olg;
								break;
							}
						}
					}
					// Reached when no branch above matched and broke out; the letter is then read
					// as a literal.
					i = ReadLiteral(chars, i, chars.Length, sbTmp);
					break;
				}
				case 'G':
				case 'H':
				case 'd':
				case 'g':
				case 'h':
				case 'm':
				case 's':
				case 'y':
				{
					if(bcValue)
					{
						HandleXlsxSpecialChar(arySection, aryValue, sbTmp);
						bcValue = false;
					}
					bcSection = true;
					sbTmp.Append(chars[i]);
					i++;
					break;
				}
				case 'M':
				{
					int port = i;
					i++;
					while(i < iEnd && chars[i] == 'M')
					{
						i++;
					}
					// Exactly five M's form a LineBreakToken. Any other count is kept as month
					// letters in the date run.
					if(i - port == 5)
					{
						CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new LineBreakToken(CharBufferFactory,null,null));
						bcSection = false;
						bcValue = false;
						break;
					}
					if(bcValue)
					{
						HandleXlsxSpecialChar(arySection, aryValue, sbTmp);
						bcValue = false;
					}
					bcSection = true;
					for(; port < i; port++)
					{
						sbTmp.Append('M');
					}
					break;
				}
				case '[':
				{
					// Holds 0, 1 or 2 for H, M or S after '['. Any other bracket is copied by
					// ReadBracket as a literal.
					int type = -1;
					if(i + 1 < iEnd)
					{
						char cNext = chars[i + 1];
						if(cNext == 'H' || cNext == 'h')
						{
							type = 0;
						}
						else if(cNext == 'M' || cNext == 'm')
						{
							type = 1;
						}
						else if(cNext == 'S' || cNext == 's')
						{
							type = 2;
						}
					}
					if(type <= -1)
					{
						i = CharBufferFactory.ReadBracket(chars, i, iEnd, sbTmp, false);
						break;
					}
					needsBreak = true;
					i += 2;
					int iStrOffset = i;
					while(i < iEnd && chars[i] != ']')
					{
						i++;
					}
					i++;
					// The width counts from the second character after '[' up to and including
					// ']'. For "[hh]" that is 2.
					CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new DurationFormatter(CharBufferFactory, null, null, type, i - iStrOffset));
					bcSection = false;
					bcValue = false;
					break;
				}
				case '\u4E0A':
				{
					// Mirrors the "AM/PM" branch, checking the characters against
					// MarkupConstants.AmText and PmText.
					if(i + 4 < chars.Length
						&& chars[i + 1] == MarkupConstants.AmText[1]
						&& chars[i + 2] == '/'
						&& chars[i + 3] == MarkupConstants.PmText[0]
						&& chars[i + 4] == MarkupConstants.PmText[1])
					{
						CatchSimbol(arySection, aryValue, sbTmp, bcSection, bcValue, new ColorTagToken(CharBufferFactory, null, null, new string(chars, i, 2), new string(chars, i + 3, 2)));
						bcSection = false;
						bcValue = false;
						SetFlag((short)128, true);
						i += 5;
					}
					else
					{
						sbTmp.Append(chars[i]);
						i++;
					}
					break;
				}
				default:
					i = ReadLiteral(chars, i, iEnd, sbTmp);
					break;
			}
		}
		// Flushes whatever run is still pending when the scan ends, just as CatchSimbol does
		// before a token.
		if(bcSection)
		{
			arySection.Add(sbTmp.ToString());
		}
		else if(bcValue)
		{
			HandleXlsxSpecialChar(arySection, aryValue, sbTmp);
		}
		else if(sbTmp.Length > 0)
		{
			// Trailing literal text becomes the suffix of the last section, or the only section
			// when none exists.
			if(arySection.Count > 0)
			{
				((DateFormat)arySection[arySection.Count - 1]).SetSuffix(GetString(sbTmp));
			}
			else
			{
				arySection.Add(sbTmp.ToString());
			}
		}
		if(arySection.Count > 0)
		{
			segments = new Rule[arySection.Count];
			for(int r = 0; r < segments.Length; r++)
			{
				if(arySection[r] is string)
				{
					string strText = (string)arySection[r];
					char[] textChars = strText.ToCharArray();
					// Hour letters in plain text are normalised: to 'h' when an A/P-style token
					// set flag 128 during this parse, and to 'H' otherwise.
					if(HasFlag((short)128))
					{
						if(FormatEvaluator.Replace(textChars, 0, textChars.Length, 'H', 'h'))
						{
							strText = new string(textChars);
						}
					}
					else if(FormatEvaluator.Replace(textChars, 0, textChars.Length, 'h', 'H'))
					{
						strText = new string(textChars);
					}
					segments[r] = new DateFormatter(CharBufferFactory, strText, false);
					hasContent = true;
				}
				else
				{
					segments[r] = (Rule)arySection[r];
					// A token only sets hasContent when no earlier segment set it and the token
					// itself reports content.
					if(!hasContent && segments[r].GetSegmentKind() == OutputKind.Date)
					{
						hasContent = ((Matcher)(object)segments[r]).HasContent();
					}
				}
			}
		}
		if(aryValue.Count > 0)
		{
			offsets = new int[aryValue.Count];
			for(int x = 0; x < offsets.Length; x++)
			{
				offsets[x] = (int)aryValue[x];
			}
		}
		if(delayMilliseconds > 0)
		{
			deadline = DateTime.MaxValue.AddMilliseconds(-delayMilliseconds);
		}
	}

	/// <summary>
	/// Before adding the token, flushes the pending run in one of three ways. Date letters become a
	/// string section, a value run becomes a FormatFraction, and plain literal text becomes the
	/// token's prefix.
	/// </summary>
	private void CatchSimbol(System.Collections.ArrayList arr,System.Collections.ArrayList arr2,StringBuilder sbTmp,bool arrError,bool arrError2,DateFormat fr)
	{
		if(arrError)
		{
			arr.Add(sbTmp.ToString());
			sbTmp.Length = 0;
		}
		else if(arrError2)
		{
			HandleXlsxSpecialChar(arr, arr2, sbTmp);
		}
		else if(sbTmp.Length > 0)
		{
			fr.SetPrefix(GetString(sbTmp));
		}
		arr.Add(fr);
	}

	/// <summary>
	/// Turns the buffer into a FormatFraction, clears the buffer, and appends the fraction's
	/// argument positions to the offset list.
	/// </summary>
	private void HandleXlsxSpecialChar(System.Collections.ArrayList aryA,System.Collections.ArrayList aryB,StringBuilder sb)
	{
		FormatFraction fraction = new FormatFraction(CharBufferFactory,sb.ToString());
		sb.Length = 0;
		aryA.Add(fraction);
		int[] intAry = fraction.ArgumentPositions();
		for(int iIndex = 0;iIndex < intAry.Length;iIndex++)
		{
			int tmp = intAry[iIndex];
			aryB.Add(tmp);
		}
	}

	/// <summary>
	/// Removes double quotes and backslashes and keeps the characters they enclose or escape, then
	/// clears the builder. For `"ab"\c` the result is "abc", and a character right after a
	/// backslash is skipped, so it is kept even if it is a quote.
	/// </summary>
	private String GetString(System.Text.StringBuilder sb)
	{
		char ch;
		for(int iIndex = 0;iIndex < sb.Length;iIndex++)
		{
			ch = sb[iIndex];
			if(ch == '"')
			{
				sb.Remove(iIndex,1);
				while(iIndex < sb.Length)
				{
					if(sb[iIndex] == '"')
					{
						sb.Remove(iIndex,1);
						iIndex--;
						break;
					}
					iIndex++;
				}
			}
			else if(ch == '\\')
			{
				sb.Remove(iIndex,1);
			}
		}
		string strTmp=sb.ToString();
		sb.Length=0;
		return strTmp;
	}

	public override bool GetNeedsBreak()
	{
		return needsBreak;
	}
	
	public override bool HasContent()
	{
		return hasContent;
	}

	public override OutputKind GetOutputKind()
	{
		return OutputKind.Date;
	}

	public override void ApplyOptions(FormatOptions A_0)
	{
		// Passes the same options to every segment, in pattern order.
		foreach(Rule A_1 in segments)
		{
			A_1.Configure(A_0);
		}
	}
}
