/*
 * Turns one two-character code at the start of a header or footer string into text, where text[1]
 * selects the code. ParseToken appends the result to the context's afje buffer, stores the next
 * state in afjd, trims the consumed characters from text through the ref parameter and returns
 * Forward. Code G and unknown codes change the state without consuming anything, and codes N and P
 * may also consume a signed numeric offset. Text shorter than two characters returns Backward.
 */
using System;
using System.Globalization;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

class HeaderFooterParser : ParserBase
{
    public HeaderFooterParser(ParseContext context)
    {
        // The context is kept in the inherited jcg field, and every case writes its output and its
        // next state there.
        jcg = context;
    }

    public override Direction ParseToken(ref string text)
    {
        // With fewer than two characters there is no code character to read, so nothing is
        // appended or consumed.
        if (text.Length < 2)
            return Direction.Backward;

        char code = text[1];
        switch (code)
        {
            case ' ':
                jcg.afjd = jcg.afix;
                break;
            case '&':
                // A doubled ampersand appends the string returned by RecordTableEnumerator.b
                // rather than a literal character.
                jcg.afje += RecordTableEnumerator.b("", 18);
                jcg.afjd = jcg.afix;
                break;
            case 'A':
                jcg.afje += jcg.afjg.jvj();
                jcg.afjd = jcg.afix;
                break;
            case 'D':
                // Passes 14 and DateTime.Now to mnt on the afjg chain, so that chain decides how
                // the date looks.
                jcg.afje += jcg.afjg.jva().adap().xjr().mnt(14, (object)DateTime.Now).adjd();
                jcg.afjd = jcg.afix;
                break;
            case 'F':
                // If getting or splitting the path throws, the exception is swallowed and nothing
                // is appended, but the code is still consumed.
                try
                {
                    jcg.afje += Path.GetFileName(jcg.afjg.jva().adbk());
                }
                catch
                {
                }
                jcg.afjd = jcg.afix;
                break;
            case 'G':
                // Sets state afja and returns without trimming, so the same text is handled again
                // under that state.
                jcg.afjd = jcg.afja;
                return Direction.Forward;
            case 'N':
            case 'P':
            {
                int offset = 0;
                // N takes its number from afji and P takes it from afjh.
                int number = code == 'N' ? jcg.afji : jcg.afjh;
                int pos = 2;
                if (text.Length > 2)
                {
                    char sign = text[pos];
                    // A doubled sign such as "&P++x" appends the number and then '+', and drops
                    // four characters so that "x" remains.
                    if ((sign == '+' && text[pos + 1] == '+') || (sign == '-' && text[pos + 1] == '-'))
                    {
                        jcg.afje = string.Concat(jcg.afje, number + offset);
                        jcg.afje += sign;
                        jcg.afjd = jcg.afix;
                        text = text.Substring(pos + 2);
                        return Direction.Forward;
                    }
                    if (sign == '+' || sign == '-')
                    {
                        // Digits start at index 3. With "&P+12", pos ends at 5, the offset is 12
                        // and afjh+12 is appended. With "&P-" there are no digits, so the offset
                        // stays 0, but the sign is still consumed.
                        pos++;
                        while (pos < text.Length && char.IsDigit(text[pos]))
                            pos++;
                        if (pos > 3)
                        {
                            offset = int.Parse(text.Substring(3, pos - 3), NumberStyles.Integer);
                            if (sign == '-')
                                offset = -offset;
                        }
                    }
                }
                jcg.afje = string.Concat(jcg.afje, number + offset);
                jcg.afjd = jcg.afix;
                // When no sign follows the code, pos is still 2, so only the code pair is removed.
                text = text.Substring(pos);
                return Direction.Forward;
            }
            case 'T':
                jcg.afje += DateTime.Now.ToShortTimeString();
                jcg.afjd = jcg.afix;
                break;
            case 'Z':
                try
                {
                    jcg.afje += Path.GetDirectoryName(jcg.afjg.jva().adbk());
                }
                catch
                {
                }
                jcg.afjd = jcg.afix;
                break;
            default:
                // For an unknown code the state switches to afjb and text is left untouched for
                // that state to handle.
                jcg.afjd = jcg.afjb;
                return Direction.Forward;
        }
        // Every case that reaches this break has consumed exactly two characters.
        text = text.Substring(2);
        return Direction.Forward;
    }
}
