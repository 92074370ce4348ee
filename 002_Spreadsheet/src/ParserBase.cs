/*
 * Base for parsers over a Scanner built from the given lexer; each Expect method tests the integer
 * ReadInt(1) returns against a value or CharSet, throws an Exception carrying NextToken(1) when
 * the test fails, and otherwise calls Consume.
 */
using System;

internal abstract class ParserBase
{
	protected FormulaExpression context = null;

	private Scanner scanner;
	
	public ParserBase(LexerBase lexer)
	{
		scanner = new Scanner(lexer);
	}
	
	public void Consume()
	{
		scanner.ᜃ();
	}
	
	public int ReadInt(int index)
	{
		return scanner.ᜀ(index);
	}
	
	public Token NextToken(int index)
	{
		return scanner.ᜁ(index);
	}
	
	public void ExpectValue(int value)
	{
		if (ReadInt(1) != value)
		{
			throw new Exception("寕戗揙抙戝" + NextToken(1));
		}
		Consume();
	}
	
	public void ExpectMatch(CharSet set)
	{
		if (!set.ᜀ(ReadInt(1)))
		{
			throw new Exception("寕戗揙抙戝" + NextToken(1));
		}
		Consume();
	}
	
	public void ExpectNot(int value)
	{
		if (ReadInt(1) == value)
		{
			throw new Exception("寕戗揙抙戝" + NextToken(1));
		}
		Consume();
	}
	
	public FormulaExpression GetContext()
	{
		return context;
	}
}
