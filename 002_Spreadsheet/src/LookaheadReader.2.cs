/*
 * Buffers characters from a StringReader so a lexer can look ahead and backtrack: Peek fills the
 * buffer on demand, Read counts characters as consumed, and Compact drops consumed characters
 * unless a Mark is active, in which case it only advances the position so Reset can return to a
 * saved one.
 */
using System;

internal class LookaheadReader
{
	private const int BufferSize = 16;
	
	private System.IO.StringReader reader = null;
	
	private char[] chunk = new char[16];
	
	private int markDepth = 0;
	
	private int position = 0;
	
	private int consumed = 0;
	
	private System.Collections.ArrayList buffer = null;
	
	public LookaheadReader(System.IO.StringReader sr)
	{
		reader = sr;
		buffer = new System.Collections.ArrayList();
	}
	
	public void Release()
	{
		markDepth -= 1;
	}
	
	public char Read()
	{
		consumed += 1;
		return Peek(1);
	}
	
	public void Fill(int i)
	{
		Compact();
		// Number of characters still missing past the position; e.g. with nothing consumed,
		// position 2, Fill(3) and 4 buffered gives 1, so one 16-character chunk is read.
		int num = (position + i) - buffer.Count;
		while (num > 0)
		{
			int num2 = reader.Read(chunk, 0, BufferSize);
			for (int i2 = 0; i2 < num2; i2++)
			{
				buffer.Add(chunk[i2]);
			}
			if (num2 < BufferSize)
			{
				buffer.Add('\uFFFF');
				return;
			}
			num -= num2;
		}
	}
	
	public string GetToken()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		char[] array = new char[buffer.Count - position];
		buffer.CopyTo(position, array, 0, array.Length);
		stringBuilder.Append(array);
		return stringBuilder.ToString();
	}

	public string GetTokenText()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		char[] array = new char[buffer.Count - position];
		buffer.CopyTo(position, array, 0, array.Length);
		stringBuilder.Append(array);
		return stringBuilder.ToString();
	}

	public bool IsMarked()
	{
		return markDepth != 0;
	}
	
	public char Peek(int i)
	{
		Fill(i);
		return (char)buffer[(position + i) - 1];
	}
	
	public int Mark()
	{
		Compact();
		markDepth++;
		return position;
	}
	
	public void Reset(int i)
	{
		Compact();
		position = i;
		markDepth--;
	}

	public void Clear()
	{
		markDepth = 0;
		position = 0;
		consumed = 0;
		buffer.Clear();
	}
	
	private void Compact()
	{
		if (consumed > 0)
		{
			// While marked, consumed characters stay buffered so Reset can rewind to them.
			if (markDepth <= 0)
			{
				buffer.RemoveRange(0, consumed);
			}
			else
			{
				position += consumed;
			}
			consumed = 0;
		}
	}
}
