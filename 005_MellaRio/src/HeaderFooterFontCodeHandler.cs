/*
 * Applies one font formatting code from a header/footer token to Context.class2356_0, or hands a
 * quoted font name to Context.method_0, then cuts the consumed characters from token. nPos tracks
 * the last consumed index, starting on the code letter, and token is always cut at nPos + 1. Every
 * path resets class2444_6 to class2444_0 and returns Positive, except a colour code too short to
 * hold six hex digits, which throws FormulaException.
 */
using System;

internal class HeaderFooterFontCodeHandler : HeaderFooterCodeHandler
{
    public HeaderFooterFontCodeHandler(HeaderFooterContext parent)
    {
        Context = parent;
    }
    // Executes &() token processing methods. Each method will append its own part to the output
    // string and will set the token processing class to the next you-know-what.
    public override DirectionKind3 vmethod_0(ref string token)
    {
        // token[1] is read without a length check, so callers must pass at least two characters;
        // nPos starts at 1, on the code letter.
        int nPos = 1, nStart;
        switch (token[1])
        {
            case 'E': // Double-underline printing on
                Context.class2356_0.method_31(UnderlineKind.const_2);
                break;
            case 'B': // Bold text toggle
                // B passes the opposite of method_10's result to method_11, while the other style
                // codes here only pass true or a fixed underline kind.
                if (Context.class2356_0.method_10())
                    Context.class2356_0.method_11(false);
                else
                    Context.class2356_0.method_11(true);
                break;
            case 'S': // Strikethrough text on
                Context.class2356_0.method_18(true);
                break;
            case 'U': // Sigle-underline printing on
                Context.class2356_0.method_31(UnderlineKind.const_1);
                break;
            case 'I':
                Context.class2356_0.method_9(true);
                break;
            case 'X': // Superscript printing on
                Context.class2356_0.method_25(true);
                break;
            case 'Y': // Subscript printing on
                Context.class2356_0.method_27(true);
                break;
            case '"':
                {
                    string tmp;
                    // The name starts after the opening quote, and the loop leaves nPos on the
                    // closing quote or at token.Length if there is none; for &"Arial,Bold"x the
                    // text Arial,Bold is passed on and token becomes x.
                    nPos++;
                    nStart = nPos;
                    for (; nPos < token.Length; nPos++)
                        if (token[nPos] == '"')
                            break;

                    if (nPos - nStart < 0) break;

                    tmp = token.Substring(nStart, nPos - nStart);
                    Context.method_0(tmp);
                    // Without a closing quote, nPos is pulled back to the last index, so the cut
                    // at nPos + 1 yields an empty string and does not run past the end.
                    if (nPos >= token.Length) nPos = token.Length - 1;
                    break;
                }
            case 'K':
                {
                    // A colour needs K plus six hex digits, eight characters in all, and anything
                    // shorter throws.
                    if (nPos + 6 >= token.Length)
                    {
                        throw new FormulaException(ErrorCode2.const_6, "Invalid font color of the page header/footer");
                    }
                    else
                    {
                        try
                        {
                            // Pairs are read at offsets 2, 4 and 6, so &KFF8000 gives red 255,
                            // green 128 and blue 0; any parse error falls back to black.
                            int r = int.Parse(token.Substring(nPos + 1, 2), System.Globalization.NumberStyles.HexNumber);
                            int g = int.Parse(token.Substring(nPos + 3, 2), System.Globalization.NumberStyles.HexNumber);
                            int b = int.Parse(token.Substring(nPos + 5, 2), System.Globalization.NumberStyles.HexNumber);
                            Context.class2356_0.method_50(System.Drawing.Color.FromArgb(r, g, b));
                        }
                        catch
                        {
                            Context.class2356_0.method_50(System.Drawing.Color.FromArgb(0, 0, 0));
                        }
                        // Skips the six digits so that nPos ends on the last one.
                        nPos += 6;
                    }
                    break;
                }
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                // A size may have several digits: for &12x the scan stops nPos at 3, on x.
                nStart = nPos;
                nPos++;
                for (; nPos < token.Length; nPos++)
                    if (!char.IsDigit(token[nPos]))
                        break;
                    else
                        continue;

                int nFontSize;
                // TryParse fails only when the digits overflow an int; nPos is then reset to 1,
                // and token is cut after its second character.
                if (int.TryParse(token.Substring(nStart, nPos - nStart), out nFontSize))
                {
                    Context.class2356_0.method_43(nFontSize); //Font Size code
                    // Steps back onto the last digit so that the cut at nPos + 1 keeps the next
                    // character, leaving x in the example.
                    nPos--;
                }
                else
                    nPos = 1; // Ignore ampersand
                break;
            // Any other code drops only the marker and the code letter, since nPos is still 1.
            default: // Font name&
                break;
        }
        token = token.Substring(nPos + 1);
        Context.class2444_6 = Context.class2444_0;
        return DirectionKind3.Positive;
    }
}
