using System;
using System.Text;
using System.Drawing;
using System.Collections;

/// <summary>
/// A text template made of literal parts, value placeholders ('@')
/// and padding marks ('_' and '*').
/// </summary>
internal class ExpressionTemplate : ValueFormatter
{
	/// <summary>
	/// Parts between value placeholders; n placeholders give n+1 entries, and an entry is null
	/// where the part is empty.
	/// </summary>
	private char[][] chunks;
	private int totalLength;
	/// <summary>
	/// For each padding mark, the index of the part it follows and its offset inside that part, in
	/// the order the marks appear.
	/// </summary>
	private int[] markChunks;
	private int[] markOffsets;
	/// <summary>
	/// One code per padding mark, built from the mark kind, its offset and the character after it.
	/// </summary>
	private int[] positions;
	private int writePosition;
	private int markIndex;

	/// <summary>
	/// Creates a new template from the specified text.
	/// </summary>
	/// <param name="formatContext">context the template belongs to</param>
	/// <param name="text">text of the template</param>
	internal ExpressionTemplate(FormatContext2 formatContext, string text)
		: base(formatContext, text)
	{
	}

	/// <summary>
	/// Returns the values recorded for the padding marks ('_' and '*') of the template,
	/// or null if the template has none.
	/// </summary>
	/// <returns>Values of the padding marks</returns>
	internal override int[] Positions()
	{
		return positions;
	}
	
	
	/// <summary>
	/// Returns the number of literal characters in all parts of the template.
	/// </summary>
	/// <returns>Number of literal characters</returns> 
	internal int GetTotalLength() {return(totalLength);}


	/// <summary>
	/// Returns whether the template consists of a single part, i.e. holds no value placeholder.
	/// </summary>
	/// <returns>True, if the template has no value placeholder</returns>
	internal bool IsSingleChunk() {return(chunks.Length<2);}


	/// <summary>
	/// Splits a string into components.
	/// </summary>
	protected override void ParseTemplate(char[] chars, int pos, int end)
	{
		ArrayList partList = new ArrayList(3);
		ArrayList markChunkList = null;
		ArrayList markOffsetList = null;
		ArrayList markCodeList = null;

		object	oArg;

		StringBuilder	sb = new StringBuilder(end-pos);
				
		while (pos < end)
		{
			switch (chars[pos])
			{				
				// A trailing backslash with nothing after it is dropped.
				case '\\':	pos++; if (pos < end) {sb.Append(chars[pos]); pos++;} break;
				// Bracketed sections are skipped by the context and add no literal text.
				case '[':	pos = context.adjp(chars, pos, end, null, true); break;
				
				case '"':	
					pos++; 
					while((pos < end) && (chars[pos] != '"')) {sb.Append(chars[pos]); pos++;}
					// An unclosed quote takes the rest of the template as literal text.
					if (pos < end) {pos++;}
					break;
				case '@':
					// The part before the placeholder is closed here, so the part count always
					// stays one more than the placeholder count.
					if (sb.Length > 0) {partList.Add(sb.ToString()); sb.Length = 0;}
					else {partList.Add(null);}
					pos++;
					break;
				case '*':
				case '_':
					// A mark consumes the following character as its fill; a mark at the very end
					// has none and is dropped.
					if( (pos+1) < end)		
					{
						if (markChunkList == null)
						{
							markChunkList = new ArrayList(3);
							markOffsetList = new ArrayList(3);
							markCodeList = new ArrayList(3);
						}
						// The part count at this point is the index of the part the mark falls in.
						markChunkList.Add(partList.Count);
						markOffsetList.Add(sb.Length);
						markCodeList.Add(FormatResult3.adiz((chars[pos]=='*'),sb.Length,chars[pos+1]));
						pos += 2;
					}
					else
						pos++;
					break;
				default:	
					sb.Append (chars[pos]); 
					pos++;
					break;
			}
		}
		
		// The final part is always added, even when empty, so a template without '@' yields
		// exactly one part.
		if (sb.Length > 0) {partList.Add(sb.ToString());}
		else {partList.Add(null);}
		
		chunks = new char[partList.Count][];
		totalLength = 0;
		for (int i=0; i < chunks.Length; i++)
		{
			oArg  = partList[i];
			if (oArg != null)
			{
				chunks[i] = ((string) oArg).ToCharArray();
				totalLength += chunks[i].Length;
			}
		}

		if ( markCodeList != null )
		{
			positions = new int[markCodeList.Count];
			markChunks = new int[positions.Length];
			markOffsets = new int[positions.Length];
			
			for (int i=0; i < positions.Length; i++)
			{
				markChunks[i] = (int) markChunkList[i];
				markOffsets[i] = (int) markOffsetList[i];
				positions[i] = (int) markCodeList[i];			
			}
		}
	}

	/// <summary>
	/// Returns the result of the expression that represents this string.
	/// </summary>
	/// <param name="options">The used expression eval context</param>
	/// <param name="typeCode">Typecode of the desired result</param>
	/// <param name="value">Value of desired type</param>
	/// <returns>the result of the expression that represents this string</returns>
	public override FormatResult3 FormatValue(FormatOptions options, TypeCode typeCode, object value)
	{
		return (FormatValueCore(options,typeCode,value,false));
	}


