using System.Collections;

/// <summary>
/// The parser's lookahead over the tokenizer: tokens are read on demand and kept until the
/// parser advances past them. Index 1 is the current token.
/// </summary>
internal class TokenBuffer
{
	private TextParser source;
	private ArrayList tokens = new ArrayList();

	public TokenBuffer(TextParser source)
	{
		this.source = source;
	}

	public void Advance()
	{
		Fill(1);
		tokens.RemoveAt(0);
	}

	public int PeekType(int index)
	{
		return PeekToken(index).GetCode();
	}

	public LabeledValue PeekToken(int index)
	{
		Fill(index);
		return (LabeledValue)tokens[index - 1];
	}

	private void Fill(int count)
	{
		while (tokens.Count < count)
		{
			tokens.Add(source.ReadToken());
		}
	}
}
