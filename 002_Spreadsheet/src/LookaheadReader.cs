/*
 * Buffers characters from a StringReader in a list so a tokenizer can peek ahead and backtrack.
 * ReadChar counts one character as consumed and peeks. Every buffer operation first calls
 * Normalize, which drops consumed characters from the list, or, while any mark is held, only
 * advances position past them so ResetToMark can rewind. When the reader returns a short block,
 * char.MaxValue is appended as the end marker.
 */
using System;
using System.IO;
using System.Collections;

internal class LookaheadReader
{
	private const int BUFLEN = 16; 

	private StringReader sr;
	private char[] buffer = new char[BUFLEN];
	private int mark;
	private int position;
	private int unread;
	private ArrayList charlist;

	public LookaheadReader( StringReader s )
	{
		sr = s;
		charlist = new ArrayList();
	}

	public void PopMark()
	{
		mark--;
	}

	public char ReadChar()
	{
		unread++;
		// After Normalize steps past the head character, this returns the one that follows it.
		return PeekChar( 1 );
	}

	public void FillBuffer( int n )
	{
		int actualReadLen;
		int charPos;
	
		Normalize();

		// Example: n=3, position=0 and 1 buffered character give a need of 2, so one 16-character
		// block is read.
		int neededReadLen = n + position - charlist.Count;
		while ( neededReadLen > 0 )
		{
			actualReadLen = sr.Read( buffer, 0, BUFLEN );
			for ( charPos = 0; charPos < actualReadLen; charPos++ )
			{
				charlist.Add( buffer[charPos] );
			}
			// A short read is taken as the end of input, so no more reads follow in this call.
			if ( actualReadLen < BUFLEN ) //Eof
			{
				charlist.Add( char.MaxValue );
				return;
			}
			neededReadLen -= actualReadLen;
		}
	}

	public string GetMarkedText()
	{
		System.Text.StringBuilder buf = new System.Text.StringBuilder();
		// Returns everything buffered from position onward, including lookahead and any end
		// marker.
		char[] tempArr = new char[charlist.Count - position];
		charlist.CopyTo( position, tempArr, 0, tempArr.Length );
		buf.Append( tempArr );
		return buf.ToString();
	}

	public string GetTokenText()
	{
		System.Text.StringBuilder buf = new System.Text.StringBuilder();
		char[] tempArr = new char[charlist.Count - position];
		
		charlist.CopyTo( position, tempArr, 0, tempArr.Length );
		buf.Append( tempArr );

		return buf.ToString();
	}

	public bool HasMarks()
	{
		return mark != 0;
	}

	public char PeekChar( int n )
	{
		FillBuffer( n );
		return (char)(charlist[position + n - 1]);
	}

	public int PushMark()
	{
		Normalize();
		mark++;
		// The returned position is what ResetToMark expects, and each PushMark should be matched
		// by one ResetToMark or PopMark.
		return position;
	}

	public void ResetToMark( int p )
	{
		Normalize();
		position = p;
		mark--;
	}

	public void Clear()
	{
		unread = 0;
		mark = 0;
		position = 0;
		charlist.Clear();
	}

	private void Normalize()
	{
		if ( unread <= 0 )
		{
			return;
		}
		if ( mark > 0 )
		{
			// Consumed characters stay in the list while marks exist, so a rewind can still reach
			// them.
			position += unread;
		}
		else
		{
			charlist.RemoveRange( 0, unread );
		}
		unread = 0;
	}
}