	/// <summary>
	/// Returns the result of the expression that represents this string.
	/// </summary>
	/// <param name="options">The used expression eval context</param>
	/// <param name="typeCode">Typecode of the desired result</param>
	/// <param name="value">Value of desired type</param>
	/// <param name="asText">True, if the value is shown by the literal parts only</param>
	/// <returns>the result of the expression that represents this string</returns>
	internal FormatResult3 FormatValueCore(FormatOptions options, TypeCode typeCode, object value, bool asText)
	{
		FormatResult3		cev = base.__n5feceb66ffc86f38d952786c(options, typeCode,value);

		if (cev.adjb() != NodeKind2.Unformatted)
		{
			return(cev);
		}

		switch(typeCode)
		{
			case TypeCode.Double	: FormatNumber(options, (double)value, cev, asText); break;
			case TypeCode.DateTime	: FormatText(options, __n5feceb66ffc86f38d952786c((System.DateTime)value), cev, asText); break;
			case TypeCode.Boolean	: FormatText(options, ((bool)(value)).ToString().ToUpper(),cev,asText); break;
			case TypeCode.Int32		: FormatNumber(options, (int)value, cev, asText); break;
			default					: FormatText(options, value.ToString(),cev,asText); break;
		}

		return(cev);
	}

	
	/// <summary>
	/// Sets the result for a number value.
	/// </summary>
	private void FormatNumber(FormatOptions options, double value, FormatResult3 result, bool asText)
	{
		if (IsSingleChunk())
		{
			// With no placeholder only the literal part is shown; the sign is kept as a leading
			// '-'.
			SetLiteral(result, (value < 0));
		}
		else
		{
			// When asText is set the number is left out and the result text is empty.
			SetText(result, (asText) ? "" : ((ValueFormatter)context.adjq().moe()).__n5feceb66ffc86f38d952786c(options, TypeCode.Double, value).adjd());
		}
	}

	/// <summary>
	/// Sets the result for a text value, which is placed at each value placeholder of the template.
	/// </summary>
	private void FormatText(FormatOptions options, string text, FormatResult3 result, bool asText)
	{
		char[] str;
		char[] st;
		int i;

		if (IsSingleChunk())
		{
			if (asText)
			{
				// With asText and no placeholder only the literal part is shown.
				SetLiteral(result, false);
			}
			else
			{
				SetText(result, text);
			}
			return;
		}

		if (positions != null)
		{
			result.adiz(positions);
		}

		str = text.ToCharArray();
		// Each placeholder receives the full text; for parts "a","b","c" and text "xy" the buffer
		// is 3 + 2*2 = 7 characters.
		st = new char[totalLength+str.Length*(chunks.Length-1)];
		// The write position and mark index are fields shared with CopyChunk, so they are reset
		// before every fill.
		writePosition = 0;
		markIndex = 0;

		CopyChunk(st, 0, result);

		for (i=1; i < chunks.Length; i++)	
		{	
			Array.Copy(str, 0, st, writePosition, str.Length);
			writePosition += str.Length;
			CopyChunk(st, i, result);
		}

		result.adiz(NodeKind2.Text, st);
	}

	/// <summary>
	/// Set the string part of a char parsed string.
	/// </summary>
	private void SetText(FormatResult3 result, string text)
	{
		// Mark positions and color are cleared because plain text carries no padding.
		result.adiz((int[]) null); result.adiz(Color.Empty);
		result.adiz(NodeKind2.Text, text);
	}

	/// <summary>
	/// Sets the literal part of the template as result, with a leading '-' for negative values.
	/// </summary>
	private void SetLiteral(FormatResult3 result, bool negative)
	{
		char[]	charsOfStrg;

		if (positions != null)
		{
			result.adiz(positions);

			for (int i = 0; i < positions.Length; i++)
			{
				// A leading '-' shifts every mark one character to the right.
				result.adiz(i, ((negative) ? 1 : 0) + markOffsets[i]);
			}
		}

		if (!negative)
		{
			charsOfStrg = (chunks[0] != null) ? chunks[0] : new char[0];
		}
		else if (chunks[0] != null)
		{
			charsOfStrg = new char[chunks[0].Length+1];

			Array.Copy(chunks[0], 0, charsOfStrg, 1, chunks[0].Length);
			charsOfStrg[0] = '-';
		}
		else
		{
			charsOfStrg = new char[] {'-'};
		}

		result.adiz(NodeKind2.Text, charsOfStrg);
	}
	

	/// <summary>
	/// Records the padding marks of the specified part and copies the part into the buffer.
	/// </summary>
	private void CopyChunk(char[] buffer, int index, FormatResult3 result)
	{
		char[] chunk;

		if (positions != null)
		{
			// Marks are stored in part order, so a single running index assigns each mark once as
			// its part is reached.
			while (markIndex < markChunks.Length && markChunks[markIndex] == index)
			{
				// The mark position is absolute in the buffer: text written so far plus its offset
				// inside the part.
				result.adiz(markIndex, writePosition+markOffsets[markIndex]);
				markIndex++;
			}
		}

		chunk = chunks[index];
		if (chunk != null)
		{
			Array.Copy(chunk, 0, buffer, writePosition, chunk.Length);
			writePosition += chunk.Length;
		}
	}

	/// <summary>
	/// Returns the type of this token.
	/// </summary>
	/// <returns>Type of this token</returns>
	public override NodeKind2 __n4e07408562bedb8b60ce05c1()
	{
		return(NodeKind2.Text);
	}

	
	/// <summary>
	/// Does nothing for a template.
	/// </summary>
	/// <param name="visitor">visitor of the node</param>
	public override void Accept2(INodeVisitor visitor)
	{
	}
}
