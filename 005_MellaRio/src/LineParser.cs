/*
 * Appends the characters of text to Context.ᜇ until it reaches a line break or ampersand, or a
 * hyphen or space after which amz.ᜀ measures the text as wider than Context.ᜎ, and then hands the
 * unconsumed rest back through text.
 */
#nullable disable

using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;

internal abstract class LineParser
{
	public sprᯯ Context;

	public abstract LoadResult Advance(ref string text);

	protected LineParser()
	{
	}
}

internal class WrappingLineParser : LineParser
{
	public WrappingLineParser(sprᯯ context)
	{
		Context = context;
	}

	public override LoadResult Advance(ref string text)
	{
		for (int index = 0; index < text.Length; index++)
		{
			char c = text[index];

			if (c == '\n' || c == '\r' || c == '&')
			{
				Context.ᜂ();
				Context.ᜆ = Context.pln;
				// The break character stays in the remainder for the next pass.
				text = text.Substring(index);
				return LoadResult.ᜀ;
			}

			Context.ᜇ += text[index];

			if (text[index] == '-' || text[index] == ' ')
			{
				SizeF sizeF = amz.ᜀ(Context.ᜇ, Context.ᜈ, Context.pls);
				if (sizeF.Width > Context.ᜎ)
				{
					Context.ᜂ();
					Context.ᜆ = Context.pln;
					text = RecordTableEnumerator.b("", 3) + text.Substring(index + 1);
					return LoadResult.ᜀ;
				}
			}
		}

		Context.ᜂ();
		text = "";
		return LoadResult.ᜀ;
	}
}
