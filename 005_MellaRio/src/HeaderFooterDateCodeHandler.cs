/*
 * Expands one header/footer field code, the character after the first one in token, into text
 * appended to Context.string_0, then trims the consumed characters from token. Date and time come
 * from the clock, and page codes come from Context.int_0 or int_1 with optional +n or -n
 * arithmetic. File, folder and sheet codes read from Context.class1583_0. Most codes reset
 * Context.class2444_6 to class2444_0 and consume two characters. 'G' and unknown codes select
 * class2444_3 or class2444_4 and leave token untouched, and a token shorter than two characters
 * returns Negative with nothing changed.
 */
using System;

internal class HeaderFooterDateCodeHandler : HeaderFooterCodeHandler
{
    public HeaderFooterDateCodeHandler(HeaderFooterContext parent)
    {
        Context = parent;
    }
    public override DirectionKind3 vmethod_0(ref string token)
    {
        // A lone character has no code to read, so Negative is returned and token, output and
        // context stay as they were.
        if (token.Length < 2)
            return DirectionKind3.Negative;

        switch (token[1])
        {
            case 'D': // current date
            case 'T': // current time
                {
                    DateTime now = DateTime.Now;
                    // D passes 14 and the moment through the class1583_0 method chain, while T
                    // uses the current culture's short time pattern.
                    if (token[1] == 'D')
                        Context.string_0 += Context.class1583_0.method_8().Options().method_47().method_17(14, now).method_8();
                    else
                        Context.string_0 += now.ToShortTimeString();
                }
                 // Once text is appended, class2444_6 goes back to class2444_0, and the break lets
                 // the shared cut drop the two-character code.
                 Context.class2444_6 = Context.class2444_0;
                break;
            case 'P': // Page number
            case 'N':
                {
                    // nCalc holds the parsed offset, nCarret the base number, and nIndex the scan
                    // position just past the code letter.
                    int nCalc = 0;
                    int nCarret = 0;
                    int nIndex = 2;
                    // N reads int_1 and P reads int_0, and only one of the two can match.
                    if (token[1].Equals('N'))
                    {
                        nCarret = Context.int_1;
                    }
                    if (token[1].Equals('P'))
                    {
                        nCarret = Context.int_0;
                    }
                    if (token.Length > 3)
                    {
                        // A doubled sign such as &P++ with int_0 of 4 appends "4+" and consumes
                        // four characters; nCalc is still zero at this point.
                        if (token[nIndex] == '+' && token[nIndex + 1] == '+' || token[nIndex] == '-' && token[nIndex + 1] == '-')
                        {
                            Context.string_0 += (nCarret + nCalc).ToString();
                            Context.string_0 += token[nIndex].ToString();
                            Context.class2444_6 = Context.class2444_0;
                            token = token.Substring(nIndex + 2);
                            return DirectionKind3.Positive;
                        }
                    }
                    if (token.Length > 2)
                    {
                        // After a single sign the digits are scanned: &P+12 stops nIndex at 5 and
                        // parses "12" from index 3, so nCalc is 12.
                        if (token[nIndex] == '+' || token[nIndex] == '-')
                        {
                            ++nIndex;
                            for (; nIndex < token.Length; ++nIndex)
                                if (!char.IsDigit(token[nIndex]))
                                    break;

                            // With no digits after the sign, nIndex stays 3 and nCalc stays 0, so
                            // only the sign is consumed.
                            if (nIndex > 3)
                                nCalc = int.Parse(token.Substring(3, nIndex - 3), System.Globalization.NumberStyles.Integer);
                        }
                    }
                    // Example: int_0 of 4 with &P-1 appends 3, and token keeps whatever follows
                    // the digits.
                    if (token.Length > 2 && token[2] == '+')
                        Context.string_0 += (nCarret + nCalc).ToString();
                    else if (token.Length > 2 && token[2] == '-')
                        Context.string_0 += (nCarret - nCalc).ToString();
                    else
                        Context.string_0 += nCarret.ToString();

                    Context.class2444_6 = Context.class2444_0;
                    // This case returns here instead of breaking, because nIndex, not a fixed two,
                    // marks how much was consumed.
                    token = token.Substring(nIndex);
                    return DirectionKind3.Positive;
                }
            case 'F': // file path with file name
                try
                {
                    // Any exception from the path lookup is swallowed, so nothing is appended but
                    // the code is still consumed.
                    Context.string_0 += System.IO.Path.GetFileName(Context.class1583_0.method_8().FilePath());
                }
                catch { }
                Context.class2444_6 = Context.class2444_0;
                break;
            case 'Z': // file path
                try
                {
                    // Same handling as F, but the directory part of the path is appended.
                    Context.string_0 += System.IO.Path.GetDirectoryName(Context.class1583_0.method_8().FilePath());
                }
                catch { }
                Context.class2444_6 = Context.class2444_0;
                break;
            case 'A': // Sheet name
                Context.string_0 += Context.class1583_0.method_19();
                Context.class2444_6 = Context.class2444_0;
                break;
            case 'G':
                // G switches to class2444_3 and returns without trimming, so token still begins
                // with this code for whatever reads it next.
                Context.class2444_6 = Context.class2444_3;
                return DirectionKind3.Positive;
            case ' ':
                // This is really a hack, but I don't know any cleaner way out which
                // will allow normal space consumption around &P and similar statements.
                Context.class2444_6 = Context.class2444_0;
                break;
            case '&':
                Context.string_0 += "&";
                Context.class2444_6 = Context.class2444_0;
                break;
            default:
                // Unrecognised codes select class2444_4 and also leave token unchanged.
                Context.class2444_6 = Context.class2444_4;
                return DirectionKind3.Positive;
        }

        // Every case that breaks lands here and drops the marker and the code letter.
        token = token.Substring(2);

        return DirectionKind3.Positive;
    }

}
