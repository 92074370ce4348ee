/*
 * Handles one formatting code whose character sits at index 1 of the caller's string and removes
 * what it consumed through the ref parameter. Codes above 'B' and 'B' itself are passed as flags
 * or colours to kvf.ahwz, 'K' takes six hex digits as an RGB colour, and a double quote passes the
 * quoted text to kvf.ahxk. Any other character is tried as a number. Afterwards kvf.ahwr is copied
 * into kvf.ahwx.
 */
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormatStringParser : TextFilter
{
	public FormatStringParser(ParseContext context)
	{
		kvf = context;
	}

	public override ParseResult ParseFormatString(ref string format)
	{
		int messageKey = 11;
		int start;
		int position = 1;
		bool readNumber = false;
		char code = format[position];

		if (code > 'B')
		{
			switch (code)
			{
				case 'E':
					kvf.ahwz.xqp(ColorKind.Default);
					break;
				case 'I':
					kvf.ahwz.xqm(true);
					break;
				case 'K':
					// This needs at least eight characters: the code at index 1 and hex digits at
					// indexes 2 to 7. Shorter input throws.
					if (position + 6 >= format.Length)
					{
						throw new FormulaException(ErrorCode3.startTag, RecordTableEnumerator.b("", messageKey));
					}
					try
					{
						int red = int.Parse(format.Substring(position + 1, 2), NumberStyles.HexNumber);
						int green = int.Parse(format.Substring(position + 3, 2), NumberStyles.HexNumber);
						int blue = int.Parse(format.Substring(position + 5, 2), NumberStyles.HexNumber);
						kvf.ahwz.xqp(Color.FromArgb(red, green, blue));
					}
					catch
					{
						// Any malformed hex pair falls back to black instead of failing the parse.
						kvf.ahwz.xqp(Color.FromArgb(0, 0, 0));
					}
					// This skips the six hex digits so the final trim drops them too.
					position += 6;
					break;
				case 'S':
					kvf.ahwz.xqk(true);
					break;
				case 'U':
					kvf.ahwz.xqp(ColorKind.Automatic);
					break;
				case 'X':
					kvf.ahwz.xqy(true);
					break;
				case 'Y':
					kvf.ahwz.xra(true);
					break;
				default:
					readNumber = true;
					break;
			}
		}
		else if (code == '"')
		{
			position++;
			start = position;
			// The scan stops on the closing quote, so the final trim removes that quote.
			while (position < format.Length && format[position] != '"')
			{
				position++;
			}
			string text = format.Substring(start, position - start);
			kvf.ahxk(text);
		}
		else if (code == 'B')
		{
			kvf.ahwz.xqs(true);
		}
		else
		{
			readNumber = true;
		}

		if (readNumber)
		{
			// The scan starts at the code character itself, so for "_12x" the text "12" is parsed
			// as 12.
			start = position;
			position++;
			while (position < format.Length && char.IsDigit(format[position]))
			{
				position++;
			}

			int number;
			if (int.TryParse(format.Substring(start, position - start), out number))
			{
				kvf.ahwz.xqy(number);
				// This steps back to the last digit so the trim at position + 1 starts at the
				// first unread character, leaving "x" in the example.
				position--;
			}
			else
			{
				// A code that isn't a number, such as an unmatched letter, is dropped as a single
				// character.
				position = 1;
			}
		}

		format = format.Substring(position + 1);
		kvf.ahwx = kvf.ahwr;
		return ParseResult.Continue;
	}
}
